/*
 * Constants for the table and column names. They cover eight of the fifteen columns
 * Schema.acFreezeMast builds and omit Dt, AcHeadId, AcSubId, R, T, TNo and Edt.
 */
namespace Deposit.DS
{
    /// <summary>Names of the freeze master table (Schema.acFreezeMast) and its columns.</summary>
    public static class AcFreezeMastTable
    {
        public const string TABLE = "AcFreezeMast";
        public const string ACFREEZEMASTID_FLD = "AcFreezeMastId";
        public const string NAME_FLD = "Name";
        public const string EFFECTDT_FLD = "EffectDt";
        public const string ISMINBAL_FLD = "IsMinBal";
        public const string MINBALAMT_FLD = "MinBalAmt";
        public const string FREEZETYPE_FLD = "FreezeType";
        public const string ISFREEZEALL_FLD = "IsFreezeAll";
        public const string MID_FLD = "MID";
    }
}
