using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Opening balances of accounts brought into the books (AcOp).</summary>
    public class SubAccountOpBal
    {
        /// <summary>The account's live AcOp row (OpAmt, OpCr, OpDr, ...).</summary>
        public DataSet getAcopProperties(string acMastID)
        {
            return DbQuery.dataSet("SELECT * FROM AcOp " + Settings.dbNoLockString + " WHERE AcmastId = @id AND R = 0", "@id", acMastID);
        }
    }
}
