/*
 * Computes deposit interest for the accounts under one account group. getSDInterest loads the
 * accounts whose ledger balance at toDate is not zero. It asks DpInterest for each account's
 * interest over the period, writes the rounded amount and status columns, and returns only rows
 * with interest. getSDInterestDueList unpacks a DpIntDueListProperty into that call.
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
    /// <summary>
    /// Summary description for SDBaseBL.
    /// </summary>
    public class SDBaseBl
    {
        public SDBaseBl()
        {
        }


        /// <summary>
        /// Returns all a/cs of a BL, A/C which has Opening 
        /// from- todate 
        /// and intrest
        /// </summary>
        /// <param name="acParentID"></param> ac group
        /// <param name="acSubID"></param> ac sub
        /// <param name="extraFilterCondi"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="intRate"></param>
        /// <param name="yrStartDt"></param>
        /// <returns></returns>
        public DataSet getSDInterest(String acParentID, string acSubID, string extraFilterCondi, string fromDate, string toDate, decimal intRate, string yrStartDt)
        {
            ///"LEDGBALANCE.BAL <> 0" -sumbalance must be greater than 0
            string filterString = "DepositViewAll.AcParentId ='" + (acParentID ?? string.Empty).Replace("'", "''") + "'" ;
            // An optional sub account and extra condition narrow the group filter. The sub id has
            // its quotes doubled, while extraFilterCondi is appended as written.
            if (!string.IsNullOrEmpty(acSubID))
            {
                filterString = filterString + " AND DepositViewAll.AcmastId ='" + acSubID.Replace("'", "''") + "'";
            }
            if(!string.IsNullOrEmpty(extraFilterCondi))
            {
                filterString += " AND " + extraFilterCondi;
            }
            DepositMast depoMast = new DepositMast();
            // The second filter keeps only accounts whose LEDGBALANCE.BAL is not zero.
            DataSet mastDS = depoMast.getDepositMastAllDetailWITHBAL(filterString, "LEDGBALANCE.BAL <> 0", toDate, yrStartDt);

            ////set columns for interst calucaltion
            mastDS.Tables[0].Columns.Add("AMOUNT", typeof(decimal));
            mastDS.Tables[0].Columns["AMOUNT"].DefaultValue = 0;

            mastDS.Tables[0].Columns.Add("LINEREMARK", typeof(string));

            DpStatus dpStatus = new DpStatus();
            // addStatusColumns must run before the loop, which writes _INTFROMDT, _BOOKBEGDT and
            // _BALINT.
            dpStatus.addStatusColumns(mastDS.Tables[0]);
            DpInterest dpInt = new DpInterest();
            DataSet intDS;
            decimal intAmount = 0;
            foreach (DataRow dr1 in mastDS.Tables[0].Rows)
            {
                intAmount = 0; //newly added for getting correct results.
                // An intRate of 0 makes each account use its own IntRate column; any other value
                // applies to every account. A null collectorSubID is passed on as null.
                intDS = dpInt.getDpIntStatusByDpIntCalcType(dr1["AcParentId"].ToString(),
                    dr1["AcmastId"].ToString(),
                    dr1["LocId"].ToString(),
                    dr1.IsNull("collectorSubID") ? null : dr1["collectorSubID"].ToString(),
                    fromDate, toDate, (intRate == 0 ? decimal.Parse(dr1["IntRate"].ToString()) : intRate));
                dr1["AMOUNT"] = 0;
                if ((intDS != null) && (intDS.Tables[0].Rows.Count != 0))
                {
                    // Only the first result row is read. Math.Round on a decimal rounds halves to
                    // the even neighbour, so 12.5 becomes 12 and 13.5 becomes 14.
                    intAmount = Math.Round(decimal.Parse(intDS.Tables[0].Rows[0]["INTAMOUNT"].ToString()));
                    dr1["_INTFROMDT"] = fromDate; //overwrite intFromDt as done for SB for subList.GroupBy("_INTFROMDT")
                    dr1["_BOOKBEGDT"] = intDS.Tables[0].Rows[0]["BOOKBEGDT"];
                }

                dr1["AMOUNT"] = intAmount;
                dr1["_BALINT"] = intAmount;
            }

            // Accounts with no result rows, or with zero interest, keep AMOUNT 0 and are removed
            // here.
            DataRow[] removerows = mastDS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            if (removerows.Length > 0)
            {
                TableHelper.deleteRows(removerows);
            }
            return mastDS;
        }

        /// <summary>
        /// Unlike the savings due list, this passes dpFromDate and does not pass dpLocID.
        /// </summary>
        public DataSet getSDInterestDueList(DpIntDueListProperty dpIntDueListProperty,string yrStartDt)
        {
            return getSDInterest(dpIntDueListProperty.dpAcmastID, dpIntDueListProperty.dpAcSubID, dpIntDueListProperty.dpExtraFilterExpr
                , dpIntDueListProperty.dpFromDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntRate,yrStartDt);
        }

    }
}
