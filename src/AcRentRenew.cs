/*
 * Checks and saves rent renewals, the RentMast records of an existing rent account. insert and
 * update call setData and validate, and post through AcRentRenewDB only when validation passes.
 * Validation uses AcRentMast for the account's current rent status and its last due date. delete
 * flags the RentMast rows and logs any exception message to errorData.
 */
using System;
using System.Data;

using Common;
using Common.Model;
using Deposit.DS;
using Deposit.DAL;
using DataAccess;
using BusinessRules;

namespace Deposit
{
    public class AcRentRenew
    {

        /// <summary>
        /// Set by insert and update from validate before it is read, so no value carries over from
        /// one call to the next.
        /// </summary>
        bool isValidated;
        public bool insert(AcRentRenewDS acRentRenewDS, ErrorData errorData)
        {
            setData(acRentRenewDS, EntryEnum.Add);
            isValidated = validate(acRentRenewDS, errorData, EntryEnum.Add);
            if (isValidated) 
            {
                AcRentRenewDB acRentRenewDB = new AcRentRenewDB();
                return acRentRenewDB.post(acRentRenewDS, EntryEnum.Add);
            }
            else return isValidated;

        }

        /// <summary>
        /// Validates as Modify, so this renewal's own RentMast record is left out of the
        /// last-due-date lookup.
        /// </summary>
        public bool update(AcRentRenewDS acRentRenewDS, ErrorData errorData)
        {
            setData(acRentRenewDS, EntryEnum.Add);
            isValidated = validate(acRentRenewDS, errorData, EntryEnum.Modify);
            if (isValidated)
            {
                AcRentRenewDB acRentRenewDB = new AcRentRenewDB();
                return acRentRenewDB.post(acRentRenewDS, EntryEnum.Modify);
            }
            else return isValidated;
        }

        /// <summary>
        /// Flags the rows for deletion by the RentMastID key of RentMast. Unlike AcRentMast.delete,
        /// this method logs the exception message before returning false.
        /// </summary>
        public bool delete(AcRentRenewDS acRentRenewDS, ErrorData errorData)
        {
            try
            {
                BusinessHelper.FillDeleteFlag(acRentRenewDS,"RentMast","RentMastID");

                AcRentRenewDB dbAcRentRenew = new AcRentRenewDB();
                return dbAcRentRenew.post(acRentRenewDS, EntryEnum.Delete);
            }
            catch (Exception err)
            {
                BusinessHelper.logerror(string.Empty, err.Message, errorData);
                return false;
            }

        }

        public bool postAnyWay(AcRentRenewDS acRentRenewDS, EntryEnum entry)
        {
            try
            {
                DataBase dbo = new DataBase();
                dbo.postanyway(acRentRenewDS, entry);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The body is empty, so renewals are validated and posted exactly as supplied.
        /// </summary>
        private void setData(AcRentRenewDS acRentRenewDS, EntryEnum entry)
        {

        }

        /// <summary>
        /// Reads only row 0 of RentMast, so that table must hold a row.
        /// </summary>
        protected virtual bool validate(AcRentRenewDS acRentRenewDS, ErrorData errorData, EntryEnum entry)
        {
            bool rowValid = true;

            AcRentMast rentMast = new AcRentMast();
            // On Add, the rent status is computed as of the renewal's Dt. Any overdue demand above
            // zero blocks the renewal. The row-count test covers accounts with no renting found.
            if (entry == EntryEnum.Add)
            {
                string linkAcHeadID = rentMast.getLinkAcmastID(acRentRenewDS.Tables["RentMast"].Rows[0]["AcmastId"].ToString());
                DataSet rentStatusDS = rentMast.getRentStatus(linkAcHeadID, acRentRenewDS.Tables["RentMast"].Rows[0]["AcmastId"].ToString(),
                                                                   Utility.CleanDate(acRentRenewDS.Tables["RentMast"].Rows[0]["Dt"].ToString()));
                if (rentStatusDS.Tables[0].Rows.Count > 0 && decimal.Parse(rentStatusDS.Tables[0].Rows[0]["DmdOd"].ToString()) > 0)
                {
                    rowValid &= BusinessHelper.logerror(string.Empty, "This Account is already Due,Clear the Due And Renew this Account", errorData);
                }

            }
                    
            // "1=1" considers every renting. On Modify, the current RentMastId is left out (with
            // its quotes doubled), so the record is not compared with itself.
            string condiString = "1=1";
            if (entry == EntryEnum.Modify) 
            {
                condiString = "RentMast.RentMastId <>'" + acRentRenewDS.Tables["RentMast"].Rows[0]["RentMastId"].ToString().Replace("'", "''") + "'";
            }

            DateTime maxMatDt = rentMast.getLastRentMatDt(acRentRenewDS.Tables["RentMast"].Rows[0]["AcmastId"].ToString(),condiString);
            DateTime dateFrom = DateTime.Parse(acRentRenewDS.Tables["RentMast"].Rows[0]["RentFromDt"].ToString());
            DateTime dateTo = DateTime.Parse(acRentRenewDS.Tables["RentMast"].Rows[0]["MatDt"].ToString());

            // RentFromDt may equal the last due date but may not come before it, while MatDt must
            // come strictly after it. For example, if the last due date is 31 Mar, a from-date of
            // 31 Mar passes, a from-date of 30 Mar fails, and a due date of 31 Mar fails.
            if (dateFrom < maxMatDt)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "Rent From Date should be greater than Last due date of " + Utility.setDMYdtFormat(maxMatDt.ToString()), errorData);

            }
            if (dateTo <= maxMatDt)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "Due date should be greater than Last due date of " + Utility.setDMYdtFormat(maxMatDt.ToString()), errorData);

            }
            
            return rowValid;
        }

        /// <summary>
        /// Will fill all the tables in the given AcRentRenewDS dataset
        /// with the required data matching the given rentMastID. 
        /// </summary>
        public void fillByID(AcRentRenewDS acRentRenewDS, string rentMastId)
        {
            AcRentRenewDB acRentRenewDB = new AcRentRenewDB();
            acRentRenewDB.fillByID(acRentRenewDS, rentMastId);

        }

        ///  This method returns the dataset filled for 
        ///  RentMast entity property
        public DataSet getentityproperty(string rentMastID)
        {
            AcRentRenewDB dbAcRentRenew = new AcRentRenewDB();
            return dbAcRentRenew.getentityproperty(rentMastID);
            
        }

        /// <summary>
        /// get the Tables[0] ds for RentRenewal listview display, 
        /// by taking Conditional Clause parameter
        /// </summary>
        public DataSet getRenewalList(string filterCondi)
        {
            AcRentRenewDB rentRenewDB = new AcRentRenewDB();
            return rentRenewDB.getRenewalList(filterCondi);
        }

    }
}
