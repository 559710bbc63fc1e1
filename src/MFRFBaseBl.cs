using System.Data;
using Deposit.Model;

namespace Deposit
{
    /// <summary>
    /// MFRFD accounts: interest on the balance by the product's interest calculation type, as for
    /// SD accounts.
    /// </summary>
    public class MFRFBaseBl
    {
        public DataSet getMRRFInterest(string acParentID, string acSubID, string extraFilterCondi, string fromDate, string toDate, decimal intRate, string yrStartDt)
        {
            return new SDBaseBl().getSDInterest(acParentID, acSubID, extraFilterCondi, fromDate, toDate, intRate, yrStartDt);
        }

        public DataSet getMFRFDInterestDueList(DpIntDueListProperty dpIntDueListProperty, string yrStartDt)
        {
            return new SDBaseBl().getSDInterestDueList(dpIntDueListProperty, yrStartDt);
        }
    }
}
