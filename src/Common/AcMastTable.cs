namespace Common
{
    /// <summary>Column names of the AcMast table.</summary>
    public static class AcMastTable
    {
        public const string ACMASTID_FLD = "AcMastId";
        public const string ACPARENTID_FLD = "AcParentId";
    }
}
