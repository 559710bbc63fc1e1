namespace Deposit.Model
{
    /// <summary>Field defaults and switches of a deposit product for the opening form (1 = field shown/enabled).</summary>
    public class DepositAct
    {
        public string dpAcActID { get; set; }
        public string paySalDmdMastID { get; set; }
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
        public decimal defoInstAmt { get; set; }
        public decimal defoRateOfBonusInterest { get; set; }
        public decimal defoRateOfInterest { get; set; }
        public decimal defoRateOfPenalInterest { get; set; }

        /// <summary>Schedule switches, created with the object.</summary>
        public IntSheduleConfig intSheduleConfig { get; } = new IntSheduleConfig();
    }
}
