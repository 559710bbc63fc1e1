using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Vouchers (bills) already posted to the ledger.</summary>
    public class Voucher
    {
        /// <summary>
        /// What the saved lines of a bill add to an account (credit minus debit), so that a bill being
        /// edited is not counted twice.
        /// </summary>
        public decimal getCurVoucherBalance(string billMastID, string acMastID, string acHeadID, string acSubID)
        {
            return curVoucherBalance(billMastID, acMastID, acHeadID, acSubID, null, null);
        }

        public decimal getCurVoucherBalance(string billMastID, string acMastID, string acHeadID, string acSubID, IDbConnection conn)
        {
            return curVoucherBalance(billMastID, acMastID, acHeadID, acSubID, conn, null);
        }

        public decimal getCurVoucherBalance(string billMastID, string acMastID, string acHeadID, string acSubID, IDbTransaction tran)
        {
            return curVoucherBalance(billMastID, acMastID, acHeadID, acSubID, null, tran);
        }

        private static decimal curVoucherBalance(string billMastID, string acMastID, string acHeadID, string acSubID, IDbConnection conn, IDbTransaction tran)
        {
            return DbQuery.toDecimal(DbQuery.scalar(conn, tran, "SELECT SUM(Cr - Dr) FROM Voucher " + Settings.dbNoLockString +
                " WHERE BillmastId = @bill AND AcmastId = @ac AND AcHeadId = @head AND AcSubId = @sub AND R = 0",
                "@bill", billMastID ?? string.Empty, "@ac", acMastID, "@head", acHeadID, "@sub", acSubID));
        }

        /// <summary>Number of bills debiting the account between two dates, leaving out one bill (the one being edited).</summary>
        public int getNumberOfAcDrTransactions(string acMastID, string acSubID, string fromDate, string toDate, string exceptBillMastID)
        {
            return Convert.ToInt32(DbQuery.scalar("SELECT COUNT(DISTINCT b.BillmastId) FROM Voucher v " + Settings.dbNoLockString +
                " INNER JOIN Billmast b " + Settings.dbNoLockString + " ON b.BillmastId = v.BillmastId WHERE v.AcmastId = @ac AND v.AcHeadId = @ac " +
                "AND v.AcSubId = @sub AND v.Dr <> 0 AND v.R = 0 AND b.R = 0 AND b.Dt >= @fdt AND b.Dt <= @tdt" +
                (exceptBillMastID == null ? "" : " AND b.BillmastId <> @bill"),
                "@ac", acMastID, "@sub", acSubID, "@fdt", DbQuery.date(fromDate), "@tdt", DbQuery.date(toDate), "@bill", exceptBillMastID));
        }
    }
}
