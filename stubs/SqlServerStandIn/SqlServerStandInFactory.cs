// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Register with DbProviderFactories.RegisterFactory("SqlServerStandIn", SqlServerStandInFactory.Instance)
// and connect with an Npgsql connection string (Host=localhost;Username=deposit;Password=deposit;Database=deposit).
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        private SqlServerStandInFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new NpgsqlConnectionStringBuilder();
        }
    }
}
