using System.Data;
using DataAccess;
using Deposit.DS;

namespace Deposit.DAL
{
    public class CFMastDB
    {
        /// <summary>Fills the live rows of the chit series: its master row and instalment lines.</summary>
        public void fillByID(CFMastDS cFMastDS, string cFMastID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(cFMastDS, conn, "CFMastId", cFMastID, 0, null);
            }
        }
    }
}
