using Common;
using DataAccess;

namespace Loan.DAL
{
    /// <summary>Pay organisations and their salary-deduction demand lists.</summary>
    public class PayOrgMastDB
    {
        /// <summary>True when the salary demand list holds the party (an employee of the organisation).</summary>
        public bool isValidPaySalDMDIDforParty(string paySalDmdMastID, string partyMastID)
        {
            return System.Convert.ToInt32(DbQuery.scalar("SELECT COUNT(*) FROM PaySalDmdDet " + Settings.dbNoLockString +
                " WHERE PaySalDmdMastId = @mastId AND PartyMastId = @partyId AND R = 0", "@mastId", paySalDmdMastID, "@partyId", partyMastID)) > 0;
        }
    }
}
