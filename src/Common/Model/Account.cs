namespace Common.Model
{
    /// <summary>Properties of an account head or sub-account, with its product's codes.</summary>
    public class Account
    {
        public string acmastid { get; set; }
        /// <summary>Product code (#FD, #RD, ...) of the head.</summary>
        public string acactid { get; set; }
        /// <summary>Group of the head (#ACMASDEPOSITLIABILITIES, ...).</summary>
        public string acsuperid { get; set; }
        /// <summary>Name of the head (the product).</summary>
        public string acparentname { get; set; }
        public string pfix { get; set; }
        public int balsheet { get; set; }
        public int hassubac { get; set; }
        public int linksub { get; set; }
        public int inveffect { get; set; }
        /// <summary>Salary-deduction demand list the product takes pledges on.</summary>
        public string paySalDmdMastID { get; set; }
    }
}
