using System.Data;
using Common;

namespace DataAccess
{
    /// <summary>Sub-account rows and their ledger (Voucher lines of the account itself, dated by their Billmast).</summary>
    public class SubAccountDB
    {
        private static string ledger(string select, string acMastID, string acSubID, string fromDate, string extraFilter)
        {
            return "SELECT " + select + " FROM Voucher " + Settings.dbNoLockString + " INNER JOIN Billmast " + Settings.dbNoLockString +
                " ON Billmast.BillmastId = Voucher.BillmastId WHERE Voucher.AcmastId = @head AND Voucher.AcHeadId = @head" +
                (acSubID == null ? "" : " AND Voucher.AcSubId = @sub") + " AND Voucher.R = 0 AND Billmast.R = 0 AND Billmast.T IN (0, -1)" +
                (string.IsNullOrEmpty(fromDate) ? "" : " AND Billmast.Dt >= @fdt") + " AND Billmast.Dt <= @tdt" +
                (string.IsNullOrEmpty(extraFilter) ? "" : " AND " + extraFilter);
        }

        private static DataSet run(string sql, string acMastID, string acSubID, string fromDate, string toDate)
        {
            return DbQuery.dataSet(sql, "@head", acMastID, "@sub", acSubID, "@fdt", DbQuery.date(fromDate), "@tdt", DbQuery.date(toDate));
        }

        /// <summary>The account's AcExtra row (table Table, to be renamed AcExtra by the caller).</summary>
        public DataSet getAcExtaRowByAcMastID(string acMastID)
        {
            return DbQuery.dataSet("SELECT * FROM AcExtra " + Settings.dbNoLockString + " WHERE AcmastId = @id AND R = 0", "@id", acMastID);
        }

        /// <summary>Ledger lines of the head's sub-accounts (one sub-account when given) in the period: AcSubId, Dt, Dr, Cr, ...</summary>
        public DataSet getSubAcTransaction(string acMastID, string acSubID, string fromDate, string toDate, string extraFilter)
        {
            return run(ledger("Voucher.AcSubId, Billmast.Dt, Voucher.Dr, Voucher.Cr, Voucher.BillmastId, Voucher.VoucherId", acMastID, acSubID,
                fromDate, extraFilter) + " ORDER BY Voucher.AcSubId, Billmast.Dt, Billmast.TNo", acMastID, acSubID, fromDate, toDate);
        }

        /// <summary>Debits and credits per sub-account and day.</summary>
        public DataSet getSubAcDayWiseTransaction(string acMastID, string acSubID, string fromDate, string toDate, string extraFilter)
        {
            return run(ledger("Voucher.AcSubId, Billmast.Dt, SUM(Voucher.Dr) AS Dr, SUM(Voucher.Cr) AS Cr", acMastID, acSubID, fromDate, extraFilter) +
                " GROUP BY Voucher.AcSubId, Billmast.Dt ORDER BY Voucher.AcSubId, Billmast.Dt", acMastID, acSubID, fromDate, toDate);
        }

        /// <summary>Debits and credits per sub-account and calendar month (YR, MN).</summary>
        public DataSet getSubAcMonthWiseTransaction(string acMastID, string acSubID, string fromDate, string toDate)
        {
            return run(ledger("Voucher.AcSubId, CAST(EXTRACT(YEAR FROM Billmast.Dt) AS integer) AS YR, CAST(EXTRACT(MONTH FROM Billmast.Dt) AS integer) AS MN, " +
                "SUM(Voucher.Dr) AS Dr, SUM(Voucher.Cr) AS Cr", acMastID, acSubID, fromDate, null) +
                " GROUP BY Voucher.AcSubId, EXTRACT(YEAR FROM Billmast.Dt), EXTRACT(MONTH FROM Billmast.Dt) ORDER BY 1, 2, 3", acMastID, acSubID, fromDate, toDate);
        }

        /// <summary>
        /// Sub-accounts meeting the condition (on AcSub) with their balance BAL as on the date; the balance
        /// condition names the balance LEDGBALANCE.BAL ('#ALL' = no condition).
        /// </summary>
        public DataSet getSubAcBalStatus(string condition, string clBalDate, string balCondition, string orderString)
        {
            string bal = "ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(AcSub.AcmastId, AcSub.AcParentId, @dt, @yr, '#ALL', '#ALL'), 0)";
            string sql = "SELECT AcSub.*, " + bal + " AS BAL FROM AcSub " + Settings.dbNoLockString + " WHERE " + condition;
            if (!string.IsNullOrEmpty(balCondition) && balCondition != "#ALL")
                sql += " AND " + balCondition.ToUpper().Replace("LEDGBALANCE.BAL", bal);
            if (!string.IsNullOrEmpty(orderString)) sql += " ORDER BY " + orderString;
            return DbQuery.dataSet(sql, "@dt", DbQuery.date(clBalDate), "@yr", Settings.locationInfo.yearStartDt ?? string.Empty);
        }
    }
}
