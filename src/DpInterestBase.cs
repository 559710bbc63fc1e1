/*
 * Builds filter strings and passes them to InterestDB and other business classes to read deposit
 * interest schedules, paid-interest totals and interest transactions, and computes accrued
 * interest by the account's calculation type. Each public method creates its own data-access
 * objects, and the class holds no fields, so calls need no particular order. Conditions are
 * assembled as SQL text, with each value passed through escapeSql and handed down as a WHERE
 * fragment. The register methods build on one another: a list, then the list with payable interest
 * added to each row, then that list grouped and summed per party.
 */
using System;
using System.Data;

using Common;
using DataAccess;
using Deposit.Model;
using Deposit.DAL;
using BusinessRules;

namespace Deposit
{
	/// <summary>
	/// Abstract with no members of its own to implement, so callers create DpInterest; every method
	/// here is plain instance code with no shared state.
	/// </summary>
	public abstract class DpInterestBase 
	{
		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
		/// O'Neil becomes O''Neil; a null value stays null and concatenates as an empty string.
		/// </summary>
		private static string escapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// A null or empty paraDate leaves only the account condition, so the schedule is read with
		/// no upper date bound.
		/// </summary>
		public DataSet getDpIntSheduleMaxDtSumAmount(String acmastID, String paraDate)
		{                                        
			String filterCondiString = "AcmastId = '" + escapeSql(acmastID) + "'";
			if(paraDate != null && paraDate != String.Empty)
				filterCondiString += " AND DT <='" + escapeSql(paraDate) + "'";
			InterestDB iDB = new InterestDB(); 
			return iDB.getDpIntSheduleMaxDtSumAmountByCondi(filterCondiString);
		}

		/// <summary>
		/// Same filter as getDpIntSheduleMaxDtSumAmount, inclusive of the given date, but returns a
		/// single total instead of a DataSet.
		/// </summary>
		public decimal getDpTotIntSheduleAmount(String acmastID, String date)
		{                                        
			String filterCondiString = "AcmastId = '" + escapeSql(acmastID) + "'";
			if(date != null && date != String.Empty)
				filterCondiString += " AND DT <='" + escapeSql(date) + "'";
			InterestDB iDB = new InterestDB(); 
			return iDB.getDpTotIntSheduleAmountByCondi(filterCondiString);
		}

		/// <summary>
		/// Get Total paid interest for SB or SH/OP.
		/// This is mainly used for tax calculation.
		/// </summary>
		/// <param name="acmastid">Account Master Id of SB/OP/SH</param>
		/// <param name="date">Up To Date</param>
		/// <param name="acsublocId">sublocation id of Head/SB</param>
		/// <returns></returns>
		public decimal getTotalPaidInterest(string acmastid, string date, string intFromDt, string acsublocId, string strLocID)
		{                                        
			// The account id is matched against AcSubId here, not AcmastId as in the schedule
			// methods.
			string filterCondiString = "AcSubId = '" + escapeSql(acmastid) + "'";
			if(date != null && date != String.Empty){
				date = Utility.CleanDate(date);
				filterCondiString += " AND EffectDt <='" + escapeSql(date) + "'";
			}
			// Paid interest recorded in the books up to the date; opening paid interest is added
			// below only when interest started before the books did.
			decimal paidInterestInBook = this.getTotalPaidInterest(filterCondiString);
			// intFromDt is only tested for null, so an empty string reaches DateTime.Parse below;
			// callers pass null to skip the opening-interest check.
			if(intFromDt != null)
			{
				string bookBeginDt;
				if(String.IsNullOrEmpty(acsublocId))
				{
					//Get sub location from account id
					BusinessRules.SubAccount sam = new BusinessRules.SubAccount();
					acsublocId = sam.getLocID(acmastid);
				}
				// strLocID must be non-null on this path; when the sub-location is the current
				// location, the cached book-begin date is used instead of a lookup.
				if(strLocID.Equals(acsublocId))
				{
					bookBeginDt = Settings.locationInfo.bookBeginDT;
				}
				else
				{
					BusinessRules.Loc loc = new BusinessRules.Loc();
					bookBeginDt = loc.getBookBeginingDate(acsublocId);
				}
				// Example: if interest runs from a date before the location's book-begin date,
				// part of the interest was paid before the books opened, so the opening paid
				// interest from DepositBase is added.
				if(DateTime.Parse(intFromDt) < DateTime.Parse(bookBeginDt))
				{
					DepositBase depositBase = new DepositBase();
					paidInterestInBook = paidInterestInBook + depositBase.getDpOpPaidInt(acmastid);
				}
			}
			return paidInterestInBook;
		}
		public decimal getTotalPaidInterest(string filterCondi)
		{                                        
			InterestDB iDB = new InterestDB(); 
			return iDB.getTotalPaidInterestByCondi(filterCondi);
		}

		/// <summary>
		/// Uses a strict DT &gt; paraDate, so a schedule row on exactly paraDate is not returned as
		/// the next date; getLastDpIntSheduleDt uses &lt;= and does return it.
		/// </summary>
		public String getNextDpIntSheduleDt(String acmastID, String paraDate)
		{                                        
			String filterCondiString = "AcmastId = '" + escapeSql(acmastID) + "'";
			if(paraDate != null && paraDate != String.Empty)
				filterCondiString += " AND DT >'" + escapeSql(paraDate) + "'";
			InterestDB iDB = new InterestDB(); 
			return iDB.getNextDpIntSheduleDt(filterCondiString);
		}

		public String getLastDpIntSheduleDt(String acmastID, String paraDate)
		{                                        
			String filterCondiString = "AcmastId = '" + escapeSql(acmastID) + "'";
			if(paraDate != null && paraDate != String.Empty)
				filterCondiString += " AND DT <='" + escapeSql(paraDate) + "'";
			InterestDB iDB = new InterestDB(); 
			return iDB.getLastDpIntSheduleDt(filterCondiString);
		}

		public DataSet getIntTran(DpStatusProperty dpStatusProperty, string elementID)
		{
			string filterCondiString = "AcHeadId ='" + escapeSql(dpStatusProperty.dpAcmastId) + "'";
			filterCondiString += " AND AcSubId ='" + escapeSql(dpStatusProperty.dpAcSubId) + "'";
			if(dpStatusProperty.isCalcCurPaidInt && dpStatusProperty.dpCurPadiIntFDt != null && dpStatusProperty.dpCurPadiIntFDt != String.Empty)//For curent year int should calc from the last Int pd date
				filterCondiString += " AND EffectDt >='" + escapeSql(Utility.CleanDate(dpStatusProperty.dpCurPadiIntFDt)) + "'";
			// The status up-to date goes through ToString and is then parsed back, so its type
			// only needs a string form that DateTime.Parse accepts.
			DateTime dpStatusUptoDate = DateTime.Parse(dpStatusProperty.dpStatusUpToDate.ToString());
			DateTime dttoDt = dpStatusUptoDate;
			if(dpStatusProperty.dpIntUpToDate != null)
			{
				DateTime dpIntUpToDt = DateTime.Parse(dpStatusProperty.dpIntUpToDate.ToString());
				// The upper EffectDt bound is the later of the two dates; for example, a status
				// date at year end and an interest up-to date three months later take the later
				// date.
				dttoDt = dpIntUpToDt > dpStatusUptoDate ? dpIntUpToDt : dpStatusUptoDate;
			}
			filterCondiString += " AND EffectDt <='" + escapeSql(Utility.CleanDate(dttoDt.ToString())) + "'";
			// Passes an empty order string, so no ordering is requested from InterestDB.
			return getIntTranByCondi(filterCondiString, string.Empty, elementID);
		}

		public DataSet getIntTranByCondi(string paraCondition, string paraOrderCondition, string elementID)
		{
			// A null or empty elementID reads transactions for every element.
			if(elementID != null && elementID != String.Empty)
			{
				paraCondition += " AND ElementID ='" + escapeSql(elementID) + "'";
			}
			InterestDB iDB = new InterestDB();
			return iDB.getIntTranByCondi(paraCondition, paraOrderCondition);
		}

		public DataSet getPartyIntPaidCertificate(String partymastid, String acheadfilterstring, String fdt, String tdt,String yrStartDt , bool includeMinor,bool inCludeJoint)
		{
			InterestDB iDB = new InterestDB();
			return iDB.getPartyIntPaidCertificate(partymastid,acheadfilterstring,fdt,tdt,yrStartDt, includeMinor,inCludeJoint);
		}

		public decimal getTrIntPrinceAmount(string acsubid)
		{
			InterestDB iDB = new InterestDB();
			return iDB.getTrIntPrinceAmount(acsubid);
		}

		/// <summary>
		/// Passing null as toDate leaves the date limit to InterestDB.
		/// </summary>
		public string getIntUpToDate(string acSubID)
		{
			return getIntUpToDate(acSubID, null);
		}

		public string getIntUpToDate(string acSubID, string toDate)
		{
			InterestDB iDB = new InterestDB();
			return iDB.getIntUpToDate(acSubID, toDate);
		}

		public decimal getTotDrInterest(string acsubID, string date)
		{
			InterestDB iDB = new InterestDB();
			return iDB.getTotDrInterest(acsubID,date);
		}


		/// <summary>
		/// Passes type 0, closing balance 0 and a null book-begin date, so the full overload looks
		/// up the calculation type, the RD closing balance and the book-begin date itself.
		/// </summary>
		public DataSet getDpIntStatusByDpIntCalcType(String acmastID, String acSubID, string locID, string collectorSubID, String fromDt, String toDt, Decimal intRate)
		{
			return getDpIntStatusByDpIntCalcType(acmastID, acSubID, locID, collectorSubID, fromDt, toDt, intRate, 0, 0, null);
		}


		public DataSet getDpIntStatusByDpIntCalcType(String acmastID, String acSubID, string locID, string collectorSubID, String fromDt, String toDt, Decimal intRate, int dpIntCalcType, decimal clBal, string strBookBegDate)
		{
            // Zero means not supplied, so the account's stored calculation type is read.
            if(dpIntCalcType == 0){
			    Account account = new Account();
			    dpIntCalcType = account.getDpIntCalcType(acmastID);
		    }
			decimal productWRTDpIntCalcType = 0,opProduct = 0,totReceivedInt = 0,recvInt = 0;
			// Only a null fromDt triggers the lookup; an empty string skips it and falls through
			// to the book-begin date below.
			if(fromDt == null)//This case happen while fd int calc for Op/SB
				fromDt = getIntUpToDate(acSubID,toDt);
			if(String.IsNullOrEmpty(strBookBegDate))
			{
				BusinessRules.Loc loc = new BusinessRules.Loc();
				strBookBegDate = loc.getBookBeginingDate(locID);
			}
			if(fromDt == null || fromDt == String.Empty)
				fromDt = strBookBegDate;
			// fromDt is clamped so interest is never computed before the books began, which makes
			// the equality test below true for any earlier start.
			if(DateTime.Parse(fromDt) < DateTime.Parse(strBookBegDate))
				fromDt = strBookBegDate;
			//Get Op Balance and Op product
			if(DateTime.Parse(strBookBegDate).Equals(DateTime.Parse(fromDt)))
			{
				DepositMast depMast = new DepositMast();
				DataSet opDs = depMast.getDpOpMastStatus(acSubID);
				if(opDs != null && opDs.Tables[0].Rows.Count != 0)
				{
					// A first row is required; if the status set is null or empty, both opening
					// figures stay 0.
					opProduct = Decimal.Parse(opDs.Tables[0].Rows[0]["OpProduct"].ToString());
					recvInt = Decimal.Parse(opDs.Tables[0].Rows[0]["OpInt"].ToString());//For FDR
				}
			}
			// Dates are cleaned only after all DateTime.Parse checks above, so those checks run on
			// the raw strings.
			fromDt = Utility.CleanDate(fromDt);
			toDt = Utility.CleanDate(toDt);
            
			DepositHelper depHelper = new DepositHelper();
			//Daily product
			if (dpIntCalcType == 1)
			{
				productWRTDpIntCalcType = depHelper.getTOTDAILYProduct(acmastID,acSubID,opProduct,fromDt,toDt);
				// Example: a daily product of 3,650,000 at 6 percent gives 3,650,000 × 6 / 36,500
				// = 600 before rounding.
				totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate/(100 * 365),0);
			}
				//Monthly Product
			else if (dpIntCalcType == 2)
			{
				productWRTDpIntCalcType = depHelper.getTOTMONTHLYProduct(acmastID,acSubID,opProduct,fromDt,toDt,null,false);
				// Example: a monthly product of 120,000 at 6 percent gives 120,000 × 6 / 1,200 =
				// 600 before rounding.
				totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate/(100 * 12), 0);
			}
				//for RD
			else if (dpIntCalcType == 3)
			{
                // A closing balance of 0 means not supplied, so it is read up to toDt across all
                // filters; a real zero balance is looked up again as well.
                if(clBal == 0)
                {
                    BusinessRules.SubAccount sub = new BusinessRules.SubAccount();
                    productWRTDpIntCalcType = sub.getAcSubClbal(acSubID, acmastID, toDt,"#ALL","#ALL");
                }
                else
                {
                    productWRTDpIntCalcType = clBal;
                }
				// Applied to the closing balance, not a product: 10,000 at 6 percent gives 600.
				totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate/100, 0);
			}
            else if(dpIntCalcType == 4)//SB Over draft
            {
                // A null collector id selects the daily product and any other value selects the
                // monthly product, with the same divisors as types 1 and 2.
                if(collectorSubID == null)//Daily product
                {
                    productWRTDpIntCalcType = depHelper.getTOTDAILYProduct(acmastID, acSubID, opProduct, fromDt, toDt);
                    totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate / (100 * 365), 0);
                }
                else
                {
                    productWRTDpIntCalcType = depHelper.getTOTMONTHLYProduct(acmastID, acSubID, opProduct, fromDt, toDt, null, false);
                    totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate/(100 * 12), 0);
                }
            }
            else if(dpIntCalcType == 5)//Monthly minimum balance product
            {
                productWRTDpIntCalcType = depHelper.getTOTMONTHLYMINBALProduct(acmastID, acSubID, opProduct, fromDt, toDt);
                totReceivedInt = Utility.roundToNearest(productWRTDpIntCalcType * intRate/(100 * 12), 0);
            }

			// A calculation type outside 1 to 5 matches no branch, so the computed interest stays
			// 0 and only the opening interest, if any, is reported.
			DataSet retDs = new DataSet();
			DataTable retTable = new DataTable();
			retTable.Columns.Add("INTAMOUNT",Type.GetType("System.Decimal"));
			retTable.Columns.Add("LINEREMARK",Type.GetType("System.String"));
			retTable.Columns.Add("INTFROMDT",Type.GetType("System.DateTime"));
			retTable.Columns.Add("BOOKBEGDT",Type.GetType("System.DateTime"));
			retDs.Tables.Add(retTable);
			DataRow tot = retDs.Tables[0].NewRow();
			// The opening OpInt is non-zero only when the period began at the book-begin date.
			tot["INTAMOUNT"] = totReceivedInt + recvInt;
            BusinessRules.ConfigMast cm = new BusinessRules.ConfigMast();
            // The configured number picks the label text; 1 and 2 give alternative prefixes and
            // any other value gives the Int.Pd form joined with To.
            int langcondi = (int)cm.getConfigNByID("#CM542");
            string intpddt = null;
            if (langcondi == 1)
            {
                intpddt = "ಬಡ್ಡಿ:" + Utility.setDMYdtFormat(fromDt).Trim() + " - " + Utility.setDMYdtFormat(toDt).Trim();
            }
            else if (langcondi == 2)
            {
                intpddt = "§rØ: " + Utility.setDMYdtFormat(fromDt).Trim() + " - " + Utility.setDMYdtFormat(toDt).Trim();
            }
            else
            {
                intpddt = "Int.Pd:" + Utility.setDMYdtFormat(fromDt).Trim() + " To " + Utility.setDMYdtFormat(toDt).Trim();
            }
			tot["LINEREMARK"] = intpddt;
			// The cleaned date strings are stored into DateTime columns, so DataRow must convert
			// them when they are set.
			tot["INTFROMDT"] = fromDt;
			tot["BOOKBEGDT"] = strBookBegDate;
			retDs.Tables[0].Rows.Add(tot);
			return retDs;
		}

        /// <summary>
        /// Differs from getTotIntPaidRegisterSUM only in the last flag passed to InterestDB, 0 here
        /// and 1 there; orderstring is not passed on.
        /// </summary>
        public DataSet getTotIntPaidRegisterList(string filterCondiString, String fdt, String tdt, string locid, decimal intlimitAmount, string orderstring)
		{
			fdt = Utility.CleanDate(fdt);
			tdt = Utility.CleanDate(tdt);
			string opFilterCondiString =  getopfiltercondistring(filterCondiString, locid);
			InterestDB iDB = new InterestDB(); 
			return iDB.getDPIntPaidRegister(filterCondiString, opFilterCondiString, fdt, tdt, intlimitAmount, 0); 
		}

        public DataSet getTotIntPaidRegisterSUM(string filterCondiString, String fdt, String tdt, string locid, decimal intlimitAmount, string orderstring)
		{
			fdt = Utility.CleanDate(fdt);
			tdt = Utility.CleanDate(tdt);
			string opFilterCondiString = getopfiltercondistring(filterCondiString, locid);
			InterestDB iDB = new InterestDB(); 
			return iDB.getDPIntPaidRegister(filterCondiString, opFilterCondiString, fdt, tdt, intlimitAmount, 1); 
		}
        
        public void fillPartywiseDPIntPaidAmount(DataSet outputds, string mastFilterCondiString, string strLocID, String fdt, String tdt, decimal limitIntAmount)
        {
            // The dates go to InterestDB as given, without CleanDate, and the rows are filled into
            // outputds in place.
            string opFilterCondiString = getopfiltercondistring(mastFilterCondiString, strLocID);
            InterestDB iDB = new InterestDB(); 
            iDB.fillPartywiseDPIntPaidAmount(outputds, mastFilterCondiString, opFilterCondiString, fdt, tdt, limitIntAmount); 
        }

        public DataSet getTotIntPaidRegisterListWithPayable(string filterCondiString, String fdt, String tdt, string locid, decimal intlimitAmount, string orderstring)
        {
            DataSet outputds = this.getTotIntPaidRegisterList(filterCondiString, fdt, tdt, locid, intlimitAmount, orderstring);
            BusinessHelper.createColumn(outputds, "BALINT", "DECIMAL");
            BusinessHelper.createColumn(outputds, "BALINTUPTODT", "DATETIME");
            DpStatus dpSt = new DpStatus();
            // The financial year start for tdt plus one year minus one day gives the last day of
            // that financial year, used as both status dates below.
            DateTime yearEndDate = DateTime.Parse(Utility.getFinancialStartDt(tdt));  yearEndDate = yearEndDate.AddYears(1);
            yearEndDate = yearEndDate.AddDays(-1);
            string yearEndDt = Utility.CleanDate(yearEndDate.ToString());

            DataSet dpStatusDs;
            foreach(DataRow dr in outputds.Tables[0].Rows)
            {
                // Each row's status is read to the year end, with a null locid widened to #ALL.
                dpStatusDs = dpSt.getDpStatusByID(dr["AcParentId"].ToString(), dr["AcmastId"].ToString(), dr["LocID"].ToString(),
                    yearEndDt, yearEndDt, 1, false, locid ?? "#ALL", Settings.companyInfo.aiscustomerID , Settings.locationInfo.yearStartDt);
                if(dpStatusDs != null && dpStatusDs.Tables[0].Rows.Count > 0)
                {
                    // The payable figure is balance interest plus bonus interest, rounded to a
                    // whole amount; rows with no status result keep both new columns empty.
                    dr["BALINT"] = Math.Round(Decimal.Parse(dpStatusDs.Tables[0].Rows[0]["_BALINT"].ToString()) + 
                        Decimal.Parse(dpStatusDs.Tables[0].Rows[0]["_TotBonusInt"].ToString()));

                    // A maturity date before year end caps the interest up-to date, since interest
                    // does not run past maturity.
                    if(!dr.IsNull("MatDt") && DateTime.Parse(dr["MatDt"].ToString()) < yearEndDate)
                        dr["BALINTUPTODT"] = dr["MatDt"];
                    else
                        dr["BALINTUPTODT"] = dpStatusDs.Tables[0].Rows[0]["_INTUPTODT"];
                }
            }
            return outputds;
        }

        public DataSet getTotIntPaidRegisterSUMWithPayable(string filterCondiString, String fdt, String tdt, string locid, decimal intlimitAmount, string orderstring)
        {
            // Builds on the payable list, so BALINT is already filled on every row before
            // grouping.
            DataSet outputds = this.getTotIntPaidRegisterListWithPayable(filterCondiString, fdt, tdt, locid, intlimitAmount, orderstring);
            string groupByString = "PartyMastId";
            string groupColumnNames = "PartyMastId,PARTYNO,PartyNoVcno,Name,Prelation,Pname,DoorNo,ADD1,ADD2,ADD3,POST,PinCode,"
                            + "PanNo,AadharIdNo,MemberNo,MobileNo,Email,sum(DPAMT) TOTDPAMT," +
                               "SUM(DRINT) DRINT, SUM(DROPINT) DROPINT,SUM(CRINT) TOTCRINT,SUM(TOTPAIDINT) TOTPAIDINT,SUM(BALINT) BALINT";
            DataSetHelper dataSetHelper = new DataSetHelper();
            // One row per PartyMastId; party details come from the grouped rows and the amount
            // columns are summed, for example two deposits with balance interest of 100 and 250
            // give BALINT 350.
            DataTable dt = dataSetHelper.SelectGroupByInto("listSummary", outputds.Tables[0], groupColumnNames, null, groupByString);
            DataSet retSet = new DataSet();
            retSet.Tables.Add(dt);
            return retSet;
        }

        

		/// <summary>
		/// Builds the condition for opening-interest rows, meaning deposits whose interest started
		/// before their location's book-begin date, and only for locations whose books began after
		/// the year start.
		/// </summary>
		private string getopfiltercondistring(string mastfilercondistring, string locid)
		{
			string opFilterCondiString = mastfilercondistring;
			BusinessRules.Loc loc = new BusinessRules.Loc();
			if(locid == null || locid == String.Empty || locid == "#ALL")
			{
				// Only locations whose books began after the current year start can have opening
				// interest that falls in this year.
				DataSet allLocsDs = loc.getAllLocations("BookBeginDT >'" + escapeSql(Settings.locationInfo.yearStartDt) + "'");
				if(allLocsDs == null || allLocsDs.Tables[0].Rows.Count == 0)
					opFilterCondiString = null;
				else
				{
					opFilterCondiString += " AND ";
					int i = 0;
					foreach(DataRow dr in allLocsDs.Tables[0].Rows)
					{
						i++;
						// The first location opens the outer parenthesis, and later ones add OR
						// terms, for example mast AND ((LocId = A AND IntFromDt < dateA) OR (LocId
						// = B AND IntFromDt < dateB)).
						if(i == 1)
							opFilterCondiString = opFilterCondiString + "((DepositViewAll.LocId = '" + escapeSql(dr["LocSecId"].ToString()) + "' AND " +
								" DepositViewAll.IntFromDt <'" + escapeSql(Utility.CleanDate(dr["BookBeginDt"].ToString())) + "')";
						else
							opFilterCondiString = opFilterCondiString + " OR (DepositViewAll.LocId = '" + escapeSql(dr["LocSecId"].ToString()) + "' AND " +
								" DepositViewAll.IntFromDt <'" + escapeSql(Utility.CleanDate(dr["BookBeginDt"].ToString()))  + "')";
					}
					// Closes the outer parenthesis opened by the first location so the OR terms
					// stay grouped against the master condition.
					opFilterCondiString += ")";
				}
			}
			else
			{
				string strBookBegDate = loc.getBookBeginingDate(locid);
				// For one location, opening rows are included only if its books began after the
				// year start; otherwise none are.
				if(DateTime.Parse(strBookBegDate) > DateTime.Parse(Settings.locationInfo.yearStartDt))
					opFilterCondiString = opFilterCondiString + " AND DepositViewAll.IntFromDt <'" + escapeSql(strBookBegDate) + "'";
				else
					opFilterCondiString = null;
			}
			if(opFilterCondiString == null) 
				opFilterCondiString = "1<>1";
			return opFilterCondiString;
		}
	}


	/// <summary>
	/// The class to create, since DpInterestBase is abstract; it adds nothing to the base
	/// behaviour.
	/// </summary>
	public class DpInterest: DpInterestBase
	{

	}
}
