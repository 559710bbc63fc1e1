using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Common;
using DataAccess;
using Deposit;
using Deposit.DS;
using SqlServerStandIn;

// Saves an FD interest slab with two period bands through the Deposit layer and prints the rate
// that applies to a deposit, read back from the database.
DbProviderFactories.RegisterFactory("SqlServerStandIn", SqlServerStandInFactory.Instance);
Settings.dbProviderName = "SqlServerStandIn";
Settings.connectionString = "Host=localhost;Username=deposit;Password=deposit;Database=" +
    (Environment.GetEnvironmentVariable("DEPOSIT_DB") ?? "deposit");
Settings.userInfo.today = DateTime.Today.ToString("yyyy-MM-dd");
Settings.generalSetting.lang = "KN";

DataBase db = new DataBase();
using (IDbConnection conn = db.GetConnection())
using (IDbCommand cmd = conn.CreateCommand())
{
    cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql"));
    cmd.ExecuteNonQuery();
}

IntSlabDS slabDS = new IntSlabDS();
slabDS.Tables["IntSlabTr"].Rows.Add("EX-SLAB", "2026-04-01", "FD rates from April 2026", "L1", "DP");
slabDS.Tables["IntSlabTrAc"].Rows.Add("EX-SLAB-AC", "EX-SLAB", "FD-HEAD");
DataRow band = slabDS.Tables["IntSlabTrDet"].Rows.Add("EX-SLAB-1", "EX-SLAB");
band["IntSlabName"] = "Up to 1 year"; band["FromPrd"] = 0; band["ToPrd"] = 365; band["IntRate"] = 6.5m; band["SrCitizenIntR"] = 0.5m;
band = slabDS.Tables["IntSlabTrDet"].Rows.Add("EX-SLAB-2", "EX-SLAB");
band["IntSlabName"] = "Above 1 year"; band["FromPrd"] = 366; band["ToPrd"] = 3650; band["IntRate"] = 7.25m; band["SrCitizenIntR"] = 0.75m;

IntSlab slab = new IntSlab();
ErrorData errors = new ErrorData();
Console.WriteLine("Slab saved: " + slab.insert(slabDS, errors));

DataSet rates = slab.getIntSlabItemWiseSlabList("FD-HEAD", "L1", "2026-06-01", "2028-06-01");
Console.WriteLine("Slab in force on 2026-06-01: " + slab.getTopIntSlabTrID("FD-HEAD", "L1", "2026-06-01"));
foreach (DataRow row in rates.Tables[0].Select("IntRate IS NOT NULL", "IntOrd"))
{
    Console.WriteLine("  2-year deposit, " + row["IntSlabItemID"] + ": " + row["IntRate"] + "%");
}
