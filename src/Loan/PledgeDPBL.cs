using System.Data;
using Common;
using DataAccess;

namespace Loan
{
    /// <summary>Deposits held in lien (pledged) for loan or locker accounts.</summary>
    public class PledgeDPBL
    {
        /// <summary>
        /// Unreleased pledges meeting the condition (SQL on PledgeDpAll) with the balance (BAL) of the
        /// account they secure as on the date.
        /// </summary>
        public DataSet getDpLeanedLoanBalStatus(string condition, string balDate, string yrStartDt)
        {
            return DbQuery.dataSet("SELECT PledgeDpAll.*, ISNULL(" + Settings.dbFuncPfix + "SubAcClBal(PledgeDpAll.AcmastId, PledgeDpAll.LnAcParentId, " +
                "@dt, @yr, '#ALL', '#ALL'), 0) AS BAL FROM PledgeDpAll " + Settings.dbNoLockString + " WHERE PledgeDpAll.ReleaseDt IS NULL AND " + condition,
                "@dt", DbQuery.date(balDate), "@yr", yrStartDt ?? string.Empty);
        }
    }
}
