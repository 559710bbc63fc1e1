/*
 * Plain auto-properties with no logic or checks; because the class derives from InvestAct, each
 * instance also carries that class's int members and its own IntSheduleConfig.
 */
namespace Deposit.Model
{
    /// <summary>Field defaults and switches of a deposit product for the opening form: those of an investment product and more.</summary>
    public class DepositAct : InvestAct
    {
        /// <summary>
        /// String members start as null until a caller sets them.
        /// </summary>
        public string dpAcActID { get; set; }
        public string paySalDmdMastID { get; set; }
        /// <summary>
        /// These int members accept any int; nothing limits them to 0 and 1.
        /// </summary>
        public int allowZeroIntRate { get; set; }
        public int defoDpPeriodD { get; set; }
        public int defoDpPeriodM { get; set; }
        public int defoDpPeriodY { get; set; }
        public int defoInstPrd { get; set; }
        public int defoInstPrdType { get; set; }
        public int defoSInstru { get; set; }
        public int intPayType { get; set; }
        public int intToPr { get; set; }
        public int isCalcPint { get; set; }
        public int isDiscreInt { get; set; }
        public int isIntCalcForDepositPeriod { get; set; }
        public int isIntTr { get; set; }
        public int isPledgeSalary { get; set; }
        public int isRiskcode { get; set; }
        public int isRnwMultiAc { get; set; }
        public int isSlabInt { get; set; }
        public int opDmd { get; set; }
        public int opPenalInt { get; set; }
        /// <summary>
        /// Amounts and rates are decimal, so a rate such as 7.25 is held exactly, with no binary
        /// rounding.
        /// </summary>
        public decimal defoInstAmt { get; set; }
        public decimal defoRateOfBonusInterest { get; set; }
        public decimal defoRateOfInterest { get; set; }
        public decimal defoRateOfPenalInterest { get; set; }
    }
}
