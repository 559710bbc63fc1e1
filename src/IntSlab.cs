/*
 * Prepares and posts interest-slab transactions through IntSlabDB, and expands a slab's detail row
 * into a list of per-category rates. Insert and update first copy the header date onto detail and
 * account rows, then validate, then post. Delete only flags rows and posts them. The slab-list
 * methods find the slab in force for an account, location and date. They then turn its first
 * detail row into one rate row per deposit slab item listed by IntSlabItem under #ISLBDEPOSIT.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using BusinessRules;
using Common;
using DataAccess;
using Deposit.DAL;
using b = BusinessRules.BusinessHelper;
using d = Deposit.DAL.IntSlabDB;
using ds = Deposit.DS.IntSlabDS;

namespace Deposit
{
    public class IntSlab
    {
        /// <summary>
        /// Holds the outcome of the last insert or update on this instance, and each such call
        /// overwrites it.
        /// </summary>
        private bool isValidated;

        #region Insert Update Methods

        public bool insert(Deposit.DS.IntSlabDS intSlabDS, ErrorData errorData)
        {
            // Rows are prepared before validation, so validation already sees the header date on
            // child rows. The post runs only when validation passes, and its result is returned.
            setData(intSlabDS, EntryEnum.Insert);
            isValidated = validate(intSlabDS, errorData, EntryEnum.Insert);
            if (isValidated == true)
            {
                IntSlabDB intSlabDB = new IntSlabDB();
                isValidated = intSlabDB.post(intSlabDS, EntryEnum.Insert);
            }
            return isValidated;
        }

        public bool update(Deposit.DS.IntSlabDS intSlabDS, ErrorData errorData)
        {
            // setData ignores the entry kind, so passing Insert here prepares rows exactly as an
            // update would need.
            setData(intSlabDS, EntryEnum.Insert);
            isValidated = validate(intSlabDS, errorData, EntryEnum.Update);
            if (isValidated == true)
            {
                IntSlabDB intSlabDB = new IntSlabDB();
                isValidated = intSlabDB.post(intSlabDS, EntryEnum.Update);
            }
            return isValidated;
        }

        public bool delete(Deposit.DS.IntSlabDS intSlabDS, ErrorData errorData)
        {
            // set deleted flag in our rows. This is needed to delete the rows in tables which do not have
            // primary key defined and which uses the "PrimaryKey" function and sets deleted flags to those.
            try
            {
                // Any exception from flagging or posting is caught and returned as false, and
                // nothing is added to errorData.
                BusinessHelper.FillDeleteFlag(intSlabDS, "IntSlabTr", "IntSlabTrID");

                IntSlabDB intSlabDB = new IntSlabDB();
                return intSlabDB.post(intSlabDS, EntryEnum.Delete);
            }
            catch
            {

                return false;
            }
        }

        #endregion Insert Update Methods

        #region setData Methods

        /// <summary>
        /// Posts through DataBase.postanyway without the setData and validation steps; an exception
        /// gives false.
        /// </summary>
        public bool postAnyWay(DS.IntSlabDS intSlabDS ,Common.EntryEnum entry)
        {
            try
            {
                DataBase db = new DataBase();
                db.postanyway(intSlabDS, entry);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void setData(ds intSlabDS, EntryEnum entry)
        {
            setDataToIntSlabTrDet(intSlabDS);
            setDataToIntSlabTrAc(intSlabDS);
        }

        private void setDataToIntSlabTrDet(ds intSlabDS)
        {
            // Needs at least one IntSlabTr row; with none, Rows[0] throws
            // IndexOutOfRangeException.
            DataRow myIntSlabRow = intSlabDS.Tables["IntSlabTr"].Rows[0];

            if (intSlabDS.Tables["IntSlabTrDet"].Rows.Count != 0)
            {
                foreach (DataRow myRow in intSlabDS.Tables["IntSlabTrDet"].Rows)
                {
                    // Deleted rows are skipped because reading or writing their fields throws
                    // DeletedRowInaccessibleException.
                    if (myRow.RowState == DataRowState.Deleted) continue;
                    myRow["Dt"] = myIntSlabRow["Dt"];
                    // Every live detail row gets the header date and the item ID #DPNORMAL,
                    // whatever item it carried before.
                    myRow["IntSlabItemID"] = "#DPNORMAL";
                }
            }
        }

        private void setDataToIntSlabTrAc(ds intSlabDS)
        {
            DataRow myIntSlabRow = intSlabDS.Tables["IntSlabTr"].Rows[0];

            if (intSlabDS.Tables["IntSlabTrAc"].Rows.Count != 0)
            {
                foreach (DataRow myRow in intSlabDS.Tables["IntSlabTrAc"].Rows)
                {
                    if (myRow.RowState == DataRowState.Deleted) continue;
                    // Copies the header date onto account rows in the same way, again skipping
                    // deleted rows.
                    myRow["Dt"] = myIntSlabRow["Dt"];
                }
            }
        }

        #endregion setData Methods

        #region validate Methods

        private bool validate(ds intSlabDS, ErrorData errorData, EntryEnum entry)
        {
            return true;
        }

        #endregion validate Methods

        #region Helper Methods

        public void fillByID(ds intSlabDS, string intSlabTrId)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            intSlabDB.fillByID(intSlabDS, intSlabTrId);
        }

        public DataSet getIntSlabTrListByCondi(string condistring)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getIntSlabTrListByCondi(condistring);
        }

        public DataSet getentityproperty(string strIntSlabTrID)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getentityproperty(strIntSlabTrID);
        }

        public string getTopIntSlabTrID(string paraAcmastID, string paraLocID, string paraDate)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getTopIntSlabTrID(paraAcmastID, paraLocID, paraDate);
        }

        public DataSet getIntTrDetList(string paraIntSlabTrID, string paraFromDate, string paraToDate)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getIntTrDetList(paraIntSlabTrID, paraFromDate, paraToDate);
        }

        /// <summary>
        /// Empty result shape returned by the slab-list methods, with item ID, rate and an ordering
        /// number.
        /// </summary>
        private DataSet prepareIntSlabTempDs()
        {
            DataSet myDataSet = new DataSet();
            System.Data.DataTable myIntSlabTable = new System.Data.DataTable();
            myIntSlabTable.Columns.Add("IntSlabItemID", typeof(string));
            myIntSlabTable.Columns.Add("IntRate", typeof(decimal));
            myIntSlabTable.Columns.Add("IntOrd", typeof(int));
            myDataSet.Tables.Add(myIntSlabTable);
            return myDataSet;
        }

        public DataSet getIntSlabItemWiseSlabList(string paraAcmastID, string paraLocID, string paraFromDate, string paraToDate)
        {
            // The slab is picked as of paraFromDate; a null or empty ID then produces the empty
            // three-column table.
            string intSlabID = getTopIntSlabTrID(paraAcmastID, paraLocID, paraFromDate);
            return getIntSlabIDWiseSlabList(intSlabID, paraFromDate, paraToDate);
        }

        public DataSet getIntSlabIDWiseSlabList(string paraIntSlabID, string paraFromDate, string paraToDate)
        {
            DataSet tmpDataSet = prepareIntSlabTempDs();
            // A missing slab ID or an empty detail list returns the empty template instead of
            // null, so callers always get Tables[0].
            if (paraIntSlabID != null && paraIntSlabID != string.Empty)
            {
                DataSet myDataset = getIntTrDetList(paraIntSlabID, paraFromDate, paraToDate);
                if (myDataset != null && myDataset.Tables[0].Rows.Count != 0)
                {
                    fillIntSlabDataToTempDS(myDataset, tmpDataSet);
                }
            }
            return tmpDataSet;
        }

        /// <summary>
        /// Reads only the first detail row and adds one output row per deposit slab item. The
        /// item's upper-cased ID selects which rate column is copied, and IntOrd from 0 to 10 sets
        /// a fixed order. #DPDISCREATION gets order 10 and no rate. An ID not in the switch gets a
        /// row with both IntRate and IntOrd left null.
        /// </summary>
        private void fillIntSlabDataToTempDS(DataSet sourceDataSet, DataSet paraTempDataSet)
        {
            IntSlabItem myIntSlabItem = new IntSlabItem();
            DataSet myIntSlabItemDS = myIntSlabItem.getDPIntSlabItemList();
            DataRow myIntSlabTrDetRow = sourceDataSet.Tables[0].Rows[0];
            string strIntSlabItemID;
            foreach (DataRow myIntSlabItemRow in myIntSlabItemDS.Tables[0].Rows)
            {
                DataRow myTempDataRow = paraTempDataSet.Tables[0].NewRow();
                strIntSlabItemID = myIntSlabItemRow["IntSlabItemID"].ToString().ToUpper();
                myTempDataRow["IntSlabItemID"] = strIntSlabItemID;

                switch (strIntSlabItemID)
                {
                    case "#DPNORMAL":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["IntRate"];
                        myTempDataRow["IntOrd"] = 0;
                        break;

                    case "#DPSRCITIZEN":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["SrCitizenIntR"];
                        myTempDataRow["IntOrd"] = 1;
                        break;

                    case "#DPSTAFF":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["StaffIntR"];
                        myTempDataRow["IntOrd"] = 2;
                        break;

                    case "#IMDPBONUS":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["BonusIntR"];
                        myTempDataRow["IntOrd"] = 3;
                        break;

                    case "#DPDIRECTOR":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["DirectorIntR"];
                        myTempDataRow["IntOrd"] = 4;
                        break;

                    case "#DPFEMALE":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["FIntR"];
                        myTempDataRow["IntOrd"] = 5;
                        break;

                    case "#DPWIDOW":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["WidowIntR"];
                        myTempDataRow["IntOrd"] = 6;
                        break;

                    case "#DPHCAP":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["HCapIntR"];
                        myTempDataRow["IntOrd"] = 7;
                        break;

                    case "#DPEXSMEN":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["ExServiceIntR"];
                        myTempDataRow["IntOrd"] = 8;
                        break;

                    case "#IDPINSTITUTE":
                        myTempDataRow["IntRate"] = myIntSlabTrDetRow["InstutIntR"];
                        myTempDataRow["IntOrd"] = 9;
                        break;

                    case "#DPDISCREATION":
                        myTempDataRow["IntOrd"] = 10;
                        break;
                }
                paraTempDataSet.Tables[0].Rows.Add(myTempDataRow);
            }
        }

        public DataSet getLastInterestSlab(string acmastID, string locID)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getLastInterestSlab(acmastID, locID);
        }

        public DataSet getCACInterestRateList(string locID, string acmastID, string toDate)
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getCACInterestRateList(locID, acmastID, toDate);
        }

        /// <summary>
        /// Method for get Dp Intslablist for Savings,Current and Deposit
        /// </summary>
        /// <returns></returns>
        public DataSet getDpIntSlabTrList()
        {
            IntSlabDB intSlabDB = new IntSlabDB();
            return intSlabDB.getDpIntSlabTrList();
        }

        #endregion Helper Methods
    }
}
