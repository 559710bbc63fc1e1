/*
 * Runs text SQL with name/value parameter pairs. It uses a given transaction's connection first,
 * then a given connection, and otherwise opens a connection just for the one call and disposes it.
 * Parameter types are left for the provider to infer. Helpers turn blank date text into NULL and
 * null results into zero.
 */
using System;
using System.Data;
using System.Data.Common;

namespace DataAccess
{
    /// <summary>
    /// Parameterised SQL for the shared business classes: runs on the caller's transaction or
    /// connection when given, else on a connection of its own. Arguments are name, value pairs.
    /// </summary>
    internal static class DbQuery
    {
        public static DataSet dataSet(IDbConnection conn, IDbTransaction tran, string sql, params object[] args)
        {
            // Goes through DataBase.ExecuteDataset, which reattaches the command to the connection
            // and reads every result set into tables named Table, Table1 and so on.
            return run(conn, tran, sql, args, (db, c, cmd) => db.ExecuteDataset(c, cmd));
        }

        public static DataSet dataSet(string sql, params object[] args)
        {
            return dataSet(null, null, sql, args);
        }

        public static object scalar(IDbConnection conn, IDbTransaction tran, string sql, params object[] args)
        {
            return run(conn, tran, sql, args, (db, c, cmd) => cmd.ExecuteScalar());
        }

        public static object scalar(string sql, params object[] args)
        {
            return scalar(null, null, sql, args);
        }

        public static void nonQuery(IDbTransaction tran, string sql, params object[] args)
        {
            // A transaction is required here, because its connection is read directly.
            run(tran.Connection, tran, sql, args, (db, c, cmd) => cmd.ExecuteNonQuery());
        }

        /// <summary>A date given as text, as a parameter value (blank = NULL).</summary>
        public static object date(string value)
        {
            // Null, empty or whitespace-only text binds as SQL NULL.
            if (value == null || value.Trim() == string.Empty) return DBNull.Value;
            // ParseExact throws unless CleanDate returns text in the yyyy-MM-dd form.
            return DateTime.ParseExact(Common.Utility.CleanDate(value), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static decimal toDecimal(object value)
        {
            // Null (what ExecuteScalar gives when there are no rows) and DBNull both become 0.
            return value == null || value == DBNull.Value ? 0 : Convert.ToDecimal(value);
        }

        private static T run<T>(IDbConnection conn, IDbTransaction tran, string sql, object[] args, Func<DataBase, IDbConnection, DbCommand, T> body)
        {
            DataBase db = new DataBase();
            // A transaction's connection takes precedence over any connection that was passed in.
            if (tran != null) conn = tran.Connection;
            // A connection is opened only when none is supplied, and the finally below disposes
            // only that one.
            IDbConnection own = conn == null ? db.GetConnection() : null;
            try
            {
                IDbConnection c = conn ?? own;
                using (DbCommand cmd = (DbCommand)DataBase.createCommand(c, tran, CommandType.Text, sql))
                {
                    // Arguments are read two at a time, and a trailing odd argument is ignored.
                    // For example, @a, 1, @b binds only @a = 1.
                    for (int i = 0; i + 1 < args.Length; i += 2)
                        DataBase.addParameter(cmd, (string)args[i], null, args[i + 1]);
                    // The body runs while both command and connection are live. A DataSet result
                    // already holds copied rows when they are disposed.
                    return body(db, c, cmd);
                }
            }
            finally
            {
                if (own != null) own.Dispose();
            }
        }
    }
}
