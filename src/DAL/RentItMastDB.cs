/*
 * Reads and saves rent items, which keep groups (Type 1) and lockers (Type 2) in one table. post
 * and fillByID follow the same transaction and fill pattern as the cabinet class, keyed on
 * RentItMastId. Each list query picks one Type and rows with R = 0 and T = 0, then ANDs the
 * caller's filter onto them, so that filter must be a complete predicate.
 */
using System.Data;
using DataAccess;
using Common;
using Deposit.DS;

namespace Deposit.DAL
{
	/// <summary>
	/// Rent items: groups (Type 1) and the lockers of the cabinets (Type 2).
	/// </summary>
	public class RentItMastDB
	{
		public bool post(RentItMastDS rentItMastDS, EntryEnum entry)
		{
			DataBase db = new DataBase();
			IDbTransaction myTransaction = null;

			try
			{
				using(IDbConnection conn = db.GetConnection())
				{
					// The four DataBase steps share this transaction and commit together. An
					// exception skips Commit, and the finally block disposes the transaction.
					myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);

					db.prepareDsForUpdation(rentItMastDS, "RentItMast", entry);
					db.TrackUpdate(rentItMastDS, entry, myTransaction, "RentItMast", "RentItMastId");
					db.UpdateDataset(rentItMastDS, entry, myTransaction, "RentItMast", "RentItMastId");
					db.UpdateDataForHO(rentItMastDS, entry, myTransaction, "RentItMast", "RentItMastId");

					myTransaction.Commit();
					return true;
				}
			}
			finally
			{
				if (myTransaction != null) myTransaction.Dispose();
			}
		}

		public void fillByID(RentItMastDS rentItMastDS, string rentItMastId)
		{
			DataBase db = new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				db.FillDatasetByID(rentItMastDS, conn, "RentItMastId", rentItMastId);
			}
		}

		public DataSet getentityproperty(string rentItMastId)
		{
			return DbQuery.dataSet("SELECT RentItMast.* FROM RentItMast " + Settings.dbNoLockString +
				" WHERE RentItMast.R = 0 AND RentItMast.RentItMastId = @id", "@id", rentItMastId);
		}

		/// <summary>The item groups by condition, for their list.</summary>
		public DataSet getRentItMastGroupList(string paraCondiString)
		{
			return DbQuery.dataSet("SELECT RentItMastId, RentItCode, RentItName, AcActId FROM RentItMast " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND Type = 1 AND " + paraCondiString + " ORDER BY RentItName");
		}

		/// <summary>The item groups, for a choice.</summary>
		public DataSet getRentItMastGroups(string filterCondition)
		{
			return DbQuery.dataSet("SELECT RentItMastId, RentItName FROM RentItMast " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND Type = 1 AND " + filterCondition + " ORDER BY RentItName");
		}

		/// <summary>The items (lockers), in their cabinet's order.</summary>
		public DataSet getRentItMastNames(string filterCondition)
		{
			// Ordering by RentCabMastId and then SlNo keeps each cabinet's lockers together in
			// serial order, the same order getRentCabStatus uses within a cabinet.
			return DbQuery.dataSet("SELECT RentItMastId, RentItCode, RentItName, RentCabMastId FROM RentItMast " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND Type = 2 AND " + filterCondition + " ORDER BY RentCabMastId, SlNo");
		}

		/// <summary>The items by condition with their cabinet and group.</summary>
		public DataSet getRentItemsByCondi(string paraCondiString)
		{
			// RentItMast is joined to itself as ItGroup through ParentId to fetch the group's
			// name. Both joins are left joins, so a locker with no group or no cabinet still
			// appears, with a null GroupName or CabName. Only lockers (Type 2) are returned.
			return DbQuery.dataSet("SELECT RentItMast.RentItMastId, RentItMast.RentItCode, RentItMast.RentItName, RentItMast.ParentId," +
				" ItGroup.RentItName AS GroupName, RentItMast.RentCabMastId, RentCabMast.CabName" +
				" FROM RentItMast " + Settings.dbNoLockString +
				" LEFT JOIN RentItMast ItGroup " + Settings.dbNoLockString + " ON ItGroup.RentItMastId = RentItMast.ParentId" +
				" LEFT JOIN RentCabMast " + Settings.dbNoLockString + " ON RentCabMast.RentCabMastId = RentItMast.RentCabMastId" +
				" WHERE RentItMast.R = 0 AND RentItMast.T = 0 AND RentItMast.Type = 2 AND " + paraCondiString +
				" ORDER BY RentCabMast.CabName, RentItMast.SlNo");
		}
	}
}
