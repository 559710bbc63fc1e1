/*
 * Computes interest due on SSD deposit accounts and returns it as a DataSet. getSSDInterest builds
 * a filter string and loads the matching accounts with a nonzero ledger balance from DepositMast.
 * It adds the result columns, then asks DpInterest for each account's interest and records the
 * rounded amount and the date the interest runs from. Rows whose amount ends at zero are removed
 * before return. getSSDInterestDueList only unpacks a DpIntDueListProperty into the same call.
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
    public class SSDBaseBl
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted literal it is spliced
        /// into; null comes back as null, which string concatenation then turns into an empty
        /// literal.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataSet getSSDInterest(string acParentID, string acSubID, string extraFilterCondi, string fromDate, string toDate, decimal intRate, string yrStartDt)
        {
            string strExpr;
            strExpr = "DepositViewAll.AcParentId ='" + escapeSql(acParentID) + "'";
            if (!String.IsNullOrEmpty(acSubID))
            {
                strExpr = strExpr + " AND DepositViewAll.AcmastId ='" + escapeSql(acSubID) + "'";
            }
            if (!String.IsNullOrEmpty(extraFilterCondi))
            {
                // extraFilterCondi is appended verbatim, so it must already be a complete filter
                // fragment with its own quoting.
                strExpr = strExpr + " AND " + extraFilterCondi;
            }

            DataSet DS;
            DepositMast depositMast = new DepositMast();
            // The second argument keeps only accounts whose ledger balance is not zero; toDate and
            // yrStartDt go to DepositMast unchanged.
            DS = depositMast.getDepositMastAllDetailWITHBAL(strExpr, "LEDGBALANCE.BAL <> 0", toDate, yrStartDt);

            DS.Tables[0].Columns.Add("AMOUNT", typeof(decimal));
            DS.Tables[0].Columns["AMOUNT"].DefaultValue = 0;
            DS.Tables[0].Columns.Add("LINEREMARK", typeof(string));
            
            DpStatus dpStatus = new DpStatus();
            // The loop below writes _BALINT, _INTFROMDT and _BOOKBEGDT, so these columns must
            // exist on the table after this call.
            dpStatus.addStatusColumns(DS.Tables[0]);
                        
            DpInterest dpInterest = new DpInterest();
            DataSet dsInterest;
            decimal intAmt=0;

            string startDate;
            BLL.Loc objLoc;
            foreach (DataRow dr in DS.Tables[0].Rows)
            {
                intAmt = 0;
                // Reset from the caller's fromDate on every row, because the fallbacks below
                // overwrite it for each account.
                string rowFromDate = fromDate;
                
                // A zero intRate means each account's own IntRate column is used; any other value
                // overrides it for every row.
                dsInterest = dpInterest.getDpIntStatusByDpIntCalcType(dr["AcParentId"].ToString(), dr["AcmastId"].ToString()
                    , dr["LocId"].ToString(), dr.IsNull("collectorSubID") ? null : dr["collectorSubID"].ToString()
                    , rowFromDate, toDate, ((intRate == 0) ? decimal.Parse(dr["IntRate"].ToString()) : intRate));

                dr["AMOUNT"] = 0;
                dr["_BALINT"] = 0;
                if (!(dsInterest == null) && !(dsInterest.Tables[0].Rows.Count == 0))
                {
                    // Math.Round with no mode rounds halves to even: 1234.5 becomes 1234 and
                    // 1235.5 becomes 1236.
                    intAmt = Math.Round(decimal.Parse(dsInterest.Tables[0].Rows[0]["INTAMOUNT"].ToString()));
                    if (rowFromDate == null)
                    {
                        rowFromDate = dpInterest.getIntUpToDate(dr["AcmastId"].ToString(), toDate);
                    }

                    objLoc = new BLL.Loc();
                    startDate = objLoc.getBookBeginingDate(dr["LocId"].ToString());
                    // Order matters: a null from date first takes the interest-paid-up-to date, a
                    // null or empty result falls back to the book beginning date, and any date
                    // earlier than the book beginning is raised to it.
                    if (rowFromDate == null || rowFromDate == string.Empty)
                    {
                        rowFromDate = startDate;
                    }
                    if (DateTime.Parse(rowFromDate) < DateTime.Parse(startDate))
                    {
                        rowFromDate = startDate;
                    }
                    dr["_INTFROMDT"] = rowFromDate;
                    dr["_BOOKBEGDT"] = dsInterest.Tables[0].Rows[0]["BOOKBEGDT"];
                    
                }
                // An account with no interest row keeps intAmt at 0 and is dropped by the
                // selection below.
                dr["AMOUNT"] = intAmt;
                dr["_BALINT"] = intAmt;
            }
            
            // Rows are selected after the loop instead of being removed inside it, since changing
            // Rows while foreach enumerates it would throw.
            DataRow[] drows = DS.Tables[0].Select("AMOUNT IS NULL OR AMOUNT = 0");
            if (drows.Length > 0)
            {
                TableHelper.deleteRows(drows);
            }

            return DS;
        }

        /// <summary>
        /// dpAcmastID is passed as the parent account id and dpAcSubID as the sub account id.
        /// </summary>
        public DataSet getSSDInterestDueList(DpIntDueListProperty dpIntDueListProperty, string yrStartDt)
        {
            return getSSDInterest(dpIntDueListProperty.dpAcmastID, dpIntDueListProperty.dpAcSubID
                , dpIntDueListProperty.dpExtraFilterExpr, dpIntDueListProperty.dpFromDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntRate, yrStartDt);
        }

    }
}
