/*
 * Tests opening, reading, editing and deleting fixed deposit accounts through DepositMast.
 * seedHead writes an FD head numbered from FD/101 and two parties who name each other as
 * introducer. newFD fills every table of a DepositMastDS and builds the interest schedule with
 * FDBaseBl.fillFDShedule from the same figures as the Deposit row. `insert` and `read` wrap the
 * calls with their fixed arguments. Product settings come from ConfigDet rows keyed by the head
 * id, and each test adds only the rows it needs.
 */
using System;
using System.Data;
using System.Linq;
using BusinessRules;
using Common;
using Deposit.DS;
using Deposit.Model;
using Xunit;

namespace Deposit.Tests
{
    public class DepositMastTests
    {
        /// <summary>An FD product head numbered FD/101.. with a customer and a nominee customer; returns the head id.</summary>
        private static string seedHead(out string party, out string nomineeParty)
        {
            string head = TestDb.newId("FDH");
            party = TestDb.newId("PTY");
            nomineeParty = TestDb.newId("PTY");
            // Each party names the other as IntroPartyId.
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, BalSheet, HasSubAc) VALUES ('" + head +
                "', 'Fixed deposits', '#FD', '#ACMASDEPOSITLIABILITIES', 1, 1);" +
                "INSERT INTO Nomast (NomastId, AcParentId, Pfix, LastNo) VALUES ('" + head + "', '" + head + "', 'FD/', 100);" +
                "INSERT INTO PartyMast (PartyMastId, Name, Sex, IntroPartyId) VALUES ('" + party + "', 'Asha Rao', 'F', '" + nomineeParty + "'), ('" +
                nomineeParty + "', 'Ravi Rao', 'M', '" + party + "');");
            return head;
        }

        private static DataRow blank(DataSet ds, string table)
        {
            DataRow row = ds.Tables[table].NewRow();
            Utility.setBlankRow(row, 0);
            ds.Tables[table].Rows.Add(row);
            return row;
        }

        /// <summary>A one-year FD of 10000 at 7% from 2026-12-01, quarterly interest, with its schedule and a nominee.</summary>
        private static DepositMastDS newFD(string head, string party, string nomineeParty)
        {
            // The maturity amount is 10000 + 7% of 10000 = 10700. The schedule property repeats
            // the Deposit row's amount, rate, dates and interval, and the validity check at insert
            // compares the two.
            DepositMastDS ds = new DepositMastDS();
            BusinessHelper.SetPrimaryId(ds);
            DataRow ac = blank(ds, "AcMast");
            ac["AcParentId"] = head; ac["AcOpenDt"] = "2026-12-01"; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PhId"] = "L1";
            ac["PartyMastId"] = party;
            blank(ds, "AcmastK");
            blank(ds, "AcExtra")["OperateType"] = 1;
            blank(ds, "AcIntDet");
            DataRow dp = blank(ds, "Deposit");
            dp["Dt"] = "2026-12-01"; dp["IntFromDt"] = "2026-12-01"; dp["IntShdlStartdt"] = "2026-12-01"; dp["MatDt"] = "2027-12-01";
            dp["Prdy"] = 1; dp["DpAmt"] = 10000m; dp["IntRate"] = 7m; dp["MatAmt"] = 10700m; dp["IntwlPrd"] = 3; dp["IntwlPrdType"] = 1;
            DataRow nominee = blank(ds, "Nominee");
            nominee["Name"] = "Ravi Rao"; nominee["PartymastId"] = nomineeParty;
            DpSheduleProperty shedule = new DpSheduleProperty();
            shedule.dpAmt = 10000m; shedule.intRate = 7m; shedule.intFromDt = shedule.intShdlStartdt = new DateTime(2026, 12, 1);
            shedule.matDt = new DateTime(2027, 12, 1); shedule.intwlPrd = 3; shedule.intwlPrdtype = 1;
            new FDBaseBl().fillFDShedule(ds.Tables["DpIntShdl"], shedule, "1");
            return ds;
        }

        private static bool insert(DepositMastDS ds, ErrorData errors)
        {
            return new DepositMast().insert(ds, errors, "L1", "1", "2026-04-01", 0);
        }

        private static DepositMastDS read(string acmastId)
        {
            // Both fills are needed: the tests read IntTran, AcIntDet, Nominee and AcMast from the
            // result.
            DepositMastDS ds = new DepositMastDS();
            new DepositMast().fillByID(ds, acmastId);
            new DepositMast().fillExtraTablesByID(ds, acmastId);
            return ds;
        }

        [Fact]
        public void opensAnFDWithANomineeAndReadsItBack()
        {
            string party, nomineeParty;
            string head = seedHead(out party, out nomineeParty);
            DepositMastDS ds = newFD(head, party, nomineeParty);
            ErrorData errors = new ErrorData();
            Assert.True(insert(ds, errors), string.Join("; ", errors.Rows.Cast<DataRow>().Select(r => r["Message"])));
            string id = ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();

            DataRow feature = new DepositMast().getDepositMastFeature(id).Tables[0].Rows[0];
            Assert.Equal("FD/101", feature["Account"]);
            Assert.Equal("Asha Rao", feature["Name"]);
            Assert.Equal(10000m, (decimal)feature["DpAmt"]);
            // The scheduled interest sums to one year at 7% on 10000, which is 700.
            Assert.Equal(700m, new DepositMast().getDpIntSheduleList(id, null).Tables[0].AsEnumerable().Sum(r => (decimal)r["Amount"]));
            Assert.Equal("Ravi Rao", new DepositMast().getNomineeList("Nominee.AcmastId = '" + id + "'").Tables[0].Rows[0]["Name"]);
            DepositMastDS back = read(id);
            // Opening writes two IntTran rows, one for '#INT-NORMAL' and one for '#INT-PENAL'.
            Assert.Equal(2, back.Tables["IntTran"].Select("ElementID IN ('#INT-NORMAL', '#INT-PENAL')").Length);
            Assert.Equal(10000m, new DepositMast().getDpAmt(id));
            Assert.Equal(new DateTime(2027, 12, 1), DateTime.Parse(new DepositMast().getMaturityDate(id)));
        }

        [Fact]
        public void productDefaultsComeFromTheHeadSettings()
        {
            string party, nomineeParty;
            string head = seedHead(out party, out nomineeParty);
            // Three settings for the head: '#CM173' = 5000, '#CM371' = 7.25 and '#CM193' = 1. They
            // come back as dpAmt, defoRateOfInterest and isIntTr, and instAmt stays 0 with no
            // setting. The lowercased id still finds the head.
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + head + "1', '#CM173', '" + head + "', 5000), ('" +
                head + "2', '#CM371', '" + head + "', 7.25), ('" + head + "3', '#CM193', '" + head + "', 1)");
            DepositAct act = new DepositMast().getDepositAct(head.ToLower());
            Assert.Equal("#FD", act.dpAcActID);
            Assert.Equal(5000, act.dpAmt);
            Assert.Equal(7.25m, act.defoRateOfInterest);
            Assert.Equal(1, act.isIntTr);
            Assert.Equal(0, act.instAmt);
        }

        [Fact]
        public void refusesAnFDThatBreaksTheOpeningRules()
        {
            string party, nomineeParty;
            string head = seedHead(out party, out nomineeParty);
            // Sets '#CM164' at 20000 for the head, above the 10000 deposit.
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + head + "', '#CM164', '" + head + "', 20000)");
            DepositMastDS ds = newFD(head, party, nomineeParty);
            // Each following change provokes one expected message: a later opening date, a joint
            // account with OperateType 0, the account's own party as nominee, and the last
            // scheduled amount raised by 50 so the schedule no longer matches.
            ds.Tables["AcMast"].Rows[0]["AcOpenDt"] = "2026-12-20";
            ds.Tables["Deposit"].Rows[0]["IsJointAc"] = 1;
            ds.Tables["AcExtra"].Rows[0]["OperateType"] = 0;
            ds.Tables["Nominee"].Rows[0]["PartymastId"] = party;
            DataRow last = ds.Tables["DpIntShdl"].Select(null, "Dt DESC")[0];
            last["Amount"] = (decimal)last["Amount"] + 50;
            ErrorData errors = new ErrorData();
            Assert.False(insert(ds, errors));
            string[] messages = errors.Rows.Cast<DataRow>().Select(r => r["Message"].ToString()).ToArray();
            Assert.Contains("Initial Amount Should be greater or equal to Minimum Balance of Rs: 20000", messages);
            Assert.Contains("Future Date Application date is not allowed", messages);
            Assert.Contains("Invalid Mode of Operation,Select Proper Mode of Operation", messages);
            Assert.Contains("Master Customer ID.No. And Nominee Customer ID.No. are same is not allowed Or Nominee Mandatory is enabled", messages);
            Assert.Contains("FD.Interest Shedule is not Valid,Refill the Shedule", messages);
            // With five errors, nothing is saved under the head.
            Assert.Equal(0L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM AcMast WHERE AcParentId = '" + head + "'")));
        }

        [Fact]
        public void nomineeIsMandatoryOnlyWhenTheProductSaysSo()
        {
            string party, nomineeParty;
            string head = seedHead(out party, out nomineeParty);
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + head + "', '" + Share.ShareHelper.NOMINEE_MANDATORY + "', '" + head + "', 1)");
            DepositMastDS ds = newFD(head, party, nomineeParty);
            // With nominees mandatory for the head, a nominee row with an empty name gives exactly
            // one error.
            ds.Tables["Nominee"].Rows[0]["Name"] = "";
            ErrorData errors = new ErrorData();
            Assert.False(insert(ds, errors));
            Assert.Single(errors.Rows);
            // The same dataset is saved again after a second, named nominee is added; the empty
            // first row is still there.
            blank(ds, "Nominee")["Name"] = "Ravi Rao";
            errors.Clear();
            Assert.True(insert(ds, errors));
        }

        [Fact]
        public void editsAndDeletesAnAccount()
        {
            string party, nomineeParty;
            string head = seedHead(out party, out nomineeParty);
            DepositMastDS ds = newFD(head, party, nomineeParty);
            Assert.True(insert(ds, new ErrorData()));
            string id = ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();

            DepositMastDS edit = read(id);
            edit.Tables["Deposit"].Rows[0]["DiscrReason"] = "Staff request";
            edit.Tables["Nominee"].Rows[0]["Name"] = "Ravi K Rao";
            Assert.True(new DepositMast().update(edit, new ErrorData(), "L1", "1", "2026-04-01", 0));
            DepositMastDS after = read(id);
            // DiscrReason written to Deposit reads back as Remark on AcIntDet. The account number
            // is unchanged, and the update leaves two IntTran rows.
            Assert.Equal("Staff request", after.Tables["AcIntDet"].Rows[0]["Remark"]);
            Assert.Equal("Ravi K Rao", after.Tables["Nominee"].Rows[0]["Name"]);
            Assert.Equal("FD/101", after.Tables["AcMast"].Rows[0]["Account"]);
            Assert.Equal(2, after.Tables["IntTran"].Rows.Count);

            Assert.True(new DepositMast().delete(after, new ErrorData(), "2026-04-01"));
            Assert.Empty(new DepositMast().getDepositMastFeature(id).Tables[0].Rows);
            // After the delete the feature query is empty, but the Deposit row stays with R at 5.
            Assert.Equal(5, Convert.ToInt32(TestDb.scalar("SELECT R FROM Deposit WHERE AcmastId = '" + id + "'")));
        }
    }
}
