/*
 * Builds a DataSet holding cQTr and cQTrack from Schema, then logmast from Common.Schema, so the
 * tables sit at indexes 0, 1 and 2.
 */
using System.Data;

namespace Deposit.DS
{
    public class CqSurrenderDS : DataSet
    {
        public CqSurrenderDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();

            //we'll add the tables:
            Tables.Add(schema.cQTr());
            Tables.Add(schema.cQTrack());
            Tables.Add(commSchema.logmast());
        }
    }
}
