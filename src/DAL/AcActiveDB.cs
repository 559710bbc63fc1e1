/*
 * Records account active-state entries and reads them back for lists and screens. post writes the
 * AcActiveState rows through one transaction. Unless a recovery code is given or the type is
 * Close, it then copies the active type and entry date onto each account's AcExtra row; for a
 * delete it first recomputes the type from the account's latest remaining entry. The query methods
 * build SQL text by concatenation. Single values go through SqlText, while condition and order
 * fragments are inserted exactly as passed. Each method opens its own connection and releases it
 * before returning.
 */
using System;
using System.Data;
using DataAccess;
using Deposit.DS;
using BusinessRules;
using Common;

namespace Deposit.DAL
{
    class AcActiveDB
    {
        /// <summary>
        /// Doubles every apostrophe so a value stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, which C# concatenation turns into an empty string, so
        /// a null id is queried as ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Passing a null recovery code means the AcExtra update runs for every type except Close.
        /// </summary>
        public bool post(Deposit.DS.AcActiveStateDS acActiveStateDS, Common.EntryEnum entry, int activeType)
        {
            return post(acActiveStateDS, entry, activeType, null);
        }

        /// <summary>
        /// Returns true only after the commit; any failure propagates to the caller and leaves the
        /// transaction uncommitted, so the AcActiveState and AcExtra writes succeed or fail
        /// together.
        /// </summary>
        public bool post(Deposit.DS.AcActiveStateDS acActiveStateDS, Common.EntryEnum entry, int activeType,string lnRecoveryCode)
        {
            DataAccess.DataBase db = new DataAccess.DataBase();
            IDbTransaction dbTran = null;

            try
            {
                using (IDbConnection dbConn = db.GetConnection())
                {
                    dbTran = dbConn.BeginTransaction(IsolationLevel.ReadCommitted);

                    db.prepareDsForUpdation(acActiveStateDS, "AcActiveState", entry);

                    // All three calls get the same table name, key column and dbTran, so their
                    // writes belong to the one transaction committed below.
                    db.TrackUpdate(acActiveStateDS, entry, dbTran, "AcActiveState", "AcActiveStateId");
                    db.UpdateDataset(acActiveStateDS, entry, dbTran, "AcActiveState", "AcActiveStateId");
                    db.UpdateDataForHO(acActiveStateDS, entry, dbTran, "AcActiveState", "AcActiveStateId");

                    //update ln MAST ACTIVe Type
                    if ((lnRecoveryCode == null || lnRecoveryCode == string.Empty) && activeType!=(int)ActiveType.Close)
                    {
                        SubAccountDB dacExtra = new SubAccountDB();
                        // Each AcActiveState row in the dataset updates the AcExtra row of its own
                        // AcsubId, so one post can touch several accounts.
                        foreach (DataRow rAcActive in acActiveStateDS.Tables["AcActiveState"].Rows)
                        {
                            DataSet dsAcExtra = dacExtra.getAcExtaRowByAcMastID(rAcActive["AcsubId"].ToString());
                            // Renamed so the name-based lookups below and in the update calls find
                            // the table.
                            dsAcExtra.Tables[0].TableName = "AcExtra";
                            // Only the first AcExtra row is used; if the lookup returns none, the
                            // indexer throws and nothing is committed.
                            DataRow rAcExtra = dsAcExtra.Tables["AcExtra"].Rows[0];
                            if (entry == EntryEnum.Delete)
                            {
                                // a deleted entry leaves the account in the state of its last live entry
                                object lastType = DbQuery.scalar(null, dbTran, "SELECT TOP 1 ActiveType FROM AcActiveState " + Common.Settings.dbNoLockString
                                    + " WHERE AcSubId = @id AND R = 0 AND T = 0 AND ISNULL(LnRecoveryCode, '') = '' AND ActiveType <> " + (int)ActiveType.Close
                                    + " ORDER BY DT DESC, TNO DESC", "@id", rAcActive["AcsubId"].ToString());
                                // Runs on dbTran, so it sees the rows already written above; with
                                // no qualifying live entry left, the account's type falls back to
                                // 0.
                                activeType = lastType == null ? 0 : Convert.ToInt32(lastType);
                            }
                            rAcExtra["ActiveType"] = activeType;
                            // AcExtra's edit date is taken from the active-state row being posted,
                            // normalised by CleanDate.
                            rAcExtra["Edt"] = Utility.CleanDate(rAcActive["EDT"].ToString());

                            db.updateDataSetDirect(dsAcExtra, entry, dbTran);
                            db.UpdateDataForHO(dsAcExtra, entry, dbTran, "AcExtra", "AcExtraId");
                        }
                    }

                    dbTran.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and failure; the connection itself is already released by
                // the using block.
                if (dbTran != null) dbTran.Dispose();
            }
        }

        /// <summary>
        /// Loads the AcActiveState rows matching acActiveStateId into the caller's typed dataset;
        /// the connection closes once the fill returns.
        /// </summary>
        public void fillByID(Deposit.DS.AcActiveStateDS acActiveStateDS, string acActiveStateId)
        {
            DataAccess.DataBase db = new DataAccess.DataBase();
            using (IDbConnection dbConn = db.GetConnection())
            {
                db.FillDatasetByID(acActiveStateDS, dbConn, "AcActiveStateId", acActiveStateId);
            }
        }

        /// <summary>
        /// Returns at most the single entry with this id, and only while its R flag is 0.
        /// </summary>
        public DataSet getentityproperty(string acActiveStateId)
        {
            acActiveStateId = SqlText(acActiveStateId);
            string strsql = "SELECT AcActiveState.* FROM AcActiveState " + Common.Settings.dbNoLockString
            + " WHERE AcActiveState.R = 0 AND AcActiveState.AcActiveStateId='" + acActiveStateId + "'";
            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// paraCondiString is pasted into the WHERE clause as raw SQL, so it must be a complete
        /// condition using the AcActiveState and AcSub column names; the newest TNO comes first.
        /// </summary>
        public DataSet getAcActiveStateMastList(string paraCondiString)
        {
            string strsql ="SELECT AcActiveState.AcActiveStateID, AcActiveState.Dt,AcSub.AcPfix, AcSub.Account, AcSub.Name,AcSub.AcParentName FROM AcActiveState "
            + Common.Settings.dbNoLockString  + " INNER JOIN AcSub " + Common.Settings.dbNoLockString
                         + " ON AcActiveState.AcSubId = AcSub.AcMastId  WHERE AcActiveState.R = 0 AND " + paraCondiString + " ORDER BY AcActiveState.TNO DESC";

            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// Lists child accounts of acHeadID at locID with type 3 and activetype 0 that have no
        /// voucher on or after statusDt. The left join on distinct voucher subaccounts plus HAVING
        /// vo.acsubid IS NULL keeps only the accounts the join found nothing for. For example, an
        /// account with one voucher dated after statusDt is dropped.
        /// </summary>
        public DataSet getInactivingAcList(string acHeadID, string locID, string statusDt)
        {
            acHeadID = SqlText(acHeadID);
            locID = SqlText(locID);
            statusDt = SqlText(statusDt);
           string  strsql = "SELECT AcSub.AcParentId,AcSub.AcMastId ,vo.acsubid as voacsubid from AcSub "
         + Common.Settings.dbNoLockString + " left join (select distinct acsubid from voucher "
         + Common.Settings.dbNoLockString + " where acmastid='" + acHeadID + "' and r = 0 and t = 0 and dt>='"
           + statusDt + "' ) vo  on AcSub.acmastid=vo.acsubid  where AcSub.acparentid='" + acHeadID
         + "' and type=3 and AcSub.activetype=0  AND AcSub.LocId ='" + locID
         + "' group by AcSub.AcParentId, AcSub.AcMastId,vo.acsubid having vo.acsubid is null order by AcSub.AcMastId";

           DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// Same voucher anti-join as getInactivingAcList but over DepositViewAll. filtercondistring
        /// is applied both inside the subquery and in the outer WHERE. Each row also carries its
        /// closing balance from SubAcClBal and the AcSubK fields for the configured language.
        /// </summary>
        public DataSet getInactivingAcListByCondi(string filtercondistring, string balCondiString,
          string acparentid, string statusDt, string orderString, string yrStartDt)
        {
            // An empty or null order falls back to location, prefix, voucher number and suffix.
            if (orderString == null || orderString == string.Empty)
            {
                orderString = "DepositViewAll.LocID,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }

            acparentid = SqlText(acparentid);
            statusDt = SqlText(statusDt);
            yrStartDt = SqlText(yrStartDt);

            string strsqlTemp = "(SELECT DepositViewAll.AcParentId,DepositViewAll.AcMastId ,vo.acsubid as voacsubid from DepositViewAll "
          + Common.Settings.dbNoLockString + " left join (select distinct acsubid from voucher "
          + Common.Settings.dbNoLockString + " where acmastid='" + acparentid + "' and r = 0 and t = 0 and dt>='"
             + statusDt + "' ) vo  on DepositViewAll.acmastid=vo.acsubid " + " where DepositViewAll.activetype=0 AND DepositViewAll.Type = 3 AND "
          + filtercondistring + " group by DepositViewAll.AcParentId, DepositViewAll.AcMastId,vo.acsubid having vo.acsubid is null ) AS InAcList";

            // The balance is computed for statusDt against the year start yrStartDt, with ISNULL
            // turning a missing balance into 0.
            string strsql = "SELECT DepositViewAll.*, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'"
            + statusDt + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL," + "  AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK "
            + " FROM DepositViewAll " + Common.Settings.dbNoLockString + " INNER JOIN " + strsqlTemp + " ON DepositViewAll.AcmastId = InAcList.AcmastID  LEFT OUTER JOIN "
             + " AcSubK ON DepositViewAll.AcMastId = AcSubK.AcMastId AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')"
            + " WHERE " + filtercondistring;

            // The literal #ALL means no balance filter at all.
            if (balCondiString == "#ALL")
            {
                strsql = strsql + " ORDER BY " + orderString;
            }
            else
            {
                // The whole condition is upper-cased, including any quoted literals inside it, so
                // the replacement below can match LEDGBALANCE.BAL in any letter case. A null
                // balCondiString throws here.
                balCondiString = balCondiString.ToUpper();
                // Swaps the placeholder column for the same balance expression used in the SELECT.
                // For example, LedgBalance.Bal > 0 becomes ISNULL(...SubAcClBal(...),0) > 0.
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'"
                                + statusDt + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strsql = strsql + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// Lists child accounts with ActiveType 1 whose latest live AcActiveState date is before
        /// statusDt. Because the join is inner, accounts with no state entries never appear.
        /// </summary>
        public DataSet getDormatingAcList(string acHeadID, string locID, string statusDt)
        {
            acHeadID = SqlText(acHeadID);
            locID = SqlText(locID);
            statusDt = SqlText(statusDt);
            string strsql = "SELECT AcSub.AcParentId,AcSub.acmastid,MAX(AcActiveState.dt) as LastInnactiveDt  FROM acsub "
                + Common.Settings.dbNoLockString + " INNER JOIN AcActiveState " + Common.Settings.dbNoLockString
                + " ON AcSub.AcmastId = AcActiveState.AcSubId AND AcActiveState.R = 0 AND AcActiveState.T = 0 "
                + " WHERE AcSub.acparentid='" + acHeadID + "' and type=3 and AcSub.ActiveType=1  AND AcSub.LocId ='" + locID
                + "' GROUP BY AcSub.AcParentId, AcSub.AcMastId "
                + " HAVING MAX(AcActiveState.dt) <'" + statusDt + "'";

            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// Returns the most recent non-blank recovery code for the account, on or before wefdt when
        /// one is given, or an empty string when there is none. The &lt;&gt; '' test also excludes
        /// NULL codes.
        /// </summary>
        public string getLastLnRecoveryCode(string acsubId, string wefdt)
        {
            acsubId = SqlText(acsubId);
            string strsql = "SELECT TOP 1 LnRecoveryCode FROM AcActiveState " + Common.Settings.dbNoLockString + " WHERE AcSubId ='"
                           + acsubId + "' AND R = 0 AND T = 0 AND LnRecoveryCode <> ''";

            if (wefdt != null && wefdt != string.Empty)
            {
                // wefdt is passed through CleanDate instead of SqlText before it is quoted.
                strsql = strsql + " AND DT <='" + Utility.CleanDate(wefdt) + "'";
            }

            // DT decides recency and TNO breaks ties within the same date, so TOP 1 picks the
            // latest entry.
            strsql = strsql + " ORDER BY DT DESC,TNO Desc";

            object retValue;
            DataBase mydb = new DataBase();

            using (IDbConnection conn = mydb.GetConnection())
            {
                retValue = mydb.ExecuteScalar(conn, CommandType.Text, strsql);
            }

            if (retValue == null || retValue == DBNull.Value)
            {
                return string.Empty;
            }
            else
            {
                return retValue.ToString();
            }
        }

        /// <summary>
        /// strEntityIDFilterString is appended as raw SQL and must be a valid condition; pass 1=1
        /// for no extra filter.
        /// </summary>
        public int getLastActiveType(string acsubId, string wefdt,string strEntityIDFilterString)
        {
            acsubId = SqlText(acsubId);
            string strsql = "SELECT TOP 1 ActiveType FROM AcActiveState " + Common.Settings.dbNoLockString + " WHERE AcSubId ='"
                           + acsubId + "' AND R = 0 AND T = 0 AND " + strEntityIDFilterString;

            if (wefdt != null && wefdt != string.Empty)
            {
                strsql = strsql + " AND DT <='" + Utility.CleanDate(wefdt) + "'";
            }

            strsql = strsql + " ORDER BY DT DESC,TNO Desc";

            object retValue;
            DataBase mydb = new DataBase();

            using (IDbConnection conn = mydb.GetConnection())
            {
                retValue = mydb.ExecuteScalar(conn, CommandType.Text, strsql);
            }

            // Only a missing row yields 0; any returned value is parsed through its string form.
            return retValue == null ? 0 : int.Parse(retValue.ToString());
        }

    }
}
