/*
 * Exercises the freeze and active-state rules of AcFreeze and AcActive against a test database
 * seeded with raw SQL through TestDb. Helpers insert a head and live sub-accounts, build one-row
 * freeze or state datasets, and run inserts through save, which turns the boolean result and the
 * ErrorData rows into an empty string or the first message. Tests then pin exact validation texts,
 * the FreezeType and ActiveType values read back from AcExtra after insert, update and delete, and
 * the date-driven lists and batch runs. Fresh ids per test keep other tests' rows out of each
 * filter.
 */
using System;
using System.Data;
using BusinessRules;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class AccountStatusTests
    {
        /// <summary>
        /// Each test gets its own head (Type 2, prefix FD), so list queries filtered by the head id
        /// see only that test's accounts.
        /// </summary>
        private static string newHead()
        {
            string headId = TestDb.newId("HD");
            TestDb.exec("INSERT INTO AcMast (AcMastId, Account, Name, Pfix, Type) VALUES ('" + headId + "', 'FD', 'Fixed deposits', 'FD', 2)");
            return headId;
        }

        /// <summary>A live sub-account of the head in the branch, with its AcExtra row, a deposit row and an opening credit.</summary>
        private static string newAccount(string headId, string locId, string openDt, string riskCode)
        {
            // Writes four rows in one batch, all under the same id: the AcMast sub-account (Type
            // 3) under the head, the AcExtra row whose FreezeType and ActiveType the tests read
            // back, a Deposit row carrying the risk code, and an AcOp opening credit of 1000, the
            // BAL the batch test later expects.
            string acId = TestDb.newId("AC");
            TestDb.exec("INSERT INTO AcMast (AcMastId, AcParentId, Account, Name, Vcno, Type, LocId, AcOpenDt) VALUES ('" + acId + "', '" + headId +
                "', '" + acId + "', 'Asha', 1, 3, '" + locId + "', '" + openDt + "');" +
                "INSERT INTO AcExtra (AcExtraId, AcmastId) VALUES ('" + acId + "', '" + acId + "');" +
                "INSERT INTO Deposit (DepositId, AcmastId, RiskCode) VALUES ('" + acId + "', '" + acId + "', '" + riskCode + "');" +
                "INSERT INTO AcOp (AcOpId, AcmastId, OpCr) VALUES ('" + acId + "', '" + acId + "', 1000)");
            return acId;
        }

        private static object extra(string column, string acId)
        {
            return TestDb.scalar("SELECT " + column + " FROM AcExtra WHERE AcmastId = '" + acId + "'");
        }

        /// <summary>
        /// Rows.Add assigns the values by column position, so their order must follow the table's
        /// columns; the tests rely on 500 arriving as MinBalAmt and pass freezeType 1 to freeze and
        /// 0 to de-freeze.
        /// </summary>
        private static AcFreezeDS freezeEntry(string headId, string acId, string effectDt, int freezeType)
        {
            AcFreezeDS ds = new AcFreezeDS();
            ds.Tables[AcFreezeMastTable.TABLE].Rows.Add(TestDb.newId("FZ"), effectDt, headId, acId, "Court order", effectDt, 1, 500m, freezeType, 0, "#ACFREEZE",
                0, 0, BusinessHelper.getTranNumber());
            return ds;
        }

        /// <summary>
        /// Values are positional here too; the tests use activeType 0, 1 and 2 for active, inactive
        /// and dormant, 8 with entity #RNWSTOP for stopping auto-renewal, and lnRecoveryCode N, U
        /// or L, with null leaving the last recovery code as it was.
        /// </summary>
        private static AcActiveStateDS stateEntry(string headId, string acId, string dt, int activeType, string entityId, string lnRecoveryCode)
        {
            AcActiveStateDS ds = new AcActiveStateDS();
            ds.Tables[AcActiveStateTable.TABLE].Rows.Add(TestDb.newId("AS"), headId, acId, dt, activeType, lnRecoveryCode, entityId, 0, 0, "#ACACTIVE", "U1", "Clerk",
                0, 0, BusinessHelper.getTranNumber());
            return ds;
        }

        /// <summary>Saves the entry; returns "" when saved, else the first validation message.</summary>
        private static string save(Func<ErrorData, bool> post)
        {
            ErrorData errors = new ErrorData();
            bool saved = post(errors);
            // Fails the test whenever the return value and the error rows disagree, such as false
            // with no message or true with one.
            Assert.Equal(saved, errors.Rows.Count == 0);
            return saved ? string.Empty : errors.Rows[0][ErrorData.MESSAGE_FLD].ToString();
        }

        [Fact]
        public void freezeSetsTheLastFreezeStatusAndAcExtraFreezeType()
        {
            string headId = newHead();
            string acId = newAccount(headId, "L1", "2024-01-10", "L");
            AcFreeze freeze = new AcFreeze();
            AcFreezeDS ds = freezeEntry(headId, acId, "2026-11-01", 1);
            // Column 0 holds the id freezeEntry generated, kept to compare with
            // getLastAcFreezeMastId after the insert.
            string freezeId = ds.Tables[0].Rows[0][0].ToString();
            Assert.True(freeze.insert(ds, new ErrorData()));

            DataRow last = freeze.getAcFreezeLastStatus(acId).Tables[0].Rows[0];
            Assert.Equal(1, last["FreezeType"]);
            Assert.Equal(500m, last["MinBalAmt"]);
            Assert.Equal(freezeId, freeze.getLastAcFreezeMastId(acId));
            Assert.Equal(1, extra("FreezeType", acId));
            Assert.Equal(acId, freeze.getAcFreezeMastList("AcFreezeMast.AcSubId = '" + acId + "'").Tables[0].Rows[0]["Account"]);
        }

        [Fact]
        public void markingAnAccountInactiveSetsAcExtraActiveType()
        {
            string headId = newHead();
            string acId = newAccount(headId, "L1", "2024-01-10", "L");
            AcActive active = new AcActive();
            Assert.True(active.insert(stateEntry(headId, acId, "2026-11-01", 1, null, null), new ErrorData()));

            Assert.Equal(1, extra("ActiveType", acId));
            Assert.Equal(1, active.getLastActiveType(acId, "2026-12-01", "1=1"));
            Assert.Equal(acId, active.getAcActiveStateMastList("AcActiveState.AcSubId = '" + acId + "'").Tables[0].Rows[0]["Account"]);
        }

        [Fact]
        public void freezeAndDefreezeFollowTheLastEntryAndADeleteRestoresTheStateBefore()
        {
            string headId = newHead();
            string acId = newAccount(headId, "L1", "2024-01-10", "L");
            AcFreeze freeze = new AcFreeze();
            // A de-freeze (type 0) is refused while the account has never been frozen.
            Assert.Equal("This is not a freezed account , So Defreezing is not allowed..", save(e => freeze.insert(freezeEntry(headId, acId, "2026-10-01", 0), e)));

            AcFreezeDS frozen = freezeEntry(headId, acId, "2026-10-01", 1);
            Assert.Equal("", save(e => freeze.insert(frozen, e)));
            // A second freeze is refused because the latest entry is already a freeze.
            Assert.Equal("This account is already Freezed,Verify Old Entry", save(e => freeze.insert(freezeEntry(headId, acId, "2026-10-05", 1), e)));

            AcFreezeDS defrozen = freezeEntry(headId, acId, "2026-11-01", 0);
            Assert.Equal("", save(e => freeze.insert(defrozen, e)));
            Assert.Equal(0, extra("FreezeType", acId));
            // This refusal, coming after a real de-freeze, has a different text from the one at
            // the start of the test, and each is compared character for character.
            Assert.Equal("This is not a freezed account , So Defreezing is not allowed,Veriy old entry",
                save(e => freeze.insert(freezeEntry(headId, acId, "2026-11-05", 0), e)));
            // An older freeze can no longer be edited once the account is de-frozen.
            AcFreezeDS old = new AcFreezeDS();
            freeze.fillByID(old, frozen.Tables[0].Rows[0][0].ToString());
            old.Tables[AcFreezeMastTable.TABLE].Rows[0][AcFreezeMastTable.MINBALAMT_FLD] = 800m;
            Assert.Equal("This is not a freezed account, So DeFreezing is not allowed ,Verify Old Entry", save(e => freeze.update(old, e)));

            // Deleting the de-freeze leaves the account frozen again, by the freeze before it.
            AcFreezeDS last = new AcFreezeDS();
            // The last entry is now the de-freeze, so this delete removes it and not the freeze.
            freeze.fillByID(last, freeze.getLastAcFreezeMastId(acId));
            Assert.True(freeze.delete(last, new ErrorData()));
            // No rows for the deleted id show the de-freeze row itself is gone, not only its
            // effect.
            Assert.Equal(0, freeze.getentityproperty(defrozen.Tables[0].Rows[0][0].ToString()).Tables[0].Rows.Count);
            Assert.Equal(1, extra("FreezeType", acId));
            Assert.Equal(frozen.Tables[0].Rows[0][0].ToString(), freeze.getLastAcFreezeMastId(acId));
        }

        [Fact]
        public void activeStateChangesAreRefusedWhenTheAccountIsAlreadyInThatState()
        {
            string headId = newHead();
            string acId = newAccount(headId, "L1", "2024-01-10", "L");
            AcActive active = new AcActive();
            Assert.Equal("This is Active Account,DeActivation is not required,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-01", 0, null, null), e)));
            Assert.Equal("This is not Auto renew stopped Account,So Revoke Auto renew stop is not required,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-01", 0, "#ACTRNWSTOP", null), e)));

            // Inactive, inactive again, dormant, then inactive: each refusal follows the latest
            // ActiveType, so re-inactivation is refused and so is going back from dormant to
            // inactive.
            Assert.Equal("", save(e => active.insert(stateEntry(headId, acId, "2026-10-01", 1, null, null), e)));
            Assert.Equal("This is already InActive Account,Re InActivation is not required,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-02", 1, null, null), e)));
            AcActiveStateDS dormant = stateEntry(headId, acId, "2026-10-03", 2, null, null);
            Assert.Equal("", save(e => active.insert(dormant, e)));
            Assert.Equal("This is already Dormant Account,InActivation is restricted,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-04", 1, null, null), e)));

            // Stopping auto-renewal is kept apart from the account's own state.
            Assert.Equal("", save(e => active.insert(stateEntry(headId, acId, "2026-10-05", 8, "#RNWSTOP", null), e)));
            // ActiveType stays 2 (dormant) after the auto-renew stop entry.
            Assert.Equal(2, extra("ActiveType", acId));
            Assert.Equal("This Account auto renewal feature already stopped, Verify account number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-06", 8, "#RNWSTOP", null), e)));

            // Deleting the dormant entry takes the account back to inactive.
            AcActiveStateDS saved = new AcActiveStateDS();
            active.fillByID(saved, dormant.Tables[0].Rows[0][0].ToString());
            Assert.True(active.delete(saved, new ErrorData()));
            Assert.Equal(1, extra("ActiveType", acId));
        }

        [Fact]
        public void loanRecoveryCodesAreKeptApartFromTheActiveState()
        {
            string headId = newHead();
            string acId = newAccount(headId, "L1", "2024-01-10", "L");
            AcActive active = new AcActive();
            // With no recovery code recorded yet, asking for N is refused as already normal.
            Assert.Equal("This is already Normal Account,Re Converting to Normal is not required,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-01", 1, null, "N"), e)));
            AcActiveStateDS unsecured = stateEntry(headId, acId, "2026-10-01", 1, null, "U");
            Assert.Equal("", save(e => active.insert(unsecured, e)));
            Assert.Equal("", save(e => active.insert(stateEntry(headId, acId, "2026-10-02", 1, null, null), e)));
            // The 2026-10-02 entry carries no recovery code, so the last code is still U from the
            // day before.
            Assert.Equal("U", active.getLastLnRecoveryCode(acId, "2026-12-01"));
            Assert.Equal("This is already UnSecured Account,Re Converting to UnSecured is not required,Verify Account Number",
                save(e => active.insert(stateEntry(headId, acId, "2026-10-03", 1, null, "U"), e)));

            AcActiveStateDS ds = new AcActiveStateDS();
            active.fillByID(ds, unsecured.Tables[0].Rows[0][0].ToString());
            // Changing the code to L and then deleting the entry leaves only the 2026-10-02 entry,
            // which keeps ActiveType 1 but has no recovery code, so the last code comes back
            // empty.
            ds.Tables[0].Rows[0]["LnRecoveryCode"] = "L";
            Assert.True(active.update(ds, new ErrorData()));
            Assert.True(active.delete(ds, new ErrorData()));
            Assert.Equal(1, extra("ActiveType", acId));
            Assert.Equal(string.Empty, active.getLastLnRecoveryCode(acId, null));
        }

        [Fact]
        public void batchRunsMarkOnlyAccountsWithoutTransactionsInThePeriod()
        {
            string locId = TestDb.newId("L");
            string headId = newHead();
            string idle = newAccount(headId, locId, "2024-01-10", "L");
            string used = newAccount(headId, locId, "2024-01-10", "L");
            string usedLongAgo = newAccount(headId, locId, "2024-01-10", "L");
            // used has a credit on 2026-10-01 and usedLongAgo one on 2026-06-01, while idle has
            // none; the head gets 90 under #CM397 and 180 under #CM398. Counting 90 days back from
            // 2026-12-13 reaches 2026-09-14, so only used has a transaction inside that window,
            // and the other two are the ones listed and marked.
            TestDb.exec("INSERT INTO Voucher (VoucherId, AcmastId, AcHeadId, AcSubId, Cr, Dt) VALUES ('" + TestDb.newId("V") + "', '" + headId + "', '" + headId + "', '" + used + "', 10, '2026-10-01'), " +
                "('" + TestDb.newId("V") + "', '" + headId + "', '" + headId + "', '" + usedLongAgo + "', 10, '2026-06-01');" +
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, AcmastId, NumValue) VALUES ('" + TestDb.newId("UC") + "', '#CM397', '" + headId + "', 90), " +
                "('" + TestDb.newId("UC") + "', '#CM398', '" + headId + "', 180)");
            AcActive active = new AcActive();
            DataSet due = active.getInactivingAcListByCondi("DepositViewAll.LocId = '" + locId + "'", "LedgBalance.Bal > 0", headId, "2026-12-13", null, "2026-04-01");
            Assert.Equal(2, due.Tables[0].Rows.Count);
            // Select filters the returned table in memory, checking both ids and the 1000 balance
            // in one expression.
            Assert.Equal(2, due.Tables[0].Select("AcMastId IN ('" + idle + "', '" + usedLongAgo + "') AND BAL = 1000").Length);

            Assert.True(active.insertInactivingAcList(new DateTime(2026, 12, 13), locId, "U1", "Clerk"));
            Assert.Equal(1, extra("ActiveType", idle));
            Assert.Equal(0, extra("ActiveType", used));
            Assert.Equal(1, extra("ActiveType", usedLongAgo));
            // Entries made by the batch run carry Mid #BINACTIVE.
            Assert.Equal("#BINACTIVE", TestDb.scalar("SELECT Mid FROM AcActiveState WHERE AcSubId = '" + idle + "'"));

            // Dormant once inactive for longer than #CM398 days.
            Assert.True(active.insertDormatingAcList(new DateTime(2027, 3, 1), locId, "U1", "Clerk"));
            Assert.Equal(1, extra("ActiveType", idle));
            Assert.True(active.insertDormatingAcList(new DateTime(2027, 7, 1), locId, "U1", "Clerk"));
            Assert.Equal(2, extra("ActiveType", idle));
            Assert.Equal(2, extra("ActiveType", usedLongAgo));
            Assert.Equal(0, extra("ActiveType", used));
        }

        [Fact]
        public void kycRiskListGivesOverdueAccountsAndBulkFreezeFreezesThem()
        {
            string headId = newHead();
            string lowOverdue = newAccount(headId, "L1", "2015-01-10", "L");
            string mediumRecent = newAccount(headId, "L1", "2024-06-10", "M");
            string highOverdue = newAccount(headId, "L1", "2023-01-10", "H");
            AcFreeze freeze = new AcFreeze();
            // Of the accounts opened in 2015, mid-2024 and early 2023 with risk codes L, M and H,
            // only the low and high ones are expected, in that order, when asking for #ALL codes
            // as of 2026-12-13.
            DataSet list = freeze.getRisCodeWisekAcfreezableList("LHMFreezView.AcParentId = '" + headId + "'", "2026-12-13", "#ALL", "2026-04-01");
            Assert.Equal(2, list.Tables[0].Rows.Count);
            Assert.Equal(lowOverdue, list.Tables[0].Rows[0]["AcMastId"]);
            Assert.Equal(highOverdue, list.Tables[0].Rows[1]["AcMastId"]);
            Assert.Equal("HIGH RISK", list.Tables[0].Rows[1]["RISKNAME"]);

            // insertFromBulkList writes each row's outcome into a STATUS column, which the list
            // needs before the call.
            list.Tables[0].Columns.Add("STATUS");
            freeze.insertFromBulkList(list, "2026-12-13", "KYC review", false, 0, true);
            Assert.Equal("UPDATED", list.Tables[0].Rows[0]["STATUS"]);
            Assert.Equal(1, extra("FreezeType", highOverdue));
            // The low-risk account's LHMFreezDt is set to the run date, and asking for risk L
            // again returns nothing once it is frozen.
            Assert.Equal(new DateTime(2026, 12, 13), extra("LHMFreezDt", lowOverdue));
            Assert.Equal(0, freeze.getRisCodeWisekAcfreezableList("LHMFreezView.AcParentId = '" + headId + "'", "2026-12-13", "L", "2026-04-01").Tables[0].Rows.Count);
            // mediumRecent was never in the list, so it stays unfrozen.
            Assert.Equal(0, extra("FreezeType", mediumRecent));
        }
    }
}
