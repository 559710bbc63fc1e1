/*
 * Builds a DataSet with the acFreezeMast and acFreezeDet tables from Schema, then logmast from
 * Common.Schema, at indexes 0 to 2.
 */
using System.Data;

namespace Deposit.DS
{
    public class AcFreezeDS : DataSet
    {
        public AcFreezeDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();
            Tables.Add(schema.acFreezeMast());
            Tables.Add(schema.acFreezeDet());
            Tables.Add(commSchema.logmast());
        }

    }
}
