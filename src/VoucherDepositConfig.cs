/*
 * Holds one decimal setting, minimumDpBal, in a plain backing field.
 */
using Common;
using DataAccess;
using BusinessRules;
using Loan;
using Share;

namespace Deposit
{
    public class VoucherDepositConfig
    {
        private decimal _minimumDpBal;

        /// <summary>
        /// The setter stores any decimal unchecked, including zero or negatives; the value stays 0
        /// until first set.
        /// </summary>
        public decimal minimumDpBal
        {
            get
            {
                return _minimumDpBal;
            }
            set
            {
                _minimumDpBal = value;
            }
        }
    }
}
