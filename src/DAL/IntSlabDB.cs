/*
 * Reads and writes interest slab transactions in the IntSlabTr table and the tables linked to it.
 * Writes go through post, which runs the DataBase helper's prepare, track, update and head-office
 * update steps inside one read-committed transaction. Reads build SQL text or a stored-procedure
 * command and run it on a connection that each call opens and disposes. String values placed
 * inside quoted SQL literals pass through escapeSql, while condition arguments are appended as raw
 * SQL fragments. getTopIntSlabTrID and getLastInterestSlab use the same lookup for the newest slab
 * linked to an account at a location.
 */
using System;
using System.Data;
using System.Data.Common;
using Common;
using DataAccess;
using Loan.DAL;

namespace Deposit.DAL
{
	public class IntSlabDB
	{
		public IntSlabDB()
		{
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL string literal, so
		/// O'Neil becomes O''Neil; null stays null, and string concatenation then treats it as
		/// empty, giving ''.
		/// </summary>
		private static string escapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Description     : This function is used for IntSlabTr
		///                   transactions(check,posted,edited,deleted).entry 
		///                   param is to decide what operation is to be performed.
		/// </summary>
		public bool post(Deposit.DS.IntSlabDS intSlabDS, EntryEnum entry)
		{
			DataBase db = new DataBase();
			IDbTransaction myTransaction = null;
			try
			{
				using(IDbConnection conn = db.GetConnection())
				{
					// The transaction is opened before any helper step so that all four steps
					// share it and the single Commit applies them together; if a step throws,
					// Commit is skipped and the finally block disposes the transaction without
					// committing.
					myTransaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);
							
					// The four helper calls run in this order with the same table name and key
					// column, each taking the entry kind.
					db.prepareDsForUpdation(intSlabDS, "IntSlabTr", entry);					
					db.TrackUpdate(intSlabDS, entry, myTransaction, "IntSlabTr", "IntSlabTrID");
						
					db.UpdateDataset(intSlabDS, entry, myTransaction, "IntSlabTr", "IntSlabTrID");
					
					db.UpdateDataForHO(intSlabDS, entry, myTransaction, "IntSlabTr", "IntSlabTrID");
					myTransaction.Commit();
					return true;
				}
			}
			catch(Exception ex)
			{
				// Every failure is rethrown to the caller, so post never returns false; true is
				// its only return value.
				throw ex;
			}
			finally
			{
				if (myTransaction != null) myTransaction.Dispose(); 
			}			
		}

		/// <summary>
		/// Loads the IntSlabTr record with this IntSlabTrID into the typed dataset on a connection
		/// that is closed when the call ends.
		/// </summary>
		public void fillByID(Deposit.DS.IntSlabDS intSlabDS, string intSlabTrID)
		{
			DataBase db=new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				db.FillDatasetByID(intSlabDS, conn, "IntSlabTrID", intSlabTrID);
			}
		}

		/// <summary>
		/// Description 	: Description 	: This method is use to get Saving Int Slab transaction by condition
		/// </summary>	
		public DataSet getIntSlabTrListByCondi(string condistring)
		{
			// The caller's condition is appended after AND without escaping, so it must be a
			// complete SQL boolean expression such as IntSlabTr.LocId = 'X'; only rows with R and
			// T both 0 are returned, newest Dt first.
			string strQuery = "SELECT " + 
				" IntSlabTrId, Dt, Remark" + 
				" FROM IntSlabTr " + Settings.dbNoLockString +
				" WHERE IntSlabTr.R = 0 AND IntSlabTr.T = 0 AND " + condistring +
				" Order By Dt desc";
		
			DataBase db= new DataBase();
		    DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn,CommandType.Text,strQuery);
			}
			return dset;
		}

		/// <summary>
		/// Description 	: Description 	: This method is use to get IntSlabTr record by ID
		/// </summary>	
		public DataSet getentityproperty(string strIntSlabTrID)
		{		

			// Returns every column of the matching row with no R or T filter, so a row with R or T
			// set is still returned.
			string strQuery = "SELECT IntSlabTr.* " + 
				" FROM IntSlabTr " + Settings.dbNoLockString +
				" WHERE IntSlabTr.IntSlabTrId ='" + escapeSql(strIntSlabTrID) + "'";						
		
			DataBase db= new DataBase();
		    DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return dset;
		}

		/// <summary>
		/// Description 	: This method is use to get the latest IntSlabTrId of an account
		///				  for a location up to the given date.
		/// </summary>		
		public string getTopIntSlabTrID(string acmastID, string locID, string date)
		{			
			// The date is passed through Utility.CleanDate before it is quoted into the SQL.
			date = Utility.CleanDate(date);		

			string strFilterCondi = "LocEntityM.Dt <='" + escapeSql(date) + "'";

			// When locID is "#ALL", only detail rows whose ConLocId is exactly "#ALL" match; for
			// any other location, rows for that location or for "#ALL" both match, so locID "L1"
			// accepts ConLocId "L1" and "#ALL".
			if (locID == "#ALL")
			{
				strFilterCondi = strFilterCondi + " AND LocEntityD.ConLocId ='" + escapeSql(locID) + "'";
			}
			else
			{
				strFilterCondi = strFilterCondi + " AND (LocEntityD.ConLocId = '#ALL' OR LocEntityD.ConLocId ='" + escapeSql(locID) + "')";
			}		

			// TOP 1 with ORDER BY Dt DESC, TNo DESC picks the latest LocEntityM row on or before
			// the date, with TNo breaking ties on the same date; only EntityCode 'DPSLB' rows with
			// R = 0 in all three joined tables count.
			string strQuery = "SELECT TOP 1 LocEntityM.IntSlabTrId from LocEntityM " + Settings.dbNoLockString +
				" INNER JOIN LocEntityD ON LocEntityM.LocEntityMID = LocEntityD.LocEntityMID " + 
				" INNER JOIN IntSlabTrAc ON LocEntityM.IntSlabTrId = IntSlabTrAc.IntSlabTrId " +
				" WHERE LocEntityM.R = 0 AND LocEntityM.EntityCode ='DPSLB' AND LocEntityD.R = 0 AND IntSlabTrAc.R = 0 AND " + strFilterCondi +
				" AND IntSlabTrAc.AcmastId ='" + escapeSql(acmastID) + "' ORDER BY LocEntityM.Dt DESC,LocEntityM.TNo DESC";
			DataBase db=new DataBase();			
			object IntSlabTrID;
			using(IDbConnection conn = db.GetConnection())
			{
				IntSlabTrID = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}
			// No matching row gives null, which is returned as an empty string.
			return IntSlabTrID == null ? string.Empty : IntSlabTrID.ToString();
		}

		/// <summary>
		/// Description     : This method is used to get IntSlabTrDet List between the given dates
		/// </summary>
		/// <returns>returns IntSlabTrDet DataSet</returns>
		public DataSet getIntTrDetList(string paraIntSlabTrID, string paraFromDate, string paraToDate)
		{
			DataBase db=new DataBase();			
            DataSet dset;
            using(IDbConnection conn = db.GetConnection())
			{
                // Both dates are parsed with DateTime.Parse under the current culture, so an
                // unparsable date string throws before the procedure runs.
                DbCommand cmd = db.getStoredProcCommand("GetIntSlabTrDet");
                cmd.CommandType = CommandType.StoredProcedure;
                db.addInParameter(cmd,"@intslabtrid",DbType.String,paraIntSlabTrID);
                db.addInParameter(cmd,"@fdt",DbType.DateTime,DateTime.Parse(paraFromDate));
                db.addInParameter(cmd,"@Tdt",DbType.DateTime,DateTime.Parse(paraToDate));
                    dset = db.ExecuteDataset(conn, cmd);
			}
			return dset;
		}

        /// <summary>
        /// Uses the same location rule and ordering as getTopIntSlabTrID but with no date limit,
        /// then returns the detail rows of the slab it finds, sorted by IntRate.
        /// </summary>
        public DataSet getLastInterestSlab(string acmastID, string locID)
        {
            string strFilterCondi=null;

            if (locID == "#ALL")
            {
                strFilterCondi = "LocEntityD.ConLocId ='" + escapeSql(locID) + "'";
            }
            else
            {
                strFilterCondi = "(LocEntityD.ConLocId = '#ALL' OR LocEntityD.ConLocId ='" + escapeSql(locID) + "')";
            }

            string strQuery = "SELECT TOP 1 LocEntityM.IntSlabTrId from LocEntityM " + Settings.dbNoLockString +
                " INNER JOIN LocEntityD ON LocEntityM.LocEntityMID = LocEntityD.LocEntityMID " +
                " INNER JOIN IntSlabTrAc ON LocEntityM.IntSlabTrId = IntSlabTrAc.IntSlabTrId " +
                " WHERE LocEntityM.R = 0 AND LocEntityM.EntityCode ='DPSLB' AND LocEntityD.R = 0 AND IntSlabTrAc.R = 0 AND " + strFilterCondi +
                " AND IntSlabTrAc.AcmastId ='" + escapeSql(acmastID) + "' ORDER BY LocEntityM.Dt DESC,LocEntityM.TNo DESC";

            
            string strDetQuery = "SELECT Dt, IntSlabName, IntRate, StaffIntR, SrCitizenIntR FROM IntSlabTrDet " + Settings.dbNoLockString + 
                    " WHERE R = 0 AND T = 0 ";

            DataSet myDataSet = new DataSet();
            DataBase db = new DataBase();
            using(IDbConnection conn = db.GetConnection())
            {
                // The slab lookup and the detail query share one connection, and the scalar result
                // is placed into the detail SQL text as it stands.
                object objIntSlabTrID = db.ExecuteScalar(conn, CommandType.Text, strQuery);
                if (objIntSlabTrID != null || objIntSlabTrID != DBNull.Value)
                {
                    strDetQuery = strDetQuery + " AND IntSlabTrId = '" + objIntSlabTrID + "' ORDER BY IntRate";
                
                    myDataSet = db.ExecuteDataset(conn, CommandType.Text, strDetQuery);
                }
            }
            return myDataSet;
        }

		/// <summary>
		/// Description 	: This method is use to get CAC Interest Rate List
		/// </summary>
        public DataSet getCACInterestRateList(string locID, string acmastID, string toDate)
		{
			// Lists slab rates at the location dated on or before toDate that are linked to the
			// account through IntSlabTrAc, oldest first; the R = 0 test on IntSlabTrAc sits in the
			// join, so only link rows with R = 0 join. toDate is quoted as given, without
			// CleanDate.
			string strQuery = "SELECT IntSlabTr.Dt, IntSlabTr.DrIntRate,IntSlabTr.CrIntRate, IntSlabTr.IntRate, IntSlabTr.IntSlabTrId " + 
				" FROM IntSlabTr " + Settings.dbNoLockString + " INNER JOIN " + 
				" IntSlabTrAc " + Settings.dbNoLockString + 
				" ON IntSlabTr.IntSlabTrId = IntSlabTrAc.IntSlabTrId AND IntSlabTrAc.R = 0" +
				" WHERE IntSlabTr.R = 0 AND IntSlabTr.T = 0 AND IntSlabTr.LocId ='" + escapeSql(locID) + "'" +
				" AND IntSlabTr.DT <='" + escapeSql(toDate) + "'" +
				" AND IntSlabTrAc.AcmastId ='" + escapeSql(acmastID) + "'" +
				" ORDER BY IntSlabTr.Dt";

			DataBase db = new DataBase();
			DataSet objDs;
		    using(IDbConnection conn = db.GetConnection())
			{
				objDs = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return objDs;
		}

		/// <summary>
		/// Description    : This method is use to get IntSlab List
		/// </summary>
		public DataSet getDpIntSlabTrList()
		{					
			// Returns the ID and remark of slab transactions with flagcode 'DP' and R and T both
			// 0, newest first.
			string strQuery = "SELECT IntSlabTrId, REMARK FROM IntSlabTr " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND flagcode = 'DP' order by Dt desc";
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
