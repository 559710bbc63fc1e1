/*
 * Builds a DataSet holding rentAmend and rentAmendDet from Schema, then logmast from
 * Common.Schema, in index order 0 to 2.
 */
using System.Data;

namespace Deposit.DS
{
    public class RentAmendDS : DataSet
    {
        public RentAmendDS()
        {
            Schema shema = new Schema();
            Common.Schema commSchema = new Common.Schema();

            Tables.Add(shema.rentAmend());
            Tables.Add(shema.rentAmendDet());
            Tables.Add(commSchema.logmast());
        }
    }
}
