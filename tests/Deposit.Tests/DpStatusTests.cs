/*
 * Seeds ledger heads, deposit accounts, interest schedules and voucher lines straight into the
 * test database, then checks the positions, ledgers, dues, liens and interest that DpStatus,
 * DpInterest, DpInvStatus, RDBaseBl and TDBaseBl report as of a date. Each account is built in
 * order: its head, then the account under that head, then its schedule, then its posted lines. fd
 * and rd bundle those steps into fixed FD and RD set-ups. Heads, accounts, parties and bills all
 * take fresh ids from TestDb.newId, so tests share only branch L1 and the cash voucher subtype.
 * Expected figures come from month-plus-day or day-count accruals traced beside each test.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Deposit.Tests
{
    /// <summary>
    /// Account position, ledgers, instalment dues and liens. Accounts are seeded as rows and their
    /// deposits and payments posted as the voucher engine writes them (Billmast, Voucher, VoDepoDet).
    /// </summary>
    public class DpStatusTests
    {
        /// <summary>
        /// Financial-year start, passed as the last argument to the status, lien and multi-account
        /// ledger queries.
        /// </summary>
        private const string Yr = "2025-04-01";

        /// <summary>A product head of the type (deposit liabilities unless said) and its interest head; returns the head.</summary>
        private static string head(string actId, int intCalcType = 0)
        {
            // The interest head's id is "I" followed by this id; post depends on that prefix to
            // route interest elements.
            string id = TestDb.newId("H");
            // ON CONFLICT DO NOTHING lets every call seed the shared branch L1 (books from
            // 2020-04-01) and the '#VBCASH' subtype without failing once they exist. intCalcType
            // is stored in DpIntCalcType; sbInterestOnDailyProducts passes 1.
            TestDb.exec("INSERT INTO LocSec (LocSecId, Name, BookBeginDT) VALUES ('L1', 'Main', '2020-04-01') ON CONFLICT DO NOTHING;" +
                "INSERT INTO AllMast (AllMastId, Name, Pfix) VALUES ('#VBCASH', 'Cash', 'C') ON CONFLICT DO NOTHING;" +
                "INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, BalSheet, HasSubAc, DpIntCalcType) VALUES ('" + id + "', 'Head " + actId +
                "', '" + actId + "', '#ACMASDEPOSITLIABILITIES', 1, 1, " + intCalcType + "), ('I" + id + "', 'Interest on deposits', NULL, '#ACMASEXPENSES', 0, 0, 0)");
            return id;
        }

        /// <summary>A sub-account of the head opened on the date, with deposit terms given as column/value lists.</summary>
        private static string account(string head, string openDt, string cols, string values)
        {
            // Each account gets its own party, so getAssetByPartyMastID in fdPositionOnADate sees
            // only this one deposit.
            string id = TestDb.newId("A"), party = TestDb.newId("P");
            // The AcExtra and Deposit rows reuse the account id as their key, and the deposit's Dt
            // and IntFromDt both start at openDt. cols must be a bare column list and values its
            // matching SQL literals, because both are spliced in after a fixed comma.
            TestDb.exec("INSERT INTO PartyMast (PartyMastId, Name) VALUES ('" + party + "', 'Depositor');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Account, Name, PartyMastId, LocId, SecId, AcOpenDt, Type) VALUES ('" + id + "', '" + head +
                "', '" + id + "', 'Depositor', '" + party + "', 'L1', 'S1', '" + openDt + "', 3);" +
                "INSERT INTO AcExtra (AcExtraId, AcmastId) VALUES ('" + id + "', '" + id + "');" +
                "INSERT INTO Deposit (DepositId, AcmastId, Dt, IntFromDt, " + cols + ") VALUES ('" + id + "', '" + id + "', '" + openDt + "', '" +
                openDt + "', " + values + ")");
            return id;
        }

        /// <summary>
        /// Writes one DpIntShdl row of the same amount for each date; an empty date list writes
        /// none.
        /// </summary>
        private static void shedule(string ac, decimal amount, params string[] dates)
        {
            foreach (string dt in dates)
                TestDb.exec("INSERT INTO DpIntShdl (DpIntShdlId, AcmastId, Dt, Amount) VALUES ('" + TestDb.newId("S") + "', '" + ac + "', '" + dt + "', " + amount + ")");
        }

        /// <summary>A bill dated dt with one ledger line of the sub-account (on the ledger head, under its head); returns the bill (the line is 'V' + bill).</summary>
        private static string voucher(string ledger, string head, string ac, string dt, decimal dr, decimal cr)
        {
            // Every bill is a cash bill ('#1' under '#VBCASH') in branch L1, section S1, with bill
            // number 1; fdLedger reads the 'Cash' subtype name back through it.
            string bill = TestDb.newId("B");
            // The ledger line's id is 'V' + bill, which post uses to tie its VoDepoDet row to this
            // line.
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt, VcTypeId, VcTypeSubId, LocId, SecId, BillNo, TNo) VALUES ('" + bill + "', '" + dt +
                "', '#1', '#VBCASH', 'L1', 'S1', '1', 1);" +
                "INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Dr, Cr, Dt) VALUES ('V" + bill + "', '" + bill + "', '" + ledger +
                "', '" + head + "', '" + ac + "', " + dr + ", " + cr + ", '" + dt + "')");
            return bill;
        }

        /// <summary>
        /// Posts a deposit line as the voucher engine writes it: the ledger line (on the head, or on the
        /// interest head for an interest element) and its VoDepoDet line, with extra VoDepoDet values.
        /// </summary>
        private static void post(string head, string ac, string dt, string element, decimal dr, decimal cr, string cols = "", string values = "")
        {
            // '#PRINCIPLE' lines post to the head itself, and any other element posts to the
            // interest head 'I' + head seeded by head().
            string ledger = element == "#PRINCIPLE" ? head : "I" + head, bill = voucher(ledger, head, ac, dt, dr, cr);
            // The VoDepoDet row is keyed by the bill id and takes dt as EffectDt. cols and values
            // must each begin with ", " because they follow the fixed lists directly, e.g. ",
            // TillDt, IntRate" with ", '2025-07-01', 8".
            TestDb.exec("INSERT INTO VoDepoDet (VoDepoDetId, VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, ElementId, EffectDt, Dr, Cr" + cols + ") VALUES ('" +
                bill + "', 'V" + bill + "', '" + bill + "', '" + ledger + "', '" + head + "', '" + ac + "', '" + element + "', '" + dt + "', " + dr + ", " + cr + values + ")");
        }

        private static decimal dec(DataRow row, string column)
        {
            // A null column reads as 0, so an absent figure compares equal to zero.
            return row.IsNull(column) ? 0 : Convert.ToDecimal(row[column]);
        }

        /// <summary>A one-year FD of 10000 at 8% from 2025-04-01 with quarterly interest of 200, deposited, and the first quarter paid.</summary>
        private static string fd(out string fdHead, string cols = "", string values = "", int quarters = 4)
        {
            // quarters keeps the first n of the four quarterly dates. With 2, the schedule totals
            // 400, the cap that accruedInterestIsCappedAtTheScheduleTotal expects. Extra cols and
            // values must start with ", ".
            fdHead = head("#FD");
            string ac = account(fdHead, "2025-04-01", "IntShdlStartDt, MatDt, Prdy, DpAmt, IntRate, MatAmt, IntwlPrd, IntwlPrdType" + cols,
                "'2025-04-01', '2026-04-01', 1, 10000, 8, 10800, 3, 1" + values);
            shedule(ac, 200, new[] { "2025-07-01", "2025-10-01", "2026-01-01", "2026-04-01" }.Take(quarters).ToArray());
            // The 10000 opening deposit is a credit on the head.
            post(fdHead, ac, "2025-04-01", "#PRINCIPLE", 0, 10000);
            // The first quarter's 200 is a debit on the interest head, paid up to 2025-07-01 at
            // 8%.
            post(fdHead, ac, "2025-07-01", "#INT-NORMAL", 200, 0, ", TillDt, IntRate", ", '2025-07-01', 8");
            return ac;
        }

        private static DataRow status(string head, string ac, string dt)
        {
            // Queries branch L1 for one account and returns the first row of the first table; the
            // arguments after dt are the same in every test.
            return new DpStatus().getDpStatusByID(head, ac, "L1", dt, null, 1, false, "L1", "1", Yr).Tables[0].Rows[0];
        }

        /// <summary>A one-year RD of 1000 a month from 2025-04-01 (four instalments scheduled, penal interest 12%), paid on the dates.</summary>
        private static string rd(out string rdHead, params string[] paid)
        {
            rdHead = head("#RD");
            // IsCalcPint 1 with PintRate 12 switches on the 12% penal interest the penal tests
            // expect, and IntwlPrd 1 gives monthly instalments of 1000.
            string ac = account(rdHead, "2025-04-01", "IntShdlStartDt, MatDt, Prdy, DpAmt, InstAmt, IntRate, MatAmt, IntwlPrd, IntwlPrdType, IsCalcPint, PintRate",
                "'2025-04-01', '2026-04-01', 1, 1000, 1000, 8, 12500, 1, 1, 1, 12");
            // Only four monthly instalments are scheduled although maturity is a year away, so
            // dues and late days never go past July.
            shedule(ac, 1000, "2025-04-01", "2025-05-01", "2025-06-01", "2025-07-01");
            // Each paid date posts one full 1000 principal credit; part payments are posted
            // separately by the tests.
            foreach (string dt in paid) post(rdHead, ac, dt, "#PRINCIPLE", 0, 1000);
            return ac;
        }

        [Fact]
        public void fdPositionOnADate()
        {
            string fdHead, ac = fd(out fdHead);
            // The ConfigDet row names the ledger 'P' + head. The 300 credited to that ledger for
            // this account on 2025-10-01 is what the status then reports as _INTPAYABLE.
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, StrValue) VALUES ('" + fdHead + "', '#CM522', '" + fdHead + "', 'P" + fdHead + "')");
            voucher("P" + fdHead, fdHead, ac, "2025-10-01", 0, 300);
            // 2025-04-01 to 2025-12-01 is 8 months: 10000 × 8% × 8 / 12 = 533.33 accrued, 200
            // paid, 333.33 left. The first schedule date after 2025-12-01 is 2026-01-01.
            DataRow st = status(fdHead, ac, "2025-12-01");
            Assert.Equal(300m, dec(st, "_INTPAYABLE"));
            Assert.Equal(10000m, dec(st, "_Bal"));
            Assert.Equal(533.33m, dec(st, "_TOTINT"));
            Assert.Equal(200m, dec(st, "_TotPaidInt"));
            Assert.Equal(333.33m, dec(st, "_BalInt"));
            Assert.Equal(new DateTime(2025, 12, 1), (DateTime)st["_INTUPTODT"]);
            Assert.Equal(new DateTime(2026, 4, 1), (DateTime)st["MatDt"]);
            Assert.Equal(new DateTime(2026, 1, 1), (DateTime)st["NextIntShdlDt"]);
            string party = TestDb.scalar("SELECT PartyMastId FROM AcMast WHERE AcmastId = '" + ac + "'").ToString();
            // The party-wise asset query returns the same balance and unpaid interest, because
            // this party holds only this account.
            DataRow asset = new DpStatus().getAssetByPartyMastID(party, "2025-12-01", "L1", "1", Yr).Tables[0].Rows[0];
            Assert.Equal(10000m, dec(asset, "BAL"));
            Assert.Equal(333.33m, dec(asset, "_BALINT"));
        }

        [Fact]
        public void fdLedger()
        {
            string fdHead, ac = fd(out fdHead);
            // A 2000 debit on 2025-09-01 withdraws part of the principal.
            post(fdHead, ac, "2025-09-01", "#PRINCIPLE", 2000, 0);
            DpStatus dp = new DpStatus();
            // DrCrbal shows credits as positive and debits as negative: 10000 in, then -2000.
            DataRow[] ledger = dp.getDpPrinceTranLedger(fdHead, ac, "2025-12-01").Tables[0].Select();
            Assert.Equal(new[] { 10000m, -2000m }, ledger.Select(r => dec(r, "DrCrbal")));
            // The summarised principal rows carry Cr 10000 for the deposit and 0 for the
            // withdrawal. The second row's subtype name comes from the '#VBCASH' AllMast row
            // through the bill's VcTypeSubId.
            DataRow[] principal = dp.getDepositPrincipleSummerisedTransaction("VoDepoDetPr.AcSubId = '" + ac + "'").Tables[0].Select();
            Assert.Equal(new[] { 10000m, 0m }, principal.Select(r => dec(r, "Cr")));
            Assert.Equal("Cash", principal[1]["VcSubTypeName"]);
            // The interest row carries the 200 debit, the TillDt posted with it and the name of
            // the interest head seeded by head().
            DataRow interest = dp.getDepositInterestTransaction("VoDepoDetInt.AcSubId = '" + ac + "'").Tables[0].Rows[0];
            Assert.Equal(200m, dec(interest, "Dr"));
            Assert.Equal(new DateTime(2025, 7, 1), (DateTime)interest["TillDt"]);
            Assert.Equal("Interest on deposits", interest["IntAccount"]);
            Assert.Equal(2, dp.getDpAcDayWiseTransaction(fdHead, ac, "2025-04-01", "2025-12-01", null).Tables[0].Rows.Count);
            // With 2025-05-01 as the from date, the April deposit falls outside the range; the
            // first month row is September 2025 with the 2000 debit.
            DataRow month = dp.getDpAcMonthWiseTransaction(fdHead, ac, "2025-05-01", "2025-12-01").Tables[0].Rows[0];
            Assert.Equal(new object[] { 2025, 9, 2000m }, new[] { month["YR"], month["MN"], month["Dr"] });
        }

        [Fact]
        public void rdDuesOnADate()
        {
            string rdHead, ac = rd(out rdHead, "2025-04-01");
            // With only April paid, on 2025-05-15 the May instalment of 1000 is the single pending
            // month, due from 2025-05-01.
            DataRow due = new RDBaseBl().getRdDueListByCondi("DepositViewAll.AcParentId = '" + rdHead + "'", "#ALL", "2025-05-15", null, null, Yr).Tables[0].Rows[0];
            Assert.Equal(1000m, dec(due, "TotDmd"));
            Assert.Equal(1m, dec(due, "TotPendingMonth"));
            Assert.Equal(new DateTime(2025, 5, 1), (DateTime)due["DueFromDt"]);
            // getTDDueAmount gives the same 1000 due from the 2025-04-01 opening up to 2025-05-15.
            Assert.Equal(1000m, new TDBaseBl().getTDDueAmount(rdHead, ac, "L1", "2025-04-01", 1000, 1, 1, "2025-05-15", 0));
        }

        [Fact]
        public void depositPledgedToALoanIsListedAsLien()
        {
            string fdHead, ac = fd(out fdHead), loan = TestDb.newId("LN");
            // The loan's head has AcActId '#LOD', and PledgeDP ties the loan to this FD's head and
            // account; the lien queries start from the deposit side and follow that link.
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcActId) VALUES ('H" + loan + "', 'Loans on deposits', '#LOD');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Account, Name, AcOpenDt, Type, LocId) VALUES ('" + loan + "', 'H" + loan + "', 'LN/1', 'Depositor', '2025-05-01', 3, 'L1');" +
                "INSERT INTO Loan (LoanId, AcmastId, SancAmt) VALUES ('" + loan + "', '" + loan + "', 8000);" +
                "INSERT INTO PledgeDP (PledgeDPId, AcmastId, DpAcHeadId, DpAcSubId) VALUES ('" + loan + "', '" + loan + "', '" + fdHead + "', '" + ac + "')");
            // Disbursing 6000 as a debit on the loan makes its balance read -6000 in the lien
            // queries.
            voucher("H" + loan, "H" + loan, loan, "2025-05-01", 6000, 0);
            DpStatus dp = new DpStatus();
            DataRow lien = dp.getLeanedLoanAcListWithBal(ac, "2025-12-01", Yr).Tables[0].Rows[0];
            Assert.Equal(new object[] { "LN/1", "Loans on deposits", -6000m }, new[] { lien["LnAccount"], lien["LnAcParentName"], lien["BAL"] });
            // The liened-deposit row sets the FD's 10000 beside the loan balance and the 8000
            // sanctioned amount.
            DataRow liened = dp.getLienedDepositStatusByCondi("DepositViewAll.AcmastId = '" + ac + "'", "#ALL", "2025-12-01", null, Yr).Tables[0].Rows[0];
            Assert.Equal(new[] { 10000m, -6000m, 8000m }, new[] { dec(liened, "BAL"), dec(liened, "LNBAL"), dec(liened, "LnSancAmt") });
            // The 6000 repaid on 2025-11-01 clears the loan by 2025-12-01 but not as of
            // 2025-10-01, because the balance is taken as of the date given.
            voucher("H" + loan, "H" + loan, loan, "2025-11-01", 0, 6000);
            Assert.Equal(0m, dp.getLeanedLoanAcBal(ac, "2025-12-01", Yr));
            Assert.Equal(-6000m, dp.getLeanedLoanAcBal(ac, "2025-10-01", Yr));
        }

        [Fact]
        public void accruedInterestIsCappedAtTheScheduleTotal()
        {
            string fdHead, ac = fd(out fdHead, quarters: 2);
            // Eight months would accrue 533.33, but with only two 200 instalments scheduled,
            // accrued interest stops at their 400 total.
            Assert.Equal(400m, dec(status(fdHead, ac, "2025-12-01"), "_TOTINT"));
        }

        [Fact]
        public void fullyWithdrawnFdEarnsThePrematureRateUpToTheWithdrawal()
        {
            string fdHead, ac = fd(out fdHead);
            // The full 10000 is withdrawn on 2025-10-15, and the line carries a 6% rate in place
            // of the 8% contract rate.
            post(fdHead, ac, "2025-10-15", "#PRINCIPLE", 10000, 0, ", IntRate", ", 6");
            DataRow st = status(fdHead, ac, "2025-12-01");
            Assert.Equal(0m, dec(st, "_Bal"));
            Assert.Equal(new DateTime(2025, 10, 15), (DateTime)st["_LASTDRDATE"]);
            // 2025-04-01 to 2025-10-15 is 6 months and 14 days at 6%: 10000 × 6% × 6 / 12 = 300,
            // plus 600 × 14 / 365 = 23.01, giving 323.01. Less the 200 paid, that leaves 123.01.
            Assert.Equal(323.01m, dec(st, "_TOTINT"));
            Assert.Equal(123.01m, dec(st, "_BalInt"));
        }

        [Fact]
        public void rdPenalInterestOnLateInstalments()
        {
            // April is paid on time and May is paid late on 2025-06-10, while June and July stay
            // unpaid.
            string rdHead, ac = rd(out rdHead, "2025-04-01", "2025-06-10");
            // The 10 of penal interest received is a credit on the interest head.
            post(rdHead, ac, "2025-07-10", "#INT-PENAL", 0, 10);
            DataRow pint = new DpStatus().getPenalInterestAmount(rdHead, ac, "2025-07-15").Tables[0].Rows[0];
            // 12% on 1000 for 40 + 44 + 14 days late (May paid 10 June, June and July unpaid)
            Assert.Equal(32.22m, Math.Round(dec(pint, "_TOTPINT"), 2));
            // The 98 late days give 1000 × 12% × 98 / 365 = 32.22; the 10 received leaves 22.22.
            Assert.Equal(10m, dec(pint, "_TOTPINTRCVD"));
            Assert.Equal(22.22m, Math.Round(dec(pint, "_BALPINT"), 2));
        }

        [Fact]
        public void rdPartReceiptPaysNoInstalmentUntilItIsMadeUp()
        {
            string rdHead, ac = rd(out rdHead, "2025-04-01");
            // Half an instalment on 2025-05-01 leaves May still late: 133 days × 1000 × 12% / 365
            // = 43.73.
            post(rdHead, ac, "2025-05-01", "#PRINCIPLE", 0, 500);
            // May, June and July unpaid: 75 + 44 + 14 days at 12% on 1000
            Assert.Equal(43.73m, Math.Round(dec(new DpStatus().getPenalInterestAmount(rdHead, ac, "2025-07-15").Tables[0].Rows[0], "_TOTPINT"), 2));
            // The second 500 completes May's instalment on 2025-06-10, which ends May's late days
            // on that date.
            post(rdHead, ac, "2025-06-10", "#PRINCIPLE", 0, 500);
            // May made up on 10 June: 40 + 44 + 14 days
            Assert.Equal(32.22m, Math.Round(dec(new DpStatus().getPenalInterestAmount(rdHead, ac, "2025-07-15").Tables[0].Rows[0], "_TOTPINT"), 2));
        }

        [Fact]
        public void sbInterestOnDailyProducts()
        {
            // Interest calculation type 1 on the head, a 4% rate and no fixed deposit amount.
            string sbHead = head("#SB", 1), ac = account(sbHead, "2025-04-01", "DpAmt, IntRate", "0, 4");
            post(sbHead, ac, "2025-04-01", "#PRINCIPLE", 0, 10000);
            post(sbHead, ac, "2025-07-01", "#PRINCIPLE", 0, 5000);
            // The 3000 debit on 2025-10-01 brings the balance to 12000.
            post(sbHead, ac, "2025-10-01", "#PRINCIPLE", 3000, 0);
            // 10000 x 91 days + 15000 x 92 + 12000 x 92 (to 31 December inclusive) at 4%
            DataRow interest = new DpInterest().getDpIntStatusByDpIntCalcType(sbHead, ac, "L1", null, "2025-04-01", "2025-12-31", 4).Tables[0].Rows[0];
            // The daily products total 3394000, and 3394000 × 4% / 365 = 371.95, which the result
            // gives as 372.
            Assert.Equal(372m, dec(interest, "INTAMOUNT"));
        }

        [Fact]
        public void bonusDueIsNetOfBonusPaid()
        {
            // BonusAplcbl 1 and BonusIntRate 1 add a 1% bonus on the one-year FD: 10000 × 1% = 100
            // in all.
            string fdHead, ac = fd(out fdHead, ", BonusAplcbl, BonusIntRate", ", 1, 1");
            // The 60 of bonus paid at maturity is a debit on the interest head.
            post(fdHead, ac, "2026-04-01", "#INT-BONUS", 60, 0);
            DataRow st = status(fdHead, ac, "2026-04-15");
            Assert.Equal(60m, dec(st, "_TotPaidBonusInt"));
            // The bonus still due is the 100 less the 60 paid, which is 40.
            Assert.Equal(40m, dec(st, "_TotBonusInt"));
        }

        [Fact]
        public void fdWithNoInterestFromDateEarnsFromItsOpening()
        {
            string fdHead, ac = fd(out fdHead);
            // With IntFromDt cleared, the status accrues from the account's opening date,
            // 2025-04-01.
            TestDb.exec("UPDATE Deposit SET IntFromDt = NULL WHERE AcmastId = '" + ac + "'");
            // To 2025-06-15 that is 2 months and 14 days at 8%: 133.333 + 800 × 14 / 365 = 30.685,
            // which rounds to 164.02.
            Assert.Equal(164.02m, dec(status(fdHead, ac, "2025-06-15"), "_TOTINT"));
        }

        [Fact]
        public void penalInterestReceivedOnAnInvestmentIsNetOfReversals()
        {
            string invHead, ac = fd(out invHead);
            // Re-parents the head under '#ACMASINVINDEPOSITS', the case that DpInvStatus is
            // queried for.
            TestDb.exec("UPDATE AcMast SET AcSuperId = '#ACMASINVINDEPOSITS' WHERE AcmastId = '" + invHead + "'");
            post(invHead, ac, "2025-08-01", "#INT-PENAL", 30, 0);
            post(invHead, ac, "2025-09-01", "#INT-PENAL", 0, 10);
            // Here penal interest received is the debit side, net of credits: 30 - 10 = 20.
            Assert.Equal(20m, dec(new DpInvStatus().getPenalInterestAmount(invHead, ac, "2025-12-01").Tables[0].Rows[0], "_TOTPINTRCVD"));
        }

        [Fact]
        public void multiAccountLedgerKeepsABillWithNoNarration()
        {
            string fdHead, ac = fd(out fdHead);
            // The bills that voucher() writes carry no narration, and the FD's 10000 opening
            // credit still appears as the first line.
            DataRow line = new DpStatus().getDpMultiAcSubLedger("2025-04-01", "2025-12-01", "L1", "#ALL", "DEPOSITVIEWALL.AcmastId = '" + ac + "'", Yr).Tables[0].Rows[0];
            Assert.Equal(10000m, dec(line, "CR"));
        }
    }
}
