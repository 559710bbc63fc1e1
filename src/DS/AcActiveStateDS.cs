/*
 * Builds a DataSet holding the single table that Schema.acActiveState creates.
 */
using System.Data;
using Common;


namespace Deposit.DS
{
    public class AcActiveStateDS : DataSet
    {
        public AcActiveStateDS()
        {
            Schema schema = new Schema();

            //we'll add the tables:
            Tables.Add(schema.acActiveState());
        }
    }
}
