/*
 * Writes a renewal's RentMast dataset in one transaction and reads renewals back, either as a
 * single row, a filled dataset or a filtered list. A period counts as a renewal only when the same
 * account already has a live period that starts earlier.
 */
using System.Data;
using DataAccess;
using Common;
using Deposit.DS;

namespace Deposit.DAL
{
    /// <summary>Renewals of a locker's rent: each a new rent period (RentMast row) of the account.</summary>
    public class AcRentRenewDB
    {
        /// <summary>
        /// The four DataBase steps run in this order on one ReadCommitted transaction, and the
        /// commit comes only after all of them succeed. The method returns true or throws; it never
        /// returns false.
        /// </summary>
        public bool post(AcRentRenewDS acRentRenewDS, EntryEnum entry)
        {
            DataBase db = new DataBase();
            IDbTransaction tran = null;
            try
            {
                using (IDbConnection conn = db.GetConnection())
                {
                    tran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.prepareDsForUpdation(acRentRenewDS, "RentMast", entry);
                    db.TrackUpdate(acRentRenewDS, entry, tran, "RentMast", "RentMastId");
                    db.UpdateDataset(acRentRenewDS, entry, tran, "RentMast", "RentMastId");
                    db.UpdateDataForHO(acRentRenewDS, entry, tran, "RentMast", "RentMastId");
                    tran.Commit();
                    return true;
                }
            }
            finally
            {
                // This runs after the connection's using block has closed. If a step threw, the
                // transaction was never committed, so it is only disposed here and the exception
                // still propagates.
                if (tran != null) tran.Dispose();
            }
        }

        public void fillByID(AcRentRenewDS acRentRenewDS, string rentMastId)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(acRentRenewDS, conn, "RentMastId", rentMastId);
            }
        }

        public DataSet getentityproperty(string rentMastID)
        {
            // Because of R = 0, a RentMastId whose row has R other than 0 yields an empty set.
            return DbQuery.dataSet("SELECT RentMast.* FROM RentMast " + Settings.dbNoLockString + " WHERE RentMast.R = 0 AND RentMast.RentMastId = @id",
                "@id", rentMastID);
        }

        /// <summary>The renewals (rent periods after an account's first) by condition, with the account, latest first.</summary>
        public DataSet getRenewalList(string filterCondi)
        {
            // A period with no live earlier RentFromDt for its account is dropped, so two periods
            // sharing the earliest RentFromDt both drop out. filterCondi follows AND, so it must
            // be a whole SQL condition.
            return DbQuery.dataSet("SELECT RentMast.RentMastId, RentMast.AcmastId, AcSub.Account, AcSub.Name, AcSub.AcParentName, RentMast.Dt, " +
                "RentMast.RentFromDt, RentMast.MatDt, RentMast.RentAmt, RentMast.T FROM RentMast " + Settings.dbNoLockString +
                " INNER JOIN AcSub " + Settings.dbNoLockString + " ON AcSub.AcmastId = RentMast.AcmastId WHERE RentMast.R = 0 AND EXISTS (SELECT 1 FROM RentMast Prev " +
                Settings.dbNoLockString + " WHERE Prev.AcmastId = RentMast.AcmastId AND Prev.R = 0 AND Prev.RentFromDt < RentMast.RentFromDt) AND " +
                filterCondi + " ORDER BY RentMast.Dt DESC");
        }
    }
}
