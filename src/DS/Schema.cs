using System;
using System.Data;

namespace Deposit.DS
{
    /// <summary>
    /// Layouts of the deposit tables held by the typed DataSets. Each table is named as in the
    /// database, keyed on its Id column, with the same columns.
    /// </summary>
    public class Schema
    {
        /// <summary>
        /// Builds a table from "Column:type" words; type d = date, n = amount or rate, i = flag or
        /// count, l = transaction number, none = text.
        /// </summary>
        internal static DataTable build(string tableName, string columns)
        {
            DataTable table = new DataTable(tableName);
            foreach (string word in columns.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = word.Split(':');
                Type type = typeof(string);
                if (parts.Length > 1)
                {
                    switch (parts[1])
                    {
                        case "d": type = typeof(DateTime); break;
                        case "n": type = typeof(decimal); break;
                        case "i": type = typeof(int); break;
                        case "l": type = typeof(long); break;
                    }
                }
                table.Columns.Add(parts[0], type);
            }
            table.PrimaryKey = new DataColumn[] { table.Columns[0] };
            return table;
        }

        public DataTable intSlabTr()
        {
            return build("IntSlabTr", "IntSlabTrId Dt:d Remark LocId flagcode IntRate:n DrIntRate:n CrIntRate:n R:i T:i TNo:l Edt:d");
        }

        public DataTable intSlabTrAc()
        {
            return build("IntSlabTrAc", "IntSlabTrAcId IntSlabTrId AcmastId Dt:d R:i T:i Edt:d");
        }

        /// <summary>One row per deposit period band (FromPrd to ToPrd days) with its rates.</summary>
        public DataTable intSlabTrDet()
        {
            return build("IntSlabTrDet", "IntSlabTrDetId IntSlabTrId IntSlabItemID IntSlabName Dt:d FromPrd:i ToPrd:i IntRate:n " +
                "SrCitizenIntR:n StaffIntR:n BonusIntR:n DirectorIntR:n FIntR:n WidowIntR:n HCapIntR:n ExServiceIntR:n InstutIntR:n R:i T:i Edt:d");
        }

        /// <summary>A freeze (FreezeType 1, optionally keeping MinBalAmt from EffectDt) or a de-freeze (0).</summary>
        public DataTable acFreezeMast()
        {
            return build("AcFreezeMast", "AcFreezeMastId Dt:d AcHeadId AcSubId Name EffectDt:d IsMinBal:i MinBalAmt:n FreezeType:i IsFreezeAll:i MID R:i T:i TNo:l Edt:d");
        }

        public DataTable acFreezeDet()
        {
            return build("AcFreezeDet", "AcFreezeDetId AcFreezeMastId R:i T:i");
        }

        /// <summary>An activity state (0 active, 1 inactive, 2 dormant, 8 auto-renew stopped) or a loan recovery code.</summary>
        public DataTable acActiveState()
        {
            return build("AcActiveState", "AcActiveStateId AcHeadId AcSubId Dt:d ActiveType:i LnRecoveryCode EntityId AcIn:i AcOut:i MID OID UN R:i T:i TNo:l EDT:d");
        }

        /// <summary>Cheque books (#CQBOOK) and leaves (#CQLEAF); a leaf's CqBaseId and ParentId are its book.</summary>
        public DataTable cQMast()
        {
            return build("CQMast", "CQMastId CqBaseId ParentId CQTrId DocMastId LocId Pfix Vcno:i Sfix CQDocNo CQKindId SleafPfix SleafVcno:i " +
                "SleafSfix SleafNo EleafPfix EleafVcno:i EleafSfix EleafNo LeafNos:i CqType:i MID R:i T:i Edt:d");
        }

        /// <summary>Opening stock of cheque books of a branch.</summary>
        public DataTable cqOpMast()
        {
            return build("CqOpMast", "CqOpMastId CqTrId Dt:d LocId DocMastId Remark MID R:i T:i Edt:d");
        }

        /// <summary>Cheque movement header; DocTrTypeId gives purchase, issue, loose leaf, transfer or surrender.</summary>
        public DataTable cQTr()
        {
            return build("CQTr", "CqTrId DocTrTypeId DocTrTypeSubId NomastId NoEntryType:i Dt:d LocId FromLocId ToLocId DocMastId CQMastId " +
                "AcmastId AcHeadId AcSubId SecId SbkPfix SbkVcno:i SbkSfix EbkVcno:i SleafPfix SleafVcno:i SleafSfix EleafPfix EleafVcno:i " +
                "EleafSfix LeafNos:i Remark MID R:i T:i TNo:l Edt:d");
        }

        /// <summary>Leaf movements of an account: SalesQty 1 = leaf given to the account, PurchQty 1 = leaf back or used.</summary>
        public DataTable cQTrack()
        {
            return build("CQTrack", "CQTrackId CqTrId CQMastId CQBaseId Dt:d LocId AcmastId AcHeadId AcSubId PurchQty:i SalesQty:i VoMastId MTMastId MID R:i T:i Edt:d");
        }

        /// <summary>Book movements of the branch stock: PurchQty 1 = book in, SalesQty 1 = book out.</summary>
        public DataTable cQTrDet()
        {
            return build("CQTrDet", "CQTrDetId CqTrId CQMastId CQBaseId Dt:d LocId PurchQty:i SalesQty:i MID R:i T:i Edt:d");
        }

        /// <summary>Terms of a deposit account (one row per AcmastId).</summary>
        public DataTable deposit()
        {
            return build("Deposit", "DepositId AcmastId Dt:d AcOpCqNo IntTrAcHead IntTrAcNo RiskCode RnwAcmastId RnwAcSubId IntFromDt:d " +
                "IntShdlStartdt:d IntToPrStartDt:d MatDt:d AcopMode:i BonusAplcbl:i DpUnit:n InstPrd:i InstPrdtype:i IntCalPrdType:i " +
                "IntPayType:i IntRoundOff:n IntToPr:i IntTrPrdType:i IntType:i IntwlPrd:i IntwlPrdType:i ItransPrd:i ItransPrdType:i " +
                "IsAutoRenew:i IsCalcPint:i IsCqFacilty:i IsDisInt:i IsIntTr:i IsJointAc:i IsPermntDp:i IsRnMulti:i IsShdlEOM:i " +
                "IsWithoutInt:i Prdd:i Prdm:i Prdy:i BaseIntRate:n BonusIntRate:n DiscriIntAmt:n DiscriIntRate:n DpAmt:n DpUnitRate:n " +
                "InstAmt:n IntRate:n IntRateU:n Intrateper:n MatAmt:n PintRate:n PintRateper:n SlabIntRate:n DiscrReason OldAcno R:i T:i Edt:d");
        }

        /// <summary>Interest rates of an account from a date: #INT-NORMAL and #INT-PENAL rows, and instalment amendments.</summary>
        public DataTable intTran()
        {
            return build("IntTran", "IntTranId AcmastId FactAcmastId AcParentId ElementID IntAmendId LocId PhId WefDt:d InstAmt:n IntRate:n " +
                "SlNo:i R:i T:i Edt:d");
        }

        /// <summary>Interest (or instalment) schedule of a deposit: amount due on each date.</summary>
        public DataTable dpIntShdl()
        {
            return build("DpIntShdl", "DpIntShdlId AcmastId Dt:d Amount:n SlNo:i LocId PhId R:i T:i TNo:l Edt:d");
        }

        /// <summary>Extra rates of an account by slab item (the discretionary rate under #DPDISCREATION).</summary>
        public DataTable acIntDet()
        {
            return build("AcIntDet", "AcIntDetId AcmastId IntSlabItemId IntRate:n Remark Dt:d R:i T:i Edt:d");
        }

        /// <summary>Accounts a renewed deposit was opened from.</summary>
        public DataTable dpRnwAc()
        {
            return build("DpRnwAc", "DpRnwAcId AcmastId RnAcmastId IsWithInt:i R:i T:i Edt:d");
        }

        /// <summary>A locker cabinet; its items belong to the item group ParentId.</summary>
        public DataTable rentCabMast()
        {
            return build("RentCabMast", "RentCabMastId CabName ParentId AcActId Mid R:i T:i Edt:d");
        }

        /// <summary>One button of a cabinet's layout (grid cell RowNo, ColNo) and the item it stands for.</summary>
        public DataTable rentItExtra()
        {
            return build("RentItExtra", "RentItExtraId RentCabMastId RentItMastId BtnText BtnTag RowNo:i ColNo:i R:i");
        }

        /// <summary>Rent items: groups (Type 1) and the lockers of a cabinet (Type 2, ordered by SlNo).</summary>
        public DataTable rentItMast()
        {
            return build("RentItMast", "RentItMastId RentCabMastId ParentId RentItCode RentItName Type:i AcActId Mid SlNo:i R:i T:i Edt:d");
        }

        /// <summary>A rent amendment for a rent interval (IntwlPrd of IntwlPrdtype) from date Dt.</summary>
        public DataTable rentAmend()
        {
            return build("RentAmend", "RentAmendId Dt:d IntwlPrd:i IntwlPrdtype:i Remark UN R:i T:i TNo:l Edt:d");
        }

        public DataTable rentAmendDet()
        {
            return build("RentAmendDet", "RentAmendDetId RentAmendId RentItMastId Dt:d RentAmt:n R:i T:i Edt:d");
        }

        /// <summary>Chit series: fund, number and amount of instalments, account number parts, branch's own chit head.</summary>
        public DataTable cFMast()
        {
            return build("CFMast", "CFMastId Name ShortName FundAmt:n NoOfInstl:i InstAmt:n Pfix Vcno:i Sfix BNAcmastId BNAcSubId R:i T:i");
        }

        /// <summary>Auction (bidding) date of a chit series.</summary>
        public DataTable cFInstlM()
        {
            return build("CFInstlM", "CFInstlMId CFMastId Dt:d UN UC R:i T:i TNo:l Edt:d");
        }

        /// <summary>Instalment due from each member on an auction date.</summary>
        public DataTable cFInstl()
        {
            return build("CFInstl", "CFInstlId CFInstlMId CFMastId Dt:d Amount:n R:i T:i Edt:d");
        }

        /// <summary>The locker (RentItMast) and key a locker-hire account holds, and the head its rent is credited to.</summary>
        public DataTable acRent()
        {
            return build("AcRent", "AcRentId AcmastId RentItMastId RentKeyId RentAcmastId Dt:d R:i T:i Edt:d");
        }

        /// <summary>A rent period of a locker account: RentAmt due every IntwlPrd (IntwlPrdtype 1 months, 2 days, else years) from RentFromDt to MatDt.</summary>
        public DataTable rentMast()
        {
            return build("RentMast", "RentMastId AcmastId AcHeadId Dt:d RentFromDt:d MatDt:d RentAmt:n IntwlPrd:i IntwlPrdtype:i SecId Mid R:i T:i Edt:d");
        }
    }
}
