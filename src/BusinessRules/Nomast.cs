using System;
using Common;
using Common.Model;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Numbering series of accounts and documents.</summary>
    public class Nomast
    {
        /// <summary>How the series numbers (NoEntryType); a missing series is typed by the user.</summary>
        public Number getNoConfig(string nomastID, DateTime date)
        {
            object type = DbQuery.scalar("SELECT NoEntryType FROM Nomast " + Settings.dbNoLockString + " WHERE NomastId = @id AND R = 0",
                "@id", nomastID ?? string.Empty);
            Number number = new Number();
            number.noEntryType = type == null || type == DBNull.Value ? 1 : Convert.ToInt32(type);
            return number;
        }
    }
}
