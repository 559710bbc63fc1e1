using System.Data;
using Common;
using DataAccess;

namespace Loan.DAL
{
    /// <summary>Pay organisations and their salary-deduction demand lists.</summary>
    public class PayOrgMastDB
    {
        /// <summary>True when the salary demand list holds the party (an employee of the organisation).</summary>
        public bool isValidPaySalDMDIDforParty(string paySalDmdMastID, string partyMastID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM PaySalDmdDet " + Settings.dbNoLockString +
                    " WHERE PaySalDmdMastId = @mastId AND PartyMastId = @partyId AND R = 0";
                DataBase.addParameter(cmd, "@mastId", DbType.String, paySalDmdMastID);
                DataBase.addParameter(cmd, "@partyId", DbType.String, partyMastID);
                return System.Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }
    }
}
