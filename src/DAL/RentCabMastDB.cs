/*
 * Reads and saves locker cabinets. post writes a RentCabMastDS through four DataBase steps on one
 * transaction, and fillByID loads one cabinet into the typed set. The other methods return plain
 * DataSets through DbQuery, each limited to rows with R = 0. The list queries join the caller's
 * filter to their fixed conditions with AND, so it must be a complete predicate. getRentCabStatus
 * joins cabinets, their buttons and their lockers to show which lockers are taken.
 */
using System.Data;
using DataAccess;
using Common;
using Deposit.DS;

namespace Deposit.DAL
{
	/// <summary>
	/// Locker cabinets: the cabinet row, its layout buttons (RentItExtra) and its items (RentItMast).
	/// </summary>
	public class RentCabMastDB
	{
		public bool post(RentCabMastDS rentCabMastDS, EntryEnum entry)
		{
			DataBase db = new DataBase();
			IDbTransaction myTransaction = null;

			try
			{
				using(IDbConnection conn = db.GetConnection())
				{
					// All four steps below share this one transaction, so the cabinet is committed
					// whole or, if any step throws, not at all. The only return is true, so a
					// failure reaches the caller as an exception.
					myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);

					db.prepareDsForUpdation(rentCabMastDS, "RentCabMast", entry);
					db.TrackUpdate(rentCabMastDS, entry, myTransaction, "RentCabMast", "RentCabMastId");
					db.UpdateDataset(rentCabMastDS, entry, myTransaction, "RentCabMast", "RentCabMastId");
					db.UpdateDataForHO(rentCabMastDS, entry, myTransaction, "RentCabMast", "RentCabMastId");

					myTransaction.Commit();
					return true;
				}
			}
			finally
			{
				// This runs after the connection's using block has ended, on both the committed
				// path and the thrown path.
				if (myTransaction != null) myTransaction.Dispose();
			}
		}

		public void fillByID(RentCabMastDS rentCabMastDS, string rentCabMastId)
		{
			DataBase db = new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				db.FillDatasetByID(rentCabMastDS, conn, "RentCabMastId", rentCabMastId);
			}
		}

		public DataSet getentityproperty(string rentCabMastId)
		{
			return DbQuery.dataSet("SELECT RentCabMast.* FROM RentCabMast " + Settings.dbNoLockString +
				" WHERE RentCabMast.R = 0 AND RentCabMast.RentCabMastId = @id", "@id", rentCabMastId);
		}

		public DataSet rentCabMastList(string filterConditon)
		{
			return DbQuery.dataSet("SELECT RentCabMastId, CabName, ParentId, AcActId FROM RentCabMast " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND " + filterConditon + " ORDER BY CabName");
		}

		public DataSet getRentCabNames(string filterCondition)
		{
			return DbQuery.dataSet("SELECT RentCabMastId, CabName FROM RentCabMast " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND " + filterCondition + " ORDER BY CabName");
		}

		/// <summary>The layout buttons of a cabinet, row by row.</summary>
		public DataSet getRentItExtraByCabMastID(string rentCabMastId)
		{
			return DbQuery.dataSet("SELECT RentItExtra.* FROM RentItExtra " + Settings.dbNoLockString +
				" WHERE RentItExtra.R = 0 AND RentItExtra.RentCabMastId = @id ORDER BY RentItExtra.RowNo, RentItExtra.ColNo", "@id", rentCabMastId);
		}

		/// <summary>
		/// Each locker of the cabinets with its button, and the open account that hires it (IsHired 1), if any.
		/// </summary>
		public DataSet getRentCabStatus(string filterCondiString)
		{
			// The inner joins drop cabinets without buttons and buttons without an item, while the
			// left join keeps every locker. Because AcSub must also be open (IsClosed 0), a locker
			// whose only hire account is closed gets a null AcmastId and IsHired 0. A locker with
			// two open hire accounts comes back as two rows.
			return DbQuery.dataSet("SELECT RentCabMast.RentCabMastId, RentCabMast.CabName, RentItExtra.BtnText, RentItExtra.RowNo, RentItExtra.ColNo," +
				" RentItMast.RentItMastId, RentItMast.RentItCode, RentItMast.RentItName, AcSub.AcmastId, AcSub.Account, AcSub.Name," +
				" CASE WHEN AcSub.AcmastId IS NULL THEN 0 ELSE 1 END AS IsHired" +
				" FROM RentCabMast " + Settings.dbNoLockString +
				" INNER JOIN RentItExtra " + Settings.dbNoLockString + " ON RentItExtra.RentCabMastId = RentCabMast.RentCabMastId" +
				" INNER JOIN RentItMast " + Settings.dbNoLockString + " ON RentItMast.RentItMastId = RentItExtra.RentItMastId" +
				" LEFT JOIN (AcRent " + Settings.dbNoLockString + " INNER JOIN AcSub " + Settings.dbNoLockString +
				" ON AcSub.AcmastId = AcRent.AcmastId AND AcSub.IsClosed = 0) ON AcRent.RentItMastId = RentItMast.RentItMastId" +
				" WHERE RentCabMast.R = 0 AND RentCabMast.T = 0 AND RentItExtra.R = 0 AND RentItMast.R = 0 AND " + filterCondiString +
				" ORDER BY RentCabMast.CabName, RentItMast.SlNo");
		}
	}
}
