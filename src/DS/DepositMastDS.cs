/*
 * Builds a DataSet of fourteen tables: nine from Common.Schema, running from acmast at index 0 to
 * logmast at index 8, then five from Schema, running from deposit at index 9 to dpRnwAc at index
 * 13. Indexes follow add order, and a name repeated across both schemas would make Tables.Add
 * throw.
 */
using System.Data;

namespace Deposit.DS
{
    /// <summary>
    /// DataSet class for Deposit Account
    /// </summary>
    public class DepositMastDS : DataSet
    {
        public DepositMastDS()
        {
            Common.Schema commSchema = new Common.Schema();

            //we'll add the tables:
            Tables.Add(commSchema.acmast());
            Tables.Add(commSchema.acOp());
            Tables.Add(commSchema.acmastK());
            Tables.Add(commSchema.acExtra());
            Tables.Add(commSchema.acMem());
            Tables.Add(commSchema.pledgeSalary());
            Tables.Add(commSchema.acNote());
            Tables.Add(commSchema.nominee());
            Tables.Add(commSchema.logmast());

            Schema schema = new Schema();
            Tables.Add(schema.deposit());
            Tables.Add(schema.intTran());
            Tables.Add(schema.dpIntShdl());
            Tables.Add(schema.acIntDet());
            Tables.Add(schema.dpRnwAc());
        }
    }
}
