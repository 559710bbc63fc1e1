/*
 * Computes savings interest for deposit accounts. getSBInterestDueList builds a quoted filter from
 * its property object, and getSbInterestByTran reads the calculation type from configuration.
 * getSbInterest runs the getsbint stored procedure, adds a LINEREMARK column with the period text,
 * and drops rows with no interest. getSbInterestold instead computes interest in memory, account
 * by account, from opening balances, transaction rows and period tables; for the day-wise mode it
 * uses setDayWiseCalcData to fill running balances and period ends. The class holds no fields, so
 * every call starts fresh.
 */
using System;
using System.Data;
using System.Data.Common;

using Deposit.Model;
using Common;
using DataAccess;
using BusinessRules;
using SmUtils;

namespace Deposit
{
    public class SBBaseBl
    {
        /// <summary>
        /// Returns SbIntcalcs between the given dates
        /// </summary>
        /// <param name="acParentId"></param>
        /// <param name="filterCondi"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="intCalctype"></param>
        /// <param name="fromDays"></param>
        /// <param name="todays"></param>
        /// <param name="intRate"></param>
        /// <param name="yrStartDt"></param>
        /// <returns></returns>
        public DataSet getSbInterest(string acParentId, string filterCondi, string fromDate, string toDate, int intCalctype, int fromDays, int todays, decimal intRate, string yrStartDt)
        {
            // A todays value of 31 is sent to the procedure as 0; every other value is passed
            // unchanged.
            if (todays == 31)
            {
                todays = 0;
            }
            ConfigMast cm = new ConfigMast();
            // Each setting is parsed from its text with decimal.Parse, which throws before any
            // database work if the value is not numeric.
            decimal intlimitSB = decimal.Parse(cm.getConfigNByID("#CM309").ToString());
            decimal intlimitCQ = decimal.Parse(cm.getConfigNByID("#CM310").ToString());
            decimal intLmt = decimal.Parse(cm.getConfigNByID("#CM308").ToString());

            DataAccess.DataBase db = new DataAccess.DataBase();
            
            DataSet myDS = null;

            // The connection is disposed in finally whether or not the procedure succeeds.
            IDbConnection myConnection = db.GetConnection();
            try
            {
                // Parameter names must match the getsbint procedure. The date strings are bound as
                // DateTime, and getSbInterestByTran passes a null fromDate.
                DbCommand myCommand = db.getStoredProcCommand("[getsbint]");
                myCommand.CommandType = CommandType.StoredProcedure;
                db.addInParameter(myCommand, "@acparentid", DbType.String, acParentId);
                db.addInParameter(myCommand, "@wherecondi", DbType.String, filterCondi);
                db.addInParameter(myCommand, "@fdt", DbType.DateTime, fromDate);
                db.addInParameter(myCommand, "@tdt", DbType.DateTime, toDate);
                db.addInParameter(myCommand, "@intcalctype", DbType.Int16, intCalctype) ;
                db.addInParameter(myCommand, "@fdays", DbType.Int16, fromDays);
                db.addInParameter(myCommand, "@intrate", DbType.Decimal, intRate);
                db.addInParameter(myCommand, "@yrstartdt", DbType.DateTime, yrStartDt);
                db.addInParameter(myCommand, "@tdays", DbType.Int16, todays);
                
                try
                {
                    // Any execution error is rethrown as a plain Exception with the same message,
                    // after which finally still disposes the connection.
                    myDS = db.ExecuteDataset(myConnection, myCommand);
                }
                catch (Exception exception)
                {
                    throw new Exception(exception.Message);
                }
            }
            finally
            {
                if (myConnection != null) myConnection.Dispose();
            }

            ConfigMast myCm = new ConfigMast();
            // The #CM542 setting picks the remark prefix: 1 and 2 choose fixed alternative
            // prefixes, and any other value gives the 'SB int from ... To ...' text. Each version
            // wraps both dates formatted by setDMYdtFormat.
            int sIntPrintOption = (int)myCm.getConfigNByID("#CM542");
            string lineRemark = null;

            if (sIntPrintOption == 1)
            {
                lineRemark = "ಬಡ್ಡಿ:" + Utility.setDMYdtFormat(fromDate).Trim() + " - " + Utility.setDMYdtFormat(toDate).Trim();
            }
            else if (sIntPrintOption == 2)
            {
                lineRemark = "§rØ: " + Utility.setDMYdtFormat(fromDate).Trim() + " - " + Utility.setDMYdtFormat(toDate).Trim();
            }
            else
            {
                lineRemark = "SB int from " + Utility.setDMYdtFormat(fromDate).Trim() + " To " + Utility.setDMYdtFormat(toDate).Trim();
            }

            // A column added with a DefaultValue fills that value into the rows already present,
            // so every returned row carries the same remark.
            DataColumn dc = new DataColumn();
            dc.DataType = System.Type.GetType("System.String");
            dc.ColumnName = "LINEREMARK";
            dc.DefaultValue = lineRemark;
            myDS.Tables[0].Columns.Add(dc);

            //remove those rows which has interest 0
            DataRow[] removerows = myDS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            // Rows whose AMOUNT is null or zero are dropped, so callers receive only accounts with
            // interest to post.
            if (removerows.Length > 0)
            {
                TableHelper.deleteRows(removerows);
            }            
            return myDS;
        }

        public DataSet getSbInterestByTran(string acParentId, string filterCondi, string toDate, decimal intRate, string yrStartDt)
        {
            ConfigMast myCM = new ConfigMast();
            // intCalctype stays 0 unless #CM465 is 0 or 1, and only then is it read from #CM306.
            // For a day-wise setting such as 2 it remains 0.
            int intCalctypeSB = (int)myCM.getConfigNByID("#CM465"); //default 0, Day wise calculation =2
            int intCalctype = 0;
            if ((intCalctypeSB == 0) || (intCalctypeSB == 1))
            {
                intCalctype = (int)myCM.getConfigNByID("#CM306");   //optioinal parameter, 0-Interest After Closing 1-Interest before Closing
            }
            // Arguments map by position: the #CM465 value is the calculation type, the #CM306
            // value becomes fromDays, todays is 0 and fromDate is null. Example: #CM465 = 1 and
            // #CM306 = 1 call getSbInterest with type 1, fromDays 1 and todays 0.
            return getSbInterest(acParentId, filterCondi, null, toDate, intCalctypeSB, intCalctype, 0, intRate, yrStartDt);
        }

        /// <summary>
        /// Returns complete data pertaining to a day for Sb interest returns acmaster dataset 
        /// with amount column set for SB interest
        /// </summary>
        /// <param name="dpIntDueListProperty"></param>
        /// <param name="yrStartDt"></param>
        /// <returns></returns>
        public DataSet getSBInterestDueList(DpIntDueListProperty dpIntDueListProperty, string yrStartDt)
        {
            // Each id is quoted with its single quotes doubled, and an empty dpAcSubID or dpLocID
            // adds no clause. Example: group G1 and location L'1 give acParentId ='G1' AND LocID
            // ='L''1'.
            string paraCondi = "DepositViewAll.acParentId ='" + (dpIntDueListProperty.dpAcmastID ?? string.Empty).Replace("'", "''") + "'";
            if (dpIntDueListProperty.dpAcSubID != null && dpIntDueListProperty.dpAcSubID != string.Empty)
            {
                paraCondi = paraCondi + " AND DepositViewAll.AcmastID ='" + dpIntDueListProperty.dpAcSubID.Replace("'", "''") + "'";
            }
            if (dpIntDueListProperty.dpLocID != null && dpIntDueListProperty.dpLocID != string.Empty)
            {
                paraCondi = paraCondi + " AND DepositViewAll.LocID ='" + dpIntDueListProperty.dpLocID.Replace("'", "''") + "'";
            }
            if (dpIntDueListProperty.dpExtraFilterExpr != null && dpIntDueListProperty.dpExtraFilterExpr != string.Empty)
            {
                // dpExtraFilterExpr is appended after AND exactly as written, so it must be a
                // complete condition.
                paraCondi = paraCondi + " AND " + dpIntDueListProperty.dpExtraFilterExpr;
            }

            // dpFromDate is not passed on; getSbInterestByTran sends a null start date.
            return getSbInterestByTran(dpIntDueListProperty.dpAcmastID, paraCondi, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntRate, yrStartDt);
        }


        /// <summary>
        /// Returns completedata pertaining to a account head given condition
        /// </summary>
        /// <param name="paraAcMastID">acGroup ac head</param>
        /// <param name="locID">Location ID</param>
        /// <param name="paraCondi">Condition for filtering for deposit</param>
        /// <param name="fromDate">interest computation from date</param>
        /// <param name="toDate">interest computation to date</param>
        /// <param name="intCalctype">0-Interest after closing 1-Interest before closing 2-Day wise</param>
        /// <param name="fromDays">if day wise,means no. of days</param>
        /// <param name="toDays">if day wise,means no. of days;else 0</param>
        /// <param name="intRate">applicable SBInterestRate</param>
        /// <param name="tranFilterString">transaction sql string</param>
        /// <returns>Dataset by spdepstat</returns>
        private DataSet getSbInterestold(String paraAcMastID, String locID, string paraCondi, string fromDate, string toDate, int intCalctype, int fromDays, int toDays, decimal intRate, string tranFilterString)
        {
            // paraCondi is appended after AND, so it must be a complete condition on
            // DepositViewAll.
            string filterString = "DepositViewAll.AcParentId ='" + paraAcMastID + "' AND " + paraCondi;

            //get interest apppplicable deposit a/cs
            DepositMast depoMast = new DepositMast();
            DataSet accountsDS = depoMast.getDepositMastAllDetail(filterString);

            //set columns for interst calucaltion
            accountsDS.Tables[0].Columns.Add("BAL", typeof(decimal));
            // DefaultValue is set after each column is added, so existing account rows start with
            // a null AMOUNT. Only accounts that reach the interest limit get a value, and the
            // final filter removes the rest.
            accountsDS.Tables[0].Columns["BAL"].DefaultValue = 0;

            accountsDS.Tables[0].Columns.Add("AMOUNT", typeof(decimal));
            accountsDS.Tables[0].Columns["AMOUNT"].DefaultValue = 0;

            accountsDS.Tables[0].Columns.Add("LINEREMARK", typeof(string));

            //get thariku dates - Daywise
            //for thariku calculation get data as follows
            DataSet thariku = BusinessHelper.getThareeku(fromDate, toDate);

            //intereset limits
            ConfigMast cm = new ConfigMast();
            decimal intlimitSB = decimal.Parse(cm.getConfigNByID("#CM309").ToString());
            decimal intlimitCQ = decimal.Parse(cm.getConfigNByID("#CM310").ToString());
            decimal intLmt = decimal.Parse(cm.getConfigNByID("#CM308").ToString());

            //get transaction data, stored in dpstatus
            //check whether thariku or day wise 
            DpStatus dpStatus = new DpStatus();
            DataSet dayStatement;

            // Type 2 loads day-wise rows and adds ToDt and ClBal for setDayWiseCalcData. Other
            // types load per-transaction rows and add Bal and BALSTATUS for fillRunningBalance,
            // then walk the periods that getThareeku returns through their startdt and enddt
            // columns.
            if (intCalctype == 2)
            {
                dayStatement = dpStatus.getDpAcDayWiseTransaction(paraAcMastID, null, fromDate, toDate, tranFilterString);
                dayStatement.Tables[0].Columns.Add("ToDt", typeof(DateTime));
                dayStatement.Tables[0].Columns.Add("ClBal", typeof(decimal));
            }
            else
            {
                dayStatement = dpStatus.getDpAcTransaction(paraAcMastID, null, fromDate, toDate, tranFilterString);
                dayStatement.Tables[0].Columns.Add("Bal", typeof(decimal));
                dayStatement.Tables[0].Columns.Add("BALSTATUS", typeof(string));
            }

            DataRow[] foundRows;
            string FilterExpression;

            // Per-transaction rows are sorted by date and then TNo, so running balances follow
            // posting order; day-wise rows are sorted by account and date only.
            string sortExpression = "AcmastId,Dt,TNo";
            if (intCalctype == 2)
                sortExpression = "AcmastId,Dt";

            decimal lmt = 0;

            decimal cr, dr, totalProduct, intOnDrBal, intOnClBal;
            decimal interestAmount = 0;
            int cnt;
            SubAccount subacs = new SubAccount();
            UDF udfs = new UDF();
            Loc loc = new Loc();
            // The book beginning date is later compared with fromDt to decide whether opening
            // product and opening interest are added.
            DateTime bookBeginingDate = DateTime.Parse(loc.getBookBeginingDate(locID));
            DateTime fromDt = DateTime.Parse(fromDate);

            DateTime dayone;
            string dayonedtstr;

            object sumCr, sumDr, minBal;
            string periodFromDt = String.Empty;
            string periodToDt = String.Empty;
            int isCqFacility = 0;
            foreach (DataRow dr1 in accountsDS.Tables[0].Rows)
            {
                //calculate thariku week wise
                interestAmount = 0;
                totalProduct = 0;
                // Starts from the account's opening balance at fromDate; this value is carried
                // forward from period to period.
                intOnClBal = subacs.getAcSubOpbal(dr1["AcmastId"].ToString(), paraAcMastID, fromDate, "#ALL", "#ALL");
                // Accounts with IsCqFacilty equal to 1 use the #CM310 limit and all others the
                // #CM309 limit; a null flag counts as 0.
                isCqFacility = (dr1["IsCqFacilty"] == DBNull.Value ? 0 : int.Parse(dr1["IsCqFacilty"].ToString()));
                if (isCqFacility == 1)
                {
                    lmt = intlimitCQ;
                }
                else
                {
                    lmt = intlimitSB;
                }

                if (intCalctype == 2)
                {
                    FilterExpression = "AcSubId ='" + dr1["AcmastId"] + "'" + " AND Dt >='" + fromDate + "' AND Dt <='" + toDate + "'";
                    foundRows = dayStatement.Tables[0].Select(FilterExpression, sortExpression);

                    if (foundRows.Length > 0)
                    {
                        //current balance
                        if (intOnClBal >= lmt)
                        {
                            // Interest before the first transaction runs from fromDate to that
                            // date, counting both ends. Example: balance 10000 over 10 days at
                            // rate 4 gives 10000*10*4/36500 = 10.96 after rounding to 2 places.
                            cnt = Utility.dayDifference(DateTime.Parse(fromDate), DateTime.Parse(foundRows[0]["Dt"].ToString())) + 1;
                            interestAmount = interestAmount + Utility.roundToNearest(((intOnClBal * cnt * intRate / 36500)), 2);
                        }

                        // Writes each row's closing balance and the date that balance lasts until,
                        // so each row covers Dt up to, but not including, ToDt.
                        setDayWiseCalcData(foundRows, intOnClBal, toDate);
                        foreach (DataRow dr2 in foundRows)
                        {
                            //calculate the amount
                            intOnClBal = decimal.Parse(dr2["Clbal"].ToString());
                            if (intOnClBal >= lmt)
                            {
                                // No +1 is added here, because ToDt is the next row's date, or
                                // toDate plus one day for the last row, so the final span still
                                // includes toDate.
                                cnt = Utility.dayDifference(DateTime.Parse(dr2["Dt"].ToString()), DateTime.Parse(dr2["ToDt"].ToString()));
                                interestAmount = interestAmount + Utility.roundToNearest(((intOnClBal * cnt * intRate / 36500)), 2);
                            }
                        }
                    }
                    else
                    {
                        //current balance
                        if (intOnClBal >= lmt)
                        {
                            // With no transactions, the opening balance earns interest for the
                            // whole period, counting both ends.
                            cnt = Utility.dayDifference(DateTime.Parse(fromDate), DateTime.Parse(toDate)) + 1;
                            interestAmount = interestAmount + Utility.roundToNearest(((intOnClBal * cnt * intRate / 36500)), 2);
                        }
                    }
                }
                else
                {

                    foreach (DataRow dr2 in thariku.Tables[0].Rows)
                    {
                        // The minimum starts as the balance carried in; a period with no rows
                        // keeps it, and the limit test below uses it directly.
                        intOnDrBal = intOnClBal;
                        periodFromDt = Utility.CleanDate(dr2["startdt"].ToString());
                        periodToDt = Utility.CleanDate(dr2["enddt"].ToString());
                        FilterExpression = "AcSubId ='" + dr1["AcmastId"] + "'" + " AND Dt >='" + periodFromDt + "' AND Dt <='" + periodToDt + "'";
                        foundRows = dayStatement.Tables[0].Select(FilterExpression, sortExpression);

                        if (foundRows.Length > 0)
                        {
                            //calculate the running balance 
                            udfs.fillRunningBalance(foundRows, "DR", "CR", "BAL", "BALSTATUS", intOnClBal);
                            
                            //if day diff is >0 then get opening balance till the fromday
                            //to the min balnce in between that period must be taken
                            if (fromDays > 1)
                            {
                                // When fromDays exceeds 1, transactions before the qualifying day
                                // are folded into the carried balance, and the minimum is taken
                                // only over later rows. Example: a period starting on the 1st with
                                // fromDays 10 gives the 9th, so rows up to the 9th adjust the
                                // balance and MIN(BAL) covers the 10th onward.
                                dayone = DateTime.Parse(periodFromDt).AddDays(fromDays);
                                dayone = dayone.AddDays(-2);
                                dayonedtstr = Utility.CleanDate(dayone.ToString());                                

                                FilterExpression = " AcSubId ='" + dr1["AcmastId"] + "' AND Dt >='" + periodFromDt + "' AND DT <='" + dayonedtstr + "'";

                                sumCr = dayStatement.Tables[0].Compute("SUM(CR)", FilterExpression);
                                cr = (sumCr == null || sumCr == DBNull.Value ? 0 : decimal.Parse(sumCr.ToString()));

                                sumDr = dayStatement.Tables[0].Compute("SUM(DR)", FilterExpression);
                                dr = (sumDr == null || sumDr == DBNull.Value ? 0 : decimal.Parse(sumDr.ToString()));

                                intOnClBal = intOnClBal + cr - dr;

                                FilterExpression = " AcSubId ='" + dr1["AcmastId"] + "' AND Dt >'" + dayonedtstr + "' AND DT <='" + periodToDt + "'";
                            }

                            minBal = dayStatement.Tables[0].Compute("MIN(BAL)", FilterExpression);
                            intOnDrBal = (minBal == null || minBal == DBNull.Value ? 0 : decimal.Parse(minBal.ToString()));

                            //min balance= 0 means - no transactions within the given dates
                            if (intOnDrBal == 0)
                            {
                                // A minimum of 0 can also mean that no rows matched, and in that
                                // case the carried balance is used instead.
                                if (dayStatement.Tables[0].Select(FilterExpression).Length == 0)
                                {
                                    intOnDrBal = intOnClBal;
                                }
                            }

                            ///mindayproduct -daystarting cl balance can be used for calculating daily product
                            ///condition -cr and dr on same date -no issue as we are taking opbalance +cr-dr
                            ///when there are transaction in between the give date range-fails
					
                            //check whether dt - to dt transaction exist in the given period
                            sumCr = dayStatement.Tables[0].Compute("SUM(CR)", FilterExpression);
                            // When fromDays > 1, these sums cover only the rows after the
                            // folded-in days. Adding them to the already adjusted balance
                            // therefore gives the period's closing balance for the next iteration.
                            cr = (sumCr == null || sumCr == DBNull.Value ? 0 : decimal.Parse(sumCr.ToString()));

                            sumDr = dayStatement.Tables[0].Compute("SUM(DR)", FilterExpression);
                            dr = (sumDr == null || sumDr == DBNull.Value ? 0 : decimal.Parse(sumDr.ToString()));

                            dayone = DateTime.Parse(periodFromDt).AddDays(fromDays);
                            dayone = dayone.AddDays(-1);

                            dayonedtstr = Utility.CleanDate(dayone.ToString());

                            DataTable dt = dayStatement.Tables[0];
                            // If no transaction falls on the start plus fromDays minus one (the
                            // 10th in the example above), the minimum is capped at the carried
                            // balance.
                            if (dt.Select("AcSubId ='" + dr1["AcmastId"] + "' AND Dt ='" + dayonedtstr + "'").Length == 0)
                            {
                                if (intOnDrBal > intOnClBal)
                                {
                                    intOnDrBal = intOnClBal;
                                }
                            }

                            //calculate the last cl bal for next iteraton
                            intOnClBal = intOnClBal + cr - dr;
                        }

                        //calculate amount only if OdrBalance is more then Limit
                        if (lmt <= intOnDrBal)
                        {
                            // Type 0 adds the qualifying minimum to totalProduct for the formula
                            // applied after the period loop. Type 1 earns daily interest on it for
                            // the whole period, counting both ends.
                            if (intCalctype == 0)  //only based on given dates
                            {
                                totalProduct = totalProduct + intOnDrBal;
                            }
                            else if (intCalctype == 1) //related to thariku
                            {
                                cnt = Utility.dayDifference(DateTime.Parse(periodFromDt), DateTime.Parse(periodToDt)) + 1;
                                interestAmount = interestAmount + Utility.roundToNearest(((intOnDrBal * cnt * intRate / 36500)), 2);
                            }
                        }
                    }

                }

                //these ops products should be added only for thniku type ie intCalcType == 0
                //balnces are fixed accountwise before interest postings period
                //add openings only from the date of openings ie (book Beginign dt)
                //whether account opens between the given dates
                if (intCalctype == 0)
                {
                    // For type 0, the opening product from getDpOpProduct is added only when
                    // fromDate equals the book beginning date. The product then becomes interest
                    // through /1200. Example: product 120000 at rate 4 gives 400.
                    if (bookBeginingDate.Equals(fromDt))
                    {
                        totalProduct = totalProduct + depoMast.getDpOpProduct(dr1["AcmastId"].ToString());
                    }

                    interestAmount = totalProduct * intRate / 1200;
                }

                // For every type, opening interest is added when the period starts on the book
                // beginning date.
                if (bookBeginingDate.Equals(fromDt))
                {
                    interestAmount = interestAmount + depoMast.getDpOpInt(dr1["AcmastId"].ToString());
                }

                // The total is rounded to a whole amount and stored only if it reaches the #CM308
                // minimum. Otherwise AMOUNT stays null and the row is removed below.
                interestAmount = Utility.roundToNearest(interestAmount, 0);
                if (interestAmount >= intLmt)
                {
                    dr1["AMOUNT"] = interestAmount;
                }
            }

            //remove those rows which has interest 0
            DataRow[] removerows = accountsDS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            if (removerows.Length > 0)
            {
                TableHelper.deleteRows(removerows);
            }            
            return accountsDS;
        }


        /// <summary>
        /// Walks the rows in date order. Each row's ClBal is the running balance after its Dr and
        /// Cr, with nulls read as 0, and its ToDt is the next row's Dt. Example: opening 1000, +200
        /// on the 5th and -100 on the 12th, with toDate the 30th, give 1200 up to the 12th and 1100
        /// up to the 31st.
        /// </summary>
        private void setDayWiseCalcData(DataRow[] foundRows, decimal runBalance, string toDate)
        {
            DataRow prevrow = null;
            decimal cr;
            decimal dr;
            foreach (DataRow dr2 in foundRows)
            {
                if (prevrow != null)
                {
                    prevrow["ToDt"] = dr2["Dt"];
                }
                dr = (dr2["Dr"] == DBNull.Value ? 0 : decimal.Parse(dr2["Dr"].ToString()));
                cr = (dr2["Cr"] == DBNull.Value ? 0 : decimal.Parse(dr2["Cr"].ToString()));
                runBalance = runBalance + cr - dr;
                dr2["Clbal"] = runBalance;
                prevrow = dr2;
            }
            //the ToDt with bal will have two entries all other will be of dr to dr - 1
            if (prevrow != null)
            {
                // The last row runs to the day after toDate, so dayDifference counts toDate
                // itself.
                prevrow["ToDt"] = DateTime.Parse(toDate).AddDays(1);
            }
        }

    }
}
