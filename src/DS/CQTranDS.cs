using System.Data;

namespace Deposit.DS
{
    /// <summary>
    /// DataSet class for Cheque Issue Part
    /// </summary>
    public class CQTranDS : DataSet
    {
        /// <summary>
        /// The cheque master is added first, ahead of the transaction, tracking and detail tables.
        /// </summary>
        public CQTranDS()
        {
            Schema schema = new Schema();
            Common.Schema commSchema = new Common.Schema();

            //we'll add the tables:
            Tables.Add(schema.cQMast());
            Tables.Add(schema.cQTr());
            Tables.Add(schema.cQTrack());
            Tables.Add(schema.cQTrDet());
            Tables.Add(commSchema.logmast());
        }
    }
}
