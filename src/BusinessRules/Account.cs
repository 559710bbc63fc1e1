/*
 * Reads account heads and sub-accounts from AcMast and sums their ledger balances. Every property
 * lookup runs the one feature query, which joins an account to its parent row so that a
 * sub-account with no product codes of its own takes its head's. The lookups return an empty
 * value, an empty Account or 0 when the id is not found. The balance methods sum credit minus
 * debit over Voucher lines joined to live bills, filtered by branch and section, where '#ALL'
 * removes the filter. The numbering-series lookup picks the most specific Nomast row for a head.
 */
using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>
    /// Account heads and sub-accounts (AcMast): product codes, properties, numbering series and
    /// ledger balances. A sub-account takes its product codes from its head.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// The self-join fetches the parent as h. COALESCE takes AcActId, AcSuperId and
        /// PaySalDmdMastID from the head when the account's own value is null. DpIntCalcType and
        /// AcParentName switch on whether AcActId is null, not on their own values, so a
        /// sub-account with no AcActId reports its head's calculation type and name. The id is
        /// matched case-insensitively.
        /// </summary>
        private const string featureSql = "SELECT a.AcmastId, a.AcParentId, COALESCE(a.AcActId, h.AcActId) AS AcActId, " +
            "COALESCE(a.AcSuperId, h.AcSuperId) AS AcSuperId, CASE WHEN a.AcActId IS NULL THEN h.DpIntCalcType ELSE a.DpIntCalcType END AS DpIntCalcType, " +
            "CASE WHEN a.AcActId IS NULL AND h.AcmastId IS NOT NULL THEN h.Name ELSE a.Name END AS AcParentName, a.Name, a.Pfix, " +
            "a.BalSheet, a.HasSubAc, a.LinkSub, a.Inveffect, COALESCE(a.PaySalDmdMastID, h.PaySalDmdMastID) AS PaySalDmdMastID " +
            "FROM AcMast a LEFT JOIN AcMast h ON h.AcmastId = a.AcParentId WHERE UPPER(a.AcmastId) = UPPER(@id)";

        /// <summary>
        /// The transaction is handed to DbQuery unchanged, which lets getAcProperties read within a
        /// caller's transaction.
        /// </summary>
        private static DataSet feature(string acMastID, IDbTransaction tran)
        {
            return DbQuery.dataSet(null, tran, featureSql, "@id", acMastID);
        }

        /// <summary>One row: AcmastId, AcParentId, AcActId, AcSuperId, AcParentName, Name, ...</summary>
        public DataSet getAcFeature(string acMastID)
        {
            return feature(acMastID, null);
        }

        public Common.Model.Account getAcProperties(string acMastID)
        {
            return getAcProperties(acMastID, null);
        }

        public Common.Model.Account getAcProperties(string acMastID, IDbTransaction tran)
        {
            Common.Model.Account account = new Common.Model.Account();
            DataSet ds = feature(acMastID, tran);
            // An unknown id yields an Account with every field at its default, not null.
            if (ds.Tables[0].Rows.Count == 0) return account;
            DataRow row = ds.Tables[0].Rows[0];
            account.acmastid = row["AcmastId"].ToString();
            account.acactid = row["AcActId"].ToString();
            account.acsuperid = row["AcSuperId"].ToString();
            account.acparentname = row["AcParentName"].ToString();
            account.pfix = row["Pfix"].ToString();
            account.balsheet = Convert.ToInt32(DbQuery.toDecimal(row["BalSheet"]));
            account.hassubac = Convert.ToInt32(DbQuery.toDecimal(row["HasSubAc"]));
            account.linksub = Convert.ToInt32(DbQuery.toDecimal(row["LinkSub"]));
            account.inveffect = Convert.ToInt32(DbQuery.toDecimal(row["Inveffect"]));
            // A missing link is kept as null rather than an empty string.
            account.paySalDmdMastID = row["PaySalDmdMastID"] == DBNull.Value ? null : row["PaySalDmdMastID"].ToString();
            return account;
        }

        public string getAcActIdByID(string acMastID)
        {
            DataSet ds = feature(acMastID, null);
            return ds.Tables[0].Rows.Count == 0 ? string.Empty : ds.Tables[0].Rows[0]["AcActId"].ToString();
        }

        public string getAcSuperIDByID(string acMastID)
        {
            DataSet ds = feature(acMastID, null);
            return ds.Tables[0].Rows.Count == 0 ? string.Empty : ds.Tables[0].Rows[0]["AcSuperId"].ToString();
        }

        /// <summary>How the product calculates deposit interest: 1 daily product, 2 monthly, 3 on the balance, 4 SB overdraft.</summary>
        public int getDpIntCalcType(string acMastID)
        {
            DataSet ds = feature(acMastID, null);
            // 0 means the account was not found; a stored value is truncated to int.
            return ds.Tables[0].Rows.Count == 0 ? 0 : (int)DbQuery.toDecimal(ds.Tables[0].Rows[0]["DpIntCalcType"]);
        }

        /// <summary>The numbering series of the product head for a branch and section (the most particular one).</summary>
        public string getNomastid(string acParentID, string locID, string secID)
        {
            // Rows for the exact branch sort before branch '#ALL', and within those exact section
            // before '#ALL'. For loc L1 and sec S1, a row (L1, #ALL) therefore beats (#ALL, S1). A
            // null branch or section becomes "", so it matches only '#ALL' rows unless a row
            // stores "".
            object id = DbQuery.scalar("SELECT NomastId FROM Nomast " + Settings.dbNoLockString +
                " WHERE AcParentId = @head AND R = 0 AND LocId IN (@loc, '#ALL') AND SecId IN (@sec, '#ALL') " +
                "ORDER BY CASE WHEN LocId = '#ALL' THEN 1 ELSE 0 END, CASE WHEN SecId = '#ALL' THEN 1 ELSE 0 END LIMIT 1",
                "@head", acParentID, "@loc", locID ?? string.Empty, "@sec", secID ?? string.Empty);
            // null when no live series row matches.
            return id == null || id == DBNull.Value ? null : id.ToString();
        }

        /// <summary>
        /// Balance (credit minus debit, with the opening balance) of a sub-account on a ledger head,
        /// over all dates, in a branch and section ('#ALL' = every one).
        /// </summary>
        public decimal getTotAcBalance(string acMastID, string acHeadID, string acSubID, string locID, string secID)
        {
            return totAcBalance(acMastID, acHeadID, acSubID, locID, secID, null, null);
        }

        public decimal getTotAcBalance(string acMastID, object acHeadID, object acSubID, string locID, string secID)
        {
            // Convert.ToString turns a null head or sub into "", which matches only lines stored
            // with "".
            return totAcBalance(acMastID, Convert.ToString(acHeadID), Convert.ToString(acSubID), locID, secID, null, null);
        }

        public decimal getTotAcBalance(string acMastID, string acHeadID, string acSubID, string locID, string secID, IDbConnection conn)
        {
            return totAcBalance(acMastID, acHeadID, acSubID, locID, secID, conn, null);
        }

        public decimal getTotAcBalance(string acMastID, string acHeadID, string acSubID, string locID, string secID, IDbTransaction tran)
        {
            return totAcBalance(acMastID, acHeadID, acSubID, locID, secID, null, tran);
        }

        private static decimal totAcBalance(string acMastID, string acHeadID, string acSubID, string locID, string secID, IDbConnection conn, IDbTransaction tran)
        {
            // The opening balance from AcOp is added only when the account is its own ledger head.
            // Example: opening credit 1000, then lines Cr 500 and Dr 200, gives 1000 + 500 − 200 =
            // 1300. For any other head the opening part is 0.
            string opening = acMastID == acHeadID
                ? "(SELECT SUM(OpCr - OpDr) FROM AcOp WHERE AcmastId = @sub AND R = 0)" : "0";
            // Only live lines of live bills with T 0 or −1 count. A null branch or section is
            // bound as '#ALL', which switches its filter off.
            object bal = DbQuery.scalar(conn, tran, "SELECT COALESCE(" + opening + ", 0) + COALESCE((SELECT SUM(v.Cr - v.Dr) FROM Voucher v " +
                "JOIN Billmast b ON b.BillmastId = v.BillmastId WHERE v.AcmastId = @ac AND v.AcHeadId = @head AND v.AcSubId = @sub " +
                "AND v.R = 0 AND b.R = 0 AND b.T IN (0, -1) AND (@loc = '#ALL' OR b.LocId = @loc) AND (@sec = '#ALL' OR b.SecId = @sec)), 0)",
                "@ac", acMastID, "@head", acHeadID, "@sub", acSubID, "@loc", locID ?? "#ALL", "@sec", secID ?? "#ALL");
            return DbQuery.toDecimal(bal);
        }

        /// <summary>
        /// Balance (credit minus debit) of the ledger lines that meet the line and date conditions
        /// (on the line's AcmastId, AcHeadId, AcSubId and its bill's Dt), in a branch and section ('#ALL' = every one).
        /// </summary>
        public decimal getLinkedAcClBal(string voucherCondition, string dateCondition, string locID, string secID)
        {
            // The inner query exposes each ledger line's account columns together with its bill's
            // Dt, so the caller's conditions, which are spliced in after WHERE, are written
            // against AcmastId, AcHeadId, AcSubId and Dt of LedgerLines. Unlike totAcBalance, no
            // opening balance is added.
            object bal = DbQuery.scalar("SELECT SUM(Cr - Dr) FROM (SELECT Voucher.AcmastId, Voucher.AcHeadId, Voucher.AcSubId, Voucher.Cr, Voucher.Dr, " +
                "Billmast.Dt FROM Voucher " + Settings.dbNoLockString + " INNER JOIN Billmast " + Settings.dbNoLockString +
                " ON Billmast.BillmastId = Voucher.BillmastId WHERE Voucher.R = 0 AND Billmast.R = 0 AND Billmast.T IN (0, -1) " +
                "AND (@loc = '#ALL' OR Billmast.LocId = @loc) AND (@sec = '#ALL' OR Billmast.SecId = @sec)) AS LedgerLines " +
                "WHERE " + voucherCondition + " AND " + dateCondition, "@loc", locID, "@sec", secID);
            return DbQuery.toDecimal(bal);
        }
    }
}
