using System;
using System.Data;
using DataAccess;
using Common;
using Deposit.DS;

namespace Deposit.DAL
{
    /// <summary>
    /// Locker-hire accounts: the account (AcMast and its tables), the locker it holds (AcRent) and
    /// its rent periods (RentMast).
    /// </summary>
    public class AcRentMastDB
    {
        private static readonly string listSql = "SELECT AcSub.AcmastId, AcSub.AcParentId, AcSub.AcParentName, AcSub.Account, AcSub.EccNo AS RefNo, " +
            "AcSub.AcOpenDt, AcSub.Salute, AcSub.Name, AcSub.Pname, AcSub.Add1, AcSub.MobileNo, AcSub.LocId, AcSub.SecId, AcSub.PartyMastId, " +
            "AcSub.T, AcSub.IsClosed, AcRent.RentItMastId, AcRent.RentKeyId, AcRent.RentAcmastId, RentItMast.RentItCode, RentItMast.RentItName, " +
            "RentItMast.RentCabMastId, RentCabMast.CabName FROM AcSub " + Settings.dbNoLockString +
            " INNER JOIN AcRent " + Settings.dbNoLockString + " ON AcRent.AcmastId = AcSub.AcmastId AND AcRent.R = 0" +
            " LEFT JOIN RentItMast " + Settings.dbNoLockString + " ON RentItMast.RentItMastId = AcRent.RentItMastId" +
            " LEFT JOIN RentCabMast " + Settings.dbNoLockString + " ON RentCabMast.RentCabMastId = RentItMast.RentCabMastId WHERE ";

        public bool post(AcRentMastDS acRentMastDS, EntryEnum entry)
        {
            return save(acRentMastDS, entry, false, 0);
        }

        /// <summary>Saves in entry mode: the rows carry billTypeSecurity in T until passed; no audit row.</summary>
        public bool postEntryMode(AcRentMastDS acRentMastDS, EntryEnum entry, int billTypeSecurity)
        {
            return save(acRentMastDS, entry, true, billTypeSecurity);
        }

        private bool save(AcRentMastDS acRentMastDS, EntryEnum entry, bool entryMode, int billTypeSecurity)
        {
            DataRow acmastRow = acRentMastDS.Tables["Acmast"].Rows[0];
            DataBase db = new DataBase();
            NomastDB nomastDB = new NomastDB();
            IDbTransaction tran = null;
            try
            {
                using (IDbConnection conn = db.GetConnection())
                {
                    tran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    if (entry == EntryEnum.Add)
                    {
                        nomastDB.createNewAccountNumber(acmastRow, tran, db);
                    }
                    if (!nomastDB.validateDuplicateAccountNumber(acmastRow, entry, tran, db))
                    {
                        throw new Exception("DUPLICATE ACCOUNT NUMBER: " + acmastRow["Account"].ToString());
                    }
                    Utility.FillLink(acRentMastDS, "Acmast", "AcmastId", db.GetEntrydt());
                    if (entryMode) Utility.fillEntryModeFlag(acRentMastDS, billTypeSecurity);
                    db.prepareDsForUpdation(acRentMastDS, "Acmast", entry);
                    if (!entryMode) db.TrackUpdate(acRentMastDS, entry, tran, "Acmast", "AcmastId");
                    db.UpdateDataset(acRentMastDS, entry, tran, "Acmast", "AcmastId");
                    db.UpdateDataForHO(acRentMastDS, entry, tran, "Acmast", "AcmastId");
                    tran.Commit();
                    return true;
                }
            }
            finally
            {
                if (tran != null) tran.Dispose();
            }
        }

        /// <summary>The account's live rows, all but its rent periods (fillExtraTablesByID).</summary>
        public void fillByID(AcRentMastDS acRentMastDS, string acmastID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(acRentMastDS, conn, "AcMastId", acmastID, 0, "RentMast");
            }
        }

        /// <summary>The rent period the account was opened with (a blank one when there is none).</summary>
        public void fillExtraTablesByID(AcRentMastDS acRentMastDS, string acmastID)
        {
            DataBase db = new DataBase();
            IDbCommand cmd = db.getSqlStringCommand("SELECT TOP 1 * FROM RentMast " + Settings.dbNoLockString +
                " WHERE AcmastId = @id AND R = 0 ORDER BY RentFromDt");
            db.addInParameter((System.Data.Common.DbCommand)cmd, "@id", DbType.String, acmastID);
            db.FillDataSetByIDWithBlank(cmd, acRentMastDS, "RentMast", "AcmastId", acmastID);
        }

        public DataSet getentityproperty(string acmastID)
        {
            return DbQuery.dataSet("SELECT AcSub.BalSheet, AcSub.AcSuperId, AcSub.AcActId, AcSub.AcParentId, AcSub.LinkSub, AcSub.HasSubAc, AcSub.Mid " +
                "FROM AcSub " + Settings.dbNoLockString + " WHERE AcSub.AcmastId = @id", "@id", acmastID);
        }

        public DataSet getAcRentMastList(string paraCondiString)
        {
            return DbQuery.dataSet(listSql + paraCondiString);
        }

        /// <summary>The list for the accounts' list view: open accounts first, the latest first.</summary>
        public DataSet getAcRentMastListByCondi(string paraCondiString)
        {
            return DbQuery.dataSet(listSql + paraCondiString + " ORDER BY AcSub.IsClosed, AcSub.TNo DESC");
        }

        public DataSet getAcRentMastStatus(string paraCondiString, string paraOrderCondiString)
        {
            if (string.IsNullOrEmpty(paraOrderCondiString) || paraOrderCondiString == "1=1")
            {
                paraOrderCondiString = "AcSub.Pfix, AcSub.VcNo, AcSub.Sfix";
            }
            return DbQuery.dataSet(listSql + paraCondiString + " ORDER BY " + paraOrderCondiString);
        }

        /// <summary>The account with its customer, locker, key, cabinet and rent head.</summary>
        public DataSet getAcRentMastFeatures(string paraAcMastID)
        {
            return DbQuery.dataSet("SELECT AcSub.*, AcRent.RentItMastId, AcRent.RentKeyId, AcRent.RentAcmastId, RentItMast.RentItCode, " +
                "RentItMast.RentItName, RentItMast.RentCabMastId, RentCabMast.CabName FROM AcSub " + Settings.dbNoLockString +
                " INNER JOIN AcRent " + Settings.dbNoLockString + " ON AcRent.AcmastId = AcSub.AcmastId AND AcRent.R = 0" +
                " LEFT JOIN RentItMast " + Settings.dbNoLockString + " ON RentItMast.RentItMastId = AcRent.RentItMastId" +
                " LEFT JOIN RentCabMast " + Settings.dbNoLockString + " ON RentCabMast.RentCabMastId = RentItMast.RentCabMastId" +
                " WHERE AcSub.AcmastId = @id", "@id", paraAcMastID);
        }

        private static string acRentField(string column, string acmastID)
        {
            object value = DbQuery.scalar("SELECT " + column + " FROM AcRent " + Settings.dbNoLockString + " WHERE AcmastId = @id AND R = 0",
                "@id", acmastID);
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }

        /// <summary>The head the account's rent is credited to.</summary>
        public string getRentAcmastID(string paraAcmastID)
        {
            return acRentField("RentAcmastId", paraAcmastID);
        }

        public string getRentItMastID(string acmastID)
        {
            return acRentField("RentItMastId", acmastID);
        }

        /// <summary>The ledger head (VorentDet.AcmastId) of the account's rent lines: its rent head.</summary>
        public string getLinkAcmastID(string acmastID)
        {
            return acRentField("RentAcmastId", acmastID);
        }

        /// <summary>The latest rent period of the account begun by the date (any date when null); null when none.</summary>
        public string getLastRentMastID(string acmastID, string statusDt)
        {
            object id = DbQuery.scalar("SELECT TOP 1 RentMastId FROM RentMast " + Settings.dbNoLockString + " WHERE AcmastId = @id AND R = 0" +
                (statusDt == null ? "" : " AND RentFromDt <= @dt") + " ORDER BY RentFromDt DESC, Edt DESC",
                "@id", acmastID, "@dt", DbQuery.date(statusDt));
            return id == null || id == DBNull.Value ? null : id.ToString();
        }

        public DataSet getByRentMastID(string rentmastID)
        {
            return DbQuery.dataSet("SELECT RentMast.* FROM RentMast " + Settings.dbNoLockString + " WHERE RentMastId = @id", "@id", rentmastID);
        }

        /// <summary>The last due date (MatDt) of the account's live rent periods meeting the condition; MinValue when none.</summary>
        public DateTime getLastRentMatDt(string acmastID, string filterCondiString)
        {
            object dt = DbQuery.scalar("SELECT MAX(RentMast.MatDt) FROM RentMast " + Settings.dbNoLockString +
                " WHERE RentMast.AcmastId = @id AND RentMast.R = 0 AND " + filterCondiString, "@id", acmastID);
            return dt == null || dt == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dt);
        }

        /// <summary>The deposits pledged now (not released) to open locker accounts, by condition on PledgeDP.</summary>
        public DataSet getPledgedDpLockerList(string filterCondiString)
        {
            return getPledgedDpLockerList("PledgeDP.ReleaseDt IS NULL AND " + filterCondiString, null, null);
        }

        /// <summary>
        /// Live pledges of deposits to open locker accounts (released ones too, with their ReleaseDt), by
        /// condition on PledgeDP, with the locker account's number and name; on the given connection or transaction.
        /// </summary>
        public DataSet getPledgedDpLockerList(string filterCondiString, IDbConnection connection, IDbTransaction tran)
        {
            return DbQuery.dataSet(connection, tran, "SELECT PledgeDP.*, AcSub.Account, AcSub.Name, AcSub.AcParentName, AcSub.LocId FROM PledgeDP " +
                Settings.dbNoLockString + " INNER JOIN AcRent " + Settings.dbNoLockString + " ON AcRent.AcmastId = PledgeDP.AcmastId AND AcRent.R = 0" +
                " INNER JOIN AcSub " + Settings.dbNoLockString + " ON AcSub.AcmastId = PledgeDP.AcmastId" +
                " WHERE PledgeDP.R = 0 AND AcSub.IsClosed = 0 AND " + filterCondiString);
        }
    }
}
