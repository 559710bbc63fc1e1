// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Command wrapper: rewrites T-SQL CommandText (TSqlRewriter) and stored procedure calls on execution.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInCommand : DbCommand
    {
        // Holds the parameters the caller adds; each execution runs on a fresh NpgsqlCommand with converted copies.
        private readonly NpgsqlCommand holder = new NpgsqlCommand();
        private NpgsqlCommand running;
        private StandInConnection connection;
        private StandInTransaction transaction;

        public StandInCommand()
        {
            CommandType = CommandType.Text;
            CommandTimeout = 30;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                NpgsqlConnection npgsql = value as NpgsqlConnection;
                connection = npgsql != null ? new StandInConnection(npgsql) : (StandInConnection)value;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                NpgsqlTransaction npgsql = value as NpgsqlTransaction;
                transaction = npgsql != null
                    ? new StandInTransaction(new StandInConnection(npgsql.Connection), npgsql)
                    : (StandInTransaction)value;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return holder.Parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new NpgsqlParameter();
        }

        public override void Cancel()
        {
            if (running != null)
            {
                running.Cancel();
            }
        }

        /// <summary>
        /// Prepare does nothing in this stub; SqlCommand.Prepare creates a prepared version of the
        /// command on the server.
        /// </summary>
        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            NpgsqlCommand command = Build();
            command.CommandText = string.Join(";\n", Statements());
            return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            NpgsqlCommand command = Build();
            command.CommandText = RunLeading(command, Statements());
            object value = command.ExecuteScalar();
            return value is DateOnly ? ((DateOnly)value).ToDateTime(TimeOnly.MinValue) : value;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            NpgsqlCommand command = Build();
            command.CommandText = RunLeading(command, Statements());
            return new StandInDataReader(command.ExecuteReader(behavior), CommandType == CommandType.Text ? CommandText : null);
        }

        // Runs all statements but the last (e.g. the temp table of SELECT ... INTO #t) and returns the last one.
        private static string RunLeading(NpgsqlCommand command, List<string> statements)
        {
            // Leading statements run as non-queries, so their selected rows are dropped and
            // readers see only the last result, whereas a SqlCommand batch returns one result set
            // per SELECT.
            for (int i = 0; i < statements.Count - 1; i++)
            {
                command.CommandText = statements[i];
                command.ExecuteNonQuery();
            }
            return statements.Count == 0 ? "" : statements[statements.Count - 1];
        }

        private List<string> Statements()
        {
            if (CommandType == CommandType.StoredProcedure)
            {
                // Output and return-value parameters are skipped and never set, whereas SqlCommand
                // fills them after execution.
                return new List<string> { ProcedureCall() };
            }
            return TSqlRewriter.SplitStatements(TSqlRewriter.Rewrite(CommandText ?? ""));
        }

        private string ProcedureCall()
        {
            string name = CommandText.Trim().Replace("[", "").Replace("]", "").ToLowerInvariant();
            List<string> args = new List<string>();
            foreach (NpgsqlParameter p in holder.Parameters)
            {
                if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                {
                    string bare = BareName(p.ParameterName);
                    args.Add(bare.ToLowerInvariant() + " => @" + bare);
                }
            }
            return "SELECT * FROM " + name + "(" + string.Join(", ", args) + ")";
        }

        private NpgsqlCommand Build()
        {
            if (connection == null)
            {
                throw new InvalidOperationException("The command has no connection.");
            }
            NpgsqlCommand command = new NpgsqlCommand();
            command.Connection = connection.Inner;
            // Nothing checks that the transaction matches this connection or is set when one is
            // pending; SqlCommand throws InvalidOperationException then.
            command.Transaction = transaction != null ? transaction.Inner : null;
            command.CommandTimeout = CommandTimeout;
            foreach (NpgsqlParameter p in holder.Parameters)
            {
                NpgsqlParameter copy = p.Clone();
                copy.Value = ConvertValue(p);
                if (copy.DbType == DbType.DateTime && !(copy.Value is DateTime && ((DateTime)copy.Value).Kind == DateTimeKind.Utc))
                {
                    copy.DbType = DbType.DateTime2; // Npgsql maps DbType.DateTime to timestamptz, SQL Server's datetime has no zone
                }
                else if (CommandType == CommandType.Text && copy.Value is string)
                {
                    copy.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown; // typed by its place in the SQL, as SQL Server converts text
                }
                command.Parameters.Add(copy);
            }
            running = command;
            return command;
        }

        // SqlClient converts date strings itself and treats null as NULL; Npgsql does neither.
        private static object ConvertValue(NpgsqlParameter p)
        {
            object value = p.Value;
            if (value == null)
            {
                return DBNull.Value;
            }
            string text = value as string;
            if (text == null)
            {
                return value;
            }
            if (p.DbType == DbType.DateTime || p.DbType == DbType.Date || p.DbType == DbType.DateTime2)
            {
                return text.Trim().Length == 0 ? (object)DBNull.Value : ParseDate(text);
            }
            // A string parameter whose name starts with where is rewritten as T-SQL before it is
            // sent; SqlCommand passes every parameter value unchanged.
            if (BareName(p.ParameterName).StartsWith("where", StringComparison.OrdinalIgnoreCase))
            {
                return TSqlRewriter.Rewrite(text);
            }
            return value;
        }

        private static DateTime ParseDate(string text)
        {
            DateTime result;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return DateTime.Parse(text, CultureInfo.CurrentCulture);
        }

        private static string BareName(string name)
        {
            return (name ?? "").TrimStart('@', ':');
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                holder.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
