/*
 * Plain get/set terms with no logic; unlike DpSheduleProperty, which holds its dates as DateTime,
 * every date here is a string, so parsing and format checks fall to whoever reads them.
 */
namespace Deposit.Model
{
    /// <summary>A deposit account's terms and the dates its status (balance, interest) is worked out to.</summary>
    public class DpStatusProperty
    {
        /// <summary>
        /// Strings start as null, not empty, until set.
        /// </summary>
        public string dpAcActId { get; set; }
        public string dpAcmastId { get; set; }
        public string dpAcOpenDate { get; set; }
        public string dpAcSubId { get; set; }
        public string dpAcSubLocID { get; set; }
        public string dpAcSuperId { get; set; }
        public string dpCollectorID { get; set; }
        public string dpCurPadiIntFDt { get; set; }
        public string dpIntFromDate { get; set; }
        public string dpIntUpToDate { get; set; }
        public string dpMaturityDate { get; set; }
        public string dpStatusUpToDate { get; set; }
        /// <summary>
        /// Int codes start at zero, and nothing restricts their range.
        /// </summary>
        public int cCPreMatIntCalcType { get; set; }
        public int dpIntCalPrdType { get; set; }
        public int dpIntType { get; set; }
        public int dpIntwlPrd { get; set; }
        public int dpIntwlPrdType { get; set; }
        public int dpIsPrematurity { get; set; }
        /// <summary>
        /// Rates and amounts are decimal, so values such as 7.25 are kept exactly.
        /// </summary>
        public decimal dpBonusIntRate { get; set; }
        public decimal dpIntRate { get; set; }
        public decimal dpMatAmt { get; set; }
        public decimal dpPostMatIntRate { get; set; }
        public decimal dpUnit { get; set; }
        public decimal dpUnitBaseIntRate { get; set; }
        public decimal dpUnitRate { get; set; }
        /// <summary>
        /// Bools start as false, so a flag left unset reads as off.
        /// </summary>
        public bool dpCalcInterest { get; set; }
        public bool dpIntAsPerShedule { get; set; }
        public bool dpIsDicountedInt { get; set; }
        public bool dpIsPostMat { get; set; }
        public bool includeEndDt { get; set; }
        public bool isCalcCurPaidInt { get; set; }
    }
}
