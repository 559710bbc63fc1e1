/*
 * Tells whether a customer has any live (R = 0) finger-impression row by counting FingerMast rows
 * for that PartyMastId.
 */
using System;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Finger impressions recorded for customers.</summary>
    public class FingerMast
    {
        public bool isFingerExists(string partyMastID)
        {
            return Convert.ToInt32(DbQuery.scalar("SELECT COUNT(*) FROM FingerMast " + Settings.dbNoLockString +
                " WHERE PartyMastId = @id AND R = 0", "@id", partyMastID)) > 0;
        }
    }
}
