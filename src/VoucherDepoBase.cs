/*
 * Validates deposit and investment voucher lines before they are saved. voucherdepoInvTranValidate
 * groups the VoDepoDet lines by account, loads each deposit sub-account's features and balances,
 * and then runs checks for account closing, minimum balance, freezes, cash limits and each scheme
 * type. For debits on deposit liabilities it also calls validateDepositLean for renewal, loan-lien
 * and locker checks. Failures in these two methods are logged through BusinessHelper.logerror, and
 * each result is AND-ed into one flag, so all messages collect in errorData while a single verdict
 * is returned. Every lookup has a transaction overload: in the first method a null myconnection
 * selects the plain overload, and in the second a null tran selects the connection overload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessRules;
using Common;
using DataAccess;

namespace Deposit
{
    /// <summary>
    /// Abstract base with no fields. Each method creates the data-access helpers it needs on every
    /// call, so an instance carries no state from one validation to the next.
    /// </summary>
    public abstract class VoucherDepoBase
    {
        #region Validation

        /// <summary>
        /// Deposit Voucher Inv. transaction validation
        /// </summary>
        public bool voucherdepoInvTranValidate(DataSet vDepoInvDS, IDbTransaction tran, Common.EntryEnum entry, Common.ErrorData errorData, string yrStartDt, string yrEndDt, IDbConnection myconnection)
        {
            // Starts true and is only ever AND-ed with logerror results. One failure keeps it
            // false, and later checks still run and log their own messages unless a break ends the
            // loop.
            bool boolIsValidTran = true;
            // These helpers are created once per call and reused for every grouped account row in
            // the loop below.
            Account account = new Account();
            Voucher voucher = new Voucher();
            SubAccount subsidiary = new SubAccount();
            ConfigMast configMast = new ConfigMast();
            VoucherDepositConfig voucherDepositConfig = new VoucherDepositConfig();
            DepositMast depositMast = new DepositMast();
            DpStatus dpStatus = new DpStatus();
            DataSetHelper dsh = new DataSetHelper();

            // Reads the bill date from the first Billmast row, so the header table must have at
            // least one row. The date is used for the freeze effect date, the recurring interest
            // lookup, the cash-limit total and the lien filter in validateDepositLean.
            string strBillDt = Utility.CleanDate(vDepoInvDS.Tables["Billmast"].Rows[0]["Dt"].ToString());

            //AcFreeze Status
            AcFreeze acFreeze = new AcFreeze();
            // dsRefWiseBal is filled only in the thrift branch. dsChangeAcToCm starts null so the
            // #CM719 user config is fetched at most once per call and shared by all groups.
            DataSet dsDepositFeature, dsAcFreeze, dsRefWiseBal;
            DataSet dsChangeAcToCm = null;
            // The header table is named BillMast here and Billmast above. DataSet table lookup
            // ignores case when only one table matches, so both reach the same row. int.Parse
            // throws if VoFormType is empty or DBNull.
            int intVoFormTypeId = int.Parse(vDepoInvDS.Tables["BillMast"].Rows[0]["VoFormType"].ToString());

            // #CM836 is read once per call. When it is 1 and the voucher type is #7, the debit
            // branch below lets a debit go under the minimum as long as the projected balance
            // stays zero or above.
            int needSampleSign = myconnection == null ? (int)configMast.getConfigMastNByID("#CM836") : (int)configMast.getConfigMastNByID("#CM836", tran);
            int intFreezeType = 0;
            // Loaded from #CM719 when the first qualifying cash row appears. 0 means not yet
            // loaded, so a configured value of 0 is read again on each such row and never turns
            // the check on.
            decimal decCashReceiptLoyalty = 0;

            decimal decCr, decDr, decMinBal, decCurVoBal, decAcBalance;
            decimal decTotCashCrForPer = 0;
            decimal decTotCashCrForCurDate;
            string strDpAcID, strDpAcHeadID, strDpAcSubID, strLocID, strSecID, strBillMastID, strDepositNo, strDepositName;
            // Assigned only when intVoFormTypeId is 1 and a matching Vomast row exists. Otherwise
            // it keeps the value set by an earlier group, which is empty at the start.
            string strVoTrTypeId = string.Empty;
            DataRow[] drVomast, drSelectedrow;
            DataRow drDepositAcInfo;
            // Grouping keys are the account triple (parent, head, sub). For form type 1, VoMastId
            // is added so lines belonging to different vouchers in the bill stay in separate
            // groups.
            string strQry = "AcmastId,AcHeadId,AcSubId";
            // Cr and Dr are summed for each group. The other listed columns are carried into each
            // summary row next to the sums, and later code reads them from there.
            string strSelectQry = "SUM(Cr) Cr,SUM(Dr) Dr,AcmastId,AcHeadId,AcSubId,Billmastid,LocId,SecId,R,IsF60Rcv,IsF61Rcv";
            if (intVoFormTypeId == 1)
            {
                strQry += ",VoMastId";
                strSelectQry += ",VoMastId";
            }

            //Aggregation Voucher
            DataTable dtbVoucherCredit = dsh.SelectGroupByInto("VodepoDetSummary", vDepoInvDS.Tables["VoDepoDet"], strSelectQry, "(cr <> 0 OR dr <> 0) AND (R IS NULL OR R = 0)", strQry);

            // 0 means no withdrawal count limit. The value is read from #CM505 only when #CM503 is
            // not 1.
            int intWithdLimit = 0;

            // When #CM503 is 1, IsNoTranLimit is true. The thrift branch then checks principal
            // debits reference by reference instead of counting withdrawals.
            bool IsNoTranLimit = myconnection == null ? 
                                 ((int)configMast.getConfigNByID("#CM503") == 1) : 
                                 ((int)configMast.getConfigNByID("#CM503", tran) == 1);
            if (!IsNoTranLimit)
            {
                intWithdLimit = myconnection == null ? (int)configMast.getConfigNByID("#CM505") : (int)configMast.getConfigNByID("#CM505", tran);
            }

            foreach (DataRow drVoucher in dtbVoucherCredit.Rows)
            {
                // Reading a column of a deleted DataRow without a version argument throws, so such
                // rows are skipped before any column is accessed.
                if (drVoucher.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                //IF Cancel voucher then no more check is required
                if (drVoucher["R"].ToString() == "5")
                {
                    continue;
                }

                // Groups whose AcmastId equals their AcSubId are passed over. Groups with no
                // parent id are passed over too, just below.
                if (drVoucher["AcmastId"].Equals(drVoucher["AcSubId"]))
                {
                    continue;
                }

                strDpAcID= drVoucher["Acmastid"] == System.DBNull.Value ? string.Empty : drVoucher["Acmastid"].ToString();
                if (strDpAcID == string.Empty)
                {
                    continue;
                }

                //AC properties
                Common.Model.Account accountProp = myconnection == null ?
                                            account.getAcProperties(strDpAcID) : account.getAcProperties(strDpAcID, tran);

                // Only these three account groups are validated, and all others fall through
                // without any check. The two investment groups use the debit and credit sides the
                // other way round from deposit liabilities.
                if (accountProp.acsuperid == "#ACMASDEPOSITLIABILITIES"
                    || accountProp.acsuperid == "#ACMASINVESTMENTS"
                    || accountProp.acsuperid == "#ACMASINVINDEPOSITS"
                    )
                {
                    strBillMastID = drVoucher["BillmastId"].ToString();
                    strDpAcHeadID = drVoucher["AcHeadId"] == System.DBNull.Value ? string.Empty : drVoucher["AcHeadId"].ToString();
                    strDpAcSubID = drVoucher["AcSubId"] == System.DBNull.Value ? string.Empty : drVoucher["AcSubId"].ToString();
                    strLocID = drVoucher["LocId"] == System.DBNull.Value ? string.Empty : drVoucher["LocId"].ToString();
                    strSecID = drVoucher["SecId"] == System.DBNull.Value ? string.Empty : drVoucher["SecId"].ToString();
                    // The DBNull test reads the column cr while the value is parsed from Cr.
                    // Column lookup by name ignores case when unique, so both name the same
                    // column.
                    decCr = drVoucher["cr"] == System.DBNull.Value ? 0 : decimal.Parse(drVoucher["Cr"].ToString());
                    decDr = drVoucher["Dr"] == System.DBNull.Value ? 0 : decimal.Parse(drVoucher["Dr"].ToString());

                    // Without a sub-account id no deposit is looked up, and the group gets none of
                    // the checks below.
                    if (strDpAcSubID != string.Empty)
                    {
                        // The feature row supplies Account, Name, IsCqFacilty, PanNO, PartymastId,
                        // PartyNo and DpAmt for the checks below. A null or empty result skips the
                        // group without logging any error.
                        dsDepositFeature = myconnection == null ? depositMast.getDepositMastFeature(strDpAcSubID) : depositMast.getDepositMastFeature(strDpAcSubID, tran);
                        if (dsDepositFeature == null || dsDepositFeature.Tables[0].Rows.Count == 0)
                            continue;

                        drDepositAcInfo = dsDepositFeature.Tables[0].Rows[0];

                        strDepositNo = drDepositAcInfo["Account"].ToString();
                        strDepositName = drDepositAcInfo["Name"].ToString();

                        //VoTrType - Account Close in VoucherDepo
                        if (intVoFormTypeId == 1)
                        {
                            // Finds this group's voucher header to read its transaction type.
                            // VoMastId is placed inside quotes in the Select filter.
                            drVomast = vDepoInvDS.Tables["Vomast"].Select("VoMastId ='" + drVoucher["VoMastId"] + "'");
                            if (drVomast.Length > 0)
                            {
                                strVoTrTypeId = drVomast[0]["VoTrTypeId"].ToString();
                            }
                        }

                        // decAcBalance is the stored balance across all locations and sections
                        // (#ALL). decCurVoBal, for this bill on the same account, is subtracted in
                        // every projection below, so each projected balance is stored balance
                        // minus decCurVoBal plus the group's own credits and debits.
                        decAcBalance = myconnection == null ? account.getTotAcBalance(strDpAcID, strDpAcHeadID, strDpAcSubID, "#ALL", "#ALL") :
                                                              account.getTotAcBalance(strDpAcID, strDpAcHeadID, strDpAcSubID, "#ALL", "#ALL", tran);
                        decCurVoBal = myconnection == null ? voucher.getCurVoucherBalance(strBillMastID, strDpAcID, strDpAcHeadID, strDpAcSubID) :
                                                              voucher.getCurVoucherBalance(strBillMastID, strDpAcID, strDpAcHeadID, strDpAcSubID, tran);

                        //Reverse balance for
                        if (accountProp.acsuperid == "#ACMASINVESTMENTS" || accountProp.acsuperid == "#ACMASINVINDEPOSITS")
                        {
                            // Investment balances come back with the opposite sign. Negating both
                            // values lets the same comparisons against a positive minimum apply;
                            // for example, a stored balance of -5000 becomes 5000.
                            decAcBalance *= -1;
                            decCurVoBal *= -1;
                        }

                        // Account close: the projected balance after this voucher must be exactly
                        // zero. Deposit liabilities must also have no shadow balance.
                        if (strVoTrTypeId == "#ACCLOSE")
                        {
                            //Total cash debit - total cash credit should be zero
                            if (accountProp.acsuperid == "#ACMASDEPOSITLIABILITIES")
                            {
                                // Example: balance 1000, Dr 1000, Cr 0, decCurVoBal 0 gives 0,
                                // which passes. Dr 900 would leave 100 and log #CM326. A surplus
                                // on either side fails the same way.
                                decMinBal = decAcBalance + decCr - decDr - decCurVoBal;
                            }
                            else
                            {
                                // For investments a debit raises the balance, so Dr is added and
                                // Cr is subtracted.
                                decMinBal = decAcBalance + decDr - decCr - decCurVoBal;
                            }

                            if (decMinBal != 0)
                            {
                                boolIsValidTran &= BusinessHelper.logerror("#CM326", errorData, true, "A/c No." + strDepositNo.Trim());
                            }

                            //Shadow Balance Checking
                            if (accountProp.acsuperid == "#ACMASDEPOSITLIABILITIES")
                            {
                                // Any non-zero shadow balance, positive or negative, blocks the
                                // close. The message uses acparentname and the deposit number.
                                if (myconnection == null)
                                {
                                    if (subsidiary.getPDAShadowBalance(strDpAcSubID, null, null) != 0)
                                    {
                                        boolIsValidTran &= BusinessHelper.logerror(string.Empty, "Shadow Balance found in A/c No.: " + accountProp.acparentname + " " + strDepositNo, errorData);
                                    }
                                }
                                else
                                {
                                    if (subsidiary.getPDAShadowBalance(strDpAcSubID, null, null, tran) != 0)
                                    {
                                        boolIsValidTran &= BusinessHelper.logerror(string.Empty, "Shadow Balance found in A/c No.: " + accountProp.acparentname + " " + strDepositNo, errorData);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (accountProp.acsuperid == "#ACMASDEPOSITLIABILITIES")
                            {
                                // Deposit liability with any amount. The minimum comes from the
                                // per-account setting #CM168 when IsCqFacilty is 1 and from #CM164
                                // otherwise. int.Parse throws if IsCqFacilty is empty or DBNull.
                                if (decDr > 0 || decCr > 0)
                                {
                                    if (int.Parse(drDepositAcInfo["IsCqFacilty"].ToString()) == 1)
                                    {
                                        voucherDepositConfig.minimumDpBal = myconnection == null ?
                                                             (decimal)configMast.getAcConfigNByAcMastID("#CM168", accountProp.acmastid) :
                                                             (decimal)configMast.getAcConfigNByAcMastID("#CM168", accountProp.acmastid, tran);
                                    }
                                    else
                                    {
                                        voucherDepositConfig.minimumDpBal = myconnection == null ?
                                                             (decimal)configMast.getAcConfigNByAcMastID("#CM164", accountProp.acmastid) :
                                                             (decimal)configMast.getAcConfigNByAcMastID("#CM164", accountProp.acmastid, tran);
                                    }
                                    // voucherDepositConfig only carries the looked-up minimum.
                                    // decMinBal is the value the comparisons read.
                                    decMinBal = voucherDepositConfig.minimumDpBal;

                                    // On delete, a group that has credit but no debit is treated
                                    // as having no credit. The check then tests the balance left
                                    // once this bill's amount is removed. Example: balance 5000,
                                    // this bill credited 3000 (decCurVoBal 3000), minimum 2500:
                                    // 5000 + 0 - 0 - 3000 = 2000 < 2500, so the delete logs
                                    // #CM165.
                                    if (entry == EntryEnum.Delete && (decDr == 0 && decCr > 0))
                                    {
                                        decCr = 0;
                                    }

                                    // A delete, or an edit that carries credit, always runs the
                                    // minimum check. Any other entry runs it only when the group
                                    // has a debit, and that path allows the #7 exception.
                                    if (entry == EntryEnum.Delete || (entry == EntryEnum.Edit && decCr > 0))
                                    {
                                        // Example: minimum 500, balance 2000, Dr 1700, Cr 0,
                                        // decCurVoBal 0: 2000 - 1700 = 300 < 500, so #CM165 is
                                        // logged with the account number.
                                        if (decMinBal > decAcBalance + decCr - decDr - decCurVoBal) //MIN going to break
                                        {
                                            // When a connection was passed, the transaction
                                            // overload of logerror is used so the lookup stays
                                            // inside the same transaction.
                                            if (myconnection == null)
                                            {
                                                boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo);
                                            }
                                            else
                                            {
                                                boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo, tran);
                                            }
                                        }
                                    }
                                    else
                                        if (decDr > 0)
                                        {

                                            if (decMinBal > decAcBalance + decCr - decDr - decCurVoBal)
                                            {
                                                // Example with voucher type #7 and #CM836 equal to
                                                // 1, minimum 500: a projected 300 is accepted as
                                                // zero or more, while a projected -50 still logs
                                                // #CM165. Any other voucher type logs #CM165 for
                                                // both.
                                                bool cashreceipt = false;
                                                if (vDepoInvDS.Tables["Billmast"].Rows[0]["VctypeID"].ToString() == "#7"
                                                    && needSampleSign == 1)
                                                {
                                                    if (decAcBalance + decCr - decDr - decCurVoBal >= 0)
                                                    {
                                                        cashreceipt = true;
                                                    }
                                                }
                                                if (!cashreceipt)
                                                {
                                                    if (myconnection == null)
                                                    {
                                                        boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo);
                                                    }
                                                    else
                                                    {
                                                        boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo, tran);
                                                    }
                                                }

                                            }
                                        }

                                    //AcFreezeType
                                    if (myconnection == null)
                                    {
                                        // The freeze check runs for every deposit liability group
                                        // that has an amount, after the minimum check. Only freeze
                                        // type 1 is examined further.
                                        intFreezeType = depositMast.getAcFreezeType(strDpAcSubID);
                                    }
                                    else
                                    {
                                        intFreezeType = depositMast.getAcFreezeType(strDpAcSubID, tran);
                                    }

                                    if (intFreezeType == 1)
                                    {
                                        if (myconnection == null)
                                        {
                                            dsAcFreeze = acFreeze.getAcFreezeLastStatus(strDpAcSubID);
                                        }
                                        else
                                        {
                                            dsAcFreeze = acFreeze.getAcFreezeLastStatus(strDpAcSubID, "1=1", tran);
                                        }

                                        // Only the last recorded freeze status is used. A null or
                                        // empty result means there is no freeze restriction to
                                        // apply.
                                        if (dsAcFreeze != null && dsAcFreeze.Tables[0].Rows.Count != 0)
                                        {
                                            //chk freeze min bal
                                            if (dsAcFreeze.Tables[0].Rows[0]["IsMinBal"].ToString() == "1")
                                            {
                                                // The freeze minimum applies only when IsMinBal is 1
                                                // and the bill date is on or after EffectDt. Both
                                                // dates are parsed with DateTime.Parse under the
                                                // current culture.
                                                if (DateTime.Parse(strBillDt) >= DateTime.Parse(dsAcFreeze.Tables[0].Rows[0]["EffectDt"].ToString()))
                                                {
                                                    // Example: freeze minimum 1000, balance 3000, Dr
                                                    // 2500 gives a projected 500 < 1000, so the freeze
                                                    // message is logged. Unlike #CM165, this check
                                                    // ignores the entry type and the #7 exception.
                                                    if (decAcBalance + decCr - decDr - decCurVoBal < decimal.Parse(dsAcFreeze.Tables[0].Rows[0]["MinBalAmt"].ToString()))
                                                    {
                                                        boolIsValidTran &= BusinessHelper.logerror(string.Empty,
                                                            "A/c.No. " + strDepositNo + " Is Freezed And Minimum "
                                                            + dsAcFreeze.Tables[0].Rows[0]["MinBalAmt"].ToString() + " Balance Maintain is required,Current Payment Amount is not Valid,Verify", errorData);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //INVEST
                                if (decCr > 0)
                                {
                                    // The minimum is looked up for each row's own account, as for
                                    // deposit liabilities above.
                                    {
                                        if (int.Parse(drDepositAcInfo["IsCqFacilty"].ToString()) == 1)
                                        {
                                            if (myconnection == null)
                                            {
                                                voucherDepositConfig.minimumDpBal = (decimal)configMast.getAcConfigNByAcMastID("#CM168", accountProp.acmastid);
                                            }
                                            else
                                            {
                                                voucherDepositConfig.minimumDpBal = (decimal)configMast.getAcConfigNByAcMastID("#CM168", accountProp.acmastid, tran);
                                            }
                                        }
                                        else
                                        {
                                            if (myconnection == null)
                                            {
                                                voucherDepositConfig.minimumDpBal = (decimal)configMast.getAcConfigNByAcMastID("#CM164", accountProp.acmastid);
                                            }
                                            else
                                            {
                                                voucherDepositConfig.minimumDpBal = (decimal)configMast.getAcConfigNByAcMastID("#CM164", accountProp.acmastid, tran);
                                            }
                                        }
                                    }

                                    // Investments check the reversed projection, adding Dr and
                                    // subtracting Cr, and only when the group has credit. Example:
                                    // minimum 0, balance 1000 after the sign flip, Cr 1200 gives
                                    // -200, so #CM165 is logged.
                                    decMinBal = voucherDepositConfig.minimumDpBal;
                                    if (decMinBal > decAcBalance + decDr - decCr - decCurVoBal)
                                    {
                                        if (myconnection == null)
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo);
                                        }
                                        else
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror("#CM165", errorData, true, "A/c No." + strDepositNo, tran);
                                        }
                                    }
                                }
                            }
                        }

                        // The lien and cash-limit checks run for deposit liabilities whether or
                        // not the voucher closes the account.
                        if (accountProp.acsuperid == "#ACMASDEPOSITLIABILITIES")
                        {
                            //Deposit Loan lien Validation
                            if (decDr > 0)
                            {
                                // Any debit on a deposit liability triggers the lien check with
                                // the bill date and year start. The connection argument is passed
                                // as null, so when tran is null the lookups in validateDepositLean
                                // receive a null connection.
                                boolIsValidTran &= validateDepositLean(vDepoInvDS, strDpAcID, strDpAcSubID,
                                    strDepositNo, strBillDt, decDr, decCr, yrStartDt, errorData, null, tran);
                            }

                            //for Cash Dr. (Loyalty)
                            if (vDepoInvDS.Tables["Billmast"].Rows[0]["VcTypeId"].ToString() == "#1"
                                && ((entry == EntryEnum.New) || (entry == EntryEnum.Edit)))
                            {
                                //1) For PAN DETAIL
                                if ((drDepositAcInfo.IsNull("PanNO") || drDepositAcInfo["PanNO"].ToString() == string.Empty)
                                    && int.Parse(drVoucher["IsF60Rcv"].ToString()) == 0 && int.Parse(drVoucher["IsF61Rcv"].ToString()) == 0)
                                {
                                    // Reached only for voucher type #1 on new or edited bills,
                                    // when the deposit has no PanNO and both IsF60Rcv and IsF61Rcv
                                    // are 0. int.Parse on those flags throws if they are DBNull. A
                                    // limit of 0 or below turns the check off.
                                    if (decCashReceiptLoyalty == 0)
                                        decCashReceiptLoyalty = (decimal)configMast.getConfigMastNByID("#CM719", tran);

                                    if (decCashReceiptLoyalty > 0)
                                    {
                                        //FetchOnlyOnce
                                        if (dsChangeAcToCm == null)
                                        {
                                            // Loaded on the first qualifying group and reused for
                                            // all later ones. The limit applies only if this
                                            // group's parent id appears in its AcMastID column,
                                            // and the same rows are passed to getTotCashCrOfParty.
                                            UserConfig userConfig = new UserConfig();
                                            if (myconnection == null)
                                            {
                                                dsChangeAcToCm = userConfig.getUserConfigByConfigMastID("#CM719");
                                            }
                                            else
                                            {
                                                dsChangeAcToCm = userConfig.getUserConfigByConfigMastID("#CM719", tran);
                                            }
                                        }

                                        //cashcr this deposit a/c in the user config 
                                        if (dsChangeAcToCm.Tables[0].Select("AcMastID ='" + strDpAcID + "'").Length > 0)
                                        {
                                            if (myconnection == null)
                                            {
                                                // Totals cash credits for the deposit's party on the
                                                // bill date. On edit this bill's id is also passed;
                                                // on new entry null is passed.
                                                decTotCashCrForPer = subsidiary.getTotCashCrOfParty(drDepositAcInfo["PartymastId"].ToString(), strBillDt,
                                                    dsChangeAcToCm, entry == EntryEnum.Edit ? strBillMastID : null);
                                            }
                                            else
                                            {
                                                decTotCashCrForPer = subsidiary.getTotCashCrOfParty(drDepositAcInfo["PartymastId"].ToString(), strBillDt,
                                                    dsChangeAcToCm, entry == EntryEnum.Edit ? strBillMastID : null, tran);
                                            }
                                            decTotCashCrForCurDate = decTotCashCrForPer + decCr;

                                            // Example: limit 50000, earlier cash credits 30000,
                                            // this group's Cr 20000 gives 50000. That is not below
                                            // the limit, so the error is logged because reaching
                                            // the limit already fails.
                                            if (decTotCashCrForCurDate >= decCashReceiptLoyalty)
                                            {
                                                boolIsValidTran &= BusinessHelper.logerror(string.Empty,
                                                    "Per Day Total Cash Receipt Amount Limit( " + decCashReceiptLoyalty
                                                    + " ) Exceeds,Verify - Customer ID:" + drDepositAcInfo["PartyNo"]
                                                    + " A/c.No.:" + accountProp.pfix + "-" + strDepositNo, errorData);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //TD
                        if (accountProp.acactid == "#TD") //Thrift
                        {
                            // Thrift debit with a transaction limit: when #CM505 is positive, the
                            // debit count from getNumberOfAcDrTransactions for the year window is
                            // compared with it. For example, with a limit of 4 and 4 debits
                            // counted, this debit logs an error.
                            if (decDr > 0)
                            {
                                if (!IsNoTranLimit)
                                {
                                    if (intWithdLimit > 0)
                                    {
                                        if (voucher.getNumberOfAcDrTransactions(strDpAcID, strDpAcSubID, yrStartDt, yrEndDt, strBillMastID) >= intWithdLimit)
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror(string.Empty, "No.of Withdrawal More than " + intWithdLimit.ToString() + " is not allowed ,Thrift Deposit A/c. No.: " + strDepositNo, errorData);
                                        }
                                    }
                                }
                                else
                                {
                                    // Principal Amt validation
                                    dsRefWiseBal = dpStatus.getVoDepoRefWiseBalance(strDpAcID, strDpAcSubID, null, strBillMastID);

                                    #region TD - Reference wise amount
                                    // The principal lines are read from the raw VoDepoDet table,
                                    // not the grouped summary, so each reference is checked with
                                    // its own debit amount.
                                    drSelectedrow = vDepoInvDS.Tables["VoDepoDet"].Select("AcmastId = '" + strDpAcID + "'" + " AND AcSubId ='" + strDpAcSubID + "'" + " AND ElementId ='#PRINCIPLE' AND Dr >0");
                                    if (drSelectedrow.Length > 0)
                                    {
                                        foreach (DataRow drPrincipal in drSelectedrow)
                                        {
                                            if (drPrincipal.RowState == DataRowState.Deleted)
                                            {
                                                continue;
                                            }
                                            // RefBal must equal the debit exactly. A reference
                                            // with balance 1000 matches only a debit of 1000, so a
                                            // debit of 600 against it logs the error, and the
                                            // first failure stops checking further references.
                                            if (dsRefWiseBal.Tables[0].Select("VoDepoRefId ='" + drPrincipal["VoDepoRefId"] + "' AND RefBal =" + drPrincipal["Dr"]).Length == 0)
                                            {
                                                boolIsValidTran &= BusinessHelper.logerror(string.Empty, "Thrift Deposit Reference wise Balance is not Sufficient for the payment, A/c. No.: " + strDepositNo, errorData);
                                                break;
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                        } //Recurring
                        else
                            if (accountProp.acactid == "#RD")
                            {
                                if (decCr > 0)
                                {
                                    // Recurring credit: projected receipts are the stored balance
                                    // plus this credit minus decCurVoBal, less getTrIntPrinceAmt
                                    // as of the bill date. If they exceed the scheduled total from
                                    // getTotDpSheduleAmount, the error is logged.
                                    decAcBalance = decAcBalance + decCr - decCurVoBal;
                                    decAcBalance = decAcBalance - dpStatus.getTrIntPrinceAmt(strDpAcID, strDpAcSubID, strBillDt);

                                    if (decAcBalance > depositMast.getTotDpSheduleAmount(strDpAcSubID, null))
                                    {
                                        boolIsValidTran &= BusinessHelper.logerror(string.Empty, "RD A/c.No.:" + strDepositNo + " Total Receipt Exceeds Total Installment amount,Verify", errorData);
                                        // break leaves the whole account loop, so groups after
                                        // this one are not validated once this error is logged.
                                        break;
                                    }
                                }
                            } //FD
                            else if (accountProp.acactid == "#FUD" || accountProp.acactid == "#FD")
                            {
                                if (decCr > 0)
                                {
                                    if (entry == EntryEnum.New)
                                    {
                                        // On a new entry, fixed deposits must be credited exactly
                                        // DpAmt. For example, with DpAmt 10000, a Cr of 9999 or
                                        // 10001 fails. Edits and deletes skip this check, and the
                                        // break here also ends the account loop.
                                        if (decCr != decimal.Parse(drDepositAcInfo["DpAmt"].ToString()))
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror(string.Empty, "A/c.No.:" + strDepositNo + " Total Receipt not equal to total demand, Verify", errorData);
                                            break;
                                        }
                                    }
                                }
                            }
                    }
                }
            }
            return boolIsValidTran;
        }

        /// <summary>
        /// Loan a/c Balance should not be greater than Deposit a/c
        /// </summary>
        public bool validateDepositLean(DataSet voucherMidDS, string strDpAcParentID, string strDpAcSubID, string strSubAcNo,
            string strDt, decimal dr, decimal cr, string yrStartDt, ErrorData errorData, IDbConnection connection, IDbTransaction tran)
        {
            /** Validate Deposit RENEWAL A/c - start **/
            DataSet dsGetDpInfo;
            // Renewal check: the list gives renewal accounts recorded for this deposit. Each must
            // have a credit line in this dataset's Voucher table, matched with its AcParentId as
            // AcmastId and its AcmastId as AcSubId.
            DepositMast depositMast = new DepositMast();
            // Throughout this method, a null tran selects the connection overloads and a non-null
            // tran selects the transaction overloads.
            if (tran == null)
                dsGetDpInfo = depositMast.getDpRenewaledNewAcList(strDpAcSubID, connection);
            else
                dsGetDpInfo = depositMast.getDpRenewaledNewAcList(strDpAcSubID, tran);

            bool isRenewal = false;
            bool boolIsValidTran = true;

            if (dsGetDpInfo != null && dsGetDpInfo.Tables[0].Rows.Count != 0)
            {
                foreach (DataRow drDp in dsGetDpInfo.Tables[0].Rows)
                {
                    if (voucherMidDS.Tables["Voucher"].Select("AcmastId ='" + drDp["AcParentId"] + "'" + " AND AcSubId ='" + drDp["AcmastId"] + "'" + " AND Cr >0").Length > 0)
                    {
                        isRenewal = true;
                    }
                    else
                    {
                        // The first renewal account without a credit logs one error and stops the
                        // loop. isRenewal may already be true from earlier matches, and in that
                        // case the lien checks below are skipped even though this one failed.
                        boolIsValidTran &= BusinessHelper.logerror(string.Empty, "Deposit A/c No." + strSubAcNo + " is Debited by renewal but renewal of (" + drDp["AcParentname"] + "-" + drDp["Account"] + ") account info. is not found Verify", errorData);
                        break;
                    }
                }
            }
            /** Validate Deposit RENEWAL A/c - end **/

            if (!isRenewal)
            {
                // Lien and locker checks run only when no renewal credit was found. If #CM817 is
                // not 0 for this deposit's parent, the loan-lien part is skipped but the locker
                // part still runs.
                ConfigMast configMast = new ConfigMast();
                int configAcLinWise = 0;
                if (tran == null)
                {
                    configAcLinWise = (int)configMast.getAcConfigNByAcMastID("#CM817", strDpAcParentID, connection);
                }
                else
                {
                    configAcLinWise = (int)configMast.getAcConfigNByAcMastID("#CM817", strDpAcParentID, tran);
                }
                // Selects liens still active on the bill date: no release date, or released after
                // it. strDt is placed as a quoted literal in the DataTable filter, and the same
                // filter is reused for the locker rows.
                string strFilter = "ReleaseDT IS NULL or ReleaseDt >'" + strDt + "'";
                DataSet dsLnAcInfo;
                if (configAcLinWise == 0)
                {
                    DpStatus dpStatus = new DpStatus();

                    if (tran == null)
                    {
                        dsLnAcInfo = dpStatus.getLeanedLoanAcListWithBal(strDpAcSubID, strDt, yrStartDt, connection);
                    }
                    else
                    {
                        dsLnAcInfo = dpStatus.getLeanedLoanAcListWithBal(strDpAcSubID, strDt, yrStartDt, tran);
                    }

                    if (dsLnAcInfo != null && dsLnAcInfo.Tables[0].Rows.Count > 0)
                    {
                        decimal dcFullDpLienBal = 0;
                        object sumOfLoanLien, sumOfVoLoanLien;
                        decimal decLoanLienBal = 0, currentFundVal;
                        string strFilterVoLoanDet;
                        DataRow drow;

                        // dcFullDpLienBal is the absolute value of the summed Bal over active
                        // liens. For example, two loans with Bal -3000 and -2000 give 5000. A null
                        // or DBNull sum counts as 0.
                        sumOfLoanLien = dsLnAcInfo.Tables[0].Compute("SUM(Bal)", strFilter);
                        dcFullDpLienBal = Math.Abs(sumOfLoanLien == null || sumOfLoanLien == DBNull.Value ? 0 : decimal.Parse(sumOfLoanLien.ToString()));

                        // decLoanLienBal adds, for every listed loan whether active or not, the
                        // absolute principal credit found in VoLoanDet for that loan.
                        foreach (DataRow row in dsLnAcInfo.Tables[0].Rows)
                        {
                            drow = row;
                            /** PrinAmout in voucher - Start **/
                            strFilterVoLoanDet = "AcMastId = '" + drow["LnAcParentId"] + "'" + " AND AcsubID ='"
                                + drow["AcMastid"] + "'" + " AND ElementID = '#PRINCIPLE'";

                            sumOfVoLoanLien = voucherMidDS.Tables["VoLoanDet"].Compute("Sum(Cr)", strFilterVoLoanDet);
                            decLoanLienBal += Math.Abs(sumOfVoLoanLien == null || sumOfVoLoanLien == DBNull.Value ? 0 : decimal.Parse(sumOfVoLoanLien.ToString()));
                            /** PrinAmout in voucher - End **/
                        }

                        // If the voucher's principal credits on the liened loans equal the active
                        // lien total exactly, the debit passes with no further lien check.
                        if (!decLoanLienBal.Equals(dcFullDpLienBal))
                        {
                            int configLienCheck = 0;
                            if (tran == null)
                            {
                                configLienCheck = (int)configMast.getAcConfigNByAcMastID("#CM426", strDpAcParentID, connection);
                            }
                            else
                            {
                                configLienCheck = (int)configMast.getAcConfigNByAcMastID("#CM426", strDpAcParentID, tran);
                            }

                            // When no liened loan is credited in the voucher and #CM426 is 1, the
                            // debit may only be drawn from funds above the full lien amount.
                            if (decLoanLienBal == 0 && configLienCheck == 1)
                            {
                                Account _account = new Account();
                                decimal decAcBalance = 0, decCurVoBal = 0;
                                Voucher _voucher = new Voucher();
                                if (tran == null)
                                {
                                    // getTotAcBalance is called here with the parent id as both
                                    // the parent and the head argument.
                                    decAcBalance = _account.getTotAcBalance(strDpAcParentID, strDpAcParentID, strDpAcSubID, "#ALL", "#ALL", connection);
                                    decCurVoBal = _voucher.getCurVoucherBalance(voucherMidDS.Tables["Billmast"].Rows[0]["BillmastId"].ToString(), strDpAcParentID, strDpAcParentID, strDpAcSubID, connection);
                                }
                                else
                                {
                                    decAcBalance = _account.getTotAcBalance(strDpAcParentID, strDpAcParentID, strDpAcSubID, "#ALL", "#ALL", tran);
                                    decCurVoBal = _voucher.getCurVoucherBalance(voucherMidDS.Tables["Billmast"].Rows[0]["BillmastId"].ToString(), strDpAcParentID, strDpAcParentID, strDpAcSubID, tran);
                                }
                                // decCurVoBal is used as a magnitude and added back. Example:
                                // balance 8000, decCurVoBal -1000, lien 5000 gives 8000 + 1000 -
                                // 5000 = 4000, so a debit of 4500 with no credit logs #CM378 while
                                // 4000 passes.
                                if (decCurVoBal < 0)
                                    decCurVoBal *= -1;

                                decAcBalance += decCurVoBal;
                                currentFundVal = decAcBalance;
                                currentFundVal -= dcFullDpLienBal;
                                // The message names only the first lien loan, even when several
                                // are listed.
                                if (currentFundVal < dr - cr)
                                {
                                    if (tran == null)
                                    {
                                        boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                            + strSubAcNo + " Loan A/c :"
                                                                                                            + dsLnAcInfo.Tables[0].Rows[0]["LnAcParentName"].ToString() + " "
                                                                                                            + dsLnAcInfo.Tables[0].Rows[0]["LnAccount"].ToString(), connection);
                                    }
                                    else
                                    {
                                        boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                            + strSubAcNo + " Loan A/c :"
                                                                                                            + dsLnAcInfo.Tables[0].Rows[0]["LnAcParentName"].ToString() + " "
                                                                                                            + dsLnAcInfo.Tables[0].Rows[0]["LnAccount"].ToString(), tran);
                                    }
                                }
                            }
                            else
                            {
                                // In all other cases every listed loan, not filtered by release
                                // date, must appear in VoLoanDet. The first missing loan logs
                                // #CM378 and ends the loop.
                                foreach (DataRow row in dsLnAcInfo.Tables[0].Rows)
                                {
                                    drow = row;

                                    if (voucherMidDS.Tables["VoLoanDet"].Select("AcMastId ='" + drow["LnAcParentId"] + "'" + " AND AcSubId ='"
                                        + drow["AcmastId"] + "'").Length == 0)
                                    {
                                        if (tran == null)
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                            + strSubAcNo + " Loan A/c :"
                                                                                                            + drow["LnAcParentName"].ToString() + " "
                                                                                                            + drow["LnAccount"].ToString(), connection);
                                        }
                                        else
                                        {
                                            boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                            + strSubAcNo + " Loan A/c :"
                                                                                                            + drow["LnAcParentName"].ToString() + " "
                                                                                                            + drow["LnAccount"].ToString(), tran);
                                        }

                                        break;
                                    }
                                }

                                // The per-loan amount check runs only if nothing has failed so
                                // far, including the renewal step.
                                if (boolIsValidTran)
                                {
                                    decimal decLoanLienBalance = 0;
                                    object sumOfLoan;
                                    foreach (DataRow row in dsLnAcInfo.Tables[0].Rows)
                                    {
                                        drow = row;

                                        /** CURRENT VOUCHER BALANCE **/
                                        currentFundVal = decimal.Parse(voucherMidDS.Tables["VoDepodet"].Compute("SUM(DR)", "AcSubId ='" + strDpAcSubID + "'").ToString());
                                        // currentFundVal is this deposit's total debit in
                                        // VoDepodet less its TDS credits in VoTdsDet, recomputed
                                        // the same way for every loan. The debit sum must find at
                                        // least one row, because decimal.Parse fails on the DBNull
                                        // that Compute returns for no rows.
                                        object tdsTotalInVoucher = voucherMidDS.Tables["VoTdsDet"].Compute("sum(tdscr)", "acsubid ='" + strDpAcSubID + "'");
                                        currentFundVal -= tdsTotalInVoucher == System.DBNull.Value ? 0 : decimal.Parse(tdsTotalInVoucher.ToString());

                                        /** SAME LOAN LOAN-LIEN IN VOUCHER - START **/
                                        strFilterVoLoanDet = "AcHeadId = '" + drow["LnAcParentId"] + "'";
                                        // Loan credits for the per-loan check are summed from
                                        // VoLoanDet using AcHeadId and AcSubId.
                                        strFilterVoLoanDet += " AND AcSubId ='" + drow["AcMastId"] + "'";

                                        sumOfLoan = voucherMidDS.Tables["VoLoanDet"].Compute("Sum(Cr)", strFilterVoLoanDet);
                                        decLoanLienBalance = sumOfLoan == null || sumOfLoan == DBNull.Value ? 0 : decimal.Parse(sumOfLoan.ToString());
                                        /** SAME LOAN LOAN-LIEN IN VOUCHER - END **/

                                        decimal decLoanRequiredBal = Math.Abs(decimal.Parse(drow["Bal"].ToString()));
                                        // If the loan's Bal exceeds the funds withdrawn, the loan
                                        // credit must be at least the withdrawn amount; otherwise
                                        // it must cover the whole Bal. Examples: Bal 8000 and
                                        // funds 5000, where a credit of 5000 passes and 4000
                                        // fails; Bal 3000 and funds 5000, where 3000 passes and
                                        // 2000 fails.
                                        if (decLoanRequiredBal > currentFundVal)
                                        {
                                            if (decLoanLienBalance < currentFundVal)
                                            {
                                                if (tran == null)
                                                {
                                                    boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                                + strSubAcNo + " Loan A/c :"
                                                                                                                + drow["LnAcParentName"].ToString() + " "
                                                                                                                + drow["LnAccount"].ToString(), connection);
                                                }
                                                else
                                                {
                                                    boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                                + strSubAcNo + " Loan A/c :"
                                                                                                                + drow["LnAcParentName"].ToString() + " "
                                                                                                                + drow["LnAccount"].ToString(), tran);
                                                }

                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (decLoanLienBalance < decLoanRequiredBal)
                                            {
                                                if (tran == null)
                                                {
                                                    boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                                + strSubAcNo + " Loan A/c :"
                                                                                                                + drow["LnAcParentName"].ToString() + " "
                                                                                                                + drow["LnAccount"].ToString(), connection);
                                                }
                                                else
                                                {
                                                    boolIsValidTran &= BusinessHelper.logerror("#CM378", errorData, true, "Deposit A/c No."
                                                                                                                + strSubAcNo + " Loan A/c :"
                                                                                                                + drow["LnAcParentName"].ToString() + " "
                                                                                                                + drow["LnAccount"].ToString(), tran);
                                                }

                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The locker check runs only when every earlier check passed. Each locker pledged
                // against this deposit and not released by the bill date logs its own error.
                if (boolIsValidTran)
                {
                    AcRentMast acRentMast = new AcRentMast();
                    // Single quotes in the sub-account id are doubled so it stays one literal in
                    // the filter, and a null id becomes an empty literal.
                    string strLockerFilter = "DpAcSubId ='" + (strDpAcSubID ?? string.Empty).Replace("'", "''") + "'";
                    if (tran == null)
                    {
                        dsLnAcInfo = acRentMast.getPledgedDpLockerList(strLockerFilter, connection);
                    }
                    else
                    {
                        dsLnAcInfo = acRentMast.getPledgedDpLockerList(strLockerFilter, tran);
                    }

                    if (dsLnAcInfo != null && dsLnAcInfo.Tables[0].Rows.Count > 0)
                    {
                        // strFilter is reused here, so locker rows need ReleaseDT and ReleaseDt
                        // columns (matched without regard to case).
                        DataRow[] drDpWithLocker = dsLnAcInfo.Tables[0].Select(strFilter);
                        foreach (DataRow drLocker in drDpWithLocker)
                        {
                            boolIsValidTran &= BusinessHelper.logerror(string.Empty, "Deposit A/c " + strSubAcNo + " Is leaned to Locker A/c No: " + drLocker["Account"].ToString(), errorData);
                        }
                    }
                }
            }

            return boolIsValidTran;
        }
        #endregion

        #region Other Method
        /// <summary>
        /// For each account in the Voucher table whose AcmastId equals its AcHeadId, checks that
        /// the new net debit beyond the pre-edit voucher does not exceed the stored balance. It
        /// then checks accounts that were dropped from the voucher on edit. Returns false at the
        /// first failing account and logs nothing to errorData.
        /// </summary>
        private bool depositBalanceValidation(DataSet ds, ErrorData errorData, IDbTransaction tran, DataBase dataBase, EntryEnum entry)
        {
            bool isValidTran = true;
            decimal decDrSum = 0;
            decimal decCrSum = 0;
            decimal decCumBalance = 0;
            decimal decAcBalance = 0;
            decimal decCumAdjustment = 0;
            decimal decCumRequirement =0;

            string strQuery;
            DataRow[] drSelectedrow;

            Account account = new Account();
            DataTable dtb = null;
            DataSet oldDs;

            // For edit and delete, a copy with RejectChanges restores the Voucher table to its
            // last accepted state: added rows go, and modified and deleted rows come back. New
            // entries have no earlier version.
            if (entry != EntryEnum.New)
            {
                oldDs = ds.Copy();
                oldDs.RejectChanges();
                dtb = oldDs.Tables["Voucher"];
            }

            // The marker column is added to the copy only, so the caller's dataset is left
            // unchanged.
            if (dtb != null)
                createFlagValidColumn(dtb);

            DataSetHelper dsh = new DataSetHelper();
            // The new voucher is grouped by sub-account and parent, keeping only lines with R null
            // or 0 whose AcmastId equals AcHeadId.
            DataTable dtbSummary = dsh.SelectGroupByInto("VoucherSummary", ds.Tables["Voucher"], "AcSubId,AcmastId,sum(Dr) Dr,sum(Cr) Cr", "(R IS NULL OR R = 0) and acmastid = acheadid ", "acsubid,AcmastId");
            foreach (DataRow dr in dtbSummary.Rows)
            {
                decDrSum = dr["Dr"] == System.DBNull.Value ? 0 : decimal.Parse(dr["Dr"].ToString());
                decCrSum = dr["Cr"] == System.DBNull.Value ? 0 : decimal.Parse(dr["Cr"].ToString());
                decCumAdjustment = 0;
                decCumBalance = 0;

                if (!(dtb == null || dtb.Rows.Count == 0))
                {
                    strQuery = "AcSubId = '" + dr["AcSubId"] + "' AND AcmastId ='" + dr["AcmastId"] + "'";
                    drSelectedrow = dtb.Select(strQuery);
                    if (drSelectedrow.Length > 0)
                    {
                        foreach (DataRow drd in drSelectedrow)
                        {
                            // Marks the old line as still present, so the second pass leaves it
                            // out.
                            drd["Flagvalid"] = 1;
                            decCumAdjustment += drd["Cr"] == System.DBNull.Value ? 0 : decimal.Parse(drd["Cr"].ToString());
                            decCumBalance += drd["Dr"] == System.DBNull.Value ? 0 : decimal.Parse(drd["Dr"].ToString());
                        }
                    }
                }

   
                // Reads the stored balance with the parent id used as both the parent and the head
                // argument, over all locations and sections.
                decAcBalance = account.getTotAcBalance(dr["AcmastId"].ToString(), dr["AcmastId"].ToString(), dr["AcSubId"].ToString(), "#ALL", "#ALL");

                // Example: new Dr 5000, old Dr 3000, new Cr 0, old Cr 0 gives a requirement of
                // 2000. A stored balance of 1500 fails, and 2000 passes.
                decCumRequirement = decDrSum - decCumBalance - decCrSum + decCumAdjustment;

                if (decCumRequirement > decAcBalance)
                {
                    // The flag is set to false and the loop ends at the first failing account.
                    isValidTran = false;
                    if (!isValidTran)
                        break;
                }
            }

            if (dtb != null)
            {
                // Old lines still at Flagvalid 0 belong to accounts removed from the voucher.
                // Removing them reverses their effect, so the requirement is their credit minus
                // their debit; for example, an old Cr 2000 on an account with balance 1500 fails.
                DataTable dtbOldVoucherSummary = dsh.SelectGroupByInto("OldVoucherSummary", dtb, "AcSubId,AcmastId,sum(Dr) Dr,sum(Cr) Cr ", "Flagvalid=0 AND (R IS NULL OR R = 0) AND Acmastid = acheadid", "AcSubId,AcmastId");
                foreach (DataRow drd in dtbOldVoucherSummary.Rows)
                {
                    decDrSum = drd["Dr"] == System.DBNull.Value ? 0 : decimal.Parse(drd["Dr"].ToString());
                    decCrSum = drd["Cr"] == System.DBNull.Value ? 0 : decimal.Parse(drd["Cr"].ToString());
                    decAcBalance = account.getTotAcBalance(drd["AcmastId"].ToString(), drd["AcmastId"].ToString(), drd["AcSubId"].ToString(), "#ALL", "#ALL");
                    decCumRequirement = 0 - decDrSum + decCrSum;
                    if (decCumRequirement > decAcBalance)
                    {
                        isValidTran = false;
                        if (!isValidTran)
                            break;
                    }
                }
                // The marker column is removed again once both passes are done.
                removeFlagValidColumn(dtb);
            }

            return isValidTran;
        }

        /// <summary>
        /// Adds an Int32 marker column named Flagvalid with default 0 unless a FlagValid column
        /// already exists (the check ignores case). Existing rows take the default, so every old
        /// line starts unmatched.
        /// </summary>
        private void createFlagValidColumn(DataTable dtb)
        {
            DataColumnCollection dataColumnCollection = dtb.Columns;
            if (dataColumnCollection.Contains("FlagValid") == false)
            {
                DataColumn dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.Int32");
                dc.ColumnName = "Flagvalid";
                dc.DefaultValue = 0;
                dtb.Columns.Add(dc);
            }
        }

        /// <summary>
        /// Removes the marker only when CanRemove allows it; a column used by an expression,
        /// relation or constraint stays in place.
        /// </summary>
        private void removeFlagValidColumn(DataTable dtb)
        {
            DataColumnCollection dataColumnCollection = dtb.Columns;
            if (dataColumnCollection.Contains("FlagValid"))
                if (dataColumnCollection.CanRemove(dataColumnCollection["FlagValid"]))
                    dataColumnCollection.Remove("FlagValid");
        }
        #endregion
    }
}
