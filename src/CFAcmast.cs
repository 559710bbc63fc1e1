/*
 * Wraps a chit-fund member account held as a multi-table CFAcmastDS (AcMast, AcExtra, AcmastK,
 * Deposit, AcOp, Nominee, Surity, PledgeDP, PledgeOthr), applies its rules before CFAcmastDB
 * writes it, and works out what each member owes. The insert and update paths run setData, then
 * validate, then post. Validation therefore sees defaulted and normalized rows, and nothing is
 * posted after a failed check. getCFStatusByCondi loads status rows and calls
 * getChitInstallmentDemandStatus for each one. That method sums the instalments due by a date,
 * subtracts the credits received, and returns the shortfall, the number of instalments it covers
 * and the date it starts from. Receivable and payable lists sit on the same status query and are
 * split by ActiveType.
 */
using System;
using Common;
using Deposit.DAL;
using Deposit.DS;
using System.Data;
using BusinessRules;
using Loan;
using Share;
using SmUtils;

namespace Deposit
{
    /// <summary>
    /// Keeps no state besides isValidated; each call creates its own DB and helper objects.
    /// </summary>
    public class CFAcmast
    {
        /// <summary>
        /// Holds the result of the last insert, update or insertupdateEntryMode call; validate
        /// declares a local with the same name, so validate never touches this field.
        /// </summary>
        private bool isValidated = false;

        /// <summary>
        /// setData completes the row before validate runs, and CFAcmastDB.post is reached only when
        /// validation passed; the post result becomes the return value.
        /// </summary>
        public bool insert(CFAcmastDS cFAcmastDS, ErrorData errorData, string strLocID, string yrStartDt, int isOnline, string bookBeginDT)
        {
            setData(cFAcmastDS, EntryEnum.ADDNEW);
            isValidated = validate(cFAcmastDS, errorData, EntryEnum.ADDNEW, strLocID, yrStartDt, isOnline, bookBeginDT);

            if (isValidated)
            {
                CFAcmastDB cFAcmastDB = new CFAcmastDB();
                isValidated = cFAcmastDB.post(cFAcmastDS, EntryEnum.ADDNEW);
            }

            return isValidated;
        }

        /// <summary>
        /// Same sequence as insert, but the caller chooses the entry mode for all three steps, and
        /// billTypeSecurity is passed on to postEntryMode.
        /// </summary>
        public bool insertupdateEntryMode(CFAcmastDS cFAcmastDS, ErrorData errorData, EntryEnum entry, int billTypeSecurity, string strLocId, string yrStartDt, int isOnline, string bookBeginDT)
        {
            setData(cFAcmastDS, entry);
            isValidated = validate(cFAcmastDS, errorData, entry, strLocId, yrStartDt, isOnline, bookBeginDT);

            if (isValidated)
            {
                CFAcmastDB cFAcmastDB = new CFAcmastDB();
                isValidated = cFAcmastDB.postEntryMode(cFAcmastDS, entry, billTypeSecurity);
            }

            return isValidated;
        }

        /// <summary>
        /// Overload that posts with billTypeSecurity fixed at 1.
        /// </summary>
        public bool insertupdateEntryMode(CFAcmastDS cFAcmastDS, ErrorData errorData, EntryEnum entry, string strLocId, string yrStartDt, int isOnline, string bookBeginDT)
        {
            return insertupdateEntryMode(cFAcmastDS, errorData, entry, 1, strLocId, yrStartDt, isOnline, bookBeginDT);

        }

        /// <summary>
        /// Validation and posting run in EDIT mode while setData receives ADDNEW; inside setData
        /// the entry value reaches only setDataToPledgeDP.
        /// </summary>
        public bool update(CFAcmastDS cFAcmastDS, ErrorData errorData, string strLocID, string yrStartDt, int isOnline, string bookBeginDT)
        {
            setData(cFAcmastDS, EntryEnum.ADDNEW);
            isValidated = validate(cFAcmastDS, errorData, EntryEnum.EDIT, strLocID, yrStartDt, isOnline, bookBeginDT);

            if (isValidated)
            {
                CFAcmastDB cFAcmastDB = new CFAcmastDB();
                isValidated = cFAcmastDB.post(cFAcmastDS, EntryEnum.EDIT);
            }

            return isValidated;
        }

        /// <summary>
        /// An exception during delete is logged into errorData and reported as false.
        /// </summary>
        public bool delete(CFAcmastDS cFAcmastDS, ErrorData errorData)
        {
            try
            {
                // FillDeleteFlag is given the Acmast table and its AcMastId key before posting;
                // delete skips setData and validate entirely.
                BusinessHelper.FillDeleteFlag(cFAcmastDS, "Acmast", "AcMastId");
                CFAcmastDB cFAcmastDB = new CFAcmastDB();
                return cFAcmastDB.post(cFAcmastDS, EntryEnum.DELETE);
            }
            catch (Exception err)
            {
                BusinessHelper.logerror(string.Empty, err.Message, errorData);
                return false;
            }
        }

        /// <summary>
        /// Posts through DataAccess.DataBase.postanyway with no setData or validate; any exception
        /// is swallowed and reported only as false, and nothing is written to an error list.
        /// </summary>
        public bool postAnyWay(CFAcmastDS cFAcmastDS, EntryEnum entry)
        {
            try
            {
                DataAccess.DataBase myDataBase = new DataAccess.DataBase();
                myDataBase.postanyway(cFAcmastDS, entry);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Completes the single account held in row 0 of each table; AcMast, AcExtra, AcmastK and
        /// Deposit must each hold at least one row or the Rows[0] lookups throw, and only row 0 is
        /// filled.
        /// </summary>
        private void setData(CFAcmastDS cFAcmastDS, EntryEnum entry)
        {
            DataRow myAcmastRow = cFAcmastDS.Tables["AcMast"].Rows[0];
            DataRow myCfAcmastRow = cFAcmastDS.Tables["AcExtra"].Rows[0];

            // Overwritten on every call, whatever value the caller set.
            myAcmastRow["Type"] = 3; /*cf Acmast type*/
            Account myAccount = new Account();
            // NomastId is resolved from the parent account, location and section, and its number
            // configuration for the opening date supplies noEntryType; AcOpenDt must be parseable
            // by DateTime.Parse or setData throws here.
            string myNomastID = myAccount.getNomastid(myAcmastRow["AcParentId"].ToString(), myAcmastRow["LocId"].ToString(), myAcmastRow["SecId"].ToString());
            myAcmastRow["NomastId"] = myNomastID;
            DateTime date = DateTime.Parse(myAcmastRow["AcOpenDt"].ToString());
            Nomast myNomast = new Nomast();
            Common.Model.Number myNumber = myNomast.getNoConfig(myNomastID, date);
            myAcmastRow["noEntryType"] = myNumber.noEntryType;

            // A prefix already set is kept; only an empty Pfix is replaced by the trimmed short
            // name of the linked CF master.
            if (myAcmastRow["Pfix"].ToString() == string.Empty)
            {
                CFMast myCFMast = new CFMast();
                string prefix = myCFMast.getCFShortName(myCfAcmastRow["CfMastId"].ToString());
                myAcmastRow["Pfix"] = prefix.Trim();
            }

            //fetch account properties and fill;
            Common.Model.Account myAccountModel = myAccount.getAcProperties(myAcmastRow["AcParentId"].ToString());
            // Copies the parent account's BalSheet, HasSubAc, LinkSub and Inveffect flags so the
            // member account matches its parent.
            myAcmastRow["BalSheet"] = myAccountModel.balsheet;
            myAcmastRow["HasSubAc"] = myAccountModel.hassubac;
            myAcmastRow["LinkSub"] = myAccountModel.linksub;
            myAcmastRow["Inveffect"] = myAccountModel.inveffect;

            //add language string in acmastK
            DataRow myAcmastKRow = cFAcmastDS.Tables["AcmastK"].Rows[0];
            myAcmastKRow["Lang"] = Settings.generalSetting.lang;

            //load party shared fields
            if (myAcmastRow["PartyMastId"] != null && myAcmastRow["PartyMastId"] != System.DBNull.Value)
            {
                Party myParty = new Party();
                myParty.updatePartySharedFieldList(cFAcmastDS, myAcmastRow["PartymastId"].ToString());

            }

            // SubAcParentId Filling
            if (myCfAcmastRow["AcSubParentId"] == System.DBNull.Value)
            {
                myCfAcmastRow["AcSubParentId"] = myAcmastRow["AcParentId"];
            }

            // Empty strings are turned into DBNull so these id columns are stored as null rather
            // than ''; DpAcMastId and CFMastId below get the same treatment.
            if (myCfAcmastRow["DpAcParentId"] == System.DBNull.Value || myCfAcmastRow["DpAcParentId"].ToString() == string.Empty)
            {
                myCfAcmastRow["DpAcParentId"] = System.DBNull.Value;
            }

            if (myCfAcmastRow["DpAcMastId"] == System.DBNull.Value || myCfAcmastRow["DpAcMastId"].ToString() == string.Empty)
            {
                myCfAcmastRow["DpAcMastId"] = System.DBNull.Value;
            }

            if (myCfAcmastRow["CFMastId"] == System.DBNull.Value || myCfAcmastRow["CFMastId"].ToString() == string.Empty)
            {
                myCfAcmastRow["CFMastId"] = System.DBNull.Value;
            }

            //deposit with an opening credit becomes active
            if (cFAcmastDS.Tables["AcOp"].Rows.Count != 0)
            {
                DataRow dr = cFAcmastDS.Tables["AcOp"].Rows[0];
                if (decimal.Parse(dr["OpCr"].ToString()) > 0 && int.Parse(dr["OpFlag"].ToString()) == 1)
                {
                    myCfAcmastRow["Activetype"] = 9;
                }
            }

            //for deposits the installment and deposit amount will be same
            //when the chit is online the installment amount is fetched when the document is selected, so it is kept
            //otherwise Deposit.DpAmt and Deposit.InstAmt take the chit installment amount
            DataRow myDepositRow = cFAcmastDS.Tables["Deposit"].Rows[0];
            ConfigMast configMast = new ConfigMast();
            // Config #CM859 is cast to int; 1 keeps the caller's amounts, and any other value
            // reloads DpAmt from the CF master's instalment amount and copies it into InstAmt, so
            // the two match in that mode.
            int isChitOnlineAndDaily = (int)configMast.getConfigNByID("#CM859");
            if (isChitOnlineAndDaily == 1)
            {
                //installment amount already filled; keep it
            }
            else
            {
                CFMast myCFMast = new CFMast();
                myDepositRow["DpAmt"] = myCFMast.getCFInStAmt(myCfAcmastRow["CfMastId"].ToString());
                myDepositRow["InstAmt"] = myDepositRow["DpAmt"];
            }

            LoanMast myLoanMast = new LoanMast();
            myLoanMast.setDataToPledgeDP(cFAcmastDS.Tables["PledgeDP"], entry);
        }

        /// <summary>
        /// Each check's result is combined with the non-short-circuit &amp;, so later checks still
        /// run after one fails and every failing rule can add its message to errorData in a single
        /// pass.
        /// </summary>
        private bool validate(CFAcmastDS cFAcmastDS, ErrorData errorData, EntryEnum entry, string strLocId, string yrStartDt, int isOnline, string bookBeginDT)
        {
            bool isValidated = true;
            ConfigMast configMast = new ConfigMast();
            DataRow myAcmastRow = cFAcmastDS.Tables["AcMast"].Rows[0];
            Account myAccount = new Account();
            Common.Model.Account myAccountModel = new Common.Model.Account();
            myAccountModel = myAccount.getAcProperties(myAcmastRow["AcParentId"].ToString());

            SubAccount subAccount = new SubAccount();
            string strmsg = string.Empty;

            // isValidParty receives the row and entry mode and may fill strmsg, which becomes the
            // logged message.
            if (!subAccount.isValidParty(myAcmastRow["PartymastId"].ToString(), myAcmastRow, entry, ref strmsg))
            {
                isValidated = isValidated & BusinessHelper.logerror(string.Empty, strmsg, errorData);
            }

            BusinessHelper businessHelper = new BusinessHelper();
            if (!businessHelper.validateFutureDateMasterEntry(myAcmastRow["AcOpenDt"].ToString()))
            {
                isValidated = isValidated & BusinessHelper.logerror(string.Empty, "Future Date Application date is not allowed", errorData);
            }

            //Nominee Validation
            if (!validateNominee(myAcmastRow, cFAcmastDS.Tables["Nominee"], entry))
            {
                isValidated = isValidated & BusinessHelper.logerror(string.Empty, "Master Customer ID.No. And Nominee Customer ID.No. are same is not allowed Or Nominee Mandatory is enabled", errorData);
            }

            //surity and pledge
            LoanMast myLoanMast = new LoanMast();
            isValidated = isValidated & myLoanMast.validateSurity(myAcmastRow, cFAcmastDS.Tables["Surity"], errorData);
            isValidated = isValidated & myLoanMast.validatePledgeDP(cFAcmastDS, 0, null, entry, errorData, strLocId, yrStartDt, isOnline, bookBeginDT);
            isValidated = isValidated & myLoanMast.validatePledgeOthr(cFAcmastDS.Tables["PledgeOthr"]);



            return isValidated;
        }

        /// <summary>
        /// Changes the nominee table: rows with a null or empty Name are deleted, and
        /// DataTable.Select skips deleted rows by default, so they take no part in the later
        /// checks. It fails when a nominee carries the account holder's PartymastId. The
        /// mandatory-nominee check runs only for new accounts and only when that first test passed.
        /// </summary>
        private bool validateNominee(DataRow myAcmastRow, DataTable myNomineeTable, EntryEnum entry)
        {
            bool isValid = true;
            //removing null nominee row;
            DataRow[] myDrArr = myNomineeTable.Select("Name IS NULL OR Name = ''");
            if (myDrArr.Length > 0)
            {
                foreach (DataRow myDr in myDrArr)
                {
                    myDr.Delete();
                }
            }

            myDrArr = myNomineeTable.Select("PartymastId ='" + myAcmastRow["PartymastId"] + "'");
            if (myDrArr.Length > 0)
            {
                isValid = false;
            }

            //validate Nominee mandatory status
            if (isValid && entry == EntryEnum.ADDNEW)
            {
                ShareHelper shareHelper = new ShareHelper();
                isValid = shareHelper.validateNomineeMandatory(myAcmastRow["AcParentId"].ToString(), myNomineeTable);
            }

            return isValid;
        }

        public void fillByID(CFAcmastDS cFAcmastDS, string acmastID)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            cFAcmastDB.fillByID(cFAcmastDS, acmastID);
        }

        public DataSet getentityproperty(string acmastID)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getentityproperty(acmastID);
        }



        public DataSet getCFAccountListByCondi(string condistring)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getCFAccountListByCondi(condistring);
        }

        public string getCFMastId(string acmastID)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getCFMastId(acmastID);
        }

        /// <summary>
        /// A null date is passed through untouched; any other value is normalized by
        /// Utility.CleanDate before the bonus-credit query.
        /// </summary>
        public decimal getTotBounsCr(string acparentid, string acmastid, string date)
        {
            if (date != null)
            {
                date = Utility.CleanDate(date);
            }

            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getTotBounsCr(acparentid, acmastid, date);
        }

        /// <summary>
        /// Total credit to the account up to date, adjusted by its opening balance: opening credit
        /// is added and the opening amount subtracted. Example: credits 1200, OPCR 300 and OPAMT
        /// 100 give 1400. With no opening row, the total credit is returned as is.
        /// </summary>
        public decimal getTotFundCr(string acparentid, string acmastid, string date)
        {
            SubAccount subAccount = new SubAccount();
            decimal totFund = subAccount.getTotCr(acparentid, acmastid, date);
            SubAccountOpBal subAccountOpBal = new SubAccountOpBal();
            DataSet dataSet = subAccountOpBal.getAcopProperties(acmastid);
            if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
            {
                totFund = totFund + decimal.Parse(dataSet.Tables[0].Rows[0]["OPCR"].ToString()) - decimal.Parse(dataSet.Tables[0].Rows[0]["OPAMT"].ToString());
            }

            return totFund;
        }

        public DataSet getCFMastProperties(string acmastiD)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getCFMastProperties(acmastiD);
        }

        /// <summary>
        /// myMastRow must carry CfMastId, AcParentId and AcmastId; for chittype 1 it also needs
        /// InstAmt and Dt, with OPCR, OPAMT and OPDMD optional. Returns one six-column table that
        /// is empty when no instalment amount is due by demandDt and otherwise holds exactly one
        /// row. Chittype 1 appends rows built from the opening details to cfInstlList, which must
        /// then be non-null; other values replace the passed list with the master's schedule.
        /// </summary>
        public DataSet getChitInstallmentDemandStatus(DataRow myMastRow, string demandDt, int chittype, DataSet cfInstlList, string bNAcmastId)
        {
            string strCfMastID = myMastRow["CfMastId"].ToString();
            string strAcparentId = myMastRow["AcParentId"].ToString();
            string strAcmastId = myMastRow["AcmastId"].ToString();

            DataSet myDs = new DataSet();
            DataTable myDt = new DataTable();
            myDt.Columns.Add("TotDemand", typeof(decimal));
            myDt.Columns.Add("TotNoOfDue", typeof(int));
            myDt.Columns.Add("DueFromDt", typeof(DateTime));
            myDt.Columns.Add("InstlAmt", typeof(decimal));
            myDt.Columns.Add("TotCr", typeof(decimal));
            myDt.Columns.Add("TotBonus", typeof(decimal));

            myDs.Tables.Add(myDt);

            demandDt = Utility.CleanDate(demandDt);
            CFMast cFMast = new CFMast();

            //opening details 
            decimal openingBalCr = 0;
            decimal openingBalAmt = 0;
            decimal chitAmt = 0;
            decimal demand = 0;
            DateTime openingDate;
            int noOfInstl;
            switch (chittype)
            {
                case 1:
                    {
                    //opening details 
                    openingBalCr = myMastRow.IsNull("OPCR") ? 0 : decimal.Parse(myMastRow["OPCR"].ToString());
                    openingBalAmt = myMastRow.IsNull("OPAMT") ? 0 : decimal.Parse(myMastRow["OPAMT"].ToString());
                    chitAmt = decimal.Parse(myMastRow["InstAmt"].ToString());
                    demand = openingBalCr + (myMastRow.IsNull("OPDMD") ? 0 : decimal.Parse(myMastRow["OPDMD"].ToString()));
                    if (demand > 0)
                    {
                        openingDate = DateTime.Parse(myMastRow["Dt"].ToString());
                        noOfInstl = Utility.monthDifference(openingDate, DateTime.Parse(Settings.locationInfo.bookBeginDT));
                        // Spreads the opening demand over monthly rows of chitAmt starting at Dt,
                        // writing at most noOfInstl + 1 rows. Example with chitAmt 100, Dt in
                        // January and bookBeginDT in April, if noOfInstl allows three passes:
                        // demand 250 gives January 100, February 100 and March 50, the overshoot
                        // being cut from the last row; demand 350 gives 100, 100 and 150, because
                        // reaching bookBeginDT folds the remainder into the last row.
                        for (int i = 0; i <= noOfInstl; i++)
                        {
                            DataRow instlRow = cfInstlList.Tables[0].NewRow();
                            instlRow["Dt"] = Utility.CleanDate(openingDate);
                            instlRow["Amount"] = chitAmt;
                            cfInstlList.Tables[0].Rows.Add(instlRow);

                            demand = demand - chitAmt;
                            if (demand < 0)
                            {
                                instlRow.BeginEdit();
                                instlRow["Amount"] = chitAmt - Math.Abs(demand);
                                instlRow.EndEdit();
                                break;
                            }
                            //move to the next month
                            openingDate = openingDate.AddMonths(1);
                            if (openingDate >= DateTime.Parse(Settings.locationInfo.bookBeginDT))
                            {
                                //for setting opening balance for current period use case
                                if (demand > 0)
                                {
                                    instlRow.BeginEdit();
                                    instlRow["Amount"] = chitAmt + demand;
                                    instlRow.EndEdit();
                                }
                                break;
                            }
                        }
                    }
                    
                }
                    break;
                default:
                    cfInstlList = cFMast.getCFInstlList(strCfMastID, demandDt);
                    break;
            }// end of switch

            //calculate fund payable

            object amtSum = cfInstlList.Tables[0].Compute("Sum(Amount)", "Dt <='" + demandDt + "'");
            decimal totInstlAmt = amtSum == System.DBNull.Value ? 0 : decimal.Parse(amtSum.ToString());
            decimal totBonusCr = 0;
            // When nothing is due, the result table stays empty, and getCFStatusByCondi then
            // zeroes that status row.
            if (totInstlAmt != 0)
            {
                SubAccount subAccount = new SubAccount();
                // Credits up to demandDt plus opening credit minus opening amount; the opening
                // values are set only for chittype 1 and are 0 otherwise.
                decimal totCr = subAccount.getTotCr(strAcparentId, strAcmastId, demandDt)
                                + openingBalCr - openingBalAmt;

                //if the chit is for branch O/S Chit exclude bonus cr from totcr amount
                if (myMastRow["AcParentId"].ToString().Equals(bNAcmastId))
                {
                    totBonusCr = getTotBounsCr(bNAcmastId, myMastRow["AcmastId"].ToString(), demandDt);
                    totCr -= totBonusCr;
                }


                decimal balFund = 0;
                decimal noOfDueInstl = 0;
                DataRow dr = null;
                // Chittype 1 keeps InstAmt from the row; other types use the master's instalment
                // amount.
                switch (chittype)
                {
                    case 1:
                        //installment amount taken from the opening details
                        break;
                    default:
                        chitAmt = cFMast.getCFInStAmt(strCfMastID);
                        break;
                }

                // Example: totInstlAmt 1000, totCr 650 and chitAmt 100 give balFund 350 and
                // noOfDueInstl 3.5, stored as 3 because the int cast truncates. A chitAmt of 0
                // leaves the count at 0.
                if (totInstlAmt > totCr)
                {
                    balFund = totInstlAmt - totCr;
                    if (chitAmt != 0)
                    {
                        noOfDueInstl = balFund / chitAmt;
                    }

                    //find from date
                    DataRow[] drs = cfInstlList.Tables[0].Select("1=1", "Dt DEsc");
                    decimal toCalc = balFund;
                    string dueFromDt = null;
                    for (int i = 0; i < drs.Length; i++)
                    {
                        decimal instAmt = decimal.Parse(drs[i]["Amount"].ToString());
                        toCalc = toCalc - instAmt;
                        // what is left is set against the next older instalment (the oldest against itself)
                        if (toCalc < decimal.Parse(drs[Math.Min(i + 1, drs.Length - 1)]["Amount"].ToString()))
                        {
                            dueFromDt = drs[i]["Dt"].ToString();
                            break;
                        }
                    }

                    dr = myDt.NewRow();
                    dr["TotDemand"] = balFund;
                    dr["TotNoOfDue"] = (int)noOfDueInstl;
                    dr["InstlAmt"] = chitAmt;
                    if (dueFromDt != null)
                    {
                        dr["DueFromDt"] = DateTime.Parse(dueFromDt);
                    }

                    dr["TotCr"] = totCr;
                    dr["TotBonus"] = totBonusCr;
                    myDt.Rows.Add(dr);
                }
                else
                {
                    // Paid up or ahead: demand and due count are 0, and the credits are still
                    // reported.
                    dr = myDt.NewRow();
                    dr["TotDemand"] = 0;
                    dr["TotNoOfDue"] = 0;
                    dr["InstlAmt"] = chitAmt;
                    dr["DueFromDt"] = System.DBNull.Value;
                    dr["TotCr"] = totCr;
                    dr["TotBonus"] = totBonusCr;
                    myDt.Rows.Add(dr);
                }



            }

            return myDs;
        }

        /// <summary>
        /// Variant of the demand calculation that takes ids instead of a status row. It has no
        /// opening balances, no bonus exclusion and no TotBonus column, and for chittype 1 it
        /// returns the empty table at once.
        /// </summary>
        public DataSet getChitInstallmentDemandStatusOLD(string acParentId, string acmastID, string demandDt, string cfMastId, int chittype)
        {
            if (cfMastId == null)
            {
                //could be collection posting where cf type/cfmastid is not stored as part of processData; easier to fetch cfMastId from acmstID
                cfMastId = getCFMastId(acmastID);
            }

            DataSet myDs = new DataSet();
            DataTable myDt = new DataTable();
            myDt.Columns.Add("TotDemand", typeof(decimal));
            myDt.Columns.Add("TotNoOfDue", typeof(int));
            myDt.Columns.Add("DueFromDt", typeof(DateTime));
            myDt.Columns.Add("InstlAmt", typeof(decimal));
            myDt.Columns.Add("TotCr", typeof(decimal));
            myDs.Tables.Add(myDt);

            demandDt = Utility.CleanDate(demandDt);
            CFMast cFMast = new CFMast();
            DataSet cfInstlList = null;

            switch (chittype)
            {
                case 1:
                    //manual chit: no stored schedule, so no demand row
                    return myDs;
                default:
                    cfInstlList = cFMast.getCFInstlList(cfMastId, demandDt);
                    break;
            }

            object amtSum = cfInstlList.Tables[0].Compute("Sum(Amount)", "Dt <='" + demandDt + "'");
            decimal totInstlAmt = amtSum == System.DBNull.Value ? 0 : decimal.Parse(amtSum.ToString());
            if (totInstlAmt != 0)
            {
                SubAccount subAccount = new SubAccount();
                decimal totCr = subAccount.getTotCr(acParentId, acmastID, demandDt);
                decimal balFund = 0;
                decimal noOfDueInstl = 0;
                DataRow dr = null;

                decimal chitAmt = cFMast.getCFInStAmt(cfMastId);
                if (totInstlAmt > totCr)
                {
                    balFund = totInstlAmt - totCr;
                    if (chitAmt != 0)
                    {
                        noOfDueInstl = balFund / chitAmt;
                    }
                    //find from date
                    DataRow[] drs = cfInstlList.Tables[0].Select("1=1", "Dt DEsc");
                    decimal toCalc = balFund;
                    string dueFromDt = null;
                    foreach (DataRow myRow in drs)
                    {
                        decimal instAmt = decimal.Parse(myRow["Amount"].ToString());
                        toCalc = toCalc - instAmt;
                        // Compares the remainder with the current row's amount rather than the
                        // next older one; with equal amounts, such as 350 against instalments of
                        // 100, it picks the same third newest date.
                        if (toCalc < instAmt)
                        {
                            dueFromDt = myRow["Dt"].ToString();
                            break;
                        }
                    }

                    dr = myDt.NewRow();
                    dr["TotDemand"] = balFund;
                    dr["TotNoOfDue"] = (int)noOfDueInstl;
                    dr["InstlAmt"] = chitAmt;
                    if (dueFromDt != null)
                    {
                        dr["DueFromDt"] = DateTime.Parse(dueFromDt);
                    }

                    dr["TotCr"] = totCr;
                    myDt.Rows.Add(dr);
                }
                else
                {
                    dr = myDt.NewRow();
                    dr["TotDemand"] = 0;
                    dr["TotNoOfDue"] = 0;
                    dr["InstlAmt"] = chitAmt;
                    dr["DueFromDt"] = System.DBNull.Value;
                    dr["TotCr"] = totCr;
                    myDt.Rows.Add(dr);
                }
            }

            return myDs;
        }

        public DataSet getCFMastStatus(string acParentID, string acmastID, string cfMastID, string statusDate, string balCondiString, string yrStartDT)
        {
            // Without a condition, only accounts whose ledger balance is non-zero are returned.
            if (balCondiString == null)
            {
                //default condistion
                balCondiString = "LEDGBALANCE.BAL<>0";
            }

            // Each value has its quotes doubled by escapeQuote before it goes into the quoted
            // filter; a null or empty acmastID leaves the filter at master level.
            string filterCondiString = "CFViewAll.AcParentId ='" + escapeQuote(acParentID) + "' AND CFViewAll.CFMastId ='" + escapeQuote(cfMastID) + "'";
            if (acmastID != null && acmastID != string.Empty)
            {
                filterCondiString = filterCondiString + " AND CFViewAll.AcmastId ='" + escapeQuote(acmastID) + "'";
            }

            return getCFMastStatusByCondi(filterCondiString, balCondiString, statusDate, null, yrStartDT);
        }

        public DataSet getCFMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDT)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getCFMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, yrStartDT);
        }

        /// <summary>
        /// Runs the status query, adds the demand columns, and fills them in place for each row
        /// from getChitInstallmentDemandStatus before returning the same dataset. The #CM859
        /// setting is passed as chittype: 1 builds each demand from the member's own bidding dates
        /// plus opening details, and any other value uses the master's schedule.
        /// </summary>
        public DataSet getCFStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrstartDt)
        {
            DataSet myDs = getCFMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, yrstartDt);
            //append required columns to dataset
            myDs.Tables[0].Columns.Add("TotDemand", typeof(decimal));
            myDs.Tables[0].Columns.Add("TotNoOfDue", typeof(int));
            myDs.Tables[0].Columns.Add("DueFromDt", typeof(DateTime));
            myDs.Tables[0].Columns.Add("InstlAmt", typeof(decimal));
            myDs.Tables[0].Columns.Add("TotCr", typeof(decimal));
            myDs.Tables[0].Columns.Add("BNAcmastID", typeof(string));
            myDs.Tables[0].Columns.Add("BNAcSubID", typeof(string));
            myDs.Tables[0].Columns.Add("CHITBAL", typeof(decimal));
            myDs.Tables[0].Columns.Add("TotBonus", typeof(decimal));//Total bonous Transfercr amnt alone


            ConfigMast configMast = new ConfigMast();
            int isChitOnline = (int)configMast.getConfigNByID("#CM859");

            //shouldnt fetch inst details apriori becoz there will be many cfMaster registerted and  it affect performance 
            DataSet instlList = null;
            CFInstl myInstl = new CFInstl();
            DataSet perTaining;

            DataSet MasterProperties = null;
            object prevrowCfID = null;
            CFMast cfmast = new CFMast();
            foreach (DataRow perRow in myDs.Tables[0].Rows)
            {
                // Each member gets its own bidding-date list, each amount set to its Instamt.
                if (isChitOnline == 1)
                {
                    //chit installment will be fixed amont in online rather than decending
                    //will not have instlist; need to calculate from total demand, and its again a matter of calulation to get instlist and fetch total chit demand
                    instlList = myInstl.getBiddingDateList(perRow["CfMastId"].ToString(), statusDate);
                    foreach (DataRow dr in instlList.Tables[0].Rows)
                    {
                        dr["Amount"] = perRow["Instamt"];
                    }
                }

                // Master properties are reloaded only when CfMastId differs from the previous
                // row's, so rows ordered by CfMastId share one lookup; on the first row
                // MasterProperties is null, which short-circuits before prevrowCfID is read.
                if (MasterProperties == null || !prevrowCfID.Equals(perRow["CfMastId"]))
                {
                    //avoid repeat. future series woudl come.. but past few would be same
                    MasterProperties = cfmast.getentityproperty(perRow["CfMastId"].ToString());
                }

                if(MasterProperties != null)
                {
                    perRow["BNAcmastId"] = MasterProperties.Tables[0].Rows[0]["BNAcmastId"];
                    perRow["Bnacsubid"] = MasterProperties.Tables[0].Rows[0]["Bnacsubid"];
                }

                // BNAcmastId stays DBNull when no master properties were found, and its string
                // form is then empty.
                perTaining = getChitInstallmentDemandStatus(perRow, statusDate, isChitOnline, instlList, perRow["BNAcmastId"].ToString());

                if (perTaining == null || perTaining.Tables[0].Rows.Count == 0)
                {
                    // The demand columns were added just above, so DueFromDt stays DBNull on this
                    // path.
                    perRow["TotDemand"] = 0;
                    perRow["TotNoOfDue"] = 0;
                    perRow["InstlAmt"] = 0;
                    perRow["TotCr"] = 0;
                    perRow["TotBonus"] = 0;
                    perRow["CHITBAL"] = 0;
                    // no demand.... make it zero

                }
                else
                {
                    perRow["TotDemand"] = perTaining.Tables[0].Rows[0]["TotDemand"];
                    perRow["TotNoOfDue"] = perTaining.Tables[0].Rows[0]["TotNoOfDue"];
                    perRow["InstlAmt"] = perTaining.Tables[0].Rows[0]["InstlAmt"];
                    perRow["DueFromDt"] = perTaining.Tables[0].Rows[0]["DueFromDt"];
                    perRow["TotCr"] = perTaining.Tables[0].Rows[0]["TotCr"];
                    perRow["TotBonus"] = perTaining.Tables[0].Rows[0]["TotBonus"];
                    // bal must parse as a decimal. Example: bal 5000 and TotBonus 200 give CHITBAL
                    // 4800.
                    perRow["CHITBAL"] = decimal.Parse(perRow["bal"].ToString()) - decimal.Parse(perTaining.Tables[0].Rows[0]["TotBonus"].ToString());
                    //CHITBAL - Chit bal doesnt include the bonus cr
                }

                prevrowCfID = perRow["CfMastId"];
            }
            return myDs;
        }


        /// <summary>
        /// Lists active members (ActiveType 9) opened on or before date, with RcvbleAmt set to
        /// fundAmt minus total credit up to date; for example, fundAmt 10000 with credits of 7500
        /// gives 2500. acmastId is matched against AcParentId, and a null or "#ALL" locId skips the
        /// location filter.
        /// </summary>
        public DataSet getCFReceivableList(string acmastId, string cfmastid, string date, string locId)
        {
            string filterStr = "CFViewAll.AcParentId ='" + escapeQuote(acmastId) + "'";
            if (cfmastid != null && cfmastid != string.Empty)
            {
                filterStr = filterStr + " AND CFViewAll.CfMastId ='" + escapeQuote(cfmastid) + "'";
            }

            if (locId != null && locId != "#ALL")
            {
                filterStr = filterStr + " AND CFViewAll.LocId ='" + escapeQuote(locId) + "'";
            }

            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            DataSet ds = cFAcmastDB.getCFReceivablePayableMastStatusByCondi(filterStr);
            BusinessHelper.createColumn(ds, "RcvbleAmt", "DECIMAL");
            BusinessHelper.createColumn(ds, "TotCrAmt", "DECIMAL");

            //calculate fund amt for only active type
            DataRow[] drs = ds.Tables[0].Select("ActiveType = 9 AND Dt <='" + date + "'");
            if (drs.Length > 0)
            {
                decimal fundAmt = 0;
                decimal totCr = 0;
                decimal rcvbleAmt = 0;

                SubAccount subAccount = new SubAccount();

                foreach (DataRow dr in drs)
                {
                    fundAmt = decimal.Parse(dr["fundAmt"].ToString());
                    totCr = subAccount.getTotCr(dr["AcParentId"].ToString(), dr["Acmastid"].ToString(), date);
                    rcvbleAmt = fundAmt - totCr;
                    dr["RcvbleAmt"] = rcvbleAmt;
                    dr["TotCrAmt"] = totCr;
                }
            }

            //remove 0 receivable;
            drs = ds.Tables[0].Select("RcvbleAmt = 0");
            TableHelper.deleteRows(drs);

            ds.AcceptChanges();

            return ds;
        }

        /// <summary>
        /// Uses the same query but takes ActiveType 0 accounts, where the whole credit received so
        /// far is payable; rows with 0 payable are removed the same way.
        /// </summary>
        public System.Data.DataSet getCFPayableList(string acmastId, string cfmastid, string date, string locId)
        {
            string filterStr = "CFViewAll.AcParentId ='" + escapeQuote(acmastId) + "'";
            if (cfmastid != null && cfmastid != string.Empty)
            {
                filterStr = filterStr + " AND CFViewAll.CfMastId ='" + escapeQuote(cfmastid) + "'";
            }

            if (locId != null && locId != "#ALL")
            {
                filterStr = filterStr + " AND CFViewAll.LocId ='" + escapeQuote(locId) + "'";
            }

            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            DataSet ds = cFAcmastDB.getCFReceivablePayableMastStatusByCondi(filterStr);
            BusinessHelper.createColumn(ds, "PayableAmt", "DECIMAL");
            BusinessHelper.createColumn(ds, "TotCrAmt", "DECIMAL");

            DataRow[] drs = ds.Tables[0].Select("ActiveType = 0");
            if (drs.Length > 0)
            {
                SubAccount subAccount = new SubAccount();
                foreach (DataRow dr in drs)
                {
                    dr["TotCrAmt"] = subAccount.getTotCr(dr["AcParentId"].ToString(), dr["Acmastid"].ToString(), date);
                    dr["PayableAmt"] = dr["TotCrAmt"];
                }
            }

            //remove 0 payable;
            drs = ds.Tables[0].Select("PayableAmt = 0");
            TableHelper.deleteRows(drs);

            ds.AcceptChanges();

            return ds;
        }

        public DataSet getCFMastListForBonuseTr(string filterCondiString)
        {
            CFAcmastDB cFAcmastDB = new CFAcmastDB();
            return cFAcmastDB.getCFMastListForBonuseTr(filterCondiString);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted filter literal, for example
        /// a'b becomes a''b; null stays null.
        /// </summary>
        private static string escapeQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
