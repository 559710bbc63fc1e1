/*
 * Builds a DataSet with cFMast and cFInstl from Schema, then logmast from Common.Schema, so add
 * order fixes their indexes at 0 to 2.
 */
using System.Data;
using Common;


namespace Deposit.DS
{
    public class CFMastDS : DataSet
    {
        public CFMastDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();

            //we will add the tables
            Tables.Add(schema.cFMast());
            Tables.Add(schema.cFInstl());
            Tables.Add(commSchema.logmast());
        }
    }
}
