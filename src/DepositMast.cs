/*
 * Business rules for deposit accounts. They fill and check a DepositMastDS dataset, whose Acmast,
 * Deposit, AcExtra, IntTran, AcIntDet, Nominee, AcMem and DpIntShdl tables hold one account's
 * rows, and they create new deposit accounts from existing rows for renewal and for the CD, MFD
 * and term paths. setData and validate override DepositBase members and call the base version
 * first, then add deposit-specific rows and checks. Each create method follows the same order:
 * SetPrimaryId and CreateBlank on a fresh dataset, copy fields, build an FD or CC schedule where
 * needed, then call the inherited insert. Settings come from ConfigMast lookups by #CM code,
 * mostly per account head. The remaining public methods only create a DepositMastDB and return its
 * result.
 */
using System;
using System.Data;
using BusinessRules;
using Deposit.DS;
using Loan;
using Common;
using SmUtils;
using Deposit.Model;
using Deposit.DAL;



namespace Deposit
{
    /// <summary>
    /// Has no fields of its own. Each method works only on the dataset, rows or IDs passed in and
    /// on helper objects it creates, so one instance can be reused, as changeDepositCollector does.
    /// </summary>
    public class DepositMast : DepositBase
    {

        /// <summary>
        /// Derives the extra rows saved with a deposit. Base values come first, then the two
        /// IntTran rate rows, then the AcIntDet discretion row, then pledge-salary data. Later
        /// steps read row 0 of Acmast and Deposit, so those rows must exist and hold IntFromDt,
        /// IntRate, PIntRate and the discretion fields before this runs.
        /// </summary>
        protected override void setData(DepositMastDS depositMastDS, EntryEnum entry, string strLocId)
        {
            // The base call must stay first, as its own note says; the steps after it rely on the
            // pre-base values it sets.
            base.setData(depositMastDS, entry, strLocId);//must be first, o send depositMastDS to it... for setting pre base values
            setDataToDeposit();
            setDataToIntTran(depositMastDS, entry, strLocId);
            setDataToAcIntDet(depositMastDS, entry);
            // LoanMast writes its pledge-salary data into the same dataset, after the interest
            // rows here are in place.
            LoanMast ljLoanMast = new LoanMast();
            ljLoanMast.setDataToPledgeSalary(depositMastDS);
        }

        private void setDataToDeposit()
        {
        }

        /// <summary>
        /// Makes sure IntTran has one row for #INT-NORMAL and one for #INT-PENAL and refreshes both
        /// from the deposit. If a matching row exists, the first match is reused; otherwise a new
        /// row is added. Both rows take the account head, location, PhId and IntFromDt as WefDt.
        /// The normal row takes IntRate and the penal row takes PIntRate.
        /// </summary>
        private void setDataToIntTran(DepositMastDS depositMastDS, EntryEnum entry, string strLocID)
        {
            // For an Operative entry the existing IntTran rows go through TableHelper.deleteRows
            // before the lookups below, so that the rows are rebuilt from the current deposit
            // values.
            if (entry == EntryEnum.Operative)
            {
                TableHelper.deleteRows(depositMastDS.Tables["IntTran"]);
            }
            System.Data.DataRow rowIntTranNormal;
            System.Data.DataRow rowAcmast = depositMastDS.Tables["Acmast"].Rows[0];
            System.Data.DataRow rowDeposit = depositMastDS.Tables["Deposit"].Rows[0];
            // Select uses a filter expression; the quoted literal matches ElementID exactly, and
            // any match after the first is left as it is.
            System.Data.DataRow[] rowIntTran = depositMastDS.Tables["IntTran"].Select("ElementID = '#INT-NORMAL'");
            
            if (rowIntTran.Length > 0)
            {
                rowIntTranNormal = rowIntTran[0];
            }
            else
            {                
                rowIntTranNormal = depositMastDS.Tables["IntTran"].NewRow();
                depositMastDS.Tables["IntTran"].Rows.Add(rowIntTranNormal);
            }
            rowIntTranNormal.BeginEdit();
            // Only the normal row is given an IntTranId here, and it gets a new one even when an
            // existing row is reused; the penal row's IntTranId is not touched by this method.
            rowIntTranNormal["IntTranId"] = BusinessHelper.NewPrimaryID("IntTran");            
            rowIntTranNormal["AcParentId"] = rowAcmast["AcParentId"];
            rowIntTranNormal["WefDt"] = rowDeposit["IntFromDt"];
            rowIntTranNormal["ElementID"] = "#INT-NORMAL";
            rowIntTranNormal["IntRate"] = rowDeposit["IntRate"];
            rowIntTranNormal["LocId"] = rowAcmast["LocId"];
            rowIntTranNormal["PhId"] = rowAcmast["PhId"];
            rowIntTranNormal.EndEdit();
            System.Data.DataRow rowIntTranPenal;
            rowIntTran = depositMastDS.Tables["IntTran"].Select("ElementID = '#INT-PENAL'");
            if (rowIntTran.Length > 0)
            {

                rowIntTranPenal = rowIntTran[0];
            }
            else
            {
                rowIntTranPenal = depositMastDS.Tables["IntTran"].NewRow();
                depositMastDS.Tables["IntTran"].Rows.Add(rowIntTranPenal);
            }            
            rowIntTranPenal.BeginEdit();
            rowIntTranPenal["AcParentId"] = rowAcmast["AcParentId"];
            rowIntTranPenal["WefDt"] = rowDeposit["IntFromDt"];
            rowIntTranPenal["ElementID"] = "#INT-PENAL";
            rowIntTranPenal["IntRate"] = rowDeposit["PIntRate"];
            rowIntTranPenal["LocId"] = rowAcmast["LocId"];
            rowIntTranPenal["PhId"] = rowAcmast["PhId"];
            rowIntTranPenal.EndEdit();
        }

        /// <summary>
        /// Writes the discretionary-interest detail into AcIntDet row 0 under slab item
        /// #DPDISCREATION, copying the rate, the reason and the deposit date. The row must already
        /// exist, because Rows[0] throws on an empty table.
        /// </summary>
        private void setDataToAcIntDet(DepositMastDS depositMastDS, EntryEnum entry)
        {
            System.Data.DataRow rowDeposit = depositMastDS.Tables["Deposit"].Rows[0];
            System.Data.DataRow rowAcIntDet = depositMastDS.Tables["AcIntDet"].Rows[0];
            rowAcIntDet["IntSlabItemId"] = "#DPDISCREATION";
            rowAcIntDet["IntRate"] = rowDeposit["DiscriIntRate"];
            rowAcIntDet["Remark"] = rowDeposit["DiscrReason"];
            rowAcIntDet["Dt"] = rowDeposit["Dt"];
        }

        /// <summary>
        /// Runs every check and combines the results with &amp;=, so a failed check does not stop
        /// the later ones and all their messages collect in errorData. The result is true only when
        /// the base validation and every check here pass.
        /// </summary>
        protected override bool validate(DepositMastDS depositMastDS, ErrorData errorData, EntryEnum entry, string strLocID, string aisCustomerID, int isOnline)
        {
            bool ljValid = true;
            ljValid &= base.validate(depositMastDS, errorData, entry, strLocID,aisCustomerID,isOnline);
            
            ConfigMast ljConfigMast = new ConfigMast();
            // #CM403 is read for the account's head and cast to int. A value of 0 makes an
            // introducer on the holder's party record mandatory; any other value skips this rule.
            int lnAttachIntroducerToParty = (int)ljConfigMast.getAcConfigNByAcMastID("#CM403", depositMastDS.Tables["Acmast"].Rows[0]["AcParentId"].ToString());
            if (lnAttachIntroducerToParty == 0)
            {
                Party ljParty = new Party();
                System.String lsPartyIntoducer = ljParty.getPartyIntroducerID(depositMastDS.Tables["Acmast"].Rows[0]["PartymastId"].ToString());
                // Blank means null or an empty string; an ID made only of spaces passes this test.
                if (lsPartyIntoducer == null || lsPartyIntoducer == string.Empty || lsPartyIntoducer == "")
                {
                    // The message is recorded in errorData, and logerror's return value is folded
                    // into ljValid.
                    ljValid &= BusinessHelper.logerror(string.Empty, "Blank Introducer is not allowed Assign Introducer id in this deposit holder customer Master Then re select the customerid in this form", errorData);
                }
            }

            // validateIntTran also removes IntTran rows that have no parent, so validate can
            // change the dataset as well as judge it.
            ljValid &= this.validateDeposit(depositMastDS.Tables["Deposit"], errorData, entry);
            ljValid &= this.validateIntTran(depositMastDS.Tables["IntTran"], errorData, entry);
            ljValid &= this.validateSlabInterest(depositMastDS, errorData, entry, strLocID, aisCustomerID);
            return ljValid;
        }

        /// <summary>
        /// Checks the opening date Dt of Deposit row 0 with BusinessHelper's future-date and
        /// back-date rules; the back-date rule also takes the entry kind. Both checks always run,
        /// so one date can log two messages.
        /// </summary>
        private bool validateDeposit(System.Data.DataTable myDepositTable, ErrorData errorData, EntryEnum entry)
        {
            bool ljValid = true;            
            System.Data.DataRow row = myDepositTable.Rows[0];

            BusinessHelper ljBusinessHelper = new BusinessHelper();

            if (ljBusinessHelper.validateFutureDateMasterEntry(row["Dt"].ToString()) == false)
            {
                ljValid &= BusinessHelper.logerror(string.Empty, "A/c Opening date is Future Date, is not allowed", errorData);
            }

            if (ljBusinessHelper.validateBackDateMasterEntry(row["Dt"].ToString(), entry) == false)
            {
                ljValid &= BusinessHelper.logerror(string.Empty, "A/c Opening date is Back Date, is not allowed", errorData);
            }
            return ljValid;

        }

        /// <summary>
        /// Marks for deletion each IntTran row whose AcParentId is null or empty. Its result stays
        /// true whatever it finds, so it never fails validation on its own.
        /// </summary>
        private bool validateIntTran(System.Data.DataTable myIntTranTable, ErrorData errorData, EntryEnum entry)
        {
            bool ljValid = true;
            // Select returns an array, not the live row collection, so calling Delete inside the
            // loop does not disturb the iteration.
            System.Data.DataRow[] rowsNoParent = myIntTranTable.Select("AcParentId IS NULL OR AcParentId = ''");
            if (rowsNoParent.Length > 0)
            {
                foreach (System.Data.DataRow row in rowsNoParent)
                {
                    row.Delete();
                }
                ljValid &= true;
            }
            return ljValid;
        }

        /// <summary>
        /// When #CM277 (slab interest on deposit, per getDepositAct's note) is 1 for the head and
        /// the deposit has a MatDt, it recomputes the slab rate from IntFromDt to MatDt and the
        /// holder's categories. It logs an error if the entered SlabIntRate differs from that rate.
        /// With no maturity date, or with the setting off, it returns true without checking.
        /// </summary>
        private bool validateSlabInterest(DepositMastDS depositMastDS, ErrorData errorData, EntryEnum entry, string strLocID, string aisCustomerID)
        {

            bool ljValid = true;
            System.Data.DataRow rowAcmast = depositMastDS.Tables["Acmast"].Rows[0];
            // DataRow and table lookups by name ignore case when no two names differ only by case,
            // so "AcparentID" here and "DepoSit" below resolve to the usual column and table.
            string lsAcParentId = rowAcmast["AcparentID"].ToString();

            ConfigMast ljConfig = new ConfigMast();
            int lnIsSlabIntOnDeposit = (int)ljConfig.getAcConfigNByAcMastID("#CM277", lsAcParentId);
            if (lnIsSlabIntOnDeposit == 1)
            {
                System.Data.DataRow rowDeposit = depositMastDS.Tables["DepoSit"].Rows[0];

                if (rowDeposit.IsNull("MatDt")==false)
                {

                    System.Data.DataRow rowExtra = depositMastDS.Tables["AcExtra"].Rows[0];
                    // A category counts only when its stored value reads exactly "1"; null, "0" or
                    // any other text counts as false.
                    bool ljSrCitizen = (rowExtra["SrCitiZen"].ToString() == "1" ? true : false);
                    bool ljIsStaff = (rowExtra["Staff"].ToString() == "1" ? true : false);
                    bool ljBonusApplicable = (rowDeposit["BonusAplcbl"].ToString() == "1" ? true : false);
                    bool ljIsDirector = (rowExtra["Director"].ToString() == "1" ? true : false);
                    bool ljIsWidow = (rowExtra["IsWidow"].ToString() == "1" ? true : false);
                    bool ljIsHandiCap = (rowExtra["IsHandiCap"].ToString() == "1" ? true : false);
                    bool ljIsExService = (rowExtra["IsExService"].ToString() == "1" ? true : false);
                    bool ljIsInstitute = (rowExtra["isInstitute"].ToString() == "1" ? true : false);
                    string lsdtFrom = Utility.CleanDate(rowDeposit["IntFromDt"].ToString());
                    string lsdtTo = Utility.CleanDate(rowDeposit["MatDt"].ToString());
                    // A null or non-numeric SlabIntRate makes decimal.Parse throw a
                    // FormatException instead of logging a validation message.
                    decimal lndplytSlabInterest = decimal.Parse(rowDeposit["SlabIntRate"].ToString());
                    Party ljParty = new Party();
                    string lsPartySex = ljParty.getPartySex(rowAcmast["PartyMastId"].ToString());
                    // The woman flag comes from the party record's sex code, not from AcExtra, and
                    // only "F" sets it.
                    bool ljIsWoman = (lsPartySex == "F" ? true : false);

                    decimal lndecSlabIntRate = getSlabInterest(lsAcParentId, strLocID, lsdtFrom, lsdtTo,
                                                       ljSrCitizen, ljIsStaff, ljIsDirector, ljIsWoman,
                                                       ljIsWidow, ljIsHandiCap, ljIsExService, ljBonusApplicable, ljIsInstitute);
                    // For customer IDs 38 and 69, #CM757 is looked up by location and IntFromDt.
                    // It is added to the computed rate when bonus is not applicable, IntPayType is
                    // 2 and Prdy is at least 3. Example: a slab of 7.25 plus 0.50 gives 8.25,
                    // which the entered rate must then equal. int.Parse throws if IntPayType or
                    // Prdy is null.
                    if (aisCustomerID == "38" || aisCustomerID == "69")
                    {
                        decimal lndecSpecialInterest = (decimal)ljConfig.getConfigNByID("#CM757", null, strLocID, rowDeposit["IntFromDt"].ToString());
                        if (ljBonusApplicable == false && int.Parse(rowDeposit["IntPayType"].ToString()) == 2 && int.Parse(rowDeposit["Prdy"].ToString()) >= 3)
                        {
                            lndecSlabIntRate = lndecSlabIntRate + lndecSpecialInterest;
                        }
                    }
                    // The comparison is between decimals, so 7.5 and 7.50 are equal, but 7.25
                    // against 7.249 is reported.
                    if (lndplytSlabInterest != lndecSlabIntRate)
                    {
                        ljValid &= BusinessHelper.logerror(string.Empty, "Actual Slab Interest and Entered Slab Interest is not equal,Verify", errorData);
                    }

                }

            }
            return ljValid;
        }

        /// <summary>
        /// The condition string is passed to DepositMastDB unchanged; the caller builds and escapes
        /// it.
        /// </summary>
        public DataSet getDepositListByCondi(string condistring)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDepositListByCondi(condistring);

        }

        public DataSet getPlaceByAcMastId(string acMastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getPlaceByAcMastId(acMastID);

        }

        /// <summary>
        /// Builds the settings model that drives deposit entry for one account head. The act ID and
        /// pay-salary demand ID come from Account, and each other field takes its #CM config value.
        /// Most values are cast to int, so any fraction is dropped; the default rates (#CM371,
        /// #CM333, #CM524) and the #TD instalment amount are kept as decimals.
        /// </summary>
        public DepositAct getDepositAct(string paraAcMastID)
        {

            // The config lookups use the upper-cased ID, while getAcProperties receives the ID
            // exactly as passed.
            string lsAcMastID = paraAcMastID.ToUpper();
            Deposit.Model.DepositAct ljDepositAct = new Deposit.Model.DepositAct();
            Account ljAccount = new Account();
            Common.Model.Account ljCommonAccount = ljAccount.getAcProperties(paraAcMastID);
            ljDepositAct.dpAcActID = ljCommonAccount.acactid;
            ljDepositAct.paySalDmdMastID = ljCommonAccount.paySalDmdMastID;


            BusinessRules.ConfigMast ljConfigMast = new BusinessRules.ConfigMast();
            ljDepositAct.dpAmt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM173", lsAcMastID);//#CM173-- Basic DpAmt
            ljDepositAct.instAmt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM174", lsAcMastID);//#CM174-- Basic InstAmt
            ljDepositAct.instPeriod = (int)ljConfigMast.getAcConfigNByAcMastID("#CM446", lsAcMastID);//#CM446-- Basic InstPeriod
            ljDepositAct.instPeriodType = (int)ljConfigMast.getAcConfigNByAcMastID("#CM448", lsAcMastID);//#CM448-- Basic InstPeriodType
            ljDepositAct.intFromDt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM175", lsAcMastID);//#CM175-- Basic intFromDt
            ljDepositAct.intRate = (int)ljConfigMast.getAcConfigNByAcMastID("#CM176", lsAcMastID);//#CM176-- Basic intRate
            ljDepositAct.intrateper = (int)ljConfigMast.getAcConfigNByAcMastID("#CM177", lsAcMastID);//#CM177-- Basic intrateper
            ljDepositAct.intShedule = (int)ljConfigMast.getAcConfigNByAcMastID("#CM178", lsAcMastID);//#CM178-- Basic intShedule
            ljDepositAct.isCqFacilty = (int)ljConfigMast.getAcConfigNByAcMastID("#CM179", lsAcMastID);//#CM179-- Basic isCqFacilty
            ljDepositAct.matAmt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM180", lsAcMastID);//#CM180-- Basic matAmt
            ljDepositAct.matDt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM181", lsAcMastID);//#CM181-- Basic matDt
            ljDepositAct.opActualInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM182", lsAcMastID);//#CM182-- Opening actualInt
            ljDepositAct.opInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM183", lsAcMastID);//#CM183-- Opening Int
            ljDepositAct.opIntDiff = (int)ljConfigMast.getAcConfigNByAcMastID("#CM184", lsAcMastID);//#CM184-- Opening IntDiff
            ljDepositAct.opIntDt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM185", lsAcMastID);//#CM185-- Opening IntDt
            ljDepositAct.opPaidInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM186", lsAcMastID);//#CM186-- Opening paidInt
            ljDepositAct.opProduct = (int)ljConfigMast.getAcConfigNByAcMastID("#CM187", lsAcMastID);//#CM187-- Opening product
            ljDepositAct.opPenalInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM456", lsAcMastID);//#CM456-- Opening PenalInt
            ljDepositAct.opDmd = (int)ljConfigMast.getAcConfigNByAcMastID("#CM470", lsAcMastID);//#CM470-- Dues

            ljDepositAct.pintRate = (int)ljConfigMast.getAcConfigNByAcMastID("#CM188", lsAcMastID);//#CM188-- Basic PintRate
            ljDepositAct.pintRateper = (int)ljConfigMast.getAcConfigNByAcMastID("#CM189", lsAcMastID);//#CM189-- Basic pintRateper

            ljDepositAct.collector = (int)ljConfigMast.getAcConfigNByAcMastID("#CM190", lsAcMastID);//#CM190-- Basic collector

            ljDepositAct.isPermntDp = (int)ljConfigMast.getAcConfigNByAcMastID("#CM191", lsAcMastID);//#CM191--Is Permnt Dp
            ljDepositAct.intToPr = (int)ljConfigMast.getAcConfigNByAcMastID("#CM193", lsAcMastID);//#CM193--int2 Principal
            ljDepositAct.isRnwMultiAc = (int)ljConfigMast.getAcConfigNByAcMastID("#CM742", lsAcMastID);//#CM742--Renew same Ac for multiple time's


            ljDepositAct.isRiskcode = (int)ljConfigMast.getAcConfigNByAcMastID("#CM791", lsAcMastID);//#CM791--riskcode Enable


            ljDepositAct.allowZeroIntRate = (int)ljConfigMast.getAcConfigNByAcMastID("#CM842", lsAcMastID);//#CM842-- Allow 0(zero) Interest Rate 

            // For #FD heads, #CM523 is read with getConfigNByID, which is not keyed to this head.
            // The default bonus rate #CM524 is loaded only when #CM523 is 1. When #CM705 is 1,
            // intRate is forced to 0, replacing the #CM176 value read above.
            if (ljDepositAct.dpAcActID == "#FD")
            {
                BusinessRules.ConfigMast ljGlobalConfigMast = new BusinessRules.ConfigMast();
                ljDepositAct.intPayType = (int)ljGlobalConfigMast.getConfigNByID("#CM523");

                if (ljDepositAct.intPayType == 1)//CM523  this for Payment option in FDr for general setting
                {
                    ljDepositAct.defoRateOfBonusInterest = (decimal)ljConfigMast.getAcConfigNByAcMastID("#CM524", lsAcMastID);//#CM524-- Default Rate Of Bonus Intt
                }
                ljDepositAct.isIntCalcForDepositPeriod = (int)ljConfigMast.getAcConfigNByAcMastID("#CM705", lsAcMastID);//#CM705--is int cal for user entered deposit period


                if (ljDepositAct.isIntCalcForDepositPeriod == 1)
                {
                    ljDepositAct.intRate = 0;
                }
            }
            // isIntTr has no setting of its own; it mirrors intToPr from #CM193.
            ljDepositAct.isIntTr = ljDepositAct.intToPr;
            ljDepositAct.isSlabInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM277", lsAcMastID);//#CM277--Is Slab Int on Deposit
            ljDepositAct.isDiscreInt = (int)ljConfigMast.getAcConfigNByAcMastID("#CM278", lsAcMastID);//#CM278--Is Discretion Int on Deposit
            ljDepositAct.isCalcPint = (int)ljConfigMast.getAcConfigNByAcMastID("#CM330", lsAcMastID);//#CM330--Is PInt on Deposit
            ljDepositAct.defoRateOfInterest = (decimal)ljConfigMast.getAcConfigNByAcMastID("#CM371", lsAcMastID);
            ljDepositAct.defoRateOfPenalInterest = (decimal)ljConfigMast.getAcConfigNByAcMastID("#CM333", lsAcMastID);
            ljDepositAct.isPledgeSalary = (int)ljConfigMast.getAcConfigNByAcMastID("#CM451", lsAcMastID);
            ljDepositAct.defoInstPrd = (int)ljConfigMast.getAcConfigNByAcMastID("#CM194", lsAcMastID);
            ljDepositAct.defoInstPrdType = (int)ljConfigMast.getAcConfigNByAcMastID("#CM195", lsAcMastID);
            ljDepositAct.intSheduleConfig.sheduleIntCalcPrdType = (int)ljConfigMast.getAcConfigNByAcMastID("#CM196", lsAcMastID);
            ljDepositAct.intSheduleConfig.sheduleIntRoundOff = (int)ljConfigMast.getAcConfigNByAcMastID("#CM197", lsAcMastID);
            ljDepositAct.intSheduleConfig.sheduleIntType = (int)ljConfigMast.getAcConfigNByAcMastID("#CM198", lsAcMastID);
            ljDepositAct.intSheduleConfig.isEnableIntType = (int)ljConfigMast.getAcConfigNByAcMastID("#CM567", lsAcMastID);

            // Discretion amount entry is enabled only for #FD heads, from #CM688 read without the
            // head ID; every other act gets 0.
            if (ljCommonAccount.acactid == "#FD")
            {
                ljDepositAct.intSheduleConfig.isEnableDiscretionAmount = (int)ljConfigMast.getConfigNByID("#CM688");
            }
            else
            {
                ljDepositAct.intSheduleConfig.isEnableDiscretionAmount = 0;
            }
            // defoInstAmt is set only for #TD heads; other acts keep whatever value the model
            // starts with.
            if (ljCommonAccount.acactid == "#TD")
            {
                ljDepositAct.defoInstAmt = (decimal)ljConfigMast.getConfigNByID("#CM504");
            }
            ljDepositAct.defoDpPeriodY = (int)ljConfigMast.getAcConfigNByAcMastID("#CM564", lsAcMastID);
            ljDepositAct.defoDpPeriodM = (int)ljConfigMast.getAcConfigNByAcMastID("#CM565", lsAcMastID);
            ljDepositAct.defoDpPeriodD = (int)ljConfigMast.getAcConfigNByAcMastID("#CM566", lsAcMastID);
            ljDepositAct.defoSInstru = (int)ljConfigMast.getAcConfigNByAcMastID("#CM782", lsAcMastID);

            return ljDepositAct;
        }

        /// <summary>
        /// The condition, date condition and order strings all pass through to DepositMastDB
        /// unchanged.
        /// </summary>
        public DataSet getDpInstallmentQuery(string condiString, string dtCondiString, string orderString)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpInstallmentQuery(condiString, dtCondiString, orderString);

        }

        /// <summary>
        /// The three overloads differ only in which of connection and transaction they pass; the
        /// one not given is sent as null, and this form sends both as null.
        /// </summary>
        public int getAcFreezeType(string acmastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getAcFreezeType(acmastID, null, null);
        }

        public int getAcFreezeType(string acmastID, System.Data.IDbConnection connection)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getAcFreezeType(acmastID, connection, null);
        }

        public int getAcFreezeType(string acmastID, System.Data.IDbTransaction tran)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getAcFreezeType(acmastID, null, tran);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal in the condition
        /// strings built below; for example, O'Neil becomes O''Neil. A null input stays null, and
        /// concatenating it adds nothing to the string.
        /// </summary>
        private static string escapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Moves every deposit under one account head and location from the old collector account
        /// and sub-account to the new one. Matching deposits are listed in Pfix, Vcno, Sfix order,
        /// and each is loaded into one reused dataset, given the new CollectorAcId and
        /// CollectorSubId, and saved through update. The loop stops at the first failed update and
        /// returns false; accounts already saved are not reverted here. With no matching deposits
        /// it returns true.
        /// </summary>
        public bool changeDepositCollector(string dpAcHeadID, string oldAgentAcmastId, string oldAgentAcSubId, string newAgentAcmastId, string newAgentAcSubId, string locID, ErrorData errorData, string strLocID, string aisCustomerID, string yrStartDt, int isOnline)
        {
            bool ljValid = true;
            // locID filters the deposits to move, while strLocID is only passed on to update; each
            // value is quote-escaped before it goes into the condition.
            string lsCondiString =
                "DEPOSITVIEWALL.ACPARENTID ='" + escapeSqlValue(dpAcHeadID) + "'";
            lsCondiString +=
                " AND DEPOSITVIEWALL.LOCID = '" + escapeSqlValue(locID) + "'";
            lsCondiString +=
                " AND DEPOSITVIEWALL.COLLECTORACID ='" + escapeSqlValue(oldAgentAcmastId) + "'";
            lsCondiString +=
                " AND DEPOSITVIEWALL.COLLECTORSUBID ='" + escapeSqlValue(oldAgentAcSubId) + "'";


            DepositMastDB ljDepositMastDB = new DepositMastDB();
            DataSet ljDataSet = ljDepositMastDB.getDepositMasterList(lsCondiString,
                                                 "DEPOSITVIEWALL.Pfix,DEPOSITVIEWALL.Vcno,DEPOSITVIEWALL.Sfix"
                                                 );
            DepositMast ljDepositMast = new DepositMast();
            DepositMastDS ljDepositMastDS = new DepositMastDS();
            foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
            {
                // Clearing the dataset and resetting its primary IDs for each account keeps rows
                // from the previous account out of the next save.
                ljDepositMastDS.Clear();
                BusinessHelper.SetPrimaryId(ljDepositMastDS);
                ljDepositMast.fillByID(ljDepositMastDS, row["AcmastId"].ToString());
                ljDepositMast.fillExtraTablesByID(ljDepositMastDS, row["AcmastId"].ToString());
                // Only the two collector fields change; every other loaded value is saved back as
                // it was read.
                ljDepositMastDS.Tables["AcExtra"].Rows[0]["CollectorAcId"] = newAgentAcmastId;
                ljDepositMastDS.Tables["AcExtra"].Rows[0]["CollectorSubId"] = newAgentAcSubId;
                // errorData is cleared before each update, so after the loop it holds only the
                // messages of the last account processed, which is the failing one if the loop
                // broke.
                errorData.Clear();
                ljValid = ljDepositMast.update(ljDepositMastDS, errorData, strLocID, aisCustomerID, yrStartDt, isOnline);
                if (!ljValid) break;
            }
            return ljValid;
        }

        public DataSet getNoAndNameListByVoMastID(string paraVoMastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getNoAndNameListByVoMastID(paraVoMastID);
        }

        public DataSet getDepositAutoRenewTranList(string filterCondiString)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDepositAutoRenewTranList(filterCondiString);
        }

        public DataSet getDepositAutoTrMaturedAcTranList(string filterCondiString)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDepositAutoTrMaturedAcTranList(filterCondiString);
        }

        /// <summary>
        /// Like getAcFreezeType, these overloads pass a connection, a transaction or neither, and
        /// send null for the one not given.
        /// </summary>
        public DataSet getDpRenewaledNewAcList(string acmastID, System.Data.IDbConnection connection)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpRenewaledNewAcList(acmastID, connection, null);
        }

        public DataSet getDpRenewaledNewAcList(string acmastID, System.Data.IDbTransaction tran)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpRenewaledNewAcList(acmastID, null, tran);
        }

        public DataSet getDpRenewaledNewAcList(string acmastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpRenewaledNewAcList(acmastID, null, null);
        }

        public bool isStandingInstruFOUND(string acMastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.isStandingInstruFOUND(acMastID);
        }
        /// <summary>
        /// Rebuilds the schedule of every open deposit (IsClosed = 0) under one account head. For
        /// each account it fills a DpSheduleProperty from the row, and the FD, RD or CC class
        /// generates dated amounts into a scratch table. Those rows are copied with serial numbers
        /// into a dpIntShdl table, and DepositMastDB replaces the stored schedule for that account.
        /// An account of any other act leaves the scratch table empty, so the replace call gets no
        /// rows.
        /// </summary>
        public void clearAndReFillIntOrInstlShedule(string acParentId,string aisCustomerID)
        {
            Deposit.DS.Schema ljSchema = new Deposit.DS.Schema();
            System.Data.DataSet lodsDpIntShdlDataSet = new System.Data.DataSet();
            lodsDpIntShdlDataSet.Tables.Add(ljSchema.dpIntShdl());
            DataSet lodsDataSet = getDepositMastAllDetail("DepositViewAll.AcParentId ='" + escapeSqlValue(acParentId) + "' AND DepositViewAll.IsClosed =0");
            DpSheduleProperty ljDpShdlProperty;
            FDBaseBl lFdBaseBl = new FDBaseBl();
            CCBaseBl lCCBaseBl = new CCBaseBl();
            // Scratch table that the FD, RD and CC classes fill with DpIntShdlId, Dt and Amount.
            // It is cleared for each account and then copied row by row into the schema table.
            System.Data.DataTable ljDt = new System.Data.DataTable();
            ljDt.Columns.Add("DpIntShdlId");
            ljDt.Columns.Add("Dt",typeof(DateTime));
            ljDt.Columns.Add("Amount", typeof(decimal));
            System.Data.DataRow ljDataRow;
            int lnSlno;
            string lsEdt;
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            ConfigMast ljConfigMast ;
            decimal lndecRounoff;
            RDBaseBl lRDBaseBl; 
            foreach (System.Data.DataRow ljrow in lodsDataSet.Tables[0].Rows)
            {
                ljDt.Clear();
                lnSlno = 0;
                lodsDpIntShdlDataSet.Clear();
                // One entry timestamp is taken per account and used both as EDT on its schedule
                // rows and in the replace call.
                lsEdt = Utility.CleanDateTime(BusinessHelper.getEntryDt().ToString());                
                ljDpShdlProperty = new DpSheduleProperty();
                ljDpShdlProperty.dpAmt = decimal.Parse(ljrow["DPAMT"].ToString());
                ljDpShdlProperty.intRate = decimal.Parse(ljrow["INTRATE"].ToString());
                // The interval period and type decide the schedule spacing and, unless #CM771 is
                // 1, also the start date below.
                ljDpShdlProperty.intwlPrd = int.Parse(ljrow["intwlPrd"].ToString());
                ljDpShdlProperty.intwlPrdtype = int.Parse(ljrow["intwlPrdtype"].ToString());

                ljDpShdlProperty.intFromDt = DateTime.Parse(ljrow["INTFROMDT"].ToString());

                ljConfigMast = new ConfigMast();
                // #CM771 = 1 starts the schedule at the next calendar quarter after IntFromDt.
                // Otherwise it starts one interval after it; RD instalments start at IntFromDt.
                if ((int)ljConfigMast.getAcConfigNByAcMastID("#CM771", acParentId) == 1)//CalendarQuarter
                {
                    ljDpShdlProperty.intShdlStartdt = Utility.getNextCalendarQuarter(ljDpShdlProperty.intFromDt);
                }
                else
                {
                    ljDpShdlProperty.intShdlStartdt = Utility.getNextInterwalDate(ljDpShdlProperty.intFromDt, ljDpShdlProperty.intwlPrd, ljDpShdlProperty.intwlPrdtype);
                }
                ljDpShdlProperty.matDt = DateTime.Parse(ljrow["MATDT"].ToString());
                ljDpShdlProperty.isShdlEOM = int.Parse(ljrow["IsShdlEOM"].ToString()) == 1 ? true : false;

                // Here the round-off comes from the head's #CM197 setting, while the create
                // methods read IntRoundOff from the deposit row.
                lndecRounoff = (decimal)ljConfigMast.getAcConfigNByAcMastID("#CM197", acParentId);
                ljDpShdlProperty.intRoundOff = lndecRounoff;
                ljDpShdlProperty.intCalPrdType = int.Parse(ljrow["IntCalPrdType"].ToString());
                ljDpShdlProperty.intType = int.Parse(ljrow["IntType"].ToString());
                // Only #FD reads IsDisInt, only #RD reads INSTAMT and only #CC reads MATAMT, so
                // each of those columns must parse only for its own act. DPAMT, INTRATE, the
                // interval columns, the dates and the type columns must parse for every row.
                switch (ljrow["AcActId"].ToString())
                {
                    case "#FD":
                        ljDpShdlProperty.isDisInt = int.Parse(ljrow["IsDisInt"].ToString()) == 1 ? true : false;
                        lFdBaseBl.fillFDShedule(ljDt, ljDpShdlProperty,aisCustomerID);
                        break;
                    case "#RD":
                        ljDpShdlProperty.instAmt = decimal.Parse(ljrow["INSTAMT"].ToString());
                        ljDpShdlProperty.intShdlStartdt = ljDpShdlProperty.intFromDt;
                        lRDBaseBl = new RDBaseBl();
                        lRDBaseBl.fillRDShedule(ljDt, ljDpShdlProperty);
                        break;
                    case "#CC":
                        ljDpShdlProperty.matAmt = decimal.Parse(ljrow["MATAMT"].ToString());
                        lCCBaseBl.fillCCShedule(ljDt, ljDpShdlProperty);
                        break;
                }
                foreach (System.Data.DataRow ljDRoW in ljDt.Rows)
                {
                    // SLNO numbers the rows 1, 2, 3 and so on in the order the schedule class
                    // produced them; R and T start at 0 on every row.
                    lnSlno++;
                    ljDataRow = lodsDpIntShdlDataSet.Tables[0].NewRow();

                    ljDataRow["DpIntShdlId"] = ljDRoW["DpIntShdlId"];
                    ljDataRow["AcMastId"] = ljrow["AcmastId"];
                    ljDataRow["dt"] = ljDRoW["Dt"];
                    ljDataRow["Amount"] = ljDRoW["Amount"];
                    ljDataRow["R"] = 0;
                    ljDataRow["T"] = 0;
                    ljDataRow["SLNO"] = lnSlno;
                    ljDataRow["LocId"] = ljrow["LocId"];
                    ljDataRow["EDT"] = lsEdt;
                    ljDataRow["PhId"] = ljrow["PhId"];
                    ljDataRow["Tno"] = ljrow["Tno"];
                    lodsDpIntShdlDataSet.Tables[0].Rows.Add(ljDataRow);
                }
                // Each account's schedule is replaced in its own call, keyed by AcmastId and the
                // entry time, before the next account is built.
                ljDepositMastDB.clearAndRePostIntOrInstlShedule(lodsDpIntShdlDataSet, ljrow["AcmastId"].ToString(), lsEdt);
            }
        }

        public DataSet getStInstMastQueryByCondi(string paraCondition)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getStInstMastQueryByCondi(paraCondition);
        }

        public DataSet getSInstruBal(string paraSInstMastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getSInstruBal(paraSInstMastID);
        }

        public int getIsCqFacilty(string acmastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getIsCqFacilty(acmastID);
        }

        public int getIsAutoRenew(string acmastID)
        {
            DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getIsAutoRenew(acmastID);
        }


        /// <summary>
        /// Renewal without an edited grid row: dpNewRow is passed as null, so every term comes from
        /// sourceDpRow or is computed.
        /// </summary>
        public bool createNewDepositMaster(System.Data.DataRow sourceDpRow, ErrorData errorData, ref string newAcmastID, string strLocID, string aisCustomerID, string yrStartDt, int isOnline)
        {
            return createNewDepositMaster(sourceDpRow, null, errorData, ref newAcmastID, strLocID, aisCustomerID, yrStartDt, isOnline);
        }

        /// <summary>
        /// Opens a new deposit account modelled on sourceDpRow. With dpNewRow null it derives the
        /// terms: today's date, an amount from the balance and interest, interest starting at the
        /// old MatDt, a recomputed maturity date and the slab rate. Otherwise dates, amount, rates
        /// and flags come from dpNewRow. It then copies nominees and members, builds the FD or CC
        /// schedule and inserts. newAcmastID is set from the blank Acmast row before insert, so it
        /// holds that ID even when insert returns false.
        /// </summary>
        public  bool createNewDepositMaster(System.Data.DataRow sourceDpRow, System.Data.DataRow dpNewRow, ErrorData errorData, ref  string newAcmastID, string strlocID, string aisCustomerID, string yrStartDt, int isOnline)
        {

            bool ljIsSrCitizen = false;
            bool ljIsStaff = false;
            bool ljIsDirector = false;
            bool ljIsWoman = false;
            bool ljIsWidow = false;
            bool ljIsHandiCap = false;
            bool ljIsExService = false;
            bool ljIsInstitute = false;


            DepositHelper ljDpDepositHelper = new DepositHelper();


            DepositMastDS ljDepositMastDS = new DepositMastDS();
            ljDepositMastDS.Clear();
            BusinessHelper.SetPrimaryId(ljDepositMastDS);

            // CreateBlank sets up the blank rows with a new transaction number, and AcmastId is
            // read straight from the blank Acmast row, so it must already be filled by this point.
            BusinessHelper.CreateBlank(ljDepositMastDS, "Acmast", BusinessHelper.getTranNumber());
            System.Data.DataRow rowAcmast = ljDepositMastDS.Tables["Acmast"].Rows[0];
            newAcmastID = rowAcmast["AcmastId"].ToString();
            rowAcmast["AcParentId"] = sourceDpRow["AcParentId"];
            // With dpNewRow the opening date is the grid's Dt; otherwise it is the user's today.
            // Deposit Dt below copies this same value.
            rowAcmast["AcOpenDt"] = (dpNewRow == null ? Settings.userInfo.today: dpNewRow["Dt"].ToString()); 
            rowAcmast["LocId"] = sourceDpRow["LocId"];
            rowAcmast["SecId"] = sourceDpRow["SecId"];
            rowAcmast["PartymastId"] = sourceDpRow["PartyMastId"];
            rowAcmast["EccNo"] = sourceDpRow["EccNo"];
            rowAcmast["Contactperson"] = sourceDpRow["Contactperson"];
            rowAcmast["mid"] = sourceDpRow["Mid"];
            rowAcmast["ucid"] = sourceDpRow["ucid"];
            rowAcmast["uc"] = sourceDpRow["uc"];
            rowAcmast["QuickAdd"] = sourceDpRow["QuickAdd"];
            // QuickAdd 1 copies the name, 2 also copies the source sub-account's NameK into
            // AcmastK, and any other value copies no name. int.Parse throws if QuickAdd is null.
            switch (int.Parse(sourceDpRow["QuickAdd"].ToString()))
            {
                case 1:
                    rowAcmast["Name"] = sourceDpRow["Name"];
                    break;
                case 2:
                    rowAcmast["Name"] = sourceDpRow["Name"];
                    SubAccount ljSubAccount = new SubAccount();
                    ljDepositMastDS.Tables["AcmastK"].Rows[0]["NameK"] = ljSubAccount.getNameK(sourceDpRow["AcmastId"].ToString());
                    break;

            }

            System.Data.DataRow rowDeposit = ljDepositMastDS.Tables["Deposit"].Rows[0];
            rowDeposit["IsCqFacilty"] = sourceDpRow["IsCqFacilty"];
            rowDeposit["IsIntTr"] = sourceDpRow["IsIntTr"];
            rowDeposit["IsJointAc"] = sourceDpRow["IsJointAc"];
            rowDeposit["IsPermntDp"] = sourceDpRow["IsPermntDp"];
            rowDeposit["IntTrAcHead"] = sourceDpRow["IntTrAcHead"];
            rowDeposit["IntTrAcNo"] = sourceDpRow["IntTrAcNo"];
            // Renewals open with AcOpMode 1; the CD path below uses 0 and the MFD path 3.
            rowDeposit["AcOpMode"] = 1;
            rowDeposit["IntToPr"] = sourceDpRow["IntToPr"];


            rowDeposit["Dt"] = rowAcmast["AcOpenDt"];
            decimal ldecBal, ldecIntAmt,ldecTdsamt;

            // With IsWithoutInt 1, only Bal carries over, unless Tdsamt exceeds TotIntAmt; then
            // Bal + TotIntAmt - Tdsamt is used. Otherwise the interest net of Tdsamt is added.
            // Example: Bal 10000, interest 800 and Tdsamt 80 give 10720, or 10000 with
            // IsWithoutInt 1. Bal 10000, interest 50 and Tdsamt 80 give 9970 either way. Tdsamt is
            // 0 when the column is missing.
            if (dpNewRow == null)
            {
                ldecBal = decimal.Parse(sourceDpRow["Bal"].ToString());
                ldecIntAmt = decimal.Parse(sourceDpRow["TotIntAmt"].ToString());
                ldecTdsamt = 0;
                if (sourceDpRow.Table.Columns.Contains("Tdsamt"))
                {
                    ldecTdsamt = decimal.Parse(sourceDpRow["Tdsamt"].ToString());
                }
                if (int.Parse(sourceDpRow["IsWithoutInt"].ToString()) == 1)
                {
                    if (ldecTdsamt > ldecIntAmt)  //if this condition true means withholding tax allow credimemo on interest account 
                    {
                        rowDeposit["DpAmt"] = ldecBal + ldecIntAmt - ldecTdsamt;
                    }
                    else
                    {
                        rowDeposit["DpAmt"] = ldecBal;
                    }
                }
                else  //means tds 
                {
                    rowDeposit["DpAmt"] = ldecBal + ldecIntAmt - ldecTdsamt;

                }
            }
            else
            {
                rowDeposit["DpAmt"] = dpNewRow["DpAmt"];
            }

            if (dpNewRow == null)
            {
                // The new term starts where the old one matured and keeps its Prdy, Prdm and Prdd,
                // so MatDt is recomputed forward from the old maturity date.
                rowDeposit["IntFromDt"] = sourceDpRow["MatDt"];
                rowDeposit["Prdy"] = sourceDpRow["Prdy"];
                rowDeposit["Prdm"] = sourceDpRow["Prdm"];
                rowDeposit["Prdd"] = sourceDpRow["Prdd"];


                //let us new calculate the matdt
                rowDeposit["MatDt"] = ljDpDepositHelper.calcMaturityDate(DateTime.Parse(rowDeposit["IntFromDt"].ToString()), int.Parse(rowDeposit["Prdy"].ToString()),
                                                                     int.Parse(rowDeposit["Prdm"].ToString()), double.Parse(rowDeposit["Prdd"].ToString()));

                // The category flags are read only in this branch. With dpNewRow they stay false,
                // which has no effect because the slab rate is then taken from the grid, not
                // recomputed.
                ljIsSrCitizen = (int.Parse(sourceDpRow["SrCitiZen"].ToString()) == 1 ? true : false);
                ljIsStaff = (int.Parse(sourceDpRow["Staff"].ToString()) == 1 ? true : false);
                ljIsDirector = (int.Parse(sourceDpRow["Director"].ToString()) == 1 ? true : false);
                // Here the sex code comes from the source row, whereas validateSlabInterest looks
                // it up through Party.
                ljIsWoman = (sourceDpRow["Sex"].ToString() == "F" ? true : false);
                ljIsWidow = (sourceDpRow["IsWidow"].ToString() == "1" ? true : false);
                ljIsHandiCap = (sourceDpRow["IsHandiCap"].ToString() == "1" ? true : false);
                ljIsExService = (sourceDpRow["IsExService"].ToString() == "1" ? true : false);
                ljIsInstitute = (sourceDpRow["IsInstitute"].ToString() == "1" ? true : false);
                rowDeposit["InstPrd"] = sourceDpRow["InstPrd"];
                rowDeposit["InstPrdtype"] = sourceDpRow["InstPrdtype"];
                rowDeposit["IntwlPrd"] = sourceDpRow["IntwlPrd"];
                rowDeposit["IntwlPrdType"] = sourceDpRow["IntwlPrdType"];

            }
            else
            {
                rowDeposit["IntFromDt"] = dpNewRow["IntFromDt"];
                rowDeposit["Prdy"] = dpNewRow["Prdy"];
                rowDeposit["Prdm"] = dpNewRow["Prdm"];
                rowDeposit["Prdd"] = dpNewRow["Prdd"];

                rowDeposit["MatDt"] = dpNewRow["MatDt"];
                rowDeposit["InstPrd"] = dpNewRow["InstPrd"];//here we can add the maturity date plus instprd and instdatetype
                rowDeposit["InstPrdtype"] = dpNewRow["InstPrdtype"];
                rowDeposit["IntwlPrd"] = dpNewRow["InstPrd"];//here we can add the maturity date plus instprd and instdatetype
                rowDeposit["IntwlPrdType"] = dpNewRow["InstPrdtype"];
            }
            rowDeposit["InstAmt"] = sourceDpRow["InstAmt"];

            rowDeposit["IntPayType"] = sourceDpRow["IntPayType"];
            rowDeposit["BonusAplcbl"] = sourceDpRow["BonusAplcbl"];

            if (dpNewRow == null) // no need to update here for slabint and IntRate,these will already have updated in grid
            {
                if (aisCustomerID == "38" || aisCustomerID == "69") // To get correct slabinterest for renew a/c, in which bonus is not applicable.
                {
                    if (int.Parse(rowDeposit["IntPayType"].ToString()) == 2 && int.Parse(rowDeposit["Prdy"].ToString()) >= 3 && int.Parse(rowDeposit["BonusAplcbl"].ToString()) == 0)
                    {
                        // Clearing every category flag means no holder category is passed to
                        // getSlabInterest in this case.
                        ljIsSrCitizen = false;
                        ljIsStaff = false;
                        ljIsDirector = false;
                        ljIsWoman = false;
                        ljIsWidow = false;
                        ljIsHandiCap = false;
                        ljIsExService = false;
                        ljIsInstitute = false;
                    }
                }

                rowDeposit["SlabIntRate"] = getSlabInterest(rowAcmast["AcParentId"].ToString(), rowAcmast["LocId"].ToString(),
                                                            rowDeposit["IntFromDt"].ToString(), rowDeposit["MatDt"].ToString(),
                                                            ljIsSrCitizen, ljIsStaff, ljIsDirector, ljIsWoman,
                                                            ljIsWidow, ljIsHandiCap, ljIsExService,
                                                            (int.Parse(rowDeposit["BonusAplcbl"].ToString()) == 1 ? true : false), ljIsInstitute);


                // IntRate follows the recomputed slab rate and falls back to the source account's
                // rate when the slab lookup gives 0. Example: a slab of 0 with a source rate of
                // 6.5 gives IntRate 6.5 while SlabIntRate stays 0.
                rowDeposit["IntRate"] = rowDeposit["SlabIntRate"];

                if (decimal.Parse(rowDeposit["IntRate"].ToString()) == 0)
                {
                    rowDeposit["IntRate"] = sourceDpRow["IntRate"];//if slabint is 0 then keep the source interest rate
                }
            }
            else
            {
                // With dpNewRow, both IntRate and SlabIntRate take the grid's IntRate.
                rowDeposit["IntRate"] = dpNewRow["IntRate"];
                rowDeposit["SlabIntRate"] = dpNewRow["IntRate"];
            }


            rowDeposit["IsCalcPint"] = sourceDpRow["IsCalcPint"];
            // The penal rate always starts at 0 on the new account, whatever the source had.
            rowDeposit["PintRate"] = 0;
            rowDeposit["BonusIntRate"] = sourceDpRow["BonusIntRate"];

            // For #CC with a nonzero rate and no dpNewRow, MatAmt is recomputed and rounded to a
            // whole number by Math.Round, which rounds halves to even (10500.5 becomes 10500).
            // Other acts keep MatAmt unset here; #FD sets it after its schedule is built.
            if (sourceDpRow["AcActId"].ToString()=="#CC" && decimal.Parse(rowDeposit["IntRate"].ToString()) != 0)
            {
                if (dpNewRow == null)
                {

                    CCBaseBl ljCCBaseBl=new CCBaseBl();
                    rowDeposit["MatAmt"] = System.Math.Round(ljCCBaseBl.getCCMaturityValue(decimal.Parse(rowDeposit["DpAmt"].ToString()), decimal.Parse(rowDeposit["IntRate"].ToString()), DateTime.Parse(rowDeposit["IntFromDt"].ToString()), DateTime.Parse(rowDeposit["MatDt"].ToString()), int.Parse(rowDeposit["InstPrd"].ToString()), int.Parse(rowDeposit["InstPrdtype"].ToString())));
                }
                else
                {
                    rowDeposit["MatAmt"] = dpNewRow["MatAmt"];
                }
            }

            rowDeposit["AcOpCqNo"] = string.Empty;
            if (dpNewRow == null)
            {
                rowDeposit["IsAutoRenew"] = sourceDpRow["IsAutoRenew"];

                rowDeposit["IsWithoutInt"] = sourceDpRow["IsWithoutInt"];
                // Without dpNewRow, the RnwAcmastId and RnwAcSubId of the source are copied only
                // when IsWithoutInt is 1.
                if (int.Parse(sourceDpRow["IsWithoutInt"].ToString()) == 1)
                {
                    rowDeposit["RnwAcmastId"] = sourceDpRow["RnwAcmastId"];
                    rowDeposit["RnwAcSubId"] = sourceDpRow["RnwAcSubId"];
                }
            }
            else
            {
                rowDeposit["IsAutoRenew"] = dpNewRow["IsAutoRenew"];

                rowDeposit["IsWithoutInt"] = dpNewRow["IsWithoutInt"];
                rowDeposit["RnwAcmastId"] = dpNewRow["RnwAcmastId"];
                rowDeposit["RnwAcSubId"] = dpNewRow["RnwAcSubId"];
            }
            rowDeposit["IntType"] = sourceDpRow["IntType"];
            rowDeposit["IntCalPrdType"] = sourceDpRow["IntCalPrdType"];
            rowDeposit["IntRoundOff"] = sourceDpRow["IntRoundOff"];
            rowDeposit["IsDisInt"] = sourceDpRow["IsDisInt"];
            rowDeposit["isShdlEOM"] = sourceDpRow["isShdlEOM"];

            System.Data.DataRow rowAcExtra = ljDepositMastDS.Tables["AcExtra"].Rows[0];
            rowAcExtra["OperateType"] = sourceDpRow["OperateType"];
            rowAcExtra["OperatePartyId"] = Convert.DBNull;
            rowAcExtra["OperateNos"] = sourceDpRow["OperateNos"];
            rowAcExtra["CollectorAcId"] = sourceDpRow["CollectorAcId"];
            rowAcExtra["CollectorSubId"] = sourceDpRow["CollectorSubId"];
            rowAcExtra["AcSubParentId"] = sourceDpRow["AcParentId"];//Because we neeed lngroup property
            rowAcExtra["AcSubBaseId"] = sourceDpRow["AcmastId"];
            rowAcExtra["PartyMemId"] = sourceDpRow["PartyMemId"];
            rowAcExtra["ReferPartyId"] = sourceDpRow["ReferPartyId"];
            rowAcExtra["IgnorePay"] = sourceDpRow["IgnorePay"];
            rowAcExtra["IgnorePayD"] = sourceDpRow["IgnorePayD"];
            rowAcExtra["IsStndInstuYN"] = sourceDpRow["IsStndInstuYN"];
            // With dpNewRow the categories come from the grid, and IsStndInstuYN, already copied
            // from the source above, is replaced by the grid's value.
            if (dpNewRow == null)
            {
                rowAcExtra["SrCitiZen"] = sourceDpRow["SrCitiZen"];
                rowAcExtra["Staff"] = sourceDpRow["Staff"];
                rowAcExtra["Director"] = sourceDpRow["Director"];
                rowAcExtra["IsWidow"] = sourceDpRow["IsWidow"];
                rowAcExtra["IsHandiCap"] = sourceDpRow["IsHandiCap"];
                rowAcExtra["IsExService"] = sourceDpRow["IsExService"];
                rowAcExtra["IsInstitute"] = sourceDpRow["IsInstitute"];
            }
            else
            {
                rowAcExtra["SrCitiZen"] = dpNewRow["SrCitiZen"];
                rowAcExtra["Staff"] = dpNewRow["Staff"];
                rowAcExtra["Director"] = dpNewRow["Director"];
                rowAcExtra["IsWidow"] = dpNewRow["IsWidow"];
                rowAcExtra["IsHandiCap"] = dpNewRow["IsHandiCap"];
                rowAcExtra["IsExService"] = dpNewRow["IsExService"];
                rowAcExtra["IsStndInstuYN"] = dpNewRow["IsStndInstuYN"];
                rowAcExtra["IsInstitute"] = dpNewRow["IsInstitute"];
                
            }
            rowAcExtra["CollectorAcId"] = sourceDpRow["CollectorAcId"];
            rowAcExtra["CollectorSubId"] = sourceDpRow["CollectorSubId"];


            // Source nominees are added with new NomineeIds. The dataset's existing Nominee rows
            // are cleared only when the source has at least one nominee.
            DataSet ljDataSet = getDpNomineeByAcmastID(sourceDpRow["AcmastId"].ToString());
            if (ljDataSet!=null)
            {
                if (ljDataSet.Tables[0].Rows.Count!=0)
                {
                    TableHelper.deleteRows(ljDepositMastDS.Tables["Nominee"]);
                    System.Data.DataRow ljrow;
                    foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
                    {
                        ljrow = ljDepositMastDS.Tables["Nominee"].NewRow();
                        ljrow["NomineeId"] = BusinessHelper.NewPrimaryID("Nominee");
                        ljrow["PartymastId"] = row["PartyMastId"];
                        ljrow["Name"] = row["name"];
                        ljrow["RelationId"] = row["RelationId"];
                        ljrow["Add1"] = row["Add1"];
                        ljrow["BirthDt"] = row["BirthDt"];
                        ljrow["GuarName"] = row["GuarName"];
                        ljrow["GuarAdd1"] = row["GuarAdd1"];
                        ljrow["Minor"] = row["Minor"];
                        ljrow["Dt"] = row["Dt"];
                        ljrow["NameK"] = row["NameK"];
                        ljDepositMastDS.Tables["Nominee"].Rows.Add(ljrow);
                    }
                
                }
            
            }
            // Members are added with new AcMemIds, and unlike nominees the existing AcMem rows are
            // not cleared first.
            ljDataSet = getDpAcMemByAcmastID(sourceDpRow["AcmastId"].ToString());
            if (ljDataSet != null)
            {
                if (ljDataSet.Tables[0].Rows.Count != 0)
                {
                    System.Data.DataRow ljrow;
                    foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
                    {
                        ljrow = ljDepositMastDS.Tables["AcMem"].NewRow();
                        ljrow["AcMemId"] = BusinessHelper.NewPrimaryID("AcMem");
                        ljrow["PartyMastId"] = row["PartyMastId"];
                        ljrow["DesignationId"] = row["DesignationId"];
                        ljrow["ShareRate"] = row["ShareRate"];
                        ljDepositMastDS.Tables["AcMem"].Rows.Add(ljrow);
                    }
                }
            }

            // The schedule is built from the new Deposit row, so DpAmt, IntRate, the dates, the
            // interval columns, isShdlEOM, intRoundOff and the type columns must all hold
            // parseable values by now.
            TableHelper.deleteRows(ljDepositMastDS.Tables["DpIntShdl"]);
            DpSheduleProperty ljDpShdlProperty = new DpSheduleProperty();
            ljDpShdlProperty.dpAmt = decimal.Parse(rowDeposit["DpAmt"].ToString());
            ljDpShdlProperty.intRate = decimal.Parse(rowDeposit["IntRate"].ToString());
            ljDpShdlProperty.intFromDt = DateTime.Parse(rowDeposit["IntFromDt"].ToString());
            ljDpShdlProperty.intwlPrd = int.Parse(rowDeposit["IntwlPrd"].ToString());
            ljDpShdlProperty.intwlPrdtype = int.Parse(rowDeposit["IntwlPrdType"].ToString());
            ConfigMast ljConfigMast = new ConfigMast();
            // #CM771 is read for the source's head, which is the same head the new account takes.
            if ((int)ljConfigMast.getAcConfigNByAcMastID("#CM771", sourceDpRow["AcParentId"].ToString()) == 1)//CalendarQuarter
            {
                ljDpShdlProperty.intShdlStartdt = Utility.getNextCalendarQuarter(ljDpShdlProperty.intFromDt);
            }
            else
            {
                ljDpShdlProperty.intShdlStartdt = Utility.getNextInterwalDate(ljDpShdlProperty.intFromDt, ljDpShdlProperty.intwlPrd, ljDpShdlProperty.intwlPrdtype);
            }
            ljDpShdlProperty.matDt = DateTime.Parse(rowDeposit["MatDt"].ToString());
            ljDpShdlProperty.isShdlEOM = int.Parse(rowDeposit["isShdlEOM"].ToString()) == 1 ? true : false;


            ljDpShdlProperty.intRoundOff = decimal.Parse(rowDeposit["intRoundOff"].ToString());
            ljDpShdlProperty.intCalPrdType = int.Parse(rowDeposit["IntCalPrdType"].ToString());
            ljDpShdlProperty.intType = int.Parse(rowDeposit["IntType"].ToString());

            // For #FD the schedule is generated and MatAmt becomes DpAmt plus the sum of its
            // amounts. Compute returns DBNull for an empty schedule, which counts as 0. Example:
            // DpAmt 10000 with four rows of 187.50 gives 10750. #CC builds its schedule from
            // MatAmt, and other acts get no schedule rows.
            switch (sourceDpRow["AcActId"].ToString())
            {
                case "#FD":

                    FDBaseBl lFdBaseBl = new FDBaseBl();
                    lFdBaseBl.fillFDShedule(ljDepositMastDS.Tables["DpIntShdl"], ljDpShdlProperty,aisCustomerID);
                    object ljShdlAmtSum = ljDepositMastDS.Tables["DpIntShdl"].Compute("Sum(Amount)", "");
                    rowDeposit["MatAmt"] = decimal.Parse(rowDeposit["DpAmt"].ToString()) + (ljShdlAmtSum != DBNull.Value ? decimal.Parse(ljShdlAmtSum.ToString()) : 0);
                    break;
                case "#CC":
                    ljDpShdlProperty.matAmt = decimal.Parse(rowDeposit["MatAmt"].ToString());
                    CCBaseBl lCCBaseBl = new CCBaseBl();
                    lCCBaseBl.fillCCShedule(ljDepositMastDS.Tables["DpIntShdl"], ljDpShdlProperty);
                    break;
            }
            // The schedule start date is stored on the deposit as cleaned date text.
            rowDeposit["intShdlStartdt"] = Utility.CleanDate(ljDpShdlProperty.intShdlStartdt.ToString());
            bool ljValid = insert(ljDepositMastDS, errorData, strlocID, aisCustomerID, yrStartDt, isOnline);

            // NEWACNO is written back only when the caller's table has that column, and this
            // happens whatever insert returned.
            if (sourceDpRow.Table.Columns.Contains("NEWACNO"))
            {
                sourceDpRow["NEWACNO"] = ljDepositMastDS.Tables["Acmast"].Rows[0]["Account"];
            }

            return ljValid;

        }

        /// <summary>
        /// Creates a minimal deposit for a party with the given head, date, amount, location and
        /// section. It is marked as a system entry (ucid #S, uc SYS) and carries the menu item ID
        /// of the deposit detail form. AcOpMode is 0 and interest starts on the opening date.
        /// Nominees are copied from the share member memid when one is given. newAcmastID is set
        /// only when insert succeeds and is null otherwise.
        /// </summary>
        public bool createNewCDDepositMaster(string partymastid, string memid, string dpAcParentID, string dt, decimal dpamount, string locId, string secid, ErrorData errorData,string aisCustomerID,string yrStartDt,int isOnline,ref string newAcmastID)
        {
            DepositHelper ljDpDepositHelper = new DepositHelper();
            DepositMastDS ljDepositMastDS = new DepositMastDS();
            ljDepositMastDS.Clear();
            BusinessHelper.SetPrimaryId(ljDepositMastDS);

            BusinessHelper.CreateBlank(ljDepositMastDS, "Acmast", BusinessHelper.getTranNumber());
            System.Data.DataRow rowAcmast = ljDepositMastDS.Tables["Acmast"].Rows[0];
            // A new ACMAST primary ID replaces whatever AcmastId the blank row held.
            rowAcmast["AcmastId"] = BusinessHelper.NewPrimaryID("ACMAST");
            rowAcmast["AcParentId"] = dpAcParentID;
            rowAcmast["AcOpenDt"] = dt;
            rowAcmast["LocId"] = locId;
            rowAcmast["SecId"] = secid;
            rowAcmast["PartymastId"] = partymastid;

            MenuMast ljMenuMast = new MenuMast();
            rowAcmast["mid"] = ljMenuMast.getMenuItemIdByFormIDEntityID("DepositUI.DepositMastDetail", "#DEPOSIT");
            
            
            rowAcmast["ucid"] = "#S";
            rowAcmast["uc"] = "SYS";

            System.Data.DataRow rowDeposit = ljDepositMastDS.Tables["Deposit"].Rows[0];
            rowDeposit["AcOpMode"] = 0;
            rowDeposit["Dt"] = dt;
            rowDeposit["DpAmt"] = dpamount;
            rowDeposit["IntFromDt"] = dt;

            System.Data.DataRow rowAcExtra = ljDepositMastDS.Tables["AcExtra"].Rows[0];
            rowAcExtra["OperateType"] = 0;

            // With a member ID, the existing Nominee rows are cleared and replaced by the member's
            // share nominees, even when the member has none.
            if ((memid != null)&&(memid!=string.Empty))
            {
                Share.ShareMast ljShareMast = new Share.ShareMast();
                DataSet ljDataSet = ljShareMast.getNominee(memid);
                TableHelper.deleteRows(ljDepositMastDS.Tables["Nominee"]);
                System.Data.DataRow ljrow = null;
                foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
                {
                    ljrow = ljDepositMastDS.Tables["Nominee"].NewRow();
                    ljrow["NomineeId"] = BusinessHelper.NewPrimaryID("Nominee");
                    ljrow["PartymastId"] = row["Partymastid"];
                    ljrow["Name"] = row["name"];
                    ljrow["RelationId"] = row["RelationId"];
                    ljrow["Add1"] = row["Add1"];
                    ljrow["BirthDt"] = row["BirthDt"];
                    ljrow["GuarName"] = row["GuarName"];
                    ljrow["GuarAdd1"] = row["GuarAdd1"];
                    ljrow["Minor"] = row["Minor"];
                    ljrow["Dt"] = row["Dt"];
                    ljrow["NameK"] = row["NameK"];
                    ljDepositMastDS.Tables["Nominee"].Rows.Add(ljrow);
                }
            }
            bool ljValid = insert(ljDepositMastDS, errorData,locId, aisCustomerID, yrStartDt, isOnline);
            if (ljValid)
            {
                newAcmastID = ljDepositMastDS.Tables["Acmast"].Rows[0]["AcmastId"].ToString();
            }
            else
            {
                newAcmastID =null;
            }
            return ljValid;
        
        }
        /// <summary>
        /// Creates a deposit under newAcParentID for the source account's party, with a new date
        /// and amount. AcOpMode is 3 and interest starts at the source's MatDt. Name, categories,
        /// collector, nominees and members are copied as in the renewal path, but no schedule is
        /// built here. On success it returns the new ID and writes the new account number into the
        /// source row's NewAcno column, which must exist; on failure newAcmastID is null.
        /// </summary>
        public bool createNewMFDDepositMaster(System.Data.DataRow sourceRow, string newAcParentID, string newdt, decimal newamount, ErrorData errorData,string aisCustomerID,string strLocID,string yrStartDt,int isOnline,ref string newAcmastID)
        {
            DepositHelper ljDpDepositHelper = new DepositHelper();
            DepositMastDS ljDepositMastDS = new DepositMastDS();
            ljDepositMastDS.Clear();
            BusinessHelper.SetPrimaryId(ljDepositMastDS);

            BusinessHelper.CreateBlank(ljDepositMastDS, "Acmast", BusinessHelper.getTranNumber());
            System.Data.DataRow rowAcmast = ljDepositMastDS.Tables["Acmast"].Rows[0];
            rowAcmast["AcmastId"] = BusinessHelper.NewPrimaryID("ACMAST");
            rowAcmast["AcParentId"] = newAcParentID;
            rowAcmast["AcOpenDt"] = newdt;
            rowAcmast["LocId"] = sourceRow["LocId"];
            rowAcmast["SecId"] = sourceRow["SecId"];
            rowAcmast["PartymastId"] = sourceRow["PartyMastId"];

            MenuMast ljMenuMast = new MenuMast();
            rowAcmast["mid"] = ljMenuMast.getMenuItemIdByFormIDEntityID("DepositUI.DepositMastDetail", "#DEPOSIT");
            
            
            rowAcmast["ucid"] = "#S";
            rowAcmast["uc"] = "SYS";
            rowAcmast["QuickAdd"] = sourceRow["QuickAdd"];

            switch (int.Parse(sourceRow["QuickAdd"].ToString()))
            {
                case 1:
                    rowAcmast["Name"] = sourceRow["Name"];
                    break;
                case 2:
                    rowAcmast["Name"] = sourceRow["Name"];
                    SubAccount ljSubAccount = new SubAccount();
                    ljDepositMastDS.Tables["AcmastK"].Rows[0]["NameK"] = ljSubAccount.getNameK(sourceRow["AcmastId"].ToString());
                    break;

            }   


            System.Data.DataRow rowDeposit = ljDepositMastDS.Tables["Deposit"].Rows[0];
            rowDeposit["AcOpMode"] = 3;
            rowDeposit["Dt"] = newdt;
            rowDeposit["DpAmt"] = newamount;
            rowDeposit["IntFromDt"] = sourceRow["MatDt"];

            System.Data.DataRow rowAcExtra = ljDepositMastDS.Tables["AcExtra"].Rows[0];


            rowAcExtra["OperateType"] = sourceRow["OperateType"];

            rowAcExtra["AcSubParentId"] = sourceRow["AcParentID"];//Because we neeed lngroup property
            rowAcExtra["AcSubBaseId"] = sourceRow["AcmastId"];
            rowAcExtra["SrCitiZen"] = sourceRow["SrCitiZen"];
            rowAcExtra["Staff"] = sourceRow["Staff"];
            rowAcExtra["Director"] = sourceRow["Director"];
            rowAcExtra["IsWidow"] = sourceRow["IsWidow"];
            rowAcExtra["IsHandiCap"] = sourceRow["IsHandiCap"];
            rowAcExtra["IsExService"] = sourceRow["IsExService"];
            rowAcExtra["IsInstitute"] = sourceRow["IsInstitute"];

            rowAcExtra["CollectorAcId"] = sourceRow["CollectorAcId"];
            rowAcExtra["CollectorSubId"] = sourceRow["CollectorSubId"];


            DataSet ljDataSet = getDpNomineeByAcmastID(sourceRow["AcmastId"].ToString());
            if (ljDataSet != null)
            {
                if (ljDataSet.Tables[0].Rows.Count != 0)
                {
                    TableHelper.deleteRows(ljDepositMastDS.Tables["Nominee"]);
                    System.Data.DataRow ljrow;
                    foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
                    {
                        ljrow = ljDepositMastDS.Tables["Nominee"].NewRow();
                        ljrow["NomineeId"] = BusinessHelper.NewPrimaryID("Nominee");
                        ljrow["PartymastId"] = row["PartyMastId"];
                        ljrow["Name"] = row["name"];
                        ljrow["RelationId"] = row["RelationId"];
                        ljrow["Add1"] = row["Add1"];
                        ljrow["BirthDt"] = row["BirthDt"];
                        ljrow["GuarName"] = row["GuarName"];
                        ljrow["GuarAdd1"] = row["GuarAdd1"];
                        ljrow["Minor"] = row["Minor"];
                        ljrow["Dt"] = row["Dt"];
                        ljrow["NameK"] = row["NameK"];
                        ljDepositMastDS.Tables["Nominee"].Rows.Add(ljrow);
                    }

                }

            }
            ljDataSet = getDpAcMemByAcmastID(sourceRow["AcmastId"].ToString());
            if (ljDataSet != null)
            {
                if (ljDataSet.Tables[0].Rows.Count != 0)
                {
                    System.Data.DataRow ljrow;
                    foreach (System.Data.DataRow row in ljDataSet.Tables[0].Rows)
                    {
                        ljrow = ljDepositMastDS.Tables["AcMem"].NewRow();
                        ljrow["AcMemId"] = BusinessHelper.NewPrimaryID("AcMem");
                        ljrow["PartyMastId"] = row["PartyMastId"];
                        ljrow["DesignationId"] = row["DesignationId"];
                        ljrow["ShareRate"] = row["ShareRate"];
                        ljDepositMastDS.Tables["AcMem"].Rows.Add(ljrow);
                    }
                }
            }

            bool ljValid = insert(ljDepositMastDS, errorData,strLocID,aisCustomerID,yrStartDt,isOnline);
            if (ljValid)
            {
                newAcmastID =ljDepositMastDS.Tables["Acmast"].Rows[0]["AcmastId"].ToString();
                sourceRow["NewAcno"] = ljDepositMastDS.Tables["Acmast"].Rows[0]["Account"];

            }
            else
            {
                newAcmastID = null;
            }
            return ljValid;
            
        }

        /// <summary>
        /// Creates a deposit from a fully prepared source row plus caller-supplied nominee and
        /// member tables, copying the terms as given instead of deriving them. It then builds the
        /// FD or CC schedule and inserts, with location taken from the row and isOnline fixed at 1.
        /// NEWACNO and ACMASTID are written back to the source row whatever insert returned, so
        /// that row must have both columns.
        /// </summary>
        public bool createNewTermDepositMaster(System.Data.DataRow dpSourceRow, DataTable tblNominee, DataTable tblAcMem,
                                               ErrorData errorData, string yrStartdate, string aisCustomerID)
        {

            DepositHelper ljDpDepositHelper = new DepositHelper();
            DepositMastDS ljDepositMastDS = new DepositMastDS();
            ljDepositMastDS.Clear();
            BusinessHelper.SetPrimaryId(ljDepositMastDS);
            BusinessHelper.CreateBlank(ljDepositMastDS, "Acmast", BusinessHelper.getTranNumber());

            System.Data.DataRow rowAcmast = ljDepositMastDS.Tables["Acmast"].Rows[0];
            rowAcmast["AcParentId"] = dpSourceRow["AcParentId"];
            rowAcmast["AcOpenDt"] = dpSourceRow["AcOpenDt"];
            rowAcmast["LocId"] = dpSourceRow["LocId"];
            rowAcmast["SecId"] = dpSourceRow["SecId"];
            rowAcmast["mid"] = dpSourceRow["mid"];
            rowAcmast["PartyMastId"] = dpSourceRow["PartyMastId"];

            System.Data.DataRow rowDeposit = ljDepositMastDS.Tables["Deposit"].Rows[0];

            rowDeposit["IsJointAc"] = dpSourceRow["IsJointAc"];
            rowDeposit["AcOpMode"] = dpSourceRow["AcOpMode"];
            rowDeposit["IntToPr"] = dpSourceRow["IntToPr"];
            rowDeposit["Dt"] = dpSourceRow["Dt"];
            rowDeposit["DpAmt"] = dpSourceRow["DpAmt"];
            rowDeposit["IntFromDt"] = dpSourceRow["IntFromDt"];
            rowDeposit["InstAmt"] = dpSourceRow["InstAmt"];
            rowDeposit["InstPrd"] = dpSourceRow["InstPrd"];
            rowDeposit["InstPrdtype"] = dpSourceRow["InstPrdtype"];
            rowDeposit["Prdy"] = dpSourceRow["Prdy"];
            rowDeposit["Prdm"] = dpSourceRow["Prdm"];
            rowDeposit["Prdd"] = dpSourceRow["Prdd"];
            rowDeposit["Matdt"] = dpSourceRow["Matdt"];
            rowDeposit["MatAmt"] = dpSourceRow["MatAmt"];

            rowDeposit["SlabIntRate"] = dpSourceRow["SlabIntRate"];
            rowDeposit["IsCalcPint"] = dpSourceRow["IsCalcPint"];
            rowDeposit["PintRate"] = dpSourceRow["PintRate"];
            rowDeposit["IntRate"] = dpSourceRow["IntRate"];
            rowDeposit["SlabIntRate"] = dpSourceRow["SlabIntRate"];
            rowDeposit["SlabIntRate"] = dpSourceRow["SlabIntRate"];
            rowDeposit["AcOpCqNo"] = dpSourceRow["AcOpCqNo"];

            rowDeposit["RnwAcmastId"] = dpSourceRow["RnwAcmastId"];
            rowDeposit["RnwAcSubId"] = dpSourceRow["RnwAcSubId"];
            rowDeposit["IsAutoRenew"] = dpSourceRow["IsAutoRenew"];
            rowDeposit["IsWithoutInt"] = dpSourceRow["IsWithoutInt"];
            rowDeposit["RiskCode"] = dpSourceRow["RiskCode"];
            rowDeposit["IntwlPrd"] = dpSourceRow["IntwlPrd"];//here we can add the maturity date plus instprd and instdatetype
            rowDeposit["IntwlPrdType"] = dpSourceRow["IntwlPrdType"];
            rowDeposit["isShdlEOM"] = dpSourceRow["isShdlEOM"];
            rowDeposit["IntCalPrdType"] = dpSourceRow["IntCalPrdType"];
            rowDeposit["IntType"]  = dpSourceRow["IntType"];
            rowDeposit["IntRoundOff"] = dpSourceRow["IntRoundOff"];


            System.Data.DataRow rowAcExtra = ljDepositMastDS.Tables["AcExtra"].Rows[0];
            rowAcExtra["SrCitiZen"] = dpSourceRow["SrCitiZen"];
            rowAcExtra["Staff"] = dpSourceRow["Staff"];
            rowAcExtra["OperateType"] = dpSourceRow["OperateType"];
            rowAcExtra["OperateNos"] = dpSourceRow["OperateNos"];
            rowAcExtra["AcSubParentId"] = dpSourceRow["AcSubParentId"];
            rowAcExtra["AcSubBaseId"] = dpSourceRow["AcSubBaseId"];
            rowAcExtra["IsStndInstuYN"] = dpSourceRow["IsStndInstuYN"];
            rowAcExtra["Director"] = dpSourceRow["Director"];
            rowAcExtra["IsWidow"] = dpSourceRow["IsWidow"];
            rowAcExtra["IsHandiCap"] = dpSourceRow["IsHandiCap"];
            rowAcExtra["IsExService"] = dpSourceRow["IsExService"];
            rowAcExtra["IsInstitute"] = dpSourceRow["IsInstitute"];

            // The caller's nominee rows get new NomineeIds in place, so the passed table changes
            // too. ImportRow copies each row with its values and row state, and the dataset's
            // Nominee rows are cleared only when the caller supplied some.
            if (tblNominee.Rows.Count!=0)
            {
                TableHelper.deleteRows(ljDepositMastDS.Tables["Nominee"]);
                foreach (System.Data.DataRow row in tblNominee.Rows)
                {
                    row["NomineeId"] = BusinessHelper.NewPrimaryID("Nominee");
                    ljDepositMastDS.Tables["Nominee"].ImportRow(row);
                }
            }
            // Member rows are handled the same way: new AcmemIds are written into the caller's
            // table before each row is imported.
            if (tblAcMem.Rows.Count != 0)
            {
                TableHelper.deleteRows(ljDepositMastDS.Tables["AcMem"]);
                foreach (System.Data.DataRow row in tblAcMem.Rows)
                {
                    row["AcmemId"] = BusinessHelper.NewPrimaryID("AcMem");
                    ljDepositMastDS.Tables["AcMem"].ImportRow(row);
                }
            }

            // Schedule building repeats the renewal path. #CM771 chooses the calendar-quarter or
            // interval start, and for #FD the copied MatAmt is replaced by DpAmt plus the sum of
            // the schedule amounts.
            TableHelper.deleteRows(ljDepositMastDS.Tables["DpIntShdl"]);
            DpSheduleProperty ljDpShdlProperty = new DpSheduleProperty();
            ljDpShdlProperty.dpAmt = decimal.Parse(rowDeposit["DpAmt"].ToString());
            ljDpShdlProperty.intRate = decimal.Parse(rowDeposit["IntRate"].ToString());
            ljDpShdlProperty.intFromDt = DateTime.Parse(rowDeposit["IntFromDt"].ToString());
            ljDpShdlProperty.intwlPrd = int.Parse(rowDeposit["IntwlPrd"].ToString());
            ljDpShdlProperty.intwlPrdtype = int.Parse(rowDeposit["IntwlPrdType"].ToString());

            ConfigMast ljConfigMast = new ConfigMast();
            if ((int)ljConfigMast.getAcConfigNByAcMastID("#CM771", dpSourceRow["AcParentId"].ToString()) == 1)//CalendarQuarter
            {
                ljDpShdlProperty.intShdlStartdt = Utility.getNextCalendarQuarter(ljDpShdlProperty.intFromDt);
            }
            else
            {
                ljDpShdlProperty.intShdlStartdt = Utility.getNextInterwalDate(ljDpShdlProperty.intFromDt, ljDpShdlProperty.intwlPrd, ljDpShdlProperty.intwlPrdtype);
            }
            ljDpShdlProperty.matDt = DateTime.Parse(rowDeposit["MatDt"].ToString());
            ljDpShdlProperty.isShdlEOM = int.Parse(rowDeposit["isShdlEOM"].ToString()) == 1 ? true : false;
            ljDpShdlProperty.intRoundOff = decimal.Parse(rowDeposit["intRoundOff"].ToString());
            ljDpShdlProperty.intCalPrdType = int.Parse(rowDeposit["IntCalPrdType"].ToString());
            ljDpShdlProperty.intType = int.Parse(rowDeposit["IntType"].ToString());

            switch (dpSourceRow["AcActId"].ToString())
            {
                case "#FD":
                    FDBaseBl lFdB=new FDBaseBl();
                    lFdB.fillFDShedule(ljDepositMastDS.Tables["DpIntShdl"], ljDpShdlProperty,aisCustomerID);
                    object ljShdlAmtSum = ljDepositMastDS.Tables["DpIntShdl"].Compute("Sum(Amount)", "");
                    rowDeposit["MatAmt"] = decimal.Parse(rowDeposit["DpAmt"].ToString()) +
                                                               (ljShdlAmtSum != DBNull.Value ? decimal.Parse(ljShdlAmtSum.ToString()) : 0);
                    break;
                case "#CC":
                    ljDpShdlProperty.matAmt = decimal.Parse(rowDeposit["MatAmt"].ToString());
                    CCBaseBl lCCBaseBl=new CCBaseBl();
                    lCCBaseBl.fillCCShedule(ljDepositMastDS.Tables["DpIntShdl"], ljDpShdlProperty);
                    break;
            }
            rowDeposit["intShdlStartdt"] = Utility.CleanDate(ljDpShdlProperty.intShdlStartdt.ToString());

            bool ljValid = insert(ljDepositMastDS, errorData, dpSourceRow["LocId"].ToString(), aisCustomerID,yrStartdate, 1);

            dpSourceRow["NEWACNO"] = ljDepositMastDS.Tables["Acmast"].Rows[0]["Account"];
            dpSourceRow["ACMASTID"] = ljDepositMastDS.Tables["Acmast"].Rows[0]["ACMASTID"];
            if (int.Parse(dpSourceRow["IsStndInstuYN"].ToString()) == 1)
            {
            }

            return ljValid;
        }

        /// <summary>
        /// The summarised and detailed lists share getCTRList and differ only in the flag passed
        /// before orderstring, 1 for summarised and 0 for detailed.
        /// </summary>
        public DataSet getCTRSummerisedList(string strMastCondi, string strTranCondi, string fdt, string tdt, string vctypeid, int isAllAc, decimal ctrLimitAmount, string orderstring)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getCTRList(strMastCondi, strTranCondi, fdt, tdt, vctypeid, isAllAc, ctrLimitAmount, 1,orderstring);
        }
        public DataSet getCTRDetailedList(string strMastCondi, string strTranCondi, string fdt, string tdt, string vctypeid, int isAllAc, decimal ctrLimitAmount, string orderstring)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getCTRList(strMastCondi, strTranCondi, fdt, tdt, vctypeid, isAllAc, ctrLimitAmount, 0, orderstring);
        }
        /// <summary>
        /// Unlike the two list methods, this call takes no isAllAc or order argument.
        /// </summary>
        public DataSet getCTRTransactionList(string strMastCondi, string strTranCondi, string fdt, string tdt, string vctypeid, decimal ctrLimitAmount)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getCTRTransactionList(strMastCondi, strTranCondi, fdt, tdt, vctypeid, ctrLimitAmount);
        }
        public DataSet getDepositNomineeList(string strCondiString)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDepositNomineeList(strCondiString);
        }
        public DataSet getDpRnwAcSavedList(string acmastID, string statusDate, string yrStartDt)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpRnwAcSavedList(acmastID, statusDate, yrStartDt);
        }

        public DataSet getDpApplicationDetailByAcMastId(string strAcMastID, string strOpDt)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpApplicationDetailByAcMastId(strAcMastID, strOpDt);
        }
        /// <summary>
        /// Returns DepositMastDB's decimal as is for the given account ID.
        /// </summary>
        public decimal getDpAmt(string acmastID)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDpAmt(acmastID);
        
        }
        /// <summary>
        /// All five strings pass through unchanged; the filter and balance conditions are built by
        /// the caller.
        /// </summary>
        public DataSet getDPMastStatusWithBaseAccountByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            Deposit.DAL.DepositMastDB ljDepositMastDB = new DepositMastDB();
            return ljDepositMastDB.getDPMastStatusWithBaseAccountByCondi(filterCondiString, balCondiString, statusDate, orderString, yrStartDt);
        }
    }
}
