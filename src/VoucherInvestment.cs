/*
 * Declares a second voucher type that also adds only an empty constructor to VoucherDepoBase.
 */
using Common;
using DataAccess;
using BusinessRules;
using Loan;
using Share;

namespace Deposit
{
    public class VoucherInvestment : VoucherDepoBase
    {
        public VoucherInvestment()
        {
        }
    }
}
