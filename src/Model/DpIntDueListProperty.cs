namespace Deposit.Model
{
    /// <summary>Selection of an interest due list: product head, account, branch, period, rate.</summary>
    public class DpIntDueListProperty
    {
        public string dpAcmastID { get; set; }
        public string dpAcSubID { get; set; }
        public string dpExtraFilterExpr { get; set; }
        public string dpFromDate { get; set; }
        public string dpToDate { get; set; }
        public string dpLocID { get; set; }
        public int dpIntFillType { get; set; }
        public decimal dpIntRate { get; set; }
        public bool includeEndDt { get; set; }
    }
}
