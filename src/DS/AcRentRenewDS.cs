/*
 * Builds a DataSet holding rentMast from Schema and logmast from Common.Schema, at indexes 0 and
 * 1.
 */
using System.Data;

namespace Deposit.DS
{
    public class AcRentRenewDS : DataSet
    {
        public AcRentRenewDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();

            Tables.Add(schema.rentMast());
            Tables.Add(commSchema.logmast());

        }
    }
}
