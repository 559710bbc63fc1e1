/*
 * Integration tests for the deposit registers, status lists, collector change, cash-transaction
 * reports and standing-instruction check. Each test seeds rows with raw SQL through TestDb, then
 * calls the report classes and checks the rows they return. The helpers build on one another: head
 * makes a product head, account hangs a live deposit account under it, and post writes a bill
 * whose principal line moves that account's balance. Ids come from TestDb.newId, and reports are
 * filtered to the test's own head, so seeded rows from other tests do not match. ConfigDet rows
 * that switch on a behaviour are deleted in a finally block, so they are removed even when an
 * assert fails.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using Xunit;

namespace Deposit.Tests
{
    public class RegisterTests
    {
        /// <summary>
        /// Year-start date passed as the last argument of most status queries; every seeded account
        /// opens after it, on 2026-06-01.
        /// </summary>
        private const string Yr = "2026-04-01";

        /// <summary>
        /// Inserts a Type 2 AcMast row under the deposit-liabilities super head with prefix D/, and
        /// returns its new id. actId picks the product kind the reports see, such as #FD, #SB,
        /// #PIGMY or #AGENT.
        /// </summary>
        private static string head(string actId)
        {
            string id = TestDb.newId("HD");
            TestDb.exec("INSERT INTO AcMast (AcmastId, Name, Pfix, AcActId, AcSuperId, Type) VALUES ('" + id + "', 'Head " + actId + "', 'D/', '" + actId +
                "', '#ACMASDEPOSITLIABILITIES', 2)");
            return id;
        }

        /// <summary>
        /// columns and values are spliced into the INSERT as written, so each must start with ", ".
        /// For example, party("Asha", ", OrgBrMastId", ", 'X'") also sets OrgBrMastId. PartyNo is
        /// set to the same id as the key.
        /// </summary>
        private static string party(string name, string columns = "", string values = "")
        {
            string id = TestDb.newId("PT");
            TestDb.exec("INSERT INTO PartyMast (PartyMastId, Name, PartyNo" + columns + ") VALUES ('" + id + "', '" + name + "', '" + id + "'" + values + ")");
            return id;
        }

        /// <summary>A live deposit account D/no of the head in branch L1, opened 2026-06-01 for 10000 at 7%.</summary>
        private static string account(string head, string party, int no, string matDt, string collectorHead = null, string collector = null)
        {
            // Five rows share one id as their key: AcMast (a Type 3 child of the head), AcExtra,
            // AcmastK, AcIntDet and Deposit. A null party or matDt becomes SQL NULL. A null
            // collectorHead or collector concatenates as an empty string, so the columns get ''
            // rather than NULL.
            string id = TestDb.newId("AC");
            TestDb.exec("INSERT INTO AcMast (AcmastId, AcParentId, Account, Name, Pfix, Vcno, Type, LocId, SecId, AcOpenDt, PartyMastId) VALUES ('" + id +
                "', '" + head + "', 'D/" + no + "', 'Holder " + no + "', 'D/', " + no + ", 3, 'L1', 'S1', '2026-06-01', " + (party == null ? "NULL" : "'" + party + "'") +
                "); INSERT INTO AcExtra (AcExtraId, AcmastId, OperateType, CollectorAcId, CollectorSubId) VALUES ('" + id + "', '" + id + "', 1, '" +
                collectorHead + "', '" + collector + "'); INSERT INTO AcmastK (AcmastKId, AcmastId, Lang) VALUES ('" + id + "', '" + id + "', 'KN');" +
                "INSERT INTO AcIntDet (AcIntDetId, AcmastId) VALUES ('" + id + "', '" + id + "'); INSERT INTO Deposit (DepositId, AcmastId, Dt, IntFromDt, MatDt, DpAmt, IntRate) VALUES ('" + id +
                "', '" + id + "', '2026-06-01', '2026-06-01', " + (matDt == null ? "NULL" : "'" + matDt + "'") + ", 10000, 7)");
            return id;
        }

        /// <summary>A bill of the voucher type posting one principal line to the account; returns the bill id.</summary>
        private static string post(string head, string ac, string dt, decimal cr, decimal dr, string vcType = "#1", string voTrType = "#DPDEPOSIT",
            string loc = "L1")
        {
            // One new id keys the Billmast, Voucher, Vomast and VoDepoDet rows. The shared VSCASH
            // AllMast row is inserted with ON CONFLICT DO NOTHING, so repeated posts reuse it. The
            // tests use vcType "#1" for receipts, and "#2" for payments and closures. cr and dr go
            // to both the ledger line and the #PRINCIPLE line, so balances and principal agree.
            string bill = TestDb.newId("BL");
            TestDb.exec("INSERT INTO AllMast (AllMastId, Name, Pfix) VALUES ('VSCASH', 'Cash', 'C') ON CONFLICT DO NOTHING;" +
                "INSERT INTO Billmast (BillmastId, Dt, VcTypeId, VcTypeSubId, LocId, SecId, BillNo, TNo) VALUES ('" + bill + "', '" + dt + "', '" + vcType +
                "', 'VSCASH', '" + loc + "', 'S1', '" + bill + "', 1); INSERT INTO Voucher (VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, Cr, Dr, Dt, LocId) VALUES ('" +
                bill + "', '" + bill + "', '" + head + "', '" + head + "', '" + ac + "', " + cr + ", " + dr + ", '" + dt + "', '" + loc + "');" +
                "INSERT INTO Vomast (VomastId, BillmastId, VoTrTypeId) VALUES ('" + bill + "', '" + bill + "', '" + voTrType + "');" +
                "INSERT INTO VoDepoDet (VoDepoDetId, VomastId, VoucherId, BillmastId, AcmastId, AcHeadId, AcSubId, ElementId, EffectDt, Cr, Dr) VALUES ('" +
                bill + "', '" + bill + "', '" + bill + "', '" + bill + "', '" + head + "', '" + head + "', '" + ac + "', '#PRINCIPLE', '" + dt + "', " + cr + ", " + dr + ")");
            return bill;
        }

        private static DataRow[] rows(DataSet ds)
        {
            return ds.Tables[0].Rows.Cast<DataRow>().ToArray();
        }

        /// <summary>
        /// Values come back as strings, so the tests compare amounts here as text, such as "175".
        /// </summary>
        private static string[] column(DataSet ds, string name)
        {
            return rows(ds).Select(r => r[name].ToString()).ToArray();
        }

        /// <summary>
        /// Filter fragment that limits a status report to accounts under this head.
        /// </summary>
        private static string headIs(string head)
        {
            return "DEPOSITVIEWALL.ACPARENTID = '" + head + "'";
        }

        [Fact]
        public void maturityListShowsTheLiveAccountsDueByTheDate()
        {
            string h = head("#FD");
            string first = account(h, null, 1, "2027-01-10"), second = account(h, null, 2, "2027-06-10"), closed = account(h, null, 3, "2026-12-01");
            post(h, first, "2026-06-01", 10000, 0);
            post(h, second, "2026-06-01", 20000, 0);
            post(h, closed, "2026-06-01", 5000, 0);
            // The closure debits the full 5000 on its maturity date, so this account's balance is
            // zero and the LEDGBALANCE.BAL <> 0 filter drops it.
            post(h, closed, "2026-12-01", 0, 5000, "#2", "#ACCLOSE");
            DpStatus status = new DpStatus();
            // With a cut-off of 2027-03-31, only the first account (maturing 2027-01-10)
            // qualifies. The second matures 2027-06-10, and the third has a zero balance.
            DataSet march = status.getDpMaturityStatusByCondi1(headIs(h) + " AND DEPOSITVIEWALL.MATDT <= '2027-03-31'", "2027-03-31", "LEDGBALANCE.BAL <> 0", "", Yr);
            Assert.Equal(new[] { first }, column(march, "AcmastId"));
            Assert.Equal(10000m, (decimal)march.Tables[0].Rows[0]["BAL"]);
            // Moving the cut-off to 2027-06-30 brings in the second account as well.
            Assert.Equal(new[] { first, second }, column(status.getDpMaturityStatusByCondi1(headIs(h) + " AND DEPOSITVIEWALL.MATDT <= '2027-06-30'",
                "2027-06-30", "LEDGBALANCE.BAL <> 0", "", Yr), "AcmastId"));

            // Period-wise: days from maturity to the status date
            string slab = TestDb.newId("PS");
            // Period slabs counted in days. FromPrd and ToPrd bound the days from maturity to the
            // status date.
            TestDb.exec("INSERT INTO PrdSlabTrDet (PrdSlabTrDetId, PrdSlabTrId, SlNo, Name, FromPrd, ToPrd) VALUES ('" + slab + "1', '" + slab +
                "', 1, 'Up to 3 months', 0, 90), ('" + slab + "2', '" + slab + "', 2, '3 to 12 months', 91, 365)");
            // At 2027-06-30 the first account is 171 days past maturity (21 + 28 + 31 + 30 + 31 +
            // 30), which falls in the 91–365 slab. The second is 20 days past, which falls in the
            // 0–90 slab.
            DataSet overdue = status.getPeriodwiseDpMaturityStatusByCondi1(headIs(h) + " AND DEPOSITVIEWALL.MATDT <= '2027-06-30'", "LEDGBALANCE.BAL <> 0",
                "2027-06-30", "", slab, Yr);
            Assert.Equal(new[] { "3 to 12 months", "Up to 3 months" }, column(overdue, "PRDSLABNAME"));
        }

        [Fact]
        public void registersListReceiptsClosuresSlabsAndRates()
        {
            string h = head("#FD");
            // The same new id keys the bank, its branch, and later an AllMast relation and a
            // Nominee row.
            string org = TestDb.newId("OR");
            TestDb.exec("INSERT INTO OrgMast (OrgMastId, OrgName) VALUES ('" + org + "', 'City Bank'); INSERT INTO OrgBrMast (OrgBrMastId, OrgMastId, BrName) VALUES ('" +
                org + "', '" + org + "', 'Main Road')");
            string p = party("Asha", ", OrgBrMastId", ", '" + org + "'");
            string ac = account(h, p, 1, "2027-06-01"), other = account(h, null, 2, "2027-06-01");
            string receipt = post(h, ac, "2026-06-01", 10000, 0);
            // An interest transfer (#7, #DPINTTR) of 350 raises the balance but is not a receipt.
            // So the received register shows CR 10000 and BAL 10350.
            post(h, ac, "2026-09-30", 350, 0, "#7", "#DPINTTR");
            post(h, other, "2026-06-01", 60000, 0);
            string closure = post(h, other, "2026-11-15", 0, 60000, "#2", "#ACCLOSE");
            // The closure is flagged IsPreMat and linked from the account's AcExtra.BillmastId. A
            // DocTr row ties document number R-77 to the receipt bill, and a nominee with relation
            // 'Son' is attached to ac.
            TestDb.exec("UPDATE VoDepoDet SET IsPreMat = 1 WHERE BillmastId = '" + closure + "'; UPDATE AcExtra SET BillmastId = '" + closure + "' WHERE AcmastId = '" +
                other + "'; INSERT INTO DocTr (DocTrId, AcSubId, DocTrNo) VALUES ('" + receipt + "', '" + ac + "', 'R-77');" +
                "INSERT INTO AllMast (AllMastId, Name) VALUES ('" + org + "', 'Son'); INSERT INTO Nominee (NomineeId, AcmastId, Name, RelationId) VALUES ('" + org +
                "', '" + ac + "', 'Ravi', '" + org + "')");
            DpStatus status = new DpStatus();

            // Rows[0] is ac, because other was closed to zero and the balance filter excludes it.
            DataRow received = status.getDepositReceivedRegister(headIs(h), "LEDGBALANCE.BAL <> 0", "2027-03-31", "", Yr).Tables[0].Rows[0];
            Assert.Equal(new object[] { ac, 10000m, 10350m, "R-77" }, new[] { received["AcmastId"], received["CR"], received["BAL"], received["DocTrNo"] });

            // Only the closure of 2026-11-15 falls in November 2026, and its bill date comes back
            // as PreMaturityDt.
            DataRow premature = rows(status.getDepositPreMaturityList(h, "2026-11-01", "2026-11-30", "L1")).Single();
            Assert.Equal(new object[] { other, new DateTime(2026, 11, 15) }, new[] { premature["AcmastId"], premature["PreMaturityDt"] });

            // With #ALL, closed accounts are included too. The live account's ClosedDt is DBNull,
            // and the closed one carries its closure date.
            DataSet all = status.getDepositMastStatusByCondi(headIs(h), "#ALL", "2027-03-31", "", true, Yr, true);
            DataRow withNominee = rows(all).Single(r => r["AcmastId"].ToString() == ac);
            Assert.Equal(new object[] { "Ravi", "Son", "City Bank", "Main Road", DBNull.Value }, new[] { withNominee["NomiName"], withNominee["NomiReleName"],
                withNominee["BankName"], withNominee["BankBranchName"], withNominee["ClosedDt"] });
            Assert.Equal(new DateTime(2026, 11, 15), rows(all).Single(r => r["AcmastId"].ToString() == other)["ClosedDt"]);

            string slab = TestDb.newId("PS");
            // Amount slabs. The upper slab starts at 50000.01 and has a NULL upper bound.
            TestDb.exec("INSERT INTO PrdSlabTrDet (PrdSlabTrDetId, PrdSlabTrId, SlNo, Name, FromAmt, ToAmt) VALUES ('" + slab + "1', '" + slab +
                "', 1, 'Up to 50000', 0, 50000), ('" + slab + "2', '" + slab + "', 2, 'Above 50000', 50000.01, NULL)");
            // At 2026-10-31, ac holds 10350 and falls in the first slab. other still holds 60000,
            // because its closure is dated after that, so it falls in the second.
            Assert.Equal(new[] { "Up to 50000", "Above 50000" }, column(status.getAmountWiseDpStatusByCondi(headIs(h), "#ALL", "2026-10-31", "", slab, Yr), "PRDSLABNAME"));

            // Interest-wise: the #CM371 rate of an SB head replaces the account rate; a row of an unknown kind changes nothing
            string sb = head("#SB");
            string saving = account(sb, null, 1, null);
            // Both #CM371 rows point at the SB head. Only the ACMASTID row, with value 4, is
            // expected to apply.
            TestDb.exec("INSERT INTO UserConfig (UserConfigId, ConfigMastId, ConfigKindFieldName, AcmastId, NumValue) VALUES ('" + sb + "1', '#CM371', 'ACMASTID', '" +
                sb + "', 4), ('" + sb + "2', '#CM371', 'LOCID', '" + sb + "', 9)");
            // Both heads are queried together, so one result shows the SB override next to the FD
            // account's own 7%.
            DataSet rates = status.getInterestWiseDpStatusByCondi("DEPOSITVIEWALL.ACPARENTID IN ('" + sb + "', '" + h + "')", "#ALL", "2026-10-31", "", Yr);
            Assert.Equal(4m, rows(rates).Single(r => r["AcmastId"].ToString() == saving)["IntRate"]);
            Assert.Equal(7m, rows(rates).Single(r => r["AcmastId"].ToString() == ac)["IntRate"]);
        }

        [Fact]
        public void printListsReadTheCustomersAddressesMembersAndNominees()
        {
            string h = head("#FD");
            string tag = TestDb.newId("X");
            // Education and caste lookups under tag-suffixed ids. The caste row, tag + "C", is
            // reused later as a nominee relation.
            TestDb.exec("INSERT INTO AllMast (AllMastId, Name) VALUES ('" + tag + "E', 'Graduate'), ('" + tag + "C', 'Farmer')");
            string intro = party("Introducer");
            // The customer's ComAddressId is '#CA', the same code as the AddCategoryId of the
            // office address below.
            string p = party("Asha", ", EduId, CasteId, IntroPartyId, ComAddressId", ", '" + tag + "E', '" + tag + "C', '" + intro + "', '#CA'");
            // Two addresses of different categories. Only the permanent one (#PA) has a KN
            // translation row.
            TestDb.exec("INSERT INTO Address (AddressId, PartyMastId, AddCategoryId, Name, Add1) VALUES ('" + tag + "P', '" + p + "', '#PA', 'Asha', 'Home street'), ('" +
                tag + "C', '" + p + "', '#CA', 'Asha', 'Office lane'); INSERT INTO AddressK (AddressId, Lang, Add1K) VALUES ('" + tag + "P', 'KN', 'Mane')");
            string ac = account(h, p, 1, "2027-06-01");
            post(h, ac, "2026-06-01", 10000, 0);
            DpStatus status = new DpStatus();

            // The last argument selects the address category. #PA returns the home street, its
            // translation and the posted balance of 10000.
            DataRow permanent = rows(status.getDepositAddQueryByCondi(headIs(h), "1=1", "ACSUBSUM.DT <= '2027-03-31'", "", "#PA")).Single();
            Assert.Equal(new object[] { "Home street", "Mane", 10000m }, new[] { permanent["Add1"], permanent["Add1K"], permanent["BAL"] });
            // This overload takes the category as its last argument. #CA makes it return the
            // office address instead.
            DataRow communication = rows(status.getDepositMastStatusByCondi(headIs(h), "LEDGBALANCE.BAL <> 0", "2027-03-31", "", false, Yr, "#CA")).Single();
            Assert.Equal("Office lane", communication["Add1"]);

            // The certificate carries up to five joint holders, the fifth included
            for (int i = 1; i <= 5; i++)
            {
                // Each member id keys both the party and its AcMem row.
                string member = party("Joint " + i);
                TestDb.exec("INSERT INTO AcMem (AcMemId, AcmastId, PartyMastId) VALUES ('" + member + "', '" + ac + "', '" + member + "')");
            }
            // The certificate has one column per joint holder, AcMemName1 to AcMemName5.
            // OperateType 1, set by account, is expected to read as "Single".
            DataRow certificate = new DepositBase().getDepositCertificateDetails(ac).Tables[0].Rows[0];
            Assert.Equal(new object[] { "Single", "New" }, new[] { certificate["AcOperateTypeName"], certificate["AcOpenedByName"] });
            Assert.Equal(5, Enumerable.Range(1, 5).Count(i => certificate["AcMemName" + i].ToString().StartsWith("Joint")));

            DepositMast mast = new DepositMast();
            DataRow application = mast.getDpApplicationDetailByAcMastId(ac, "2026-06-01").Tables[0].Rows[0];
            Assert.Equal(new object[] { "Farmer", "Graduate", "Introducer", "Single" }, new[] { application["CasteName"], application["Qualification"],
                application["IntroName1"], application["OperatoType"] });
            // The nominee's relation is the "Farmer" AllMast row. Two interest-schedule rows of
            // 175 each feed the instalment query.
            TestDb.exec("INSERT INTO Nominee (NomineeId, AcmastId, Name, RelationId) VALUES ('" + tag + "', '" + ac + "', 'Ravi', '" + tag + "C');" +
                "INSERT INTO DpIntShdl (DpIntShdlId, AcmastId, Dt, Amount) VALUES ('" + tag + "1', '" + ac + "', '2026-09-01', 175), ('" + tag + "2', '" + ac + "', '2026-12-01', 175)");
            Assert.Equal(new[] { "Ravi" }, column(mast.getDepositNomineeList("AcMast.AcParentId = '" + h + "'"), "Nominee"));
            Assert.Equal(new[] { "175", "175" }, column(mast.getDpInstallmentQuery(headIs(h), "#ALL", null), "Amount"));
        }

        [Fact]
        public void receiptsAndPaymentsAreListedPerBranchTheUserViews()
        {
            // user is used as a user id and also as a branch id. other is a second branch.
            string h = head("#FD"), user = TestDb.newId("US"), other = TestDb.newId("LC");
            string ac = account(h, null, 1, null);
            // The user may view both branches, so both appear in the result.
            TestDb.exec("INSERT INTO LocSec (LocSecId, Name) VALUES ('" + user + "', 'Town'), ('" + other + "', 'Village') ON CONFLICT DO NOTHING;" +
                "INSERT INTO UserLoc (UserLocId, UserId, ViewLocId) VALUES ('" + user + "1', '" + user + "', '" + user + "'), ('" + user + "2', '" + user + "', '" + other + "')");
            // This 1000 is dated before the 2026-04-01 period start, so it forms the Town opening
            // balance.
            post(h, ac, "2026-03-20", 1000, 0, "#1", "#DPDEPOSIT", user);
            post(h, ac, "2026-05-10", 500, 0, "#1", "#DPDEPOSIT", user);
            post(h, ac, "2026-06-10", 0, 200, "#2", "#DPDEPOSIT", user);
            post(h, ac, "2026-06-11", 50, 0, "#1", "#DPDEPOSIT", other);
            // The arguments are a quoted head list, the opening-balance date, the period from and
            // to dates, and the user. Town closes at 1000 + 500 − 200 = 1300.
            DataSet rd = new DpStatus().getLocationwiseRandD("'" + h + "'", "2026-03-31", "2026-04-01", "2027-03-31", user);
            DataRow town = rows(rd).Single(r => r["LocID"].ToString() == user);
            Assert.Equal(new object[] { "Town", 1000m, 500m, 200m, 1300m }, new[] { town["BrName"], town["OpBal"], town["TotCr"], town["TotDr"], town["ClBal"] });
            Assert.Equal(50m, rows(rd).Single(r => r["LocID"].ToString() == other)["ClBal"]);
        }

        [Fact]
        public void collectorChangeMovesTheAgentsAccountsAndStopsAtPendingCollections()
        {
            string h = head("#PIGMY"), agents = head("#AGENT");
            string oldAgent = account(agents, null, 1, null), newAgent = account(agents, null, 2, null);
            string intro = party("Introducer");
            // Three pigmy accounts, each with a saver who has an introducer, all collected by
            // oldAgent under the agents head.
            string[] acs = Enumerable.Range(1, 3).Select(i => account(h, party("Saver " + i, ", IntroPartyId", ", '" + intro + "'"), i, null, agents, oldAgent)).ToArray();
            string pending = TestDb.newId("PM");
            // The machine collection for acs[1] has no BillmastId yet, so it counts as pending.
            // ConfigDet #CM273 is set to 1 for this test and removed in finally.
            TestDb.exec("INSERT INTO PmcDet (PmcDetId, AcmastId, AcSubId, CollectorAcId, CollectorSubId, LocId, Dt, Cr) VALUES ('" + pending + "', '" + h + "', '" +
                acs[1] + "', '" + agents + "', '" + oldAgent + "', 'L1', '2026-12-01', 100);" +
                "INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, NumValue) VALUES ('" + pending + "', '#CM273', 1)");
            try
            {
                ErrorData errors = new ErrorData();
                Assert.False(new DepositMast().changeDepositCollector(h, agents, oldAgent, agents, newAgent, "L1", errors, "L1", "1", Yr, 0));
                Assert.StartsWith("Machine Transaction Adjustment Pending", errors.Rows.Cast<DataRow>().Single()[ErrorData.MESSAGE_FLD].ToString());
                Func<string, object> collector = id => TestDb.scalar("SELECT CollectorSubId FROM AcExtra WHERE AcmastId = '" + id + "'");
                Assert.Equal(new object[] { newAgent, oldAgent, oldAgent }, acs.Select(collector).ToArray());

                // Giving the pending row a bill id settles it, so the repeated change succeeds and
                // moves every account.
                TestDb.exec("UPDATE PmcDet SET BillmastId = 'posted' WHERE PmcDetId = '" + pending + "'");
                errors.Clear();
                Assert.True(new DepositMast().changeDepositCollector(h, agents, oldAgent, agents, newAgent, "L1", errors, "L1", "1", Yr, 0));
                Assert.All(acs.Select(collector), c => Assert.Equal(newAgent, c));
            }
            finally
            {
                TestDb.exec("DELETE FROM ConfigDet WHERE ConfigDetId = '" + pending + "'");
            }
        }

        [Fact]
        public void pigmyInterestUpToLastMonthTakesThatMonth()
        {
            string h = head("#PIGMY"), ac = account(h, null, 1, null);
            // ConfigDet #CM341 is seeded for this test and deleted in finally. The status date is
            // 2026-10-15.
            TestDb.exec("INSERT INTO LocSec (LocSecId, Name, BookBeginDT) VALUES ('L1', 'Main', '2020-04-01') ON CONFLICT DO NOTHING;" +
                "INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, NumValue) VALUES ('" + ac + "', '#CM341', 1)");
            post(h, ac, "2026-06-01", 1200, 0);
            try
            {
                // up to 2026-09-30: June to September, 4 months of 1200 at 7%
                DataRow st = new DpStatus().getDpStatusByID(h, ac, "L1", "2026-10-15", null, 1, false, "L1", "1", Yr).Tables[0].Rows[0];
                // 1200 × 7% × 4 / 12 = 28.
                Assert.Equal(28m, st["_TOTINT"]);
            }
            finally
            {
                TestDb.exec("DELETE FROM ConfigDet WHERE ConfigDetId = '" + ac + "'");
            }
        }

        [Fact]
        public void collectionRegistersShowPostedAndMachineCollections()
        {
            string h = head("#PIGMY"), agents = head("#AGENT");
            string agent = account(agents, null, 1, null);
            string ac = account(h, null, 1, null, agents, agent);
            string bill = post(h, ac, "2026-11-30", 300, 0);
            // The posted 300 has a PmcDet row linked to its bill. The second PmcDet row of 40 has
            // no bill, so it is a machine collection not yet posted.
            TestDb.exec("INSERT INTO BillExtra (BillExtraId, BillmastId, ReportId) VALUES ('" + bill + "', '" + bill + "', '#VT25');" +
                "INSERT INTO PmcDet (PmcDetId, AcmastId, AcSubId, CollectorAcId, CollectorSubId, LocId, Dt, Cr, BillmastId) VALUES ('" + bill + "', '" + h + "', '" + ac +
                "', '" + agents + "', '" + agent + "', 'L1', '2026-11-30', 300, '" + bill + "'), ('" + bill + "X', '" + h + "', '" + ac + "', '" + agents + "', '" + agent +
                "', 'L1', '2026-12-01', 40, NULL)");
            DpStatus status = new DpStatus();
            string byAgent = "AcSubAll.CollectorSubId = '" + agent + "'";
            // CollectorName is the agent account's name; account names the account numbered 1
            // "Holder 1".
            DataRow collected = rows(status.getDepositCollectionByCondi(byAgent, "2026-11-01", "2026-11-30", null)).Single();
            Assert.Equal(new object[] { 300m, "Holder 1" }, new[] { collected["Cr"], collected["CollectorName"] });
            Assert.Equal(300m, rows(status.getDepositCollectionPDAtoAcByCondi(byAgent, "Billmast.Dt = '2026-11-30'", "2026-11-30", null, Yr)).Single()["Cr"]);
            // The PDA ledger reads PmcDet directly, so both the posted 300 and the unposted 40
            // appear for November–December.
            Assert.Equal(new[] { "300", "40" }, column(status.getDepositCollectionPDALedger("PmcDet.CollectorSubId = '" + agent + "'", "2026-11-01", "2026-12-31"), "cr"));
            // The opening balance before 2026-12-01 covers only the 300 collected on 2026-11-30.
            Assert.Equal(300m, status.getPDAopbal(h, agent, "2026-12-01", "L1"));
            // Only the unbilled 40 leaves a non-zero PmcDet balance.
            Assert.Equal(40m, rows(new PIGMYBaseBl().getPmcDetStatusByCondi("1=1", "ISNULL(PmcDetBalance.Bal,0) <> 0", byAgent, "2026-12-31", null)).Single()["Bal"]);
            DataRow shadow = rows(status.getDepositCollectorMastStatusByCondi(byAgent, "LEDGBALANCE.BAL <> 0", "2026-12-31", null, false, Yr, true)).Single();
            // 340 is the posted 300 plus the pending 40.
            Assert.Equal(340m, shadow["BAL"]);
        }

        [Fact]
        public void cashTransactionsAboveTheLimitAreReported()
        {
            string h = head("#FD"), pan = party("Gopal"), other = party("Mala");
            // big holds Gopal's two receipts. halfA and halfB belong to Mala. small has one
            // receipt and one large payment.
            string big = account(h, pan, 1, null), halfA = account(h, other, 2, null), halfB = account(h, other, 3, null), small = account(h, null, 4, null);
            post(h, big, "2026-07-01", 600000, 0);
            post(h, big, "2026-07-20", 500000, 0);
            string f60 = post(h, halfA, "2026-07-05", 600000, 0);
            post(h, halfB, "2026-07-06", 500000, 0);
            post(h, small, "2026-07-07", 300000, 0);
            post(h, small, "2026-07-08", 0, 900000, "#2");
            DepositMast mast = new DepositMast();
            // allAc switches between per-account totals (0) and the wider listing (1). The limit
            // is 1000000 on receipts (#1).
            Func<int, DataSet> summary = allAc => mast.getCTRSummerisedList(headIs(h), "1=1", "2026-07-01", "2026-07-31", "#1", allAc, 1000000m, null);
            DataRow total = summary(0).Tables[0].Rows.Cast<DataRow>().Single();
            // Only big crosses the limit on its own: 600000 + 500000 = 1100000.
            Assert.Equal(new object[] { big, 1100000m, 1100000m }, new[] { total["AcmastId"], total["Cr"], total["Bal"] });
            // With allAc 1, halfA and halfB join as well. Each is below the limit alone, but
            // Mala's two accounts total 1100000.
            Assert.Equal(new[] { big, halfA, halfB }, column(summary(1), "AcmastId"));
            // The detailed list shows big's individual receipts.
            Assert.Equal(new[] { "600000", "500000" }, column(mast.getCTRDetailedList(headIs(h), "1=1", "2026-07-01", "2026-07-31", "#1", 0, 1000000m, null), "Cr"));
            // Against a single-transaction limit of 550000, only the two 600000 receipts qualify.
            Assert.Equal(new[] { big, halfA }, column(mast.getCTRTransactionList(headIs(h), "Billmast.LocId = 'L1'", "2026-07-01", "2026-07-31", "#1", 550000m), "AcmastId"));
            // On payments (#2), with a limit of 900000, small's 900000 debit is listed.
            Assert.Equal(new[] { small }, column(mast.getCTRSummerisedList(headIs(h), "1=1", "2026-07-01", "2026-07-31", "#2", 0, 1000000m - 100000m, null), "AcmastId"));

            DataSet register = new DpStatus().getCashTransactionRegister("Voucher.AcHeadId = '" + h + "'", "2026-07-01", "2026-07-31", 550000m, "#1");
            // The register's row order is not asserted, so the account numbers are sorted first.
            Assert.Equal(new[] { "D/1", "D/2" }, column(register, "acno").OrderBy(a => a));
            DataRow cash = rows(register).Single(r => r["acno"].ToString() == "D/1");
            // name comes from the VSCASH AllMast row that post uses as the voucher sub-type.
            Assert.Equal(new object[] { "Cash", "Gopal", 600000m }, new[] { cash["name"], cash["Name1"], cash["Amount"] });

            // Marking halfA's 600000 receipt as having a Form 60 received puts it on the Form
            // 60/61 list.
            TestDb.exec("UPDATE VoDepoDet SET IsF60Rcv = 1 WHERE BillmastId = '" + f60 + "'");
            DataRow form = rows(new VoDeposit().getFrom6061ReceivedList("2026-07-01", "2026-07-31", "L1")).Single(r => r["AcParentId"].ToString() == h);
            Assert.Equal(new object[] { halfA, 600000m, 1 }, new[] { form["AcmastId"], form["Cr"], form["IsF60Rcv"] });
        }

        [Fact]
        public void closureIsRefusedWhileAStandingInstructionRuns()
        {
            string h = head("#FD");
            string dp = account(h, null, 1, null), sb = account(h, null, 2, null);
            string si = TestDb.newId("SI");
            // SI-1 credits dp and is open. SI-2 debits dp but its StInstRef in and out are equal.
            // SI-3 has no StInstRef row. SI-4 is stopped. Only SI-1 is expected to block the
            // closure.
            TestDb.exec("INSERT INTO StInstMast (StInstMastId, StInstNo, DrAcHeadId, DrAcSubId, CrAcHeadId, CrAcSubId, IsStop) VALUES " +
                "('" + si + "1', 'SI-1', '" + h + "', '" + sb + "', '" + h + "', '" + dp + "', 0), ('" + si + "2', 'SI-2', '" + h + "', '" + dp + "', '" + h + "', '" + sb + "', 0), " +
                "('" + si + "3', 'SI-3', '" + h + "', '" + dp + "', '" + h + "', '" + sb + "', 0), ('" + si + "4', 'SI-4', '" + h + "', '" + dp + "', '" + h + "', '" + sb + "', 1);" +
                "INSERT INTO StInstRef (StInstRefId, StInstMastId, StiIn, StiOut) VALUES ('" + si + "1', '" + si + "1', 12000.50, 3000), ('" + si + "2', '" + si +
                "2', 1000, 1000), ('" + si + "4', '" + si + "4', 500, 0)");
            bool isValid = true;
            DataSet found = new DepositHelper().acClosestandingInstructionValidate(h, dp, ref isValid);
            Assert.False(isValid);
            DataRow row = rows(found).Single();
            Assert.Equal(new object[] { "#STINSTRUCTIONS", si + "1" }, new[] { row["FLAGID"], row["PRIMARYID"] });
            // The remark names each side as "Head #FD-D/n", using the head name set by head and
            // the account number.
            Assert.StartsWith("Standing Instruction found,Instruction No: SI-1 Dr to (Head #FD-D/2) Cr to (Head #FD-D/1)", row["Remark"].ToString());
            Assert.True(new DepositMast().isStandingInstruFOUND(dp));
            // The instruction report gives D/2, the debit account of SI-1, for dp.
            Assert.Equal("D/2", rows(new DpStatus().getDepositMastStatusWithInstructionByCondi(headIs(h), "#ALL", "2026-12-31", "", Yr))
                .Single(r => r["AcmastId"].ToString() == dp)["DrAccount"]);

            // Once SI-1 is stopped nothing remains. isValid is reset first so the check can be
            // seen to leave it true.
            TestDb.exec("UPDATE StInstMast SET IsStop = 1 WHERE StInstMastId = '" + si + "1'");
            isValid = true;
            Assert.Empty(new DepositHelper().acClosestandingInstructionValidate(h, dp, ref isValid).Tables[0].Rows);
            Assert.True(isValid);
        }

        [Fact]
        public void ratesAndMaturityValuesTakeTermsShorterThanTheirPeriod()
        {
            DepositHelper helper = new DepositHelper();
            Assert.Equal(10m, helper.getPerMonthSimpleIntRate(1000m, 10m, "2026-06-01", "2027-06-01"));
            // Under one whole month there is no month to spread the rate over.
            Assert.Equal(0m, helper.getPerMonthSimpleIntRate(1000m, 10m, "2026-06-01", "2026-06-20"));
            // No whole quarter in two months: the deposits paid in earn day-wise interest only.
            Assert.Equal(2033.42m, Math.Round(helper.getMaturityValueold("#RAT", 1000m, 10m, 2, new DateTime(2026, 6, 1), new DateTime(2026, 8, 1)), 2));
        }
    }
}
