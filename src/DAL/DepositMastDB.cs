/*
 * Reads and writes deposit account data through the DataBase helper. post and postEntryMode save a
 * typed deposit dataset in one ReadCommitted transaction. On add they assign a new account number
 * first, then check it for duplicates. They link IntTran and AcExtra rows to the Acmast row, write
 * the dataset, and (post only) copy loan pledges onto the account before committing.
 * clearAndRePostIntOrInstlShedule replaces an account's schedule the same way, and every other
 * method builds one SQL string or stored-procedure call and returns a DataSet or a scalar mapped
 * to a default.
 */
using System;
using System.Data;
using DataAccess;
using Common;
using System.Data.Common;

namespace Deposit.DAL
{
    /// <summary>
    /// Holds no state. Each method makes its own DataBase object, and usually its own connection,
    /// so calls are independent unless a caller passes a connection or transaction into the
    /// overloads that accept one.
    /// </summary>
    public class DepositMastDB
    {
        public DepositMastDB()
        {
        }
        /// <summary>
        /// Saves the master dataset for entry mode entry and returns true, or throws. Every write
        /// goes through one transaction, so a failure at any step leaves nothing committed.
        /// yrStartDt only feeds the balance function in getDpPledgedList when pledges are copied.
        /// The dataset must hold Acmast, Deposit, AcExtra and IntTran tables, each with the rows
        /// read below.
        /// </summary>
        public bool post(Deposit.DS.DepositMastDS depositMastDS, EntryEnum entry, string yrStartDt)
        {
            //depositMastDS is typed dataset containing AcMast and Deposit tables
            DataBase dataBase = new DataBase();
            // Starts as null so the finally block can tell whether BeginTransaction was ever
            // reached before disposing.
            IDbTransaction tran = null;

            NomastDB nomastDB = new NomastDB();
            try
            {
                // Only the first Acmast row is treated as the account. An empty table throws
                // IndexOutOfRangeException here, before any connection is opened.
                DataRow AcMastRow = depositMastDS.Tables["Acmast"].Rows[0];
                using (IDbConnection myconnection = dataBase.GetConnection())
                {
                    // The transaction is begun on the connection from GetConnection. Every later
                    // database call in this method receives tran, so they all share one unit of
                    // work.
                    tran = myconnection.BeginTransaction(IsolationLevel.ReadCommitted);
                    if (entry == EntryEnum.AddNewMode)
                    {
                        // Only a new account gets a number. This must run before the duplicate
                        // check so that the check sees the number just assigned rather than an
                        // empty one.
                        nomastDB.createNewAccountNumber(AcMastRow, tran, dataBase);
                    }
                    // A false result aborts the whole save. The exception text carries the Account
                    // value for the user.
                    if (!nomastDB.validateDuplicateAccountNumber(AcMastRow, entry, tran, dataBase))
                    {
                        throw (new Exception("DUPLICATE ACCOUNT NUMBER: " + AcMastRow["Account"].ToString()));
                    }
                    // Deleted rows are skipped because reading or writing fields of a deleted
                    // DataRow throws DeletedRowInaccessibleException.
                    foreach (DataRow sourceRow in depositMastDS.Tables["IntTran"].Rows)
                    {
                        if (sourceRow.RowState == DataRowState.Deleted)
                            continue;
                        // Each IntTran row is tied to the account by copying the AcmastId that the
                        // Acmast row holds at this point, before FillLink runs on the next line.
                        sourceRow["FactAcmastId"] = depositMastDS.Tables["Acmast"].Rows[0]["AcmastId"];
                    }
                    // FillLink receives the entry date from the DataBase object along with the
                    // Acmast key. It must run before prepareDsForUpdation and the updates below so
                    // that the rows are written with it.
                    Utility.FillLink(depositMastDS, "Acmast", "AcmastId", dataBase.GetEntrydt());
                    // The IsRnMulti text is parsed as an integer, so a DBNull or non-numeric value
                    // throws FormatException. Only a value of 0 lets AcSubBaseId be defaulted
                    // here; postEntryMode defaults it without this test.
                    if (int.Parse(depositMastDS.Tables["Deposit"].Rows[0]["IsRnMulti"].ToString()) == 0)
                    {
                        if (depositMastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] == System.DBNull.Value)
                        {
                            // With no base account set, the account becomes its own base. For
                            // example, AcmastId "A1" with a null AcSubBaseId leaves AcSubBaseId =
                            // "A1", and that value is later used to find the pledges to copy.
                            depositMastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] = AcMastRow["AcmastId"];
                        }
                    }

                    // These four calls run in a fixed order: prepare the dataset for the mode,
                    // track the update, write the dataset, then write the data for HO. All four
                    // share tran.
                    dataBase.prepareDsForUpdation(depositMastDS, "Acmast", entry);
                    dataBase.TrackUpdate(depositMastDS, entry, tran, "Acmast", "AcMastId");
                    dataBase.UpdateDataset(depositMastDS, entry, tran, "Acmast", "AcmastId");
                    dataBase.UpdateDataForHO(depositMastDS, entry, tran, "Acmast", "AcmastId");

                    // Pledge handling runs only for add and edit. Any other mode goes straight to
                    // commit after the dataset writes.
                    if ((entry == EntryEnum.AddNewMode) || (entry == EntryEnum.EditMode))
                    {
                        // The cleaned Edt of the Acmast row is stamped on every PledgeDP row that
                        // this method updates or inserts.
                        string edt = Utility.CleanDateTime(AcMastRow["Edt"].ToString());
                        // On edit, pledges already copied onto this account are first set to R = 5
                        // so that the copy step below does not leave two active sets.
                        if (entry == EntryEnum.EditMode)
                        {
                            #region release rn pledge
                            // This looks up PledgeDP rows whose RenvAcmastId is this account and
                            // whose R and T are both 0, inside the same transaction.
                            DataSet renPledgedDS = getDpPledgedListByRenvAcmastID(AcMastRow["AcmastId"].ToString(), tran, dataBase);
                            if (renPledgedDS != null && renPledgedDS.Tables[0].Rows.Count != 0)
                            {
                                foreach (DataRow pledgeRow in renPledgedDS.Tables[0].Rows)
                                {
                                    // One UPDATE per pledge id sets R to 5 and Edt to the cleaned
                                    // edit date.
                                    string strQuery = "UPDATE PledgeDP SET R = 5,Edt = '" + edt + "' WHERE PledgeDPId ='" + pledgeRow["PledgeDPId"] + "'";
                                    dataBase.ExecuteNonQuery(tran, CommandType.Text, strQuery);
                                }
                            }
                            #endregion
                        }
                        // Pledges are copied only when the Deposit row's AcOpMode, read as text,
                        // is exactly "1".
                        if (depositMastDS.Tables["Deposit"].Rows[0]["AcOpMode"].ToString() == "1")
                        {
                            DataRow acExtraRow = depositMastDS.Tables["AcExtra"].Rows[0]; 

                            // Without a base account there is no pledge source, so nothing is
                            // copied.
                            if (!acExtraRow.IsNull("AcSubBaseId"))
                            {
                                #region Pledge DP
                                // This fetches active pledges (R = 0, T = 0) recorded against the
                                // base account's head and sub id whose loan balance as of today is
                                // non-zero. The AcSubParentId and AcSubBaseId of AcExtra supply
                                // the head and sub id.
                                DataSet SourceDS = getDpPledgedList(acExtraRow["AcSubParentId"].ToString(), 
                                                                    acExtraRow["AcSubBaseId"].ToString(), 
                                                                    Utility.CleanDate( Settings.userInfo.today), tran, dataBase,yrStartDt);
                                if (SourceDS != null && SourceDS.Tables[0].Rows.Count != 0)
                                {
                                    // A null value marks that no column has been added yet. The
                                    // first kept column then opens the list without a leading
                                    // comma.
                                    string pledgeDPString = null;
                                    #region Get Insert Query String
                                    // This builds the column list of the INSERT from the result's
                                    // own columns. For columns PledgeDPId, AcmastId, BAL and Edt
                                    // it gives "INSERT INTO PledgeDp (PledgeDPId,AcmastId,Edt)
                                    // Values ".
                                    foreach (DataColumn sourceColumn in SourceDS.Tables[0].Columns)
                                    {
                                        switch (sourceColumn.ColumnName.ToUpper())
                                        {
                                            // These six columns, including the computed BAL, are
                                            // left out of the INSERT. The values loop below must
                                            // skip exactly the same set so that columns and values
                                            // stay aligned.
                                            case "BAL":
                                            case "R":
                                            case "T":
                                            case "SLNO":
                                            case "RELEASEDT":
                                            case "SECURITYOUTID":
                                                continue;

                                        }
                                        if (pledgeDPString == null)
                                        {
                                            pledgeDPString = "INSERT INTO PledgeDp (" + sourceColumn.ColumnName;
                                            continue;
                                        }
                                        pledgeDPString = pledgeDPString + "," + sourceColumn.ColumnName;
                                    }
                                    // The header ends with the VALUES keyword. Each row then
                                    // appends its own parenthesised value list to a copy of this
                                    // header.
                                    pledgeDPString = pledgeDPString + ") Values ";
                                    // This ControlDB is used only to draw a new PledgeDP primary
                                    // id for each copied row.
                                    ControlDB controlDB = new ControlDB();
                                    #endregion
                                    // One INSERT statement is built and run for each source pledge
                                    // row.
                                    foreach (DataRow SourceRow in SourceDS.Tables[0].Rows)
                                    {
                                        // The header is copied so that the previous row's values
                                        // never carry over into the next statement.
                                        string insertPledgeDPString = pledgeDPString;
                                        foreach (DataColumn sourceColumn in SourceDS.Tables[0].Columns)
                                        {
                                            switch (sourceColumn.ColumnName.ToUpper())
                                            {
                                                case "BAL":
                                                case "R":
                                                case "T":
                                                case "SLNO":
                                                case "RELEASEDT":
                                                case "SECURITYOUTID":
                                                    // A skipped column contributes no value, matching
                                                    // its absence from the header.
                                                    break;
                                                // This value opens the list with "(" and no comma.
                                                // PledgeDPId must therefore be the first kept column
                                                // of the result, or the commas and the parenthesis
                                                // fall out of place.
                                                case "PLEDGEDPID":                                                   
                                                    insertPledgeDPString = insertPledgeDPString + "('" + controlDB.NewPrimaryId("PLEDGEDP") + "'"; 
                                                    break;
                                                case "EDT":
                                                    // The copied pledge takes the cleaned edit date of
                                                    // this account, not the source row's Edt.
                                                    insertPledgeDPString = insertPledgeDPString + ",'" + edt + "'";
                                                    break;
                                                case "RENVACMASTID":
                                                    // RenvAcmastId is set to this account. This is the
                                                    // link that getDpPledgedListByRenvAcmastID uses to
                                                    // find these rows again on a later edit.
                                                    insertPledgeDPString = insertPledgeDPString
                                                        + ",'" + AcMastRow["AcmastId"] + "'";
                                                    break;
                                                case "DPACHEADID":
                                                    // The copied pledge is moved onto this account:
                                                    // DpAcHeadId takes its AcParentID, and DpAcSubId
                                                    // (below) takes its AcMastId.
                                                    insertPledgeDPString = insertPledgeDPString
                                                        + ",'" + AcMastRow["AcParentID"] + "'";
                                                    break;
                                                case "DPACSUBID":
                                                    insertPledgeDPString = insertPledgeDPString
                                                        + ",'" + AcMastRow["AcMastId"] + "'";
                                                    break;
                                                default:
                                                    // Every other column is copied from the source row
                                                    // as quoted text. A DBNull value concatenates as
                                                    // empty text, so it is written as '' rather than
                                                    // NULL.
                                                    insertPledgeDPString = insertPledgeDPString + ",'" + SourceRow[sourceColumn.ColumnName] + "'";
                                                    break;
                                            }
                                        }
                                        insertPledgeDPString = insertPledgeDPString + ")";
                                        // The statement runs inside the same transaction, so a
                                        // failed insert rolls the whole save into the catch path
                                        // with nothing committed.
                                        dataBase.ExecuteNonQuery(tran, CommandType.Text, insertPledgeDPString);
                                    }
                                #endregion
                                }
                            }
                        }
                    }

                    // The commit comes only after account numbering, dataset writes, pledge
                    // release and pledge copy have all succeeded.
                    tran.Commit();
                    // The method has no false path: it returns true or throws.
                    return (true);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                // The transaction object is always released here, whether or not Commit was
                // reached.
                if (tran != null) tran.Dispose();
            }
        }
        /// <summary>
        /// This is a lighter save than post. FillLink and fillEntryModeFlag run on the dataset
        /// before any connection is opened, and billTypeSecurity is passed only to
        /// fillEntryModeFlag. It skips TrackUpdate and all PledgeDP handling, and it returns true
        /// or throws.
        /// </summary>
        public bool postEntryMode(Deposit.DS.DepositMastDS depositMastDS, EntryEnum entry, int billTypeSecurity)
        {
            //depositMastDS is typed dataset containing AcMast and Deposit tables
            DataBase dataBase = new DataBase();
            IDbTransaction tran = null;

            NomastDB nomastDB = new NomastDB();
            try
            {
                DataRow AcMastRow = depositMastDS.Tables["Acmast"].Rows[0];
                // The link fill and the entry-mode flag are applied in memory before the
                // transaction begins. They do not depend on the account number that
                // createNewAccountNumber may assign below.
                Utility.FillLink(depositMastDS, "Acmast", "AcmastId", dataBase.GetEntrydt());
                Utility.fillEntryModeFlag(depositMastDS, billTypeSecurity);
                using (IDbConnection myconnection = dataBase.GetConnection())
                {
                    tran = myconnection.BeginTransaction(IsolationLevel.ReadCommitted);
                    // As in post, a new number is assigned before the duplicate check so that the
                    // check tests the new value.
                    if (entry == EntryEnum.AddNewMode)
                    {
                        nomastDB.createNewAccountNumber(AcMastRow, tran, dataBase);
                    }
                    if (!nomastDB.validateDuplicateAccountNumber(AcMastRow, entry, tran, dataBase))
                    {
                        throw (new Exception("DUPLICATE ACCOUNT NUMBER: " + AcMastRow["Account"].ToString()));
                    }
                    // Live IntTran rows are tied to the account. Deleted rows are skipped because
                    // their fields cannot be accessed.
                    foreach (DataRow sourceRow in depositMastDS.Tables["IntTran"].Rows)
                    {
                        if (sourceRow.RowState == DataRowState.Deleted)
                            continue;
                        sourceRow["FactAcmastId"] = depositMastDS.Tables["Acmast"].Rows[0]["AcmastId"];
                    }                    

                    // Unlike post, AcSubBaseId is defaulted to the account's own id whenever it is
                    // null, without looking at IsRnMulti.
                    if (depositMastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] == System.DBNull.Value)
                    {
                        depositMastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] = AcMastRow["AcmastId"];
                    }

                    // The dataset is written and mirrored for HO inside the transaction. No
                    // TrackUpdate call is made in this path.
                    dataBase.prepareDsForUpdation(depositMastDS, "Acmast", entry);                    
                    dataBase.UpdateDataset(depositMastDS, entry, tran, "Acmast", "AcmastId");
                    dataBase.UpdateDataForHO(depositMastDS, entry, tran, "Acmast", "AcmastId");

                    tran.Commit();
                    return (true);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                if (tran != null) tran.Dispose();
            }
        }

        /// <summary>
        /// Fills the typed dataset for one account through FillDatasetByID, keyed on AcMastId, with
        /// the extra arguments 0 and "IntTran". The connection is disposed once the fill returns.
        /// </summary>
        public void fillByID(Deposit.DS.DepositMastDS depositMastDS, string acMastID)
        {
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                dataBase.FillDatasetByID(depositMastDS, connection, "AcMastId", acMastID, 0, "IntTran");
            }
        }

        /// <summary>
        /// Reloads only the INTTRAN table of the dataset for one account. It skips rows with R = 5
        /// and orders the rest by SlNo.
        /// </summary>
        public void fillExtraTablesByID(Deposit.DS.DepositMastDS depositMastDS, string acMastID)
        {
            DataBase dataBase = new DataBase();

            string tranSql = "SELECT * FROM INTTRAN " +
                              Settings.dbNoLockString +
                              " WHERE FACTACMASTID = '"+ acMastID +
                              "' AND r<>5 order by SlNo ";
            IDbCommand tranCommand = dataBase.getSqlStringCommand(tranSql);
            // No connection is opened here. The prepared command goes to FillDataSetByIDWithBlank
            // together with the table name and the AcmastId key.
            dataBase.FillDataSetByIDWithBlank(tranCommand, depositMastDS, "INTTRAN", "AcmastId", acMastID);
        }

        /// <summary>
        /// Returns the pledges recorded against a deposit head and sub account that are still
        /// active (R = 0, T = 0) and whose loan account has a non-zero closing balance. The balance
        /// comes from the SubAcClBal database function with baldate and yrStartDt, and NULL counts
        /// as 0. Runs on the caller's transaction.
        /// </summary>
        private DataSet getDpPledgedList(string dpAcParentID, string dpAcmastID, string baldate, IDbTransaction tran, DataBase dataBase,string yrStartDt)
        {
            // The balance expression appears twice: once as the BAL output column and once in the
            // WHERE clause, because SQL cannot filter on a select-list alias. Settings.dbFuncPfix
            // prefixes the function name, and dbNoLockString follows each table.
            string pledgeListSql = "SELECT PledgeDP.*, ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(LoanViewAll.AcmastId" +
                                                                            ",LoanViewAll.AcParentId,'" + baldate +
                                                                            "','"+yrStartDt+"','#ALL','#ALL'),0) AS BAL " +
                                                                            " FROM LoanViewAll "+
                                                                            Settings.dbNoLockString +
                                                                            " INNER JOIN  PledgeDp "+ 
                                                                            Settings.dbNoLockString +
                                                                            " ON LoanViewAll.AcMastId = PledgeDp.AcmastId " +
                                                                            " WHERE PledgeDp.DpAcHeadId ='" + dpAcParentID +
                                                                            "' AND " +
                                                                            " PledgeDp.DpAcSubId ='" + dpAcmastID + "'" +
                                                                            " AND " +
                                                                            " PledgeDp.R = 0 AND PledgeDp.T = 0 AND " +
                                                                            " ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(LoanViewAll.AcmastId" +
                                                                            ",LoanViewAll.AcParentId,'" + baldate +
                                                                            "','"+yrStartDt+"','#ALL','#ALL'),0) <>0 ";
            return (dataBase.ExecuteDataset(tran, CommandType.Text, pledgeListSql));
        }
        /// <summary>
        /// Returns the PledgeDPId of active pledges (R = 0, T = 0) whose RenvAcmastId is the given
        /// account. post uses these ids to set each one to R = 5 before copying pledges again.
        /// </summary>
        private DataSet getDpPledgedListByRenvAcmastID(string renvAcmastID, IDbTransaction tran, DataBase database)
        {
            string pledgeListSql = "SELECT PledgeDPId FROM PledgeDP "+
                                    Settings.dbNoLockString+
                                    "WHERE RenvAcmastId ='" + renvAcmastID +
                                    "' AND R = 0 AND T = 0";
            return (database.ExecuteDataset(tran, CommandType.Text, pledgeListSql));
        }

        /// <summary>
        /// Replaces an account's interest or instalment schedule in one transaction. Every existing
        /// DpIntShdl row of the account is first set to R = 5 with the given edt. The dataset rows
        /// are then written as new rows. Returns true or throws.
        /// </summary>
        public bool clearAndRePostIntOrInstlShedule(DataSet dpIntSheduleDS, string acmastId,string edt)
        {
            DataBase dataBase = new DataBase();
            IDbTransaction tran = null;
            try
            {
                string stringUpdate;
                // delete shedule side for the ac first
                using (IDbConnection myconnection = dataBase.GetConnection())
                {
                    tran = myconnection.BeginTransaction(IsolationLevel.ReadCommitted);
                    // The bulk update runs before the insert so that it only touches the old rows.
                    // Reversing the order would also set the newly written schedule to R = 5.
                    stringUpdate = "Update DpIntShdl SET R= 5,edt ='" + edt + "' WHERE AcmastId ='" + acmastId + "'";
                    dataBase.ExecuteNonQuery(tran, CommandType.Text, stringUpdate);
                    // The dataset is always treated as new rows (AddNewMode), whatever the
                    // RowState of its rows.
                    dataBase.prepareDsForUpdation(dpIntSheduleDS, "DpIntShdl", EntryEnum.AddNewMode);
                    dataBase.UpdateDataset(dpIntSheduleDS, EntryEnum.AddNewMode, tran);
                    tran.Commit();
                }
                return true;
            }
            catch (Exception exe)
            {
                throw (exe);
            }
            finally
            {
                if (tran != null) tran.Dispose();
            }
        }
        
        /// <summary>
        /// Lists accounts from AcSubAll matching condistring, which is inserted as raw SQL after
        /// WHERE. Rows with IsClosed = 0 sort before closed ones, and within each group TNO sorts
        /// descending.
        /// </summary>
        public DataSet getDepositListByCondi(string condistring)
        {
            string strSql = "SELECT AcMastId,Account,Eccno As RefNo,AcOpenDt,salute,Name,Prelation,Pname, "
                            + "DoorNo,Add1,Pfix, Vcno, Sfix, Add2, Add3, Post, PinCode, LocId, SecId,"
                            + "Mobilecode,MobileNo, ResPhoneCode, ResPhoneNo, sex, OfficePhoneCode, "
                            + "OfficePhoneNo, AreaName, OccupationName,  DesignationName, BirthDt, CategoryName,"
                            + "PartyMastId,T,IsClosed "
                            + "FROM AcSubAll " + Settings.dbNoLockString + " WHERE " + condistring + " ORDER BY isclosed ,TNO DESC";
            DataSet depositListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                depositListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (depositListDS);
        }
        /// <summary>
        /// Returns the account-property columns of the AcSub row for one account; the table is
        /// empty when the id is unknown.
        /// </summary>
        public DataSet getentityproperty(string acmastID)
        {
            string strSql = "SELECT AcSub.BalSheet, AcSub.AcSuperId, AcSub.AcActId, AcSub.AcParentId, AcSub.LinkSub, AcSub.HasSubAc,AcSub.mid, "
                            + " AcSub.SrCitiZen, AcSub.IntroPartyId, AcSub.IntroName, AcSub.OperateType, AcSub.CollectorAcId, "
                            + " AcSub.CollectorSubId, AcSub.OperatePartyId, AcSub.OperateNos "
                            + "FROM AcSub "
                            + Settings.dbNoLockString
                            + " WHERE AcSub.AcmastId ='" + acmastID + "'";
            DataSet tempDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                tempDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (tempDS);
        }
        /// <summary>
        /// Returns the village id and place name for an account. The inner join means an account
        /// whose VillageId has no Village row returns no row.
        /// </summary>
        public DataSet getPlaceByAcMastId(string acMastID)
        {
            string strSql = " SELECT AcSub.VillageId,Village.PlaceName "
                            + "FROM AcSub " + Settings.dbNoLockString
                            + " INNER JOIN Village " + Settings.dbNoLockString
                            + " ON AcSub.VillageId = Village.VillageId "
                            + " WHERE AcSub.AcmastId = '" + acMastID + "'";
            DataSet placeDs;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                placeDs = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (placeDs);
        }

       
        /// <summary>
        /// Returns full deposit detail for the accounts matching paraCondition, which is raw SQL
        /// appended after "LocSec.R = 0 AND". Lookups are left joins, but the inner join to LocSec
        /// drops any account whose LocId has no location row. Only the Acop row with R = 0 is
        /// joined.
        /// </summary>
        public DataSet getDepositMastAllDetail(string paraCondition)
        {
            string nonlockString = Settings.dbNoLockString;
            string strSql = "SELECT DepositViewAll.*, "
            + " AcOpMode.PLCodeName AS Operatetypename, PartyStatus.PLCodeName AS PartyStatus,PartyList.PartyNo, "
            + " AcSub.Name AS CollectorName, Acop.OpInt,Acop.OpPaidInt,LocSec.BookBeginDT "
            + " FROM DepositViewAll " + nonlockString
            + " LEFT OUTER JOIN  AcOpMode " + nonlockString
            + " ON DepositViewAll.OperateType = AcOpMode.IntCode LEFT OUTER JOIN  PartyStatus " + nonlockString
            + " ON DepositViewAll.T = PartyStatus.IntCode LEFT OUTER JOIN  PartyList " + nonlockString
            + " ON DepositViewAll.PartyMastID = PartyList.PartyMastId LEFT OUTER JOIN  AcSub " + nonlockString
            + " ON DepositViewAll.CollectorSubId = AcSub.AcMastId LEFT OUTER JOIN  Acop " + nonlockString
            + " ON DepositViewAll.Acmastid = Acop.AcmastId AND Acop.R = 0 INNER JOIN  LocSec " + nonlockString
            + " ON DepositViewAll.LocId = LocSec.LocSecId "
            + " WHERE LocSec.R = 0 AND " + paraCondition
            + " ORDER BY DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix ";
                    
            DataSet listDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                listDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (listDS);
        }
        /// <summary>
        /// Like getDepositMastAllDetail, with a BAL column (closing balance as of toDate from
        /// yrStartDt) and the localised AcSubK columns for the current language. balFilterExpr may
        /// filter on the balance through the token LEDGBALANCE.BAL.
        /// </summary>
        public DataSet getDepositMastAllDetailWITHBAL(string filterExpr, string balFilterExpr, string toDate, string yrStartDt)
        {
            string nonlockString = Settings.dbNoLockString;
            string orderString = "DepositViewAll.BrPfix,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            string strSql = "SELECT DepositViewAll.*, "
            + " ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,"
            + "DepositViewAll.AcParentId,'" + toDate +"','"+yrStartDt+"','#ALL','#ALL'),0) AS BAL, "
            + " AcOpMode.PLCodeName AS Operatetypename, PartyStatus.PLCodeName AS PartyStatus,PartyList.PartyNo, "
            + " AcSub.Name AS CollectorName, Acop.OpInt,LocSec.BookBeginDT, "
            + " AcSubK.SaluteK,AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK "
            + " FROM DepositViewAll " + nonlockString
            + " LEFT OUTER JOIN  AcOpMode " + nonlockString
            + " ON DepositViewAll.OperateType = AcOpMode.IntCode LEFT OUTER JOIN  PartyStatus " + nonlockString
            + " ON DepositViewAll.T = PartyStatus.IntCode LEFT OUTER JOIN  PartyList " + nonlockString
            + " ON DepositViewAll.PartyMastID = PartyList.PartyMastId LEFT OUTER JOIN  AcSub " + nonlockString
            + " ON DepositViewAll.CollectorSubId = AcSub.AcMastId LEFT OUTER JOIN  Acop " + nonlockString
            + " ON DepositViewAll.Acmastid = Acop.AcmastId AND Acop.R = 0 INNER JOIN  LocSec " + nonlockString
            + " ON DepositViewAll.LocId = LocSec.LocSecId LEFT OUTER JOIN AcSubK " + nonlockString
            + " ON DepositViewAll.AcMastId = AcSubK.AcMastId "
            + " AND AcSubK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
            + " WHERE LocSec.R = 0 AND " + filterExpr;
            // The exact text "#ALL" means no balance filter; this test is case-sensitive and runs
            // before any upper-casing.
            if (balFilterExpr == "#ALL")
            {
                strSql = strSql + " ORDER BY " + orderString;
            }
            else
            {
                // The whole expression is upper-cased so that the token matches in any case. Any
                // literal inside it is upper-cased too. For example, "LedgBalance.Bal > 0" becomes
                // "ISNULL(<prefix>SubAcClBal(DepositViewAll.AcmastId,...,'toDate','yrStartDt','#ALL','#ALL'),0)
                // > 0".
                balFilterExpr = balFilterExpr.ToUpper();
                balFilterExpr = balFilterExpr.Replace("LEDGBALANCE.BAL", "ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + toDate + "','"+ yrStartDt +"','#ALL','#ALL'),0)");
                strSql = strSql + " AND " + balFilterExpr + " ORDER BY " + orderString;
            }

            DataSet listDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                listDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (listDS);
        }

        /// <summary>
        /// Convenience overload that passes null for both connection and transaction, so the query
        /// runs on a connection of its own.
        /// </summary>
        public DataSet getDepositMastFeature(string acmastID)
        {
            return (getDepositMastFeature(acmastID, null, null));
        }
        /// <summary>
        /// Returns the AcSub and DepoSitView fields of one account, plus localised AcSubK fields
        /// for the current language when such a row exists. With both connection and transaction
        /// null it opens its own connection. With only a transaction it runs on that transaction.
        /// Whenever a connection is passed, that connection is used and any transaction is ignored.
        /// </summary>
        public DataSet getDepositMastFeature(string acmastID, IDbConnection myconnection, IDbTransaction tran)
        {
            string nonlockString = Settings.dbNoLockString;
            string strSql = "SELECT  AcSub.AcMastId, AcSub.Account, AcSub.AcParentId, AcSub.PartyMastId, "
                            + "AcSub.salute, AcSub.Name, AcSub.Prelation, AcSub.Pname, AcSub.DoorNo, "
                            + "AcSub.Add1, AcSub.Add2, AcSub.Add3, AcSub.Post,AcSub.PinCode, AcSub.LocId, AcSub.AcOpenDt, AcSub.SecId, "
                            + "AcSub.sex, AcSub.ShortAc, AcSub.BirthDt, AcSub.CategoryId, AcSub.SrCitiZen,AcSub.Director,  "
                            + "AcSub.IntroPartyId, AcSub.IntroName, AcSub.OperateType, AcSub.CollectorAcId, AcSub.CollectorSubId, "
                            + "AcSub.OperatePartyId, AcSub.OperateNos,  "
                            + "AcSub.IsClosed, AcSub.AcParentName, AcSub.AcPfix,AcSub.Staff,AcSub.ActiveType,AcSub.FreezeType,  "
                            + "AcSub.IsWidow,AcSub.IsHandiCap,Acsub.IsExService,AcSub.panno,AcSub.PartyNo,AcSub.IsInstitute,AcSub.PriPartyMastId,AcSub.Minor, "
                            + "DepoSitView.DepositId, DepoSitView.IsIntTr, DepoSitView.IntToPr, DepoSitView.IntTrAcHead, "
                            + " DepoSitView.IntTrAcNo, DepoSitView.OldAcno, DepoSitView.IsPermntDp, DepoSitView.IsCqFacilty, DepoSitView.AcopMode, "
                            + "DepoSitView.IntTrPrdType, DepoSitView.IntwlPrd, DepoSitView.IntwlPrdtype, DepoSitView.IntToPrStartDt, "
                            + "DepoSitView.Dt, DepoSitView.DpAmt, DepoSitView.InstAmt, DepoSitView.IntFromDt, DepoSitView.Prdy, DepoSitView.Prdm, DepoSitView.Prdd, "
                            + "DepoSitView.MatDt, DepoSitView.MatAmt, DepoSitView.IntRate,DepoSitView.IntRateU, DepoSitView.Intrateper, DepoSitView.PintRate, DepoSitView.PintRateper, DepoSitView.IntRoundOff, DepoSitView.IntShdlStartdt, "
                            + "DepoSitView.IntCalPrdType, DepoSitView.IntType,  DepoSitView.InstPrd, DepoSitView.InstPrdtype, DepoSitView.IsDisInt, "
                            + "DepoSitView.SlabIntRate, DepoSitView.DiscriIntRate, DepoSitView.DiscrReason, DepoSitView.ItransPrd, DepoSitView.ItransPrdType,"
                            + "DepoSitView.IsCalcPint, DepoSitView.IntPayType,DepoSitView.BonusAplcbl,DepoSitView.BonusIntRate,DepositView.IsJointAc, "
                            + "DepoSitView.DpUnit, DepoSitView.BaseIntRate, DepoSitView.DpUnitRate, "
                            + "AcSubK.SaluteK,AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK "
                            + "FROM AcSub " + nonlockString
                            + " INNER JOIN DepoSitView " + nonlockString
                            + " ON AcSub.AcMastId = DepoSitView.AcmastId LEFT OUTER JOIN AcSubK " + nonlockString
                            + " ON AcSub.AcMastId = AcSubK.AcMastId "
                            + " AND AcSubK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                            + " AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Settings.generalSetting.lang.Trim() + "') "
                            + "WHERE AcSub.AcmastId ='" + acmastID + "'";
            DataSet tempDS;
            DataBase dataBase = new DataBase();
            if (myconnection == null && tran == null)
            {
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    tempDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
            }
            else
            {
                if (myconnection == null)
                    tempDS = dataBase.ExecuteDataset(tran, CommandType.Text, strSql);
                else
                    tempDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (tempDS);
        }
        /// <summary>
        /// Returns the nominees (R = 0) matching paraCondition, with relation name and party
        /// numbers. Both lookups are left joins, so a nominee without a relation or party row still
        /// appears with nulls.
        /// </summary>
        public DataSet getNomineeList(string paraCondition)
        {
            string strSql = "SELECT Nominee.NomineeId, Nominee.AcmastId, Nominee.PartymastId, Nominee.Name, "
                            + "Nominee.RelationId, Nominee.Add1, Nominee.BirthDt, Nominee.GuarName, Nominee.GuarAdd1, "
                            + "Nominee.Minor, AllMast.Name AS RelationName, "
                            + " PartyList.MemberNo, PartyList.PartyNo "
                            + "FROM Nominee " + Settings.dbNoLockString
                            + " LEFT OUTER JOIN AllMast " + Settings.dbNoLockString
                            + " ON Nominee.RelationId = AllMast.AllMastId AND Allmast.R = 0  LEFT OUTER JOIN PartyList "
                            + Settings.dbNoLockString
                            + " ON Nominee.PartymastId = PartyList.PartyMastId "
                            + " WHERE Nominee.R = 0 AND " + paraCondition;
            DataSet nomineeListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                nomineeListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (nomineeListDS);
        }
        /// <summary>
        /// Returns every column of the nominee rows of one account that have R = 0 and T = 0.
        /// </summary>
        public DataSet getDpNomineeByAcmastID(string acmastID)
        {
            string strSql = "SELECT Nominee.* FROM Nominee " + Settings.dbNoLockString
                            + " WHERE Nominee.R = 0 AND Nominee.T = 0 AND AcmastId ='" + acmastID + "'";
            DataSet nomineeListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                nomineeListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (nomineeListDS);
        }
        /// <summary>
        /// Returns account operators (AcMem with R = 0) matching paraCondition, with party,
        /// designation and caste name. The inner join to PartyList drops operators without a party
        /// row.
        /// </summary>
        public DataSet getAccountOperatorList(string paraCondition, string orderstring)
        {
            string strSql = "SELECT AcMem.AcMemId, AcMem.PartyMastId, AcMem.AcmastId, AcMem.DesignationId, "
                            + "AcMem.ShareRate, PartyList.MemberNo, PartyList.Name, PartyList.Pname, "
                            + "PartyList.Add1, PartyList.PartyNo, PartyList.Add2, PartyList.Add3, PartyList.DoorNo, " 
                            + "PartyList.post,PartyList.PinCode, PartyList.Prelation, Designation.Name AS DesignationName ,PartyList.Sex, allmast.name as CasteName, " 
                            + " PartyList.PANNo "
                            + "FROM AcMem " + Settings.dbNoLockString
                            + " INNER JOIN  PartyList " + Settings.dbNoLockString
                            + " ON AcMem.PartyMastId = PartyList.PartyMastId LEFT OUTER JOIN  Designation " 
                            + Settings.dbNoLockString
                            + " ON AcMem.DesignationId = Designation.DesignationId "
                            + " Left join AllMast on Partylist.CasteId = allmast.allmastid "
                            + " WHERE AcMem.R = 0 AND " + paraCondition;
            // A null or empty orderstring falls back to the AcMem SLNO order. Otherwise the
            // caller's text is used as the ORDER BY clause unchanged.
            if (String.IsNullOrEmpty(orderstring))
            {
                strSql = strSql + " ORDER BY AcMem.SLNO";
            }
            else
            {
                strSql = strSql + " ORDER BY " + orderstring;
            }
            DataSet OperatorListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                OperatorListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (OperatorListDS);
        }
        /// <summary>
        /// Returns every column of the AcMem rows of one account that have R = 0 and T = 0.
        /// </summary>
        public DataSet getDpAcMemByAcmastID(string acmastID)
        {
            string strSql = "SELECT AcMem.* FROM AcMem " + Settings.dbNoLockString
                            + " WHERE R = 0 AND T = 0 AND AcmastID ='" + acmastID + "'";
            DataSet OperatorListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                OperatorListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (OperatorListDS);
        }
        /// <summary>
        /// Returns id, date and amount of the schedule rows with R = 0 matching paraCondiString,
        /// oldest date first.
        /// </summary>
        public DataSet getDpIntSheduleList(string paraCondiString)
        {
            string strSql = "SELECT DpIntShdlId, dt, Amount FROM DpIntShdl "
                            + Settings.dbNoLockString
                            + " WHERE R = 0 AND " + paraCondiString
                            + " ORDER BY DT";
            DataSet dpIntSheduleDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                dpIntSheduleDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (dpIntSheduleDS);
        }
        /// <summary>
        /// Returns the earliest schedule date in DpIntShdlView strictly after paraDate for the
        /// account. The scalar is returned as it comes back, unconverted, so callers must handle a
        /// null or DBNull result when no later date exists.
        /// </summary>
        public object getNextIntShdlDate(string paraAcmastID, string paraDate)
        {
            string strSql = "SELECT MIN(dt) AS Date FROM DpIntShdlView "
                            + Settings.dbNoLockString
                            + " WHERE AcmastId ='" + paraAcmastID + "'"
                            + " AND Dt >'" + paraDate + "'";
            object nextDate;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                nextDate = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (nextDate);
        }
        /// <summary>
        /// Builds the certificate data of one account: one master row from DepositViewAll with
        /// nominee, relation, operation-mode, opening-type, collector, guardian and note fields.
        /// The names of up to five account members are then copied into extra columns of that row.
        /// </summary>
        public DataSet getDepositCertificateDetails(string acmastID)
        {
            string nonlockString = Settings.dbNoLockString;
            string strSql = "SELECT DepositViewAll.* , "
                            + "AcSubK.SaluteK,AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK, "
                            + "Nominee.Name AS NomiName,Nominee.Namek AS NomiNameK, Relation.Name AS NomiReleName,Relation.Namek AS NomiReleNameK , "
                            + "AcOpMode.PLCodeName AS AcOperateTypeName,AcOpMode.namek AS AcOperateTypeNameK, "
                            + "case AcOpType.IntCode " 
                            + "when  0 THEN '' "
                            + "when 2 THEN DepositViewAll.AcOpCqNo "
                            + "else AcSub.Account  "
                            + "END AS RenewAccount, "
                            + "AcOpType.IntCode, AcOpType.PLCodeName AS AcOpenedByName,AcOpType.namek AS AcOpenedByNameK, "
                            + "AcSub.AcParentName AS RenewAcParentName, "
                            + "AcNote.Note , AcMast.Account as CollectorNo, AcMast.Name as CollectorName, "
                            + "PartyMast.PartyNo as GuardianPartyNo, "
                            + "Partymast.Name as GuardianName,Partymastk.NameK as GuardianNamek "
                            + "FROM DepositViewAll " + nonlockString
                            + " INNER JOIN AcOpMode " + nonlockString
                            + " ON DepositViewAll.OperateType = AcOpMode.IntCode "
                            + "INNER JOIN AcOpType " + nonlockString
                            + " ON DepositViewAll.AcopMode = AcOpType.IntCode "
                            + " LEFT OUTER JOIN AcSubK " + nonlockString
                            + " ON DepositViewAll.AcMastId = AcSubK.AcMastId "
                            + " AND AcSubK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                            + " AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Settings.generalSetting.lang.Trim() + "') "
                            + " LEFT OUTER JOIN Nominee " + nonlockString
                            + " ON DepositViewAll.AcMastId = Nominee.AcmastId AND Nominee.R = 0 LEFT OUTER JOIN Relation " + nonlockString
                            + " ON Nominee.RelationId = Relation.relationId  "
                            + " LEFT OUTER JOIN Acsub " + nonlockString
                            + " ON DepositViewAll.AcSubBaseId = Acsub.AcmastId "
                            + " LEFT OUTER JOIN AcNote " + nonlockString
                            + " ON DepositViewAll.AcmastId = AcNote.AcmastId And AcNote.R = 0 LEFT Join AcMast " + nonlockString
                            + " On DepositViewAll.CollectorSubId = acmast.Acmastid "
                            + " LEFT OUTER JOIN PartyMast " + nonlockString
                            + " ON Depositviewall.gnpartymastid = Partymast.Partymastid "
                            + " LEFT OUTER JOIN PartymastK " + nonlockString
                            + " ON Depositviewall.gnpartymastid = Partymastk.Partymastid "
                            + " AND PartymastK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                            + " WHERE DepositViewAll.AcmastId ='" + acmastID + "'";

            DataSet MasterDS;
            DataSet memNameDS;

            // Fetches member names (AcMem with R = 0) and their localised names. This query has no
            // ORDER BY, so the slot each member lands in follows the order the server returns.
            string strMemName = "SELECT AcMem.PartyMastId, PartyAdd.Name,PartyAddK.NameK FROM AcMem INNER JOIN PartyAdd ON AcMem.PartyMastId = PartyAdd.PartyMastId "
                                 + " LEFT OUTER JOIN PartyAddK ON PartyAdd.Partymastid = PartyAddK.PartyMastId "
                                 + " AND PartyAddK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                                 + " AND (PartyAddK.Lang IS NULL OR PartyAddK.Lang ='" + Settings.generalSetting.lang.Trim() + "') "
                                 + "WHERE AcMem.R = 0 AND AcMem.AcmastId ='" + acmastID + "'";
            
            DataBase dataBase = new DataBase();
            // Both queries share one connection, which is disposed before the in-memory column
            // work below.
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                MasterDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
                memNameDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strMemName);
            }
            // Five plain and five localised name columns are added even when there are no members,
            // so the result always has the same shape.
            MasterDS.Tables[0].Columns.Add("AcMemName1");
            MasterDS.Tables[0].Columns.Add("AcMemName2");
            MasterDS.Tables[0].Columns.Add("AcMemName3");
            MasterDS.Tables[0].Columns.Add("AcMemName4");
            MasterDS.Tables[0].Columns.Add("AcMemName5");

            MasterDS.Tables[0].Columns.Add("AcMemNameK1");
            MasterDS.Tables[0].Columns.Add("AcMemNameK2");
            MasterDS.Tables[0].Columns.Add("AcMemNameK3");
            MasterDS.Tables[0].Columns.Add("AcMemNameK4");
            MasterDS.Tables[0].Columns.Add("AcMemNameK5");

            // Members are copied only when the member query returned rows. In that case the master
            // query must have returned a row, since the first master row is read directly.
            if (!(memNameDS == null) && !(memNameDS.Tables[0].Rows.Count == 0))
            {
                int rowCount = 0;
                DataRow masterRow = MasterDS.Tables[0].Rows[0];

                foreach (DataRow row in memNameDS.Tables[0].Rows)
                {
                    // rowCount is raised before the column names are built, so the first member
                    // fills AcMemName1 and AcMemNameK1.
                    rowCount++;
                    string strMemNameCol = "AcMemName" + rowCount.ToString();
                    string strMemNameKCol = "AcMemNameK" + rowCount.ToString();

                    masterRow[strMemNameCol] = row["name"];
                    masterRow[strMemNameKCol] = row["namek"];
                    // The test comes after the write, so the loop stops once the fifth member is
                    // written. With seven members, slots 1–5 are filled and the rest are dropped;
                    // with two members, slots 3–5 stay null.
                    if (rowCount > 4)
                    {
                        break;
                    }
                }
            }
            return (MasterDS);
        }
       
        #region GatewayOfIt
        /// <summary>
        /// Sums the schedule amounts (T = 0, R = 0) matching paraCondiString. Grouping is by
        /// account and ExecuteScalar returns the first column of the first row, so when the
        /// condition spans several accounts only one account's sum is returned. A null result (no
        /// rows) becomes 0. Uses the caller's connection when one is given.
        /// </summary>
        public decimal getTotDpSheduleAmountByCondi(string paraCondiString, IDbConnection myconnection)
        {
            string strSql = "SELECT SUM(Amount) AS Amount FROM DpIntShdl "
                            + Settings.dbNoLockString
                            + " WHERE " + paraCondiString
                            +" AND T = 0 AND R = 0 GROUP BY AcMastId ";
            object result;
            DataBase dataBase = new DataBase();
            if (myconnection == null)
            {
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
                }
            }
            else
            {
                result = dataBase.ExecuteScalar(myconnection, CommandType.Text, strSql);
            }
            return (result == null ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Overload that passes no connection, so the lookup opens its own.
        /// </summary>
        public decimal getDpInstallmentAmount(string paraAcMastID)
        {
            return (getDpInstallmentAmount(paraAcMastID, null));
        }
        /// <summary>
        /// Reads InstAmt from DepoSitView for one account; a missing row (null scalar) becomes 0.
        /// Uses the caller's connection when one is given.
        /// </summary>
        public decimal getDpInstallmentAmount(string paraAcMastID, IDbConnection myconnection)
        {
            string strSql = "SELECT InstAmt FROM DepoSitView "
                             + Settings.dbNoLockString
                             + " WHERE  AcmastId ='" + paraAcMastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            if (myconnection == null)
            {
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
                }
            }
            else
            {
                result = dataBase.ExecuteScalar(myconnection, CommandType.Text, strSql);
            }
            return (result == null ? 0 : decimal.Parse(result.ToString()));

        }

        /// <summary>
        /// Returns the latest positive instalment amount in IntTran, taking the row with the
        /// greatest WefDt. A non-empty date limits the search to WefDt on or before the cleaned
        /// date. For rows WefDt 2020-01-01 amount 500 and 2021-01-01 amount 700, a date in mid-2020
        /// gives 500 and an empty date gives 700. No match returns 0.
        /// </summary>
        public decimal getDpInstallmentAmendAmount(string acmastid, string date)
        {
            string condiString = "Acmastid ='" + acmastid + "'";
            if (!string.IsNullOrEmpty(date)) condiString = condiString + " AND WEFDT <='" + Utility.CleanDate(date) + "'";
            string strSql = "select top 1 instamt from IntTran where InstAmt > 0 and " + condiString + " order by wefdt desc";
            object result;
            DataBase dataBase= new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Reads OpPaidInt from the AcOp row with R = 0. Both a missing row and a NULL value become
        /// 0. The next four readers follow the same pattern for OpDmd, OpProduct, OpInt and OpPInt.
        /// </summary>
        public decimal getDpOpPaidInt(string acmastID)
        {
            string strSql = "SELECT OpPaidInt FROM AcOp "
                            + Settings.dbNoLockString
                            + " WHERE R = 0 AND AcmastId ='" + acmastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Same lookup as getDpOpPaidInt, returning OpDmd, with 0 for a missing row or NULL value.
        /// </summary>
        public decimal getDpOpDmd(string acmastID)
        {
            string strSql = "SELECT OpDmd FROM AcOp "
                            + Settings.dbNoLockString
                            + " WHERE R = 0 AND AcmastId ='" + acmastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Same lookup pattern, returning OpProduct, with 0 for a missing row or NULL value.
        /// </summary>
        public decimal getDpOpProduct(string acmastID)
        {
            string strSql = "SELECT OpProduct FROM AcOp "
                            + Settings.dbNoLockString
                            + " WHERE R = 0 AND AcmastId ='" + acmastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Same lookup pattern, returning OpInt, with 0 for a missing row or NULL value.
        /// </summary>
        public decimal getDpOpInt(string acmastID)
        {
            string strSql = "SELECT OpInt FROM AcOp "
                            + Settings.dbNoLockString
                            + " WHERE R = 0 AND AcmastId ='" + acmastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Same lookup pattern, returning the OpPInt column, with 0 for a missing row or NULL
        /// value.
        /// </summary>
        public decimal getDpOpReceivablePint(string acmastID)
        {
            string strSql = "SELECT OpPInt FROM AcOp "
                           + Settings.dbNoLockString
                           + " WHERE R = 0 AND AcmastId ='" + acmastID + "'";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString()));
        }
        /// <summary>
        /// Returns every column of the AcOp rows with R = 0 and T = 0 for the account. An empty
        /// table means there is no such row.
        /// </summary>
        public DataSet getDpOpMastStatus(string acmastID)
        {
            string strSql = "SELECT Acop.* FROM Acop "
                            + Settings.dbNoLockString + " WHERE R = 0 AND T = 0 AND AcmastId ='" + acmastID + "'";
            DataSet dpOpMastDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                dpOpMastDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (dpOpMastDS);
        }
        
        
        
     
        /// <summary>
        /// Lists accounts matching condiString joined to their schedule rows, one output row per
        /// schedule date. dtCondiString set to "#ALL" adds no date filter; any other value is ANDed
        /// in as raw SQL. A null or empty orderString gives branch, print order, account number
        /// parts, then date.
        /// </summary>
        public DataSet getDpInstallmentQuery(string condiString, string dtCondiString, string orderString)
        {
            if (String.IsNullOrEmpty(orderString))
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix,DpIntShdlView.Dt";
            }
            string strSql = "SELECT DepositViewAll.AcMastId, DepositViewAll.Account, DepositViewAll.Pfix, " 
                            + " DepositViewAll.Pzero, DepositViewAll.Vcno, DepositViewAll.Sfix, DepositViewAll.Name, DepositViewAll.Prelation, DepositViewAll.Pname, DepositViewAll.DoorNo, " 
                            + " DepositViewAll.Add1, DepositViewAll.Add2, DepositViewAll.Add3, DepositViewAll.Post, DepositViewAll.PinCode, DepositViewAll.LocId, DepositViewAll.AcOpenDt,"
                            +" DepositViewAll.MobileCode, DepositViewAll.MobileNo, DepositViewAll.ResPhoneCode,"
                            +" DepositViewAll.ResPhoneNo, DepositViewAll.OfficePhoneCode, DepositViewAll.OfficePhoneNo, DepositViewAll.salute, " 
                            + " DepositViewAll.ShortAc, DepositViewAll.MemShortAc, DepositViewAll.MemAcPfix, DepositViewAll.AcParentId, DepositViewAll.AcParentName, " 
                            + " DepositViewAll.AcParentNameK, DepositViewAll.AcPfix, DepositViewAll.PartyNo, DepositViewAll.PrintOrder, DepositViewAll.BrPfix, DepositViewAll.BrName, DpIntShdlView.dt, DpIntShdlView.Amount "
                            + " FROM DepositViewAll " + Settings.dbNoLockString
                            + " INNER JOIN DpIntShdlView "+ Settings.dbNoLockString+" ON DepositViewAll.AcMastId = DpIntShdlView.AcMastId "
                            + " WHERE " + condiString;
            if (dtCondiString != "#ALL")
            {
                strSql = strSql + " AND " + dtCondiString;
            }
            strSql = strSql + " ORDER BY " + orderString;
            DataSet dpInstallmentDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                dpInstallmentDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (dpInstallmentDS);
        }
        
        /// <summary>
        /// Returns the FreezeType of AcSub for the account, with 0 when the row is missing or the
        /// value is NULL. The choice between its own connection, the caller's transaction or the
        /// caller's connection follows the same rule as getDepositMastFeature.
        /// </summary>
        public int getAcFreezeType(string acmastID, IDbConnection myconnection, IDbTransaction mytran)
        {
            string strSql = "SELECT  FreezeType FROM  AcSub "
                             + Settings.dbNoLockString
                             + " WHERE Acmastid ='" + acmastID + "'";
            object freezeTypeS;
            DataBase dataBase = new DataBase();
            if (myconnection == null && mytran == null)
            {
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    freezeTypeS = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
                }
            }
            else
            {
                if (myconnection == null)
                    freezeTypeS = dataBase.ExecuteScalar(mytran, CommandType.Text, strSql);
                else
                    freezeTypeS = dataBase.ExecuteScalar(myconnection, CommandType.Text, strSql);
            }
            return (freezeTypeS == null || freezeTypeS == DBNull.Value ? 0 : int.Parse(freezeTypeS.ToString()));
        }
        
        /// <summary>
        /// Returns open deposit accounts (IsClosed = 0) matching filterCondiString, in the caller's
        /// orderString. Both strings are inserted as raw SQL, so orderString must not be empty.
        /// </summary>
        public DataSet getDepositMasterList(string filterCondiString, string orderString)
        {
            string strSql = "SELECT DepositViewAll.* FROM DepositViewAll "
                            + Settings.dbNoLockString
                            + " WHERE DepositViewAll.IsClosed = 0"
                            + "  AND " + filterCondiString + " ORDER BY " + orderString;
            DataSet depositMasterDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                depositMasterDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (depositMasterDS);
        }
        /// <summary>
        /// Lists open accounts with T = 0, each with its collector's short account, a BALANCE that
        /// includes shadow entries as of statusDate, and the latest PMCDET collection date that has
        /// a positive CR. When a config value read for the user equals 1, a last-debit date is also
        /// computed and written over AcOpenDt in the returned rows.
        /// </summary>
        public DataSet getDepositMasterListWithShadowBal(string filterCondiString, string statusDate, string orderString, string strUserID, string yrStartDt)
        {
            string strSql = "SELECT DepositViewAll.*, SubAcCollector.ShortAc AS AgentShortAc,'" + statusDate + "' AS ClbalDt, "
                            + "ISNULL(" + Settings.dbFuncPfix + "SubAcClBalWithShadow(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'"
                            + statusDate +"','"+yrStartDt+ "','#ALL','#ALL'),0) AS BALANCE, "
                            + "ISNULL(PDATBL.LastPdaTrnDate,'" + statusDate + "') AS LastPdaTrnDate ";

            ConfigMastDB configMastDB = new ConfigMastDB();
            // The config value is unboxed straight to int. Only the value 1 turns on the extra
            // column here and the AcOpenDt overwrite after the query.
            int getOldestLastDrDt = (int)configMastDB.getConfigNByID("#CM669",strUserID);
            if (getOldestLastDrDt == 1)
            {
                strSql = strSql + "," + Settings.dbFuncPfix + "subAcLastDrDt(DepositViewAll.AcParentId,DepositViewAll.AcmastId,'" + statusDate + "','#ALL','#ALL') AS LASTDRDATE ";
            }

            // filterCondiString is inserted both inside the PDATBL subquery and in the outer
            // WHERE, so it must be valid SQL in both places. The inner join to SubAcCollector
            // drops accounts without a collector row.
            strSql = strSql + " FROM DepositViewAll " + Settings.dbNoLockString
                            + " INNER JOIN SubAcCollector ON DepositViewAll.CollectorSubId = SubAcCollector.AcMastId "
                            + " LEFT OUTER JOIN "
                            + " (select DEPOSITVIEWALL.ACMASTID, Max(CollectionDt) as LastPdaTrnDate FROM PMCDET "                            
                            + " INNER JOIN DEPOSITVIEWALL ON PMCDET.ACSUBID = DEPOSITVIEWALL.ACMASTID "
                            + " WHERE PMCDET.R = 0 AND PMCDET.T = 0 AND PMCDET.CR >0 " 
                            + " AND DepositViewAll.IsClosed = 0 and DepositViewAll.t = 0 "
                            + " AND " + filterCondiString + " GROUP BY DEPOSITVIEWALL.ACMASTID) PDATBL " 
                            + " ON DepositViewAll.Acmastid = PDATBL.AcMastId " 
                            + " WHERE DepositViewAll.IsClosed = 0 and DepositViewAll.t = 0 "
                            + " AND " + filterCondiString + " ORDER BY " + orderString;

            DataBase database = new DataBase();
            DataSet depositDS;

            using (IDbConnection connection = database.GetConnection())
            {
                depositDS = database.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            if (getOldestLastDrDt == 1)
            {
                // Only rows with a non-null last-debit date are changed. This overwrite is made in
                // the returned DataSet only, not in the database.
                DataRow[] lastDrDateChildRows = depositDS.Tables[0].Select("LASTDRDATE IS NOT NULL");
                if (lastDrDateChildRows.Length > 0)
                {
                    foreach (DataRow lastDrDateRow in lastDrDateChildRows)
                    {
                        lastDrDateRow["AcOpenDt"] = lastDrDateRow["LASTDRDATE"];
                    }
                }
            }
            return (depositDS);
        }
        /// <summary>
        /// Returns the maturity date of the account as text, formatted by ToString of the returned
        /// value. A missing row or a NULL date gives an empty string.
        /// </summary>
        public string getMaturityDate(string acmastID)
        {
            string strSql = "SELECT MatDt FROM DepoSitView "
                            + Settings.dbNoLockString
                            + "WHERE AcmastId ='" + acmastID + "'";
            object matdate;
            string MatDt;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                matdate = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            if (matdate == null || matdate == DBNull.Value) MatDt = String.Empty; else MatDt = matdate.ToString();
            return (MatDt);
        }
 
        /// <summary>
        /// Returns head id, sub id, account number and name for each account in the VoDepoDet rows
        /// (R = 0) of one voucher.
        /// </summary>
        public DataSet getNoAndNameListByVoMastID(string paraVoMastID)
        {
            string strSql = "SELECT AcSub.AcParentId AS AcHeadId,AcSub.AcmastId AS AcSubId, AcSub.Account, AcSub.Name "
                            + "FROM VoDepoDet " + Settings.dbNoLockString + " INNER JOIN AcSub " + Settings.dbNoLockString
                            + " ON VoDepoDet.AcSubID = AcSub.AcMastId "
                            + " WHERE VoDepoDet.R= 0 AND VoDepoDet.VoMastId ='" + paraVoMastID + "'";
            DataSet tempDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                tempDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (tempDS);
        }
   
        /// <summary>
        /// Returns every column of the Deposit rows of the account, with no R or T filter.
        /// </summary>
        public DataSet getDepositMastParameters(string acmastID)
        {
            string strSql = "SELECT Deposit.* FROM Deposit " + Settings.dbNoLockString
                            + " WHERE AcmastID ='" + acmastID + "'";
            DataSet parameterDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                parameterDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (parameterDS);
        }
        /// <summary>
        /// Returns the effective dates and instalment amounts of active '#DPINSTL' amendments
        /// (IntAmend R = 0, T = 0, IntTran R = 0) for the account, oldest first.
        /// </summary>
        public DataSet getInstallmentAmend(string acmastID)
        {
            string strSql = "SELECT IntTran.WefDt, IntTran.InstAmt " +
                            " FROM IntAmend INNER JOIN  IntTran ON IntAmend.IntAmendId = IntTran.IntAmendId " +
                            " WHERE IntAmend.AmendTypeId ='#DPINSTL' AND Inttran.Acmastid ='" + acmastID + "' " +
                            " AND IntAmend.R = 0 AND IntAmend.T = 0 AND IntTran.R = 0 " +
                            " ORDER BY IntTran.WefDt";

            DataSet dpMastAmendDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                dpMastAmendDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (dpMastAmendDS);
        }
        /// <summary>
        /// Returns the deposit accounts whose DpRnwAc row (R = 0, T = 0) names acmastID as
        /// RnAcmastId and whose AcopMode is 1. getDpRnwAcSavedList walks the same link the other
        /// way. Connection and transaction selection follow the rule of getDepositMastFeature.
        /// </summary>
        public DataSet getDpRenewaledNewAcList(string acmastID,IDbConnection myconnection, IDbTransaction mytran)
        {
            string strSql = "SELECT DepositViewAll.AcmastId,DepositViewAll.AcParentid,DepositViewAll.Account, "
                            + "DepositViewAll.AcParentName,DepositViewAll.AcPfix "
                            + "FROM DepositViewAll " + Settings.dbNoLockString
                            + " INNER JOIN DpRnwAc " + Settings.dbNoLockString
                            + " ON DepositViewAll.AcmastId = DpRnwAc.AcmastId "
                            +"WHERE DepositViewAll.AcopMode = 1 "
                            +" AND DpRnwAc.R= 0 AND DpRnwAc.T=0 "
                            + "AND DpRnwAc.RnAcmastId ='" + acmastID + "'";
            DataSet renewedNewAcDS;
            DataBase dataBase = new DataBase();
            if (myconnection == null && mytran == null)
            {
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    renewedNewAcDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
            }
            else
            {
                if (myconnection == null)
                    renewedNewAcDS = dataBase.ExecuteDataset(mytran, CommandType.Text, strSql);
                else
                    renewedNewAcDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (renewedNewAcDS);
        }
        /// <summary>
        /// True when any active StInstMast row (R = 0, T = 0) names the account on either its debit
        /// or its credit side. A null count is treated as zero.
        /// </summary>
        public bool isStandingInstruFOUND(string acMastID)
        {
            string strSql = "SELECT COUNT(*) AS TotRec FROM StInstMast "
                        +"WHERE (DrAcSubId = '" + acMastID + "' OR CrAcSubId = '" + acMastID + "') AND (R = 0) AND (T = 0)";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            int totalRecord = (result == null ? 0 : int.Parse(result.ToString()));
            return (totalRecord != 0);
        }
        /// <summary>
        /// Returns the IsCqFacilty value of Deposit for the account, or 0 when no row exists.
        /// </summary>
        public int getIsCqFacilty(string acmastID)
        {
            string strSql = "SELECT IsCqFacilty FROM Deposit "
                            + Settings.dbNoLockString
                            + " WHERE AcmastId ='" + acmastID + "'";
            object isCqFacilty;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                isCqFacilty = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (isCqFacilty == null ? 0 : int.Parse(isCqFacilty.ToString()));
        }
        /// <summary>
        /// Returns the IsAutoRenew value of Deposit for the account, or 0 when no row exists.
        /// </summary>
        public int getIsAutoRenew(string acmastID)
        {
            string strSql = "SELECT IsAutoRenew FROM Deposit "
                            + Settings.dbNoLockString
                            + " WHERE AcmastId ='" + acmastID + "'";
            object isAutoRenew;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                isAutoRenew = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (isAutoRenew == null ? 0 : int.Parse(isAutoRenew.ToString()));
        }

        /// <summary>
        /// Returns the CollectorSubId of the AcExtra row with R = 0 and T = 0 as text. A missing
        /// row or a NULL value gives an empty string.
        /// </summary>
        public string getCollectorID(string acmastID)
        {
            string strSql = "SELECT CollectorSubId FROM AcExtra WHERE AcmastId ='" + acmastID + "' AND R = 0 AND T = 0";
       
            object collectorSubID;
            string returnValue;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                collectorSubID = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            if (collectorSubID != null && collectorSubID != System.DBNull.Value)
                returnValue = collectorSubID.ToString();
            else returnValue = string.Empty;
            return returnValue;
        }

        /// <summary>
        /// Runs on the connection the caller passes and returns every column of the account's
        /// AcExtra rows with R = 0 and T = 0. The empty DataSet created first is replaced by the
        /// query result.
        /// </summary>
        public DataSet getCollectorSusAcByAcMastId(string acmastID,IDbConnection connection)
        {
            DataSet collectorDS = new DataSet();
            try
            {
                string query = "SELECT * FROM AcExtra WHERE AcmastId ='" + acmastID + "' and R=0 and T=0";
                DataBase dataBase = new DataBase();
                collectorDS = dataBase.ExecuteDataset(connection, CommandType.Text, query);
            }
            catch (Exception) { throw; }
            return (collectorDS);
        }

        /// <summary>
        /// Returns the net shadow balance Cr − Dr from PmcDetSum for the sub account. For Cr 500
        /// and Dr 200 it returns 300. SUM over no rows yields NULL, which becomes 0.
        /// </summary>
        public decimal getPDABalance(string acSubID)
        {
            string strSql = "SELECT SUM(Cr - Dr) AS ShadowBal " 
                            + "FROM PmcDetSum  WHERE AcSubId = '" + acSubID + "'";
            object shadowBal;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                shadowBal = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (shadowBal == DBNull.Value ? 0 : decimal.Parse(shadowBal.ToString()));
        }
        /// <summary>
        /// Returns every StInstAll column for rows matching paraCondition, which is raw SQL after
        /// WHERE.
        /// </summary>
        public DataSet getStInstMastQueryByCondi(string paraCondition)
        {
            string strSql = "SELECT StInstAll.* FROM StInstAll " + Settings.dbNoLockString
                            + " WHERE " + paraCondition;
            DataSet tempDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                tempDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (tempDS);
        }
        /// <summary>
        /// Returns a one-column table whose bal is StiIn − StiOut summed over rows with T = 0 for
        /// the instruction. The table is empty when no such rows exist.
        /// </summary>
        public DataSet getSInstruBal(string paraSInstMastID)
        {
            string strSql = "SELECT sum(StiIn-StiOut) as bal FROM StInstRefSum " +
                            Settings.dbNoLockString +
                            " WHERE T = 0 AND StInstMastId ='" + paraSInstMastID + "'"
                            + " GROUP BY StInstMastId ";
            DataSet tempDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                tempDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (tempDS);
        }
        /// <summary>
        /// Lists accounts under a head whose summed vouchers of one type within fdt..tdt reach
        /// amount. Only voucher rows posted to the head itself are counted. With "#1" as vctypeid
        /// the credits are compared, otherwise the debits.
        /// </summary>
        public DataSet getCTRSummerisedListOLD(string acparentid,string locId, string fdt, string tdt, decimal amount, string vctypeid,string orderstring)
        {
            
            // For vctypeid "#1" and amount 50000 the HAVING test becomes "SUM(VOUCHER.CR)
            // >=50000"; any other type tests the debit sum instead.
            string strCondi = vctypeid == "#1" ? "SUM(VOUCHER.CR) >=" + amount : "SUM(VOUCHER.DR) >=" + amount;
            string strsubquery = "(SELECT Voucher.ACSUBID,SUM(Voucher.CR) AS CR,SUM(Voucher.DR) AS DR "
            +"FROM BILLMAST INNER JOIN VOUCHER  ON Billmast.BillmastId = Voucher.BillmastId "
            + "WHERE Billmast.R = 0 AND Billmast.T = 0 "
            + "AND Voucher.R = 0 AND Voucher.T = 0 AND Voucher.AcmastID ='" + acparentid +"' AND Voucher.AcHeadId ='" + acparentid + "' "
            + "AND Billmast.Dt >='"+fdt+"' and Billmast.Dt <='"+tdt+"' AND Billmast.VctypeId ='"+vctypeid+"'";
            // A null locId or "#ALL" leaves the search across all locations. Any other value
            // restricts bills to that LocId.
            if (locId != null && locId != "#ALL")
            {
                strsubquery = strsubquery + " AND Billmast.LocId ='" + locId + "'";
            }
                strsubquery = strsubquery + " GROUP BY Voucher.AcSubID HAVING "+strCondi+") AS CTR";
                // An empty orderstring, or the placeholder "1=1", falls back to ordering by
                // account number parts.
                if (orderstring == null || orderstring == string.Empty || orderstring == "1=1")
                {
                    orderstring = "DEPOSITVIEWALL.PFIX,DEPOSITVIEWALL.VCNO,DEPOSITVIEWALL.SFIX";
                }
                
                string strSql = "SELECT DepositViewAll.*,ISNULL(CTR.CR,0) AS CR,ISNULL(CTR.DR,0) AS DR "
                + "FROM DepositViewAll INNER JOIN " + strsubquery + " ON DepositViewAll.AcmastId = CTR.AcSubId "
                + " WHERE DepositViewAll.AcParentId = '" + acparentid + "'"
                + " ORDER BY "+ orderstring;
                DataSet ctrDS;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    ctrDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
                return (ctrDS);
        }
        /// <summary>
        /// Calls the getCTRList stored procedure with the given conditions, date range, voucher
        /// type, limit and flags. It also passes the year start date from Settings.locationInfo.
        /// The date strings are sent as DateTime parameters, so they must be in a form the provider
        /// can convert.
        /// </summary>
        public DataSet getCTRList(string strMastCondi,string strTranCondi, string fdt, string tdt, string vctypeid,int isAllAc, decimal ctrLimitAmount, int issummerised,string orderstring)
        {
            DataSet tempDS = null;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                DbCommand command = dataBase.getStoredProcCommand("[getCTRList]");
                command.CommandType = CommandType.StoredProcedure;
                dataBase.addInParameter(command, "@wheremastcondi", DbType.String, strMastCondi);
                dataBase.addInParameter(command, "@wheretrancondi", DbType.String, strTranCondi);
                dataBase.addInParameter(command, "@fdt", DbType.DateTime, fdt);
                dataBase.addInParameter(command, "@tdt", DbType.DateTime, tdt);
                dataBase.addInParameter(command, "@vctypeid", DbType.String, vctypeid);
                dataBase.addInParameter(command, "@isallAc", DbType.Int16, isAllAc);
                dataBase.addInParameter(command, "@ctrlimitamount", DbType.Decimal, ctrLimitAmount);
                dataBase.addInParameter(command, "@issummerised", DbType.Int16, issummerised);

                dataBase.addInParameter(command, "@yrstartdt", DbType.DateTime, Settings.locationInfo.yearStartDt );
                try
                {
                    tempDS = dataBase.ExecuteDataset(connection, command);
                }
                catch (Exception exc)
                {
                    // Errors are rethrown as a plain Exception that carries only the message text.
                    throw new Exception(exc.Message);
                }
            }
            return (tempDS);
        }
        /// <summary>
        /// Calls getCTRTranList with the same inputs as getCTRList, minus the all-account flag, the
        /// summarised flag and the year start date. Errors are rethrown as a plain Exception
        /// carrying only the message.
        /// </summary>
        public DataSet getCTRTransactionList(string strMastCondi, string strTranCondi, string fdt, string tdt, string vctypeid,decimal ctrLimitAmount)
        {
            DataSet tempDS = null;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                DbCommand command = dataBase.getStoredProcCommand("[getCTRTranList]");
                command.CommandType = CommandType.StoredProcedure;
                dataBase.addInParameter(command, "@wheremastcondi", DbType.String, strMastCondi);
                dataBase.addInParameter(command, "@wheretrancondi", DbType.String, strTranCondi);
                dataBase.addInParameter(command, "@fdt", DbType.DateTime, fdt);
                dataBase.addInParameter(command, "@tdt", DbType.DateTime, tdt);
                dataBase.addInParameter(command, "@vctypeid", DbType.String, vctypeid);
                dataBase.addInParameter(command, "@ctrlimitamount", DbType.Decimal, ctrLimitAmount);
                try
                {
                    tempDS = dataBase.ExecuteDataset(connection, command);
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
            }
            return (tempDS);
        }
        /// <summary>
        /// Returns every column of the Deposit rows of the account, with no R or T filter.
        /// </summary>
        public DataSet getDepositRowByAcMastID(string acMastId)
        {
            string strSql = " SELECT  * from Deposit " + Settings.dbNoLockString
                           + "  WHERE AcMastId  = '" + acMastId + "'";
            DataSet ds;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                ds = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (ds);
        }
        /// <summary>
        /// Sums schedule amounts (R = 0, T = 0) dated from strFdt to strTDt, both ends included,
        /// for the account. No rows gives 0.
        /// </summary>
        public decimal getSheduleAmt(string acmastID, string strFdt,string strTDt)
        {
            string strSql = "SELECT sum(DpIntShdl.Amount)as IntAmt FROM DpIntShdl " + Settings.dbNoLockString
                            + " WHERE  acmastid = '" + acmastID + "' and  dt> = '" + strFdt + "' and  dt <='" + strTDt +"'"+ " and r = 0 and t = 0  group by acmastid ";
            object result;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }

            return (result == null || result == DBNull.Value ? 0 : decimal.Parse(result.ToString())); 
        }
        /// <summary>
        /// Lists open accounts with T = 0 that have a collector. Each row has a compact set of
        /// fields, including a shadow-inclusive closing balance as of statusDate. Dates are
        /// converted with style 120 to varchar(10), giving yyyy-mm-dd text.
        /// </summary>
        public DataSet getDepositDetailWithShadowBal(string filterCondiString, string statusDate, string orderString, string yrStartDt,int dtType)
        {
            string strSql = " SELECT AcSubAll.AcMastID, AcSubAll.Account as AccountNo, AcSubAll.PartyNo, " +
                            "convert(varchar(10), AcSubAll.AcOpenDt,120) as OpDt, " +
                            " RTRIM(AcSubAll.Name) as Name, AcSubAll.Prelation as PRel, RTRIM(AcSubAll.PName) as PName, " +
                            "AcSubAll.VcNo, DepositViewAll.DpAmt as DmdAmt, AcSubAll.MobileNo as Mob, " +
                            "CONVERT(INT, AcSubAll.PrintOrder) as POrder, " +
                            "ISNULL(" + Settings.dbFuncPfix + "SubAcClBalWithShadow(AcSubAll.AcmastId,AcSubAll.AcParentId,'" +
                            statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS ClgBal, " +
                            "convert(varchar(10), DepositViewAll.Dt,120) as LtTrDt " +
                 " FROM AcSubAll " + Settings.dbNoLockString +
                 " INNER JOIN SubAcCollector ON AcSubAll.CollectorSubId = SubAcCollector.AcMastId " +
                 " LEFT OUTER JOIN DepositViewAll ON AcSubAll.AcmastId = DepositViewAll.AcmastId " +
                 " WHERE AcSubAll.IsClosed = 0 and AcSubAll.T = 0 " +
                " AND " + filterCondiString + " ORDER BY " + orderString;
            DataBase database = new DataBase();
            DataSet depositDS;

            using (IDbConnection connection = database.GetConnection())
            {
                depositDS = database.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (depositDS);
        }

        /// <summary>
        /// Returns DepositViewAll rows matching filterCondiString. A null or empty orderString
        /// falls back to branch prefix and account number parts.
        /// </summary>
        public DataSet getDpMastAcOpStatusList(string filterCondiString, string orderString)
        {
            if (orderString == string.Empty || orderString == null)
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            string strSql = "SELECT DepositViewAll.*  FROM DepositViewAll " + Settings.dbNoLockString
                            + " WHERE " + filterCondiString + " ORDER BY " + orderString;
            DataSet depositMasterDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                depositMasterDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (depositMasterDS);
        }
        /// <summary>
        /// Lists accounts matching strCondiString, with their group account, nominee details and
        /// nominee relation. Results are ordered by group account and then account number parts.
        /// </summary>
        public DataSet getDepositNomineeList(string strCondiString)
        {
            string strSql = " SELECT account.account as AccountGrp, Acmast.AcMastId, Acmast.Account, acmast.name ,acmast.Prelation, acmast.Pname, Nominee.Name as Nominee , allmast.Name as NomineeRelation, NOMINEE.add1,NOMINEE.BirthDt,NOMINEE.GuarName,NOMINEE.GuarAdd1,NOMINEE.Minor "
                            + " from AcMast  "
                            + " inner join Account on acmast.acparentid = account.AcMastId "
                            + " left join Nominee on acmast.acmastid = Nominee.acmastid "
                            + " left join AllMast on nominee.RelationId = allmast. allmastid "
                            + " where  acmast.r = 0 and acmast.T = 0 and Nominee.R = 0 and Nominee.T = 0 and allmast.r = 0  and allmast.T = 0 and " + strCondiString + " Order By Account.Account, acmast.Pfix, AcMast.VcNo , acmast.Sfix ";
            DataSet nomineeListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                nomineeListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (nomineeListDS);
        }

        /// <summary>
        /// Returns IntFromDt of the Deposit row with R = 0 and T = 0 as text. A missing row gives
        /// an empty string, and a NULL value also converts to empty text.
        /// </summary>
        public string getIntFromDt(string acmastid)
        {
            string strSql = "SELECT IntFromDt FROM Deposit " + Settings.dbNoLockString
                         + " WHERE R = 0 AND T = 0 AND AcmastId ='" + acmastid + "'";
            object intFromDt;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                intFromDt = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
            }
            return (intFromDt == null ? string.Empty : intFromDt.ToString());
        }
        /// <summary>
        /// Returns the accounts that the given account was renewed from, found through
        /// DpRnwAc.AcmastId. Each row carries account number, maturity date, the IsWithInt flag and
        /// the balance of that earlier account as of the cleaned statusDate.
        /// </summary>
        public DataSet getDpRnwAcSavedList (string acmastID, string statusDate, string yrStartDt)
        {
            statusDate = Utility.CleanDate(statusDate);
            string strSql = "SELECT DepositViewAll.Account, DepositViewAll.MatDt, DpRnwAc.RnAcmastId,DpRnwAc.IsWithInt, "
                            + " ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(DpRnwAc.RnAcmastId,DepositViewAll.AcParentId,'"+statusDate+"','"+yrStartDt+"','#ALL','#ALL'),0) "
                            + " AS BAL "
                            + " FROM DepositViewAll INNER JOIN DpRnwAc ON DepositViewAll.AcMastId = DpRnwAc.RnAcmastId "
                            + " WHERE DpRnwAc.R = 0 AND DpRnwAc.T = 0 "
                            + " AND DpRnwAc.AcmastId ='" + acmastID + "'";
            DataSet dpRnwAcDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection connection = dataBase.GetConnection())
            {
                dpRnwAcDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
            }
            return (dpRnwAcDS);
        }
        /// <summary>
        /// Lists bills of one voucher type dated strFromDt to strToDt, both included, grouped per
        /// bill and account with party details. A group is kept only when its total reaches
        /// decAmount. "#1" totals credits; any other type totals debits. Only voucher rows with
        /// acmastid equal to acheadid are counted.
        /// </summary>
        public DataSet getCashTransactionRegister(string condiString,string strFromDt,string strToDt, decimal decAmount, string vcTypeId)
        {
            string strSql;
            if (vcTypeId == "#1")
            {
                strSql = " SELECT billmast.dt,allmast.name, Billmast.BillNo,account.Account,acmast.Account as acno "
                            + " ,PartyMast.Name,PartyMast.Prelation,PartyMast.PName,PartyMast.DoorNo,PartyMast.Add1,PartyMast.Add2,PartyMast.Add3,PartyMast.Post,PartyMast.PinCode,PartyMast.PanNo,acmast.extcode, sum(voucher.cr) as Amount "
                             + " FROM VOUCHER "
                             + " inner join billmast on voucher.billmastid = billmast.billmastid "
                             + " left join Account on voucher.acmastid = account.acmastid "
                             + " left join AcMast on voucher.acsubid = acmast.acmastid "
                             + " inner join AllMast on billmast.VctypeSubid = allmast.allmastid "
                             + " Left join Partymast on Acmast.PartyMastID = PartyMast.PartyMastId "
                             + " WHERE  billmast.Vctypeid ='" + vcTypeId + "' and "
                             + condiString
                             + " and  billmast.Dt>='" + strFromDt + "' and billmast.Dt<='" + strToDt + "' "
                             + " and  voucher.t =0 and voucher.r = 0  and  voucher.acmastid = voucher.acheadid "
                             + " group by billmast.dt,allmast.name, Billmast.BillNo,account.Account,acmast.Account "
                             + " ,PartyMast.Name,PartyMast.Prelation,PartyMast.PName,PartyMast.DoorNo,PartyMast.Add1,PartyMast.Add2,PartyMast.Add3,PartyMast.Post,PartyMast.PinCode,PartyMast.PanNo,acmast.extcode "
                             +" HAVING   sum(voucher.cr)>=" + decAmount;
            }
            else
            {
                strSql = " SELECT billmast.dt,allmast.name, Billmast.BillNo,account.Account,acmast.Account as acno "
                            + " , PartyMast.Name,PartyMast.Prelation,PartyMast.PName,PartyMast.DoorNo,PartyMast.Add1,PartyMast.Add2,PartyMast.Add3,PartyMast.Post,PartyMast.PinCode ,PartyMast.PanNo,acmast.extcode, sum(voucher.dr) as Amount "
                             + " FROM VOUCHER "
                             + " inner join billmast on voucher.billmastid = billmast.billmastid "
                             + " left join Account on voucher.acmastid = account.acmastid "
                             + " left join AcMast on voucher.acsubid = acmast.acmastid "
                             + " inner join AllMast on billmast.VctypeSubid = allmast.allmastid "
                             + " Left join Partymast on Acmast.PartyMastID = PartyMast.PartyMastId "
                             + " WHERE  billmast.Vctypeid ='" + vcTypeId + "' and "
                             + condiString
                             + " and  billmast.Dt>='" + strFromDt + "' and billmast.Dt<='" + strToDt + "' "
                             + " and  voucher.t =0 and voucher.r = 0  and  voucher.acmastid = voucher.acheadid "
                             + " group by billmast.dt,allmast.name, Billmast.BillNo,account.Account,acmast.Account "
                             + " ,PartyMast.Name,PartyMast.Prelation,PartyMast.PName,PartyMast.DoorNo,PartyMast.Add1,PartyMast.Add2,PartyMast.Add3,PartyMast.Post,PartyMast.PinCode,PartyMast.PanNo,acmast.extcode "
                             + " HAVING   sum(voucher.dr)>=" + decAmount; 
            }
            DataSet CashListDS;
            DataBase dataBase = new DataBase();
            using (IDbConnection myconnection = dataBase.GetConnection())
            {
                CashListDS = dataBase.ExecuteDataset(myconnection, CommandType.Text, strSql);
            }
            return (CashListDS);

        }

        #endregion
        #region JointHolder
        public bool isValidJointDepositParty(string acmastid)
        {
            return true;
        }
        #endregion
        #region Deposit Application Detail
            /// <summary>
            /// Returns the application details of one account: deposit fields, caste, education,
            /// organisation and branch, the introducer's party details and the operation-mode name.
            /// Localised AcSubK fields for the current language are included. Every lookup is a
            /// left join, so missing lookups come back as nulls.
            /// </summary>
            public DataSet getDpApplicationDetailByAcMastId(string strAcMastID,string strOpDt)
            {
                string strSql = "SELECT DepositViewAll.*,caste.Name as CasteName , allmast.Name As Qualification, "
                                + " OrgMAst.OrgName ,OrgBrMast.BrName as OrgBrName,PartyAll.NAme as IntroName,PartyAll.PartyNo as IntroPArtyNo "
                                + " ,PartyAll.PName as IntroPanee, " 
                                + " PartyAll.Prelation as IntroPrelation, PartyAll.Add1 as IntroAdd1, PartyAll.Add2 as IntroAdd2,PartyAll.Add3 as introAdd3, PartyAll.DoorNo as IntroDoorNo,PartyAll.Post as IntroPost,PartyAll.PinCode as IntroPinCode,plCodemast.PlcodeName as OperatoType, AcSubK.SaluteK,AcSubK.NameK,AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK "
                                + " from DepositViewAll LEFT JOIN CASTE ON " 
                                + " DEPOSITVIEWALL.CASTEID = CASTE.CASTeID " 
                                +" Left join  Allmast on " 
                                + " DepositViewAll.EduId = allmast.allmastid "
                                + " left join OrgMast on DepositViewAll.OrgMastId = orgmast.orgMastID "
                                + " left join OrgBrMast on DepositViewAll.OrgBrMastId = orgBrmast.orgBrMastID "
                                + " left join PartyAll on depositviewall.IntroPartyID = partyAll.Partymastid "
                                + " left join plcodemast on depositviewall.OperateType = "
                                + "plcodemast.intcode and plcodemast.type = 2 and plcodemast.PLEntityId = '#MODEOPERATION' "
                                + " LEFT OUTER JOIN AcSubK " + Settings.dbNoLockString
                                + " ON DepositViewAll.AcMastId = AcSubK.AcMastId "
                                + " AND AcSubK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                                + " WHERE  DepositViewAll.AcmastId ='" + strAcMastID + "'";
                DataSet DepositDs;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    DepositDs = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
                return (DepositDs);
            }
        #endregion
        #region autorenew funtion
            /// <summary>
            /// Lists bills that carry the '#DPARNW' report id, have R = 0 and T of 0 or −1, and
            /// match filterCondiString, ordered by date and bill number parts. The UN column gives
            /// AP when AID is set and UN otherwise.
            /// </summary>
            public DataSet getDepositAutoRenewTranList(string filterCondiString)
            {
                string nonlockString = Settings.dbNoLockString;
                string strSql = "SELECT Billmast.BillmastId, Billmast.Dt, Billmast.BillNo, Billmast.TotDr, " 
                                + " Billmast.AP, Billmast.UC,Billmast.VctypeId,Billmast.UID,Billmast.UCID,Billmast.AID,Billmast.Mid,BillExtra.ReportID, "
                                + " CASE WHEN BILLMAST.AID IS NULL THEN  BILLMAST.UN ELSE BILLMAST.AP END  AS UN "
                                + " FROM Billmast "+ nonlockString
                                + " INNER JOIN  BillExtra " + Settings.dbNoLockString
                                + " ON Billmast.BillmastId = BillExtra.BillmastId "
                                +" WHERE Billmast.R = 0 AND (Billmast.T = 0 OR Billmast.T =-1) AND BillExtra.R =0 AND BillExtra.ReportID ='#DPARNW' AND "
                                + filterCondiString + " ORDER BY Billmast.dT,Billmast.pFIX,Billmast.VCNO,Billmast.SFIX";
                DataSet autoTranDS;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    autoTranDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
                return (autoTranDS);
            }
            /// <summary>
            /// Same as getDepositAutoRenewTranList, but selects bills whose report id is '#TRMFD'.
            /// </summary>
            public DataSet getDepositAutoTrMaturedAcTranList(string filterCondiString)
            {
                string nonlockString = Settings.dbNoLockString;
                string strSql = "SELECT Billmast.BillmastId, Billmast.Dt, Billmast.BillNo, Billmast.TotDr, "
                                + " Billmast.AP, Billmast.UC,Billmast.VctypeId,Billmast.UID,Billmast.UCID,Billmast.AID,Billmast.Mid,BillExtra.ReportID, "
                                + " CASE WHEN BILLMAST.AID IS NULL THEN  BILLMAST.UN ELSE BILLMAST.AP END  AS UN "
                                + " FROM Billmast " + nonlockString
                                + " INNER JOIN  BillExtra " + Settings.dbNoLockString
                                + " ON Billmast.BillmastId = BillExtra.BillmastId "
                                + " WHERE Billmast.R = 0 AND (Billmast.T = 0 OR Billmast.T =-1) AND BillExtra.R =0 AND BillExtra.ReportID ='#TRMFD' AND "
                                + filterCondiString + " ORDER BY Billmast.dT,Billmast.pFIX,Billmast.VCNO,Billmast.SFIX";
                DataSet autoTranDS;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    autoTranDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
                return (autoTranDS);
            }

            /// <summary>
            /// Returns DpAmt of the Deposit row for the account, or 0 when no row exists.
            /// </summary>
            public decimal getDpAmt(string acmastID)
            {
                string strSql = "SELECT DpAmt FROM Deposit " + Settings.dbNoLockString
                                + " WHERE AcmastID ='" + acmastID + "'";
                object result;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    result = dataBase.ExecuteScalar(connection, CommandType.Text, strSql);
                }
                return (result == null ? 0 : decimal.Parse(result.ToString()));
            }

            /// <summary>
            /// Lists deposit accounts matching filterCondiString, each with its balance as of the
            /// cleaned statusDate, its localised name fields, and the id, head name and number of
            /// its base account. The base account is found by joining AcSub on AcSubBaseId.
            /// </summary>
            public DataSet getDPMastStatusWithBaseAccountByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
            {
                statusDate = Utility.CleanDate(statusDate);
                string nolockString = Settings.dbNoLockString;
                // A null or empty orderString, or the placeholder "1=1", falls back to branch,
                // print order and account number parts.
                if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
                {
                    orderString = "DEPOSITVIEWALL.BrPfix,DEPOSITVIEWALL.PrintOrder,DEPOSITVIEWALL.Pfix,DEPOSITVIEWALL.Vcno,DEPOSITVIEWALL.Sfix";
                }
                else
                {
                    orderString = orderString.Replace("DEPOSITVIEWALL", "DEPOSITVIEWALL");
                }
                string strSql = "SELECT DEPOSITVIEWALL.*,DEPOSITVIEWALL.eccno as refno, ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(DEPOSITVIEWALL.AcmastId,DEPOSITVIEWALL.AcParentId,'"
                  + statusDate + "','"+yrStartDt+"','#ALL','#ALL'),0) AS BAL, " +
                  " AcSubK.SaluteK,AcSubK.NameK,AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK, " +
                " ACSUB.ACMASTID AS BASEACMASTID,ACSUB.ACPARENTNAME AS BASEACPARENTNAME,AcSub.Account AS BASEACCOUNT,AcSub.AcParentNameK AS BASEACPARENTNAMEK" +
                      " FROM DEPOSITVIEWALL " + nolockString+
                      " LEFT OUTER JOIN AcSubK " + Settings.dbNoLockString
                    + " ON DepositViewAll.AcMastId = AcSubK.AcMastId "
                    + " AND AcSubK.Lang ='" + Settings.generalSetting.lang.Trim() + "' "
                     + " LEFT OUTER JOIN acsub on DepositViewAll.AcSubBaseId = AcSub.AcMastId"
                         + " WHERE " + filterCondiString;
                // As in getDepositMastAllDetailWITHBAL, "#ALL" skips the balance filter. Any other
                // text is upper-cased, and its LEDGBALANCE.BAL token is replaced with the balance
                // expression before being ANDed in.
                if (balCondiString == "#ALL")
                {
                    strSql = strSql + " ORDER BY " + orderString;
                }
                else
                {
                    balCondiString = balCondiString.ToUpper();
                    balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(DEPOSITVIEWALL.AcmastId,DEPOSITVIEWALL.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                    strSql = strSql + " AND " + balCondiString + " ORDER BY " + orderString;
                }
                DataSet depositDS;
                DataBase dataBase = new DataBase();
                using (IDbConnection connection = dataBase.GetConnection())
                {
                    depositDS = dataBase.ExecuteDataset(connection, CommandType.Text, strSql);
                }
                return (depositDS);
            }
        #endregion
        }
    }
