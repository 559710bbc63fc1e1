using System.Data;
using Common;
using DataAccess;

namespace Share
{
    /// <summary>Share members.</summary>
    public class ShareMast
    {
        /// <summary>The nominees recorded on the member's share account.</summary>
        public DataSet getNominee(string memID)
        {
            return DbQuery.dataSet("SELECT * FROM Nominee " + Settings.dbNoLockString + " WHERE AcmastId = @id AND R = 0 ORDER BY SlNo", "@id", memID);
        }
    }
}
