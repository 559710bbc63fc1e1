using System;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using Common;
using DataAccess;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Deposit.Tests
{
    /// <summary>
    /// Points the library at the test database (stubs/postgres-up.sh makes it; DEPOSIT_DB names it)
    /// through the SQL Server stand-in, with the settings the program's login would set.
    /// </summary>
    public static class TestDb
    {
        [ModuleInitializer]
        internal static void setup()
        {
            DbProviderFactories.RegisterFactory("SqlServerStandIn", SqlServerStandInFactory.Instance);
            Settings.dbProviderName = "SqlServerStandIn";
            Settings.connectionString = "Host=localhost;Username=deposit;Password=deposit;Database=" +
                (Environment.GetEnvironmentVariable("DEPOSIT_DB") ?? "deposit");
            Settings.userInfo.today = "2026-12-13";
            Settings.locationInfo.yearStartDt = "2026-04-01";
            Settings.locationInfo.bookBeginDT = "2020-04-01";
            Settings.generalSetting.lang = "KN";
            Settings.companyInfo.aiscustomerID = "1";
        }

        /// <summary>Runs SQL given as text, for master rows a test needs.</summary>
        public static void exec(string sql)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            using (IDbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        public static object scalar(string sql)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                return db.ExecuteScalar(conn, CommandType.Text, sql);
            }
        }

        /// <summary>A fresh id, so that tests never meet each other's rows.</summary>
        public static string newId(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }
    }
}
