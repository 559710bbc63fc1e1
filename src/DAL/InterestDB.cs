/*
 * Reads deposit interest figures: paid-interest sums, interest schedule dates and totals,
 * post-maturity and transferred-principal amounts, interest rates and paid-interest reports. Each
 * method builds a SQL string or a stored-procedure command, opens its own connection through the
 * DataBase helper and closes it before returning. Numeric scalar results are parsed with
 * decimal.Parse from their text, and most methods turn a null or database-null result into 0 or an
 * empty string. Several methods take a caller-built WHERE fragment that is appended verbatim,
 * while single values are quoted after escapeSql doubles their quotes.
 */
using System;
using System.Data;
using System.Data.Common;
using DataAccess;
using Common;

namespace Deposit.DAL
{
	public class InterestDB
	{
		/// <summary>
		/// Doubles single quotes so the value can be placed inside a quoted SQL literal; null stays
		/// null.
		/// </summary>
		private static string escapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public decimal getTotalPaidInterestByCondi(string filterCondiString)
		{
			decimal totalPaidInterest;
			// Net paid interest is Dr minus Cr summed over the matching rows, with a null side
			// counted as 0; rows (Dr 100, Cr null) and (Dr null, Cr 30) give 100 + (-30) = 70.
			string strQuery = "SELECT SUM(ISNULL(Dr, 0) - ISNULL(Cr, 0)) AS TotPaidInt " +
				" FROM   VoDepoDetInt " + Settings.dbNoLockString + " WHERE " + filterCondiString;
			DataBase db = new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				object objTotalPaidInterest = db.ExecuteScalar(conn, CommandType.Text, strQuery);
				// A condition that matches no rows makes SUM return a database null, which becomes
				// 0.
				totalPaidInterest = (objTotalPaidInterest == null || objTotalPaidInterest == DBNull.Value) ? 0 : decimal.Parse(objTotalPaidInterest.ToString());
			}
			return totalPaidInterest;
		}

		/// <summary>
		/// Description 	: To get Interest Transactions by Condition(Party or SubAc )
		///				    Inflow Outflow of Interest Amount(Show List of interest(Head wise and subac wise)).
		///		   * Note : if want Header wise interest put paracondition like (ACMASTID = '#INT-ON-TD')
		///		   * Note : if ByParty pass parameter like (PARTYMASTID='11')
		/// </summary>
		public DataSet getIntTranByCondi(string paraCondition, string paraOrderCondition)
		{
			// The inner join keeps only interest rows whose AcSubId matches a Deposit.AcMastID and
			// adds that deposit's DpAmt; rows are always sorted by effectdt first.
			string strQuery = "SELECT VoDepoDetInt.*,deposit.DpAmt FROM VoDepoDetInt " + Settings.dbNoLockString +
				" inner join Deposit on VoDepoDetInt.AcSubId = Deposit.AcMastID " +
				" WHERE " + paraCondition +
				" ORDER BY effectdt";
			// Any value other than the empty string is added after a comma as further sort keys,
			// so "AcSubId" gives ORDER BY effectdt,AcSubId.
			if (paraOrderCondition != string.Empty)
			{
				strQuery = strQuery + "," + paraOrderCondition;
			}

			DataBase db = new DataBase();
			DataSet dset;
            using (IDbConnection conn = db.GetConnection()) {
                dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
            }
		    return dset;
		}

		public DataSet getDpIntSheduleMaxDtSumAmountByCondi (string paraConditon)
		{
			// Returns one row holding the latest schedule date and the total amount over the view
			// rows that match the caller's condition, with no R or T filter added here.
			string strQuery = "SELECT MAX(dt) AS Dt,SUM(Amount) As Amount FROM DpIntShdlView " + Settings.dbNoLockString + 
				" WHERE " + paraConditon;
			DataSet myDataSet;
			DataBase db = new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{
				myDataSet = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}		
			return myDataSet;
		}


		 /// <summary>
		/// Description 	: Description 	: This method is use to get Total amount from DpShdl Table
		/// Parameters      : paraConditon contains Where Clause String
		/// </summary>	
		public decimal getDpTotIntSheduleAmountByCondi (string paraConditon)
		{
			// Reads the DpIntShdl table rather than the view and keeps only rows with R and T both
			// 0 before the caller's condition is applied.
			string strQuery = "SELECT SUM(Amount) As Amount FROM DpIntShdl " + Settings.dbNoLockString +
				" WHERE R = 0 AND T = 0 AND " + paraConditon;

			decimal totIntShlAmt;
			DataBase db = new DataBase();
			using(IDbConnection conn = db.GetConnection())
			{            
				object objTotIntShlAmt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
				// No matching rows sum to a database null, which is returned as 0.
				totIntShlAmt = (objTotIntShlAmt == null || objTotIntShlAmt == DBNull.Value) ? 0 : decimal.Parse(objTotIntShlAmt.ToString());
			}		
			return totIntShlAmt;
		}


		/// <summary>
		/// Description 	: This method is use to get next shedule date from dpintshdlview
		///				  by paracondition.
		/// </summary>		
		public string getNextDpIntSheduleDt(string paraCondition)
		{
			// MIN gives the earliest matching schedule date; a database null from no match becomes
			// an empty string through its ToString, while a null scalar is returned as null.
			string strQuery = "SELECT MIN(dt) AS Dt FROM DpIntShdlView " + Settings.dbNoLockString +
				" WHERE " + paraCondition;

			DataBase db = new DataBase();
			object objNextShldDt;
			using(IDbConnection conn = db.GetConnection())
			{
				objNextShldDt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			return objNextShldDt?.ToString();
		}


		/// <summary>
		/// Description 	: This method is use to last shedule date from dpintshdlview
		///				  by paracondition.
		/// </summary>
		public string getLastDpIntSheduleDt(string paraCondition)
		{
			string strQuery = "SELECT MAX(dt) AS Dt FROM DpIntShdlView " + Settings.dbNoLockString +
				" WHERE " + paraCondition;

			DataBase db = new DataBase();
			object objLastShldDt;
			using(IDbConnection conn = db.GetConnection())
			{
				objLastShldDt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			// Unlike getNextDpIntSheduleDt, both null and database null come back as an empty
			// string.
			return (objLastShldDt == null || objLastShldDt == DBNull.Value) ? string.Empty : objLastShldDt.ToString();
		}

		public decimal getTotPostMatIntAmt (string acmastID)
		{
			// Totals PostMatIntAmt over every VoDepoDetInt row of one account, with no R, T or
			// date filter.
			string strQuery = "SELECT SUM(PostMatIntAmt) AS TotPostMatIntAmt " +
				" FROM  VoDepoDetInt " + 
				" WHERE AcSubID ='" + escapeSql(acmastID) + "'";

			DataBase db = new DataBase();
			object objTotPostMatInt;
			using(IDbConnection conn = db.GetConnection())
			{
				objTotPostMatInt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			return (objTotPostMatInt == null || objTotPostMatInt == DBNull.Value) ? 0 : decimal.Parse(objTotPostMatInt.ToString());
		}

		public decimal getTrIntPrinceAmount (string acsubid)
		{
			// Sums the credits of entries flagged TrIntPrince = 1 for the account; no matching
			// rows give 0.
			string strQuery = "SELECT SUM(CR) AS Cr FROM VoDepoDetPr " + Settings.dbNoLockString +
				" WHERE TrIntPrince = 1 AND AcSubId ='" + escapeSql(acsubid) + "'";

			DataBase db = new DataBase();
			object objTrPrince;
            using(IDbConnection conn = db.GetConnection())
			{
				objTrPrince = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			return (objTrPrince == null || objTrPrince == DBNull.Value) ? 0 : decimal.Parse(objTrPrince.ToString());
		}

		public string getIntUpToDate(string acSubID, string toDate)
		{
			// Takes the latest TillDt among the account's '#INT-NORMAL' rows and rows flagged
			// TrIntPrince = 1.
			string strQuery = "SELECT MAX(TillDt) AS TillDt FROM VoDepoDetAll " + Settings.dbNoLockString +
				" WHERE AcSubId ='" + escapeSql(acSubID) + "' AND (Elementid ='#INT-NORMAL' OR TrIntPrince = 1)";
			// A null or empty toDate leaves the upper bound off; otherwise only TillDt on or
			// before toDate counts.
			if (!string.IsNullOrEmpty(toDate))
			{
				strQuery = strQuery + " AND TillDt <='" + escapeSql(toDate) + "'";
			}
			
			DataBase db = new DataBase();
			object tillDt;
			using(IDbConnection conn = db.GetConnection())
			{
				tillDt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			return tillDt == null ? string.Empty : tillDt.ToString();
		}

	    public decimal getTotDrInterest(string acsubID, string date)
		{	    	
			date = Utility.CleanDate(date);
			// Sums the debits of '#INT-NORMAL' interest for the account with an effect date on or
			// before the cleaned date.
			string strQuery = "SELECT SUM(DR) AS DR FROM VoDepoDetInt " + Settings.dbNoLockString +
			    " WHERE AcSubId ='" + escapeSql(acsubID) + "' AND EffectDt <='" + escapeSql(date) + "'" +
			    " AND ELEMENTID = '#INT-NORMAL'";
			DataBase db = new DataBase();
			object drInt;
            using(IDbConnection conn = db.GetConnection())
			{
				drInt = db.ExecuteScalar(conn, CommandType.Text, strQuery);
			}		
			return (drInt == DBNull.Value) ? 0 : decimal.Parse(drInt.ToString());
		}

		/// <summary>
		/// Runs getDpIntPaidList with the two caller-built condition strings, the date range, the
		/// interest limit amount and the summary flag; the date strings are handed over as
		/// DbType.DateTime parameters.
		/// </summary>
		public DataSet getDPIntPaidRegister(string mastFilterCondiString, string strOpFilterCondistring, string fdt, string tdt, decimal limitamount, int issummerised)
		{
			DataBase db = new DataBase();
			DataSet dsSumoutput = null;

			using(IDbConnection conn = db.GetConnection())
			{
				DbCommand cmd = db.getStoredProcCommand("[getDpIntPaidList]");
				cmd.CommandType = CommandType.StoredProcedure;
				db.addInParameter(cmd,"@wheremastcondi",DbType.String,mastFilterCondiString);
				db.addInParameter(cmd,"@whereopcondi",DbType.String,strOpFilterCondistring);
				db.addInParameter(cmd,"@fdt",DbType.DateTime,fdt);
				db.addInParameter(cmd,"@tdt",DbType.DateTime,tdt);
				db.addInParameter(cmd,"@intlimitAamount",DbType.Decimal,limitamount);
				db.addInParameter(cmd,"@issummerised",DbType.Int16,issummerised);
				try
				{
					dsSumoutput = db.ExecuteDataset(conn,cmd);
				}
				catch(Exception e)
				{
					// A failure is rethrown as a new Exception that carries only the original
					// message.
					throw new Exception(e.Message);
				}
			}		
			return dsSumoutput;
		}


		/// <summary>
		/// For each row in the first table of outputds, reruns getDpIntPaidList in summary mode for
		/// that row's Partymastid and writes the TOTPAIDINT of the first result row back into the
		/// row, so outputds must already hold Partymastid and TOTPAIDINT columns. All calls share
		/// one connection.
		/// </summary>
		public void fillPartywiseDPIntPaidAmount(DataSet outputds,string mastFilterCondiString, string strOpFilterCondistring, string fdt, string tdt, decimal limitIntamount)
		{
			DataBase db = new DataBase();
			DataSet dsAmt = null;
            DbCommand cmd = null;
			using(IDbConnection conn = db.GetConnection())
			{
				foreach(DataRow dr in outputds.Tables[0].Rows)
				{
					// A new command is built for each party because each call carries its own
					// condition strings.
					cmd = db.getStoredProcCommand("[getDpIntPaidList]");
					cmd.CommandType = CommandType.StoredProcedure;
					// The party ID is quoted and appended to both conditions, so a row with
					// Partymastid 11 adds AND DEPOSITVIEWALL.PARTYMASTID ='11'.
					db.addInParameter(cmd,"@wheremastcondi",DbType.String,mastFilterCondiString  + " AND DEPOSITVIEWALL.PARTYMASTID ='" + dr["Partymastid"] + "'");
					db.addInParameter(cmd,"@whereopcondi",DbType.String,strOpFilterCondistring  + " AND DEPOSITVIEWALL.PARTYMASTID ='" + dr["Partymastid"] + "'");
					db.addInParameter(cmd,"@fdt",DbType.DateTime,fdt);
					db.addInParameter(cmd,"@tdt",DbType.DateTime,tdt);
					db.addInParameter(cmd,"@intlimitAamount",DbType.Decimal,limitIntamount);
					db.addInParameter(cmd,"@issummerised",DbType.Int16,1);
					try
					{
						dsAmt = db.ExecuteDataset(conn,cmd);
						// A result with no rows leaves the row's existing TOTPAIDINT unchanged.
						if(dsAmt != null && dsAmt.Tables[0].Rows.Count > 0)
						{
							dr["TOTPAIDINT"] = dsAmt.Tables[0].Rows[0]["TOTPAIDINT"];
						}
					}
					catch(Exception e)
					{
						throw new Exception(e.Message);
					}
				}
			}
		}


	    /// <summary>
	    /// Builds a per-account paid-interest report for one party. The inner query groups
	    /// VoDepoDetall rows dated fdt to tdt by bill and account, taking '#INT-NORMAL' and
	    /// '#INT-BONUS' as dr-cr and principal flagged TrIntPrince = 1 as cr-dr; the outer sum per
	    /// account adds a bill's principal only when that bill's interest is exactly 0, so bills
	    /// (totint 50, int2pr 0) and (totint 0, int2pr 20) give 70. Accounts totalling 0 are
	    /// dropped, and each row carries its SubAcClBal balance as of tdt.
	    /// </summary>
	    public DataSet getPartyIntPaidCertificate(string partymastid, string acheadfilterstring, string fdt,string tdt, string yrstartdt, bool includeMinor, bool inCludeJoint)
	    {
	        string strQuery = "select depositviewall.gnPartyMastId,depositviewall.PriPartymastid, depositviewall.PartyMastId,depositviewall.partyno, " +
	            " DEPOSITVIEWALL.acmastid, DEPOSITVIEWALL.Account,DEPOSITVIEWALL.AcParentName,DEPOSITVIEWALL.DpAmt, DEPOSITVIEWALL.Name," +
	            "ISNULL(DBO.SubAcClBal(DEPOSITVIEWALL.AcMastId,DEPOSITVIEWALL.AcParentId,'" + escapeSql(tdt) + "','" + escapeSql(yrstartdt) + "','#ALL','#ALL'),0) AS BAL, " +
	            "DPINT.ACSubid, DPINT.TOTPAIDINT " +
	            "FROM DEPOSITVIEWALL " +
	            "INNER JOIN  " +
	            "(select billwisesum.acsubid,sum(billwisesum.totint+(case billwisesum.totint when 0 then billwisesum.int2pr else 0.00 end))as totpaidint from  " +
	            "(select VoDepoDetall.billmastid,VoDepoDetall.acsubid, sum(case when ElementID='#INT-NORMAL' OR ElementId ='#INT-BONUS' then dr-cr else 0 end) as totint,  " +
	            "sum(case when ElementID ='#PRINCIPLE' and TrIntPrince=1 then cr-Dr else 0 end ) as int2pr  from VoDepoDetall  " +
	            "inner join DEPOSITVIEWALL ON  " +
	            "DepositViewAll.aCMASTID = VoDepoDetall.aCSUBID where  Vodt>='"+ escapeSql(fdt) + "' AND VoDt <='" + escapeSql(tdt) + "'";

	        // A non-null, non-empty filter is added after AND as raw SQL inside the innermost
	        // query.
	        if(acheadfilterstring!=null && acheadfilterstring!=string.Empty)
	        {
	            strQuery = strQuery + " AND " + acheadfilterstring;
	        }
	        // The party test opens a parenthesis that the optional OR clauses on GnPartyMastId and
	        // PriPartyMastId extend, so the account matches on any of the enabled columns.
	        strQuery = strQuery +" and (ElementID='#INT-NORMAL' OR ElementId ='#INT-BONUS' or (elementid='#PRINCIPLE' and TrIntPrince=1)) and " + 			        
            "(DepositViewAll.PartyMastId ='" + escapeSql(partymastid) + "'";
			if(includeMinor)
				strQuery = strQuery + " or DepositViewAll.GnPartyMastId ='" + escapeSql(partymastid) + "'";
		    if(inCludeJoint)
		        strQuery = strQuery + " or DepositViewAll.PriPartyMastId ='" + escapeSql(partymastid) + "'";

		    // Closing the parenthesis before GROUP BY keeps the OR alternatives bound together, so
		    // they cannot bypass the date and element conditions.
		    strQuery = strQuery + ") group by VoDepoDetall.BillMastId,VoDepoDetall.AcSubId) as billwisesum group by AcSubid) as DPINT " +
		                "ON DepositViewAll.AcMastId = DPINT.AcSubId  " +
		                "WHERE DPINT.TOTPAIDINT <> 0 ORDER BY " +
		                "DEPOSITVIEWALL.ACPARENTNAME,DEPOSITVIEWALL.PFIX,DEPOSITVIEWALL.VCNO,DEPOSITVIEWALL.SFIX";


			DataBase db = new DataBase();
			DataSet dset;
			using(IDbConnection conn = db.GetConnection())
			{
				dset = db.ExecuteDataset(conn, CommandType.Text, strQuery);
			}
			return dset;
		}

        public decimal getPrematuredIntRate(string acheadId, string acsubid)
	    {
	        // Takes the rate of the earliest '#INT-NORMAL' row by effectdt for the head and
	        // account; 0 when none is found.
	        string strQuery = "SELECT top 1 intrate FROM VODEPODET WHERE AcHeadId ='" + escapeSql(acheadId) + "' and AcSubId ='" + escapeSql(acsubid) +
	            "' AND Elementid ='#INT-NORMAL' order by effectdt";

	        DataBase db = new DataBase();
	        object intRate;
            using(IDbConnection conn = db.GetConnection())
	        {
	            intRate = db.ExecuteScalar(conn, CommandType.Text, strQuery);
	        }
	        return (intRate == null || intRate == DBNull.Value) ? 0 : decimal.Parse(intRate.ToString());
	    }
	}
}
