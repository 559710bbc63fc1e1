using System.Data;
using DataAccess;

namespace BusinessRules
{
    /// <summary>
    /// Settings #CMnnn (see DataAccess.ConfigMastDB for which row applies). A setting with no row
    /// reads as 0.
    /// </summary>
    public class ConfigMast
    {
        private static object value(string configMastID, string column, string acMastID, object locID, object secID, string date,
            IDbConnection conn, IDbTransaction tran)
        {
            return new ConfigMastDB().getConfigValue(configMastID, column, acMastID, locID as string, secID as string, null, date, conn, tran);
        }

        /// <summary>The global value of the setting.</summary>
        public decimal getConfigNByID(string configMastID)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", null, null, null, null, null, null));
        }

        public decimal getConfigNByID(string configMastID, IDbTransaction tran)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", null, null, null, null, null, tran));
        }

        /// <summary>The value for an account (may be null), branch, as on a date.</summary>
        public decimal getConfigNByID(string configMastID, object acMastID, string locID, string date)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", acMastID as string, locID, null, date, null, null));
        }

        public decimal getConfigMastNByID(string configMastID)
        {
            return getConfigNByID(configMastID);
        }

        public decimal getConfigMastNByID(string configMastID, IDbTransaction tran)
        {
            return getConfigNByID(configMastID, tran);
        }

        /// <summary>The value for an account: its own row, else its product head's, else the global one.</summary>
        public decimal getAcConfigNByAcMastID(string configMastID, string acMastID)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", acMastID, null, null, null, null, null));
        }

        public decimal getAcConfigNByAcMastID(string configMastID, string acMastID, IDbConnection conn)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", acMastID, null, null, null, conn, null));
        }

        public decimal getAcConfigNByAcMastID(string configMastID, string acMastID, IDbTransaction tran)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", acMastID, null, null, null, null, tran));
        }

        /// <summary>The value for an account in a branch and section (null = any) as on a date.</summary>
        public decimal getAcConfigNByAcMastID(string configMastID, string acMastID, object locID, object secID, string date)
        {
            return DbQuery.toDecimal(value(configMastID, "NumValue", acMastID, locID, secID, date, null, null));
        }

        /// <summary>The text value for an account (null when none).</summary>
        public string getAcConfigSByAcMastID(string configMastID, string acMastID)
        {
            object text = value(configMastID, "StrValue", acMastID, null, null, null, null, null);
            return text == null || text == System.DBNull.Value ? null : text.ToString();
        }
    }
}
