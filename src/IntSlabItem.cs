using System.Data;
using BusinessRules;
using Common;
using Deposit.DAL;

namespace Deposit
{
    public class IntSlabItem
    {
        #region Helper Function

        /// <summary>
        /// Method for getting deposit interest slab items
        /// </summary>
        /// <returns></returns>
        public DataSet getDPIntSlabItemList()
        {
            IntSlabItemDB intSlabItemDB = new IntSlabItemDB();
            return intSlabItemDB.getIntSlabItemListByParentID("#ISLBDEPOSIT");
        }
        #endregion Helper Function
    }
}
