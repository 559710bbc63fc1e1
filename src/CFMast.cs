using System.Data;
using Deposit.DAL;
using Deposit.DS;

namespace Deposit
{
    /// <summary>
    /// The chit series master (scheme): its short name, instalment amount and auction schedule.
    /// </summary>
    public class CFMast
    {
        /// <summary>The series as a CFMastDS: Tables[0] is its CFMast row (none when unknown).</summary>
        public DataSet getentityproperty(string cFMastID)
        {
            CFMastDS cFMastDS = new CFMastDS();
            CFMastDB cFMastDB = new CFMastDB();
            cFMastDB.fillByID(cFMastDS, cFMastID);
            return cFMastDS;
        }

        public string getCFShortName(string cFMastID)
        {
            DataTable table = getentityproperty(cFMastID).Tables["CFMast"];
            return table.Rows.Count == 0 ? string.Empty : table.Rows[0]["ShortName"].ToString();
        }

        /// <summary>Instalment amount of the series; 0 when the series or its amount is unknown.</summary>
        public decimal getCFInStAmt(string cFMastID)
        {
            DataTable table = getentityproperty(cFMastID).Tables["CFMast"];
            return table.Rows.Count == 0 || table.Rows[0].IsNull("InstAmt") ? 0 : (decimal)table.Rows[0]["InstAmt"];
        }

        /// <summary>Auction dates (Dt) and instalments (Amount) of the series up to the date.</summary>
        public DataSet getCFInstlList(string cFMastID, string date)
        {
            CFInstl cFInstl = new CFInstl();
            return cFInstl.getBiddingDateList(cFMastID, date);
        }
    }
}
