using System.Data;

namespace Deposit.DS
{
    /// <summary>
    /// DataSet Class for Rent Cab Master
    /// </summary>
    public class RentCabMastDS : DataSet
    {
        /// <summary>
        /// Cabinet master with its item extra and item master tables, then the log.
        /// </summary>
        public RentCabMastDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();
            //we'll add the tables:
            Tables.Add(schema.rentCabMast());
            Tables.Add(schema.rentItExtra());
            Tables.Add(schema.rentItMast());

            Tables.Add(commSchema.logmast());

        }
    }
}
