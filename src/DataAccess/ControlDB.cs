/*
 * Hands out sequential numbers as strings, one counter per upper-cased name. Each call increments
 * the counter, creates it if absent, then reads it back, all inside one committed transaction.
 */
using System;
using System.Data;

namespace DataAccess
{
    /// <summary>
    /// Numbering: a counter per name in table Control, taken in its own transaction so that a
    /// number is never handed out twice.
    /// </summary>
    public class ControlDB
    {
        public string NewPrimaryId(string tableName)
        {
            // Upper-casing makes 'acmast' and 'AcMast' share one counter.
            string name = tableName.ToUpperInvariant();
            DataBase db = new DataBase();
            using (IDbConnection connection = db.GetConnection())
            using (IDbTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            using (IDbCommand command = DataBase.createCommand(connection, transaction, CommandType.Text,
                "UPDATE Control SET LastNo = LastNo + 1 WHERE ControlId = @name"))
            {
                DataBase.addParameter(command, "@name", DbType.String, name);
                // No row updated means the name is new, so its counter starts at 1: the first call
                // returns "1" and the next returns "2".
                if (command.ExecuteNonQuery() == 0)
                {
                    command.CommandText = "INSERT INTO Control (ControlId, LastNo) VALUES (@name, 1)";
                    command.ExecuteNonQuery();
                }
                // This read runs on the same transaction, so it sees the value this call just
                // wrote.
                command.CommandText = "SELECT LastNo FROM Control WHERE ControlId = @name";
                long number = Convert.ToInt64(command.ExecuteScalar());
                transaction.Commit();
                return number.ToString();
            }
        }
    }
}
