/*
 * Computes fixed-deposit interest by month or by day, splits a deposit's total interest into a
 * dated payout schedule, and builds interest-due lists for deposit accounts. getFDInterest is the
 * core formula: it gives both the schedule's grand total and each period's amount, and
 * getFDShedule then makes the period amounts add up to that total. calcFDTotalSheduleTotAmount and
 * fillFDShedule take a schedule from getFDShedule, or from CCBaseBl when the interest type is 1,
 * and either sum it or copy it into a caller's table. The two due-list methods load deposits with
 * a non-zero ledger balance and write balance interest into status columns added by DpStatus.
 */
using System;
using System.Data;
using BusinessRules;
using Common;
using DataAccess;
using Deposit.Model;
using SmUtils;
using b = BusinessRules.BusinessHelper;

namespace Deposit
{
    public class FDBaseBl
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted literal of the condition
        /// strings built below; Convert.ToString turns a null value into an empty string.
        /// </summary>
        private static string escapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Simple interest for months over a 12-month year, with the rate in percent. The
        /// discounted form divides by 12 plus the rate fraction instead of 12: for 10000 at 12%
        /// over 6 months the plain result is 10000 * 0.5 * 0.12 = 600, and the discounted one is
        /// 10000 * (6 / 12.12) * 0.12 ≈ 594.06.
        /// </summary>
        private decimal getFDInterestMonthWise(decimal amount, decimal intRate, decimal noofMonth, bool isDiscountedInterest)
        {
            decimal retInterest = 0;
            if (isDiscountedInterest)
            {
                retInterest = amount * (noofMonth / (12 + intRate / 100)) * (intRate / 100);
            }
            else
            {
                retInterest = amount * (noofMonth / 12) * (intRate / 100);
            }

            return retInterest;
        }

        private decimal getFDInterestForMonthPeriod(decimal amount, decimal intRate, DateTime fdt, DateTime tdt)
        {
            int noOfMonth = Utility.monthDifference(fdt, tdt);
            // The month count appears in both numerator and denominator, so for any non-zero count
            // the result is amount * intRate / 100 (10000 at 7.5 gives 750). A zero count makes
            // the decimal divisor zero, which throws DivideByZeroException.
            return (amount * intRate * noOfMonth) / (noOfMonth * 100);
        }

        public decimal getFDMonthWisePeriodMaturityValue(decimal amount, decimal intRate, DateTime fdt, DateTime tdt)
        {
            return amount + getFDInterestForMonthPeriod(amount, intRate, fdt, tdt);
        }

        /// <summary>
        /// Simple interest over a 365-day year with the rate in percent: 10000 at 7.3% for 30 days
        /// gives 10000 * (30 / 365) * 0.073 = 60.
        /// </summary>
        public decimal getFDInterestDayWise(decimal amount, decimal intRate, decimal noofDays, bool isDiscountedInterest)
        {
            decimal retInterest = 0;
            retInterest = amount * (noofDays / 365) * (intRate / 100);
            return retInterest;
        }

        /// <summary>
        /// Interest between two dates, or zero when toDate is before fromDate. With monthOrDay 0,
        /// whole months are charged through getFDInterestMonthWise and leftover days are topped up
        /// day-wise. With 1, only days are counted. Any other value yields zero.
        /// </summary>
        public decimal getFDInterest(decimal amount, decimal intRate, DateTime fromDate, DateTime toDate, int monthOrDay,
                                     bool isDisountedInterest, DateTime intFromDt, DateTime dueDate)
        {
            decimal retInterest = 0;
            if (toDate >= fromDate)
            {
                DateTime fromDateForIntCalc = fromDate;
                if ((monthOrDay == 0)) //Month wise
                {
                    int noOfMonth = Utility.monthDifference(fromDate, toDate);
                    retInterest = getFDInterestMonthWise(amount, intRate, noOfMonth, isDisountedInterest);
                    //Added for FD intrest calculation issue of loan previous disbrsmnt due to FD starting from and disbrsmnt date both are month ending dates
                    if (Utility.isMonthEndDate(fromDate) && Utility.isMonthEndDate(toDate))
                    {
                    }
                    else
                    {
                        // Leftover days are measured from fromDate advanced by the months already
                        // charged. If monthDifference reports 3 months for 15 Jan to 25 Apr, the
                        // day part covers 15 Apr to 25 Apr. When both dates are month ends, only
                        // whole months are charged.
                        fromDate = fromDate.AddMonths(noOfMonth);
                        int noOfdays = Utility.dayDifference(fromDate, toDate);
                        retInterest += getFDInterestDayWise(amount, intRate, decimal.Parse(noOfdays.ToString()), isDisountedInterest);
                    }
                }
                else if ((monthOrDay == 1)) //Day Wise
                {
                    int noOfdays = Utility.dayDifference(fromDate, toDate);
                    retInterest = getFDInterestDayWise(amount, intRate, decimal.Parse(noOfdays.ToString()), isDisountedInterest);
                }
            }
            return retInterest;
        }

        /// <summary>
        /// Rebuilds schedule settings from a deposit row, generates the schedule the same way
        /// fillFDShedule does, and returns the sum of its Amount column. Every column is parsed
        /// from its string form, so a null in any of them except IsShdlEOM makes a Parse call
        /// throw. IsShdlEOM null or 0 means false.
        /// </summary>
        public decimal calcFDTotalSheduleTotAmount(DataRow myDepositRow, string aisCustomerID)
        {
            var dpSheduleProperty = new DpSheduleProperty();
            dpSheduleProperty.dpAmt = decimal.Parse(myDepositRow["DpAmt"].ToString());
            dpSheduleProperty.intRate = decimal.Parse(myDepositRow["IntRate"].ToString());
            dpSheduleProperty.intShdlStartdt = DateTime.Parse(myDepositRow["IntShdlStartdt"].ToString());
            dpSheduleProperty.intwlPrd = int.Parse(myDepositRow["IntwlPrd"].ToString());
            dpSheduleProperty.intwlPrdtype = int.Parse(myDepositRow["IntwlPrdType"].ToString());
            dpSheduleProperty.matDt = DateTime.Parse(Utility.CleanDate(myDepositRow["MatDt"].ToString()));
            dpSheduleProperty.isShdlEOM = ((myDepositRow.IsNull("IsShdlEOM") || (int.Parse(myDepositRow["IsShdlEOM"].ToString()) == 0))
                                               ? false
                                               : true);
            dpSheduleProperty.isDisInt = ((int.Parse(myDepositRow["IsDisInt"].ToString()) == 0) ? false : true);
            dpSheduleProperty.intFromDt = DateTime.Parse(myDepositRow["IntFromDt"].ToString());
            dpSheduleProperty.intRoundOff = decimal.Parse(myDepositRow["IntRoundOff"].ToString());
            dpSheduleProperty.intCalPrdType = int.Parse(myDepositRow["IntCalPrdType"].ToString());
            dpSheduleProperty.intType = int.Parse(myDepositRow["IntType"].ToString());

            //ADDED FOR CHECKING FD SHEDULED TOT AMOUNT EQUALS TO FD PRINCIPAL AMOUNT FOR FD OR EQUALS TO CUM.INTEREST AMT FOR CC
            DataSet myDataSet = new DataSet();

            // Interest type 1 takes its schedule from CCBaseBl; every other type uses
            // getFDShedule.
            if (dpSheduleProperty.intType == 1) //CC
            {
                var ccBaseBl = new CCBaseBl();
                myDataSet = ccBaseBl.getCCShedule(dpSheduleProperty);
            }
            else
            {
                myDataSet = getFDShedule(dpSheduleProperty, aisCustomerID);
            }

            var totalSheduleAmount = myDataSet.Tables[0].Compute("SUM(Amount)", null);
            // Compute returns DBNull when the schedule has no rows, and that case is reported as
            // 0.
            return (totalSheduleAmount == DBNull.Value) ? 0 : decimal.Parse(totalSheduleAmount.ToString());
        }

        /// <summary>
        /// Builds an interest-due list by straight day count instead of through the status engine.
        /// Deposits whose AcParentId equals dpAcmastID, optionally filtered by location, are loaded
        /// with balances as of dpToDate. Each row gets _BALINT, which is accrued minus paid
        /// interest, or 0 with the overpayment in _TotExcessPaidInt.
        /// </summary>
        public DataSet getFDInterestDueListDayWise(DpIntDueListProperty dpIntDueListProperty, string strLocid, string yrStartDT)
        {
            string condiStr = "DepositViewAll.AcParentId ='" + escapeSqlValue(dpIntDueListProperty.dpAcmastID) + "'";
            // An empty location or the value #ALL leaves the condition without a location filter.
            if ((string.IsNullOrEmpty(dpIntDueListProperty.dpLocID) == false) && (dpIntDueListProperty.dpLocID != "#ALL"))
            {
                condiStr = condiStr + " AND DepositViewAll.LocId ='" + escapeSqlValue(dpIntDueListProperty.dpLocID) + "'";
            }
            var depositMast = new DepositMast();

            DataSet myDataSet = depositMast.getDepositMastAllDetailWITHBAL(condiStr, "LEDGBALANCE.BAL <> 0",
                                                                           dpIntDueListProperty.dpToDate, yrStartDT);
            var dpStatus = new DpStatus();
            // This runs before the loop, and the _BALINT and _TotExcessPaidInt writes below rely
            // on those columns being present.
            dpStatus.addStatusColumns(myDataSet.Tables[0]);
            var dpInterestBaseBL = new DpInterest();

            foreach (DataRow myRow in myDataSet.Tables[0].Rows)
            {
                decimal allShedualeAmt = 0;
                decimal intPaid = 0;
                decimal accruedInt = 0;
                string dpAccountId = myRow["Acmastid"].ToString();
                string dueFromDt = myRow["IntFromDt"].ToString();
                string dueLocId = myRow["LocId"].ToString();
                decimal dpAmt = decimal.Parse(myRow["DpAmt"].ToString());
                decimal intRate = decimal.Parse(myRow["IntRate"].ToString());

                allShedualeAmt = dpInterestBaseBL.getDpTotIntSheduleAmount(dpAccountId, null);
                intPaid = dpInterestBaseBL.getTotalPaidInterest(dpAccountId, dpIntDueListProperty.dpToDate, dueFromDt,
                                                                dueLocId, strLocid);
                // Days run from the row's IntFromDt to dpToDate, plus one when includeEndDt is
                // set, so that the end date also earns interest.
                int noOfDay = Utility.dayDifference(DateTime.Parse(dueFromDt),
                                                    DateTime.Parse(dpIntDueListProperty.dpToDate));
                if (dpIntDueListProperty.includeEndDt == true)
                {
                    noOfDay = noOfDay + 1;
                }
                // Simple interest over a 365-day year, rate in percent: 100000 at 7.3% for 100
                // days gives 100000 * 7.3 * 100 / 36500 = 2000. The cap below keeps accrual from
                // exceeding the deposit's total scheduled interest.
                accruedInt = (dpAmt*intRate*noOfDay)/36500;
                if (allShedualeAmt < accruedInt)
                {
                    accruedInt = allShedualeAmt;
                }
                // With 2000 accrued and 2500 paid, BALINT is -500, so _BALINT becomes 0 and 500 is
                // stored as excess. A balance of exactly 0 also takes the else branch and stores
                // an excess of 0.
                decimal BALINT = accruedInt - intPaid;
                if (BALINT > 0)
                {
                    myRow["_BALINT"] = BALINT;
                }
                else
                {
                    myRow["_BALINT"] = 0;
                    // Any overpayment is kept as a positive excess, as the status engine keeps it.
                    myRow["_TotExcessPaidInt"] = Math.Abs(BALINT);
                }
            }
            return myDataSet;
        }

        /// <summary>
        /// Uses the same deposit query as the day-wise version, then takes balances from the status
        /// engine. getDpStatusByID computes status as of dpToDate, which is passed as both dates,
        /// and setDpStatusData copies the first result row onto the deposit row. Rows with no
        /// status result keep the values addStatusColumns gave them.
        /// </summary>
        public DataSet getFDInterestDueList(DpIntDueListProperty dpIntDueListProperty, string strLocID, string aisCustomerID, string yrStartDt)
        {
            string condiStr = "DepositViewAll.AcParentId ='" + escapeSqlValue(dpIntDueListProperty.dpAcmastID) + "'";
            if ((string.IsNullOrEmpty(dpIntDueListProperty.dpLocID) == false) && (dpIntDueListProperty.dpLocID != "#ALL"))
            {
                condiStr = condiStr + " AND DepositViewAll.LocId ='" + escapeSqlValue(dpIntDueListProperty.dpLocID) + "'";
            }
            var depositMast = new DepositMast();
            DataSet myDataSet = depositMast.getDepositMastAllDetailWITHBAL(condiStr, "LEDGBALANCE.BAL <> 0",
                                                                           dpIntDueListProperty.dpToDate, yrStartDt);

            var dpStatus = new DpStatus();
            dpStatus.addStatusColumns(myDataSet.Tables[0]);

            foreach (DataRow myRow in myDataSet.Tables[0].Rows)
            {
                DataSet depositStatus = dpStatus.getDpStatusByID(myRow["AcParentId"].ToString(),
                                                                 myRow["AcmastId"].ToString(), myRow["LocID"].ToString(),
                                                                 dpIntDueListProperty.dpToDate,
                                                                 dpIntDueListProperty.dpToDate,
                                                                 dpIntDueListProperty.dpIntFillType,
                                                                 dpIntDueListProperty.includeEndDt, strLocID, aisCustomerID, yrStartDt);
                if (depositStatus.Tables[0].Rows.Count != 0)
                {
                    DataRow myDepositStatusRow = depositStatus.Tables[0].Rows[0];
                    dpStatus.setDpStatusData(myRow, myDepositStatusRow);

                    // Bonus interest is added before rounding. Math.Round rounds to a whole number
                    // with banker's rounding, so 10.5 becomes 10 and 11.5 becomes 12. A sum of
                    // zero or below is stored as 0.
                    decimal BALINT = decimal.Parse(myRow["_BALINT"].ToString()) + decimal.Parse(myRow["_TotBonusInt"].ToString());
                    if (BALINT > 0)
                    {
                        myRow["_BALINT"] = Math.Round(BALINT);
                    }
                    else
                    {
                        myRow["_BALINT"] = 0;
                    }
                }
            }
            return myDataSet;
        }

        /// <summary>
        /// Appends each generated Dt and Amount to dpIntShdl under a fresh key from
        /// BusinessHelper.NewPrimaryID; rows already in dpIntShdl stay.
        /// </summary>
        public void fillFDShedule(DataTable dpIntShdl, DpSheduleProperty dpSheduleProperty, string aisCustomerID)
        {
            DataSet myDataSet = new DataSet();

            if (dpSheduleProperty.intType == 1) //CC
            {
                var ccBaseBl = new CCBaseBl();
                myDataSet = ccBaseBl.getCCShedule(dpSheduleProperty);
            }
            else
            {
                myDataSet = getFDShedule(dpSheduleProperty, aisCustomerID);
            }

            foreach (DataRow myRow in myDataSet.Tables[0].Rows)
            {
                DataRow myDataRow = dpIntShdl.NewRow();
                myDataRow["DpIntShdlId"] = BusinessHelper.NewPrimaryID("DpIntShdl");
                myDataRow["Dt"] = myRow["Dt"];
                myDataRow["Amount"] = myRow["Amount"];
                dpIntShdl.Rows.Add(myDataRow);
            }

            // A non-zero discriIntAmt goes to the latest-dated row only, because rows are sorted
            // by date descending and the loop breaks after the first. That row's amount is first
            // rounded by roundByPaisa at 0. The sort covers every row of dpIntShdl, including rows
            // that were there before this call.
            if (dpSheduleProperty.discriIntAmt != 0)
            {
                DataRow[] rows = dpIntShdl.Select(null, "DT DESC");
                if (rows.Length > 0)
                {
                    foreach (DataRow myDataRow in rows)
                    {
                        decimal amount =
                            Utility.roundByPaisa(decimal.Parse(myDataRow["Amount"].ToString()), 0);
                        amount = amount + dpSheduleProperty.discriIntAmt;

                        myDataRow["Amount"] = amount;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The total comes from the month-period formula with intRateU, rounded to whole, when
        /// isIntCalcForDepositPeriod is 1, and otherwise from getFDInterest over intFromDt to
        /// matDt. The first row covers intFromDt to intShdlStartdt. Each later row covers the
        /// previous schedule date to the next one, and the last row absorbs any difference so the
        /// column sums to the total.
        /// </summary>
        public DataSet getFDShedule(DpSheduleProperty dpSheduleProperty, string aisCustomerID)
        {
            DateTime intFromDt = dpSheduleProperty.intFromDt;
            DateTime intShdlStDt = dpSheduleProperty.intShdlStartdt;
            DateTime matDt = dpSheduleProperty.matDt;
            DateTime todate = dpSheduleProperty.matDt;
            int diffdays = 0;
            decimal totalIntrestAmt = 0;
            int dayCorrection = intShdlStDt.Day;

            //if Herarki is month then Fo Interest calculation must be used to get closer value
            if (dpSheduleProperty.isIntCalcForDepositPeriod == 1)
            {
                totalIntrestAmt = getFDInterestForMonthPeriod(dpSheduleProperty.dpAmt, dpSheduleProperty.intRateU, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt);
                totalIntrestAmt = Math.Round(totalIntrestAmt);
            }
            else
            {
                totalIntrestAmt = getFDInterest(dpSheduleProperty.dpAmt, dpSheduleProperty.intRate, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt, dpSheduleProperty.intCalPrdType, dpSheduleProperty.isDisInt, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt);
            }
            var mySchedules = new DataSet();
            DataTable myDataTable = new DataTable();
            myDataTable.Columns.Add("Dt", typeof(DateTime));
            myDataTable.Columns.Add("Amount", typeof(decimal));
            mySchedules.Tables.Add(myDataTable);
            DataRow myDataRow;
            myDataRow = myDataTable.NewRow();
            myDataRow["Dt"] = Utility.CleanDate(intShdlStDt.ToString());
            myDataRow["Amount"] = Utility.roundByPaisa(getFDInterest(dpSheduleProperty.dpAmt, dpSheduleProperty.intRate, dpSheduleProperty.intFromDt, dpSheduleProperty.intShdlStartdt, dpSheduleProperty.intCalPrdType, dpSheduleProperty.isDisInt, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt),
                                                       dpSheduleProperty.intRoundOff);
            myDataTable.Rows.Add(myDataRow);
            DataRow lastDataRow = myDataRow;

            // Each next date is the fixed start plus a growing multiple of intwlPrd, not the
            // previous date plus one step, so month ends do not drift. From 31 Jan, adding 1 and
            // then 2 months gives 28 or 29 Feb and then 31 Mar, not 28 Mar.
            DateTime tempIntFromDt = intShdlStDt;
            DateTime newToDateTime;
            int intwlperiod = dpSheduleProperty.intwlPrd;
            while (intShdlStDt < matDt)
            {
                diffdays = 0;
                DateTime oldToDateTime = intShdlStDt;
                // intwlPrdtype 1 steps in months, 2 in days, and any other value in years.
                switch (dpSheduleProperty.intwlPrdtype)
                {
                    case 1: //month wise
                        intShdlStDt = tempIntFromDt.AddMonths(intwlperiod);
                        break;

                    case 2: //Days Wise
                        intShdlStDt = tempIntFromDt.AddDays(intwlperiod);
                        break;

                    default: //year wise
                        intShdlStDt = tempIntFromDt.AddYears(intwlperiod);
                        break;
                }

                // A date past maturity is pulled back to matDt, and that is what ends the loop.
                if (intShdlStDt >= matDt)
                {
                    intShdlStDt = matDt;
                }
                newToDateTime = intShdlStDt;
                // With end-of-month scheduling, a date moves to its month end unless that would
                // pass maturity, in which case the unadjusted date is kept.
                if (dpSheduleProperty.isShdlEOM)
                {
                    if (!Utility.isMonthEndDate(newToDateTime))
                    {
                        newToDateTime = Utility.getMonthEndDt(newToDateTime);
                        if (newToDateTime > matDt)
                        {
                            newToDateTime = intShdlStDt;
                        }
                    }
                }
                else
                {
                    // Applies only to customer ID 38 with month-wise calculation and outside the
                    // final period. A period starting on a day below the first schedule date's day
                    // has its charged end moved back by the gap. With a 31st start, a period from
                    // 30 Apr to 31 May is charged only to 30 May, since diffdays is 30 - 31 = -1.
                    // The row's Dt itself is not shifted.
                    if (aisCustomerID == "38" && !intShdlStDt.Equals(matDt) && dpSheduleProperty.intCalPrdType == 0)
                    {
                        if (oldToDateTime.Day < dayCorrection)
                        {
                            diffdays = oldToDateTime.Day - dayCorrection;
                        }
                    }
                }

                intShdlStDt = newToDateTime;

                myDataRow = myDataTable.NewRow();
                myDataRow["Dt"] = Utility.CleanDate(newToDateTime.ToString());
                myDataRow["Amount"] = Utility.roundByPaisa(getFDInterest(dpSheduleProperty.dpAmt, dpSheduleProperty.intRate, oldToDateTime,
                                                                         ((diffdays < 0) ? intShdlStDt.AddDays(diffdays) : intShdlStDt), dpSheduleProperty.intCalPrdType, dpSheduleProperty.isDisInt, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt),
                                                           dpSheduleProperty.intRoundOff);
                myDataTable.Rows.Add(myDataRow);
                lastDataRow = myDataRow;

                // With a 3-month interval the dates become start plus 3, 6, 9 months and so on.
                intwlperiod = intwlperiod + dpSheduleProperty.intwlPrd;

                var sumAmount = myDataTable.Compute("Sum(Amount)", "1=1");
                decimal totalSheduleAmt = (sumAmount == DBNull.Value) ? 0 : decimal.Parse(sumAmount.ToString());
                // If the running sum has overshot the total, the newest row is reduced by the
                // overshoot so that the sum equals the total at this point.
                if (totalIntrestAmt < totalSheduleAmt)
                {
                    decimal oldAmt = (lastDataRow["Amount"] == DBNull.Value)
                                         ? 0
                                         : decimal.Parse(lastDataRow["Amount"].ToString());
                    lastDataRow["Amount"] = Utility.roundByPaisa(totalIntrestAmt - totalSheduleAmt + oldAmt,
                                                                 dpSheduleProperty.intRoundOff);
                }
            }
            // Any remaining gap, positive or negative, is folded into the last row, so the
            // schedule sums to the total up to roundByPaisa rounding with intRoundOff. When the
            // start date is on or after maturity there is no loop pass, and the single first row
            // ends up holding the whole total.
            object tempSumAmount = myDataTable.Compute("Sum(Amount)", "1=1");
            decimal tempTotalSheduleAmt = (tempSumAmount == DBNull.Value) ? 0 : decimal.Parse(tempSumAmount.ToString());

            if (totalIntrestAmt != tempTotalSheduleAmt && lastDataRow != null)
            {
                decimal diffAmt = totalIntrestAmt - tempTotalSheduleAmt;
                decimal oldAmt = (lastDataRow["Amount"] == DBNull.Value)
                                     ? 0
                                     : decimal.Parse(lastDataRow["Amount"].ToString());
                oldAmt = oldAmt + diffAmt;
                lastDataRow["Amount"] = Utility.roundByPaisa(oldAmt, dpSheduleProperty.intRoundOff);
            }
            return mySchedules;
        }
    }
}
