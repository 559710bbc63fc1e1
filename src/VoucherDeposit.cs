/*
 * Declares a voucher type that adds only an empty constructor to VoucherDepoBase.
 */
using Common;
using DataAccess;
using BusinessRules;
using Loan;
using Share;

namespace Deposit
{
    public class VoucherDeposit : VoucherDepoBase
    {
        public VoucherDeposit()
        {
        }
    }
}
