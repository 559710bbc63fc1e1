/*
 * Tests that the deposit and investment voucher validators accept or refuse vouchers against
 * account state built in the test database. Each test makes its own heads and accounts through raw
 * SQL with fresh ids. It adds any freeze, pledge, schedule or setting rows, then builds an
 * in-memory voucher, runs the validator and compares the logged messages. Opening balances are
 * posted on 2026-11-02, after accounts open on 2026-11-01 and before the 2026-12-10 voucher, so
 * they count in every check. The last test instead saves an investment account and reads its
 * ledger.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class VoucherTests
    {
        /// <summary>
        /// Makes a Type 2 head whose AcActId and AcSuperId come from the caller. Its name is "Head
        /// " plus the prefix, which is why expected messages contain "Head SB" or "Head LN".
        /// </summary>
        private static string newHead(string prefix, string actId, string superId)
        {
            string head = TestDb.newId(prefix);
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, Pfix, AcActId, AcSuperId, Type) VALUES ('" + head + "', 'Head " + prefix + "', '" + prefix +
                "', '" + actId + "', '" + superId + "', 2)");
            return head;
        }

        /// <summary>A posted bill of one line on the account of the head (AcmastId = AcHeadId).</summary>
        private static void post(string head, string sub, decimal dr, decimal cr)
        {
            // The same new id serves as both BillmastId and VoucherId. It keeps each posting apart
            // from every other test's.
            string bill = TestDb.newId("BL");
            TestDb.exec("INSERT INTO Billmast (BillmastId, Dt, VcTypeId) VALUES ('" + bill + "', '2026-11-02', '#1');" +
                "INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Dr, Cr) VALUES ('" + bill + "', '" + bill + "', '" + head + "', '" +
                head + "', '" + sub + "', " + dr + ", " + cr + ")");
        }

        /// <summary>A live sub-account (number = its id) of the head with its deposit terms and a balance.</summary>
        private static string newAccount(string head, decimal balance, int isCqFacilty = 0)
        {
            string sub = TestDb.newId("AC");
            TestDb.exec("INSERT INTO AcMast (AcmastId, AcParentId, Account, Name, Type, LocId, AcOpenDt) VALUES ('" + sub + "', '" + head + "', '" + sub +
                "', 'Asha', 3, 'L1', '2026-11-01');" +
                "INSERT INTO AcExtra (AcExtraId, AcmastId) VALUES ('" + sub + "', '" + sub + "');" +
                "INSERT INTO Deposit (DepositId, AcmastId, DpAmt, IsCqFacilty) VALUES ('" + sub + "', '" + sub + "', 10000, " + isCqFacilty + ")");
            // A positive balance is posted as a credit and a negative one as a debit. For example,
            // -3000 gives Dr 3000, Cr 0. A zero balance still posts a line of zeros.
            post(head, sub, balance < 0 ? -balance : 0, balance > 0 ? balance : 0);
            return sub;
        }

        /// <summary>
        /// Ties a numeric value to a head under a ConfigMast id. The tests use #CM164 as the
        /// product minimum, #CM168 as the cheque-book minimum and #CM200 as the amount getInvestAct
        /// returns.
        /// </summary>
        private static void setting(string configId, string head, decimal value)
        {
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + TestDb.newId("CD") + "', '" + configId + "', '" +
                head + "', " + value + ")");
        }

        /// <summary>
        /// A ":n" suffix makes a decimal column, ":i" makes an int column, and anything else makes
        /// a string. For example, "Cr:n" adds decimal column Cr and "BillmastId" adds a string
        /// column.
        /// </summary>
        private static DataTable table(DataSet ds, string name, string columns)
        {
            DataTable t = ds.Tables.Add(name);
            foreach (string c in columns.Split(' '))
                t.Columns.Add(c.Split(':')[0], c.EndsWith(":n") ? typeof(decimal) : c.EndsWith(":i") ? typeof(int) : typeof(string));
            return t;
        }

        /// <summary>A voucher DataSet as the voucher engine builds it, dated 2026-12-10; trType '#ACCLOSE' makes it a closure.</summary>
        private static DataSet voucher(string vcType, string trType = "#DPDEPOSIT")
        {
            // Only Billmast and Vomast get a row here; line() and the tests fill the detail
            // tables.
            DataSet ds = new DataSet();
            table(ds, "Billmast", "BillmastId Dt VoFormType:i VcTypeId").Rows.Add(TestDb.newId("BL"), "2026-12-10", 1, vcType);
            table(ds, "Vomast", "VoMastId VoTrTypeId").Rows.Add("VM1", trType);
            table(ds, "VoDepoDet", "BillmastId VoMastId AcmastId AcHeadId AcSubId ElementId VoDepoRefId LocId SecId Cr:n Dr:n R:i IsF60Rcv:i IsF61Rcv:i");
            table(ds, "Voucher", "AcmastId AcHeadId AcSubId Dr:n Cr:n R:i");
            table(ds, "VoLoanDet", "AcMastId AcHeadId AcSubId ElementID Cr:n");
            table(ds, "VoTdsDet", "AcSubId TdsCr:n");
            return ds;
        }

        private static DataSet line(DataSet ds, string head, string sub, decimal dr, decimal cr)
        {
            // VoDepoDet lists Cr before Dr, so cr is passed first here while Voucher takes dr
            // first. The bill id is read back from the single Billmast row.
            ds.Tables["VoDepoDet"].Rows.Add(ds.Tables["Billmast"].Rows[0]["BillmastId"], "VM1", head, head, sub, "#PRINCIPLE", null, "L1", "S1", cr, dr, 0, 0, 0);
            ds.Tables["Voucher"].Rows.Add(head, head, sub, dr, cr, 0);
            // Returning the DataSet lets calls chain, as the two-account investment test does.
            return ds;
        }

        /// <summary>Runs the check; returns the logged messages (none when valid).</summary>
        private static string[] check(VoucherDepoBase validator, DataSet ds)
        {
            ErrorData errors = new ErrorData();
            // Validates as a new entry within the financial year 2026-04-01 to 2027-03-31.
            bool valid = validator.voucherdepoInvTranValidate(ds, null, EntryEnum.New, errors, "2026-04-01", "2027-03-31", null);
            // Each message becomes "field|message", so a message logged with an empty field starts
            // with "|".
            string[] messages = errors.Rows.Cast<DataRow>().Select(r => r[ErrorData.FIELD_FLD] + "|" + r[ErrorData.MESSAGE_FLD]).ToArray();
            // Ties the validator's result to the log: false must come with messages, true with
            // none.
            Assert.Equal(valid, messages.Length == 0);
            return messages;
        }

        /// <summary>
        /// Super id for deposit heads, the RD head included.
        /// </summary>
        private const string SB = "#ACMASDEPOSITLIABILITIES";

        [Fact]
        public void withdrawalFromAFrozenAccountIsRefusedAndAValidVoucherPasses()
        {
            // Balance 1000 with a freeze requiring 600. Withdrawing 500 leaves 500 and is refused;
            // withdrawing 300 leaves 700 and passes.
            string head = newHead("SB", "#SB", SB);
            string sub = newAccount(head, 1000m);
            TestDb.exec("UPDATE AcExtra SET FreezeType = 1 WHERE AcmastId = '" + sub + "';" +
                "INSERT INTO AcFreezeMast (AcFreezeMastId, Dt, AcHeadId, AcSubId, EffectDt, IsMinBal, MinBalAmt, FreezeType, TNo) VALUES ('" + sub + "', '2026-12-01', '" +
                head + "', '" + sub + "', '2026-12-01', 1, 600, 1, 1)");
            Assert.Equal(new[] { "|A/c.No. " + sub + " Is Freezed And Minimum 600.00 Balance Maintain is required,Current Payment Amount is not Valid,Verify" },
                check(new VoucherDeposit(), line(voucher("#2"), head, sub, 500m, 0)));
            Assert.Empty(check(new VoucherDeposit(), line(voucher("#2"), head, sub, 300m, 0)));
        }

        [Fact]
        public void closureNeedsTheWholeBalanceAndNoShadowBalance()
        {
            string head = newHead("SB", "#SB", SB);
            string sub = newAccount(head, 1000m);
            // A closure of 800 out of 1000 leaves 200 behind and is reported under #CM326.
            string[] left = check(new VoucherDeposit(), line(voucher("#2", "#ACCLOSE"), head, sub, 800m, 0));
            Assert.Single(left);
            Assert.StartsWith("#CM326|", left[0]);
            Assert.EndsWith(" A/c No." + sub, left[0]);
            // A 50 credit in PmcDet dated the day before the voucher makes even a full 1000
            // closure report a shadow balance.
            TestDb.exec("INSERT INTO PmcDet (PmcDetId, AcmastId, AcSubId, Dt, Cr) VALUES ('" + sub + "', '" + head + "', '" + sub + "', '2026-12-09', 50)");
            Assert.Equal(new[] { "|Shadow Balance found in A/c No.: Head SB " + sub }, check(new VoucherDeposit(), line(voucher("#2", "#ACCLOSE"), head, sub, 1000m, 0)));
        }

        [Fact]
        public void withdrawalKeepsTheMinimumBalanceOfTheProduct()
        {
            string head = newHead("SB", "#SB", SB);
            // The minimum is 500 and the cheque minimum is 100. Withdrawing 600 from 1000 leaves
            // 400, which is below 500 and logs #CM165.
            setting("#CM164", head, 500m);
            setting("#CM168", head, 100m);
            string[] below = check(new VoucherDeposit(), line(voucher("#2"), head, newAccount(head, 1000m), 600m, 0));
            Assert.Single(below);
            Assert.StartsWith("#CM165|", below[0]);
            // with a cheque book the product's cheque minimum (#CM168) applies
            Assert.Empty(check(new VoucherDeposit(), line(voucher("#2"), head, newAccount(head, 1000m, 1), 600m, 0)));
        }

        [Fact]
        public void lienedDepositPaysOnlyWithItsLoansRepaidAndNoLocker()
        {
            string head = newHead("SB", "#SB", SB);
            string sub = newAccount(head, 20000m);
            string loanHead = newHead("LN", "#LOAN", "#ACMASLOANS");
            // Two loans of 3000 and 2000 are both secured on the same 20000 deposit through
            // PledgeDP.
            string loanA = newAccount(loanHead, -3000m), loanB = newAccount(loanHead, -2000m);
            TestDb.exec("INSERT INTO PledgeDP (PledgeDPId, AcmastId, DpAcHeadId, DpAcSubId) VALUES ('" + loanA + "', '" + loanA + "', '" + head + "', '" + sub +
                "'), ('" + loanB + "', '" + loanB + "', '" + head + "', '" + sub + "')");
            // Builds a new voucher, with a new bill id, for each case. Only loans with a positive
            // repayment get a VoLoanDet row.
            Func<decimal, decimal, DataSet> withdrawal = (repayA, repayB) =>
            {
                DataSet ds = line(voucher("#2"), head, sub, 10000m, 0);
                if (repayA > 0) ds.Tables["VoLoanDet"].Rows.Add(loanHead, loanHead, loanA, "#PRINCIPLE", repayA);
                if (repayB > 0) ds.Tables["VoLoanDet"].Rows.Add(loanHead, loanHead, loanB, "#PRINCIPLE", repayB);
                return ds;
            };
            // With nothing repaid, the single #CM378 message names loanA, not loanB.
            string[] none = check(new VoucherDeposit(), withdrawal(0, 0));
            Assert.Single(none);
            Assert.StartsWith("#CM378|", none[0]);
            Assert.EndsWith("Deposit A/c No." + sub + " Loan A/c :Head LN " + loanA, none[0]);
            // the loan short of its balance is the one named
            string[] part = check(new VoucherDeposit(), withdrawal(3000m, 1000m));
            Assert.Single(part);
            Assert.EndsWith(" Loan A/c :Head LN " + loanB, part[0]);
            Assert.Empty(check(new VoucherDeposit(), withdrawal(3000m, 2000m)));
            // a deposit pledged to a locker account stays refused
            string locker = newAccount(newHead("LK", "#LOCKER", "#ACMASLOCKER"), 0);
            TestDb.exec("INSERT INTO AcRent (AcRentId, AcmastId) VALUES ('" + locker + "', '" + locker + "');" +
                "INSERT INTO PledgeDP (PledgeDPId, AcmastId, DpAcHeadId, DpAcSubId) VALUES ('" + locker + "', '" + locker + "', '" + head + "', '" + sub + "')");
            Assert.Equal(new[] { "|Deposit A/c " + sub + " Is leaned to Locker A/c No: " + locker }, check(new VoucherDeposit(), withdrawal(3000m, 2000m)));
        }

        [Fact]
        public void rdReceiptsMayNotExceedTheInstalmentSchedule()
        {
            string head = newHead("RD", "#RD", SB);
            string sub = newAccount(head, 1100m);
            // Twelve instalments of 100, the first on 2026-12-01 and then every 30 days, using
            // PostgreSQL date arithmetic and generate_series. They total 1200.
            TestDb.exec("INSERT INTO DpIntShdl (DpIntShdlId, AcmastId, Dt, Amount) SELECT '" + sub + "' || n, '" + sub +
                "', DATE '2026-11-01' + n * 30, 100 FROM generate_series(1, 12) n");
            // The balance is 1100. Receiving 200 brings it to 1300, above 1200, and is refused;
            // receiving 100 reaches exactly 1200 and passes.
            Assert.Equal(new[] { "|RD A/c.No.:" + sub + " Total Receipt Exceeds Total Installment amount,Verify" },
                check(new VoucherDeposit(), line(voucher("#1"), head, sub, 0, 200m)));
            Assert.Empty(check(new VoucherDeposit(), line(voucher("#1"), head, sub, 0, 100m)));
        }

        [Fact]
        public void investmentWithdrawalKeepsEachProductsOwnMinimum()
        {
            // Investments carry debit balances, so both accounts hold -5000 and the withdrawals
            // are credits.
            string headA = newHead("IA", "#SB", "#ACMASINVINDEPOSITS"), headB = newHead("IB", "#SB", "#ACMASINVINDEPOSITS");
            setting("#CM164", headA, 1000m);
            string subA = newAccount(headA, -5000m), subB = newAccount(headB, -5000m);
            // A keeps 500 against its 1000 minimum and fails. B keeps 200 but has no #CM164
            // setting, so only subA is named.
            DataSet ds = line(line(voucher("#2"), headA, subA, 0, 4500m), headB, subB, 0, 4800m);
            string[] messages = check(new VoucherInvestment(), ds);
            Assert.Single(messages);
            Assert.StartsWith("#CM165|", messages[0]);
            Assert.EndsWith(" A/c No." + subA, messages[0]);
        }

        [Fact]
        public void investmentDepositIsSavedAndItsLedgerRead()
        {
            string head = newHead("INV", "#FD", "#ACMASINVINDEPOSITS");
            // The numbering row has prefix "INV/" and LastNo 0, so the first saved account should
            // be numbered INV/1.
            TestDb.exec("INSERT INTO Nomast (NomastId, AcParentId, Pfix, LastNo) VALUES ('" + head + "', '" + head + "', 'INV/', 0);" +
                "INSERT INTO PartyMast (PartyMastId, Name) VALUES ('" + head + "', 'District Bank')");
            setting("#CM200", head, 50000m);
            // The head id is passed in lower case, and the amount set under #CM200 is still
            // expected back.
            Assert.Equal(50000, new InvestMast().getInvestAct(head.ToLower()).dpAmt);

            DepositMastDS ds = new DepositMastDS();
            // Ids are assigned before the blank rows are added.
            BusinessRules.BusinessHelper.SetPrimaryId(ds);
            DataRow ac = blank(ds, "AcMast");
            ac["AcParentId"] = head; ac["AcOpenDt"] = "2026-12-01"; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PhId"] = "L1"; ac["PartyMastId"] = head;
            blank(ds, "AcmastK");
            blank(ds, "AcExtra")["OperateType"] = 1;
            blank(ds, "AcIntDet");
            DataRow dp = blank(ds, "Deposit");
            dp["Dt"] = "2026-12-01"; dp["IntFromDt"] = "2026-12-01"; dp["MatDt"] = "2027-12-01"; dp["Prdy"] = 1; dp["DpAmt"] = 50000m; dp["IntRate"] = 8m;
            ErrorData errors = new ErrorData();
            // On failure, the assertion shows the logged messages joined by "; ".
            Assert.True(new InvestMast().insert(ds, errors, "L1", "1", "2026-04-01", 0), string.Join("; ", errors.Rows.Cast<DataRow>().Select(r => r["Message"])));
            string sub = ac["AcmastId"].ToString();
            Assert.Equal("INV/1", TestDb.scalar("SELECT Account FROM AcMast WHERE AcmastId = '" + sub + "'"));
            // Saving the account must write no IntTran rows.
            Assert.Equal(0L, Convert.ToInt64(TestDb.scalar("SELECT COUNT(*) FROM IntTran WHERE AcmastId = '" + sub + "'")));

            // The ledger read is the one 50000 debit posted on 2026-11-02. A cut-off of 2026-12-31
            // includes it, while 2026-11-01 falls before it and returns no rows.
            post(head, sub, 50000m, 0);
            DataTable ledger = new DpInvStatus().getInvPrinceTranLedger(head, sub, "2026-12-31").Tables[0];
            Assert.Single(ledger.Rows);
            Assert.Equal(50000m, (decimal)ledger.Rows[0]["DrCrbal"]);
            Assert.Empty(new DpInvStatus().getInvPrinceTranLedger(head, sub, "2026-11-01").Tables[0].Rows);
        }

        /// <summary>
        /// The row is blanked by Utility.setBlankRow and added to its table before being returned,
        /// so callers set fields on a row already in the DataSet.
        /// </summary>
        private static DataRow blank(DataSet ds, string table)
        {
            DataRow row = ds.Tables[table].NewRow();
            Utility.setBlankRow(row, 0);
            ds.Tables[table].Rows.Add(row);
            return row;
        }
    }
}
