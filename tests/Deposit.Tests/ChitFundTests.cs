/*
 * Tests chit fund series, auction schedules and member accounts against the test database.
 * seedSeries writes a 25-instalment series, a member head whose Nomast counter starts at 100, and
 * one party. schedule and auction save a CFInstlDS with one header and one detail row; newMember
 * and enrol save a CFAcmastDS; credit writes posted vouchers straight into the tables; status
 * reads one member's row from getCFStatusByCondi. The online-chit tests switch the shared
 * ConfigMast row '#CM859' to 1 and set it back to 0 in finally, so other tests see the normal
 * mode.
 */
using System;
using System.Data;
using System.Linq;
using BusinessRules;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class ChitFundTests
    {
        /// <summary>A chit series (short name CH/) with its member head numbered from 101 and a customer; returns the series id.</summary>
        private static string seedSeries(decimal instAmt, out string head, out string party)
        {
            // The fund amount is the instalment times 25, for example 1000 × 25 = 25000. The
            // Nomast LastNo of 100 makes the first member CH/101, as the enrol test expects.
            string series = TestDb.newId("CF");
            head = TestDb.newId("CFH");
            party = TestDb.newId("PTY");
            TestDb.exec("INSERT INTO CFMast (CFMastId, Name, ShortName, FundAmt, NoOfInstl, InstAmt) VALUES ('" + series + "', 'Chit', 'CH/', " +
                (instAmt * 25) + ", 25, " + instAmt + ");" +
                "INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, BalSheet, HasSubAc) VALUES ('" + head + "', 'Chit members', '#CF', '#ACMASDEPOSITLIABILITIES', 1, 1);" +
                "INSERT INTO Nomast (NomastId, AcParentId, LastNo) VALUES ('" + head + "', '" + head + "', 100);" +
                "INSERT INTO PartyMast (PartyMastId, Name) VALUES ('" + party + "', 'Asha Rao')");
            return series;
        }

        private static DataRow blank(DataSet ds, string table)
        {
            // Passes the new row to Utility.setBlankRow and then adds it to the table; callers set
            // only the columns a test needs.
            DataRow row = ds.Tables[table].NewRow();
            Utility.setBlankRow(row, 0);
            ds.Tables[table].Rows.Add(row);
            return row;
        }

        /// <summary>Auction dates no other test has used (the duplicate check spans every series).</summary>
        private static DateTime freeDate()
        {
            // Returns the day after the latest CFInstlM date in the whole table, or after a fixed
            // early date when the table is empty. Any date from it is new for every series.
            return ((DateTime)TestDb.scalar("SELECT COALESCE(MAX(Dt), DATE '2001-01-01') FROM CFInstlM")).AddDays(1);
        }

        private static CFInstlDS schedule(string series, DateTime dt, decimal amount)
        {
            // The date goes on the header and the amount on the single detail row. The detail
            // copies the header's CFInstlMId to stay linked to it.
            CFInstlDS ds = new CFInstlDS();
            BusinessHelper.SetPrimaryId(ds);
            DataRow header = blank(ds, "CFInstlM");
            header["CFMastId"] = series; header["Dt"] = dt;
            blank(ds, "CFInstl")["CFInstlMId"] = header["CFInstlMId"];
            ds.Tables["CFInstl"].Rows[0]["Amount"] = amount;
            return ds;
        }

        private static string auction(string series, DateTime dt, decimal amount)
        {
            // Asserts the save and returns the header id, which getCFInstlMID is later checked
            // against.
            CFInstlDS ds = schedule(series, dt, amount);
            Assert.True(new CFInstl().insert(ds, new ErrorData()));
            return ds.Tables["CFInstlM"].Rows[0]["CFInstlMId"].ToString();
        }

        private static CFAcmastDS newMember(string head, string series, string party)
        {
            // Builds one AcMast row under the head, at branch L1, section S1 and the given party,
            // plus AcmastK, AcExtra naming the series, and Deposit with its date.
            CFAcmastDS ds = new CFAcmastDS();
            BusinessHelper.SetPrimaryId(ds);
            DataRow ac = blank(ds, "AcMast");
            ac["AcParentId"] = head; ac["AcOpenDt"] = "2026-12-01"; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PartyMastId"] = party;
            blank(ds, "AcmastK");
            blank(ds, "AcExtra")["CFMastId"] = series;
            blank(ds, "Deposit")["Dt"] = "2026-12-01";
            return ds;
        }

        private static string enrol(string head, string series, string party)
        {
            CFAcmastDS ds = newMember(head, series, party);
            ErrorData errors = new ErrorData();
            // The assertion message joins every error message, so a refused enrolment shows its
            // reasons.
            Assert.True(new CFAcmast().insert(ds, errors, "L1", "2026-04-01", 0, "2020-04-01"), string.Join("; ", errors.Rows.Cast<DataRow>().Select(r => r["Message"])));
            return ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
        }

        /// <summary>A posted credit to the member (and, for a bonus, its voucher detail line marked as bonus).</summary>
        private static void credit(string head, string member, DateTime dt, decimal amount, bool bonus)
        {
            // One new id serves as the key of the Billmast, Voucher and VoDepoDet rows. The
            // voucher credits the member under the head; a bonus adds a VoDepoDet row with
            // TrIntPrince 1.
            string bill = TestDb.newId("BL");
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt, VctypeId, LocId) VALUES ('" + bill + "', '" + Utility.CleanDate(dt) + "', '#1', 'L1');" +
                "INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Cr) VALUES ('" + bill + "', '" + bill + "', '" + head + "', '" +
                head + "', '" + member + "', " + amount + ");" + (bonus ? "INSERT INTO VoDepoDet (VoDepoDetId, BillMastId, AcmastId, AcSubId, Cr, TrIntPrince) " +
                "VALUES ('" + bill + "', '" + bill + "', '" + head + "', '" + member + "', " + amount + ", 1)" : ""));
        }

        private static DataRow status(string filter, DateTime dt, string acmastId)
        {
            DataSet ds = new CFAcmast().getCFStatusByCondi(filter, "#ALL", Utility.CleanDate(dt), null, "2026-04-01");
            // Picks the member's row by AcmastId; indexing [0] throws when the member is not in
            // the result.
            return ds.Tables[0].Select("AcmastId = '" + acmastId + "'")[0];
        }

        [Fact]
        public void savesASeriesAuctionScheduleAndReadsItBack()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            DateTime d1 = freeDate(), d2 = d1.AddDays(30);
            string first = auction(series, d1, 1000m);
            auction(series, d2, 900m);

            CFInstl instl = new CFInstl();
            DataSet dates = instl.getBiddingDateList(series, Utility.CleanDate(d2));
            // Listing up to d2 returns both auctions in schedule order (1000 then 900). Listing up
            // to d1 returns only the first.
            Assert.Equal(new[] { 1000m, 900m }, dates.Tables[0].Rows.Cast<DataRow>().Select(r => (decimal)r["Amount"]));
            Assert.Single(instl.getBiddingDateList(series, Utility.CleanDate(d1)).Tables[0].Rows);
            Assert.Equal(d2, DateTime.Parse(instl.getLastBiddingDate("CFInstl.CFMastId = '" + series + "'")));
            Assert.Equal(first, instl.getCFInstlMID(Utility.CleanDate(d1)));
            Assert.Equal(2, instl.getCFInstlMList("CFInstlM.CFMastId = '" + series + "'").Tables[0].Rows.Count);
            CFInstlDS back = new CFInstlDS();
            instl.fillByID(back, first);
            Assert.Equal(series, back.Tables["CFInstl"].Rows[0]["CFMastId"]);
            // After fillByID the CFInstl table carries the series and date from the header.
            Assert.Equal(d1, back.Tables["CFInstl"].Rows[0]["Dt"]);
        }

        [Fact]
        public void enrolsAMemberNumberedUnderTheSeriesShortName()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            string member = enrol(head, series, party);

            CFAcmast cf = new CFAcmast();
            DataRow row = cf.getCFMastProperties(member).Tables[0].Rows[0];
            // The account number is the series short name followed by the next number from the
            // head's counter, 100 + 1.
            Assert.Equal("CH/101", row["Account"]);
            Assert.Equal("Asha Rao", row["Name"]);
            Assert.Equal(1000m, (decimal)row["InstAmt"]);
            Assert.Equal(series, cf.getCFMastId(member));
            Assert.Single(cf.getCFAccountListByCondi("CFViewAll.CfMastId = '" + series + "'").Tables[0].Rows);
            // Exactly one LogMast row is written for the new member.
            Assert.Equal(1L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM LogMast WHERE TableName = 'Acmast' AND KeyId = '" + member + "'")));
        }

        [Fact]
        public void duesOfAMemberComeFromTheScheduleLessTheCreditsWithoutBonus()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            // Points the series' BNAcmastId at the member head.
            TestDb.exec("UPDATE CFMast SET BNAcmastId = '" + head + "' WHERE CFMastId = '" + series + "'");
            string member = enrol(head, series, party);
            DateTime d1 = freeDate();
            // Three auctions, at d1, d1 + 30 and d1 + 60, for 1000, 1100 and 1200.
            for (int i = 0; i < 3; i++) auction(series, d1.AddDays(30 * i), 1000m + 100m * i);
            credit(head, member, d1.AddDays(1), 1000m, false);
            credit(head, member, d1.AddDays(2), 200m, true);

            DataRow row = status("CFViewAll.AcmastId = '" + member + "'", d1.AddDays(60), member);
            // As of d1 + 60 the test expects two dues starting from d1 + 30. The demand of 2300
            // equals 1100 + 1200. TotCr holds only the plain 1000 credit, and the 200 bonus is
            // reported apart.
            Assert.Equal(2300m, row["TotDemand"]);
            Assert.Equal(2, row["TotNoOfDue"]);
            Assert.Equal(d1.AddDays(30), row["DueFromDt"]);
            Assert.Equal(1000m, row["TotCr"]);
            Assert.Equal(200m, row["TotBonus"]);
            Assert.Equal(1000m, row["CHITBAL"]);
            CFAcmast cf = new CFAcmast();
            // getTotFundCr and the payable amount both count the bonus: 1000 + 200 = 1200.
            Assert.Equal(1200m, cf.getTotFundCr(head, member, Utility.CleanDate(d1.AddDays(60))));

            DataRow payable = cf.getCFPayableList(head, series, Utility.CleanDate(d1.AddDays(60)), "#ALL").Tables[0].Rows[0];
            Assert.Equal(1200m, payable["PayableAmt"]);
            // Once the member takes the chit (its prize bill dated d1), the rest of the fund is receivable.
            TestDb.exec("UPDATE AcExtra SET ActiveType = 9, RefBillMastId = (SELECT MIN(BillmastId) FROM Voucher WHERE AcSubId = '" + member +
                "') WHERE AcmastId = '" + member + "'");
            DataSet receivable = cf.getCFReceivableList(head, series, Utility.CleanDate(d1.AddDays(60)), "#ALL");
            // The fund of 25000 less the 1200 already credited gives 23800.
            Assert.Equal(23800m, receivable.Tables[0].Rows[0]["RcvbleAmt"]);
        }

        [Fact]
        public void aDuplicateAuctionDateIsRefusedTillTheScheduleIsDeleted()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            DateTime dt = freeDate();
            CFInstlDS first = schedule(series, dt, 1000m);
            Assert.True(new CFInstl().insert(first, new ErrorData()));
            // A second schedule on the same date makes insert throw with this message rather than
            // return false.
            Exception ex = Assert.ThrowsAny<Exception>(() => new CFInstl().insert(schedule(series, dt, 900m), new ErrorData()));
            Assert.Equal("DUPLICATE DATE ENTRY", ex.Message);

            Assert.True(new CFInstl().delete(first, new ErrorData()));
            string id = first.Tables["CFInstlM"].Rows[0]["CFInstlMId"].ToString();
            // After the delete the detail rows are still in CFInstl, with R at 5. They no longer
            // show in getentityproperty or the bidding list, so the date can be saved again.
            Assert.Equal(5, Convert.ToInt32(TestDb.scalar("SELECT MIN(R) FROM CFInstl WHERE CFInstlMId = '" + id + "'")));
            Assert.Empty(new CFInstl().getentityproperty(id).Tables[0].Rows);
            Assert.Empty(new CFInstl().getBiddingDateList(series, Utility.CleanDate(dt)).Tables[0].Rows);
            Assert.True(new CFInstl().insert(schedule(series, dt, 1000m), new ErrorData()));
        }

        [Fact]
        public void enrolmentRefusesAFutureDateAndTheMemberAsNominee()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            CFAcmastDS ds = newMember(head, series, party);
            // Changes the opening date and adds a nominee who is the member's own party. The test
            // expects two errors and no AcMast row under the head.
            ds.Tables["AcMast"].Rows[0]["AcOpenDt"] = "2026-12-20";
            DataRow nominee = blank(ds, "Nominee");
            nominee["Name"] = "Asha Rao"; nominee["PartymastId"] = party;
            ErrorData errors = new ErrorData();
            Assert.False(new CFAcmast().insert(ds, errors, "L1", "2026-04-01", 0, "2020-04-01"));
            Assert.Equal(2, errors.Rows.Count);
            Assert.Equal(0L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM AcMast WHERE AcParentId = '" + head + "'")));
        }

        [Fact]
        public void editsAndDeletesAMember()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            string member = enrol(head, series, party);
            string surety = TestDb.newId("PTY");
            TestDb.exec("INSERT INTO PartyMast (PartyMastId, Name) VALUES ('" + surety + "', 'Ravi Rao')");

            CFAcmast cf = new CFAcmast();
            CFAcmastDS ds = new CFAcmastDS();
            cf.fillByID(ds, member);
            // SetPrimaryId runs on the filled dataset before the Surity row is added, as in the
            // insert helpers.
            BusinessHelper.SetPrimaryId(ds);
            ds.Tables["AcMast"].Rows[0]["EccNo"] = "R-7";
            blank(ds, "Surity")["PartyMastId"] = surety;
            Assert.True(cf.update(ds, new ErrorData(), "L1", "2026-04-01", 0, "2020-04-01"));
            DataRow row = cf.getCFAccountListByCondi("CFViewAll.AcmastId = '" + member + "'").Tables[0].Rows[0];
            // EccNo reads back as RefNo, the account number stays CH/101, and the Surity row is
            // linked to the member.
            Assert.Equal("R-7", row["RefNo"]);
            Assert.Equal("CH/101", row["Account"]);
            Assert.Equal(member, TestDb.scalar("SELECT AcmastId FROM Surity WHERE PartyMastId = '" + surety + "'"));

            Assert.True(cf.delete(ds, new ErrorData()));
            Assert.Empty(cf.getCFAccountListByCondi("CFViewAll.AcmastId = '" + member + "'").Tables[0].Rows);
            // After the delete the member is gone from the account list, but its Deposit row stays
            // with R at 5.
            Assert.Equal(5, Convert.ToInt32(TestDb.scalar("SELECT R FROM Deposit WHERE AcmastId = '" + member + "'")));
        }

        /// <summary>#CM859 = 1 (online chit): each member owes its own instalment on its own series' auction dates.</summary>
        [Fact]
        public void onlineChitDuesAreEachMembersOwnAfterACredit()
        {
            string headA, headB, party;
            string seriesA = seedSeries(1000m, out headA, out party);
            // The second seedSeries overwrites `party`, so both members use the party of series B.
            string seriesB = seedSeries(500m, out headB, out party);
            DateTime d1 = freeDate();
            auction(seriesA, d1, 900m);
            auction(seriesA, d1.AddDays(30), 800m);
            auction(seriesB, d1.AddDays(1), 450m);
            // Upserts '#CM859' to 1 whether or not the row exists; the finally block resets it.
            TestDb.exec("INSERT INTO ConfigMast (ConfigMastId, NumValue) VALUES ('#CM859', 1) ON CONFLICT (ConfigMastId) DO UPDATE SET NumValue = 1");
            try
            {
                string a = enrol(headA, seriesA, party);
                CFAcmastDS ds = newMember(headB, seriesB, party);
                ds.Tables["Deposit"].Rows[0]["InstAmt"] = 500m;
                ds.Tables["Deposit"].Rows[0]["DpAmt"] = 500m;
                // Member B is saved through insertupdateEntryMode in ADDNEW mode, with its
                // instalment and deposit set to 500. B then gets a 500 credit after its series'
                // only auction.
                Assert.True(new CFAcmast().insertupdateEntryMode(ds, new ErrorData(), EntryEnum.ADDNEW, "L1", "2026-04-01", 0, "2020-04-01"));
                string b = ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
                credit(headB, b, d1.AddDays(2), 500m, false);
                TestDb.exec("UPDATE Deposit SET InstAmt = 1000 WHERE AcmastId = '" + a + "'");

                string filter = "CFViewAll.AcmastId IN ('" + a + "', '" + b + "')";
                DataRow rowA = status(filter, d1.AddDays(30), a), rowB = status(filter, d1.AddDays(30), b);
                // A owes its own 1000 for each of its series' two auctions, 2 × 1000 = 2000, not
                // the auction amounts 900 + 800. B's demand is 0 after its 500 credit.
                Assert.Equal(2000m, rowA["TotDemand"]);
                Assert.Equal(2, rowA["TotNoOfDue"]);
                Assert.Equal(0m, rowB["TotDemand"]);
                Assert.Equal(500m, rowB["TotCr"]);
                // The test expects column T of B's AcMast row to be 1.
                Assert.Equal(1, Convert.ToInt32(TestDb.scalar("SELECT T FROM AcMast WHERE AcmastId = '" + b + "'")));
            }
            finally
            {
                TestDb.exec("UPDATE ConfigMast SET NumValue = 0 WHERE ConfigMastId = '#CM859'");
            }
        }

        /// <summary>Online chit: two members of one series, each with 2000 of opening demand spread monthly from two months before the auction.</summary>
        [Fact]
        public void onlineChitOpeningDemandIsNotCarriedToTheNextMember()
        {
            string head, party;
            string series = seedSeries(1000m, out head, out party);
            DateTime d1 = freeDate();
            auction(series, d1, 900m);
            string a = enrol(head, series, party), b = enrol(head, series, party);
            // Both members start two months before the auction, with an instalment of 1000 and an
            // AcOp opening demand of 2000 each.
            TestDb.exec("UPDATE Deposit SET Dt = '" + Utility.CleanDate(d1.AddMonths(-2)) + "', InstAmt = 1000 WHERE AcmastId IN ('" + a + "', '" + b + "');" +
                "INSERT INTO AcOp (AcOpId, AcmastId, OpDmd) VALUES ('" + TestDb.newId("OP") + "', '" + a + "', 2000), ('" + TestDb.newId("OP") + "', '" + b + "', 2000)");
            TestDb.exec("INSERT INTO ConfigMast (ConfigMastId, NumValue) VALUES ('#CM859', 1) ON CONFLICT (ConfigMastId) DO UPDATE SET NumValue = 1");
            try
            {
                DataSet ds = new CFAcmast().getCFStatusByCondi("CFViewAll.CfMastId = '" + series + "'", "#ALL", Utility.CleanDate(d1), null, "2026-04-01");
                // Each member is expected at 3000, its own 2000 plus 1000. Neither row includes
                // the other member's opening demand.
                Assert.Equal(new[] { 3000m, 3000m }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => (decimal)r["TotDemand"]));
            }
            finally
            {
                TestDb.exec("UPDATE ConfigMast SET NumValue = 0 WHERE ConfigMastId = '#CM859'");
            }
        }
    }
}
