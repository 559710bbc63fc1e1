/*
 * Reads a sub-account's single fields and works out its balances from the ledger. Field lookups go
 * through field, which returns "" when no live row exists. Balances come from database functions
 * named with Settings.dbFuncPfix. Credit and debit totals and first and last dates come from
 * ledger, which always joins Voucher to live Billmast rows with T 0 or −1 and ANDs in a caller
 * condition. Separate queries cover collections in PmcDet not yet posted, a customer's cash
 * credits for a day across several heads, and whether a customer number is live.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Sub-accounts (customer accounts under a product head): their fields, balances and ledger totals.</summary>
    public class SubAccount
    {
        /// <summary>
        /// Column and table are spliced into the SQL, and only the id is bound. A missing row or
        /// null value comes back as "" because Convert.ToString(null) and DBNull both give "".
        /// </summary>
        private static string field(string column, string table, string acMastID)
        {
            return Convert.ToString(DbQuery.scalar("SELECT " + column + " FROM " + table + " " + Settings.dbNoLockString +
                " WHERE AcmastId = @id AND R = 0", "@id", acMastID));
        }

        private static string date(object value)
        {
            // Returns "" rather than null when there is no date; any other value must already be a
            // DateTime.
            return value == null || value == DBNull.Value ? string.Empty : Utility.CleanDate((DateTime)value);
        }

        public string getAccountNo(string acMastID)
        {
            return field("Account", "AcMast", acMastID);
        }

        /// <summary>
        /// A sub-account is itself an AcMast row, so its id is looked up as AcmastId.
        /// </summary>
        public string getLocID(string acSubID)
        {
            return field("LocId", "AcMast", acSubID);
        }

        public string getPartyMastID(string acSubID)
        {
            return field("PartyMastId", "AcMast", acSubID);
        }

        public int getActiveType(string acSubID)
        {
            string value = field("ActiveType", "AcExtra", acSubID);
            // An empty value (no AcExtra row or a null column) reads as 0; int.Parse throws on
            // non-numeric text.
            return value == string.Empty ? 0 : int.Parse(value);
        }

        /// <summary>The account's name in the session's regional language.</summary>
        public string getNameK(string acMastID)
        {
            // A null language setting is bound as "", so it matches only rows stored with an empty
            // Lang.
            return Convert.ToString(DbQuery.scalar("SELECT NameK FROM AcmastK " + Settings.dbNoLockString + " WHERE AcmastId = @id AND Lang = @lang AND R = 0",
                "@id", acMastID, "@lang", (Settings.generalSetting.lang ?? string.Empty).Trim()));
        }

        /// <summary>Closing balance as on the date (with the opening balance); '#ALL' = every branch/section.</summary>
        public decimal getAcSubClbal(string acSubID, string acHeadID, string date, string locID, string secID)
        {
            // The closing balance is computed in the database. It receives the financial-year
            // start, or "" when Settings has none.
            return DbQuery.toDecimal(DbQuery.scalar("SELECT " + Settings.dbFuncPfix + "SubAcClBal(@sub, @head, @dt, @yr, @loc, @sec)",
                "@sub", acSubID, "@head", acHeadID, "@dt", DbQuery.date(date), "@yr", Settings.locationInfo.yearStartDt ?? string.Empty, "@loc", locID, "@sec", secID));
        }

        /// <summary>Balance before the date.</summary>
        public decimal getAcSubOpbal(string acSubID, string acHeadID, string date, string locID, string secID)
        {
            // Same call shape as getAcSubClbal, but to the opening-balance function.
            return DbQuery.toDecimal(DbQuery.scalar("SELECT " + Settings.dbFuncPfix + "SubAcOpBal(@sub, @head, @dt, @yr, @loc, @sec)",
                "@sub", acSubID, "@head", acHeadID, "@dt", DbQuery.date(date), "@yr", Settings.locationInfo.yearStartDt ?? string.Empty, "@loc", locID, "@sec", secID));
        }

        private static object ledger(string aggregate, string acMastID, string acHeadID, string acSubID, string condition, params object[] args)
        {
            object[] all = new object[args.Length + 6];
            all[0] = "@ac"; all[1] = acMastID; all[2] = "@head"; all[3] = acHeadID; all[4] = "@sub"; all[5] = acSubID;
            args.CopyTo(all, 6);
            return DbQuery.scalar("SELECT " + aggregate + " FROM Voucher v " + Settings.dbNoLockString + " INNER JOIN Billmast b " + Settings.dbNoLockString +
                " ON b.BillmastId = v.BillmastId WHERE v.AcmastId = @ac AND v.AcHeadId = @head AND v.AcSubId = @sub AND v.R = 0 AND b.R = 0 " +
                "AND b.T IN (0, -1) AND " + condition, all);
        }

        /// <summary>Total credits of the account up to the date.</summary>
        public decimal getTotCr(string acHeadID, string acSubID, string date)
        {
            // The head id is passed as both @ac and @head, so only lines posted on the head itself
            // (AcmastId = AcHeadId) are summed.
            return DbQuery.toDecimal(ledger("SUM(v.Cr)", acHeadID, acHeadID, acSubID, "b.Dt <= @dt", "@dt", DbQuery.date(date)));
        }

        /// <summary>Total debits of the account up to the date.</summary>
        public decimal getTotDr(string acHeadID, string acSubID, string date)
        {
            return DbQuery.toDecimal(ledger("SUM(v.Dr)", acHeadID, acHeadID, acSubID, "b.Dt <= @dt", "@dt", DbQuery.date(date)));
        }

        /// <summary>Date of the last debit up to the date ("" when none).</summary>
        public string getLastDrTranDate(string acMastID, string acHeadID, string acSubID, string date)
        {
            // Only lines with a non-zero debit count, and the latest bill date up to and including
            // the date is taken.
            return SubAccount.date(ledger("MAX(b.Dt)", acMastID, acHeadID, acSubID, "v.Dr <> 0 AND b.Dt <= @dt", "@dt", DbQuery.date(date)));
        }

        /// <summary>Date of the first credit after one date up to another ("" when none).</summary>
        public string getFirstCrTranDate(string acMastID, string acHeadID, string acSubID, string afterDate, string date)
        {
            // The lower bound is exclusive and the upper inclusive: a credit dated exactly
            // afterDate is not found.
            return SubAccount.date(ledger("MIN(b.Dt)", acMastID, acHeadID, acSubID, "v.Cr <> 0 AND b.Dt > @fdt AND b.Dt <= @dt",
                "@fdt", DbQuery.date(afterDate), "@dt", DbQuery.date(date)));
        }

        /// <summary>
        /// "Shadow" balance: collections taken on the agent's machine (PmcDet) and not yet posted to
        /// the ledger, credit minus debit, optionally from and to a date.
        /// </summary>
        public decimal getPDAShadowBalance(string acSubID, object fromDate, object toDate)
        {
            return getPDAShadowBalance(acSubID, fromDate, toDate, null);
        }

        public decimal getPDAShadowBalance(string acSubID, object fromDate, object toDate, IDbTransaction tran)
        {
            // A null date becomes "" through Convert.ToString. When DbQuery.date returns DBNull
            // for it, that bound is left out of the WHERE clause below.
            object from = DbQuery.date(Convert.ToString(fromDate)), to = DbQuery.date(Convert.ToString(toDate));
            // A line counts as unposted while its BillmastId is null or empty. Both date
            // parameters are bound even when the SQL omits them.
            return DbQuery.toDecimal(DbQuery.scalar(null, tran, "SELECT SUM(Cr - Dr) FROM PmcDet " + Settings.dbNoLockString +
                " WHERE AcSubId = @sub AND R = 0 AND (BillmastId IS NULL OR BillmastId = '')" + (from == DBNull.Value ? "" : " AND Dt >= @fdt") +
                (to == DBNull.Value ? "" : " AND Dt <= @tdt"), "@sub", acSubID, "@fdt", from, "@tdt", to));
        }

        /// <summary>
        /// Cash credited on the date by the customer into accounts of the listed heads (rows with AcMastID),
        /// leaving out one bill (the one being edited) when given.
        /// </summary>
        public decimal getTotCashCrOfParty(string partyMastID, string date, DataSet headList, string exceptBillMastID)
        {
            return getTotCashCrOfParty(partyMastID, date, headList, exceptBillMastID, null);
        }

        public decimal getTotCashCrOfParty(string partyMastID, string date, DataSet headList, string exceptBillMastID, IDbTransaction tran)
        {
            // The three fixed pairs fill the first six slots, so each head's parameter is named
            // after the list length at that point: the first head is @h6, the second @h8.
            List<object> args = new List<object> { "@party", partyMastID, "@dt", DbQuery.date(date), "@bill", exceptBillMastID };
            string heads = string.Empty;
            foreach (DataRow row in headList.Tables[0].Rows)
            {
                string name = "@h" + args.Count;
                heads += (heads == string.Empty ? "" : ", ") + name;
                args.Add(name);
                args.Add(row["AcMastID"].ToString());
            }
            // With no heads the query is skipped and 0 is returned.
            if (heads == string.Empty) return 0;
            // The account row joined on AcSubId supplies the customer. Only head-level lines
            // (AcmastId = AcHeadId) of live bills of voucher type '#1' on exactly that date are
            // summed, and the excluded bill is added only when one is given.
            return DbQuery.toDecimal(DbQuery.scalar(null, tran, "SELECT SUM(v.Cr) FROM Voucher v " + Settings.dbNoLockString +
                " INNER JOIN Billmast b " + Settings.dbNoLockString + " ON b.BillmastId = v.BillmastId INNER JOIN AcMast a " + Settings.dbNoLockString +
                " ON a.AcmastId = v.AcSubId WHERE a.PartyMastId = @party AND v.AcmastId = v.AcHeadId AND v.AcHeadId IN (" + heads + ") " +
                "AND b.VcTypeId = '#1' AND b.Dt = @dt AND v.R = 0 AND b.R = 0" + (exceptBillMastID == null ? "" : " AND b.BillmastId <> @bill"),
                args.ToArray()));
        }

        /// <summary>The customer must exist and be live; msg tells why not.</summary>
        public bool isValidParty(string partyMastID, DataRow acmastRow, EntryEnum entry, ref string msg)
        {
            // An empty id skips the query and is reported as not found.
            object r = string.IsNullOrEmpty(partyMastID) ? null
                : DbQuery.scalar("SELECT R FROM PartyMast " + Settings.dbNoLockString + " WHERE PartyMastId = @id", "@id", partyMastID);
            if (r == null || r == DBNull.Value)
            {
                msg = "Customer Number not found,Select/Enter proper customer number";
                return false;
            }
            // Any non-zero R is reported as a deleted customer.
            if (Convert.ToInt32(r) != 0)
            {
                msg = "Customer Number " + partyMastID + " is deleted,Select/Enter proper customer number";
                return false;
            }
            return true;
        }
    }
}
