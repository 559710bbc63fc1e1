/*
 * Computes interest due on TD deposit accounts and returns it as a DataSet, and forwards
 * due-amount requests to DepositHelper. getTDInterest loads the accounts that have a nonzero
 * ledger balance. For each account it picks one of two methods by the config value under #CM503.
 * When that value is 1, interest is summed over each VoDepoDet reference entry with a positive
 * balance; otherwise the amount comes from the DpInterest lookup. Each result goes into AMOUNT and
 * _BALINT, and rows left at zero are removed. getTDInterestDueList unpacks a DpIntDueListProperty
 * into the same call.
 */
using System;
using System.Linq;
using System.Data;
using Deposit.DAL;
using Deposit.Model;
using BLL = BusinessRules;
using Common;
using SmUtils;

namespace Deposit
{
    public class TDBaseBl
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted filter literal; null
        /// stays null.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Hands every argument unchanged to DepositHelper.getCommonDpDueAmount and returns its
        /// result.
        /// </summary>
        public decimal getTDDueAmount(string acParentID, string acmastID, string subAcLocID, string acopenDt
            , decimal instAmt, int instPrd, int instPrdtype, string statusDt,int int_AmountType)
        {
            DepositHelper blHelper = new DepositHelper();
            return blHelper.getCommonDpDueAmount(acParentID, acmastID, subAcLocID, acopenDt, instAmt, instPrd, instPrdtype, statusDt, int_AmountType);
        }

        public DataSet getTDInterest(string acParentID, string acSubID, string extraFilterCondi, string fromDate, string toDate, decimal intRate, string yrStartDt)
        {
            string strExpr;
            strExpr = "DepositViewAll.AcParentId ='" + escapeSql(acParentID) + "'";
            if (!String.IsNullOrEmpty(acSubID))
            {
                strExpr = strExpr + " AND DepositViewAll.AcmastId ='" + escapeSql(acSubID) + "'";
            }
            if (!String.IsNullOrEmpty(extraFilterCondi))
            {
                strExpr = strExpr + " AND " + extraFilterCondi;
            }

            DataSet DS;
            DepositMast depositMast = new DepositMast();
            DS = depositMast.getDepositMastAllDetailWITHBAL(strExpr, "LEDGBALANCE.BAL <> 0", toDate, yrStartDt);

            DS.Tables[0].Columns.Add("AMOUNT", typeof(decimal));
            DS.Tables[0].Columns["AMOUNT"].DefaultValue = 0;
            DS.Tables[0].Columns.Add("LINEREMARK", typeof(string));

            DpStatus dpStatus = new DpStatus();
            dpStatus.addStatusColumns(DS.Tables[0]);

            BusinessRules.ConfigMast blconfig = new BusinessRules.ConfigMast();
            // Read once before the loop; only the value 1 selects the reference-wise calculation,
            // and any other value uses the DpInterest lookup.
            int refWiseInt = (int)blconfig.getConfigNByID("#CM503");
            DpStatusDB depstatusHelperdb = new DpStatusDB();
            string strExprTableAt, strExprAt, fdt, mdt;
            DataRow[] refRows;
            DataSet dsVoDepoDet;
            decimal atbalance;
            decimal intAmt = 0;
            int noOfDays;
            DpInterest dpInterest = new DpInterest();
            DataSet dsInterest;
            foreach (DataRow dr in DS.Tables[0].Rows)
            {
                intAmt = 0;
                // A zero intRate means the account's own IntRate is used; otherwise the caller's
                // rate applies to every account.
                decimal rowIntRate = ((intRate == 0) ? decimal.Parse(dr["IntRate"].ToString()) : intRate);
                if (refWiseInt == 1)
                {
                    // Filters on the caller's acParentID and acSubID, not on the current row, so
                    // each pass of the loop runs the same query; the row's own account is picked
                    // out of the result by AcSubId below.
                    strExprTableAt = "VoDepoDet.AcmastId ='" + escapeSql(acParentID) + "'";
                    strExprTableAt = strExprTableAt + " AND VoDepoDet.EffectDT <='" + escapeSql(toDate) + "'";

                    if (!String.IsNullOrEmpty(acSubID))
                    {
                        strExprTableAt = strExprTableAt + " AND VoDepoDet.AcSubId ='" + escapeSql(acSubID) + "'";
                    }

                    dsVoDepoDet = depstatusHelperdb.getVodepoRefWiseAcTransactionList(strExprTableAt, "VoDepoRef.Dt");
                    strExprAt = "AcSubId ='" + dr["AcmastId"] + "'";
                    // Sorted by Dt; an account with no reference rows keeps intAmt at 0 and is
                    // removed at the end.
                    refRows = dsVoDepoDet.Tables[0].Select(strExprAt, "Dt");
                    if (refRows.Length > 0)
                    {
                        // no from date: from the interest paid up to, else the books' beginning, as the lookup below
                        string rowFromDate = fromDate ?? dpInterest.getIntUpToDate(dr["AcmastId"].ToString(), toDate);
                        if (rowFromDate == string.Empty)
                        {
                            rowFromDate = new BLL.Loc().getBookBeginingDate(dr["LocId"].ToString());
                        }
                        // DateTime.Parse throws on a null or unparsable string, so the fallbacks
                        // above must leave a date here.
                        DateTime tmpIntCalFromDt = DateTime.Parse(rowFromDate);
                        DateTime tmpIntCalToDt = DateTime.Parse(toDate);
                        intAmt = 0;
                        foreach (DataRow drA in refRows)
                        {
                            atbalance = decimal.Parse(drA["Refbal"].ToString());
                            // Entries with a zero or negative Refbal add no interest.
                            if (atbalance > 0)
                            {
                                DateTime tmpTransactionDate = DateTime.Parse(drA["Dt"].ToString());
                                DateTime tmpMaturityDt = DateTime.Parse(drA["MatDt"].ToString());
                                // Interest starts at the later of the entry date and the
                                // calculation from date. It ends at the maturity date if that
                                // falls on or before toDate, else at the day after toDate.
                                fdt = tmpTransactionDate < tmpIntCalFromDt ? rowFromDate : drA["Dt"].ToString();
                                mdt = tmpMaturityDt <= tmpIntCalToDt ? drA["MatDt"].ToString() : DateTime.Parse(toDate).AddDays(1).ToString();
                                noOfDays = Utility.dayDifference(DateTime.Parse(fdt), DateTime.Parse(mdt));
                                if (noOfDays > 0)
                                {
                                    // Simple interest with the rate as a yearly percentage over a
                                    // 365-day year: a balance of 10000 at 7.3 for 100 days gives
                                    // 10000 * 7.3 * 100 / 36500 = 200.
                                    intAmt = intAmt + atbalance * rowIntRate * noOfDays / 36500;
                                    // The running total is rounded to a whole amount, half to
                                    // even, after each entry, so fractions do not carry over
                                    // between entries.
                                    intAmt = decimal.Round(intAmt,0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Passes the caller's fromDate directly, without the paid-up-to and
                    // book-beginning fallbacks used in the reference-wise path.
                    dsInterest = dpInterest.getDpIntStatusByDpIntCalcType(dr["AcParentId"].ToString(), dr["AcmastId"].ToString()
                        , dr["LocId"].ToString(), dr.IsNull("collectorSubID") ? null : dr["collectorSubID"].ToString()
                        , fromDate, toDate, rowIntRate);

                    dr["AMOUNT"] = 0;
                    if (!(dsInterest == null) && !(dsInterest.Tables[0].Rows.Count == 0))
                    {
                        intAmt = Math.Round(decimal.Parse(dsInterest.Tables[0].Rows[0]["INTAMOUNT"].ToString()));
                        dr["_INTFROMDT"] = fromDate;
                        dr["_BOOKBEGDT"] = dsInterest.Tables[0].Rows[0]["BOOKBEGDT"];

                    }
                }
                // In the reference-wise path _INTFROMDT and _BOOKBEGDT are never set, so only
                // AMOUNT and _BALINT carry its result.
                dr["AMOUNT"] = intAmt;
                dr["_BALINT"] = intAmt;
            }

            // Selected after the loop rather than removed inside it, because changing Rows during
            // the foreach would throw.
            DataRow[] drows = DS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            if (drows.Length > 0)
            {
                TableHelper.deleteRows(drows);
            }

            return DS;
        }

        /// <summary>
        /// Maps dpAcmastID to the parent account id and dpAcSubID to the sub account id.
        /// </summary>
        public DataSet getTDInterestDueList(DpIntDueListProperty dpIntDueListProperty, string yrStartDt)
        {
            return getTDInterest(dpIntDueListProperty.dpAcmastID, dpIntDueListProperty.dpAcSubID
                , dpIntDueListProperty.dpExtraFilterExpr, dpIntDueListProperty.dpFromDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntRate, yrStartDt);
        }

    }
}
