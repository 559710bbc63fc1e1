/*
 * Builds a DataSet holding cFInstlM and cFInstl from Schema and logmast from Common.Schema,
 * indexed 0 to 2 in that order.
 */
using System.Data;


namespace Deposit.DS
{
    public class CFInstlDS : DataSet
    {
        public CFInstlDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();
            //we'll add the tables:
            Tables.Add(schema.cFInstlM());
            Tables.Add(schema.cFInstl());
            Tables.Add(commSchema.logmast());
        }
    }
}
