/*
 * Prepares, checks and saves cheque surrender transactions held in a CqSurrenderDS. Insert and
 * update first fill derived fields through setData, then call validate, and post through
 * CQSurrenderDB only if validation passes. Delete skips both steps and posts the flagged dataset
 * directly. The header is always the first row of the CqTr table, and its account and date are
 * copied onto every live CqTrack row. The fetch methods pass straight through to CQSurrenderDB.
 */
using System;
using System.Data;
using DataAccess;
using BusinessRules;
using Deposit.DS;
using Deposit.DAL;
using Common;

namespace Deposit
{
	public class CQSurrender
	{
        /// <summary>
        /// Holds the result of the most recent insert, update or delete on this instance; each of
        /// those calls overwrites it before returning it.
        /// </summary>
        private bool isValidated = false;
        public bool insert(CqSurrenderDS cqSurrenderDS, ErrorData errorData)
		{
            setData(cqSurrenderDS, EntryEnum.Insert);
			isValidated = validate(cqSurrenderDS,errorData,EntryEnum.Insert);
			if(isValidated)
			{
				CQSurrenderDB cqSurrenderDB = new CQSurrenderDB();
                isValidated = cqSurrenderDB.post(cqSurrenderDS, EntryEnum.Insert);
			}
			return isValidated;
		}

        /// <summary>
        /// setData is called with EntryEnum.Insert here, but the shown setData never reads its
        /// entry argument, so only validate and post see Update.
        /// </summary>
        public bool update(CqSurrenderDS cqSurrenderDS, ErrorData errorData)
		{
            setData(cqSurrenderDS, EntryEnum.Insert);
			isValidated = validate(cqSurrenderDS,errorData,EntryEnum.Update);
			if(isValidated)
			{
				CQSurrenderDB cqSurrenderDB = new CQSurrenderDB();
                isValidated = cqSurrenderDB.post(cqSurrenderDS, EntryEnum.Update);
			}
			return isValidated;
		}

        public bool delete(CqSurrenderDS cqSurrenderDS, ErrorData errorData)
		{
			try
			{
                // Marks the header for deletion by its CqTrID before posting; an exception is
                // logged into errorData and reported as false.
                BusinessHelper.FillDeleteFlag(cqSurrenderDS, "CQTr", "CqTrID");
				CQSurrenderDB cqSurrenderDB = new CQSurrenderDB();
                isValidated = cqSurrenderDB.post(cqSurrenderDS, EntryEnum.Delete);
				return isValidated;
			}
			catch (Exception err)
			{
				BusinessHelper.logerror(string.Empty, err.Message, errorData);
				return false;
			}
		}
		/// <summary>
		/// Posts through DataBase.postanyway with no setData or validate step. Any exception
		/// becomes false, and nothing is written to an ErrorData.
		/// </summary>
		public bool postAnyWay(CqSurrenderDS cqSurrenderDS,EntryEnum entry)
		{
			try
			{
				DataBase dataBase =new DataBase();
				dataBase.postanyway(cqSurrenderDS,entry);										
				return true;
			}catch{return false;}
		}
        /// <summary>
        /// The header must exist as row 0 of CqTr (CQTr elsewhere; DataTable name lookup ignores
        /// case when only one table matches). DateTime.Parse uses the current culture and throws if
        /// Dt does not parse. The DocTrTypeSubId gives the number-series ID, and that ID plus the
        /// date give NoEntryType.
        /// </summary>
        private void setData(CqSurrenderDS cqSurrenderDS, EntryEnum entry)
        {
            DataRow row = cqSurrenderDS.Tables["CqTr"].Rows[0];
            string docTrTypeID = row["DocTrTypeId"].ToString();
            BusinessRules.DocTrType docTrType = new DocTrType();
            string noID = docTrType.getNoID(row["DocTrTypeSubId"].ToString());
            row["NomastId"] = noID;
            DateTime dt = DateTime.Parse(row["Dt"].ToString());
            Nomast nomast = new Nomast();
            Common.Model.Number number = nomast.getNoConfig(noID, dt);
            row["NoEntryType"] = number.noEntryType;
            foreach (DataRow rowRSDetail in cqSurrenderDS.Tables["CqTrack"].Rows)
            {
                // Reading or writing a row already marked Deleted throws
                // DeletedRowInaccessibleException, so such rows are skipped.
                if (rowRSDetail.RowState == DataRowState.Deleted) continue;
                rowRSDetail["AcmastId"] = row["AcmastId"];
                rowRSDetail["AcHeadId"] = row["AcheadId"];
                rowRSDetail["AcSubId"] = row["AcSubId"];
                rowRSDetail["Dt"] = row["Dt"];
                // Only #CQLOSTRVKGRP records the leaf as a sale (SalesQty 1). Every other type
                // records a purchase (PurchQty 1).
                switch (docTrTypeID)
                {
                    case "#CQLOSTRVKGRP":
                        rowRSDetail["SalesQty"] = 1;
                        rowRSDetail["PurchQty"] = 0;
                        break;
                    default:
                        rowRSDetail["SalesQty"] = 0;
                        rowRSDetail["PurchQty"] = 1;
                        break;
                }
            }

        }
        //validation method
        private bool validate(CqSurrenderDS cqSurrenderDS, ErrorData errorData, EntryEnum entry)
        {
            bool isValid = true;
            DataRow rowRS = cqSurrenderDS.Tables["CQTr"].Rows[0];
            string docTrTypeID = rowRS["DocTrTypeId"].ToString();

            return isValid;
        }
        //fetch function
        public void fillByID(CqSurrenderDS cqSurrenderDS, string cqTrID)
        {
            CQSurrenderDB cqSurrenderDB = new CQSurrenderDB();
            cqSurrenderDB.fillByID(cqSurrenderDS, cqTrID);
        }
        public DataSet getentityproperty(string cqTrID)
        {
            CQSurrenderDB CQDB = new CQSurrenderDB();
            return CQDB.getentityproperty(cqTrID);
        }
        public DataSet getCqLeafNoByCqTrId(string paraCqTrID)
        {
            CQSurrenderDB CQDB = new CQSurrenderDB();
            return CQDB.getCqLeafNoByCqTrId(paraCqTrID);
        }
        public DataSet getSurrenderCQTrListByCondi(string condistring)
        {
            CQSurrenderDB CQDB = new CQSurrenderDB();
            return CQDB.getSurrenderCQTrListByCondi(condistring);
        }
    }
}
