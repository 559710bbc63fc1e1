/*
 * Reads and writes rent amendment records in RentAmend and looks up rent amounts from
 * RentAmendDet. post runs the DataBase helper's prepare, track, update and head-office update
 * steps for the given entry kind inside one read-committed transaction and commits only after all
 * four return. The other methods each open their own connection and return a DataSet or a decimal,
 * appending caller conditions as raw SQL and quoting single IDs after escapeSql.
 */
using System;
using System.Data;
using DataAccess;
using Common;
using System.Data.Common;
using Deposit.DS;

namespace Deposit.DAL
{
	public class RentAmendDB
	{
		public RentAmendDB()
		{
		}

		/// <summary>
		/// Doubles single quotes so the ID can sit inside a quoted SQL literal; null stays null.
		/// </summary>
		private static string escapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}


		/// <summary>
		/// Description 	: This function is used for RentAmend transactions(check,posted,edited,deleted).
		///					  entry param is to decide what operation is to be performed.
		/// </summary>	
		public bool post(RentAmendDS rentAmendDS, EntryEnum entry)
		{
			DataBase db = new DataBase();
			IDbTransaction myTransaction = null;

			try
			{
				using(IDbConnection conn = db.GetConnection())
				{	
					// All four helper steps take this transaction, so nothing is committed unless
					// every step finishes; on an exception the finally block disposes the
					// transaction uncommitted and the exception is rethrown, so post only ever
					// returns true.
					myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);

					db.prepareDsForUpdation(rentAmendDS, "RentAmend", entry);					
					db.TrackUpdate(rentAmendDS, entry, myTransaction, "RentAmend", "RentAmendId");					
					db.UpdateDataset(rentAmendDS, entry, myTransaction, "RentAmend", "RentAmendId");
					db.UpdateDataForHO(rentAmendDS, entry, myTransaction, "RentAmend", "RentAmendId");

					myTransaction.Commit();
					return true;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (myTransaction != null) myTransaction.Dispose();
			}			
		}

		public void fillByID(RentAmendDS rentAmendDS, string rentAmendId)
		{
			DataBase db=new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				db.FillDatasetByID(rentAmendDS, conn, "RentAmendId", rentAmendId);
			}
		}

		/// <summary>
		/// Creation Date	: 27/09/2004
		/// Description	: This method will return the RentAmend record for the id passed.
		/// 		  Table Name	: RentAmend
		/// </summary>	
		public DataSet getentityproperty(string rentAmendId)
		{			
			// Unlike the list and rent queries, this lookup tests only R = 0 and not T.
			string strQuery = "SELECT RentAmend.* " +
				" FROM RentAmend " + Settings.dbNoLockString +
				" WHERE RentAmend.R = 0  AND RentAmend.RentAmendId = '" + escapeSql(rentAmendId) + "'";

			DataBase db = new DataBase();
			DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return dset;
		}

		/// <summary>
		/// Creation Date 	: 30/09/2004
		/// Description 	: This method will return the RentAmend list by paracondition.
		/// </summary>	
		public DataSet getRentAmendList(string paraCondiString)
		{			
			// paraCondiString is appended after AND as raw SQL and must be a complete condition;
			// no ORDER BY is applied, so row order is left to the database.
			string strQuery = "SELECT RentAmendID, Dt,UN,Remark FROM RentAmend " + Settings.dbNoLockString + 
				" WHERE RentAmend.R = 0 AND RentAmend.T = 0 AND " + paraCondiString;

			DataBase db = new DataBase();
			DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return dset;
		}

		public decimal getRent(string paraCondiString)
		{
			decimal rentAmt = 0;

			// The newest detail row by RentAmendDet.Dt, with RentAmend.TNO breaking ties, supplies
			// the amount; rows need R = 0 in both tables and T = 0 in RentAmend.
			string strQuery = "SELECT TOP 1 RentAmendDet.RentAmt FROM RentAmendDet " + Settings.dbNoLockString +
				" INNER JOIN  RentAmend " + Settings.dbNoLockString + " ON RentAmendDet.RentAmendID = RentAmend.RentAmendID " +
				" WHERE RentAmend.R = 0 AND RentAmend.T = 0 AND RentAmendDet.R = 0 " + 
				" AND "+ paraCondiString + " ORDER BY RentAmendDet.Dt DESC,RentAmend.TNO desc";
		
			object objRent;
			DataBase db=new DataBase();
            using(IDbConnection conn = db.GetConnection())
			{
				objRent = db.ExecuteScalar(conn,CommandType.Text,strQuery);
			}
			// No matching row, or a null amount, gives 0.
			if (objRent == null || objRent == DBNull.Value)
			{
				rentAmt = 0;
			}
			else
			{
				rentAmt = decimal.Parse(objRent.ToString());
			}
			return rentAmt;
		}
	}
}
