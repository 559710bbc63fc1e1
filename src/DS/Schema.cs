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
    }
}
