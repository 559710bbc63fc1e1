using System;
using System.Data;
using Common;

namespace DataAccess
{
    /// <summary>
    /// Settings #CMnnn. The value of a setting is its most particular row in ConfigDet (the account's
    /// own before its product head's, then branch, section and user rows, the latest date in force),
    /// else its global row in ConfigMast, else 0 (text: null).
    /// </summary>
    public class ConfigMastDB
    {
        /// <summary>Numeric value of the setting for the user.</summary>
        public decimal getConfigNByID(string configMastID, string userID)
        {
            return DbQuery.toDecimal(getConfigValue(configMastID, "NumValue", null, null, null, userID, null, null, null));
        }

        /// <summary>
        /// Value (column NumValue or StrValue) of the setting for an account (or its head), branch,
        /// section and user as on a date; a null argument leaves that part open.
        /// </summary>
        internal object getConfigValue(string configMastID, string column, string acMastID, string locID, string secID, string userID,
            string date, IDbConnection conn, IDbTransaction tran)
        {
            string headID = null;
            if (!string.IsNullOrEmpty(acMastID))
            {
                object parent = DbQuery.scalar(conn, tran, "SELECT AcParentId FROM AcMast " + Settings.dbNoLockString +
                    " WHERE UPPER(AcmastId) = UPPER(@id)", "@id", acMastID);
                headID = parent == null || parent == DBNull.Value ? null : parent.ToString();
            }
            DataSet ds = DbQuery.dataSet(conn, tran, "SELECT * FROM ConfigDet " + Settings.dbNoLockString +
                " WHERE UPPER(ConfigMastId) = UPPER(@id) AND R = 0 AND (Dt IS NULL OR Dt <= @dt)",
                "@id", configMastID, "@dt", date == null ? DateTime.MaxValue.Date : DbQuery.date(date));
            DataRow best = null;
            int bestRank = -1;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                int rank = 0;
                string ac = row["AcmastId"].ToString();
                if (ac != string.Empty)
                {
                    if (string.Equals(ac, acMastID, StringComparison.OrdinalIgnoreCase)) rank += 8;
                    else if (string.Equals(ac, headID, StringComparison.OrdinalIgnoreCase)) rank += 4;
                    else continue;
                }
                if (!matches(row["LocId"], locID, ref rank) || !matches(row["SecId"], secID, ref rank) || !matches(row["UserId"], userID, ref rank))
                    continue;
                if (best == null || rank > bestRank || (rank == bestRank && compareDates(row["Dt"], best["Dt"]) > 0))
                {
                    best = row;
                    bestRank = rank;
                }
            }
            if (best != null) return best[column];
            return DbQuery.scalar(conn, tran, "SELECT " + column + " FROM ConfigMast " + Settings.dbNoLockString +
                " WHERE UPPER(ConfigMastId) = UPPER(@id)", "@id", configMastID);
        }

        /// <summary>A blank or '#ALL' row part matches anything; a set one only its own value (and ranks higher).</summary>
        private static bool matches(object rowValue, string wanted, ref int rank)
        {
            string value = rowValue.ToString();
            if (value == string.Empty || value == "#ALL") return true;
            if (!string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase)) return false;
            rank += 1;
            return true;
        }

        private static int compareDates(object a, object b)
        {
            if (a == DBNull.Value) return b == DBNull.Value ? 0 : -1;
            if (b == DBNull.Value) return 1;
            return ((DateTime)a).CompareTo((DateTime)b);
        }
    }
}
