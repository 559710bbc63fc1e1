using System;
using System.Data;
using BusinessRules;
using Common;
using Deposit.Model;

namespace Deposit
{
    /// <summary>
    /// Cumulative deposits (CC): interest is added to the deposit at the end of every compounding
    /// interval and paid with it at maturity.
    /// </summary>
    public class CCBaseBl
    {
        /// <summary>
        /// Compounds the amount from one date to another: each interval (type 1 months, 2 days, other
        /// years, counted from the first date) earns interest on the amount so far, the last part
        /// interval too. Each interval's interest is rounded by roundOff when roundOff >= 0 and,
        /// with a table, added to it as a row (Dt, Amount). Returns the total interest.
        /// </summary>
        private static decimal compound(decimal amount, decimal intRate, DateTime fromDt, DateTime matDt, DateTime firstDt, int intwlPrd,
            int intwlPrdType, int intCalPrdType, bool isDisInt, bool isShdlEOM, decimal roundOff, DataTable rows)
        {
            FDBaseBl fd = new FDBaseBl();
            decimal balance = amount;
            DateTime periodFrom = fromDt;
            DateTime next = firstDt > fromDt ? firstDt : fromDt;
            int step = 0;
            while (periodFrom < matDt)
            {
                if (next <= periodFrom)
                {
                    step += intwlPrd;
                    next = intwlPrd > 0 ? Utility.getNextInterwalDate(firstDt > fromDt ? firstDt : fromDt, step, intwlPrdType) : matDt;
                    if (isShdlEOM && !Utility.isMonthEndDate(next)) next = Utility.getMonthEndDt(next);
                }
                DateTime periodTo = next < matDt ? next : matDt;
                decimal interest = fd.getFDInterest(balance, intRate, periodFrom, periodTo, intCalPrdType, isDisInt, fromDt, matDt);
                if (roundOff >= 0) interest = Utility.roundByPaisa(interest, roundOff);
                if (rows != null) rows.Rows.Add(periodTo, interest);
                balance += interest;
                periodFrom = periodTo;
            }
            return balance - amount;
        }

        /// <summary>Interest of the amount compounded every interval from one date to another.</summary>
        public decimal getCCInterest(decimal amount, decimal intRate, DateTime fromDt, DateTime toDt, int intwlPrd, int intwlPrdType)
        {
            return compound(amount, intRate, fromDt, toDt, fromDt, intwlPrd, intwlPrdType, 0, false, false, -1, null);
        }

        /// <summary>The amount with its compounded interest at maturity.</summary>
        public decimal getCCMaturityValue(decimal amount, decimal intRate, DateTime fromDt, DateTime matDt, int intwlPrd, int intwlPrdType)
        {
            return amount + getCCInterest(amount, intRate, fromDt, matDt, intwlPrd, intwlPrdType);
        }

        /// <summary>
        /// The interest schedule (Dt, Amount): one row per compounding date from the schedule start to
        /// maturity, each the interest of the deposit grown so far.
        /// </summary>
        public DataSet getCCShedule(DpSheduleProperty dpSheduleProperty)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Dt", typeof(DateTime));
            table.Columns.Add("Amount", typeof(decimal));
            compound(dpSheduleProperty.dpAmt, dpSheduleProperty.intRate, dpSheduleProperty.intFromDt, dpSheduleProperty.matDt,
                dpSheduleProperty.intShdlStartdt, dpSheduleProperty.intwlPrd, dpSheduleProperty.intwlPrdtype, dpSheduleProperty.intCalPrdType,
                dpSheduleProperty.isDisInt, dpSheduleProperty.isShdlEOM, dpSheduleProperty.intRoundOff, table);
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }

        /// <summary>
        /// Adds the schedule to dpIntShdl with new ids. With a maturity amount the last row takes
        /// the difference, so the rows add up to maturity amount less the deposit.
        /// </summary>
        public void fillCCShedule(DataTable dpIntShdl, DpSheduleProperty dpSheduleProperty)
        {
            DataTable shedule = getCCShedule(dpSheduleProperty).Tables[0];
            int last = shedule.Rows.Count - 1;
            if (dpSheduleProperty.matAmt != 0 && last >= 0)
            {
                decimal total = (decimal)shedule.Compute("SUM(Amount)", null);
                shedule.Rows[last]["Amount"] = (decimal)shedule.Rows[last]["Amount"] + dpSheduleProperty.matAmt - dpSheduleProperty.dpAmt - total;
            }
            foreach (DataRow row in shedule.Rows)
            {
                DataRow newRow = dpIntShdl.NewRow();
                newRow["DpIntShdlId"] = BusinessHelper.NewPrimaryID("DpIntShdl");
                newRow["Dt"] = row["Dt"];
                newRow["Amount"] = row["Amount"];
                dpIntShdl.Rows.Add(newRow);
            }
        }

        /// <summary>Interest due on CC accounts, from each account's status (as for FD).</summary>
        public DataSet getCCInterestDueList(DpIntDueListProperty dpIntDueListProperty, string strLocID, string aisCustomerID, string yrStartDt)
        {
            return new FDBaseBl().getFDInterestDueList(dpIntDueListProperty, strLocID, aisCustomerID, yrStartDt);
        }
    }
}
