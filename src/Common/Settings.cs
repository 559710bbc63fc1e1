namespace Common
{
    /// <summary>
    /// Session settings, set by the host at start as the program's login would.
    /// </summary>
    public static class Settings
    {
        public static LocationInfo locationInfo { get; set; } = new LocationInfo();
        public static UserInfo userInfo { get; set; } = new UserInfo();
        public static CompanyInfo companyInfo { get; set; } = new CompanyInfo();
        public static GeneralSetting generalSetting { get; set; } = new GeneralSetting();
        /// <summary>Table hint written after each table name in SQL.</summary>
        public static string dbNoLockString { get; set; } = " WITH (NOLOCK) ";
        /// <summary>Schema prefix of the database functions.</summary>
        public static string dbFuncPfix { get; set; } = "dbo.";
        /// <summary>ADO.NET provider invariant name registered with DbProviderFactories.</summary>
        public static string dbProviderName { get; set; } = "System.Data.SqlClient";
        public static string connectionString { get; set; }
    }
}
