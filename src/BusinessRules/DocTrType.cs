using System;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Document (transaction) types.</summary>
    public class DocTrType
    {
        /// <summary>The numbering series (NomastId) the document type numbers its documents with.</summary>
        public string getNoID(string docTrTypeID)
        {
            object id = DbQuery.scalar("SELECT NomastId FROM DocTrType " + Settings.dbNoLockString + " WHERE DocTrTypeId = @id AND R = 0",
                "@id", docTrTypeID);
            return id == null || id == DBNull.Value ? null : id.ToString();
        }
    }
}
