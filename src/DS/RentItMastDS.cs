using System.Data;


namespace Deposit.DS
{
    /// <summary>
    /// DataSet Class for Rent Master
    /// </summary>
    public class RentItMastDS : DataSet
    {
        /// <summary>
        /// The item master is the only table, so no log row travels with it.
        /// </summary>
        public RentItMastDS()
        {
            Schema schema = new Schema();

            //we'll add the tables:
            Tables.Add(schema.rentItMast());
            
        }
    }
}
