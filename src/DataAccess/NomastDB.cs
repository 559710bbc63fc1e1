using System;
using System.Data;
using Common;

namespace DataAccess
{
    /// <summary>Gives account rows their number (Pfix, VcNo, Sfix, Account) from their numbering series.</summary>
    public class NomastDB
    {
        /// <summary>
        /// Numbers the account row within the caller's transaction: a series with NoEntryType 0 gives
        /// its next number (an unset one too), else the typed VcNo stays and the series moves past it.
        /// A blank prefix or suffix takes the series'. Account = Pfix + VcNo + Sfix.
        /// </summary>
        public void createNewAccountNumber(DataRow acmastRow, IDbTransaction tran, DataBase dataBase)
        {
            // The series row stays locked by this update until the caller's transaction ends.
            DbQuery.nonQuery(tran, "UPDATE Nomast SET LastNo = LastNo WHERE NomastId = @id", "@id", acmastRow["NomastId"].ToString());
            DataSet series = DbQuery.dataSet(null, tran, "SELECT Pfix, Sfix, LastNo, NoEntryType FROM Nomast WHERE NomastId = @id",
                "@id", acmastRow["NomastId"].ToString());
            long vcNo = acmastRow["VcNo"] == DBNull.Value ? 0 : Convert.ToInt64(acmastRow["VcNo"]);
            if (series.Tables[0].Rows.Count != 0)
            {
                DataRow row = series.Tables[0].Rows[0];
                long lastNo = Convert.ToInt64(row["LastNo"]);
                if (Convert.ToInt32(row["NoEntryType"]) == 0 || vcNo == 0) vcNo = lastNo + 1;
                DbQuery.nonQuery(tran, "UPDATE Nomast SET LastNo = @no WHERE NomastId = @id", "@no", Math.Max(lastNo, vcNo),
                    "@id", acmastRow["NomastId"].ToString());
                if (acmastRow["Pfix"].ToString().Trim() == string.Empty) acmastRow["Pfix"] = row["Pfix"];
                if (acmastRow["Sfix"].ToString().Trim() == string.Empty) acmastRow["Sfix"] = row["Sfix"];
            }
            acmastRow["VcNo"] = vcNo;
            acmastRow["Account"] = acmastRow["Pfix"].ToString().Trim() + vcNo + acmastRow["Sfix"].ToString().Trim();
        }

        /// <summary>False when another live account of the same product head already has the account number.</summary>
        public bool validateDuplicateAccountNumber(DataRow acmastRow, EntryEnum entry, IDbTransaction tran, DataBase dataBase)
        {
            if (entry == EntryEnum.Delete) return true;
            object count = DbQuery.scalar(null, tran, "SELECT COUNT(*) FROM AcMast WHERE AcParentId = @head AND Account = @account " +
                "AND AcmastId <> @id AND R <> 5", "@head", acmastRow["AcParentId"].ToString(), "@account", acmastRow["Account"].ToString(),
                "@id", acmastRow["AcmastId"].ToString());
            return Convert.ToInt32(count) == 0;
        }
    }
}
