/*
 * Plain get/set terms with no validation; numbers start at zero and bools at false until a caller
 * sets them, and the System import serves the DateTime members.
 */
using System;

namespace Deposit.Model
{
    /// <summary>Terms a deposit's interest or instalment schedule is built from.</summary>
    public class DpSheduleProperty
    {
        public decimal discriIntAmt { get; set; }
        public decimal dpAmt { get; set; }
        public decimal instAmt { get; set; }
        public decimal intRate { get; set; }
        public decimal intRateU { get; set; }
        public decimal intRoundOff { get; set; }
        public decimal matAmt { get; set; }
        public int intCalPrdType { get; set; }
        public int intType { get; set; }
        public int intwlPrd { get; set; }
        public int intwlPrdtype { get; set; }
        public int isIntCalcForDepositPeriod { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue, never null.
        /// </summary>
        public DateTime intFromDt { get; set; }
        public DateTime intShdlStartdt { get; set; }
        public DateTime matDt { get; set; }
        public bool isDisInt { get; set; }
        public bool isShdlEOM { get; set; }
    }
}
