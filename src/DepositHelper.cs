/*
 * Computes deposit figures: maturity values for each scheme code, implied compound and monthly
 * rates, simple interest over a changing balance, daily and monthly balance products, pending
 * instalment dues, maturity dates, standing-instruction checks before closing, and instalment
 * schedules. Most calculations walk date-ordered transaction rows while carrying a running
 * balance. Each interval up to the next row earns balance times rate times length, and a final
 * interval runs up to the closing date. The class keeps no fields, so each call creates its own
 * data-access objects (SubAccount, DpStatus, DepositMastDB and others) and relies on Utility for
 * date arithmetic. The public due-amount overloads fetch a closing balance, then hand it to
 * private overloads that share getDiffPeriod.
 */
using System;
using System.Data;
using Common;
using Deposit.DAL;
using BusinessRules;
using SmUtils;


namespace Deposit
{
    /// <summary>
    /// Summary description for DepositHelper.
    /// </summary>
    public class DepositHelper
    {
        /// <summary>
        /// Branches on the upper-cased scheme code, and each branch sets a maturity amount and
        /// possibly a maturity date. After the switch, any days between that computed date and
        /// matDt earn extra day-wise interest. An unrecognised code leaves the amount at 0, so the
        /// tail interest is also worked out on 0.
        /// </summary>
        public decimal getMaturityValueold(string actID, decimal amount, decimal intRate, int noofMonth, DateTime intFromDt, DateTime matDt)
        {
            decimal maturityAmount = 0;
            double powerOperand1 = 0, powerOperand2 = 0;
            decimal accTenni = 0;
            double doublePow, doublePowAccTenni, doubleDivAccTenni;

            // Default maturity date is the full term in months. The quarter-based branches below
            // overwrite it with a date that counts whole quarters only.
            DateTime finalFdMaturityDt = intFromDt.AddMonths(noofMonth);
            double numPeriodsInYear;
            int noofQuatersInMonth;
            double parOperandQuaters, powParOperandQuaters, powParOperandQuatersSub;
            int ramManiDays;
            double parOperand2RamaMani, parAccTenniRamaMani, parPowParAccTenniRamaMani, parPowOperand2RamaMani;
            decimal divCriteria;
            decimal matValueRamaMani;
            decimal powerOperand2RamaMani;

            // Upper-casing makes the code match regardless of case. A null actID throws here.
            switch (actID.ToUpper())
            {
                case "#CC":
                case "#RD":
                    // For #CC the period count equals the term, so the exponent becomes 1 and the
                    // result is simple interest over the term. For example, 1000 at 12% for 6
                    // months gives accTenni 1 + 12/(12/6)/100 = 1.06 and a maturity of 1060. A
                    // zero term divides 12 by zero and throws.
                    if (actID.ToUpper().Equals("#CC"))
                    {
                        numPeriodsInYear = noofMonth;
                    }
                    else
                    {
                        numPeriodsInYear = 12;
                    }
                    // For #RD the rate is applied once per year and raised to the power months/12.
                    // For example, 1000 at 10% for 18 months gives 1.1^1.5 ≈ 1.1537, so about
                    // 1153.69.
                    accTenni = (intRate / (12 / (decimal)numPeriodsInYear) / 100) + 1;
                    // Values move between decimal and double by formatting and parsing text. Both
                    // directions use the current culture, so they stay consistent with each other.
                    powerOperand1 = double.Parse(accTenni.ToString());
                    powerOperand2 = noofMonth / numPeriodsInYear;

                    doublePow = Math.Pow(powerOperand1, powerOperand2);
                    maturityAmount = amount * decimal.Parse(doublePow.ToString());
                    break;
                case "#RDD":
                    {
                        // Integer division drops leftover months, so 14 months counts as 4
                        // quarters. int.Parse of the result only round-trips the same integer.
                        noofQuatersInMonth = int.Parse((noofMonth / 3).ToString());
                        parOperandQuaters = double.Parse(noofQuatersInMonth.ToString());
                        // The annual rate is divided by 400 to give the quarterly growth factor.
                        // For example, 8% gives 1.02.
                        accTenni = (intRate / 400) + 1;
                        powerOperand1 = double.Parse(accTenni.ToString());
                        powParOperandQuaters = Math.Pow(powerOperand1, parOperandQuaters) - 1;

                        powParOperandQuatersSub = 1;
                        parOperand2RamaMani = 3;
                        // The exponent is -1/3, so the denominator below is 1 minus the cube root
                        // of the inverse quarterly factor, which is the monthly equivalent of the
                        // quarterly rate.
                        powerOperand2 = ((powParOperandQuatersSub) / (parOperand2RamaMani)) * -1;
                        doublePowAccTenni = Math.Pow(double.Parse(accTenni.ToString()), powerOperand2);
                        accTenni = 1 - decimal.Parse(doublePowAccTenni.ToString());

                        // A zero rate makes the denominator exactly 0. The guard then leaves the
                        // maturity at 0 rather than dividing. As a worked case, 100 a month at 8%
                        // for 12 months gives (1.02^4 - 1) / (1 - 1.02^(-1/3)) ≈ 0.082432 /
                        // 0.006579, so about 1252.93.
                        if (accTenni != 0)
                        {
                            maturityAmount = amount * decimal.Parse(powParOperandQuaters.ToString()) / accTenni;
                            maturityAmount = Utility.roundToNearest(maturityAmount, 2);
                        }


                        // The date covers whole quarters only. Leftover months after the last
                        // quarter reach the post-maturity day-wise interest at the end of the
                        // method when matDt is later.
                        finalFdMaturityDt = intFromDt.AddMonths(noofQuatersInMonth * 3);
                    }
                    break;
                case "#RAMWITV":
                case "#RAM":
                    {
                        noofQuatersInMonth = int.Parse((noofMonth / 3).ToString());
                        parOperandQuaters = double.Parse(noofQuatersInMonth.ToString());
                        // Each month counts as 30 days in this formula. For example, 12 months
                        // gives 360 days.
                        ramManiDays = noofMonth * 30;
                        // The divisor is 36500 less rate times days. For example, with 10% over
                        // 360 days it is 36500 - 3600 = 32900. If rate times days equals 36500 the
                        // divisor is zero and the division throws.
                        divCriteria = (365 * 100) - (intRate * ramManiDays);
                        matValueRamaMani = (amount * noofMonth * intRate) / divCriteria;
                        // The amount is multiplied by the month count, so it acts as a monthly
                        // sum. For example, 1000 at 10% over 12 months gives 12000 +
                        // 1000*12*10/32900 ≈ 12003.65.
                        maturityAmount = amount * noofMonth + matValueRamaMani;
                        maturityAmount = Utility.roundToNearest(maturityAmount, 2);


                        finalFdMaturityDt = intFromDt.AddMonths(noofQuatersInMonth * 3);
                    }
                    break;
                case "#RAT":
                    {
                        noofQuatersInMonth = int.Parse((noofMonth / 3).ToString());
                        parOperandQuaters = double.Parse(noofQuatersInMonth.ToString());
                        ramManiDays = noofMonth * 30;
                        powerOperand2RamaMani = decimal.Parse(parOperandQuaters.ToString());
                        accTenni = 100;
                        divCriteria = accTenni * powerOperand2RamaMani;
                        // divCriteria is 100 times the quarter count, so interest here comes to
                        // amount * intRate / 100 for any non-zero number of quarters. A term under
                        // 3 months has no whole quarter and earns only the day-wise interest below.
                        matValueRamaMani = divCriteria == 0 ? 0 : (amount * powerOperand2RamaMani * (intRate / divCriteria));
                        // As in the other instalment schemes, the principal is the monthly amount
                        // times the month count. For example, 500 over 12 months gives 6000 before
                        // interest.
                        maturityAmount = amount * noofMonth + matValueRamaMani;
                        maturityAmount = Utility.roundToNearest(maturityAmount, 2);

                        finalFdMaturityDt = intFromDt.AddMonths(noofQuatersInMonth * 3);

                    }
                    break;
                case "#RAMWITH":
                    {
                        // Uses the same formula as #RAM and #RAMWITV. The only difference is that
                        // the maturity date below uses the full month count instead of whole
                        // quarters.
                        ramManiDays = noofMonth * 30;
                        divCriteria = (365 * 100) - (intRate * ramManiDays);
                        matValueRamaMani = (amount * noofMonth * intRate) / divCriteria;
                        maturityAmount = amount * noofMonth + matValueRamaMani;
                        maturityAmount = Utility.roundToNearest(maturityAmount, 2);

                        finalFdMaturityDt = intFromDt.AddMonths(noofMonth);
                    }
                    break;
                case "#HP":
                    {
                        // The amount is multiplied by the month count with no interest. The date
                        // uses the full month count.
                        maturityAmount = amount * noofMonth;
                        finalFdMaturityDt = intFromDt.AddMonths(noofMonth);
                    }
                    break;
                // An unrecognised code keeps maturityAmount at 0 and the full-term date set before
                // the switch.
                default:
                    break;
            }
            // Applies only when the computed maturity date falls before the requested one. Equal
            // or earlier dates add nothing.
            if (finalFdMaturityDt < matDt)
            {
                int postDays = Utility.dayDifference(finalFdMaturityDt, matDt);
                FDBaseBl fdBase = new FDBaseBl();
                // The gap interest is calculated on the maturity amount already reached, so it is
                // added on top of interest from the branch above.
                decimal infrDepIntInterestAmount = fdBase.getFDInterestDayWise(maturityAmount, intRate, postDays, false);
                maturityAmount += infrDepIntInterestAmount;
            }
            return maturityAmount;
        }

        /// <summary>
        /// Returns the annual rate, compounded quarterly, that grows amount into matuAmount over
        /// the given months. Any non-positive input gives 0.
        /// </summary>
        public decimal getCompoundIntRate(decimal amount, int periodInMonth, decimal matuAmount)
        {
            double retIntRate = 0;
            if (amount <= 0 || periodInMonth <= 0 || matuAmount <= 0)
            {
                retIntRate = 0;
            }
            else
            {
                double PV = double.Parse(amount.ToString());
                double FV = double.Parse(matuAmount.ToString());
                // nQuarters counts quarters, not years: 12 months gives 4.
                double nQuarters = (periodInMonth / 12.0) * 4;
                // Takes the nQuarters-th root of FV/PV and annualises it over four quarters. For
                // example, 1000 growing to 1082.43 over 12 months gives 1.08243^(1/4) = 1.02, and
                // 4 * 0.02 * 100 = 8.000.
                if (nQuarters != 0) retIntRate = 4 * (Math.Exp(Math.Log(FV / PV) / nQuarters) - 1) * 100.0;
            }
            // Rounded to three decimals, away from the double arithmetic above.
            return (decimal)Math.Round(retIntRate, 3);
        }

        public decimal getPerMonthSimpleIntRate(decimal amount, decimal intRateU, string fdt, string tdt)
        {
            double retIntRatePerMonth = 0;
            // A non-positive amount or rate, or a null or empty date string, returns 0 without
            // parsing anything.
            if (amount <= 0 || intRateU <= 0 || fdt == null || fdt == string.Empty || tdt == null || tdt == string.Empty)
            {
                retIntRatePerMonth = 0;
            }
            else
            {
                // Dates are parsed with the current culture, and an unparseable string throws
                // FormatException.
                DateTime fromDt = DateTime.Parse(fdt);
                DateTime toDt = DateTime.Parse(tdt);
                double intRateDbl = double.Parse(intRateU.ToString());
                int totalMonthDifference = Utility.monthDifference(fromDt, toDt);
                // This spreads twelve times the given figure over the months between the two
                // dates. A term under one whole month has no month to spread over and gives 0.
                if (totalMonthDifference != 0) retIntRatePerMonth = ((intRateDbl * 12) / totalMonthDifference);
            }
            return (decimal)Math.Round(retIntRatePerMonth, 3);
        }

        /// <summary>
        /// foundRows must be in ascending Dt order. Each row closes an interval that began at the
        /// previous date. That interval earns interest on the balance held before the row's own
        /// debit or credit is applied.
        /// </summary>
        public decimal getSimpleInterest(DataRow[] foundRows, decimal opBalance, string fromDate, string toDate,
            decimal intRate)
        {
            decimal interestAmt = 0;
            decimal intAmtInLoop = 0;
            int tmpDiff;
            decimal drAmt, crAmt;
            decimal runningBal = opBalance;
            DateTime tmpFromDt = DateTime.Parse(fromDate);
            DateTime tmpToDt;

            foreach (DataRow dr in foundRows)
            {
                tmpToDt = DateTime.Parse(dr["Dt"].ToString());
                tmpDiff = Utility.dayDifference(tmpFromDt, tmpToDt);
                // Daily simple interest on a 365-day year. For example, 10000 at 5% for 30 days
                // gives 10000*5*30/36500 ≈ 41.10.
                intAmtInLoop = (runningBal * intRate * tmpDiff) / 36500;
                interestAmt += intAmtInLoop;

                drAmt = dr["Dr"] == DBNull.Value ? 0 : decimal.Parse(dr["Dr"].ToString());
                crAmt = dr["Cr"] == DBNull.Value ? 0 : decimal.Parse(dr["Cr"].ToString());
                // The row's credit raises the balance and its debit lowers it, effective from the
                // row's date onward. A null Dr or Cr counts as 0.
                runningBal = runningBal + crAmt - drAmt;
                tmpFromDt = tmpToDt;
            }

            // The last interval runs from the final row date, or from fromDate when there are no
            // rows, up to toDate.
            tmpDiff = Utility.dayDifference(tmpFromDt, DateTime.Parse(toDate));
            intAmtInLoop = (runningBal * intRate * tmpDiff) / 36500;
            interestAmt += intAmtInLoop;
            // Rounds to whole units with Math.Round's default midpoint rule for decimals, which
            // rounds to even.
            return Math.Round(interestAmt);
        }

        /// <summary>
        /// Same running-balance walk as getSimpleInterest, but each row is dated to the first of
        /// its MN/YR month and interest accrues per whole month.
        /// </summary>
        public decimal getSimpleInterestMonthWise(DataRow[] foundRows, decimal opBalance, string fromDate,
            string toDate, decimal intRate)
        {
            decimal interestAmt = 0;
            decimal intAmtInLoop = 0;
            int tmpDiff;
            string mn, yr;
            decimal drAmt, crAmt;
            decimal runningBal = opBalance;
            DateTime tmpFromDt = DateTime.Parse(fromDate);
            DateTime tmpToDt;

            foreach (DataRow dr in foundRows)
            {
                mn = dr["MN"].ToString();
                yr = dr["YR"].ToString();
                // The date string is built as day-month-year from the row's MN and YR. It is
                // passed through Utility.CleanDate before parsing.
                tmpToDt = DateTime.Parse(Utility.CleanDate("01-" + mn.Trim() + "-" + yr.Trim()));
                tmpDiff = Utility.monthDifference(tmpFromDt, tmpToDt);
                // Monthly simple interest: rate times months over 1200. For example, 12000 at 6%
                // for 2 months gives 120.
                intAmtInLoop = (runningBal * intRate * tmpDiff) / 1200;
                interestAmt += intAmtInLoop;

                drAmt = dr["Dr"] == DBNull.Value ? 0 : decimal.Parse(dr["Dr"].ToString());
                crAmt = dr["Cr"] == DBNull.Value ? 0 : decimal.Parse(dr["Cr"].ToString());
                runningBal = runningBal + crAmt - drAmt;
                tmpFromDt = tmpToDt;
            }

            tmpDiff = Utility.monthDifference(tmpFromDt, DateTime.Parse(toDate));
            intAmtInLoop = (runningBal * intRate * tmpDiff) / 1200;
            interestAmt += intAmtInLoop;
            return Math.Round(interestAmt);
        }

        /// <summary>
        /// Works per row on an already-ordered table. Each row's DrCrbal earns interest from its
        /// own Dt until the next row's date, and the last row runs to paraUpToDt. The result is
        /// written into INTAMOUNT in place.
        /// </summary>
        public void processDeminiShingBalInt(DataSet paraDataSet, decimal paraIntRate, string paraUpToDt)
        {
            if (paraDataSet != null && paraDataSet.Tables[0].Rows.Count != 0)
            {
                // TODT is added without a check, unlike INTAMOUNT below, so the table is expected
                // not to have it already.
                paraDataSet.Tables[0].Columns.Add("TODT", typeof(DateTime));
                if (!paraDataSet.Tables[0].Columns.Contains("INTAMOUNT"))
                {
                    paraDataSet.Tables[0].Columns.Add("INTAMOUNT", typeof(decimal));
                }
                decimal transactionBalance;
                DateTime toDate;
                int dayDiff;
                DataRow prevDr = null;
                // First pass: each row takes the next row's DT as its end date. This depends on
                // table order, and it leaves the last row's TODT empty.
                foreach (DataRow dr in paraDataSet.Tables[0].Rows)
                {
                    if (prevDr == null) prevDr = dr;
                    else
                    {
                        prevDr["TODT"] = dr["DT"];
                        prevDr = dr;
                    }

                }

                foreach (DataRow dr in paraDataSet.Tables[0].Rows)
                {
                    transactionBalance = dr["DrCrbal"] == DBNull.Value ? 0 : decimal.Parse(dr["DrCrbal"].ToString());
                    // A row left without an end date, which after the first pass is only the last
                    // row, runs to paraUpToDt.
                    if (dr["TODT"] == DBNull.Value) dr["TODT"] = paraUpToDt;
                    toDate = DateTime.Parse(dr["TODT"].ToString());
                    dayDiff = Utility.dayDifference(DateTime.Parse(dr["Dt"].ToString()), toDate);
                    // For example, a balance of 5000 at 4% for 73 days gives 5000*4*73/36500 =
                    // 40.00, rounded to 2 decimals.
                    dr["INTAMOUNT"] = Math.Round((transactionBalance * paraIntRate * dayDiff) / 36500, 2);
                }
                // AcceptChanges marks the added column values as unchanged. A data adapter would
                // then see no pending edits in these rows.
                paraDataSet.AcceptChanges();
            }


        }

        /// <summary>
        /// Adds years, then months, then days. The order matters because AddYears and AddMonths
        /// clamp to the month's last day. For example, Jan 31 plus 1 month becomes Feb 28 or 29
        /// before any days are added. Fractional prdd adds a time of day.
        /// </summary>
        public DateTime calcMaturityDate(DateTime paraDt, int prdy, int prdm, double prdd)
        {
            if (prdy != 0) paraDt = paraDt.AddYears(prdy);
            if (prdm != 0) paraDt = paraDt.AddMonths(prdm);
            if (prdd != 0) paraDt = paraDt.AddDays(prdd);
            return paraDt;
        }

        #region Calculate Pending installment
        #region Common Calculation

        /// <summary>
        /// Fetches the closing balance as of statusDt with both filters set to "#ALL", then works
        /// out the overdue instalment amount from it.
        /// </summary>
        public decimal getCommonDpDueAmount(string acParentId, string acmastID, string subAcLocID, 
            string acopenDt, decimal instAmt, int instPrd, int instPrdtype, string statusDt, int int_AmountType)
        {
            SubAccount subAct = new SubAccount();
            decimal curClBal = subAct.getAcSubClbal(acmastID, acParentId, statusDt, "#ALL", "#ALL");
            return getCommonDpDueAmount(acParentId, acmastID, subAcLocID, curClBal, acopenDt, instAmt, instPrd, instPrdtype, statusDt, int_AmountType);
        }

        /// <summary>
        /// Compares what the schedule should have collected by statusDt with what the account
        /// holds. It returns only a shortfall, never a surplus, plus any opening demand carried
        /// from before the book-beginning date.
        /// </summary>
        private decimal getCommonDpDueAmount(string acParentID, string acmastID, string subAcLocID, decimal curClBal, 
            string acopenDt, decimal instAmt, int instPrd, int instPrdtype, string statusDt, int int_AmountType)
        {
            Loc locs = new Loc();
            DateTime bookBegDate = DateTime.Parse(locs.getBookBeginingDate(subAcLocID));
            DateTime acOpenDate = DateTime.Parse(Utility.CleanDate(acopenDt));
            DateTime statusDate = DateTime.Parse(Utility.CleanDate(statusDt));
            decimal opDmd = 0;
            decimal bookBegBal = 0;
            SubAccount subAct = new SubAccount();
            // For accounts older than the location's book-beginning date, counting restarts there.
            // The balance held just before that date is removed, and the demand recorded as of
            // then (getDpOpDmd) is added to the result instead.
            if (acOpenDate < bookBegDate)
            {
                bookBegBal = subAct.getAcSubClbal(acmastID, acParentID, Utility.CleanDate(bookBegDate.AddDays(-1).ToString()),
                    "#ALL", "#ALL");
                DepositBase depBase = new DepositBase();
                opDmd = depBase.getDpOpDmd(acmastID);
                acOpenDate = bookBegDate;
                curClBal -= bookBegBal;
            }
            // Amount type 9 moves the start to the first of its month, so a mid-month opening
            // counts that month as a full period.
            if (int_AmountType == 9)
            {
                acOpenDate = Utility.getMonthStartDt(acOpenDate);
            }
            DpInterest dpInt = new DpInterest();
            decimal princeAmt = dpInt.getTrIntPrinceAmount(acmastID);
            // The amount from getTrIntPrinceAmount is taken out of the balance before comparing.
            // The total debits up to statusDt are then added back, so withdrawals do not make
            // instalments look unpaid.
            curClBal -= princeAmt;
            int dueInstCount = 0;
            decimal pendingamt = 0;
            decimal shdlDuePending = 0;
            DepositMastDB dpMasDB = new DepositMastDB();
            DataSet instAmendDS = dpMasDB.getInstallmentAmend(acmastID);

            curClBal += subAct.getTotDr(acParentID, acmastID, statusDt);

            
            if (instAmendDS == null || instAmendDS.Tables[0].Rows.Count == 0)
            {
                // Without amendments, every instalment uses instAmt. The +1 counts the instalment
                // due at the start date itself. For example, if monthDifference gives 3 for a
                // monthly account, 4 instalments of 500 make 2000 due. A balance of 1500 then
                // leaves 500 pending.
                dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                dueInstCount += 1;
                if (dueInstCount != 0)
                {
                    shdlDuePending = instAmt * dueInstCount;
                    if (shdlDuePending > curClBal)
                    {
                        pendingamt = shdlDuePending - curClBal;
                    }
                }
            }
            else
            {
                // A synthetic row for the start date and original amount is added. The sorted view
                // then holds every rate change, including the first, as consecutive (WefDt,
                // InstAmt) segments.
                DataRow nDr = instAmendDS.Tables[0].NewRow();
                nDr["WefDt"] = acOpenDate;
                nDr["InstAmt"] = instAmt;
                instAmendDS.Tables[0].Rows.Add(nDr);
                DataView dv = instAmendDS.Tables[0].DefaultView;
                dv.Sort = "wefdt";
                DataRowView prevLoopDr = null;
                int numOfRows = instAmendDS.Tables[0].Rows.Count;

                // Each segment is charged at the previous row's amount for the periods up to the
                // next row's date, without +1. The next segment counts its own starting
                // instalment. For example, 500 from Jan 1 and 800 from Apr 1 (monthly) gives 3*500
                // for the first segment.
                foreach (DataRowView dr in dv)
                {
                    if (prevLoopDr != null)
                    {
                        acOpenDate = DateTime.Parse(prevLoopDr["WefDt"].ToString());
                        statusDate = DateTime.Parse(dr["WefDt"].ToString());
                        instAmt = decimal.Parse(prevLoopDr["InstAmt"].ToString());
                        dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                        if (dueInstCount != 0)
                        {
                            shdlDuePending += instAmt * dueInstCount;
                        }
                    }
                    prevLoopDr = dr;
                }

                // The last segment runs from the latest WefDt to statusDt and adds 1 for its
                // opening instalment. Continuing the example, to Jun 1 this adds (2+1)*800, for
                // 3900 in total.
                acOpenDate = DateTime.Parse(prevLoopDr["WefDt"].ToString());
                statusDate = DateTime.Parse(Utility.CleanDate(statusDt));
                instAmt = decimal.Parse(prevLoopDr["InstAmt"].ToString());
                dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                dueInstCount += 1;
                if (dueInstCount != 0)
                {
                    shdlDuePending += instAmt * dueInstCount;
                }
                if (shdlDuePending > curClBal)
                {
                    pendingamt = shdlDuePending - curClBal;
                }
            }
            // pendingamt stays 0 when the balance covers the schedule, so the result is then just
            // the opening demand.
            return pendingamt + opDmd;
        }

        /// <summary>
        /// Period code 1 counts months and 2 counts days, and any other value counts years. The
        /// absolute value makes the count independent of which date comes first.
        /// </summary>
        private int getDiffPeriod(DateTime fromDt, DateTime toDt, int prdDifftype)
        {
            int diffPeriod = 0;
            switch (prdDifftype)
            {
                case 1:
                    diffPeriod = Utility.monthDifference(fromDt, toDt);
                    break;
                case 2:
                    diffPeriod = Utility.dayDifference(fromDt, toDt);
                    break;
                default:
                    diffPeriod = Utility.yearDifference(fromDt, toDt);
                    break;
            }
            return Math.Abs(diffPeriod);
        }

        #endregion
        #region Principal type crediit
        /// <summary>
        /// Fetches the closing balance as of statusDt, then applies the principal-credit due
        /// calculation.
        /// </summary>
        public decimal getCommonDpPrinceCrDueAmount(string acParentId, string acmastID, string subAcLocID, string acopenDt, decimal instAmt, int instPrd, int instPrdtype, string statusDt)
        {
            SubAccount subAct = new SubAccount();
            decimal curClBal = subAct.getAcSubClbal(acmastID, acParentId, statusDt, "#ALL", "#ALL");
            return getCommonDpPrinceCrDueAmount(acParentId, acmastID, subAcLocID, curClBal, acopenDt, instAmt, instPrd, instPrdtype, statusDt);
        }

        /// <summary>
        /// Follows the same steps as the private getCommonDpDueAmount overload. The only difference
        /// is that there is no amount-type switch, so the start date is never moved to the first of
        /// its month.
        /// </summary>
        private decimal getCommonDpPrinceCrDueAmount(string acParentID, string acmastID, string subAcLocID, decimal curClBal, string acopenDt, decimal instAmt, int instPrd, int instPrdtype, string statusDt)
        {
            Loc locs = new Loc();
            DateTime bookBegDate = DateTime.Parse(locs.getBookBeginingDate(subAcLocID));
            DateTime acOpenDate = DateTime.Parse(Utility.CleanDate(acopenDt));
            DateTime statusDate = DateTime.Parse(Utility.CleanDate(statusDt));
            decimal opDmd = 0;
            decimal bookBegBal = 0;
            SubAccount subAct = new SubAccount();
            if (acOpenDate < bookBegDate)
            {
                bookBegBal = subAct.getAcSubClbal(acmastID, acParentID, Utility.CleanDate(bookBegDate.AddDays(-1).ToString()), "#ALL", "#ALL");
                DepositBase depBase = new DepositBase();
                opDmd = depBase.getDpOpDmd(acmastID);
                acOpenDate = bookBegDate;
                curClBal -= bookBegBal;
            }
            DpInterest dpInt = new DpInterest();
            decimal princeAmt = dpInt.getTrIntPrinceAmount(acmastID);
            curClBal -= princeAmt;
            int dueInstCount = 0;
            decimal pendingamt = 0;
            decimal shdlDuePending = 0;
            DepositMastDB dpMasDB = new DepositMastDB();
            DataSet instAmendDS = dpMasDB.getInstallmentAmend(acmastID);

            curClBal += subAct.getTotDr(acParentID, acmastID, statusDt);
            
            if (instAmendDS == null || instAmendDS.Tables[0].Rows.Count == 0)
            {
                dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                dueInstCount += 1;
                if (dueInstCount != 0)
                {
                    shdlDuePending = instAmt * dueInstCount;
                    if (shdlDuePending > curClBal)
                    {
                        pendingamt = shdlDuePending - curClBal;
                    }
                }
            }
            else
            {
                DataRow nDr = instAmendDS.Tables[0].NewRow();
                nDr["WefDt"] = acOpenDate;
                nDr["InstAmt"] = instAmt;
                instAmendDS.Tables[0].Rows.Add(nDr);
                DataView dv = instAmendDS.Tables[0].DefaultView;
                dv.Sort = "wefdt";
                DataRowView prevLoopDr = null;
                int numOfRows = instAmendDS.Tables[0].Rows.Count;

                foreach (DataRowView dr in dv)
                {
                    if (prevLoopDr != null)
                    {
                        acOpenDate = DateTime.Parse(prevLoopDr["WefDt"].ToString());
                        statusDate = DateTime.Parse(dr["WefDt"].ToString());
                        instAmt = decimal.Parse(prevLoopDr["InstAmt"].ToString());
                        dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                        if (dueInstCount != 0)
                        {
                            shdlDuePending += instAmt * dueInstCount;
                        }
                    }
                    prevLoopDr = dr;
                }



                acOpenDate = DateTime.Parse(prevLoopDr["WefDt"].ToString());
                statusDate = DateTime.Parse(Utility.CleanDate(statusDt));
                instAmt = decimal.Parse(prevLoopDr["InstAmt"].ToString());
                dueInstCount = getDiffPeriod(acOpenDate, statusDate, instPrdtype);
                dueInstCount += 1;
                if (dueInstCount != 0)
                {
                    shdlDuePending += instAmt * dueInstCount;
                }
                if (shdlDuePending > curClBal)
                {
                    pendingamt = shdlDuePending - curClBal;
                }
            }

            
            return pendingamt + opDmd;
        }
        #endregion
        #endregion

        #region Product Calculation
        #region Daily product calc
        /// <summary>
        /// Sums balance times days across the range, starting from opProduct. When fromDt equals
        /// toDt, the range is skipped and opProduct is returned unchanged because both the balance
        /// and the day count stay 0.
        /// </summary>
        public decimal getTOTDAILYProduct(string acmastID, string acSubID, decimal opProduct, string fromDt, string toDt)
        {
            decimal totalProduct = opProduct;
            int daydiff = 0;
            decimal runBalance = 0;
            DateTime fDt = DateTime.Parse(fromDt);
            if (!fDt.Equals(DateTime.Parse(toDt)))
            {
                DpStatus dpStats = new DpStatus();
                DataSet dpStatDs = dpStats.getDpAcDayWiseTransaction(acmastID, acSubID, fromDt, toDt, null);
                SubAccount subAct = new SubAccount();
                // Starts from the opening balance at fromDt. Each transaction date then closes an
                // interval charged at the balance held before that transaction.
                runBalance = subAct.getAcSubOpbal(acSubID, acmastID, fromDt, "#ALL", "#ALL");
                DateTime poDt;
                foreach (DataRow dr in dpStatDs.Tables[0].Rows)
                {
                    poDt = DateTime.Parse(dr["Dt"].ToString());
                    // Rows are expected in date order. A transaction on fromDt itself adds a
                    // zero-day interval.
                    daydiff = Utility.dayDifference(fDt, poDt);
                    totalProduct += runBalance * daydiff;
                    runBalance += (dr["Cr"] == DBNull.Value ? 0 : decimal.Parse(dr["Cr"].ToString())) -
                        (dr["Dr"] == DBNull.Value ? 0 : decimal.Parse(dr["Dr"].ToString()));
                    fDt = poDt;
                }
                // The +1 counts toDt as a full day. For example, if dayDifference gives 10 and
                // then 9, an opening 1000 with a Cr of 500 on the tenth day yields 1000*10 +
                // 1500*10 = 25000.
                daydiff = Utility.dayDifference(fDt, DateTime.Parse(toDt)) + 1;
            }
            totalProduct += runBalance * daydiff;
            return totalProduct;
        }
        #endregion
        #region Monthly prduct calc
        /// <summary>
        /// Sums balance times months using monthly transaction totals. Each MN/YR row is dated at
        /// its month's last day, and the final month is counted only when toDt is a month end.
        /// </summary>
        public decimal getTOTMONTHLYProduct(string acmastID, string acSubID, decimal opProduct, string fromDt, string toDt, 
            string bookbegDate, bool isOpProdcutIncludesLastOPMonthProduct)
        {
            DateTime fDt = DateTime.Parse(fromDt);
            DateTime tDt;
            DateTime tDtLastMonth = DateTime.Parse(toDt);
            decimal runBalance=0 ;
            decimal totalProduct = opProduct;
            int monthDiff = 0;
            DpStatus dpStats = new DpStatus();
            DataSet dpStatDs = dpStats.getDpAcMonthWiseTransaction(acmastID, acSubID, fromDt, toDt);
            SubAccount subAct = new SubAccount();

            // When the opening product already includes the last opening month, the balance at the
            // book-beginning date is subtracted once, so that month is not counted twice.
            if (totalProduct != 0 && isOpProdcutIncludesLastOPMonthProduct)
            {
              totalProduct-=subAct.getAcSubOpbal(acSubID, acmastID, bookbegDate, "#ALL", "#ALL");
            }
            runBalance = subAct.getAcSubOpbal(acSubID, acmastID, fromDt, "#ALL", "#ALL");
            foreach (DataRow dr in dpStatDs.Tables[0].Rows)
            {
           
                    // The first of the row's month plus one month minus one day gives that month's
                    // last day.
                    tDt = new DateTime(int.Parse(dr["YR"].ToString()), 
                        int.Parse(dr["MN"].ToString()), 1);
                    tDt = tDt.AddMonths(1);
                    tDt = tDt.AddDays(-1);
               
                monthDiff = Utility.monthDifference(fDt, tDt);
                // Skips adding while the interval start is in toDt's month, unless that month is
                // complete, meaning the start is the 1st and toDt is a month end. A partial final
                // month therefore adds no product inside the loop.
                if (!(fDt.Month.Equals(tDtLastMonth.Month) && fDt.Year.Equals(tDtLastMonth.Year)
                    && !((fDt.Day==1) && Utility.isMonthEndDate(tDtLastMonth))))
                {
                    totalProduct += runBalance * monthDiff;
                }
                runBalance += (dr["Cr"] == DBNull.Value ? 0 : decimal.Parse(dr["Cr"].ToString())) -
                    (dr["Dr"] == DBNull.Value ? 0 : decimal.Parse(dr["Dr"].ToString()));
                fDt = tDt;
            }
            // The remaining months run to the month end of toDt. The +1 below adds toDt's month
            // only when toDt is itself a month end.
            monthDiff = Utility.monthDifference(fDt, Utility.getMonthEndDt(DateTime.Parse(toDt)));
            if (Utility.isMonthEndDate(DateTime.Parse(toDt))) monthDiff += 1;
            totalProduct += runBalance * monthDiff;
            return totalProduct;
        }

        /// <summary>
        /// Returns one row per month from getThareeku with a Product column. For the same-month,
        /// partial-month case it returns null rather than an empty set.
        /// </summary>
        public DataSet  getMONTHLYProductDS(string acmastID, string acSubID, decimal opProduct, string fromDt, string toDt,
            string bookbegDate, bool isOpProdcutIncludesLastOPMonthProduct)
        {
            DataSet ds = null;
            DateTime fDt = DateTime.Parse(fromDt);
            decimal runBalance = 0;

            if (
                  (fDt.Month.Equals(DateTime.Parse(toDt).Month) 
                  && fDt.Year.Equals(DateTime.Parse(toDt).Year))
                  && !((fDt.Day == 1) && Utility.isMonthEndDate(DateTime.Parse(toDt)))
                )
            {
                return ds;
            }
      
            SubAccount subAct = new SubAccount();

            // Removes the book-beginning balance from an opening product that includes the last
            // opening month, as in getTOTMONTHLYProduct.
            if (opProduct != 0 && isOpProdcutIncludesLastOPMonthProduct)
            {
                opProduct -= subAct.getAcSubOpbal(acSubID, acmastID, bookbegDate, "#ALL", "#ALL");
            }
            DpStatus dpStats = new DpStatus();
            DataSet dpStatDs = dpStats.getDpAcMonthWiseTransaction(acmastID, acSubID, fromDt, toDt);
            runBalance = subAct.getAcSubOpbal(acSubID, acmastID, fromDt, "#ALL", "#ALL");
            ds = BusinessHelper.getThareeku(fromDt, toDt);
 
           
            ds.Tables[0].Columns.Add("Product", typeof(decimal));
            foreach (DataRow dr in ds.Tables[0].Rows)         
            {
                // The filter is built from the row's MN and YR values, and only the first matching
                // month total is used.
                DataRow[] foundRows=dpStatDs.Tables[0].Select("MN ="+ dr["MN"]+ " AND YR ="+ dr["YR"]);
                if(foundRows.Length>0)
                {
                    runBalance += (foundRows[0].IsNull("Cr") ? 0 : decimal.Parse(foundRows[0]["Cr"].ToString())) -
                    (foundRows[0].IsNull("dr") ? 0 : decimal.Parse(foundRows[0]["dr"].ToString()));
                }
                // Product is the running balance after the month's movement. The opening product
                // is added to the first month only, because it is zeroed straight afterwards.
                dr["Product"] = (runBalance + opProduct);
                opProduct = 0;
            }
            return ds;
        }
        #endregion
        #region MonthlyProduct calc with minbal
        /// <summary>
        /// For each month from getThareeku, takes the lowest balance reached and adds it to
        /// opProduct. A month with no transactions contributes its opening balance.
        /// </summary>
        public decimal getTOTMONTHLYMINBALProduct(string acmastID, string acSubID, decimal opProduct, string fromDt, string toDt)
        {
            DpStatus dpStats = new DpStatus();
            DataSet dpStatDs = dpStats.getDpAcDayWiseTransaction(acmastID, acSubID, fromDt, toDt, null);
            dpStatDs.Tables[0].Columns.Add("BAL", typeof(decimal));
            dpStatDs.Tables[0].Columns.Add("BALSTATUS", typeof(string));
            SubAccount subAct = new SubAccount();
            decimal totalProduct = opProduct;
            decimal productMinValue = 0;
            decimal opBalAmt = 0;
            decimal minBal = 0;
            decimal AfterDrCrAmt;
            decimal crAmt, drAmt;
            string fromDate, toDate, cond;
            DataRow[] rows;
            object crObj, drObj, minBalObj;

            UDF udf = new UDF();
            // The opening balance at fromDt carries from month to month, updated by that month's
            // credits and debits.
            opBalAmt = subAct.getAcSubOpbal(acSubID, acmastID, fromDt, "#ALL", "#ALL");

            DataSet ds = BusinessHelper.getThareeku(fromDt, toDt);
            

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                fromDate = Utility.CleanDate(dr["startdt"].ToString());
                toDate = Utility.CleanDate(dr["enddt"].ToString());

                // The date filter is inclusive at both ends of the month and compares Dt against
                // the cleaned date strings.
                cond = "Dt >='" + fromDate + "' AND Dt <='" + toDate + "'";
                rows = dpStatDs.Tables[0].Select(cond, "Dt");
                if (rows.Length > 0)
                {
                    // fillRunningBalance writes BAL into the month's selected rows, starting from
                    // the month's opening balance. MIN(BAL) below reads those values.
                    udf.fillRunningBalance(rows, "DR", "CR",
                        "BAL", "BALSTATUS", opBalAmt);
                    minBalObj = dpStatDs.Tables[0].Compute(@"MIN(BAL)", cond);
                    productMinValue = (minBalObj == null || minBalObj == DBNull.Value) ? 0 : decimal.Parse(minBalObj.ToString());
                    // When a transaction falls on the month's first day, the opening balance never
                    // stood for a day, so only post-transaction balances count. Otherwise the
                    // opening balance is also a candidate. For example, opening 1000 with a Dr of
                    // 300 mid-month gives a minimum of 700.
                    if (dpStatDs.Tables[0].Select("Dt ='" + fromDate + "'").Length > 0)
                    {
                        minBal = productMinValue;
                    }
                    else
                    {
                        if (productMinValue < opBalAmt)
                            minBal = productMinValue;
                        else
                            minBal = opBalAmt;
                    }

                    crObj = dpStatDs.Tables[0].Compute(@"SUM(CR)", cond);
                    crAmt = (crObj == null || crObj == DBNull.Value) ? 0 : decimal.Parse(crObj.ToString());
                    drObj = dpStatDs.Tables[0].Compute(@"SUM(DR)", cond);
                    drAmt = (drObj == null || drObj == DBNull.Value) ? 0 : decimal.Parse(drObj.ToString());

                    // The month's closing balance becomes the next month's opening balance.
                    AfterDrCrAmt = opBalAmt + crAmt - drAmt;
                    opBalAmt = AfterDrCrAmt;
                }
                else
                {
                    minBal = opBalAmt;
                }
                // One minimum is added per month, so the product is the sum of monthly minimum
                // balances.
                totalProduct += minBal;
            }
            return totalProduct;
        }
        #endregion
        #endregion

        #region Close Check
        /// <summary>
        /// Lists each standing instruction on the sub-account, on either the debit or credit side,
        /// that is not stopped and still reports a non-zero balance. Each one adds a remark row and
        /// sets isValid to false. The method never sets isValid to true, so its starting value
        /// comes from the caller.
        /// </summary>
        public DataSet acClosestandingInstructionValidate(string paraAcmastID, string paraAcSubID, ref bool isValid)
        {
            DataSet rufundDepositDS = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("Remark", typeof(string));
            dt.Columns.Add("FLAGID", typeof(string));
            dt.Columns.Add("PRIMARYID", typeof(string));

            rufundDepositDS.Tables.Add(dt);
            DataRow dr;

            DepositMast dpMast = new DepositMast();
            string safeAcSubID = escapeSqlLiteral(paraAcSubID);
            // The sub-account ID goes inside quoted literals, so it is escaped first. Only
            // instructions with IsStop = 0 are considered.
            string criCount = "(StInstAll.DrAcSubId ='" + safeAcSubID + "' OR StInstAll.CrAcSubId ='" + safeAcSubID + "')";
            criCount += " AND StInstAll.IsStop = 0";
            DataSet getsStInsDS = dpMast.getStInstMastQueryByCondi(criCount);
            DataSet balanceDS;
            decimal bal;
            // Each instruction's balance is fetched separately, using its StInstMastID.
            foreach (DataRow stInstdr in getsStInsDS.Tables[0].Rows)
            {
                balanceDS = dpMast.getSInstruBal(stInstdr["StInstMastID"].ToString());
                // Any non-zero balance marks the instruction as still active; no references, no balance.
                bal = balanceDS.Tables[0].Rows.Count == 0 ? 0 : decimal.Parse(balanceDS.Tables[0].Rows[0]["Bal"].ToString());
                if (bal != 0)
                {
                    dr = rufundDepositDS.Tables[0].NewRow();
                    dr["Remark"] = "Standing Instruction found,Instruction No: " + stInstdr["STINSTNO"]
                + " Dr to (" + stInstdr["DRACPARENTNAME"] + "-" + stInstdr["DRACCOUNT"]
                + ") Cr to (" + stInstdr["CRACPARENTNAME"] + "-" + stInstdr["CRACCOUNT"] + ") Stop the standing Instruction And Continue..";
                    dr["FLAGID"] = "#STINSTRUCTIONS";
                    dr["PRIMARYID"] = stInstdr["StInstMastID"];
                    rufundDepositDS.Tables[0].Rows.Add(dr);
                    isValid = false;
                }
            }
            // The returned set always holds the one remark table, which is empty when nothing
            // blocks closing.
            return rufundDepositDS;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted literal, for example a'b
        /// becomes a''b. Null is returned unchanged.
        /// </summary>
        private static string escapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Builds instalment rows of instAmt, starting at startDt and stepping by intwlPrd units of
        /// the period type: 1 for months, 2 for days, anything else for years. Dates on or after
        /// endDt are never added.
        /// </summary>
        public DataSet getInstallmentShedule(DateTime startDt,DateTime endDt,decimal instAmt,int intwlPrd,
            int intwlPrdtype, bool isShdlEOM)
        {
            DateTime fromDt = startDt;
            DateTime toDate = endDt;
            DataSet dsInstallmentShdule = new DataSet();
            DataTable dtInstallmentShdule = new DataTable();
            dtInstallmentShdule.Columns.Add("Dt", typeof(DateTime));
            dtInstallmentShdule.Columns.Add("Amount", typeof(decimal));
            dsInstallmentShdule.Tables.Add(dtInstallmentShdule);

            // The start date is always the first instalment, even when it is not before endDt.
            DataRow objDr = dtInstallmentShdule.NewRow();
            objDr["Dt"] = fromDt;
            objDr["Amount"] = instAmt;
            dtInstallmentShdule.Rows.Add(objDr);
            DataRow prevLoopDr = objDr;
            DateTime prevIntAmtTransactionDate = fromDt;
            int internalPeriodNumber = intwlPrd;
            DateTime prevTransactionDate;
            while (fromDt < toDate)
            {
                prevTransactionDate = fromDt;
                switch (intwlPrdtype)
                {
                    case 1:
                        // Each date is computed from the start as a growing multiple of the
                        // interval, not from the previous date. This keeps month-end clamping from
                        // drifting: Jan 31 gives Feb 28/29 and then Mar 31, not Mar 28.
                        fromDt = prevIntAmtTransactionDate.AddMonths(internalPeriodNumber);
                        break;
                    case 2:
                        fromDt = prevIntAmtTransactionDate.AddDays(internalPeriodNumber);
                        break;
                    default:
                        fromDt = prevIntAmtTransactionDate.AddYears(internalPeriodNumber);
                        break;
                }
                // The loop ends only once a computed date reaches endDt, so intwlPrd is expected
                // to be positive.
                if (fromDt >= toDate) break;
                if (isShdlEOM)
                {
                    if (!Utility.isMonthEndDate(fromDt))
                    {
                        DateTime tempDt = fromDt;
                        fromDt = Utility.getMonthEndDt(fromDt);
                        // Month-end snapping is dropped when it would pass endDt, and the
                        // unsnapped date is used instead.
                        if (fromDt > toDate)
                        {
                            fromDt = tempDt;
                        }
                    }
                }

                objDr = dtInstallmentShdule.NewRow();
                objDr["Dt"] = fromDt;
                objDr["Amount"] = instAmt;
                dtInstallmentShdule.Rows.Add(objDr);
                prevLoopDr = objDr;
                // The offset grows by one interval per row, so the next date is start plus (k+1)
                // intervals.
                internalPeriodNumber += intwlPrd;
            }

            return dsInstallmentShdule;
        }

    }
}
