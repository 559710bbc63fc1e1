using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Settings that hold a list: the accounts or product codes a setting applies to, each with its value.</summary>
    public class UserConfig
    {
        /// <summary>Rows of the setting: ConfigKindFieldName, AcmastId, AcActId, NumValue.</summary>
        public DataSet getUserConfigByConfigMastID(string configMastID)
        {
            return getUserConfigByConfigMastID(configMastID, null);
        }

        public DataSet getUserConfigByConfigMastID(string configMastID, IDbTransaction tran)
        {
            return DbQuery.dataSet(null, tran, "SELECT * FROM UserConfig " + Settings.dbNoLockString +
                " WHERE ConfigMastId = @id AND R = 0 ORDER BY UserConfigId", "@id", configMastID);
        }
    }
}
