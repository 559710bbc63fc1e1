using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Branches (LocSec) and the dates their books begin.</summary>
    public class Loc
    {
        private static string date(object value)
        {
            return value == null || value == DBNull.Value ? null : Utility.CleanDate((DateTime)value);
        }

        /// <summary>The date the branch's books begin (yyyy-MM-dd).</summary>
        public string getBookBeginingDate(string locID)
        {
            return date(DbQuery.scalar("SELECT BookBeginDT FROM LocSec " + Settings.dbNoLockString + " WHERE LocSecId = @id AND R = 0", "@id", locID));
        }

        /// <summary>The date the books of a product head begin in the branch: the later of the branch's and the head's opening (AcOp).</summary>
        public string getBookBeginingDate(string locID, string acMastID)
        {
            return date(DbQuery.scalar("SELECT GREATEST(l.BookBeginDT, (SELECT MAX(o.BookBeginDT) FROM AcOp o WHERE o.AcmastId = @ac AND o.R = 0)) " +
                "FROM LocSec l " + Settings.dbNoLockString + " WHERE l.LocSecId = @id AND l.R = 0", "@id", locID, "@ac", acMastID));
        }

        /// <summary>Live branches meeting the condition (SQL on LocSec columns).</summary>
        public DataSet getAllLocations(string condition)
        {
            return DbQuery.dataSet("SELECT * FROM LocSec " + Settings.dbNoLockString + " WHERE R = 0" +
                (string.IsNullOrEmpty(condition) ? "" : " AND " + condition) + " ORDER BY LocSecId");
        }

        /// <summary>The branches (ViewLocId, with their Name) the user may view.</summary>
        public DataSet getViewLocationsByUserID(string userID)
        {
            return DbQuery.dataSet("SELECT UserLoc.ViewLocId, LocSec.Name FROM UserLoc " + Settings.dbNoLockString + " LEFT JOIN LocSec " + Settings.dbNoLockString +
                " ON LocSec.LocSecId = UserLoc.ViewLocId WHERE UserLoc.UserId = @id AND UserLoc.R = 0 ORDER BY UserLoc.ViewLocId", "@id", userID);
        }
    }
}
