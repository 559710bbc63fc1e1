/*
 * Builds a DataSet of five Schema tables, cqOpMast, cQMast, cQTrack, cQTr and cQTrDet in that
 * order, followed by logmast from Common.Schema at index 5.
 */
using System.Data;

namespace Deposit.DS
{
    public class CqOpBalDS : DataSet
    {
        public CqOpBalDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();



            Tables.Add(schema.cqOpMast());
            Tables.Add(schema.cQMast());
            Tables.Add(schema.cQTrack());
            Tables.Add(schema.cQTr());
            Tables.Add(schema.cQTrDet());
            Tables.Add(commSchema.logmast());

        }
    }
}
