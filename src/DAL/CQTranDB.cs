/*
 * Every save goes through post, which runs one CQTr-rooted dataset through a single transaction.
 * The reads mostly build SQL from two helpers: trList for CQTr lists of one type and leafTrackSql
 * for CqTrack leaf movements. Ids are bound as @p0-style parameters, while the condition and order
 * strings from callers are pasted in as SQL text. Balances are read from CqTrackCurSum and
 * CqBookBal rather than worked out here.
 */
using System;
using System.Data;
using Common;
using DataAccess;

namespace Deposit.DAL
{
    /// <summary>
    /// Cheque stock: saves CQTranDS (book purchase, issue, loose leaf, outward transfer) and reads
    /// books, leaves and their movements. Leaf balances come from CqTrackCurSum, book stock from CqBookBal.
    /// </summary>
    public class CQTranDB
    {
        /// <summary>
        /// The fixed sequence is prepare, TrackUpdate, UpdateDataset, UpdateDataForHO, then commit,
        /// all on one ReadCommitted transaction. It returns true or throws.
        /// </summary>
        public bool post(Deposit.DS.CQTranDS cqTranDS, EntryEnum entry)
        {
            DataBase db = new DataBase();
            IDbTransaction myTransaction = null;
            try
            {
                using (IDbConnection conn = db.GetConnection())
                {
                    myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.prepareDsForUpdation(cqTranDS, "CQTr", entry);
                    db.TrackUpdate(cqTranDS, entry, myTransaction, "CQTr", "CqTrId");
                    db.UpdateDataset(cqTranDS, entry, myTransaction, "CQTr", "CqTrId");
                    db.UpdateDataForHO(cqTranDS, entry, myTransaction, "CQTr", "CqTrId");
                    myTransaction.Commit();
                    return true;
                }
            }
            finally
            {
                // The finally runs after the connection's using block. An exception leaves the
                // transaction uncommitted before it is disposed, and the exception is not caught
                // here.
                if (myTransaction != null) myTransaction.Dispose();
            }
        }

        public void fillByID(Deposit.DS.CQTranDS cqTranDS, string cqTrID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(cqTranDS, conn, "CqTrId", cqTrID);
            }
        }

        public DataSet getentityproperty(string cqTrID)
        {
            return DbQuery.dataSet("SELECT CQTr.* FROM CQTr " + Settings.dbNoLockString + " WHERE CQTr.CqTrId = @p0", "@p0", cqTrID);
        }

        /// <summary>
        /// docTrTypeID is placed inside quotes as a literal, and both callers here pass fixed type
        /// codes. condition follows AND and must be a full SQL condition.
        /// </summary>
        private static string trList(string docTrTypeID, string condition)
        {
            // The LEFT OUTER JOIN keeps entries whose CQMastId is null or unmatched, with CQDocNo
            // null. The list is newest first, with CqTrId breaking ties within a date.
            return "SELECT CQTr.CqTrId, CQTr.Dt, CQTr.DocTrTypeSubId, CQTr.DocMastId, CQTr.LocId, CQTr.ToLocId, CQTr.CQMastId, CqMast.CQDocNo," +
                " CQTr.AcmastId, CQTr.AcHeadId, CQTr.AcSubId, CQTr.SbkPfix, CQTr.SbkVcno, CQTr.SbkSfix, CQTr.EbkVcno, CQTr.SleafVcno," +
                " CQTr.EleafVcno, CQTr.LeafNos, CQTr.Remark FROM CQTr " + Settings.dbNoLockString +
                " LEFT OUTER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CQTr.CQMastId" +
                " WHERE CQTr.R = 0 AND CQTr.DocTrTypeId = '" + docTrTypeID + "' AND " + condition + " ORDER BY CQTr.Dt DESC, CQTr.CqTrId";
        }

        public DataSet getCQIssuetranListByCondi(string condistring)
        {
            // Type #CQBSGRP lists issue entries.
            return DbQuery.dataSet(trList("#CQBSGRP", condistring));
        }

        public DataSet getCQPurchasetranListByCondi(string condition)
        {
            // Type #CQBPGRP lists purchase entries.
            return DbQuery.dataSet(trList("#CQBPGRP", condition));
        }

        /// <summary>Unapproved cheque entries (T not 0).</summary>
        public DataSet getPendingCQTrListByCondi(string condiString)
        {
            // Unlike the other lists this one is oldest first, so the earliest pending entry comes
            // first.
            return DbQuery.dataSet("SELECT CQTr.CqTrId, CQTr.DocTrTypeId, CQTr.Dt, CQTr.LocId, CQTr.AcSubId, CQTr.CQMastId, CQTr.T FROM CQTr " +
                Settings.dbNoLockString + " WHERE CQTr.R = 0 AND CQTr.T <> 0 AND " + condiString + " ORDER BY CQTr.Dt, CQTr.CqTrId");
        }

        /// <summary>Issues and transfers of the books bought in the purchase: a purchase with any cannot be changed.</summary>
        public DataSet getCQIssueListAgainstPurchase(string cqTrId)
        {
            // The rows are detail lines with SalesQty above 0 whose book's CqMast.CQTrId is this
            // purchase. There is one row per line, so a book moved twice appears twice.
            return DbQuery.dataSet("SELECT CQTr.CqTrId, CQTr.DocTrTypeId, CQTr.Dt, CQTr.AcSubId, CqMast.CQMastId, CqMast.CQDocNo FROM CQTrDet " +
                Settings.dbNoLockString + " INNER JOIN CQTr " + Settings.dbNoLockString + " ON CQTr.CqTrId = CQTrDet.CqTrId" +
                " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CQTrDet.CQMastId" +
                " WHERE CQTrDet.R = 0 AND CQTr.R = 0 AND CQTrDet.SalesQty > 0 AND CqMast.CQTrId = @p0", "@p0", cqTrId);
        }

        private static string leafTrackSql(string joinAndCondition)
        {
            // joinAndCondition must end in a WHERE clause, because " AND CqTrack.R = 0" is
            // appended directly after it. The rows are sorted by movement date and then leaf
            // number.
            return "SELECT CqTrack.CQTrackId, CqTrack.CqTrId, CqTrack.CQMastId, CqTrack.CQBaseId, CqTrack.Dt, CqTrack.AcmastId, CqTrack.AcHeadId," +
                " CqTrack.AcSubId, CqTrack.PurchQty, CqTrack.SalesQty, CqTrack.VoMastId, CqTrack.MTMastId, CqMast.CQDocNo, CqMast.Vcno FROM CqTrack " +
                Settings.dbNoLockString + " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CqTrack.CQMastId " +
                joinAndCondition + " AND CqTrack.R = 0 ORDER BY CqTrack.Dt, CqMast.Vcno";
        }

        /// <summary>Later movements of the leaves given out by the issue: an issue with any cannot be changed.</summary>
        public DataSet getCqTranListAgainstSales(string cqTrId)
        {
            // The explicit IS NULL test is needed because a null CqTrId compared with <> is
            // unknown in SQL. Without it, movements with no transaction would be silently left
            // out.
            return DbQuery.dataSet(leafTrackSql("WHERE CqMast.CQTrId = @p0 AND (CqTrack.CqTrId IS NULL OR CqTrack.CqTrId <> @p0)"), "@p0", cqTrId);
        }

        /// <summary>Later movements of the leaves given out loose by the transactions the condition picks.</summary>
        public DataSet getCqTranListAgainstLooseLeafOut(string paraCondiString)
        {
            // The CQTr join matches on both leaf and holder (AcSubId), so only that holder's later
            // use of the loose leaf is listed. The NULL test keeps movements without a CqTrId.
            return DbQuery.dataSet(leafTrackSql("INNER JOIN CQTr " + Settings.dbNoLockString + " ON CQTr.CQMastId = CqTrack.CQMastId AND CQTr.AcSubId = CqTrack.AcSubId" +
                " WHERE CQTr.R = 0 AND CQTr.DocTrTypeId = '#CQLEAFOUTGRP' AND (CqTrack.CqTrId IS NULL OR CqTrack.CqTrId <> CQTr.CqTrId) AND " + paraCondiString));
        }

        public DataSet getCqLeafTrackListByVoMastId(string voMastID)
        {
            return DbQuery.dataSet(leafTrackSql("WHERE CqTrack.VoMastId = @p0"), "@p0", voMastID);
        }

        public DataSet getCqLeafTrackListByMTMastId(string mtMastID)
        {
            return DbQuery.dataSet(leafTrackSql("WHERE CqTrack.MTMastId = @p0"), "@p0", mtMastID);
        }

        /// <summary>Leaves of the voucher drawn on loan (cash credit) accounts, i.e. heads outside deposit liabilities.</summary>
        public DataSet getCCLCqLeafTrackListByVoMastId(string voMastID)
        {
            // The inner join drops leaves whose AcHeadId has no AcMast row. A null AcSuperId also
            // fails the <> test, so it is excluded as well.
            return DbQuery.dataSet(leafTrackSql("INNER JOIN AcMast " + Settings.dbNoLockString + " ON AcMast.AcMastId = CqTrack.AcHeadId" +
                " WHERE CqTrack.VoMastId = @p0 AND AcMast.AcSuperId <> '#ACMASDEPOSITLIABILITIES'"), "@p0", voMastID);
        }

        public DataSet getChequeBookDetailByCQMastID(string cqMastID)
        {
            // Only returns the book when it is live (R = 0), unlike getByCQmastId.
            return DbQuery.dataSet("SELECT CqMast.* FROM CqMast " + Settings.dbNoLockString + " WHERE CqMast.CQMastId = @p0 AND CqMast.R = 0", "@p0", cqMastID);
        }

        public DataSet getByCQmastId(string cqMastID)
        {
            // No R filter, so a book with R other than 0 is still returned.
            return DbQuery.dataSet("SELECT CqMast.* FROM CqMast " + Settings.dbNoLockString + " WHERE CqMast.CQMastId = @p0", "@p0", cqMastID);
        }

        public DataSet getCQMastIdList(string condition)
        {
            return DbQuery.dataSet("SELECT CqMast.CQMastId, CqMast.CQDocNo, CqMast.CQTrId FROM CqMast " + Settings.dbNoLockString +
                " WHERE CqMast.R = 0 AND " + condition);
        }

        public string getCQMastIDByCQTrID(string cqTrID)
        {
            // Convert.ToString turns both a missing row (null) and a NULL column (DBNull) into an
            // empty string, so callers see "" and never null.
            return Convert.ToString(DbQuery.scalar("SELECT CQTr.CQMastId FROM CQTr " + Settings.dbNoLockString + " WHERE CQTr.CqTrId = @p0", "@p0", cqTrID));
        }

        public string getCqBaseID(string cqMastID)
        {
            // As above, a missing book or a null CqBaseId gives an empty string.
            return Convert.ToString(DbQuery.scalar("SELECT CqMast.CqBaseId FROM CqMast " + Settings.dbNoLockString + " WHERE CqMast.CQMastId = @p0", "@p0", cqMastID));
        }

        public DataSet getSavedCqBookOutWardList(string cqTrID)
        {
            // These are the live detail lines of the transfer, each with its book's leaf range,
            // sorted by book number.
            return DbQuery.dataSet("SELECT CQTrDet.CQTrDetId, CQTrDet.CQMastId, CQTrDet.CQBaseId, CqMast.CQDocNo, CqMast.SleafNo, CqMast.EleafNo, CqMast.LeafNos" +
                " FROM CQTrDet " + Settings.dbNoLockString + " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CQTrDet.CQMastId" +
                " WHERE CQTrDet.CqTrId = @p0 AND CQTrDet.R = 0 ORDER BY CqMast.Vcno", "@p0", cqTrID);
        }

        /// <summary>Unused leaves held by accounts (CqTrackCurSum.BalQty above 0) with their book.</summary>
        public DataSet getPendingCQLeafListByCondi(string condiString)
        {
            // The self-join on CqBaseId fetches the parent book's number. Because it is a LEFT
            // join, a leaf with no matching book is still listed, with BookNo null.
            return DbQuery.dataSet("SELECT CqMast.CQMastId, CqMast.CqBaseId, CqMast.CQDocNo, CqMast.Vcno, CqMast.LeafNos, CqMast.CqType, Book.CQDocNo AS BookNo," +
                " CqTrackCurSum.AcmastId, CqTrackCurSum.AcHeadId, CqTrackCurSum.AcSubId, CqTrackCurSum.BalQty FROM CqTrackCurSum " + Settings.dbNoLockString +
                " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CqTrackCurSum.CQMastId" +
                " LEFT OUTER JOIN CqMast AS Book " + Settings.dbNoLockString + " ON Book.CQMastId = CqMast.CqBaseId" +
                " WHERE CqTrackCurSum.BalQty > 0 AND CqMast.R = 0 AND " + condiString + " ORDER BY CqMast.Vcno");
        }

        /// <summary>
        /// Leaves of the account taken out by a lost or stop entry of the given kind up to the date and
        /// not given back since by a revoke (#CQLOSTRVKGRP).
        /// </summary>
        private static DataSet getPendingWithdrawnLeafList(string docTrTypeID, string acmastID, string acHeadId, string acSubID, string paraDate)
        {
            // A revoke cancels a loss or stop only when it is for the same leaf and holder, dated
            // by paraDate, and entered (Edt) later than the withdrawing row. A revoke entered
            // earlier does not count. @p4 is bound once and used in both date tests. The date goes
            // through CleanDate and then DateTime.Parse, so a null or blank paraDate throws before
            // the query runs.
            return DbQuery.dataSet("SELECT CqTrack.CQMastId, CqMast.CQDocNo, CqMast.Vcno, CqMast.CqBaseId, CqTrack.CqTrId, CqTrack.Dt FROM CqTrack " + Settings.dbNoLockString +
                " INNER JOIN CQTr " + Settings.dbNoLockString + " ON CQTr.CqTrId = CqTrack.CqTrId" +
                " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CqTrack.CQMastId" +
                " WHERE CqTrack.R = 0 AND CQTr.R = 0 AND CQTr.DocTrTypeId = @p0 AND CqTrack.AcmastId = @p1 AND CqTrack.AcHeadId = @p2" +
                " AND CqTrack.AcSubId = @p3 AND CqTrack.Dt <= @p4 AND NOT EXISTS (SELECT Rvk.CQTrackId FROM CqTrack AS Rvk " + Settings.dbNoLockString +
                " INNER JOIN CQTr AS RvkTr " + Settings.dbNoLockString + " ON RvkTr.CqTrId = Rvk.CqTrId WHERE Rvk.R = 0 AND RvkTr.R = 0" +
                " AND RvkTr.DocTrTypeId = '#CQLOSTRVKGRP' AND Rvk.CQMastId = CqTrack.CQMastId AND Rvk.AcSubId = CqTrack.AcSubId" +
                " AND Rvk.Dt <= @p4 AND Rvk.Edt > CqTrack.Edt) ORDER BY CqMast.Vcno",
                "@p0", docTrTypeID, "@p1", acmastID, "@p2", acHeadId, "@p3", acSubID, "@p4", DateTime.Parse(Utility.CleanDate(paraDate)));
        }

        /// <summary>
        /// #CQLOSTGRP selects leaves reported lost.
        /// </summary>
        public DataSet getPendingLostCQLeafList(string acmastID, string acHeadId, string acSubID, string paraDate)
        {
            return getPendingWithdrawnLeafList("#CQLOSTGRP", acmastID, acHeadId, acSubID, paraDate);
        }

        /// <summary>
        /// #CQSTOPGRP selects leaves under a stop order.
        /// </summary>
        public DataSet getPendingStopedCQLeafList(string acmastID, string acHeadId, string acSubID, string paraDate)
        {
            return getPendingWithdrawnLeafList("#CQSTOPGRP", acmastID, acHeadId, acSubID, paraDate);
        }

        public DataSet getCQBookIssueList(string paraAcmastID)
        {
            // The account id is matched against CQTr.AcSubId, not CQTr.AcmastId.
            return DbQuery.dataSet(trList("#CQBSGRP", "CQTr.AcSubId = @p0"), "@p0", paraAcmastID);
        }

        /// <summary>Books held in a branch's stock (CqBookBal.BalQty above 0); CqBookBal.LocId is the holding branch.</summary>
        public DataSet getCQBookStockList(string paraCondiString, string paraOrderString)
        {
            // A null or empty paraOrderString falls back to ordering by Vcno; anything else is
            // used as the ORDER BY text.
            return DbQuery.dataSet("SELECT CqMast.CQMastId, CqMast.DocMastId, CqMast.CQDocNo, CqMast.Vcno, CqMast.SleafNo, CqMast.EleafNo, CqMast.LeafNos," +
                " CqBookBal.LocId, CqBookBal.BalQty FROM CqBookBal " + Settings.dbNoLockString +
                " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CqBookBal.CQMastId" +
                " WHERE CqBookBal.BalQty > 0 AND CqMast.R = 0 AND " + paraCondiString +
                " ORDER BY " + (string.IsNullOrEmpty(paraOrderString) ? "CqMast.Vcno" : paraOrderString));
        }

        /// <summary>Issued books with the unused leaves each holder still has of them.</summary>
        public DataSet getCQBookAndLeafBalList(string paraCondiString, string paraOrderString)
        {
            // There is one row per book and holder, summing that holder's leaf balances for the
            // book. Without a HAVING clause, holders whose sum is 0 still appear. The inner join
            // leaves out books with no tracked leaves. Vcno is grouped even though it is not
            // selected, which is what lets the default ORDER BY CqMast.Vcno be valid.
            return DbQuery.dataSet("SELECT CqMast.CQMastId, CqMast.DocMastId, CqMast.CQDocNo, CqMast.SleafNo, CqMast.EleafNo, CqMast.LeafNos," +
                " CqTrackCurSum.AcmastId, CqTrackCurSum.AcHeadId, CqTrackCurSum.AcSubId, SUM(CqTrackCurSum.BalQty) AS LeafBal FROM CqMast " +
                Settings.dbNoLockString + " INNER JOIN CqTrackCurSum " + Settings.dbNoLockString + " ON CqTrackCurSum.CQBaseId = CqMast.CQMastId" +
                " WHERE CqMast.R = 0 AND CqMast.CQKindId = '#CQBOOK' AND " + paraCondiString +
                " GROUP BY CqMast.CQMastId, CqMast.DocMastId, CqMast.CQDocNo, CqMast.Vcno, CqMast.SleafNo, CqMast.EleafNo, CqMast.LeafNos," +
                " CqTrackCurSum.AcmastId, CqTrackCurSum.AcHeadId, CqTrackCurSum.AcSubId" +
                " ORDER BY " + (string.IsNullOrEmpty(paraOrderString) ? "CqMast.Vcno" : paraOrderString));
        }

        /// <summary>Cheque categories (DocMast rows of kind #DOCCQ).</summary>
        public DataSet getDocCQItemList()
        {
            // Only live categories are listed, in name order.
            return DbQuery.dataSet("SELECT DocMast.DocMastId, DocMast.DocName FROM DocMast " + Settings.dbNoLockString +
                " WHERE DocMast.R = 0 AND DocMast.DocKindId = '#DOCCQ' ORDER BY DocMast.DocName");
        }
    }
}
