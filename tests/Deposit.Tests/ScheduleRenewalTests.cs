/*
 * Tests that open deposit accounts through DepositMast.insert with schedules built as the form
 * builds them, rebuild product schedules, and renew or re-open matured deposits. seedHead creates
 * a product head numbered from D/101 and a customer. open fills a blank DepositMastDS, builds the
 * RD, CC or FD schedule into DpIntShdl, and inserts it. maturedFD chains these together: it opens
 * a 6-month FD, posts its deposit, adds a nominee and returns the renewal-list row with a Tdsamt
 * of 35. The renewal and re-open tests pass that row to the createNew… methods and check the new
 * account's terms, schedule, nominee and pledges.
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
    public class ScheduleRenewalTests
    {
        private const string today = "2026-12-13", yrStart = "2026-04-01";

        /// <summary>A deposit product head numbered D/101.. and a customer; returns the head id.</summary>
        private static string seedHead(string actId, out string party)
        {
            // Nomast LastNo 100 makes the first account under the head D/101, which the renewal
            // tests expect as OldAcno. LocSec L1 is inserted with ON CONFLICT DO NOTHING, so tests
            // can share it.
            string head = TestDb.newId("H");
            party = TestDb.newId("PTY");
            TestDb.exec("INSERT INTO LocSec (LocSecId, Name, BookBeginDt) VALUES ('L1', 'Main', '2020-04-01') ON CONFLICT DO NOTHING;" +
                "INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, BalSheet, HasSubAc, Pfix) VALUES ('" + head + "', 'Deposits', '" + actId +
                "', '#ACMASDEPOSITLIABILITIES', 1, 1, 'FD');" +
                "INSERT INTO Nomast (NomastId, AcParentId, Pfix, LastNo) VALUES ('" + head + "', '" + head + "', 'D/', 100);" +
                "INSERT INTO PartyMast (PartyMastId, Name, Sex, IntroPartyId) VALUES ('" + party + "', 'Asha Rao', 'F', 'P0')");
            return head;
        }

        private static string errorsOf(ErrorData errors)
        {
            // Joins every error message, so a failed insert or renewal reports why in the assert.
            return string.Join("; ", errors.Rows.Cast<DataRow>().Select(r => r["Message"]));
        }

        /// <summary>
        /// Saves a deposit opened on the date through the blank document, with its schedule built as the form
        /// builds it: FD/CC quarterly interest from one quarter on, RD monthly instalments of the amount.
        /// </summary>
        private static string open(string head, string party, string actId, DateTime from, int months, decimal amt, decimal rate, bool discounted = false)
        {
            DepositMastDS ds = new DepositMastDS();
            // Primary ids are assigned before CreateBlank adds the blank rows that the lines below
            // fill in.
            BusinessHelper.SetPrimaryId(ds);
            BusinessHelper.CreateBlank(ds, "Acmast", BusinessHelper.getTranNumber());
            DataRow ac = ds.Tables["AcMast"].Rows[0];
            ac["AcParentId"] = head; ac["AcOpenDt"] = from; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PhId"] = "L1"; ac["PartyMastId"] = party;
            DataRow extra = ds.Tables["AcExtra"].Rows[0];
            // The collector AG1-7 is set so renewals can be checked to carry CollectorSubId over.
            extra["OperateType"] = 1; extra["CollectorAcId"] = "AG1"; extra["CollectorSubId"] = "AG1-7";
            bool rd = actId == "#RD";
            // RD takes monthly instalments (interval 1); FD and CC pay interest quarterly
            // (interval 3). The maturity date is calcMaturityDate with the term given in months.
            DpSheduleProperty p = new DpSheduleProperty { dpAmt = amt, intRate = rate, instAmt = amt, intFromDt = from, intwlPrd = rd ? 1 : 3,
                intwlPrdtype = 1, isDisInt = discounted, matDt = new DepositHelper().calcMaturityDate(from, 0, months, 0) };
            // An RD schedule starts on the opening date. FD and CC schedules start one quarter
            // later, so a 2026-12-01 FD first pays on 2027-03-01.
            p.intShdlStartdt = rd ? from : Utility.getNextInterwalDate(from, 3, 1);
            DataRow dp = ds.Tables["Deposit"].Rows[0];
            dp["Dt"] = from; dp["IntFromDt"] = from; dp["IntShdlStartdt"] = p.intShdlStartdt; dp["MatDt"] = p.matDt; dp["Prdm"] = months;
            dp["DpAmt"] = amt; dp["InstAmt"] = rd ? amt : 0; dp["IntRate"] = rate; dp["IntwlPrd"] = p.intwlPrd; dp["IntwlPrdType"] = 1;
            dp["InstPrd"] = p.intwlPrd; dp["InstPrdtype"] = 1; dp["IsDisInt"] = discounted ? 1 : 0; dp["IntTrAcHead"] = "SBH"; dp["IntTrAcNo"] = "SB/9";
            if (rd) new RDBaseBl().fillRDShedule(ds.Tables["DpIntShdl"], p);
            else if (actId == "#CC")
            {
                // 10000 at 8% compounded quarterly grows to 10000 × 1.02^4 = 10824.32, which
                // rounds to 10824.
                p.matAmt = Math.Round(new CCBaseBl().getCCMaturityValue(amt, rate, from, p.matDt, 3, 1));
                new CCBaseBl().fillCCShedule(ds.Tables["DpIntShdl"], p);
                dp["MatAmt"] = p.matAmt;
            }
            else
            {
                new FDBaseBl().fillFDShedule(ds.Tables["DpIntShdl"], p, "1");
                // Rows with a null Dt are left out. A 12-month FD of 10000 at 8% gets four rows of
                // 200, so MatAmt is 10800.
                dp["MatAmt"] = amt + ds.Tables["DpIntShdl"].AsEnumerable().Where(r => !r.IsNull("Dt")).Sum(r => (decimal)r["Amount"]);
            }
            ErrorData errors = new ErrorData();
            Assert.True(new DepositMast().insert(ds, errors, "L1", "1", yrStart, 0), errorsOf(errors));
            return ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
        }

        /// <summary>A deposit (credit) or debit on the account as the voucher engine posts it: ledger line and principal line.</summary>
        private static void post(string head, string id, decimal amount, string dt)
        {
            string bill = TestDb.newId("B");
            // A positive amount posts as Cr and a negative one as Dr. For example, −5000 writes Cr
            // 0 and Dr 5000 on both the ledger line and the principal line.
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt) VALUES ('" + bill + "', '" + dt + "');" +
                "INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Cr, Dr, Dt) VALUES ('" + bill + "', '" + bill + "', '" +
                head + "', '" + head + "', '" + id + "', " + Math.Max(amount, 0) + ", " + Math.Max(-amount, 0) + ", '" + dt + "');" +
                "INSERT INTO VoDepoDet (VoDepoDetId, VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, ElementId, EffectDt, Cr, Dr) VALUES ('" + bill +
                "', '" + bill + "', '" + bill + "', '" + head + "', '" + head + "', '" + id + "', '#PRINCIPLE', '" + dt + "', " + Math.Max(amount, 0) + ", " +
                Math.Max(-amount, 0) + ")");
        }

        private static decimal[] amounts(string id)
        {
            // Schedule amounts in the order the list returns them.
            return new DepositMast().getDpIntSheduleList(id, null).Tables[0].AsEnumerable().Select(r => (decimal)r["Amount"]).ToArray();
        }

        private static DataRow feature(string id)
        {
            return new DepositMast().getDepositMastFeature(id).Tables[0].Rows[0];
        }

        private static object nominee(string id)
        {
            return new DepositMast().getDpNomineeByAcmastID(id).Tables[0].Rows[0]["Name"];
        }

        /// <summary>A matured 6-month FD of 10000 at 7% (1 April to 1 October 2026) with its deposit and a nominee, as a renewal-list row.</summary>
        private static DataRow maturedFD(out string head, out string party)
        {
            // Six months at 7% on 10000 gives two quarterly payments of 175, or 350 of interest.
            // The deposit is posted on yrStart.
            head = seedHead("#FD", out party);
            string id = open(head, party, "#FD", new DateTime(2026, 4, 1), 6, 10000m, 7m);
            post(head, id, 10000m, yrStart);
            TestDb.exec("INSERT INTO Nominee (NomineeId, AcmastId, Name, PartymastId) VALUES ('" + TestDb.newId("N") + "', '" + id + "', 'Ravi Rao', 'P9')");
            DataTable rows = new DpStatus().getDepositRenewalMastListByCondi("DepositViewAll.AcmastId = '" + id + "'", today, null, "L1", "1", yrStart).Tables[0];
            // Tdsamt is not in the renewal row, so it is added here. With 35 withheld, a renewal
            // carries 10000 + 350 − 35 = 10315.
            rows.Columns.Add("Tdsamt", typeof(decimal));
            rows.Rows[0]["Tdsamt"] = 35m;
            return rows.Rows[0];
        }

        [Fact]
        public void fdAndCcSchedulesAreSavedWithTheAccountAndRead()
        {
            string party;
            string head = seedHead("#FD", out party);
            string id = open(head, party, "#FD", new DateTime(2026, 12, 1), 12, 10000m, 8m);
            // 10000 × 8% / 4 = 200 per quarter, due 2027-03-01, 06-01, 09-01 and 12-01.
            Assert.Equal(new[] { 200m, 200m, 200m, 200m }, amounts(id));
            // Only the March and June rows fall on or before 2027-06-30: 2 × 200.
            Assert.Equal(400m, new DepositMast().getTotDpSheduleAmount(id, "2027-06-30"));
            // Both ends are counted: the rows of 2027-06-01 and 2027-09-01.
            Assert.Equal(400m, new DepositMast().getSheduleAmt(id, "2027-06-01", "2027-09-01"));
            // The row on 2027-03-01 itself is skipped; the next date after it is 2027-06-01.
            Assert.Equal(new DateTime(2027, 6, 1), Convert.ToDateTime(new DepositMast().getNextIntShdlDate(id, "2027-03-01")));
            Assert.Equal(10800m, (decimal)feature(id)["MatAmt"]);

            string ccHead = seedHead("#CC", out party);
            string cc = open(ccHead, party, "#CC", new DateTime(2026, 12, 1), 12, 10000m, 8m);
            // quarterly compounding: 200, 204, 208.08, the last taking the rest up to maturity 10824
            Assert.Equal(new[] { 200m, 204m, 208.08m, 211.92m }, amounts(cc));
            Assert.Equal(10824m, (decimal)feature(cc)["MatAmt"]);

            // saved again with no paid interest on its opening row
            DepositMastDS edit = new DepositMastDS();
            // Both the main tables and the extra tables are loaded, so update sees a full account.
            new DepositMast().fillByID(edit, cc);
            new DepositMast().fillExtraTablesByID(edit, cc);
            // The opening row's paid interest is nulled, and the update is still expected to
            // succeed.
            edit.Tables["AcOp"].Rows[0]["OpPaidInt"] = DBNull.Value;
            ErrorData errors = new ErrorData();
            Assert.True(new DepositMast().update(edit, errors, "L1", "1", yrStart, 0), errorsOf(errors));
        }

        [Fact]
        public void rdScheduleFromAMonthEndKeepsTheMonthEnds()
        {
            string party;
            string head = seedHead("#RD", out party);
            string id = open(head, party, "#RD", new DateTime(2026, 10, 31), 6, 500m, 7m);
            // The whole product is rebuilt, and the month-end dates below must survive the
            // rebuild.
            new DepositMast().clearAndReFillIntOrInstlShedule(head, "1");
            DateTime[] dates = { new DateTime(2026, 10, 31), new DateTime(2026, 11, 30), new DateTime(2026, 12, 31), new DateTime(2027, 1, 31),
                new DateTime(2027, 2, 28), new DateTime(2027, 3, 31) };
            DataTable due = new RDBaseBl().getRDInstallmentShedule(id, null).Tables[0];
            Assert.Equal(dates, due.AsEnumerable().Select(r => (DateTime)r["Dt"]));
            Assert.Equal(dates, due.AsEnumerable().Select(r => (DateTime)r["DueDt"]));
            // Six instalments of 500.
            Assert.Equal(3000m, new DepositMast().getTotDpSheduleAmount(id, null));
            // The helper builds the same six dates; the end date of 2027-04-30 gets no instalment.
            DataTable helper = new DepositHelper().getInstallmentShedule(new DateTime(2026, 10, 31), new DateTime(2027, 4, 30), 500m, 1, 1, false).Tables[0];
            Assert.Equal(dates, helper.AsEnumerable().Select(r => (DateTime)r["Dt"]));
            // 9.645 equals 4 × (1.1^(1/4) − 1) × 100, the yearly rate that grows 1000 to 1100 in
            // 12 months when compounded quarterly. It is compared to 2 decimals.
            Assert.Equal(9.645m, new DepositHelper().getCompoundIntRate(1000m, 12, 1100m), 2);
        }

        [Fact]
        public void rebuildRefillsAProductsSchedulesAndTheAuditListsOnlyMismatches()
        {
            string party;
            string head = seedHead("#FD", out party);
            string id = open(head, party, "#FD", new DateTime(2026, 12, 1), 12, 10000m, 8m);
            string discounted = open(head, party, "#FD", new DateTime(2026, 12, 1), 12, 10000m, 8m, true);
            // Raising one row by 50 makes the scheduled interest 850 against the computed 800, so
            // only this account is listed. The discounted account is left untouched.
            TestDb.exec("UPDATE DpIntShdl SET Amount = Amount + 50 WHERE AcmastId = '" + id + "' AND Dt = '2027-03-01'");
            DataTable audit = new DepositMast().getInsuffiecientIntSheduleAcs("DepositViewAll.AcParentId = '" + head + "'").Tables[0];
            Assert.Equal(new object[] { feature(id)["Account"], 800m, 850m },
                new[] { audit.Rows.Cast<DataRow>().Single()["Account"], audit.Rows[0]["ActualInt"], audit.Rows[0]["SheduleInt"] });

            // the product now pays at calendar quarter ends (#CM771)
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + head + "', '#CM771', '" + head + "', 1)");
            new DepositMast().clearAndReFillIntOrInstlShedule(head, "1");
            DataTable rows = new DepositMast().getDpIntSheduleList(id, null).Tables[0];
            // The four calendar quarter-ends from the opening date, plus a last row on the
            // maturity date.
            Assert.Equal(new[] { new DateTime(2026, 12, 31), new DateTime(2027, 3, 31), new DateTime(2027, 6, 30), new DateTime(2027, 9, 30), new DateTime(2027, 12, 1) },
                rows.AsEnumerable().Select(r => (DateTime)r["Dt"]));
            // Moving the dates keeps the total at 4 × 200.
            Assert.Equal(800m, amounts(id).Sum());
            Assert.Equal(794.7m, Math.Round(amounts(discounted).Sum(), 1));
            Assert.Equal(4L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM DpIntShdl WHERE R = 5 AND AcmastId = '" + id + "'")));
            // After the rebuild, the row raised by 50 has been refilled, so the audit finds no
            // mismatch.
            Assert.Empty(new DepositMast().getInsuffiecientIntSheduleAcs("DepositViewAll.AcParentId = '" + head + "'").Tables[0].Rows);
        }

        [Fact]
        public void renewsAMaturedFDIntoANewAccountCarryingItsTermsAndPledges()
        {
            string head, party;
            DataRow src = maturedFD(out head, out party);
            string old = src["AcmastId"].ToString();
            string loanHead = TestDb.newId("LH"), loan = TestDb.newId("LN");
            // A loan account pledged against the old deposit, with a 5000 debit posted below.
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcSuperId) VALUES ('" + loanHead + "', 'Loans on deposits', '#ACMASLOANS');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Name, Type, Account) VALUES ('" + loan + "', '" + loanHead + "', 'Asha Rao', 3, 'LD/1');" +
                "INSERT INTO PledgeDP (PledgeDPId, AcmastId, DpAcHeadId, DpAcSubId) VALUES ('" + TestDb.newId("PL") + "', '" + loan + "', '" + head + "', '" + old + "')");
            post(loanHead, loan, -5000m, "2026-05-01");

            string id = null;
            ErrorData errors = new ErrorData();
            Assert.True(new DepositMast().createNewDepositMaster(src, errors, ref id, "L1", "1", yrStart, 0), errorsOf(errors));
            DataRow dp = feature(id);
            // 10000 principal + 350 interest − 35 Tdsamt.
            Assert.Equal(10315m, (decimal)dp["DpAmt"]);
            Assert.Equal(new DateTime(2026, 12, 13), (DateTime)dp["Dt"]);
            // The new term counts from the old maturity date, 2026-10-01, and runs six months to
            // 2027-04-01.
            Assert.Equal(new DateTime(2026, 10, 1), (DateTime)dp["IntFromDt"]);
            Assert.Equal(new DateTime(2027, 4, 1), (DateTime)dp["MatDt"]);
            Assert.Equal(7m, (decimal)dp["IntRate"]);
            Assert.Equal(10315m + amounts(id).Sum(), (decimal)dp["MatAmt"]);
            Assert.Equal(new object[] { 1, "D/101", "SB/9", "AG1-7" }, new[] { dp["AcopMode"], dp["OldAcno"], dp["IntTrAcNo"], dp["CollectorSubId"] });
            // createNewDepositMaster writes the new account number back into the source row's
            // NEWACNO.
            Assert.Equal(dp["Account"], src["NEWACNO"]);
            Assert.Equal("Ravi Rao", nominee(id));
            // The pledge now points at the new deposit: one row with R = 0 whose DpAcSubId and
            // RenvAcmastId are both the new id.
            Assert.Equal(1L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM PledgeDP WHERE R = 0 AND DpAcSubId = '" + id + "' AND RenvAcmastId = '" + id + "'")));

            Assert.Equal(id, new DepositMast().getDpRenewaledNewAcList(old).Tables[0].Rows[0]["AcmastId"]);
            Assert.Equal(10000m, (decimal)new DepositMast().getDpRnwAcSavedList(id, today, yrStart).Tables[0].Rows[0]["BAL"]);
            Assert.Equal("D/101", new DpStatus().getDepositRenewedAcList("DepositViewAll.AcmastId = '" + id + "'", today, null, yrStart).Tables[0].Rows[0]["RnwAccount"]);
            Assert.Equal(old, new DpStatus().getDepositRenewalAccounts(party, head, today, yrStart).Tables[0].Rows.Cast<DataRow>().Single()["AcmastId"]);
        }

        [Fact]
        public void renewalWithoutInterestTakesTheBalanceUnlessTaxExceedsTheInterest()
        {
            string head, party;
            DataRow src = maturedFD(out head, out party);
            // Without interest, and with the renewal target set to the SB account.
            src["IsWithoutInt"] = 1; src["RnwAcmastId"] = "SBH"; src["RnwAcSubId"] = "SB9";
            string id = null;
            Assert.True(new DepositMast().createNewDepositMaster(src, new ErrorData(), ref id, "L1", "1", yrStart, 0));
            // Only the balance of 10000 is carried; the interest does not join the principal.
            Assert.Equal(10000m, (decimal)feature(id)["DpAmt"]);
            Assert.Equal("SB9", TestDb.scalar("SELECT RnwAcSubId FROM Deposit WHERE IsWithoutInt = 1 AND AcmastId = '" + id + "'"));
            // The tax of 400 now exceeds the 350 of interest, so the 50 difference comes out of
            // the balance: 10000 − 50 = 9950.
            src["Tdsamt"] = 400m;
            Assert.True(new DepositMast().createNewDepositMaster(src, new ErrorData(), ref id, "L1", "1", yrStart, 0));
            Assert.Equal(9950m, (decimal)feature(id)["DpAmt"]);
        }

        [Fact]
        public void opensDepositsFromAMaturedOneAShareMemberAndAPreparedRow()
        {
            string head, party;
            DataRow src = maturedFD(out head, out party);
            string sbHead = seedHead("#SB", out party), id = null;
            // Adding NewAcno lets the method write back the account number it creates.
            src.Table.Columns.Add("NewAcno", typeof(string));
            ErrorData errors = new ErrorData();
            Assert.True(new DepositMast().createNewMFDDepositMaster(src, sbHead, today, 10315m, errors, "1", "L1", yrStart, 0, ref id), errorsOf(errors));
            DataRow mfd = feature(id);
            Assert.Equal(new object[] { 3, 10315m, new DateTime(2026, 10, 1), "AG1-7", mfd["Account"] },
                new[] { mfd["AcopMode"], mfd["DpAmt"], mfd["IntFromDt"], mfd["CollectorSubId"], src["NewAcno"] });
            Assert.Equal("Ravi Rao", nominee(id));

            string member = TestDb.newId("SH");
            // The nominee is keyed by the member id, so the new CD deposit takes Mohan Rao from
            // it.
            TestDb.exec("INSERT INTO Nominee (NomineeId, AcmastId, Name, SlNo) VALUES ('" + TestDb.newId("N") + "', '" + member + "', 'Mohan Rao', 1)");
            Assert.True(new DepositMast().createNewCDDepositMaster(party, member, sbHead, today, 100m, "L1", "S1", errors, "1", yrStart, 0, ref id), errorsOf(errors));
            Assert.Equal(100m, (decimal)feature(id)["DpAmt"]);
            Assert.Equal("Mohan Rao", nominee(id));

            // a prepared term-deposit row: the source's terms, opened today for a year
            DataRow term = new DepositMast().getDepositMastAllDetail("DepositViewAll.AcmastId = '" + src["AcmastId"] + "'").Tables[0].Rows[0];
            // The prepared row gets AcSubParentId and NEWACNO columns; NEWACNO is filled with the
            // account number created.
            term.Table.Columns.Add("AcSubParentId", typeof(string));
            term.Table.Columns.Add("NEWACNO", typeof(string));
            term["AcOpenDt"] = term["Dt"] = term["IntFromDt"] = today; term["MatDt"] = "2027-12-13"; term["Prdm"] = 12; term["DpAmt"] = 20000m;
            DataTable nominees = new DepositMast().getDpNomineeByAcmastID(src["AcmastId"].ToString()).Tables[0];
            Assert.True(new DepositMast().createNewTermDepositMaster(term, nominees, new DataTable(), errors, yrStart, "1"), errorsOf(errors));
            id = term["ACMASTID"].ToString();
            // 20000 at 7% pays 350 a quarter, so four rows give 20000 + 1400 = 21400.
            Assert.Equal(new object[] { 21400m, term["NEWACNO"], 4 }, new[] { feature(id)["MatAmt"], feature(id)["Account"], amounts(id).Length });
            Assert.Equal("Ravi Rao", nominee(id));
        }

        [Fact]
        public void autoRunsListTheirCandidatesAndTheirBills()
        {
            string head, party;
            string id = maturedFD(out head, out party)["AcmastId"].ToString(), mine = "DepositViewAll.AcmastId = '" + id + "'";
            // Only deposits flagged IsAutoRenew appear on the auto-renewal list.
            TestDb.exec("UPDATE Deposit SET IsAutoRenew = 1 WHERE AcmastId = '" + id + "'");
            DataRow auto = new DpStatus().getDepositAutoRenewalMastListByCondi(mine, "2026-10-01", today, null, "L1", "1", yrStart).Tables[0].Rows[0];
            // The interest of the matured term: 2 × 175.
            Assert.Equal(350m, (decimal)auto["TotIntAmt"]);
            // matured 73 days ago: due for transfer after 30 days' grace, not after 90
            Assert.Single(new DpStatus().getDepositAutoTrMFDListByCondi(mine, today, null, yrStart, 30, "L1", "1").Tables[0].Rows);
            Assert.Empty(new DpStatus().getDepositAutoTrMFDListByCondi(mine, today, null, yrStart, 90, "L1", "1").Tables[0].Rows);
            // An AcActiveState #RNWSTOP row takes the account off the auto-renewal list.
            TestDb.exec("INSERT INTO AcActiveState (AcActiveStateId, AcHeadId, AcSubId, EntityId, AcIn) VALUES ('" + TestDb.newId("AS") + "', '" + head + "', '" + id + "', '#RNWSTOP', 1)");
            Assert.Empty(new DpStatus().getDepositAutoRenewalMastListByCondi(mine, null, today, null, "L1", "1", yrStart).Tables[0].Rows);

            string renewBill = TestDb.newId("B"), transferBill = TestDb.newId("B");
            // Two system bills. Each list picks its own one by the report id in BillExtra: #DPARNW
            // for renewals, #TRMFD for matured-deposit transfers.
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt, BillNo, Un) VALUES ('" + renewBill + "', '" + today + "', 'AR/1', 'sys'), ('" + transferBill +
                "', '" + today + "', 'TR/1', 'sys');" +
                "INSERT INTO BillExtra (BillExtraId, BillmastId, ReportID) VALUES ('" + renewBill + "', '" + renewBill + "', '#DPARNW'), ('" + transferBill + "', '" +
                transferBill + "', '#TRMFD')");
            string bills = "Billmast.BillmastId IN ('" + renewBill + "', '" + transferBill + "')";
            Assert.Equal("AR/1", new DepositMast().getDepositAutoRenewTranList(bills).Tables[0].Rows.Cast<DataRow>().Single()["BillNo"]);
            DataRow transfer = new DepositMast().getDepositAutoTrMaturedAcTranList(bills).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "TR/1", "sys" }, new[] { transfer["BillNo"], transfer["UN"] });
        }
    }
}
