/*
 * Builds a report table of deposit accounts under one parent account whose ledger balance is not
 * zero, and fills in each account's interest for a date range. The second method unpacks a
 * due-list property object and forwards its fields to the first. Accounts whose computed interest
 * comes out as zero are removed before the table is returned.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Deposit.DAL;
using Deposit.Model;
using BusinessRules;
using Common;
using DataAccess;
using SmUtils;

namespace Deposit
{
    public class PFDBaseBl
    {

        /// <summary>
        /// Single quotes in the account ids are doubled before they are placed into the filter
        /// string, while extraFilterCondi is appended exactly as given.
        /// </summary>
        public DataSet getPFDInterest(string acParentID, string acSubID, string extraFilterCondi,
            string fromDate, string toDate, decimal intRate, string yrStartDt)
        {

            //Declaration of the varaibles
            string filterString = "DepositViewAll.AcParentId ='" + (acParentID == null ? null : acParentID.Replace("'", "''")) + "'";
            if (!string.IsNullOrEmpty(acSubID))
            {
                filterString = filterString + " AND DepositViewAll.AcmastId ='" + acSubID.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(extraFilterCondi))
            {
                filterString = filterString + " AND " + extraFilterCondi;
            }

            //Sample for getting mast List
            DepositMast depmast = new DepositMast();
            // The second argument is a separate balance condition, so only accounts with a
            // non-zero ledger balance up to toDate come back.
            DataSet mastDS = depmast.getDepositMastAllDetailWITHBAL(filterString, "LEDGBALANCE.BAL <> 0", toDate,yrStartDt);

            mastDS.Tables[0].Columns.Add("AMOUNT", typeof(System.Decimal));
            mastDS.Tables[0].Columns["AMOUNT"].DefaultValue = 0;

            mastDS.Tables[0].Columns.Add("LINEREMARK", typeof(System.String));

            DpStatus dpStatus = new DpStatus();
            // This runs before the loop, which writes underscore-prefixed status columns into the
            // same table.
            dpStatus.addStatusColumns(mastDS.Tables[0]);

            DpInterest dpInterestBl = new DpInterest();
            DataSet dsInterest = null;

            decimal intAmount = 0;
            foreach (DataRow dr in mastDS.Tables[0].Rows)
            {
                intAmount = 0;

                // An intRate of 0 means each account's own IntRate is used; for example, with
                // intRate 0 and a row IntRate of 7.5, the rate passed is 7.5.
                dsInterest = dpInterestBl.getDpIntStatusByDpIntCalcType(dr["AcParentId"].ToString(), dr["AcmastId"].ToString(), dr["LocId"].ToString(),
                    (dr.IsNull("collectorSubID") ? null : dr["collectorSubID"].ToString()), fromDate, toDate, (intRate == 0 ? decimal.Parse(dr["IntRate"].ToString()) : intRate));

                dr["AMOUNT"] = 0;


                if ((dsInterest != null) && (dsInterest.Tables[0].Rows.Count != 0))
                {
                    // Math.Round with no mode rounds to the nearest whole number, with halves
                    // going to the even number, so 122.5 becomes 122 and 123.5 becomes 124.
                    intAmount = Math.Round(decimal.Parse(dsInterest.Tables[0].Rows[0]["INTAMOUNT"].ToString()));
                    dr["_INTFROMDT"] = fromDate;
                    dr["_BOOKBEGDT"] = dsInterest.Tables[0].Rows[0]["BOOKBEGDT"];
                }

                dr["AMOUNT"] = intAmount;
                dr["_BALINT"] = intAmount;

            }

            // Rows left at zero, because no interest row was found or the rounded amount was 0,
            // are dropped from the result.
            DataRow[] Drs = mastDS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            if (Drs.Length > 0)//if this dr has no interest amount, then delete that row
            {
                TableHelper.deleteRows(Drs);
            }

            return mastDS;
        }

        #region Deposit Report



        public DataSet getPFDInterestDueList(DpIntDueListProperty dpIntDueListProperty,string yrStartDt)
        {
            return getPFDInterest(dpIntDueListProperty.dpAcmastID, dpIntDueListProperty.dpAcSubID,
              dpIntDueListProperty.dpExtraFilterExpr,
              dpIntDueListProperty.dpFromDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntRate,yrStartDt);
        }





        #endregion

    }
}
