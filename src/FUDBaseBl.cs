/*
 * Calculates simple interest on a unit-based deposit as of a status date and returns it as a
 * single-row table, or null when the interest works out to zero.
 */
using System;
using System.Data;
using BusinessRules;
using Common;
using Deposit.Model;
using b = BusinessRules.BusinessHelper;

namespace Deposit
{
    public class FUDBaseBl
    {
        public DataSet getFudInterest(DpStatusProperty dpStatusProperty)
        {
            decimal totInterest = 0;
            decimal intRate = 0;
            decimal fudAmt = 0;

            var configMast = new ConfigMast();
            // #CM775 is read as the minimum number of days the deposit must have run. Below it,
            // interest stays 0 and the method returns null.
            int valNDays = (int)configMast.getAcConfigNByAcMastID("#CM775", dpStatusProperty.dpAcmastId, null, null, dpStatusProperty.dpAcOpenDate);

            int matDays =
                Utility.dayDifference(DateTime.Parse(dpStatusProperty.dpAcOpenDate),
                                      DateTime.Parse(dpStatusProperty.dpStatusUpToDate));
            string intUptoDt = null;
            DataSet dst = null;
            if (matDays >= valNDays)
            {
                intRate = dpStatusProperty.dpIntRate;
                // Before maturity, the unit base rate applies up to the status date. On or after
                // maturity, the deposit rate applies and days are counted only up to the maturity
                // date.
                if (DateTime.Parse(dpStatusProperty.dpStatusUpToDate) <
                    DateTime.Parse(dpStatusProperty.dpMaturityDate))
                {
                    intRate = dpStatusProperty.dpUnitBaseIntRate;
                    intUptoDt = dpStatusProperty.dpStatusUpToDate;
                }
                else
                {
                    matDays =
                        Utility.dayDifference(DateTime.Parse(dpStatusProperty.dpAcOpenDate),
                                              DateTime.Parse(dpStatusProperty.dpMaturityDate));
                    intUptoDt = dpStatusProperty.dpMaturityDate;
                }

                fudAmt = dpStatusProperty.dpUnit * dpStatusProperty.dpUnitRate;
                // The amount is units times unit rate. For 10 units at 1000 held 365 days at 7.3%,
                // this gives 10000 * 7.3 * 365 / 36500 = 730.
                totInterest = fudAmt * intRate * matDays / 36500;
                totInterest = Utility.roundToNearest(totInterest, 0);
            }
            if (totInterest != 0)
            {
                dst = new DataSet();
                DataTable myDataTable = new DataTable();

                b.createColumn(myDataTable, "_DRUNITAMOUNT", "DECIMAL");
                b.createColumn(myDataTable, "_TOTINT", "DECIMAL");
                b.createColumn(myDataTable, "_CALEDINTRATE", "DECIMAL");
                b.createColumn(myDataTable, "_UNITRATE", "DECIMAL");
                b.createColumn(myDataTable, "_INTFDT", "DATETIME");
                b.createColumn(myDataTable, "_INTUPTODT", "DATETIME");
                myDataTable.Columns.Add("_DRUNIT", typeof (int));
                myDataTable.Columns.Add("_INTDAYS", typeof(int));
                dst.Tables.Add(myDataTable);
                // Rows.Add fills columns by position, so this value order must match the column
                // order above, with the two int columns last.
                dst.Tables[0].Rows.Add(fudAmt, totInterest, intRate, dpStatusProperty.dpUnitRate, dpStatusProperty.dpAcOpenDate,
                       intUptoDt, dpStatusProperty.dpUnit, matDays);
            }
            return dst;
        }
    }
}
