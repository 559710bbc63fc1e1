using System;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Menu items (screens) of the program.</summary>
    public class MenuMast
    {
        /// <summary>The menu item of a form for an entity ("" when none), stamped as Mid on the rows it saves.</summary>
        public string getMenuItemIdByFormIDEntityID(string formID, string entityID)
        {
            return Convert.ToString(DbQuery.scalar("SELECT MenuMastId FROM MenuMast " + Settings.dbNoLockString + " WHERE FormId = @form AND EntityId = @entity",
                "@form", formID, "@entity", entityID));
        }
    }
}
