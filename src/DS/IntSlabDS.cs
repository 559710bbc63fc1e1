/*
 * Builds a DataSet with intSlabTr, intSlabTrAc and intSlabTrDet from Schema at indexes 0 to 2,
 * followed by logmast from Common.Schema at index 3.
 */
using System.Data;

namespace Deposit.DS
{
    public class IntSlabDS : DataSet
    {
        public IntSlabDS()
        {
            Schema schema = new Schema();
            //we'll add the tables:
            Tables.Add(schema.intSlabTr());
            Tables.Add(schema.intSlabTrAc());
            Tables.Add(schema.intSlabTrDet());

            Common.Schema commSchema = new Common.Schema();
            Tables.Add(commSchema.logmast());
        }
    }
}
