/*
 * Builds a DataSet of eight Common.Schema tables, acmast through pledgeDP, followed by acRent and
 * rentMast from the unqualified Schema. The add order sets each table's index, and two tables
 * sharing a name would make Tables.Add throw.
 */
using System.Data;

namespace Deposit.DS
{
    public class AcRentMastDS : DataSet
    {
        public AcRentMastDS()
        {
            Common.Schema commSchema = new Common.Schema();

            //we'll add the tables:
            Tables.Add(commSchema.acmast());
            Tables.Add(commSchema.acmastK());
            Tables.Add(commSchema.acExtra());
            Tables.Add(commSchema.acMem());
            Tables.Add(commSchema.acNote());
            Tables.Add(commSchema.nominee());
            Tables.Add(commSchema.logmast());
            Tables.Add(commSchema.pledgeDP());

            Schema schema = new Schema();
            Tables.Add(schema.acRent());
            Tables.Add(schema.rentMast());

        }
    }
}
