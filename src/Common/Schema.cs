/*
 * Each method returns the empty DataTable that Deposit.DS.Schema.build makes from a table name and
 * a space-separated column list. In these lists, :d follows dates such as Edt and BirthDt, :n
 * follows amounts, :i follows flags and counts, :l follows TNo, and plain names carry no suffix.
 */
using System.Data;

namespace Common
{
    /// <summary>Layouts of the common tables (accounts, parties, audit) held by the typed DataSets.</summary>
    public class Schema
    {
        /// <summary>Audit rows of saves; written by DataBase.TrackUpdate.</summary>
        public DataTable logmast()
        {
            // LogMast is the only layout here without R and T; it records which table and key a
            // save touched, with its EntryType.
            return Deposit.DS.Schema.build("LogMast", "LogMastId TableName KeyId EntryType:i Edt:d");
        }

        public DataTable acmast()
        {
            // BalSheet, HasSubAc, LinkSub, Inveffect and noEntryType mirror the integer properties
            // of Account and Number; R is the flag the queries here test with R = 0 to read live
            // rows.
            return Deposit.DS.Schema.build("AcMast", "AcmastId AcParentId Account AccountK Name Pname Prelation Contactperson EccNo ExtCode " +
                "Pfix VcNo:i Sfix NomastId noEntryType:i PartyMastId LocId SecId PhId Mid UC UCID AcOpenDt:d Type:i BalSheet:i HasSubAc:i " +
                "LinkSub:i Inveffect:i QuickAdd:i isFromCenter:i R:i T:i TNo:l Edt:d");
        }

        public DataTable acmastK()
        {
            // Lang holds a regional language code like GeneralSetting.lang, beside the NameK text.
            return Deposit.DS.Schema.build("AcmastK", "AcmastKId AcmastId Lang NameK R:i T:i Edt:d");
        }

        public DataTable acExtra()
        {
            // ActiveType stores ActiveType enum values, and CFMastId ties an account to a chit
            // series master read by CFMast.
            return Deposit.DS.Schema.build("AcExtra", "AcExtraId AcmastId AcSubBaseId AcSubParentId CFMastId CollectorAcId CollectorSubId " +
                "DpAcMastId DpAcParentId OperatePartyId PartyMemId ReferPartyId ActiveType:i FreezeType:i LHMFreezDt:d Director:i IgnorePay:i " +
                "IgnorePayD:i IsExService:i IsHandiCap:i IsInstitute:i IsMnlShdl:i IsStndInstuYN:i IsWidow:i OperateNos:i OperateType:i " +
                "SrCitiZen:i Staff:i R:i T:i Edt:d");
        }

        /// <summary>Opening balance of an account brought into the books.</summary>
        public DataTable acOp()
        {
            // SubAccountOpBal.getAcopProperties reads this table by AcmastId, taking only rows
            // with R = 0.
            return Deposit.DS.Schema.build("AcOp", "AcOpId AcmastId OpAmt:n OpCr:n OpDr:n OpInt:n OpPaidInt:n OpPInt:n OpProduct:n OpDmd:n " +
                "DivDue:n OpIntDt:d BookBeginDT:d OpFlag:i R:i T:i Edt:d");
        }

        /// <summary>Joint holders and operators of an account.</summary>
        public DataTable acMem()
        {
            return Deposit.DS.Schema.build("AcMem", "AcMemId AcmastId PartyMastId DesignationId ShareRate:n SlNo:i R:i T:i Edt:d");
        }

        public DataTable acNote()
        {
            return Deposit.DS.Schema.build("AcNote", "AcNoteId AcmastId Note R:i T:i Edt:d");
        }

        public DataTable nominee()
        {
            return Deposit.DS.Schema.build("Nominee", "NomineeId AcmastId PartymastId Name NameK RelationId BirthDt:d Minor:i Add1 GuarName " +
                "GuarAdd1 Dt:d SlNo:i R:i T:i Edt:d");
        }

        /// <summary>Deposits pledged as security for the account (a loan or locker).</summary>
        public DataTable pledgeDP()
        {
            return Deposit.DS.Schema.build("PledgeDP", "PledgeDPId AcmastId DpAcHeadId DpAcSubId RenvAcmastId Remark ReleaseDt:d SecurityOutId " +
                "SlNo:i R:i T:i Edt:d");
        }

        public DataTable pledgeSalary()
        {
            // PaySalDmdMastID holds the demand list named by Account.paySalDmdMastID.
            return Deposit.DS.Schema.build("PledgeSalary", "PledgeSalaryId AcmastId PaySalDmdMastID Remark R:i T:i Edt:d");
        }

        public DataTable pledgeOthr()
        {
            return Deposit.DS.Schema.build("PledgeOthr", "PledgeOthrId AcmastId Remark Amount:n R:i T:i Edt:d");
        }

        /// <summary>Sureties (guarantor customers) of the account.</summary>
        public DataTable surity()
        {
            return Deposit.DS.Schema.build("Surity", "SurityId AcmastId PartyMastId R:i T:i Edt:d");
        }
    }
}
