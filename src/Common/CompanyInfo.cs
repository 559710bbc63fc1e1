namespace Common
{
    /// <summary>The installation the program runs for.</summary>
    public class CompanyInfo
    {
        public string aiscustomerID { get; set; }
    }
}
