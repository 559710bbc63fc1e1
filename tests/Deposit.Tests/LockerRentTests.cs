/*
 * Tests the locker-hire accounts against a live test database: opening an account, working out
 * rent due, renewing, refusing clashes, pledging deposits, and editing and deleting. Each test
 * first builds a fresh Seed whose ids come from TestDb.newId, so tests share no rows and expect
 * their first account to be numbered LK/1. Accounts are built by newAccount as an AcRentMastDS and
 * saved through insert. Rent receipts are written straight into VorentDet by receipt, so the
 * status queries see them without a voucher screen. Expected refusals are checked as the exact,
 * ordered list of ErrorData messages.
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
    public class LockerRentTests
    {
        /// <summary>A locker head numbered LK/1.., its rent head, a customer and three free lockers.</summary>
        private class Seed
        {
            /// <summary>
            /// The locker head doubles as its own Nomast numbering row, with prefix LK/ and LastNo
            /// 0, which is why the first account saved under it reads back as LK/1.
            /// </summary>
            public string head = TestDb.newId("LKH"), rentHead = TestDb.newId("RNT"), party = TestDb.newId("PTY"), key = TestDb.newId("K");
            public string[] lockers = { TestDb.newId("LKR"), TestDb.newId("LKR"), TestDb.newId("LKR") };

            public Seed()
            {
                // A single exec call runs every insert. The head is flagged HasSubAc 1 so accounts
                // can sit under it, while the rent head is an income head with no sub-accounts.
                // Each locker is a RentItMast row of Type 2, named "Locker " plus its id, which
                // the feature test reads back.
                TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcActId, AcSuperId, HasSubAc) VALUES ('" + head + "', 'Lockers', '#LOCKER', '#ACMASLOCKER', 1), ('" +
                    rentHead + "', 'Locker rent', '#LOCKERRENT', '#ACMASINCOME', 0);" +
                    "INSERT INTO Nomast (NomastId, AcParentId, Pfix, LastNo) VALUES ('" + head + "', '" + head + "', 'LK/', 0);" +
                    "INSERT INTO PartyMast (PartyMastId, Name) VALUES ('" + party + "', 'Meera Nair');" +
                    string.Concat(lockers.Select(l => "INSERT INTO RentItMast (RentItMastId, RentItCode, RentItName, Type) VALUES ('" + l + "', '" + l + "', 'Locker " + l + "', 2);")));
            }
        }

        /// <summary>
        /// Utility.setBlankRow is applied before the row joins the table, so callers only set the
        /// columns a test cares about and leave the rest as setBlankRow fills them.
        /// </summary>
        private static DataRow blank(DataSet ds, string table)
        {
            DataRow row = ds.Tables[table].NewRow();
            Utility.setBlankRow(row, 0);
            ds.Tables[table].Rows.Add(row);
            return row;
        }

        /// <summary>A locker-hire account opened 2026-12-01, rent 100 a month from then to 2027-11-30.</summary>
        private static AcRentMastDS newAccount(Seed seed, string locker, string key, string openDt = "2026-12-01")
        {
            // The rent period dates stay fixed whatever openDt is, so tests that vary the opening
            // date still get the 2026-12-01 to 2027-11-30 period. Monthly rent comes from IntwlPrd
            // 1 with IntwlPrdtype 1, as the status test's 100-per-month figures show.
            AcRentMastDS ds = new AcRentMastDS();
            BusinessHelper.SetPrimaryId(ds);
            DataRow ac = blank(ds, "AcMast");
            ac["AcParentId"] = seed.head; ac["AcOpenDt"] = openDt; ac["LocId"] = "L1"; ac["SecId"] = "S1"; ac["PhId"] = "L1";
            ac["PartyMastId"] = seed.party; ac["Mid"] = "MNULOCKER";
            // An empty AcmastK row is added even though no test sets any of its fields.
            blank(ds, "AcmastK");
            DataRow rent = blank(ds, "AcRent");
            rent["RentItMastId"] = locker; rent["RentKeyId"] = key; rent["RentAcmastId"] = seed.rentHead;
            DataRow period = blank(ds, "RentMast");
            period["RentFromDt"] = "2026-12-01"; period["MatDt"] = "2027-11-30"; period["RentAmt"] = 100m; period["IntwlPrd"] = 1; period["IntwlPrdtype"] = 1;
            return ds;
        }

        /// <summary>
        /// Every account save uses 2026-04-01 and 1 as its extra arguments. With these, an opening
        /// date of 2026-03-01 is refused as back-dated, and 2026-12-20 is refused as a future date.
        /// </summary>
        private static bool insert(AcRentMastDS ds, ErrorData errors)
        {
            return new AcRentMast().insert(ds, errors, "2026-04-01", 1);
        }

        private static string[] messages(ErrorData errors)
        {
            // Messages keep the row order of ErrorData, so assertions that compare whole arrays
            // also check the order in which the rules report.
            return errors.Rows.Cast<DataRow>().Select(r => r["Message"].ToString()).ToArray();
        }

        /// <summary>Runs a save that must be refused; returns its messages.</summary>
        private static string[] refused(Func<ErrorData, bool> save)
        {
            // A fresh ErrorData is used for each attempt, so messages from an earlier refused save
            // never leak into the next comparison.
            ErrorData errors = new ErrorData();
            Assert.False(save(errors));
            return messages(errors);
        }

        /// <summary>
        /// This reads the AcmastId held in the dataset. The tests call it after insert to find the
        /// saved account and to build filter strings.
        /// </summary>
        private static string id(AcRentMastDS ds)
        {
            return ds.Tables["AcMast"].Rows[0]["AcmastId"].ToString();
        }

        private static void receipt(Seed seed, string acmastId, string rentMastId, string dt, decimal cr)
        {
            // The receipt is booked against the rent head as AcmastId, with the locker account as
            // AcSubId and a specific RentMastId. The status query counts it only when both the
            // account and the rent period match.
            TestDb.exec("INSERT INTO VorentDet (VorentDetId, AcmastId, AcSubId, RentMastId, Dt, Cr) VALUES ('" + TestDb.newId("VRD") + "', '" +
                seed.rentHead + "', '" + acmastId + "', '" + rentMastId + "', '" + dt + "', " + cr + ")");
        }

        [Fact]
        public void hiresALockerAndReadsTheAccountBackWithItsRentStatus()
        {
            Seed seed = new Seed();
            AcRentMastDS ds = newAccount(seed, seed.lockers[0], seed.key);
            ErrorData errors = new ErrorData();
            Assert.True(insert(ds, errors), string.Join("; ", messages(errors)));
            AcRentMast rentMast = new AcRentMast();

            // The feature row joins the account to its party and locker: Account is the numbered
            // LK/1, Name comes from PartyMast, and RentItName comes from RentItMast.
            DataRow feature = rentMast.getAcRentMastFeatures(id(ds)).Tables[0].Rows[0];
            Assert.Equal("LK/1", feature["Account"]);
            Assert.Equal("Meera Nair", feature["Name"]);
            Assert.Equal("Locker " + seed.lockers[0], feature["RentItName"]);
            Assert.Equal(seed.lockers[0], rentMast.getRentItMastID(id(ds)));
            Assert.Equal(seed.rentHead, rentMast.getRentAcmastID(id(ds)));
            // fillByID alone is not enough for these checks. The AcRent and RentMast rows are
            // compared only after fillExtraTablesByID has also run.
            AcRentMastDS back = new AcRentMastDS();
            rentMast.fillByID(back, id(ds));
            rentMast.fillExtraTablesByID(back, id(ds));
            Assert.Equal(seed.key, back.Tables["AcRent"].Rows[0]["RentKeyId"]);
            // AcHeadId on the saved RentMast row equals the locker head, although newAccount never
            // sets it. The save fills it in from the account's parent.
            Assert.Equal(seed.head, back.Tables["RentMast"].Rows[0]["AcHeadId"]);

            // Monthly rent from 2026-12-01: on 2027-02-01 two months are overdue and the third falls due that day.
            DataRow status = rentMast.getAcRentStatus("AcSub.AcParentId = '" + seed.head + "'", null, "2027-02-01").Tables[0].Rows[0];
            // As of 2027-02-01, installments fell due on 2026-12-01 and 2027-01-01 (overdue, 2 x
            // 100) and on 2027-02-01 itself (current, 100).
            Assert.Equal(200m, status["DmdOD"]);
            Assert.Equal(100m, status["DmdCur"]);
            Assert.Equal(new DateTime(2027, 11, 30), status["MatDt"]);
        }

        [Fact]
        public void rentDueIsCountedFromThePeriodLessTheRentsReceived()
        {
            Seed seed = new Seed();
            AcRentMastDS ds = newAccount(seed, seed.lockers[0], seed.key);
            Assert.True(insert(ds, new ErrorData()));
            string period = ds.Tables["RentMast"].Rows[0]["RentMastId"].ToString();
            // Three receipts are booked, and only the first counts on 2027-02-01. The 500 is dated
            // after the as-of date, and the 700 names a different RentMastId.
            receipt(seed, id(ds), period, "2026-12-05", 150m);
            receipt(seed, id(ds), period, "2027-03-01", 500m);
            receipt(seed, id(ds), TestDb.newId("RM"), "2026-12-05", 700m);

            DataRow status = new AcRentMast().getRentStatus(seed.rentHead, id(ds), "2027-02-01").Tables[0].Rows[0];
            // Overdue is 200 - 150 = 50, current stays at 100, and TotRcptAmt shows only the 150
            // actually counted.
            Assert.Equal(50m, status["DmdOD"]);
            Assert.Equal(100m, status["DmdCur"]);
            Assert.Equal(150m, status["TotRcptAmt"]);
            // By 2027-02-15 the February installment has moved from current to overdue: 300 - 150
            // = 150 overdue and 0 current.
            status = new AcRentMast().getRentStatus(seed.rentHead, id(ds), "2027-02-15").Tables[0].Rows[0];
            Assert.Equal(150m, status["DmdOD"]);
            Assert.Equal(0m, status["DmdCur"]);
            // A date before RentFromDt yields no status row at all, not a row of zeros.
            Assert.Empty(new AcRentMast().getRentStatus(seed.rentHead, id(ds), "2026-11-30").Tables[0].Rows);
        }

        [Fact]
        public void renewsTheRentOnlyOnceTheDueIsPaid()
        {
            Seed seed = new Seed();
            AcRentMastDS account = newAccount(seed, seed.lockers[0], seed.key);
            // The period is narrowed to 2026-10-01 to 2026-11-30, which leaves two monthly
            // installments, 200 in all, and a last due date of 30/11/2026.
            account.Tables["RentMast"].Rows[0]["RentFromDt"] = "2026-10-01";
            account.Tables["RentMast"].Rows[0]["MatDt"] = "2026-11-30";
            Assert.True(insert(account, new ErrorData()));

            AcRentRenewDS ds = new AcRentRenewDS();
            BusinessHelper.SetPrimaryId(ds);
            DataRow row = blank(ds, "RentMast");
            row["AcmastId"] = id(account); row["AcHeadId"] = seed.head; row["Dt"] = "2026-09-01"; row["RentFromDt"] = "2026-11-15";
            row["MatDt"] = "2027-11-30"; row["RentAmt"] = 1200m; row["IntwlPrd"] = 1; row["IntwlPrdtype"] = 3;
            // With Dt 2026-09-01, nothing is yet due, so the only refusal is that RentFromDt
            // 2026-11-15 does not come after the last due date.
            Assert.Equal(new[] { "Rent From Date should be greater than Last due date of 30/11/2026" }, refused(e => new AcRentRenew().insert(ds, e)));
            row["Dt"] = "2026-12-01";
            // Moving Dt to 2026-12-01 adds the unpaid-due message, which is listed before the date
            // message. Both rules are checked and reported in a single save.
            Assert.Equal(new[] { "This Account is already Due,Clear the Due And Renew this Account",
                "Rent From Date should be greater than Last due date of 30/11/2026" }, refused(e => new AcRentRenew().insert(ds, e)));

            // The 200 receipt clears both installments, and RentFromDt moves to 2026-12-01, past
            // the last due date. Only then is the renewal accepted.
            receipt(seed, id(account), account.Tables["RentMast"].Rows[0]["RentMastId"].ToString(), "2026-11-20", 200m);
            row["RentFromDt"] = "2026-12-01";
            ErrorData errors = new ErrorData();
            Assert.True(new AcRentRenew().insert(ds, errors), string.Join("; ", messages(errors)));
            DataRow renewal = new AcRentRenew().getRenewalList("RentMast.AcmastId = '" + id(account) + "'").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new DateTime(2026, 12, 1), renewal["RentFromDt"]);
            // After renewal, the account's last maturity and rent status follow the new RentMast
            // row. On 2027-01-10 its single 1200 installment from 2026-12-01 is overdue.
            Assert.Equal(new DateTime(2027, 11, 30), new AcRentMast().getLastRentMatDt(id(account)));
            Assert.Equal(1200m, new AcRentMast().getRentStatus(seed.rentHead, id(account), "2027-01-10").Tables[0].Rows[0]["DmdOD"]);

            AcRentRenewDS saved = new AcRentRenewDS();
            // The saved renewal is reloaded by its RentMastId before delete, and delete is then
            // checked to remove it from the renewal list.
            new AcRentRenew().fillByID(saved, renewal["RentMastId"].ToString());
            Assert.True(new AcRentRenew().delete(saved, new ErrorData()));
            Assert.Empty(new AcRentRenew().getRenewalList("RentMast.AcmastId = '" + id(account) + "'").Tables[0].Rows);
        }

        [Fact]
        public void refusesALockerOrKeyAlreadyHiredAndOpeningDatesOutsideTheYear()
        {
            Seed seed = new Seed();
            AcRentMastDS first = newAccount(seed, seed.lockers[0], seed.key);
            Assert.True(insert(first, new ErrorData()));

            // Reusing locker 0 and the same key with a 2026-12-20 opening date reports all three
            // rules, in this order. The clash messages name the holding account, LK/1.
            Assert.Equal(new[] { "A/c.Opening Date is Future Date, is not allowed",
                "This Room/Safe Locker No. is already assigned to A/c No:LK/1 (Close old account)",
                "This Key Number is already assigned to A/c No:LK/1 (Close old account)" }, refused(e => insert(newAccount(seed, seed.lockers[0], seed.key, "2026-12-20"), e)));
            // The 2026-03-01 attempt uses a free locker and a blank key, so only the back-date
            // rule fires.
            Assert.Equal(new[] { "A/c.Opening Date is Back Date, is not allowed" }, refused(e => insert(newAccount(seed, seed.lockers[1], "", "2026-03-01"), e)));

            // Lockers hired with no key number do not clash on the blank key.
            Assert.True(insert(newAccount(seed, seed.lockers[1], ""), new ErrorData()));
            Assert.True(insert(newAccount(seed, seed.lockers[2], ""), new ErrorData()));
        }

        [Fact]
        public void pledgedDepositMustBeFreeAndHoldABalance()
        {
            Seed seed = new Seed();
            string dpHead = TestDb.newId("FDH"), deposit = TestDb.newId("DP"), empty = TestDb.newId("DP");
            // Both deposits are accounts under an #FD head. Only FD/1 gets an AcOp opening credit
            // of 5000, so FD/2 has a zero balance.
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcActId) VALUES ('" + dpHead + "', 'Fixed deposits', '#FD');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Account, PartyMastId, Type) VALUES ('" + deposit + "', '" + dpHead + "', 'FD/1', '" + seed.party +
                "', 3), ('" + empty + "', '" + dpHead + "', 'FD/2', '" + seed.party + "', 3);" +
                "INSERT INTO AcOp (AcOpId, AcmastId, OpCr) VALUES ('" + deposit + "', '" + deposit + "', 5000)");
            AcRentMastDS first = newAccount(seed, seed.lockers[0], seed.key);
            blank(first, "PledgeDP")["DpAcSubId"] = deposit;
            Assert.True(insert(first, new ErrorData()));
            // getPledgedDpLockerList finds the locker account that a deposit is pledged to, here
            // LK/1.
            Assert.Equal("LK/1", new AcRentMast().getPledgedDpLockerList("DpAcSubId = '" + deposit + "'").Tables[0].Rows[0]["Account"]);

            // A different locker and key are used so the only clash left is the deposit pledge.
            AcRentMastDS second = newAccount(seed, seed.lockers[1], seed.key + "2");
            blank(second, "PledgeDP")["DpAcSubId"] = deposit;
            Assert.Equal(new[] { "Pledged Deposit already Pledged to Another Locker" }, refused(e => insert(second, e)));
            second.Tables["PledgeDP"].Rows[0]["DpAcSubId"] = empty;
            // Switching to the zero-balance deposit replaces the pledge clash with the balance
            // refusal.
            Assert.Equal(new[] { "Pledged deposit total balance amount is Zero(0), is not allowed, Verify" }, refused(e => insert(second, e)));
            // Pledging FD/2 to a loan account under an #ACMASLOANS head changes the outcome. The
            // next save reports only the loan pledge, and the zero-balance message no longer
            // appears.
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, AcSuperId) VALUES ('L" + dpHead + "', 'Loans', '#ACMASLOANS');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Account, Type) VALUES ('L" + empty + "', 'L" + dpHead + "', 'LD/1', 3);" +
                "INSERT INTO PledgeDP (PledgeDPId, AcmastId, DpAcHeadId, DpAcSubId) VALUES ('L" + empty + "', 'L" + empty + "', '" + dpHead + "', '" + empty + "')");
            Assert.Equal(new[] { "Pledged Deposit already Pledged to loan" }, refused(e => insert(second, e)));
        }

        [Fact]
        public void editsAndDeletesALockerAccountFreeingItsLocker()
        {
            Seed seed = new Seed();
            AcRentMastDS ds = newAccount(seed, seed.lockers[0], seed.key);
            // Saving through insertupdateEntryMode with EntryEnum.Add gives the same account as
            // insert, and its AcRent row is stored with T equal to 1.
            Assert.True(new AcRentMast().insertupdateEntryMode(ds, new ErrorData(), EntryEnum.Add, "2026-04-01", 1));
            Assert.Equal(1, Convert.ToInt32(TestDb.scalar("SELECT T FROM AcRent WHERE AcmastId = '" + id(ds) + "'")));

            AcRentMastDS edit = new AcRentMastDS();
            new AcRentMast().fillByID(edit, id(ds));
            new AcRentMast().fillExtraTablesByID(edit, id(ds));
            // Only the key number is changed, so update must carry the edit through to AcRent,
            // which the list query then reads back.
            edit.Tables["AcRent"].Rows[0]["RentKeyId"] = seed.key + "9";
            Assert.True(new AcRentMast().update(edit, new ErrorData(), "2026-04-01", 1));
            Assert.Equal(seed.key + "9", new AcRentMast().getAcRentMastListByCondi("AcSub.AcmastId = '" + id(ds) + "'").Tables[0].Rows[0]["RentKeyId"]);

            Assert.True(new AcRentMast().delete(edit, new ErrorData()));
            Assert.Empty(new AcRentMast().getAcRentMastList("AcSub.AcmastId = '" + id(ds) + "'").Tables[0].Rows);
            // After delete, the account is gone from the list, but its RentMast row remains with R
            // set to 5.
            Assert.Equal(5, Convert.ToInt32(TestDb.scalar("SELECT R FROM RentMast WHERE AcmastId = '" + id(ds) + "'")));
            // The deleted account's locker can be hired again, with the edited key, which shows
            // that delete released both.
            Assert.True(insert(newAccount(seed, seed.lockers[0], seed.key + "9"), new ErrorData()));
        }
    }
}
