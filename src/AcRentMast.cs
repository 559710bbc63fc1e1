/*
 * Handles rented room and safe-locker accounts, from saving them to reporting what rent is owed on
 * them. insert, update and insertupdateEntryMode each follow the same order: setData fills derived
 * fields on the dataset, validate runs every check and adds a message to errorData for each
 * failure, and AcRentMastDB posts the data only when validation passed. getAcRentStatus and
 * getRentStatus work out the rent status of an account. They find the latest renting, count the
 * rent periods up to a date as overdue or current demand, and apply the rent received, overdue
 * demand first. Most other methods create a new AcRentMastDB for each call and pass their
 * arguments straight through.
 */
using System;
using System.Data;

using Common;
using Common.Model;

using SmUtils;
using DataAccess;
using BusinessRules;
using Deposit.DS;
using Deposit.DAL;

using Loan;
using Share;

namespace Deposit
{
    public class AcRentMast
    {
        /// <summary>
        /// Holds the outcome of the latest validate call (and, in update, of the post). Each public
        /// write method sets it before reading it, so no value carries over from one call to the
        /// next.
        /// </summary>
        bool isValidated;

        /// <summary>
        /// setData runs before validate, so the rows are checked and posted with their derived
        /// values (type, NomastId, parent-account flags, RentMast copies). Returns the post result,
        /// or false when validation fails.
        /// </summary>
        public bool insert(AcRentMastDS acRentMastDS, ErrorData errorData, string yrStartDt, int isOnline)
        {
            this.setData(acRentMastDS, EntryEnum.Add);
            this.isValidated = this.validate(acRentMastDS, errorData, EntryEnum.Add, yrStartDt, isOnline);
            if (this.isValidated)
            {
                AcRentMastDB acRentMastDB = new AcRentMastDB();
                return acRentMastDB.post(acRentMastDS, EntryEnum.Add);
            }
            return this.isValidated;
        }

        /// <summary>
        /// Same pipeline as insert, except the caller chooses the entry mode and the data is posted
        /// through postEntryMode instead of post.
        /// </summary>
        public bool insertupdateEntryMode(AcRentMastDS acRentMastDS, ErrorData errorData, EntryEnum entry, string yrStartDt, int isOnline)
        {
            this.setData(acRentMastDS, entry);
            this.isValidated = this.validate(acRentMastDS, errorData, entry, yrStartDt, isOnline);
            if (this.isValidated)
            {
                AcRentMastDB acRentMastDB = new AcRentMastDB();
                return acRentMastDB.postEntryMode(acRentMastDS, entry, 1);
            }
            return this.isValidated;
        }

        /// <summary>
        /// Unlike insert, the post result is stored back into isValidated before it is returned.
        /// </summary>
        public bool update(AcRentMastDS acRentMastDS, ErrorData errorData, string yrStartDt, int isOnline)
        {
            this.setData(acRentMastDS, EntryEnum.Modify);
            this.isValidated = this.validate(acRentMastDS, errorData, EntryEnum.Modify, yrStartDt, isOnline);
            if (this.isValidated)
            {
                AcRentMastDB acRentMastDB = new AcRentMastDB();
                this.isValidated = acRentMastDB.post(acRentMastDS, EntryEnum.Modify);
            }
            return this.isValidated;
        }

        /// <summary>
        /// No setData or validate step runs here. The rows are flagged for deletion by the AcmastID
        /// key of Acmast and posted as a Delete. Any exception from flagging or posting is caught
        /// and turned into false.
        /// </summary>
        public bool delete(AcRentMastDS acRentMastDS, ErrorData errorData)
        {
            try
            {
                BusinessHelper.FillDeleteFlag(acRentMastDS, "Acmast", "AcmastID");

                AcRentMastDB acRentMastDB = new AcRentMastDB();
                return acRentMastDB.post(acRentMastDS, EntryEnum.Delete);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts the dataset through the generic DataBase layer with no setData or validation.
        /// Returns true unless the post throws.
        /// </summary>
        public bool postAnyWay(AcRentMastDS acRentMastDS, EntryEnum entry)
        {
            try
            {
                DataBase dbo = new DataBase();
                dbo.postanyway(acRentMastDS, entry);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses only row 0 of AcMast, AcmastK, AcRent and RentMast, so each of these tables must
        /// hold a row. It writes derived values into those rows and lets LoanMast prepare the
        /// PledgeDP table.
        /// </summary>
        private void setData(AcRentMastDS acRentMastDS, EntryEnum entry)
        {
            DataRow acRow = acRentMastDS.Tables["AcMast"].Rows[0];
            // Type is forced to 3 on every save, whatever the caller set.
            acRow["Type"] = 3;
            BusinessRules.Account account = new BusinessRules.Account();
            string nomastID = account.getNomastid(acRow["AcParentId"].ToString(),
                                                   acRow["LocId"].ToString(),
                                                   acRow["SecId"].ToString());
            acRow["NomastId"] = nomastID;

            // DateTime.Parse uses the current culture and throws when AcOpenDt is DBNull or empty,
            // because both turn into an empty string. The parsed date selects the number
            // configuration that is in force when the account opens.
            DateTime dt = DateTime.Parse(acRow["AcOpenDt"].ToString());
            Nomast nomast = new Nomast();
            Number number = nomast.getNoConfig(nomastID, dt);
            acRow["noEntryType"] = number.noEntryType;

            // The new account copies the balance-sheet, sub-account, link and inventory flags of
            // its parent account head.
            Common.Model.Account myAccountModel = account.getAcProperties(acRow["AcParentId"].ToString());
            acRow["BalSheet"] = myAccountModel.balsheet;
            acRow["HasSubAc"] = myAccountModel.hassubac;
            acRow["LinkSub"] = myAccountModel.linksub;
            acRow["Inveffect"] = myAccountModel.inveffect;
            acRentMastDS.Tables["AcmastK"].Rows[0]["Lang"] = Settings.generalSetting.lang;

            // The DataRow indexer returns DBNull rather than null for an empty column, so the
            // DBNull test is what skips this step. Shared party fields are pulled in only when a
            // party is linked.
            if (acRow["PartyMastId"] != null && acRow["PartyMastId"] != System.DBNull.Value)
            {
                Party party;
                party = new Party();
                party.updatePartySharedFieldList(acRentMastDS, acRow["PartyMastId"].ToString());
            }
            // The first renting is dated on the account opening date. RentMast also takes the
            // account's Mid and SecId, and takes AcParentId as its AcHeadId.
            DataRow rentRow = acRentMastDS.Tables["AcRent"].Rows[0];
            rentRow["Dt"] = acRow["AcOpenDt"];
            DataRow rentMastRow = acRentMastDS.Tables["RentMast"].Rows[0];
            rentMastRow["Dt"] = acRow["AcOpenDt"];
            rentMastRow["Mid"] = acRow["Mid"];
            rentMastRow["SecId"] = acRow["SecId"];
            rentMastRow["AcHeadId"] = acRow["AcParentId"];

            LoanMast loanmast = new LoanMast();
            loanmast.setDataToPledgeDP(acRentMastDS.Tables["PledgeDP"], entry);
        }

        /// <summary>
        /// Runs every check even after an earlier one has failed, so errorData collects all
        /// messages in one pass. Uses row 0 of AcMast and AcRent.
        /// </summary>
        protected virtual bool validate(AcRentMastDS acRentMastDS,
                                        ErrorData errorData, EntryEnum entry,
                                        string yrStartDt, int isOnline)
        {
            bool rowValid = true;
            DataRow acmastRow = acRentMastDS.Tables["AcMast"].Rows[0];

            if (entry == EntryEnum.Add)
            {
                // Only on Add: an account taken from another center must have a LocId that differs
                // from PhId.
                if (acmastRow["isFromCenter"].ToString() == "1")
                {
                    if (acmastRow["LocId"].Equals(acmastRow["PhId"]))
                    {
                        rowValid &= BusinessHelper.logerror(string.Empty,
                                                             "Get from Other Center is Selected,But Location not changed,Verify",
                                                             errorData);
                    }
                }
            }

            SubAccount subAccount = new SubAccount();
            string strMsg = string.Empty;
            // isValidParty reports its reason through strMsg, which is then logged.
            if (!subAccount.isValidParty(acmastRow["PartymastId"].ToString(), acmastRow, entry, ref strMsg))
            {
                rowValid &= BusinessHelper.logerror(string.Empty, strMsg, errorData);
            }

            BusinessHelper helper = new BusinessHelper();
            // Both date checks read AcOpenDt as text. The back-date check also depends on the
            // entry mode.
            if (helper.validateFutureDateMasterEntry(acmastRow["AcOpenDt"].ToString()) == false)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "A/c.Opening Date is Future Date, is not allowed", errorData);
            }
            if (helper.validateBackDateMasterEntry(acmastRow["AcOpenDt"].ToString(), entry) == false)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "A/c.Opening Date is Back Date, is not allowed", errorData);
            }

            DataRow acRentRow = acRentMastDS.Tables["AcRent"].Rows[0];

            // Reused by the room/locker check and the key check. Each of them sets it before its
            // own failure message is built.
            string strOldAcNo = string.Empty;
            string rentItMastID = acRentRow["RentItMastId"].ToString();
            if (validateRentItMastID(acmastRow["AcmastId"].ToString(), rentItMastID, ref strOldAcNo) == false)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "This Room/Safe Locker No. is already assigned to A/c No:" + strOldAcNo + " (Close old account)", errorData);
            }

            string rentKeyID = acRentRow["RentKeyId"].ToString();
            if (validateRentKeyId(acmastRow["AcmastId"].ToString(), rentKeyID, ref strOldAcNo) == false)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "This Key Number is already assigned to A/c No:" + strOldAcNo + " (Close old account)", errorData);
            }

            if (validateNominee(acmastRow, acRentMastDS.Tables["Nominee"], entry) == false)
            {
                rowValid &= BusinessHelper.logerror(string.Empty, "Master Customer ID.No. And Nominee Customer ID.No. are same is not allowed Or Nominee Mandatory is enabled", errorData);
            }

            // Called only so that blank member rows are deleted before posting. It always returns
            // true.
            validateAcMem(acmastRow, acRentMastDS.Tables["AcMem"]);

            // The pledge checks run last, after the other messages have been logged.
            rowValid &= validatePledgeDP(acmastRow, acRentMastDS.Tables["PledgeDp"], entry, errorData, yrStartDt, isOnline);
            return rowValid;
        }



        /// <summary>
        /// To ensure that Nominee Customer ID No. and Master Customer ID No. are different
        /// and, for a new account, that a mandatory nominee is given.
        /// </summary>
        private bool validateNominee(DataRow myAcmastRow, DataTable myNomineeTable, EntryEnum entry)
        {
            // The blank-name nominee rows deleted below drop out of later Select calls, because
            // Select returns only current rows. So they count neither as a self-nomination nor
            // toward a mandatory nominee.
            bool rowValid = true;
            DataRow[] deletedRows = myNomineeTable.Select("Name IS NULL OR Name = ''");
            if (deletedRows.Length > 0)
            {
                foreach (DataRow oldRow in deletedRows)
                {
                    oldRow.Delete();
                }
            }
            // Any remaining nominee with the same PartymastId as the account holder fails the
            // check.
            deletedRows = myNomineeTable.Select("PartymastId ='" + myAcmastRow["PartymastId"] + "'");
            if (deletedRows.Length > 0)
            {
                rowValid = false;
            }
            // The mandatory-nominee rule is checked only for a new account, and only if no
            // self-nomination was found.
            if (rowValid == true && entry == EntryEnum.Add)
            {
                ShareHelper shareHelper = new ShareHelper();
                rowValid = shareHelper.validateNomineeMandatory(myAcmastRow["AcParentId"].ToString(), myNomineeTable);
            }
            return rowValid;
        }

        /// <summary>
        /// Deletes member rows where both PartyMastId and DesignationId are null or empty. A row
        /// with either value set is kept.
        /// </summary>
        private bool validateAcMem(DataRow myAcmastRow, DataTable myAcMemTable)
        {
            string condition = "(PartyMastId IS NULL OR PartyMastId = '') AND (DesignationId IS NULL OR DesignationId = '')";

            DataRow[] deletedRows = myAcMemTable.Select(condition);
            if (deletedRows.Length > 0)
            {
                foreach (DataRow oldRow in deletedRows)
                {
                    oldRow.Delete();
                }
            }
            return true;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a '...' literal in a filter or SQL
        /// string. For example, O'Brien becomes O''Brien. Null is passed through as null.
        /// </summary>
        private static string quoteSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// To ensure that RentItId is not already used for any other Account
        /// </summary>
        private bool validateRentItMastID(string paraAcMastId, string paraRentItMastID, ref string strOldAcNo)
        {
            bool rowValid = true;
            if (paraRentItMastID.Trim() == string.Empty) return rowValid;
            string strCondiString = "AcSub.AcmastId <>'" + quoteSql(paraAcMastId) + "'";
            strCondiString = strCondiString + " AND AcSub.IsClosed = 0 AND AcRent.RentItMastId ='" + quoteSql(paraRentItMastID) + "'";

            DataSet ds = getAcRentMastList(strCondiString);
            // A null result is treated as no conflict.
            if (ds != null && ds.Tables[0].Rows.Count != 0)
            {
                strOldAcNo = ds.Tables[0].Rows[0]["Account"].ToString();
                rowValid = false;
            }
            return rowValid;
        }

        /// <summary>
        /// To ensure that RentKeyId is not already used for any other Account
        /// </summary>
        private bool validateRentKeyId(string acmastID, string rentKeyId, ref string stroldAcno)
        {
            bool rowValid = true;
            if (rentKeyId.Trim() == string.Empty) return rowValid;
            string condition = "AcSub.AcmastId <>'" + quoteSql(acmastID) + "'";
            condition = condition + " AND AcSub.IsClosed = 0 AND AcRent.RentKeyId ='" + quoteSql(rentKeyId) + "'";

            DataSet ds = getAcRentMastList(condition);
            if (ds != null && ds.Tables[0].Rows.Count != 0)
            {
                stroldAcno = ds.Tables[0].Rows[0]["Account"].ToString();
                rowValid = false;
            }
            return rowValid;
        }
        public bool validatePledgeDP(DataRow myAcmastRow, DataTable myPledgeDPTable,
                                          EntryEnum entry, ErrorData errorData,
                                          string yrStartDt, int isOnline)
        {
            bool rowValid = true;
            // Pledge rows with no DpAcSubId are deleted first. That happens even when the checks
            // below are skipped.
            DataRow[] deletedRows = myPledgeDPTable.Select("DpAcSubId IS NULL OR DpAcSubId = ''");
            if (deletedRows.Length > 0)
            {
                TableHelper.deleteRows(deletedRows);
            }

            // A non-empty Extcode skips every remaining pledge check.
            if (!(myAcmastRow.IsNull("Extcode")) && (myAcmastRow["Extcode"].ToString() != string.Empty))
            {
                return rowValid;
            }
            // When isOnline is 0, the remaining checks are skipped.
            if (isOnline == 0)
                return rowValid;

            // Only rows that are not deleted are counted. With none left, the method returns true
            // without reading any configuration.
            int noOfRows = 0;
            foreach (DataRow dtrow in myPledgeDPTable.Rows)
            {
                if (dtrow.RowState == DataRowState.Deleted) continue;
                noOfRows++;
            }
            if (noOfRows > 0)
            {
                ConfigMast configMast = new ConfigMast();
                if (rowValid)
                {
                    // When config #CM478 is 1, each pledged deposit must belong to the account's
                    // own party. The loop stops at the first mismatch.
                    int iaPledgeDPformLoan = (int)configMast.getConfigNByID("#CM478");
                    if (iaPledgeDPformLoan == 1)
                    {
                        SubAccount subAccount = new SubAccount();
                        foreach (DataRow pledgeRow in myPledgeDPTable.Rows)
                        {
                            if (pledgeRow.RowState == DataRowState.Deleted) continue;
                            string partyMastId = myAcmastRow["PartyMastID"].ToString();
                            if (subAccount.getPartyMastID(pledgeRow["DpAcSubID"].ToString()) != partyMastId)
                            {
                                rowValid &= BusinessHelper.logerror(string.Empty,
                                    " Loan Main Party  and DL Pledged Party is Different. Check the Pledge Detail or Verify configuration Setting(#CM478) ",
                                                                     errorData);
                                break;
                            }
                        }
                    }
                }
                if (rowValid)
                {
                    PledgeDPBL pledgedp = new PledgeDPBL();
                    AcRentMastDB acRentMastDB = new AcRentMastDB();

                    // When #CM499 is 0, each unreleased pledge is also checked against other loans
                    // and other lockers. Any other value skips those lookups but still sums the
                    // balances.
                    int ipPledgedonce = (int)configMast.getConfigNByID("#CM499");
                    decimal totBalAmount = 0m;
                    BusinessRules.Account account = new BusinessRules.Account();
                    bool hasPledged = false;
                    foreach (DataRow pledgLoanrow in myPledgeDPTable.Rows)
                    {
                        if (pledgLoanrow.RowState == DataRowState.Deleted) continue;

                        // Only rows with no ReleaseDt count as active pledges. Released rows are
                        // neither checked nor summed.
                        if (pledgLoanrow.IsNull("ReleaseDt"))
                        {
                            hasPledged = true;
                            if (ipPledgedonce == 0)
                            {
                                DataSet pledgedLoanDs = pledgedp.getDpLeanedLoanBalStatus(
                                                             "PledgeDpAll.AcmastId <>'" +
                                                             quoteSql(myAcmastRow["AcmastId"].ToString()) + "'" +
                                                             " AND PledgeDpAll.DpAcHeadId ='" +
                                                             quoteSql(pledgLoanrow["DpAcHeadId"].ToString()) + "'" +
                                                             " AND PledgeDpAll.DpAcSubId ='" +
                                                             quoteSql(pledgLoanrow["DpAcSubId"].ToString()) + "'",
                                                             Common.Utility.CleanDate(myAcmastRow["acopendt"].ToString()),
                                                             yrStartDt);
                                // A null dataset from either lookup counts as no conflict.
                                if (pledgedLoanDs != null)
                                {
                                    if (pledgedLoanDs.Tables[0].Rows.Count > 0)
                                    {
                                        rowValid &= BusinessHelper.logerror(string.Empty,
                                                                             "Pledged Deposit already Pledged to loan",
                                                                             errorData);
                                        // break leaves the loop, so the remaining balances are not
                                        // summed. rowValid is now false, so the zero-balance check
                                        // below is skipped as well.
                                        break;
                                    }
                                }
                                DataSet dslocpedged = acRentMastDB.getPledgedDpLockerList(
                                                                               "PledgeDP.AcmastId <>'" +
                                                                               quoteSql(myAcmastRow["AcmastId"].ToString()) + "'" +
                                                                               " AND PledgeDP.DpAcHeadId ='" +
                                                                               quoteSql(pledgLoanrow["DpAcHeadId"].ToString()) + "'" +
                                                                               " AND PledgeDP.DpAcSubId ='" +
                                                                               quoteSql(pledgLoanrow["DpAcSubId"].ToString()) + "'");

                                if (dslocpedged != null)
                                {
                                    if (dslocpedged.Tables[0].Rows.Count > 0)
                                    {
                                        rowValid &= BusinessHelper.logerror(string.Empty,
                                                                             "Pledged Deposit already Pledged to Another Locker",
                                                                             errorData);
                                        break;
                                    }
                                }
                            }
                            // Adds this deposit's balance, as returned by getTotAcBalance, to the
                            // running total for all active pledges.
                            totBalAmount += account.getTotAcBalance(pledgLoanrow["DpAcHeadId"].ToString(), (object)pledgLoanrow["DpAcHeadId"].ToString(),
                                                                     (object)pledgLoanrow["DpAcSubId"].ToString(), "#ALL", "#ALL");
                        }
                    }

                    // Fails only when every earlier check passed, at least one pledge is active,
                    // and the summed balance is exactly 0. For example, balances of 0 and 0 fail,
                    // while 0 and 100 give 100 and pass.
                    if ((rowValid == true && hasPledged != false) && totBalAmount == 0m)
                    {
                        rowValid &= BusinessHelper.logerror(string.Empty,
                                                             "Pledged deposit total balance amount is Zero(0), is not allowed, Verify",
                                                             errorData);
                    }
                }
            }
            return rowValid;
        }

        /// <summary>
        /// Will fill all the tables in the given AcRentMastDS dataset
        /// with the required data matching the given AcmastId. 
        /// </summary>
        public void fillByID(DS.AcRentMastDS acRentMastDS, string acmastID)
        {
            AcRentMastDB acRentMastDB = new AcRentMastDB();
            acRentMastDB.fillByID(acRentMastDS, acmastID);
        }

        /// <summary>
        /// Delegates to AcRentMastDB to fill the dataset's extra tables for the given account.
        /// </summary>
        public void fillExtraTablesByID(DS.AcRentMastDS acRentMastDS, string acMastID)
        {
            AcRentMastDB acRentMastDB = new AcRentMastDB();
            acRentMastDB.fillExtraTablesByID(acRentMastDS, acMastID);
        }

        /// <summary>
        /// returns dataset filled for account entity property
        /// </summary>
        public DataSet getentityproperty(string acmastID)
        {
            AcRentMastDB dbAcRentMast = new AcRentMastDB();
            return dbAcRentMast.getentityproperty(acmastID);
        }

        /// <summary>
        /// get the Tables[0] ds for Account listview display, 
        /// by taking Conditional Clause as parameter
        /// </summary>
        public DataSet getAcRentMastListByCondi(string paraCondiString)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getAcRentMastListByCondi(paraCondiString);
        }

        /// <summary>
        /// get the Tables[0] ds for Account listview display, 
        /// by taking Conditional Clause as parameter
        /// </summary>
        public DataSet getAcRentMastList(string paraCondiString)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getAcRentMastList(paraCondiString);
        }

        public DataSet getAcRentMastFeatures(string paraAcMastID)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getAcRentMastFeatures(paraAcMastID);
        }


        /// <summary>
        /// To get RentAcMastID
        /// </summary>
        public string getRentAcmastID(string paraAcmastID)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getRentAcmastID(paraAcmastID);
        }


        /// <summary>
        /// To get RentItMastID
        /// </summary>
        public string getRentItMastID(string acmastID)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getRentItMastID(acmastID);
        }


        /// <summary>
        /// get the Tables[0] ds for RentingAccount listview display, 
        /// by taking Conditional Clause and Order Clause as parameters
        /// </summary>
        public DataSet getAcRentMastStatus(string paraCondiString, string paraOrderCondiString)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getAcRentMastStatus(paraCondiString, paraOrderCondiString);
        }

        /// <summary>
        /// get the Tables[0] ds for RentingAccount listview display, 
        /// by taking Conditional Clause and Order Clause as parameters
        /// and calling the furether methods to fill the retrived dataset
        /// with the status informations.
        /// </summary>
        public DataSet getAcRentStatus(string paraCondiString, string paraOrderCondiString, string statusDate)
        {
            DataSet acRentMastDS = getAcRentMastStatus(paraCondiString, paraOrderCondiString);
            // The list table must not already have these column names, because Columns.Add throws
            // on a duplicate name.
            addStatusColsToDataTable(acRentMastDS.Tables[0]);

            DataSet rentStatusDS = null;
            // RentAcmastId is passed as the link account head and AcmastId as the account itself.
            // That means several queries for each listed account.
            foreach (DataRow rentRow in acRentMastDS.Tables[0].Rows)
            {
                rentStatusDS = getRentStatus(rentRow["RentAcmastId"].ToString(),
                                             rentRow["AcmastId"].ToString(),
                                             statusDate);
                if (rentStatusDS != null && rentStatusDS.Tables[0].Rows.Count > 0)
                {
                    DataRow rentStatusRow = rentStatusDS.Tables[0].Rows[0];
                    rentRow["DmdOD"] = rentStatusRow["DmdOd"];
                    rentRow["DmdCur"] = rentStatusRow["DmdCur"];
                    rentRow["TotDmd"] = rentStatusRow["TotDmd"];
                    rentRow["TotRcptAmt"] = rentStatusRow["TotRcptAmt"];
                    rentRow["RentFromDt"] = rentStatusRow["RentFromDt"];
                    rentRow["RentAmt"] = rentStatusRow["RentAmt"];
                    rentRow["MatDt"] = rentStatusRow["MatDt"];
                }
            }

            return acRentMastDS;
        }

        /// <summary>
        /// Method to determine the status of the rent account.
        /// </summary>
        public DataSet getRentStatus(string linkAcHeadID, string acmastID, string toDt)
        {
            string rentMastID = getLastRentMastID(acmastID, toDt);
            DataSet rentMastDS = getByRentMastID(rentMastID);

            DataSet rentStatusDS = new DataSet();
            DataTable statusTable = new DataTable();
            addStatusColsToDataTable(statusTable);

            rentStatusDS.Tables.Add(statusTable);

            if (rentMastDS != null && rentMastDS.Tables[0].Rows.Count > 0)
            {
                // The interval fields and RentFromDt must parse, or int.Parse or DateTime.Parse
                // throws.
                int rentIntvl = int.Parse(rentMastDS.Tables[0].Rows[0]["IntwlPrd"].ToString());
                int rentIntvlType = int.Parse(rentMastDS.Tables[0].Rows[0]["IntwlPrdtype"].ToString());
                DateTime rentStDt = DateTime.Parse(rentMastDS.Tables[0].Rows[0]["RentFromDt"].ToString());
                // toDt is the cutoff of the demand count, not the maturity date of the renting.
                DateTime rentMatDt = DateTime.Parse(toDt);
                decimal rentAmount = decimal.Parse(rentMastDS.Tables[0].Rows[0]["RentAmt"].ToString());
                decimal totalOD = 0m, totalCURR = 0m;

                // Each period start from RentFromDt up to and including toDt adds one rent amount.
                // Starts before toDt count as overdue, and a start that falls exactly on toDt
                // counts as current. For example, RentFromDt is 1 Jan, the interval is 1 month
                // (type 1), the amount is 100 and toDt is 1 Apr. This gives an overdue demand of
                // 300 (Jan, Feb, Mar) and a current demand of 100. With toDt on 15 Apr, the result
                // is 400 overdue and 0 current.
                while (rentStDt <= rentMatDt)
                {
                    if (rentStDt >= rentMatDt)
                    {
                        totalCURR += rentAmount;
                    }
                    else
                    {
                        totalOD += rentAmount;
                    }
                    // Type 1 steps by months, type 2 by days, and any other type by years.
                    switch (rentIntvlType)
                    {
                        case 1:
                            rentStDt = rentStDt.AddMonths(rentIntvl);
                            break;
                        case 2:
                            rentStDt = rentStDt.AddDays(rentIntvl);
                            break;
                        default:
                            rentStDt = rentStDt.AddYears(rentIntvl);
                            break;
                    }
                }

                decimal rentRcvdAmt = getRentRcvdAmount(linkAcHeadID, acmastID, rentMastID, toDt);
                decimal actualRcvAmt = rentRcvdAmt;

                decimal remMoney;
                // Receipts clear overdue demand first and then current demand. For example, with
                // 300 overdue, 100 current and 350 received, the result is 0 overdue and 50
                // current. TotRcptAmt still reports the full 350, and any amount beyond the total
                // demand simply drops out.
                remMoney = rentRcvdAmt > totalOD ? totalOD : rentRcvdAmt;
                totalOD -= remMoney;
                rentRcvdAmt -= remMoney;
                remMoney = rentRcvdAmt > totalCURR ? totalCURR : rentRcvdAmt;
                totalCURR -= remMoney;

                DataRow statusRow = rentStatusDS.Tables[0].NewRow();
                statusRow["DmdOD"] = totalOD;
                statusRow["DmdCur"] = totalCURR;
                statusRow["TotDmd"] = totalOD + totalCURR;
                statusRow["TotRcptAmt"] = actualRcvAmt;
                // RentFromDt and MatDt are copied from the RentMast record, not from the loop
                // variable.
                statusRow["RentFromDt"] = rentMastDS.Tables[0].Rows[0]["RentFromDt"];
                statusRow["RentAmt"] = rentAmount;
                statusRow["MatDt"] = rentMastDS.Tables[0].Rows[0]["MatDt"];

                rentStatusDS.Tables[0].Rows.Add(statusRow);
            }
            return rentStatusDS;
        }

        /// <summary>
        /// Sums Cr minus Dr from VorentDet for this account and renting up to toDt, with the R and
        /// T filters fixed at 0. Every value is escaped with quoteSql, and the connection is
        /// disposed when the query ends.
        /// </summary>
        private decimal getRentRcvdAmount(string linkAcHeadID, string acmastID, string rentMastID, string toDt)
        {

            string amtQuery = "SELECT SUM(ISNULL(Cr, 0) - ISNULL(Dr, 0)) AS bal " + " FROM VorentDet " +
                              Settings.dbNoLockString + " WHERE R = 0 AND T = 0" +
                              " AND AcmastID ='" + quoteSql(linkAcHeadID) + "'" +
                              " AND AcSubId ='" + quoteSql(acmastID) + "'" +
                              " AND RentMastId ='" + quoteSql(rentMastID) + "'" +
                              " AND Dt <='" + quoteSql(toDt) + "'";
            object balAmt;
            DataBase dbo = new DataBase();
            using (IDbConnection conn = dbo.GetConnection())
            {
                balAmt = dbo.ExecuteScalar(conn, CommandType.Text, amtQuery);
            }
            // With no matching rows, SUM returns NULL, which comes back as DBNull and maps to 0.
            return balAmt == null || balAmt == DBNull.Value ? 0m : decimal.Parse(balAmt.ToString());
        }


        ///<summary>
        /// Method to return the RentMast ID of the latest renting for the account.
        ///</summary>
        public string getLastRentMastID(string acmastID)
        {
            return getLastRentMastID(acmastID, null);
        }

        ///<summary>
        /// Method to return the RentMast ID of the latest renting for the account.
        ///</summary>
        public string getLastRentMastID(string acmastID, string statusDt)
        {
            AcRentMastDB acRentMastDB = new AcRentMastDB();
            return acRentMastDB.getLastRentMastID(acmastID, statusDt);
        }

        /// <summary>
        /// Retrieves all the renting details.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet getByRentMastID(string rentmastID)
        {
            AcRentMastDB acRentMastDB = new AcRentMastDB();
            return acRentMastDB.getByRentMastID(rentmastID);
        }

        /// <summary>
        /// Retrieves the LinkAccount AcHeadID
        /// </summary>
        public string getLinkAcmastID(string acmastID)
        {
            AcRentMastDB acRentMastDB = new AcRentMastDB();
            return acRentMastDB.getLinkAcmastID(acmastID);
        }

        /// <summary>
        /// Retrieves the last rent RentToDate (RentMatdt)
        /// </summary>
        public DateTime getLastRentMatDt(string acmastID)
        {
            return getLastRentMatDt(acmastID, "1=1");
        }

        /// <summary>
        /// Retrieves the last rent RentToDate (RentMatdt)
        /// </summary>
        public DateTime getLastRentMatDt(string acmastID, string filterCondiString)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getLastRentMatDt(acmastID, filterCondiString);
        }

        /// <summary>
        /// getAcRentStatus and getRentStatus both use this method, so the column names and types
        /// match when values are copied between the two tables.
        /// </summary>
        private void addStatusColsToDataTable(DataTable statusTbl)
        {
            statusTbl.Columns.Add("DmdOD", typeof(decimal));
            statusTbl.Columns.Add("DmdCur", typeof(decimal));
            statusTbl.Columns.Add("TotDmd", typeof(decimal));
            statusTbl.Columns.Add("TotRcptAmt", typeof(decimal));
            statusTbl.Columns.Add("RentFromDt", typeof(DateTime));
            statusTbl.Columns.Add("RentAmt", typeof(decimal));
            statusTbl.Columns.Add("MatDt", typeof(DateTime));
        }

        /// <summary>
        /// These overloads let a caller run the lookup on its own connection or transaction. The
        /// argument that is not used is passed as null.
        /// </summary>
        public DataSet getPledgedDpLockerList(string filterCondiString)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getPledgedDpLockerList(filterCondiString, null, null);
        }
        public DataSet getPledgedDpLockerList(string filterCondiString, IDbConnection connection)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getPledgedDpLockerList(filterCondiString, connection, null);
        }
        public DataSet getPledgedDpLockerList(string filterCondiString, IDbTransaction tran)
        {
            AcRentMastDB rentMastDB = new AcRentMastDB();
            return rentMastDB.getPledgedDpLockerList(filterCondiString, null, tran);
        }
    }
}
