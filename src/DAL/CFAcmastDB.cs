/*
 * Saves and reads deposit account records (Acmast with its AcExtra rows) and installment master
 * records (CFInstlM) against the database. Saves open a connection and a read-committed
 * transaction. Inside it they check for a clashing account number or date, and they throw before
 * any update if one is found. They then hand the dataset to the DataBase helper to prepare, track
 * and write the rows, and commit. Queries build SQL text by string concatenation, doubling single
 * quotes in single values through escapeSql. Filter and order strings are appended exactly as
 * given. Each query runs on its own connection and returns a DataSet, a scalar or a string.
 */
using System;
using Deposit.DS;
using System.Data;
using DataAccess;
using Common;

namespace Deposit.DAL
{
    #region CFAcmastDS
    /// <summary>
    /// Save, load and query helpers for account rows, keyed by AcmastId.
    /// </summary>
    class CFAcmastDB 
    {
        /// <summary>
        /// Saves the first Acmast row and its related tables in one transaction and returns true
        /// once committed. Any failure surfaces as an exception, never as false.
        /// </summary>
        public bool post(CFAcmastDS cFAcmastDS, Common.EntryEnum entry) 
        {
            DataRow myAcmastEntry;
            myAcmastEntry = cFAcmastDS.Tables["Acmast"].Rows[0];
            DataBase db = new DataBase();
            IDbTransaction tran = null;
            NomastDB objNomastDB = new NomastDB();
            try 
            {
                using(IDbConnection conn = db.GetConnection())
                {               
                    // The account number generation, the duplicate check and every write share
                    // this transaction, so they see each other's uncommitted work.
                    tran= conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                    if(entry == EntryEnum.Add)
                    {
                        // Only new entries get a generated account number, and it is assigned
                        // before the duplicate check so the check tests the generated value.
                        objNomastDB.createNewAccountNumber(myAcmastEntry,tran,db);
                    }
                    // A false result means another account already holds this number. Throwing
                    // here skips Commit, so none of the writes below are committed.
                    if(!objNomastDB.validateDuplicateAccountNumber(myAcmastEntry,entry,tran,db)) 
                    {
                        throw new Exception("DUPLICATE ACCOUNT NUMBER: "+myAcmastEntry["Account"].ToString());
                    }
                    // FillLink runs with the database entry date before the AcExtra default below,
                    // which copies this row's AcmastId.
                    Utility.FillLink(cFAcmastDS,"Acmast","AcmastId",db.GetEntrydt());
                    // Needs at least one AcExtra row. When its AcSubBaseId is unset, the account
                    // becomes its own sub-base by taking its own AcmastId.
                    if(cFAcmastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] == DBNull.Value) 
                    {
                        cFAcmastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] = myAcmastEntry["AcmastId"];
                    }
                    // The order is prepare, track, write, then head-office update. All four use
                    // the same transaction, so they commit or fail together.
                    db.prepareDsForUpdation(cFAcmastDS,"Acmast",entry);
                    db.TrackUpdate(cFAcmastDS,entry,tran,"Acmast","AcMastId");
                    db.UpdateDataset(cFAcmastDS,entry,tran,"Acmast","AcmastId");
                    db.UpdateDataForHO(cFAcmastDS,entry,tran,"Acmast","AcmastId");
                    tran.Commit();
                    return true;
                }
            } 
            catch(Exception err) 
            {
                throw err;
            } 
            finally 
            {
                // Runs on success and on failure, releasing the transaction whether or not Commit
                // was reached.
                if (tran != null) tran.Dispose();
            }
        }

        /// <summary>
        /// Same save as post, with two differences. Link filling and the entry-mode flag, driven by
        /// billTypeSecurity, happen before the connection opens. TrackUpdate is not called.
        /// </summary>
        public bool postEntryMode(CFAcmastDS cFAcmastDS, Common.EntryEnum entry, int billTypeSecurity) 
        {
            DataRow myAcmastEntry;
            myAcmastEntry = cFAcmastDS.Tables["Acmast"].Rows[0];
            DataBase db = new DataBase();
            IDbTransaction tran = null;
            NomastDB objNomastDB = new NomastDB();
            try 
            {
                Utility.FillLink(cFAcmastDS,"Acmast","AcmastId",db.GetEntrydt());
                // Sets the entry-mode flag on the dataset from billTypeSecurity. This is done
                // outside the transaction, so it happens even if the save later fails.
                Utility.fillEntryModeFlag(cFAcmastDS,billTypeSecurity);
                using(IDbConnection conn = db.GetConnection())
                {               
                    tran= conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                    if(entry == EntryEnum.Add)
                    {
                        objNomastDB.createNewAccountNumber(myAcmastEntry,tran,db);
                    }
                    if(!objNomastDB.validateDuplicateAccountNumber(myAcmastEntry,entry,tran,db)) 
                    {
                        throw new Exception("DUPLICATE ACCOUNT NUMBER: "+myAcmastEntry["Account"].ToString());
                    }
                    if(cFAcmastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] == DBNull.Value) 
                    {
                        cFAcmastDS.Tables["AcExtra"].Rows[0]["AcSubBaseId"] = myAcmastEntry["AcmastId"];
                    }
                    db.prepareDsForUpdation(cFAcmastDS,"Acmast",entry);
                    db.UpdateDataset(cFAcmastDS,entry,tran,"Acmast","AcmastId");
                    db.UpdateDataForHO(cFAcmastDS,entry,tran,"Acmast","AcmastId");
                    tran.Commit();
                    return true;
                }
            } 
            catch(Exception err) 
            {
                throw err;
            } 
            finally 
            {
                if (tran != null) tran.Dispose();
            }
        }

        /// <summary>
        /// Loads the dataset rows whose AcMastId matches acMastID, using a connection that is
        /// closed on return.
        /// </summary>
        public void fillByID(CFAcmastDS cFAcmastDS, string acMastID) 
        {
            DataBase db = new DataBase();
            using(System.Data.IDbConnection conn = db.GetConnection()) 
            {
                db.FillDatasetByID(cFAcmastDS,conn,"AcMastId",acMastID);
            }
        }
        /// <summary>
        /// Lists accounts from CFViewAll that match condistring, which is inserted as the whole
        /// WHERE clause. Newest entries come first, by TNO descending.
        /// </summary>
        public DataSet getCFAccountListByCondi(string condistring) 
        {
            string sqlCmd = "SELECT AcMastId,Account,Eccno As RefNo,AcOpenDt,salute,Name,Prelation,Pname, DoorNo,Add1,Pfix," +
                " Vcno, Sfix, Add2, Add3, Post, PinCode, LocId, SecId,Mobilecode,MobileNo, ResPhoneCode, ResPhoneNo, sex," +
                " OfficePhoneCode, OfficePhoneNo, AreaName, OccupationName, " +
                " DesignationName, BirthDt, CategoryName,PartyMastId,T,IsClosed,CfMastId " +
                " FROM CFViewAll " + Settings.dbNoLockString + " WHERE " + 
                condistring+" ORDER BY TNO DESC";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }

        }

        /// <summary>
        /// Returns the ledger-structure flags of one account from AcSub, such as its balance sheet,
        /// parent and sub-account settings.
        /// </summary>
        public DataSet getentityproperty(string acmastID) 
        {
            string sqlCmd = "SELECT AcSub.BalSheet, AcSub.AcSuperId, AcSub.AcActId, AcSub.AcParentId, AcSub.LinkSub, AcSub.HasSubAc,AcSub.mid " +
                "FROM AcSub " + Settings.dbNoLockString + " WHERE AcSub.AcmastId ='"+escapeSql(acmastID)+"'";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }

        /// <summary>
        /// Convert.ToString turns both a missing row and a database null into an empty string, so
        /// callers get "" rather than null.
        /// </summary>
        public string getCFMastId(string acmastID) 
        {
            string sqlCmd = "SELECT CFMastId FROM AcSub " + Settings.dbNoLockString + " WHERE AcmastId ='"+ escapeSql(acmastID) +"'";

            DataBase db = new DataBase();
            using(IDbConnection conn = db.GetConnection()) 
            {
                return Convert.ToString(db.ExecuteScalar(conn,CommandType.Text,sqlCmd));
            }
        }

        /// <summary>
        /// Lists accounts with their deposit, local-language name and opening-balance data, plus a
        /// computed closing balance BAL as of statusDate. An optional balance filter can be applied
        /// on top.
        /// </summary>
        public DataSet getCFMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDT) 
        {
            statusDate = Utility.CleanDate(statusDate);
            yrStartDT = escapeSql(yrStartDT);
            // A null, empty or "1=1" order falls back to branch, print order and then
            // account-number parts.
            if(orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1") 
            {
                orderString = "CFViewAll.BrPfix,CFViewAll.PrintOrder,CFViewAll.Pfix,CFViewAll.Vcno,CFViewAll.Sfix";
            }
            // BAL comes from the SubAcClBal database function with statusDate, the year start and
            // '#ALL' for both remaining arguments, and becomes 0 when the function gives null. The
            // inner join on DEPOSIT drops accounts without a deposit row. AcSubK joins only rows
            // in the current language whose PartyLang is null or the same language.
            string sqlCmd = 
                "SELECT CFViewAll.*, ISNULL("+ Settings.dbFuncPfix + "SubAcClBal(CFViewAll.AcmastId,CFViewAll.AcParentId,'"+statusDate+"','"+yrStartDT+"','#ALL','#ALL'),0) AS BAL, " +
                " DEPOSIT.DT,DEPOSIT.InstAmt,Deposit.InstPrd,Deposit.InstPrdtype,Deposit.IntFromDt,Deposit.Prdm, " +
                " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K,AcSubK.PostK, " + 
                " ACOP.OPAMT,ACOP.OPCR,ACOP.DIVDUE,ACOP.OPDMD " +
                " FROM CFViewAll " + Settings.dbNoLockString + " INNER JOIN DEPOSIT " + Settings.dbNoLockString +
                " ON CFViewAll.ACMASTID = DEPOSIT.ACMASTID "+
                " LEFT OUTER JOIN AcSubK "+ Settings.dbNoLockString +" ON CFViewAll.AcMastId = AcSubK.AcMastId " +
                " AND AcSubK.Lang ='"+Settings.generalSetting.lang.Trim()+"' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='"+Settings.generalSetting.lang.Trim()+"') "+
                " LEFT OUTER JOIN ACOP "+ Settings.dbNoLockString +" ON CFVIEWALL.ACMASTID = ACOP.ACMASTID AND ACOP.R = 0 "+
                " WHERE "+ filterCondiString ;
            // "#ALL" means no balance condition, so only the filter and the order apply.
            if(balCondiString== "#ALL") 
            {
                sqlCmd += " ORDER BY " + orderString ;
            } 
            else 
            {
                // The whole condition is upper-cased, including any quoted literals, so the
                // LEDGBALANCE.BAL token matches whatever case the caller used.
                balCondiString = balCondiString.ToUpper();
                // The BAL alias cannot be used in WHERE, so the token is swapped for the full
                // expression. For example, "LedgBalance.Bal > 0" becomes
                // "ISNULL(...SubAcClBal(...),0) > 0".
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL("+ Settings.dbFuncPfix +
                    "SubAcClBal(CFViewAll.AcmastId,CFViewAll.AcParentId,'"+statusDate+"','"+yrStartDT+"','#ALL','#ALL'),0)");	
                sqlCmd += " AND "+ balCondiString + " ORDER BY " + orderString ;
            }
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }

        /// <summary>
        /// Lists accounts with their CFMast fund details, ordered by fund number parts and then
        /// account number parts. The bill date is filled only when the referenced bill has R = 0,
        /// and is null otherwise.
        /// </summary>
        public DataSet getCFReceivablePayableMastStatusByCondi(string filterCondiString) 
        {
            string sqlCmd = 
                "SELECT cfviewall.* , Billmast.Dt, cfmast.fundamt,cfmast.noofinstl,cfmast.InstAmt,CFMast.name AS CFName,CfMast.ShortName " +
                " FROM cfviewall inner join CFMast on CFViewAll.CFMastId = cfmast.CFMastID "+
                " LEFT JOIN Billmast ON CFViewAll.RefBillMastId = Billmast.BillmastId AND Billmast.R = 0 "+
                " WHERE "+ filterCondiString + 
                " ORDER BY CfMast.Pfix,CfMast.Vcno,CfMast.Sfix,cfviewall.Pfix, cfviewall.vcno,cfviewall.Sfix";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }

        /// <summary>
        /// Totals the credits on VoDepoDet lines flagged TrIntPrince = 1 for one sub-account under
        /// one parent. Only lines and bills with R = 0 and bills with T = 0 count.
        /// </summary>
        public decimal getTotBounsCr(string acparentid, string acmastid, string date) 
        {
            string sqlCmd = "SELECT SUM(vodepodet.cr) AS TOTCR from VoDepoDet " + Settings.dbNoLockString +
                " inner join billmast " + Settings.dbNoLockString + 
                " on billmast.BillmastId = VoDepoDet.BillMastId where VoDepoDet.AcmastId ='"+escapeSql(acparentid)+
                "' and VoDepoDet.AcSubid = '"+ escapeSql(acmastid)+"' AND VoDepoDet.TrIntPrince = 1 AND BILLMAST.R=0 AND BILLMAST.T=0 AND VODEPODET.R=0";
            // A null date means no date limit. Otherwise bills dated on or before the date are
            // included.
            if(date != null) 
            {
                sqlCmd += " AND BILLMAST.DT <='"+ escapeSql(date) +"'";
            }
            DataBase db = new DataBase();
            using(IDbConnection conn = db.GetConnection()) 
            {
                object cr = db.ExecuteScalar(conn,CommandType.Text,sqlCmd);
                // SUM over no rows gives a database null, which becomes 0 here. For example, an
                // account with no qualifying lines returns 0.
                return cr != null && cr != DBNull.Value ? decimal.Parse(cr.ToString()) : 0;
            }
        }

        /// <summary>
        /// Returns one account's view row joined to its deposit row with R = 0, plus its
        /// opening-balance row with R = 0 when one exists.
        /// </summary>
        public DataSet getCFMastProperties(string acmastiD) 
        {
            string sqlCmd = 
                "SELECT CFViewAll.*, DEPOSIT.DT,DEPOSIT.InstAmt,Deposit.InstPrd,Deposit.InstPrdtype,Deposit.IntFromDt,Deposit.Prdm, " +
                " ACOP.OPAMT,ACOP.OPCR,ACOP.DIVDUE,ACOP.OPDMD " +
                " FROM CFViewAll " + Settings.dbNoLockString + " INNER JOIN DEPOSIT " + Settings.dbNoLockString +
                " ON CFViewAll.ACMASTID = DEPOSIT.ACMASTID " +
                " LEFT OUTER JOIN ACOP "+ Settings.dbNoLockString +" ON CFViewAll.ACMASTID = ACOP.ACMASTID "+
                " AND ACOP.R = 0 WHERE Deposit.R = 0 AND CfViewAll.AcmastId ='"+escapeSql(acmastiD)+"'";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }

        /// <summary>
        /// Unlike the status query, both joins are outer. Accounts with no active deposit or
        /// opening-balance row are still listed, with nulls in those columns.
        /// </summary>
        public DataSet getCFMastListForBonuseTr(string filterCondiString) 
        {
            string sqlCmd = "SELECT CFViewAll.*,DEPOSIT.InstAmt,ACOP.OPAMT,ACOP.OPCR,ACOP.DIVDUE,ACOP.OPDMD " +
                " FROM CFViewAll " + Settings.dbNoLockString + " LEFT OUTER JOIN ACOP " + Settings.dbNoLockString +
                " ON CFVIEWALL.ACMASTID = ACOP.ACMASTID AND ACOP.R = 0 " +
                " LEFT OUTER JOIN DEPOSIT " +  Settings.dbNoLockString + 
                " ON CFVIEWALL.ACMASTID = DEPOSIT.ACMASTID AND DEPOSIT.R = 0 "+
                " WHERE "+ filterCondiString + " ORDER BY "+"CFViewAll.BrPfix,CFViewAll.PrintOrder,CFViewAll.Pfix,CFViewAll.Vcno,CFViewAll.Sfix";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal. For example,
        /// it's becomes it''s. Null stays null, and concatenation then adds nothing between the
        /// quotes.
        /// </summary>
        private static string escapeSql(string value) 
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
    #endregion CFAcmastDS

    /// <summary>
    /// Save, load and query helpers for installment masters (CFInstlM) and their dated installment
    /// lines (CFInstl).
    /// </summary>
    public class CFInstlDB 
    {
        /// <summary>
        /// Saves the first CFInstlM row in a transaction after checking that no other live master
        /// uses the same date. Returns true once committed.
        /// </summary>
        public bool post(CFInstlDS cFInstlDS, Common.EntryEnum entry) 
        {
            DataRow myCFInstlMEntry;
            myCFInstlMEntry = cFInstlDS.Tables["CFInstlM"].Rows[0];
            DataBase db = new DataBase();
            IDbTransaction tran = null;
            NomastDB objNomastDB = new NomastDB();
            try 
            {
                using(IDbConnection conn = db.GetConnection())
                {               
                    tran= conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                    // The date check reads through the same transaction, so it also sees rows
                    // written earlier in it.
                    if(!validateDuplicateDate(myCFInstlMEntry,entry,tran,db)) 
                    {
                        throw new Exception("DUPLICATE DATE ENTRY");
                    }
                    db.prepareDsForUpdation(cFInstlDS,"CFInstlM",entry);
                    // Same prepare, track and write sequence as the account save, without the
                    // head-office step.
                    db.TrackUpdate(cFInstlDS,entry,tran,"CFInstlM","CFInstlMId");
                    db.UpdateDataset(cFInstlDS,entry,tran,"CFInstlM","CFInstlMId");
                    tran.Commit();
                    return true;
                }
            } 
            catch(Exception err) 
            {
                throw err;
            } 
            finally 
            {
                if (tran != null) tran.Dispose();
            }
        }

        public void fillByID(CFInstlDS cFInstlDS, string cFInstlMId) 
        {
            DataBase db = new DataBase();
            using(System.Data.IDbConnection conn = db.GetConnection()) 
            {
                db.FillDatasetByID(cFInstlDS,conn,"CFInstlMId",cFInstlMId);
            }
        }

        /// <summary>
        /// Returns false when another live master already has this row's date. An empty date always
        /// passes. On Add, any match fails. On edit, a match fails only when it belongs to a
        /// different CFInstlMId. For example, editing master 5 with a date held only by master 5
        /// passes.
        /// </summary>
        public bool validateDuplicateDate(DataRow myCFInstlMRow,Common.EntryEnum entry,IDbTransaction tran, DataBase dataBase) 
        {
            bool dateValidate = true;
            if(myCFInstlMRow["Dt"].ToString() != string.Empty) 
            {
                string entryId = getCFInstlMIdByDate(Utility.CleanString(myCFInstlMRow["Dt"].ToString()),tran,dataBase);
                if(entryId != null && entryId != string.Empty) 
                {
                    if(entry == EntryEnum.Add) 
                    {
                        dateValidate = false;
                    }
                    else if(entryId != myCFInstlMRow["CFInstlMId"].ToString()) 
                    {
                        dateValidate = false;
                    }
                }
            }
            return dateValidate;
        }

        /// <summary>
        /// Looks up a live master with the given date. With no match the scalar is null, and the
        /// cast gives null.
        /// </summary>
        private string getCFInstlMIdByDate(string dt,IDbTransaction tran, DataBase dataBase) 
        {
            string sqlCmd = "SELECT CFInstlM.CFInstlMId from CFInstlM " + Settings.dbNoLockString + 
                " where CFInstlM.R = 0 AND CFInstlM.Dt='"+Utility.CleanDate(dt)+"'";
            return (string)dataBase.ExecuteScalar(tran,CommandType.Text,sqlCmd);
        }

        public DataSet getentityproperty(string cFInstlMID) 
        {
            // Reads every column of one live master by id.
            string sqlCmd = "SELECT * FROM CFInstlM WHERE R = 0 AND CFInstlMId ='"+escapeSql(cFInstlMID)+"'";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return 	db.ExecuteDataset(conn,CommandType.Text,sqlCmd);
            }
        }

        /// <summary>
        /// Lists live masters whose CFMast is also live, with the fund name. filterExpr is added
        /// after those conditions with AND, and the newest entries come first by TNO.
        /// </summary>
        public DataSet getCFInstlMList(string filterExpr) 
        {
            string sqlCmd = 
                "select CFInstlM.CFInstlMid,CFInstlM.Dt,CFMast.Name,CFInstlM.UN,CFInstlM.UC " +
                " from CFInstlM " + Settings.dbNoLockString + 
                " inner join CFMast " + 
                Settings.dbNoLockString +
                " on CFInstlM.CFMastId = CFMast.CFMastID" + 
                " WHERE CFInstlM.R = 0 AND CFMast.R = 0 AND "+ filterExpr +" ORDER BY CFInstlM.TNO DESC";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return db.ExecuteDataset(conn,CommandType.Text,sqlCmd);

            }
        }
        /// <summary>
        /// Returns the latest non-null installment date among live rows with T = 0 that match
        /// filterExpr. MAX over no rows gives a database null, whose ToString is also empty, so
        /// both cases yield "".
        /// </summary>
        public string getLastBiddingDate(string filterExpr) 
        {
            string sqlCmd = "SELECT MAX(DT) AS DT FROM CFInstl " +
                Settings.dbNoLockString +
                " WHERE DT IS NOT NULL AND CFInstl.R=0 AND CFInstl.T=0 AND " + filterExpr;
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {
                object lastDt = db.ExecuteScalar(conn, CommandType.Text, sqlCmd);
                return lastDt == null ? string.Empty : lastDt.ToString();
            }
        }

        /// <summary>
        /// Returns each installment date and amount for one fund on or before tdate, oldest first,
        /// counting only lines whose master is live with T = 0.
        /// </summary>
        public DataSet getBiddingDateList(string cfmastId, string tdate) 
        {
            tdate = Utility.CleanDate(tdate);
            string sqlCmd = 
                "select CFInstl.Dt,CFInstl.Amount from CFInstlM "+ 
                Settings.dbNoLockString +
                " inner join CFInstl "+ 
                Settings.dbNoLockString +
                " ON CFInstlM.CFInstlMId = CFInstl.CFInstlMID "+
                " where CFInstl.CFMastId ='"+escapeSql(cfmastId)+ "'" +
                " and CFInstl.dt <='"+ tdate + "'"+
                " and CFInstlM.r=0 and CFInstlM.T = 0 and CFInstl.R = 0 ORDER BY CFInstl.dt";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection()) 
            {             
                return 	db.ExecuteDataset(conn,CommandType.Text,sqlCmd);
            }
        }

        /// <summary>
        /// Finds the live master with T = 0 on the given date. Returns an empty string when there
        /// is none. The date is only quote-doubled, not passed through CleanDate, so it must
        /// already match the stored format.
        /// </summary>
        public string getCFInstlMID(string biddingdate) 
        {
            string sqlCmd = "select CFInstlMId from CFInstlM " + Settings.dbNoLockString +
                " where r=0 and t=0 and dt='"+escapeSql(biddingdate)+"'";
            DataBase db = new DataBase();
            using(IDbConnection conn = db.GetConnection()) 
            {
                object cfInstlMId = db.ExecuteScalar(conn,CommandType.Text,sqlCmd);
                return cfInstlMId != null && cfInstlMId != DBNull.Value ? cfInstlMId.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Same quote doubling as the account class.
        /// </summary>
        private static string escapeSql(string value) 
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
