/*
 * Lists deposit voucher lines flagged as having Form 60 or 61 within a date range. The SQL is
 * built in pieces. The branch test and its @locid parameter are both added only when oneLoc is
 * true, which keeps the text and the parameter list in step. Lines are then summed per voucher and
 * account.
 */
using System.Data;
using System.Data.Common;
using Common;
using DataAccess;

namespace Deposit.DAL
{
    public class VoDepositDB
    {
        /// <summary>
        /// Deposit voucher lines whose customer gave Form 60 or 61 (no PAN), dated fdt to tdt, of the branch
        /// (all branches when locID is empty or '#ALL').
        /// </summary>
        public DataSet getFrom6061ReceivedList(string fdt, string tdt, string locID)
        {
            string strSql = "SELECT Billmast.BillmastId, Billmast.Dt, Billmast.BillNo, Billmast.LocId, AcSub.AcParentId, AcSub.AcParentName, AcSub.AcPfix, "
                + " AcSub.AcmastId, AcSub.Account, AcSub.Name, AcSub.PartyMastId, AcSub.PartyNo, AcSub.Add1, AcSub.Add2, AcSub.Add3, AcSub.Post, "
                + " VoDepoDet.IsF60Rcv, VoDepoDet.IsF61Rcv, SUM(VoDepoDet.Cr) AS Cr, SUM(VoDepoDet.Dr) AS Dr "
                + " FROM VoDepoDet " + Settings.dbNoLockString
                + " INNER JOIN Billmast " + Settings.dbNoLockString + " ON VoDepoDet.BillmastId = Billmast.BillmastId "
                + " INNER JOIN AcSub " + Settings.dbNoLockString + " ON VoDepoDet.AcSubId = AcSub.AcmastId "
                + " WHERE VoDepoDet.R = 0 AND Billmast.R = 0 AND Billmast.T = 0 AND (VoDepoDet.IsF60Rcv = 1 OR VoDepoDet.IsF61Rcv = 1) "
                + " AND Billmast.Dt >= @fdt AND Billmast.Dt <= @tdt";
            // For example, a locID that is null, empty or '#ALL' gives false and no branch filter,
            // while 'BR01' gives true.
            bool oneLoc = !string.IsNullOrEmpty(locID) && locID != "#ALL";
            if (oneLoc)
            {
                strSql += " AND Billmast.LocId = @locid";
            }
            // Lines of the same voucher, account and flags collapse into one row, so two lines
            // with Cr 500 and 300 give Cr 800. TNo is in the GROUP BY so that the ORDER BY may
            // sort on it within a date.
            strSql += " GROUP BY Billmast.BillmastId, Billmast.Dt, Billmast.BillNo, Billmast.LocId, AcSub.AcParentId, AcSub.AcParentName, AcSub.AcPfix, "
                + " AcSub.AcmastId, AcSub.Account, AcSub.Name, AcSub.PartyMastId, AcSub.PartyNo, AcSub.Add1, AcSub.Add2, AcSub.Add3, AcSub.Post, "
                + " VoDepoDet.IsF60Rcv, VoDepoDet.IsF61Rcv, Billmast.TNo ORDER BY Billmast.Dt, Billmast.TNo";
            DataSet f6061DS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                DbCommand command = (DbCommand)dataBase.getSqlStringCommand(strSql);
                // fdt and tdt arrive as strings and are passed as DateTime parameters. Both bounds
                // of the range are inclusive.
                dataBase.addInParameter(command, "@fdt", DbType.DateTime, fdt);
                dataBase.addInParameter(command, "@tdt", DbType.DateTime, tdt);
                if (oneLoc)
                {
                    dataBase.addInParameter(command, "@locid", DbType.String, locID);
                }
                f6061DS = dataBase.ExecuteDataset(connection, command);
            }
            return f6061DS;
        }
    }
}
