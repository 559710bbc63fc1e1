/*
 * Builds branches, customers, deposit heads and accounts, and posts bills as plain inserts. FDs
 * are the exception: they are opened through DepositMast with a schedule from FDBaseBl. The tests
 * then check the interest due lists and interest-paid registers. dueList runs getDepoistIntDueList
 * for branch L1 with fill type 1; passing "6" as the customer gives the day-wise FD figures.
 * Config values set with setConfig persist in the shared database, so each test resets them to 0
 * in a finally block.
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
    public class InterestDueTests
    {
        /// <summary>A branch whose books begin on the date, and a customer; returns the branch id.</summary>
        private static string seedBranch(string bookBeginDt, out string party)
        {
            string loc = TestDb.newId("LOC");
            party = TestDb.newId("PTY");
            // The customer is its own introducer, with party number 'P/7' and Vcno 7; PartyNoVcno
            // returns that 7.
            TestDb.exec("INSERT INTO LocSec (LocSecId, Name, BookBeginDT) VALUES ('" + loc + "', 'Branch', '" + bookBeginDt + "');" +
                "INSERT INTO PartyMast (PartyMastId, PartyNo, Vcno, Name, Sex, IntroPartyId) VALUES ('" + party + "', 'P/7', 7, 'Asha Rao', 'F', '" + party + "')");
            return loc;
        }

        private static string seedHead(string actId)
        {
            string head = TestDb.newId("H");
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, BalSheet, HasSubAc) VALUES ('" + head + "', 'Deposits " + actId +
                "', '" + actId + "', '#ACMASDEPOSITLIABILITIES', 1, 1);" +
                "INSERT INTO Nomast (NomastId, AcParentId, Pfix, LastNo) VALUES ('" + head + "', '" + head + "', 'N/', 0)");
            return head;
        }

        /// <summary>A savings account opened on 2026-04-01 (with a cheque facility when asked).</summary>
        private static string seedSB(string head, string loc, string party, int cheque)
        {
            string ac = TestDb.newId("SB");
            // Opened on 2026-04-01 at 4%; cheque goes into IsCqFacilty as 0 or 1, which the
            // minimum-balance test splits on.
            TestDb.exec("INSERT INTO AcMast (AcmastId, AcParentId, Account, Name, LocId, SecId, PartyMastId, AcOpenDt, Type) VALUES ('" + ac + "', '" +
                head + "', 'SB/" + ac + "', 'Asha Rao', '" + loc + "', 'S1', '" + party + "', '2026-04-01', 3);" +
                "INSERT INTO Deposit (DepositId, AcmastId, Dt, IntFromDt, IsCqFacilty, IntRate) VALUES ('" + ac + "', '" + ac + "', '2026-04-01', '2026-04-01', " +
                cheque + ", 4)");
            return ac;
        }

        /// <summary>A one-year FD of 10000 at 7% from 2026-04-01 with quarterly interest, opened through DepositMast (with an opening balance, 300 of its interest paid, when given).</summary>
        private static string openFD(string head, string loc, string party, decimal opening = 0)
        {
            DepositMastDS ds = new DepositMastDS();
            // Primary ids are assigned before any row is added, so the AcMast id read back after
            // insert comes from this dataset.
            BusinessHelper.SetPrimaryId(ds);
            Func<string, DataRow> blank = table =>
            {
                DataRow row = ds.Tables[table].NewRow();
                // Each table gets one row, prepared by Utility.setBlankRow before the fields below
                // are set.
                Utility.setBlankRow(row, 0);
                ds.Tables[table].Rows.Add(row);
                return row;
            };
            DataRow ac = blank("AcMast");
            ac["AcParentId"] = head; ac["AcOpenDt"] = "2026-04-01"; ac["LocId"] = loc; ac["SecId"] = "S1"; ac["PhId"] = loc; ac["PartyMastId"] = party;
            blank("AcmastK");
            blank("AcExtra")["OperateType"] = 1;
            blank("AcIntDet");
            // With an opening balance, an AcOp row records it with 300 of interest already paid,
            // and the brought-in FD's due is reduced by that 300.
            if (opening != 0) { DataRow op = blank("AcOp"); op["OpAmt"] = opening; op["OpPaidInt"] = 300m; }
            DataRow dp = blank("Deposit");
            dp["Dt"] = dp["IntFromDt"] = dp["IntShdlStartdt"] = "2026-04-01"; dp["MatDt"] = "2027-04-01";
            dp["Prdy"] = 1; dp["DpAmt"] = 10000m; dp["IntRate"] = 7m; dp["MatAmt"] = 10700m; dp["IntwlPrd"] = 3; dp["IntwlPrdType"] = 1;
            DpSheduleProperty shedule = new DpSheduleProperty();
            shedule.dpAmt = 10000m; shedule.intRate = 7m; shedule.intFromDt = shedule.intShdlStartdt = new DateTime(2026, 4, 1);
            shedule.matDt = new DateTime(2027, 4, 1); shedule.intwlPrd = 3; shedule.intwlPrdtype = 1;
            // Generates the interest schedule from the same terms as the Deposit row: 10000 at 7%
            // from 2026-04-01 to 2027-04-01, quarterly.
            new FDBaseBl().fillFDShedule(ds.Tables["DpIntShdl"], shedule, "1");
            ErrorData errors = new ErrorData();
            // On failure, the assertion message joins every error row's Message.
            Assert.True(new DepositMast().insert(ds, errors, loc, "1", "2026-04-01", 0), string.Join("; ", errors.Rows.Cast<DataRow>().Select(r => r["Message"])));
            return ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
        }

        /// <summary>
        /// Posts a dated bill with the account's deposit line (element, amounts, interest-to-principal flag, interest paid up to
        /// the date); a principal line is also the account's ledger line, an interest line goes to the interest head.
        /// </summary>
        private static void post(string head, string ac, string loc, string dt, string element, decimal cr, decimal dr, int trIntPrince = 0)
        {
            string bill = TestDb.newId("BM");
            // Interest lines go to ledger 'INTEXP'. The parameter order is cr before dr, the
            // reverse of DpStatusTests.post.
            string ledger = element == "#PRINCIPLE" ? head : "INTEXP";
            // Billmast, Voucher and VoDepoDet all use the bill id as key, and TillDt equals dt, so
            // an interest line marks interest paid up to its own date.
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt, VcTypeId, LocId, SecId) VALUES ('" + bill + "', '" + dt + "', '#7', '" + loc + "', 'S1');" +
                "INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Dr, Cr, Dt) VALUES ('" + bill + "', '" + bill + "', '" + ledger +
                "', '" + head + "', '" + ac + "', " + dr + ", " + cr + ", '" + dt + "');" +
                "INSERT INTO VoDepoDet (VoDepoDetId, VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, ElementId, EffectDt, TillDt, Cr, Dr, TrIntPrince, LocId) VALUES ('" +
                bill + "', '" + bill + "', '" + bill + "', '" + ledger + "', '" + head + "', '" + ac + "', '" + element + "', '" + dt + "', '" + dt + "', " + cr + ", " +
                dr + ", " + trIntPrince + ", '" + loc + "')");
        }

        /// <summary>10000 in on 2026-04-01, 4000 out on 2026-06-20, 2000 in on 2026-08-05.</summary>
        private static void postSBTransactions(string head, string ac, string loc)
        {
            // Deposits are credits and the 4000 withdrawal is a debit.
            post(head, ac, loc, "2026-04-01", "#PRINCIPLE", 10000, 0);
            post(head, ac, loc, "2026-06-20", "#PRINCIPLE", 0, 4000);
            post(head, ac, loc, "2026-08-05", "#PRINCIPLE", 2000, 0);
        }

        private static DataTable dueList(string head, string toDate, decimal rate, string customer = "1")
        {
            DpIntDueListProperty property = new DpIntDueListProperty();
            // rate applies to SB and TD lists; FD calls pass 0, and the 7% in their results is the
            // account's own rate.
            property.dpAcmastID = head; property.dpToDate = toDate; property.dpIntRate = rate; property.dpIntFillType = 1;
            return new DpStatus().getDepoistIntDueList(property, "L1", customer, "2026-04-01").Tables[0];
        }

        private static void setConfig(string id, decimal value)
        {
            // A value of 0 leaves the setting absent, which is how the finally blocks restore it.
            TestDb.exec("DELETE FROM ConfigMast WHERE ConfigMastId = '" + id + "';" +
                (value == 0 ? "" : "INSERT INTO ConfigMast (ConfigMastId, NumValue) VALUES ('" + id + "', " + value + ")"));
        }

        private static decimal amount(DataTable table, string ac, string column)
        {
            // Single throws unless exactly one row belongs to the account.
            return Convert.ToDecimal(table.Select("AcmastId = '" + ac + "'").Single()[column]);
        }

        [Fact]
        public void dueListOfEachProductOnADate()
        {
            string party;
            string loc = seedBranch("2020-04-01", out party);
            string sbHead = seedHead("#SB"), fdHead = seedHead("#FD");
            string sb = seedSB(sbHead, loc, party, 0);
            postSBTransactions(sbHead, sb, loc);
            string fd = openFD(fdHead, loc, party);
            // brought into the books of a branch that began them on 2026-06-01, 300 of its interest paid before
            string other, late = seedBranch("2026-06-01", out other), brought = openFD(fdHead, late, other, 10000m);
            post(fdHead, fd, loc, "2026-04-01", "#PRINCIPLE", 10000, 0);
            post(fdHead, fd, loc, "2026-07-01", "#INT-NORMAL", 0, 175);

            // Monthly minimum balances 10000, 10000, 6000, 6000, 6000, 8000 at 4%: 46000 * 4 / 1200 = 153.33
            DataTable sbList = dueList(sbHead, "2026-09-30", 4);
            // 153.33 is reported as 153.
            Assert.Equal(153m, amount(sbList, sb, "AMOUNT"));
            Assert.Equal(8000m, amount(sbList, sb, "BAL"));
            Assert.StartsWith("SB int from", sbList.Rows[0]["LINEREMARK"].ToString());

            DataTable fdList = dueList(fdHead, "2026-09-30", 0);
            // 5 months and 29 days at 7%: 347.29, less 175 paid
            Assert.Equal(172m, amount(fdList, fd, "_BALINT"));
            // The brought FD accrues the same 347.29 with no interest posted, less the 300
            // recorded as paid with its opening balance: 47.29, reported as 47.
            Assert.Equal(47m, amount(fdList, brought, "_BALINT"));
            // Its 10000 balance comes from the opening amount alone, as no principal is posted on
            // it.
            Assert.Equal(10000m, new DpStatus().getDpStatusByID(fdHead, brought, late, "2026-09-30", null, 1, false, late, "1", "2026-04-01").Tables[0].Rows[0]["_Bal"]);
            // Day-wise (customer 6): 10000 * 7% * 182 / 365 = 349.04, less 175 paid
            Assert.Equal(174.04m, Math.Round(amount(dueList(fdHead, "2026-09-30", 0, "6"), fd, "_BALINT"), 2));
            // A '#FUD' head with no accounts gives a dataset with no tables at all.
            Assert.Empty(new DpStatus().getDepoistIntDueList(new DpIntDueListProperty { dpAcmastID = seedHead("#FUD") }, "L1", "1", "2026-04-01").Tables);
        }

        [Fact]
        public void receiptWiseTDListWithoutAFromDateStartsWhereInterestWasPaid()
        {
            string party;
            string loc = seedBranch("2020-04-01", out party);
            string head = seedHead("#TD"), td = seedSB(head, loc, party, 0), receipt = TestDb.newId("RF");
            post(head, td, loc, "2026-04-01", "#PRINCIPLE", 10000, 0);
            post(head, td, loc, "2026-07-01", "#INT-NORMAL", 0, 100);
            // The receipt row, dated 2026-04-01 and maturing 2027-04-01, is linked to the
            // principal line only.
            TestDb.exec("INSERT INTO VoDepoRef (VoDepoRefId, AcmastId, AcSubId, Dt, MatDt) VALUES ('" + receipt + "', '" + head + "', '" + td + "', '2026-04-01', '2027-04-01');" +
                "UPDATE VoDepoDet SET VoDepoRefId = '" + receipt + "' WHERE AcSubId = '" + td + "' AND ElementId = '#PRINCIPLE'");
            try
            {
                // With #CM503 set to 1 and no from date, interest starts at 2026-07-01, the date
                // interest was paid up to: 10000 × 4% × 92 / 365 = 100.82, reported as 101.
                setConfig("#CM503", 1);
                // 10000 at 4% for the 92 days from 2026-07-01 to 2026-09-30 inclusive
                Assert.Equal(101m, amount(dueList(head, "2026-09-30", 4), td, "AMOUNT"));
            }
            finally
            {
                setConfig("#CM503", 0);
            }
        }

        [Fact]
        public void dayWiseFDListKeepsTheExcessPaidAsAPositiveAmount()
        {
            string party;
            string loc = seedBranch("2020-04-01", out party);
            string fdHead = seedHead("#FD");
            string fd = openFD(fdHead, loc, party);
            post(fdHead, fd, loc, "2026-04-01", "#PRINCIPLE", 10000, 0);
            // The 400 paid up to 2026-07-01 exceeds the 349.04 accrued by 2026-09-30.
            post(fdHead, fd, loc, "2026-07-01", "#INT-NORMAL", 0, 400);
            DataTable list = dueList(fdHead, "2026-09-30", 0, "6");
            Assert.Equal(0m, amount(list, fd, "_BALINT"));
            // The balance stops at 0, and 400 - 349.04 = 50.96 is kept as a positive excess.
            Assert.Equal(50.96m, Math.Round(amount(list, fd, "_TotExcessPaidInt"), 2));
        }

        [Fact]
        public void savingsInterestHonoursTheMinimumBalanceLimitsAndLeavesOutAccountsWithNone()
        {
            string party;
            string loc = seedBranch("2020-04-01", out party);
            string head = seedHead("#SB");
            // Three accounts on one head with identical transactions: only cheque has the
            // facility, and only paid also has interest posted.
            string plain = seedSB(head, loc, party, 0), cheque = seedSB(head, loc, party, 1), paid = seedSB(head, loc, party, 0);
            postSBTransactions(head, plain, loc);
            postSBTransactions(head, cheque, loc);
            postSBTransactions(head, paid, loc);
            // 150 of interest is posted on the to-date itself, and the list then has no row for
            // this account.
            post(head, paid, loc, "2026-09-30", "#INT-NORMAL", 0, 150);
            try
            {
                setConfig("#CM309", 7000);
                // The cheque account's monthly minimums, the lowest being 6000, all reach 5000, so
                // its 153 is unchanged.
                setConfig("#CM310", 5000);
                // Without a cheque facility only the months whose minimum reaches 7000 count: 28000 * 4 / 1200 = 93.33
                DataTable list = dueList(head, "2026-09-30", 4);
                Assert.Equal(93m, amount(list, plain, "AMOUNT"));
                Assert.Equal(153m, amount(list, cheque, "AMOUNT"));
                Assert.Empty(list.Select("AcmastId = '" + paid + "'"));
                // With #CM308 at 100, the plain account's 93 drops out and only the cheque
                // account's 153 remains.
                setConfig("#CM308", 100);
                Assert.Equal(new[] { cheque }, dueList(head, "2026-09-30", 4).Select().Select(r => r["AcmastId"].ToString()));
            }
            finally
            {
                setConfig("#CM308", 0);
                setConfig("#CM309", 0);
                setConfig("#CM310", 0);
            }
        }

        [Fact]
        public void interestPaidRegisterOfAPeriodByAccountAndCustomer()
        {
            string party, other;
            string loc = seedBranch("2020-04-01", out party);
            string late = seedBranch("2026-06-01", out other);
            string sbHead = seedHead("#SB"), fdHead = seedHead("#FD");
            string sb = seedSB(sbHead, loc, party, 0), fd = openFD(fdHead, loc, party), otherFd = openFD(fdHead, late, other);
            post(fdHead, fd, loc, "2026-04-01", "#PRINCIPLE", 10000, 0);
            post(fdHead, fd, loc, "2026-07-01", "#INT-NORMAL", 0, 175);
            // The SB's 60 is a principal credit flagged with trIntPrince 1, and the register
            // counts it as interest paid.
            post(sbHead, sb, loc, "2026-09-30", "#PRINCIPLE", 60, 0, 1);
            // This 2027-01-01 payment falls after the register period, so the period total stays
            // 175.
            post(fdHead, fd, loc, "2027-01-01", "#INT-NORMAL", 0, 175);
            // The other customer's branch began its books on 2026-06-01, after 500 interest had been paid.
            TestDb.exec("INSERT INTO AcOp (AcOpId, AcmastId, OpPaidInt) VALUES ('" + TestDb.newId("OP") + "', '" + otherFd + "', 500)");
            post(fdHead, otherFd, late, "2026-06-01", "#PRINCIPLE", 10000, 0);
            string filter = "DepositViewAll.PartyMastId IN ('" + party + "', '" + other + "')";
            DpInterest interest = new DpInterest();

            DataTable list = interest.getTotIntPaidRegisterList(filter, "2026-04-01", "2026-12-31", "#ALL", 0, null).Tables[0];
            Assert.Equal(175m, amount(list, fd, "TOTPAIDINT"));
            Assert.Equal(60m, amount(list, sb, "TOTPAIDINT"));
            // The other FD's 500 from AcOp shows as DROPINT, not as interest paid in the period.
            Assert.Equal(500m, amount(list, otherFd, "DROPINT"));
            // With a 300 minimum, the summary keeps only the other customer; the first customer's
            // 175 + 60 = 235 falls below it.
            DataTable sum = interest.getTotIntPaidRegisterSUM(filter, "2026-04-01", "2026-12-31", "#ALL", 300, null).Tables[0];
            Assert.Equal(new[] { other }, sum.Select().Select(r => r["PartyMastId"].ToString()));
            // Limited to the first customer's branch with the same 300 minimum, no row is left.
            Assert.Empty(interest.getTotIntPaidRegisterList(filter, "2026-04-01", "2026-12-31", loc, 300, null).Tables[0].Rows);

            // Interest payable at the year end, 2027-03-31: about 699 accrued less 350 paid by then, and less the 500
            // paid before the other branch's books began
            DataTable payable = interest.getTotIntPaidRegisterSUMWithPayable(filter, "2026-04-01", "2026-12-31", "#ALL", 0, null).Tables[0];
            DataRow asha = payable.Select("PartyMastId = '" + party + "'").Single();
            // 235 is 175 + 60; the payable figures run to 2027-03-31 and come back as whole units.
            Assert.Equal(235m, asha["TOTPAIDINT"]);
            Assert.Equal(349m, asha["BALINT"]);
            // 699 - 500 = 199 for the other customer, with no interest posted on that account.
            Assert.Equal(199m, payable.Select("PartyMastId = '" + other + "'").Single()["BALINT"]);
            Assert.Equal(7, Convert.ToInt32(asha["PartyNoVcno"]));

            DataSet parties = new DataSet();
            parties.Tables.Add("Party").Columns.Add("PartyMastId");
            parties.Tables[0].Columns.Add("TOTPAIDINT", typeof(decimal));
            parties.Tables[0].Rows.Add(party);
            // Fills TOTPAIDINT on the caller's rows, matched by PartyMastId, for the first
            // customer's branch.
            interest.fillPartywiseDPIntPaidAmount(parties, filter, loc, "2026-04-01", "2026-12-31", 0);
            Assert.Equal(235m, parties.Tables[0].Rows[0]["TOTPAIDINT"]);

            // The certificate lists the customer's accounts one by one with the same period
            // figures.
            DataTable certificate = interest.getPartyIntPaidCertificate(party, null, "2026-04-01", "2026-12-31", "2026-04-01", false, false).Tables[0];
            Assert.Equal(175m, amount(certificate, fd, "TOTPAIDINT"));
            Assert.Equal(60m, amount(certificate, sb, "TOTPAIDINT"));
        }
    }
}
