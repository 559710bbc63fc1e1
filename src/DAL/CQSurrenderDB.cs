/*
 * Saves a surrender-type cheque entry rooted at CQTr in one transaction and reads it back, either
 * by id, as its leaf rows or as a filtered list. The list leaves out the four transaction types
 * that CQTranDB handles.
 */
using System.Data;
using Common;
using DataAccess;

namespace Deposit.DAL
{
    /// <summary>Saves and reads leaf surrender, lost, stop and revoke entries (CQTr with their CqTrack rows).</summary>
    public class CQSurrenderDB
    {
        /// <summary>
        /// The same fixed sequence as the other posts, keyed on CQTr and CqTrId: prepare,
        /// TrackUpdate, UpdateDataset, UpdateDataForHO, then commit. It returns true or throws.
        /// </summary>
        public bool post(Deposit.DS.CqSurrenderDS cqSurrenderDS, EntryEnum entry)
        {
            DataBase db = new DataBase();
            IDbTransaction myTransaction = null;
            try
            {
                using (IDbConnection conn = db.GetConnection())
                {
                    myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.prepareDsForUpdation(cqSurrenderDS, "CQTr", entry);
                    db.TrackUpdate(cqSurrenderDS, entry, myTransaction, "CQTr", "CqTrId");
                    db.UpdateDataset(cqSurrenderDS, entry, myTransaction, "CQTr", "CqTrId");
                    db.UpdateDataForHO(cqSurrenderDS, entry, myTransaction, "CQTr", "CqTrId");
                    myTransaction.Commit();
                    return true;
                }
            }
            finally
            {
                // If any step threw, the transaction is uncommitted when it is disposed here,
                // after the connection has closed, and the exception still reaches the caller.
                if (myTransaction != null) myTransaction.Dispose();
            }
        }

        public void fillByID(Deposit.DS.CqSurrenderDS cqSurrenderDS, string cqTrID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(cqSurrenderDS, conn, "CqTrId", cqTrID);
            }
        }

        public DataSet getentityproperty(string cqTrID)
        {
            // There is no R filter, so the row comes back whatever its R value.
            return DbQuery.dataSet("SELECT CQTr.* FROM CQTr " + Settings.dbNoLockString + " WHERE CQTr.CqTrId = @p0", "@p0", cqTrID);
        }

        /// <summary>The leaves of the entry with their numbers.</summary>
        public DataSet getCqLeafNoByCqTrId(string paraCqTrID)
        {
            // Only live CqTrack rows count, and the inner join drops any whose CQMastId has no
            // CqMast row. The result is sorted by the leaf's Vcno.
            return DbQuery.dataSet("SELECT CqTrack.CQTrackId, CqTrack.CQMastId, CqTrack.CQBaseId, CqMast.CQDocNo, CqMast.Vcno FROM CqTrack " +
                Settings.dbNoLockString + " INNER JOIN CqMast " + Settings.dbNoLockString + " ON CqMast.CQMastId = CqTrack.CQMastId" +
                " WHERE CqTrack.CqTrId = @p0 AND CqTrack.R = 0 ORDER BY CqMast.Vcno", "@p0", paraCqTrID);
        }

        /// <summary>Surrender, lost, stop and revoke entries: every cheque entry other than the stock movements of CQTran.</summary>
        public DataSet getSurrenderCQTrListByCondi(string condistring)
        {
            // condistring is appended after AND and must be a complete SQL condition. Rows on the
            // same date are ordered by CqTrId, so the order is repeatable.
            return DbQuery.dataSet("SELECT CQTr.CqTrId, CQTr.DocTrTypeId, CQTr.DocTrTypeSubId, CQTr.Dt, CQTr.LocId, CQTr.AcmastId, CQTr.AcHeadId," +
                " CQTr.AcSubId, CQTr.Remark FROM CQTr " + Settings.dbNoLockString + " WHERE CQTr.R = 0" +
                " AND CQTr.DocTrTypeId NOT IN ('#CQBPGRP', '#CQBSGRP', '#CQLEAFOUTGRP', '#CQBKOUTGRP') AND " + condistring +
                " ORDER BY CQTr.Dt DESC, CQTr.CqTrId");
        }
    }
}
