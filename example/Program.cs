/*
 * Runs one fixed-deposit opening end to end. It first fills the global Settings the later calls
 * rely on: provider, connection string, working date, financial-year start and regional language.
 * It then runs the statements in sample.sql, reads the EX-FD product, and builds a DepositMastDS
 * by hand. FDBaseBl fills the interest schedule, DepositMast.insert saves the whole set, and the
 * stored account, schedule and nominees are printed back. Settings must be filled before the first
 * DataBase call, and SetPrimaryId must run before any row is created.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using BusinessRules;
using Common;
using DataAccess;
using Deposit;
using Deposit.DS;
using Deposit.Model;
using SqlServerStandIn;

// Opens a one-year fixed deposit with a nominee through the Deposit layer and prints the account
// read back from the database.
DbProviderFactories.RegisterFactory("SqlServerStandIn", SqlServerStandInFactory.Instance);
Settings.dbProviderName = "SqlServerStandIn";
Settings.connectionString = "Host=localhost;Username=deposit;Password=deposit;Database=" +
    (Environment.GetEnvironmentVariable("DEPOSIT_DB") ?? "deposit");
DateTime today = DateTime.Today;
Settings.userInfo.today = Utility.CleanDate(today);
// The financial-year start comes from the working date. It is passed to insert below, and
// validateBackDateMasterEntry checks new entries against it.
Settings.locationInfo.yearStartDt = Utility.getFinancialStartDt(Settings.userInfo.today);
Settings.generalSetting.lang = "KN";

DataBase db = new DataBase();
using (IDbConnection conn = db.GetConnection())
using (IDbCommand cmd = conn.CreateCommand())
{
    cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql"));
    cmd.ExecuteNonQuery();
}

DepositMast depositMast = new DepositMast();
DepositAct product = depositMast.getDepositAct("EX-FD");
Console.WriteLine("Product EX-FD: " + product.dpAcActID + ", interest to principal " + product.intToPr);

// The opening form: account, customer, terms and the quarterly interest schedule.
DepositMastDS ds = new DepositMastDS();
// Hooks TableNewRow on each table whose first key column is a string, so every row newRow makes
// afterwards gets a fresh primary id; rows created before this call get no id from it.
BusinessHelper.SetPrimaryId(ds);
DataRow newRow(string table)
{
    DataRow row = ds.Tables[table].NewRow();
    Utility.setBlankRow(row, 0);
    ds.Tables[table].Rows.Add(row);
    return row;
}
DataRow ac = newRow("AcMast");
ac["AcParentId"] = "EX-FD"; ac["AcOpenDt"] = today; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PhId"] = "L1"; ac["PartyMastId"] = "EX-CUST";
newRow("AcmastK");
newRow("AcExtra")["OperateType"] = 1;
newRow("AcIntDet");
DataRow dp = newRow("Deposit");
dp["Dt"] = dp["IntFromDt"] = today; dp["IntShdlStartdt"] = today.AddMonths(3); dp["MatDt"] = today.AddYears(1); dp["Prdy"] = 1;
// MatAmt is one year's simple interest added to the principal: 25000 × 7.5% = 1875, giving 26875.
dp["DpAmt"] = 25000m; dp["IntRate"] = 7.5m; dp["MatAmt"] = 26875m; dp["IntwlPrd"] = 3; dp["IntwlPrdType"] = 1;
DataRow nominee = newRow("Nominee");
nominee["Name"] = "Ravi Rao"; nominee["PartymastId"] = "EX-NOM";
DpSheduleProperty shedule = new DpSheduleProperty();
// The schedule property repeats the Deposit row's amount, rate and dates so both describe the same
// deposit.
shedule.dpAmt = 25000m; shedule.intRate = 7.5m; shedule.intFromDt = today; shedule.intShdlStartdt = today.AddMonths(3); shedule.matDt = today.AddYears(1);
shedule.intwlPrd = 3; shedule.intwlPrdtype = 1;
new FDBaseBl().fillFDShedule(ds.Tables["DpIntShdl"], shedule, "1");

ErrorData errors = new ErrorData();
if (!depositMast.insert(ds, errors, "L1", "1", Settings.locationInfo.yearStartDt, 0))
{
    foreach (DataRow error in errors.Rows) Console.WriteLine("Refused: " + error["Message"]);
    return;
}
// After a successful insert, this AcmastId is the key used to read the account, its schedule and
// its nominees back.
string id = ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
DataRow saved = depositMast.getDepositMastFeature(id).Tables[0].Rows[0];
Console.WriteLine("Opened " + saved["AcParentName"] + " account " + saved["Account"] + " for " + saved["Name"] + ": " +
    saved["DpAmt"] + " at " + saved["IntRate"] + "% from " + Utility.CleanDate(saved["IntFromDt"].ToString()) +
    " to " + Utility.CleanDate(saved["MatDt"].ToString()));
foreach (DataRow row in depositMast.getDpIntSheduleList(id, null).Tables[0].Rows)
    Console.WriteLine("  interest due " + Utility.CleanDate(row["Dt"].ToString()) + ": " + row["Amount"]);
foreach (DataRow row in depositMast.getNomineeList("Nominee.AcmastId = '" + id + "'").Tables[0].Rows)
    Console.WriteLine("  nominee: " + row["Name"]);
