// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Transaction wrapper: Commit/Rollback go to the NpgsqlTransaction; Dispose without Commit rolls back.
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>
    /// Save and named Rollback are left to DbTransaction, which throws NotSupportedException, while
    /// SqlTransaction supports savepoints.
    /// </summary>
    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection connection;
        private readonly NpgsqlTransaction inner;

        public StandInTransaction(StandInConnection connection, NpgsqlTransaction inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public NpgsqlTransaction Inner
        {
            get { return inner; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return inner.IsolationLevel; }
        }

        public override void Commit()
        {
            inner.Commit();
        }

        public override void Rollback()
        {
            inner.Rollback();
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
