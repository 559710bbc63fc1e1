// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Connection wrapper around NpgsqlConnection whose commands rewrite T-SQL on execution.
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInConnection : DbConnection
    {
        private readonly NpgsqlConnection inner;

        public StandInConnection() : this(new NpgsqlConnection())
        {
        }

        public StandInConnection(NpgsqlConnection inner)
        {
            this.inner = inner;
        }

        public NpgsqlConnection Inner
        {
            get { return inner; }
        }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            // The string goes to Npgsql unchanged, so it is read with Npgsql's keywords rather
            // than SqlClient's.
            set { inner.ConnectionString = value; }
        }

        public override int ConnectionTimeout
        {
            get { return inner.ConnectionTimeout; }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return inner.DataSource; }
        }

        public override string ServerVersion
        {
            // Reports the PostgreSQL server's version, where SqlConnection reports SQL Server's.
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            StandInCommand command = new StandInCommand();
            command.Connection = this;
            return command;
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlServerStandInFactory.Instance; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
