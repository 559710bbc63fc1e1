/*
 * Constants for writing the table and column names without repeating string literals. They cover
 * eight of the sixteen columns that Schema.acActiveState builds, spelled with the same case.
 */
namespace Deposit.DS
{
    /// <summary>Names of the account active-state table (Schema.acActiveState) and its columns.</summary>
    public static class AcActiveStateTable
    {
        public const string TABLE = "AcActiveState";
        public const string ACACTIVESTATEID_FLD = "AcActiveStateId";
        public const string ACHEADID_FLD = "AcHeadId";
        public const string ACSUBID_FLD = "AcSubId";
        public const string DT_FLD = "Dt";
        public const string ACTIVETYPE_FLD = "ActiveType";
        public const string MID_FLD = "MID";
        public const string OID_FLD = "OID";
        public const string UN_FLD = "UN";
    }
}
