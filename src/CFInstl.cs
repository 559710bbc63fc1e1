/*
 * Handles a chit instalment entry made of a CFInstlM header and its CFInstl lines, along with
 * lookups of instalment and bidding dates. Insert and update copy the header's CFMASTID and DT
 * into the first line, run validate, which always returns true, and then post through CFInstlDB.
 * Delete and postAnyWay skip both steps, and the read methods pass straight to CFInstlDB.
 */
using Common;
using Deposit.DAL;
using Deposit.DS;
using System.Data;
using BusinessRules;

namespace Deposit
{
    public class CFInstl
    {
        /// <summary>
        /// Holds the result of the last insert or update; validate's local of the same name does
        /// not affect it.
        /// </summary>
        private bool isValidated = false;

        public bool insert(CFInstlDS cFInstlDS, ErrorData errorData)
        {
            setData(cFInstlDS, EntryEnum.ADDNEW);
            isValidated = validate(cFInstlDS, errorData, EntryEnum.ADDNEW);

            if (isValidated)
            {
                CFInstlDB cFInstlDB = new CFInstlDB();
                isValidated = cFInstlDB.post(cFInstlDS, EntryEnum.ADDNEW);
            }

            return isValidated;
        }

        public bool update(CFInstlDS cFInstlDS, ErrorData errorData)
        {
            // Called with ADDNEW even for an edit; setData ignores entry, so the mode makes no
            // difference here.
            setData(cFInstlDS, EntryEnum.ADDNEW);
            isValidated = validate(cFInstlDS, errorData, EntryEnum.EDIT);

            if (isValidated)
            {
                CFInstlDB cFInstlDB = new CFInstlDB();
                isValidated = cFInstlDB.post(cFInstlDS, EntryEnum.EDIT);
            }

            return isValidated;
        }

        public bool delete(CFInstlDS cFInstlDS, ErrorData errorData)
        {
            try
            {
                // Marks the auction date and its instalment lines deleted, keyed on CFInstlMId.
                BusinessHelper.FillDeleteFlag(cFInstlDS, "CFInstlM", "CFInstlMId");
                CFInstlDB cFInstlDB = new CFInstlDB();
                return cFInstlDB.post(cFInstlDS, EntryEnum.DELETE);
            }
            catch (System.Exception err)
            {
                BusinessHelper.logerror(string.Empty, err.Message, errorData);
                return false;
            }
        }

        /// <summary>
        /// Posts with no setData or validate; any exception is swallowed and reported only as
        /// false, with no message recorded.
        /// </summary>
        public bool postAnyWay(CFInstlDS cFInstlDS, EntryEnum entry)
        {
            try
            {
                DataAccess.DataBase myDataBase = new DataAccess.DataBase();
                myDataBase.postanyway(cFInstlDS, entry);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void setData(CFInstlDS cFInstlDS, EntryEnum entry)
        {
            // Both tables must hold a row; only the first CFInstl line receives the header values,
            // so any further lines keep what they had.
            DataRow myCfInstlMRow = cFInstlDS.Tables["CFInstlM"].Rows[0];
            DataRow myCfInstlRow = cFInstlDS.Tables["CFInstl"].Rows[0];

            #region nonTaskSpecific

            //filling into CFInstl
            myCfInstlRow["CFMASTID"] = myCfInstlMRow["CFMASTID"];
            myCfInstlRow["DT"] = myCfInstlMRow["DT"];

            #endregion
        }

        private bool validate(CFInstlDS cFInstlDS, ErrorData errorData, EntryEnum entry)
        {
            bool isValidated = true;


            return isValidated;
        }

        public void fillByID(CFInstlDS cFInstlDS, string cFInstlMId)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            cFInstlDB.fillByID(cFInstlDS, cFInstlMId);
        }

        public System.Data.DataSet getentityproperty(string cFInstlMID)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            return cFInstlDB.getentityproperty(cFInstlMID);
        }

        public System.Data.DataSet getCFInstlMList(string filterExpr)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            return cFInstlDB.getCFInstlMList(filterExpr);
        }

        public string getLastBiddingDate(string filterExpr)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            return cFInstlDB.getLastBiddingDate(filterExpr);
        }

        /// <summary>
        /// In online mode, CFAcmast.getCFStatusByCondi overwrites each returned row's Amount with
        /// the member's instalment amount.
        /// </summary>
        public DataSet getBiddingDateList(string cfmastid, string date)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            return cFInstlDB.getBiddingDateList(cfmastid, date);
        }

        public string getCFInstlMID(string biddingdate)
        {
            CFInstlDB cFInstlDB = new CFInstlDB();
            // The bidding date is normalized with Utility.CleanDate before the lookup.
            return cFInstlDB.getCFInstlMID(Utility.CleanDate(biddingdate));
        }
    }
}
