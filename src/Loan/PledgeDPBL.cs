using System.Data;
using Common;
using DataAccess;

namespace Loan
{
    /// <summary>Deposits held in lien (pledged) for loan or locker accounts.</summary>
    public class PledgeDPBL
    {
        /// <summary>
        /// Unreleased pledges to loan accounts (LoanViewAll) meeting the condition (SQL on PledgeDpAll) with the
        /// balance (BAL) of the loan as on the date.
        /// </summary>
        public DataSet getDpLeanedLoanBalStatus(string condition, string balDate, string yrStartDt)
        {
            return DbQuery.dataSet("SELECT PledgeDpAll.*, ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(PledgeDpAll.AcmastId, PledgeDpAll.LnAcParentId, " +
                "@dt, @yr, '#ALL', '#ALL'), 0) AS BAL FROM PledgeDpAll " + Settings.dbNoLockString + " INNER JOIN LoanViewAll " + Settings.dbNoLockString +
                " ON LoanViewAll.AcmastId = PledgeDpAll.AcmastId WHERE PledgeDpAll.ReleaseDt IS NULL AND " + condition,
                "@dt", DbQuery.date(balDate), "@yr", yrStartDt ?? string.Empty);
        }
    }
}
