/*
 * Serves deposit status and register queries by handing parameters to DpStatusDB or DepositMastDB
 * and returning their DataSets, adding logic of its own in only a few places. Ledger lookups
 * either take a caller-built condition string or build one from account, sub-account and date,
 * with single quotes doubled. The leaned-loan balance totals the Bal column of the list query. The
 * interest due list picks a per-product business class from the account's activity code. The
 * location-wise report runs one query per viewable location and merges the results, tagging each
 * row with its location.
 */
using System;
using System.Data;
using BusinessRules;
using Deposit.DAL;
using Common;
using Deposit.Model;
using Common.Model;




namespace Deposit
{
    /// <summary>
    /// Each method creates its own data-access object per call, so no state is kept between calls.
    /// </summary>
    public class DpStatus : DpStatusBase
    {
        /// <summary>
        /// All five strings go to DpStatusDB unchanged; no quotes are doubled here, unlike in the
        /// three-argument ledger overload below.
        /// </summary>
        public DataSet getDepositReceivedRegister(string filterCondiString, string balCondiString, string strToDate, string orderString, string yrStartDt)
        {
            DpStatusDB dpStatusDB = new DpStatusDB();
            return dpStatusDB.getDepositReceivedRegister(filterCondiString, balCondiString, strToDate, orderString, yrStartDt);
        }

        /// <summary>
        /// Traced example: account O'K, sub-account 7 and date D yield AcSubSum.AcmastId ='O''K'
        /// AND AcSubSum.AcHeadId ='O''K' AND AcSubSum.AcSubId ='7' AND AcSubSum.Dt &lt;='D'. A null
        /// argument leaves an empty '' in its place.
        /// </summary>
        public DataSet getDpPrinceTranLedger(string paraAcmastId, string paraAcSubID, string paraDt)
        {
            string condiString = "AcSubSum.AcmastId ='" + escapeSqlValue(paraAcmastId)
                + "' AND AcSubSum.AcHeadId ='" + escapeSqlValue(paraAcmastId) + "'";
            condiString += " AND AcSubSum.AcSubId ='" + escapeSqlValue(paraAcSubID)
                + "' AND AcSubSum.Dt <='" + escapeSqlValue(paraDt) + "'";
            return getDpPrinceTranLedger(condiString);
        }

        /// <summary>
        /// Forwards a ready condition string to DpStatusDB as is, so the caller must escape any
        /// values it embeds.
        /// </summary>
        public DataSet getDpPrinceTranLedger(string paraCondiString)
        {
            DpStatusDB dpStatusDB = new DpStatusDB();
            return dpStatusDB.getDpPrinceTranLedger(paraCondiString);
        }

        /// <summary>
        /// These three overloads differ only in the context they hand DpStatusDB: an open
        /// connection, a transaction, or neither, with null passed for whatever is absent.
        /// </summary>
        public DataSet getLeanedLoanAcListWithBal(string acmastID, string paraClBalDate, string yrStartDt, IDbConnection connection)
        {
            DpStatusDB dpStatus = new DpStatusDB();
            return dpStatus.getLeanedLoanAcListWithBal(acmastID, paraClBalDate, yrStartDt, connection, null);
        }

        public DataSet getLeanedLoanAcListWithBal(string acmastID, string paraClBalDate, string yrStartDt, IDbTransaction tran)
        {
            DpStatusDB dpStatus = new DpStatusDB();
            return dpStatus.getLeanedLoanAcListWithBal(acmastID, paraClBalDate, yrStartDt, null, tran);
        }

        public DataSet getLeanedLoanAcListWithBal(string acmastID, string paraClBalDate, string yrStartDt)
        {
            DpStatusDB dpStatus = new DpStatusDB();
            return dpStatus.getLeanedLoanAcListWithBal(acmastID, paraClBalDate, yrStartDt, null, null);
        }

        /// <summary>
        /// Totals the Bal column of the first table, and the filter 1=1 selects every row. Compute
        /// returns DBNull when there are no rows, which yields 0. For example, balances 150.25 and
        /// -50 give 100.25.
        /// </summary>
        public decimal getLeanedLoanAcBal(string acmastID, string paraClBalDate, string yrStartDt, IDbConnection connection)
        {
            DataSet dsData = getLeanedLoanAcListWithBal(acmastID, paraClBalDate, yrStartDt, connection);

            object sum = dsData.Tables[0].Compute("SUM(Bal)", "1=1");
            return sum == null || sum == DBNull.Value ? 0 : decimal.Parse(sum.ToString());
        }

        /// <summary>
        /// Passing null as the connection makes the list query run with neither a connection nor a
        /// transaction, the same as the three-argument list overload.
        /// </summary>
        public decimal getLeanedLoanAcBal(string acmastID, string paraClBalDate, string yrStartDt)
        {
            return getLeanedLoanAcBal(acmastID, paraClBalDate, yrStartDt, null);
        }

        /// <summary>
        /// Forwards directly; excludeBillMastID reaches DpStatusDB unchanged.
        /// </summary>
        public DataSet getVoDepoRefWiseBalance(string acmastID, string acSubID, string endDt, string excludeBillMastID)
        {
            DpStatusDB dpStatus = new DpStatusDB();
            return dpStatus.getVoDepoRefWiseBalance(acmastID, acSubID, endDt, excludeBillMastID);
        }

        /// <summary>
        /// Chooses the interest due list builder from the trimmed activity code of
        /// dpIntDueListProperty.dpAcmastID. An unmatched code returns a new DataSet with no tables,
        /// so callers should check Tables.Count before indexing.
        /// </summary>
        public DataSet getDepoistIntDueList(DpIntDueListProperty dpIntDueListProperty, string strLocID, string aisCustomerID, string yrstartDT)
        {
            BusinessRules.Account account = new BusinessRules.Account();
            DataSet RetDS = new DataSet();
            switch (account.getAcActIdByID(dpIntDueListProperty.dpAcmastID).Trim())
            {
                case "#FD":
                    FDBaseBl fdBaseBl = new FDBaseBl();

                    // Only customer id "6" sends #FD to the day-wise list, which takes no customer
                    // id; #IFD always uses the regular list.
                    if (aisCustomerID == "6")
                        RetDS = fdBaseBl.getFDInterestDueListDayWise(dpIntDueListProperty, strLocID, yrstartDT);
                    else
                        RetDS = fdBaseBl.getFDInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrstartDT);

                    break;

                case "#IFD":
                    FDBaseBl iFDBaseBl = new FDBaseBl();
                    RetDS = iFDBaseBl.getFDInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrstartDT);
                    break;

                // #CC and #ICC share one handler, as do #RD and #IRD below. From #CD onward the
                // handlers receive only the property and the year start, not the location or
                // customer.
                case "#CC":
                case "#ICC":
                    CCBaseBl cCBaseBl = new CCBaseBl();
                    RetDS = cCBaseBl.getCCInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrstartDT);
                    break;

                case "#PIGMY":
                    PIGMYBaseBl pIGMYBaseBl = new PIGMYBaseBl();
                    RetDS = pIGMYBaseBl.getPIGMYInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrstartDT);
                    break;

                case "#RD":
                case "#IRD":
                    RDBaseBl rDBaseBl = new RDBaseBl();
                    RetDS = rDBaseBl.getRDInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrstartDT);
                    break;

                case "#CD":
                    CDBaseBl cDBaseBl = new CDBaseBl();
                    RetDS = cDBaseBl.getCDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#MATDP":
                    MATDPBaseBl mATDPBaseBl = new MATDPBaseBl();
                    RetDS = mATDPBaseBl.getMATDPInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#MFRFD":
                    MFRFBaseBl mFRFBaseBl = new MFRFBaseBl();
                    RetDS = mFRFBaseBl.getMFRFDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#OD":
                    ODBaseBl oDBaseBl = new ODBaseBl();
                    RetDS = oDBaseBl.getODInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#PD":
                    PDBaseBl pDBaseBl = new PDBaseBl();
                    RetDS = pDBaseBl.getPDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#PFD":
                    PFDBaseBl pFDBaseBl = new PFDBaseBl();
                    RetDS = pFDBaseBl.getPFDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#SD":
                    SDBaseBl sDBaseBl = new SDBaseBl();
                    RetDS = sDBaseBl.getSDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#SSD":
                    SSDBaseBl sSDBaseBl = new SSDBaseBl();
                    RetDS = sSDBaseBl.getSSDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#TD":
                    TDBaseBl tDBaseBl = new TDBaseBl();
                    RetDS = tDBaseBl.getTDInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;

                case "#SB":
                    SBBaseBl sBBaseBl = new SBBaseBl();
                    RetDS = sBBaseBl.getSBInterestDueList(dpIntDueListProperty, yrstartDT);
                    break;
                default:
                    //Nothing to do
                    break;
            }
            return RetDS;
        }

        // For location wise Receipt and Payment report.
        public DataSet getLocationwiseRandD(string strAcHeadList, string strLastFyrEndDt, string strFDt, string strTDt, string strUserid)
        {
            // Starts empty, so if the user has no viewable locations it is returned with no
            // tables.
            DataSet RetDS = new DataSet();
            DataSet tempDS;
            DataColumn dc;
            DpStatusDB dpStatus;
            Loc loc = new Loc();
            DataSet dsLocData = loc.getViewLocationsByUserID(strUserid);

            // Runs one DpStatusDB query per location the user may view, each filtered to that
            // row's ViewLocId.
            foreach (DataRow dr in dsLocData.Tables[0].Rows)
            {
                dpStatus = new DpStatusDB();
                tempDS = dpStatus.getLocationwiseRandD(strAcHeadList, strLastFyrEndDt, strFDt, strTDt, dr["ViewLocId"].ToString());

                //Added Branch Id into the DataSet
                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "BrPFix";
                dc.DefaultValue = dr["ViewLocId"].ToString();
                tempDS.Tables[0].Columns.Add(dc);

                //Added Branch Name into the DataSet
                dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = "BrName";
                dc.DefaultValue = dr["name"].ToString();
                tempDS.Tables[0].Columns.Add(dc);

                // Merge matches tables by name, so rows from each location accumulate in one
                // table. If that table defines a primary key, rows with equal keys are combined
                // instead.
                RetDS.Merge(tempDS);
            }

            return RetDS;
        }

        /// <summary>
        /// Delegates to DepositMastDB rather than DpStatusDB; decAmount and VcTypeId go through
        /// unchanged.
        /// </summary>
        public DataSet getCashTransactionRegister(string condiString, string strFromDt, string strToDt, decimal decAmount, string VcTypeId)
        {
            DepositMastDB depositMastDB = new DepositMastDB();
            return depositMastDB.getCashTransactionRegister(condiString, strFromDt, strToDt, decAmount, VcTypeId);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a SQL string literal; for example,
        /// O'K becomes O''K. Null stays null and then concatenates as an empty string.
        /// </summary>
        private static string escapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
