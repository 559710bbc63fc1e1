using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>Customers (PartyMast).</summary>
    public class Party
    {
        private static string field(string column, string partyMastID)
        {
            return Convert.ToString(DbQuery.scalar("SELECT " + column + " FROM PartyMast " + Settings.dbNoLockString + " WHERE PartyMastId = @id",
                "@id", partyMastID)).Trim();
        }

        /// <summary>The customer who introduced this one ("" when none).</summary>
        public string getPartyIntroducerID(string partyMastID)
        {
            return field("IntroPartyId", partyMastID);
        }

        /// <summary>The customer's sex: M or F.</summary>
        public string getPartySex(string partyMastID)
        {
            return field("Sex", partyMastID);
        }

        /// <summary>
        /// Copies the fields an account shares with its customer (name, father's/husband's name and
        /// relation) into the DataSet's AcMast row, and the regional name into its AcmastK row.
        /// </summary>
        public void updatePartySharedFieldList(DataSet dataSet, string partyMastID)
        {
            DataSet party = DbQuery.dataSet("SELECT p.Name, p.Pname, p.Prelation, k.NameK FROM PartyMast p " + Settings.dbNoLockString +
                " LEFT JOIN PartymastK k " + Settings.dbNoLockString + " ON k.PartyMastId = p.PartyMastId AND k.Lang = @lang AND k.R = 0" +
                " WHERE p.PartyMastId = @id", "@id", partyMastID, "@lang", (Settings.generalSetting.lang ?? string.Empty).Trim());
            if (party.Tables[0].Rows.Count == 0) return;
            DataRow source = party.Tables[0].Rows[0];
            DataRow acmastRow = dataSet.Tables["AcMast"].Rows[0];
            foreach (string column in new string[] { "Name", "Pname", "Prelation" })
            {
                if (acmastRow.Table.Columns.Contains(column)) acmastRow[column] = source[column];
            }
            DataTable acmastK = dataSet.Tables["AcmastK"];
            if (acmastK != null && acmastK.Rows.Count != 0 && source["NameK"] != DBNull.Value) acmastK.Rows[0]["NameK"] = source["NameK"];
        }
    }
}
