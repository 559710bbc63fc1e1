/*
 * Int switches with no logic or range checks, plus one nested config object that each instance
 * creates for itself; that object is get-only, so callers change its members in place but cannot
 * replace it.
 */
namespace Deposit.Model
{
    /// <summary>Field defaults and switches of an investment product (1 = field shown/enabled).</summary>
    public class InvestAct
    {
        /// <summary>
        /// Names such as dpAmt, intRate and matDt are int here, unlike the decimal and DateTime
        /// members of the same names in DpSheduleProperty, so values cannot be copied across by
        /// name.
        /// </summary>
        public int collector { get; set; }
        public int dpAmt { get; set; }
        public int instAmt { get; set; }
        public int instPeriod { get; set; }
        public int instPeriodType { get; set; }
        public int intFromDt { get; set; }
        public int intRate { get; set; }
        public int intrateper { get; set; }
        public int intShedule { get; set; }
        public int isCqFacilty { get; set; }
        public int isPermntDp { get; set; }
        public int matAmt { get; set; }
        public int matDt { get; set; }
        public int opActualInt { get; set; }
        public int opInt { get; set; }
        public int opIntDiff { get; set; }
        public int opIntDt { get; set; }
        public int opPaidInt { get; set; }
        public int opProduct { get; set; }
        public int pintRate { get; set; }
        public int pintRateper { get; set; }

        /// <summary>Schedule switches, created with the object.</summary>
        public IntSheduleConfig intSheduleConfig { get; } = new IntSheduleConfig();
    }
}
