namespace Deposit.Model
{
    /// <summary>A product's interest-schedule switches for the opening form.</summary>
    public class IntSheduleConfig
    {
        public int sheduleIntCalcPrdType { get; set; }
        public int sheduleIntRoundOff { get; set; }
        public int sheduleIntType { get; set; }
        public int isEnableIntType { get; set; }
        public int isEnableDiscretionAmount { get; set; }
    }
}
