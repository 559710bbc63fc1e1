using System.Data;
using BusinessRules;

namespace Share
{
    /// <summary>Member-related rules shared by the account masters.</summary>
    public class ShareHelper
    {
        /// <summary>Setting (per product head): 1 = an account cannot be opened without a nominee.</summary>
        public const string NOMINEE_MANDATORY = "#CM279";

        /// <summary>False when nominees are mandatory for the product and the table holds no live nominee.</summary>
        public bool validateNomineeMandatory(string acParentID, DataTable nominee)
        {
            if ((int)new ConfigMast().getAcConfigNByAcMastID(NOMINEE_MANDATORY, acParentID) != 1) return true;
            return nominee.Select("Name IS NOT NULL AND Name <> ''").Length > 0;
        }
    }
}
