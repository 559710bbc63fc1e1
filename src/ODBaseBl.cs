using System.Data;
using Deposit.Model;

namespace Deposit
{
    /// <summary>
    /// OD accounts: interest on the balance by the product's interest calculation type, as for
    /// SD accounts.
    /// </summary>
    public class ODBaseBl
    {
        public DataSet getODInterest(string acParentID, string acSubID, string extraFilterCondi, string fromDate, string toDate, decimal intRate, string yrStartDt)
        {
            return new SDBaseBl().getSDInterest(acParentID, acSubID, extraFilterCondi, fromDate, toDate, intRate, yrStartDt);
        }

        public DataSet getODInterestDueList(DpIntDueListProperty dpIntDueListProperty, string yrStartDt)
        {
            return new SDBaseBl().getSDInterestDueList(dpIntDueListProperty, yrStartDt);
        }
    }
}
