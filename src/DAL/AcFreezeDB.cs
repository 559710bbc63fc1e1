/*
 * Records account freeze entries in AcFreezeMast and reads the freeze history back. post writes
 * the entry and then updates AcExtra with a direct UPDATE inside the same transaction; for a
 * delete, the freeze type is recomputed from the latest remaining entry via getAcFreezeLastStatus
 * on that transaction. The history readers take an optional connection or transaction so they can
 * run inside a caller's unit of work. getRisCodeWisekAcfreezableList lists accounts with a
 * non-zero balance whose last LHM freeze date is older than a cutoff set by risk code.
 */
using System;
using System.Data;

using DataAccess;
using Deposit.DS;
using BusinessRules;
using Common;

namespace Deposit.DAL
{
    class AcFreezeDB
    {
        /// <summary>
        /// Doubles each apostrophe so the value cannot end its quoted literal early; null passes
        /// through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// A null lhmFreezDt leaves AcExtra.LHMFreezDt out of the UPDATE.
        /// </summary>
        public bool post(Deposit.DS.AcFreezeDS acFreezeDS, Common.EntryEnum entry)
        {
            return post(acFreezeDS, entry, null);
        }

        /// <summary>
        /// Returns true after commit; an exception from any step propagates and the transaction is
        /// never committed.
        /// </summary>
        public bool post(Deposit.DS.AcFreezeDS acFreezeDS, Common.EntryEnum entry,string lhmFreezDt)
        {
            DataAccess.DataBase db = new DataAccess.DataBase();
            IDbTransaction dbTran = null;

            try
            {
                using (IDbConnection dbConn = db.GetConnection())
                {
                    dbTran = dbConn.BeginTransaction(IsolationLevel.ReadCommitted);

                    db.prepareDsForUpdation(acFreezeDS, "AcFreezeMast", entry);

                    db.TrackUpdate(acFreezeDS, entry, dbTran, "AcFreezeMast", "AcFreezeMastId");
                    db.UpdateDataset(acFreezeDS, entry, dbTran, "AcFreezeMast", "AcFreezeMastId");
                    db.UpdateDataForHO(acFreezeDS, entry, dbTran, "AcFreezeMast", "AcFreezeMastId");

                    // Only the first AcFreezeMast row is read here; its FreezeType, AcSubId and
                    // EDT alone drive the AcExtra update. An empty table throws.
                    object freezeType = acFreezeDS.Tables["AcFreezeMast"].Rows[0]["FreezeType"];
                    if (entry == EntryEnum.Delete)
                    {
                        // a deleted entry leaves the account in the state of its last live entry
                        DataSet lastDs = getAcFreezeLastStatus(acFreezeDS.Tables["AcFreezeMast"].Rows[0]["AcSubId"].ToString(), "1=1", null, dbTran);
                        // With no live entry left, the account returns to freeze type 0.
                        freezeType = lastDs.Tables[0].Rows.Count == 0 ? (object)0 : lastDs.Tables[0].Rows[0]["FreezeType"];
                    }
                   //updating ACCOUNT MASTER
                    string updateString = "UPDATE AcExtra SET FreezeType = " + freezeType +
                            ", EDT ='" + Utility.CleanDate(acFreezeDS.Tables["AcFreezeMast"].Rows[0]["EDT"].ToString()) + "'";

                    // Only null skips the column; an empty string is still passed to CleanDate and
                    // written.
                    if (lhmFreezDt != null)
                    {
                        updateString = updateString + ",LHMFreezDt ='" + Utility.CleanDate(lhmFreezDt) + "'";
                    }

                    updateString = updateString + " WHERE AcExtra.AcmastId = '"
                            + SqlText(acFreezeDS.Tables["AcFreezeMast"].Rows[0]["AcSubId"].ToString()) + "'";

                    // Runs on dbTran, so the AcExtra change commits or fails together with the
                    // AcFreezeMast entry.
                    db.ExecuteNonQuery(dbTran, CommandType.Text, updateString);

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
                if (dbTran != null) dbTran.Dispose();
            }
        }

        /// <summary>
        /// Fills the caller's dataset with the entry matching acFreezeMastID on a short-lived
        /// connection.
        /// </summary>
        public void fillByID(Deposit.DS.AcFreezeDS acFreezeDS, string acFreezeMastID)
        {
            DataAccess.DataBase db = new DataAccess.DataBase();
            using (IDbConnection dbConn = db.GetConnection())
            {
                db.FillDatasetByID(acFreezeDS, dbConn, "AcFreezeMastID", acFreezeMastID);
            }
        }

        /// <summary>
        /// Returns the entry with this id only while its R flag is 0.
        /// </summary>
        public DataSet getentityproperty(string acFreezeMastID)
        {
            acFreezeMastID = SqlText(acFreezeMastID);
            string strsql = "SELECT AcFreezeMast.* FROM AcFreezeMast " + Common.Settings.dbNoLockString
            + " WHERE AcFreezeMast.R = 0 AND AcFreezeMast.AcFreezeMastId='" + acFreezeMastID + "'";
            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

         /// <summary>
         /// paraCondiString is inserted as raw SQL after R = 0; results are ordered newest TNO
         /// first.
         /// </summary>
         public DataSet getAcFreezeMastListByCondi(string paraCondiString)
        {
            string strsql = "SELECT AcFreezeMast.AcFreezeMastID, AcFreezeMast.Dt,AcSub.AcPfix, AcSub.Account, AcSub.Name,AcSub.AcParentName FROM AcFreezeMast "
            + Common.Settings.dbNoLockString  + " INNER JOIN AcSub " + Common.Settings.dbNoLockString
                         + " ON AcFreezeMast.AcSubId = AcSub.AcMastId  WHERE AcFreezeMast.R = 0 AND " + paraCondiString + " ORDER BY AcFreezeMast.TNO DESC";

            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }

        /// <summary>
        /// With no connection and no transaction, a private connection is opened. With only a
        /// transaction, the query runs on it. Whenever a connection is given, that connection is
        /// used and mytran is ignored. filterConditions is raw SQL, so pass 1=1 when there is none.
        /// </summary>
        public DataSet getAcFreezeLastStatus(string acsubId, string filterConditions, IDbConnection myconnection, IDbTransaction mytran)
        {
            acsubId = SqlText(acsubId);
            string strsql = "SELECT TOP 1 * FROM AcFreezeMast " + Common.Settings.dbNoLockString + " WHERE AcFreezeMast.R = 0 "
                           + "AND AcFreezeMast.T = 0 AND AcsubId ='" + acsubId + "' AND " + filterConditions + " order by effectDt desc,Tno desc";
            DataBase mydb = new DataBase();

            DataSet retvalDataset;
            
            if (myconnection == null && mytran == null)
            {
                using (IDbConnection conn = mydb.GetConnection())
                {
                    retvalDataset = mydb.ExecuteDataset(conn, CommandType.Text, strsql);
                }
            }
            else if (myconnection == null)
            {
                retvalDataset = mydb.ExecuteDataset(mytran, CommandType.Text, strsql); 
            }
            else
            {
                retvalDataset = mydb.ExecuteDataset(myconnection, CommandType.Text, strsql);
            }

            return retvalDataset;
        }

         /// <summary>
         /// Returns the id of the account's latest live freeze entry by effective date, or an empty
         /// string when none exists. A null connection makes the method open its own.
         /// </summary>
         public string getLastAcFreezeMastId(string acsubID,IDbConnection myconnection)
        {
            acsubID = SqlText(acsubID);
            string strsql = "SELECT TOP 1 AcFreezeMastID FROM AcFreezeMast " + Common.Settings.dbNoLockString + " WHERE AcSubId ='"
                           + acsubID + "' AND R = 0 AND T = 0" + " ORDER BY EFFECTDT desc,Tno DESC";

            DataBase mydb = new DataBase();
            object retValue;
            if (myconnection == null)
            {
                using (IDbConnection conn = mydb.GetConnection())
                {
                    retValue = mydb.ExecuteScalar(conn, CommandType.Text, strsql);
                }
            }
            else
            {
                retValue = mydb.ExecuteScalar(myconnection, CommandType.Text, strsql);
            }

            return retValue == null || retValue == DBNull.Value ? string.Empty : retValue.ToString();
        }

        /// <summary>
        /// Returns the live detail rows of one freeze entry, using the caller's connection when one
        /// is given.
        /// </summary>
        public DataSet getAcFreezeDetByAcFreezeMastId(string acFreezemastId, IDbConnection myconnection)
        {
            acFreezemastId = SqlText(acFreezemastId);
            string strsql = "SELECT AcFreezeDet.* FROM AcFreezeDet " + Common.Settings.dbNoLockString + " WHERE AcFreezeMastId ='"
                           + acFreezemastId + "' AND R = 0 AND T = 0";

            DataBase mydb = new DataBase();
            DataSet retvalDataset;
            if (myconnection == null)
            {
                using (IDbConnection conn = mydb.GetConnection())
                {
                    retvalDataset = mydb.ExecuteDataset(conn, CommandType.Text, strsql);
                }
            }
            else
            {
                retvalDataset = mydb.ExecuteDataset(myconnection, CommandType.Text, strsql);
            }

            return retvalDataset;
        }

        /// <summary>
        /// Lists non-zero-balance accounts whose last LHM freeze is older than a cutoff set by risk
        /// code: 8 years for L, 5 for M and 2 for H, counted back from tdt. filterstring is raw SQL
        /// shared by every branch.
        /// </summary>
        public DataSet getRisCodeWisekAcfreezableList(string filterstring,string tdt,string riskcode,string yrStartDt)
        {
            // The cutoffs are computed from the raw tdt before it is quoted, so tdt must parse
            // with DateTime.Parse or the method throws.
            string twoYearsBackFreezable = Common.Utility.CleanDate(System.DateTime.Parse(tdt).AddYears(-2).ToString());
            string fiveYearsBackFreezable = Common.Utility.CleanDate(System.DateTime.Parse(tdt).AddYears(-5).ToString());
            string eightYearsBackFreezable = Common.Utility.CleanDate(System.DateTime.Parse(tdt).AddYears(-8).ToString());

            tdt = SqlText(tdt);
            yrStartDt = SqlText(yrStartDt);

            string strsql = "SELECT  LHMFreezView.AcParentId, LHMFreezView.AcMastId, LHMFreezView.AcParentName,LHMFreezView.AcPfix, LHMFreezView.Account, LHMFreezView.ShortAc, LHMFreezView.Name, Deposit.RiskCode," +
                            "LHMFreezView.LASTLHMFreezdt,LHMFreezView.pfix,LHMFreezView.vcno,LHMFreezView.sfix, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(LHMFreezView.AcmastId,LHMFreezView.AcParentId,'"
                            + tdt + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL ";

            // Shared FROM and WHERE tail. It joins Deposit for RiskCode, applies filterstring and
            // drops zero balances, so SubAcClBal is evaluated both here and in the SELECT list.
            string strsqlAfterParsing = " FROM LHMFreezView INNER JOIN Deposit ON LHMFreezView.AcMastId = Deposit.AcmastId WHERE " + filterstring
                                                + " AND ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(LHMFreezView.AcmastId,LHMFreezView.AcParentId,'"
                                                + tdt + "','" + yrStartDt + "','#ALL','#ALL'),0) <>0 ";
            // Only #ALL, L, M and H are matched; any other code adds no FROM clause to strsql.
            switch (riskcode)
            {
                case "#ALL":
                    // #ALL unions three copies of the query, one per risk code, each tagged with
                    // its own RISKNAME and cutoff. UNION ALL keeps every row, and the ORDER BY
                    // appended later sorts the combined result.
                    strsql = strsql + ",'LOW RISK' AS RISKNAME " + strsqlAfterParsing +
                                     " AND Deposit.RiskCode ='L' AND LHMFreezView.LASTLHMFreezdt <'" + eightYearsBackFreezable +
                                     "' UNION ALL " + " SELECT  LHMFreezView.AcParentId, LHMFreezView.AcMastId, LHMFreezView.AcParentName,LHMFreezView.AcPfix, LHMFreezView.Account, LHMFreezView.ShortAc, LHMFreezView.Name, Deposit.RiskCode," +
                                     "LHMFreezView.LASTLHMFreezdt,LHMFreezView.pfix,LHMFreezView.vcno,LHMFreezView.sfix, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(LHMFreezView.AcmastId,LHMFreezView.AcParentId,'"
                                     + tdt + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
                                     " 'MEDIUM RISK' AS RISKNAME " + strsqlAfterParsing + " AND Deposit.RiskCode ='M' AND LHMFreezView.LASTLHMFreezdt <'" + fiveYearsBackFreezable +
                                     "' UNION ALL " + " SELECT  LHMFreezView.AcParentId, LHMFreezView.AcMastId, LHMFreezView.AcParentName,LHMFreezView.AcPfix, LHMFreezView.Account, LHMFreezView.ShortAc, LHMFreezView.Name, Deposit.RiskCode," +
                                     "LHMFreezView.LASTLHMFreezdt,LHMFreezView.pfix,LHMFreezView.vcno,LHMFreezView.sfix, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(LHMFreezView.AcmastId,LHMFreezView.AcParentId,'"
                                     + tdt + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
                                     " 'HIGH RISK' AS RISKNAME " + strsqlAfterParsing + " AND Deposit.RiskCode ='H' AND LHMFreezView.LASTLHMFreezdt <'" + twoYearsBackFreezable + "'";
                    break;
                case "L":
                    strsql = strsql + ",'LOW RISK' AS RISKNAME " + strsqlAfterParsing +
                                     " AND Deposit.RiskCode ='L' AND LHMFreezView.LASTLHMFreezdt < '" + eightYearsBackFreezable + "'";
                    break;
                case "M":
                    strsql = strsql + ",'MEDIUM RISK' AS RISKNAME " + strsqlAfterParsing +
                                     " AND Deposit.RiskCode ='M' AND LHMFreezView.LASTLHMFreezdt <'" + fiveYearsBackFreezable + "'";
                    break;
                case "H":
                    strsql = strsql + ",'HIGH RISK' AS RISKNAME " + strsqlAfterParsing +
                                     " AND Deposit.RiskCode ='H' AND LHMFreezView.LASTLHMFreezdt <'" + twoYearsBackFreezable + "'";
                    break;
            }

            // Results are grouped by parent account name, with the longest-unfrozen accounts first
            // and then by voucher numbering.
            strsql = strsql + " ORDER BY LHMFreezView.acparentname,LHMFreezView.LASTLHMFreezdt,LHMFreezView.pfix,LHMFreezView.vcno,LHMFreezView.sfix";

            DataBase mydb = new DataBase();
            using (IDbConnection conn = mydb.GetConnection())
            {
                return mydb.ExecuteDataset(conn, CommandType.Text, strsql);
            }
        }
    }
}
