/*
 * Reads the child interest slab items of one parent from IntSlabItem and returns their ID and name
 * pairs in a DataSet through the shared DataBase helper.
 */
using System;
using System.Data;
using Common;
using DataAccess;

namespace Deposit.DAL
{
	public class IntSlabItemDB
	{
		public IntSlabItemDB()
		{
		}

		private static string escapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Description 	: This method is use to get IntSlabItem list by IntSlabParentID
		///	</summary>
		public DataSet getIntSlabItemListByParentID(string paraIntSlabParentID)
		{
		
			// Only rows with Type 2 and R and T both 0 are listed; the parent ID is quote-escaped
			// and compared as a string literal.
			string strQuery = "SELECT IntSlabItemID, IntSlabItemName " + 
				" FROM IntSlabItem " + Settings.dbNoLockString + 
				" WHERE R = 0 AND T = 0 " +
				" AND Type = 2 AND IntSlabParentID = '" + escapeSql(paraIntSlabParentID) + "'";

			DataBase db = new DataBase();
			DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return dset;		
		}
	}
}
