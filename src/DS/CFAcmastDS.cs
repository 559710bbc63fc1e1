/*
 * Builds a DataSet from nine Common.Schema tables, acmast first and logmast last, then adds
 * Schema's deposit table at the end. Tables sit in add order, so deposit is index 9, and a
 * repeated table name would make Tables.Add throw.
 */
using System.Data;

namespace Deposit.DS
{
    /// <summary>
    /// DataSet class for CF Account
    /// </summary>
    public class CFAcmastDS : DataSet
    {
        public CFAcmastDS()
        {
            Common.Schema commSchema = new Common.Schema();

            //we'll add the tables:
            Tables.Add(commSchema.acmast());
            Tables.Add(commSchema.acExtra());
            Tables.Add(commSchema.acmastK());
            Tables.Add(commSchema.nominee());
            Tables.Add(commSchema.acOp());
            Tables.Add(commSchema.surity());
            Tables.Add(commSchema.pledgeDP());
            Tables.Add(commSchema.pledgeOthr());
            Tables.Add(commSchema.logmast());

            Schema schema = new Schema();
            Tables.Add(schema.deposit());
        }
    }

}
