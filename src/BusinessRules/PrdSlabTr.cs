using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Period and amount slabs accounts are grouped by in reports.</summary>
    public class PrdSlabTr
    {
        /// <summary>The slab band holding the number of days from one date to another.</summary>
        public DataSet getPeriodSlab(string prdSlabTrID, string fromDate, string toDate)
        {
            int days = Utility.dayDifference(DateTime.Parse(Utility.CleanDate(fromDate)), DateTime.Parse(Utility.CleanDate(toDate)));
            return DbQuery.dataSet("SELECT * FROM PrdSlabTrDet " + Settings.dbNoLockString + " WHERE PrdSlabTrId = @id AND R = 0 " +
                "AND (FromPrd IS NULL OR FromPrd <= @days) AND (ToPrd IS NULL OR ToPrd >= @days) ORDER BY SlNo", "@id", prdSlabTrID, "@days", days);
        }

        /// <summary>The slab band holding the amount.</summary>
        public DataSet getAmountSlab(string prdSlabTrID, decimal amount)
        {
            return DbQuery.dataSet("SELECT * FROM PrdSlabTrDet " + Settings.dbNoLockString + " WHERE PrdSlabTrId = @id AND R = 0 " +
                "AND (FromAmt IS NULL OR FromAmt <= @amt) AND (ToAmt IS NULL OR ToAmt >= @amt) ORDER BY SlNo", "@id", prdSlabTrID, "@amt", amount);
        }
    }
}
