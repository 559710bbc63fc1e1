/*
 * Works out interest for pigmy deposit accounts and builds their interest due list.
 * getPigmyInterest reads several configuration flags that may first move the account's start date,
 * then skip accounts open for fewer than a configured number of months. It then takes the rate
 * either from the property or from summed interest slabs, and multiplies monthly balance products
 * by that rate divided by 1200. It writes the adjusted start date, and sometimes the rate, back
 * into the DpStatusProperty it receives, so callers see those changes. getPIGMYInterestDueList
 * lists accounts with a balance and fills each row with status data, clamping balance interest to
 * a whole number of at least 0.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Deposit.Model;
using Deposit.DAL;
using Common;
using DataAccess;
using BusinessRules;

namespace Deposit
{
    public class PIGMYBaseBl
    {
        /// <summary>
        /// Returns 0 when the month check fails or no rate or slab is found, except that mode 1 of
        /// #CM441 still adds debit interest at the end.
        /// </summary>
        public decimal getPigmyInterest(DpStatusProperty dpStatusProperty)
        {
            ConfigMast configMast = new ConfigMast();
            decimal intAmount = 0;

            // checkMonth is read per account master, while the other flags are read globally by
            // id.
            int checkMonth = (int)configMast.getAcConfigNByAcMastID("#CM342", dpStatusProperty.dpAcmastId);
            int PostFirstLastTran = (int)configMast.getConfigNByID("#CM441");
            if (PostFirstLastTran == 1 || PostFirstLastTran == 2)
            {
                SubAccount subAccount = new SubAccount();
                string lastdrdate, firstCrDate;
                lastdrdate = subAccount.getLastDrTranDate(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,  dpStatusProperty.dpStatusUpToDate);
                if (((lastdrdate != null) && (lastdrdate != string.Empty)))
                {
                    // In mode 1 the interest start becomes the day after the last debit. In mode 2
                    // it becomes the first credit after that debit, and the start date is left
                    // unchanged if no such credit exists.
                    if (PostFirstLastTran == 1)
                    {
                        dpStatusProperty.dpAcOpenDate = Utility.CleanDate(DateTime.Parse(lastdrdate).AddDays(1).ToString());
                    }
                    else
                    {
                        firstCrDate = subAccount.getFirstCrTranDate(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcmastId,
                            dpStatusProperty.dpAcSubId,  lastdrdate, dpStatusProperty.dpStatusUpToDate);
                        if (((firstCrDate != null) && (firstCrDate != string.Empty)))
                        {
                            dpStatusProperty.dpAcOpenDate = Utility.CleanDate(firstCrDate);
                        }
                    }
                }
            }
            // Interest is computed only when at least checkMonth months lie between the start date
            // and the status date; for example, with checkMonth 6 and a gap of 5 months, intAmount
            // stays 0 here.
            if (!(Utility.monthDifference(DateTime.Parse(dpStatusProperty.dpAcOpenDate), DateTime.Parse(dpStatusProperty.dpStatusUpToDate)) < checkMonth))
            {
                IntSlab intslab = new IntSlab();
                DepositHelper depositHelper = new DepositHelper();
                decimal intRate = 0;
                string depIntTrID = null;

                //check Config Setting,If Yes then Get  IntRate from Slab
                int PostInterestByIntSlab = (int)configMast.getConfigNByID("#CM338");
                int MonthlyInterest = (int)configMast.getConfigNByID("#CM339");
                // In slab mode, #CM340 decides whether the slab set is looked up as of the account
                // open date or as of the interest up-to date.
                if (PostInterestByIntSlab == 1)
                {
                    int IsInterestAppToNewAcName = (int)configMast.getConfigNByID("#CM340");
                    if (IsInterestAppToNewAcName == 1)
                    {
                        depIntTrID = intslab.getTopIntSlabTrID(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubLocID, dpStatusProperty.dpAcOpenDate);
                    }
                    else
                    {
                        depIntTrID = intslab.getTopIntSlabTrID(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubLocID, dpStatusProperty.dpIntUpToDate);
                    }
                }
                else
                {
                    intRate = dpStatusProperty.dpIntRate;
                }
                if (PostInterestByIntSlab == 1 && ((depIntTrID != null) && (depIntTrID != string.Empty)))
                {
                    //if check monthly interest then apply it

                    if (MonthlyInterest == 1)
                    {
                        DataSet slabIdWiseDs = intslab.getIntSlabIDWiseSlabList(depIntTrID, dpStatusProperty.dpAcOpenDate, dpStatusProperty.dpIntUpToDate);
                        intRate = getSlabTotInterest(dpStatusProperty.dpAcSubId, slabIdWiseDs);
                        if (dpStatusProperty.dpIntRate == 0)
                        {
                            dpStatusProperty.dpIntRate = intRate;
                        }

                    }

                }
                // Proceeds when a non-slab rate is non-zero or a slab id was found. In slab mode
                // without monthly interest, intRate is still 0 here and is set per month inside
                // the loop below.
                if ((PostInterestByIntSlab == 0 && intRate != 0) || PostInterestByIntSlab == 1 && ((depIntTrID != null) && (depIntTrID != string.Empty)))
                {
                    int interestGetLastMonth = (int)configMast.getConfigNByID("#CM341");
                    string intUpToDate = dpStatusProperty.dpIntUpToDate;
                    // This moves the end of interest back to the last day of the previous month.
                    if (interestGetLastMonth == 1)
                    {
                        DateTime monthEndDt = Utility.getMonthEndDt(DateTime.Parse(intUpToDate).AddMonths(-1));
                        intUpToDate = Utility.CleanDate(monthEndDt.ToString());
                    }
                    DepositMast depositMast = new DepositMast();
                    decimal dpOpProduct = depositMast.getDpOpProduct(dpStatusProperty.dpAcSubId);
                    Loc loc = new Loc();
                    string bookBegDate = loc.getBookBeginingDate(dpStatusProperty.dpAcSubLocID, dpStatusProperty.dpAcmastId);

                    bool isOBDateCalc = ((int)configMast.getConfigNByID("#CM577") == 1) ? true : false;

                    // The product range starts at the later of the book beginning date and the
                    // open date.
                    if (PostInterestByIntSlab == 1 && MonthlyInterest == 0)
                    {
                        DataSet productDS = depositHelper.getMONTHLYProductDS(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId, dpOpProduct,
                            (DateTime.Parse(bookBegDate) > DateTime.Parse(dpStatusProperty.dpAcOpenDate) ? bookBegDate : dpStatusProperty.dpAcOpenDate),
                            intUpToDate, bookBegDate, isOBDateCalc);
                        if (productDS == null || productDS.Tables.Count == 0)
                        {
                            intAmount = 0;
                        }
                        else
                        {


                            productDS.Tables[0].Columns.Add("IntRate", typeof(decimal));
                            productDS.Tables[0].Columns.Add("IntAmount", typeof(decimal));

                            string tempOpDate = dpStatusProperty.dpAcOpenDate;
                            foreach (DataRow dr1 in productDS.Tables[0].Rows)
                            {
                                // Each month row gets the slab rate found between the account open
                                // date and that row's EndDt.
                                DataSet slabIdWiseDs = intslab.getIntSlabIDWiseSlabList(depIntTrID, tempOpDate, dr1["EndDt"].ToString());
                                intRate = getSlabTotInterest(dpStatusProperty.dpAcSubId, slabIdWiseDs);
                                dr1["IntRate"] = intRate;
                                // A monthly product treated as an annual percentage rate: with
                                // Product 12000 and rate 6, 12000 × 6 / 1200 = 60.
                                dr1["IntAmount"] = (decimal.Parse(dr1["Product"].ToString()) * intRate) / 1200;


                            }

                            // SUM gives DBNull when the table has no rows, and that case is
                            // treated as 0.
                            object totIntObj = productDS.Tables[0].Compute("SUM(IntAmount)", "1=1");
                            intAmount = (totIntObj == DBNull.Value ? 0 : decimal.Parse(totIntObj.ToString()));
                        }

                        // When the books start after the account opened, the product range above
                        // skipped the earlier period, so the stored opening interest is added.
                        if (DateTime.Parse(bookBegDate) > DateTime.Parse(dpStatusProperty.dpAcOpenDate))
                        {
                            intAmount += (depositMast.getDpOpInt(dpStatusProperty.dpAcSubId));
                        }
                    }
                    else
                    {
                        // This covers non-slab accounts and slab accounts with monthly interest,
                        // using the rate chosen earlier on one total product.
                        decimal totProduct = depositHelper.getTOTMONTHLYProduct(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId, dpOpProduct,
                            dpStatusProperty.dpAcOpenDate, intUpToDate, bookBegDate, isOBDateCalc);
                        intAmount = (totProduct * intRate) / 1200;
                    }

                }
            }

            // Runs whether or not the month check passed, and adds debit interest counted from the
            // adjusted start date.
            if (PostFirstLastTran == 1)
            {
                DpInterest dpInterest = new DpInterest();
                decimal DrInterest = dpInterest.getTotDrInterest(dpStatusProperty.dpAcSubId, dpStatusProperty.dpAcOpenDate);
                intAmount += DrInterest;
            }

            return intAmount;                    
        }

        //This Method Call For Total Interest From Slab
        private decimal getSlabTotInterest(string acSubID, DataSet paraDataSet)
        {
            // The filter always includes #DPNORMAL slabs and adds staff and senior-citizen slabs
            // when the flags read "1", then sums their rates. For example, normal 6 plus staff 1
            // gives 7. The account's feature data must return at least one row.
            string filterExp = "1=1";
            DepositMast depositMastObj = new DepositMast();
            DataSet depositMastDS = depositMastObj.getDepositMastFeature(acSubID);
            bool isStaff = ((depositMastDS.Tables[0].Rows[0]["Staff"].ToString()) == "1" ? true : false);
            bool isSrCitiZen = ((depositMastDS.Tables[0].Rows[0]["SrCitiZen"].ToString()) == "1" ? true : false);
            filterExp = "IntSlabItemID ='#DPNORMAL'";
            if (isStaff)
            {
                filterExp = "IntSlabItemID ='#DPNORMAL' OR IntSlabItemID ='#DPSTAFF'";
            }
            if (isSrCitiZen)
            {
                filterExp = "IntSlabItemID ='#DPNORMAL' OR IntSlabItemID ='#DPSRCITIZEN'";
            }
            if ((isStaff) && (isSrCitiZen))
            {
                filterExp = "IntSlabItemID ='#DPNORMAL' OR IntSlabItemID ='#DPSRCITIZEN' OR IntSlabItemID='#DPSTAFF'";
            }
            object TotIntObj = paraDataSet.Tables[0].Compute("Sum(IntRate)", filterExp);
            return (TotIntObj == DBNull.Value ? 0 : decimal.Parse(TotIntObj.ToString()));
        }
        /// <summary>
        /// Passes the filters straight to the data layer with no extra work.
        /// </summary>
        public DataSet getPmcDetStatusByCondi(string pmcDetfilterString,string balCondiString, string mastFilterString, string toDate,string orderString)
        {
            DpStatusDB dpStatusDBobj = new DpStatusDB();
            return dpStatusDBobj.getPmcDetStatusByCondi(pmcDetfilterString, balCondiString, mastFilterString, toDate, orderString);
        }
        #region Deposit Report

        /// <summary>
        /// An empty location or "#ALL" leaves the list unfiltered by location.
        /// </summary>
        public DataSet getPIGMYInterestDueList(DpIntDueListProperty dpIntDueListProperty, string strLocID, string aisCustomerID, string yrStartDt)
        {


            //Declaration of the varaibles
            String filterString = " DepositViewAll.AcParentId ='" + (dpIntDueListProperty.dpAcmastID == null ? null : dpIntDueListProperty.dpAcmastID.Replace("'", "''")) + "'";
            if (!string.IsNullOrEmpty(dpIntDueListProperty.dpLocID) && dpIntDueListProperty.dpLocID != "#ALL")
            {
                filterString = filterString + " AND DepositViewAll.LocId ='" + dpIntDueListProperty.dpLocID.Replace("'", "''") + "'";
            }
            //Sample for getting mast List
            DepositMast depositMast = new DepositMast();
            DataSet mastListDs = depositMast.getDepositMastAllDetailWITHBAL(filterString, "LEDGBALANCE.BAL <> 0", dpIntDueListProperty.dpToDate,yrStartDt);
            DpStatus dpStatus = new DpStatus();
            dpStatus.addStatusColumns(mastListDs.Tables[0]);
            DataSet statusDS;
            foreach (DataRow dr in mastListDs.Tables[0].Rows)
            {
                // dpToDate is passed as both dates of the status query.
                statusDS = dpStatus.getDpStatusByID(dr["AcParentId"].ToString(), dr["AcmastId"].ToString(),
                    dr["LocID"].ToString(), dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntFillType,
                    dpIntDueListProperty.includeEndDt, strLocID, aisCustomerID,yrStartDt);
                // Accounts with no status row keep the default values of the added columns.
                if (statusDS.Tables[0].Rows.Count != 0)
                {
                    DataRow statusdr = statusDS.Tables[0].Rows[0];
                    dpStatus.setDpStatusData(dr, statusdr);
                    decimal balInt = decimal.Parse(dr["_BALINT"].ToString());
                    // Positive balance interest is rounded to a whole amount, and zero or negative
                    // values are shown as 0.
                    if (balInt > 0)
                    {
                        dr["_BALINT"] = Math.Round(balInt);
                    }
                    else
                    {
                        dr["_BALINT"] = 0;
                    }

                }
            }


            return mastListDs;
        }

        #endregion
    }
}
