using Common;
using DataAccess;
using BusinessRules;
using Loan;
using Share;
using Mivilin.Utils;

namespace Deposit
{
    /// <summary>
    /// Adds nothing to VoucherDepoBase; investment vouchers differ from deposit ones only by type.
    /// </summary>
    public class VoucherInvestment : VoucherDepoBase
    {
        public VoucherInvestment()
        {
        }
    }
}
