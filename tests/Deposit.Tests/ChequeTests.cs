/*
 * Runs cheque book operations against the test database and checks what the queries read back. The
 * operations are buying numbered books into a branch's stock, issuing a book to an account,
 * stopping and revoking single leaves, moving a loose leaf, and sending a book to another branch.
 * Each helper builds a CQTranDS or CqSurrenderDS around a header row from `header`, sets the
 * columns for its transaction type and saves through CQTran or CQSurrender. `stock` and `pending`
 * then read the books and leaves back. Tests make fresh category and account ids with
 * TestDb.newId, so their filters match only their own rows.
 */
using System.Data;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class ChequeTests
    {
        /// <summary>
        /// A static initializer runs seedDocType once, when the class is first used, so every
        /// header written by these tests shares one sub-type row.
        /// </summary>
        private static readonly string subType = seedDocType();
        private const string dt = "2026-06-01";

        private static string seedDocType()
        {
            string id = TestDb.newId("DT");
            TestDb.exec("INSERT INTO DocTrType (DocTrTypeId, Name, NomastId) VALUES ('" + id + "', 'Cheque entry', 'N" + id + "')");
            return id;
        }

        /// <summary>
        /// Creates the CQTr row that every cheque transaction needs and adds it to the table before
        /// returning. It sets a fresh id, the transaction type from docTrTypeID, the shared
        /// sub-type, the fixed date, the branch and the category (DocMastId). Callers set only the
        /// columns their type needs. leafEntry passes a null category.
        /// </summary>
        private static DataRow header(DataSet ds, string docTrTypeID, string locID, string category)
        {
            DataRow tr = ds.Tables["CQTr"].NewRow();
            tr["CqTrId"] = TestDb.newId("CQT"); tr["DocTrTypeId"] = docTrTypeID; tr["DocTrTypeSubId"] = subType;
            tr["Dt"] = dt; tr["LocId"] = locID; tr["DocMastId"] = category;
            ds.Tables["CQTr"].Rows.Add(tr);
            return tr;
        }

        /// <summary>Buys books bkPfix+sbk .. bkPfix+ebk of leafNos leaves each, the first leaf sleaf.</summary>
        private static string purchase(string category, string locID, string bkPfix, int sbk, int ebk, int sleaf, int leafNos, ErrorData err)
        {
            // Returns the new header id when CQTran.insert succeeds and null when it refuses;
            // refusal messages land in err, which the duplicate tests read.
            CQTranDS ds = new CQTranDS();
            DataRow tr = header(ds, "#CQBPGRP", locID, category);
            tr["SbkPfix"] = bkPfix; tr["SbkVcno"] = sbk; tr["SbkSfix"] = ""; tr["EbkVcno"] = ebk; tr["LeafNos"] = leafNos;
            tr["SleafPfix"] = ""; tr["SleafVcno"] = sleaf; tr["SleafSfix"] = "";
            // The book count is ebk - sbk + 1, so the last leaf is sleaf + leafNos × count - 1.
            // For example, books 1..2 of 25 leaves from leaf 101 end at 101 + 50 - 1 = 150.
            tr["EleafPfix"] = ""; tr["EleafVcno"] = sleaf + leafNos * (ebk - sbk + 1) - 1; tr["EleafSfix"] = "";
            return new CQTran().insert(ds, err) ? tr["CqTrId"].ToString() : null;
        }

        private static DataTable stock(string category, string locID)
        {
            // Lists the books held in stock for one category at one branch; the tests show that
            // issued, deleted and transferred books drop out of this list.
            return new CQTran().getCQBookStockList("CqMast.DocMastId = '" + category + "' AND CqBookBal.LocId = '" + locID + "'", null).Tables[0];
        }

        /// <summary>A deposit head and an account under it with or without the cheque facility.</summary>
        private static void seedAccount(out string head, out string sub, int cqFacility)
        {
            // The head sits under '#ACMASDEPOSITLIABILITIES'. The account is its child at branch
            // L1, and its Deposit row shares the account's id, with IsCqFacilty set from
            // cqFacility (the tests pass 1 or 0).
            head = TestDb.newId("HD"); sub = TestDb.newId("AC");
            TestDb.exec("INSERT INTO AcMast (AcmastId, AcSuperId, Name) VALUES ('" + head + "', '#ACMASDEPOSITLIABILITIES', 'Savings');" +
                "INSERT INTO AcMast (AcmastId, AcParentId, Name, LocId, Type) VALUES ('" + sub + "', '" + head + "', 'Ravi', 'L1', 3);" +
                "INSERT INTO Deposit (DepositId, AcmastId, IsCqFacilty) VALUES ('" + sub + "', '" + sub + "', " + cqFacility + ")");
        }

        private static string issue(string category, string book, string head, string sub, ErrorData err)
        {
            // An issue names the book and the account: the head goes in both AcmastId and
            // AcHeadId, and the account in AcSubId. It returns null on refusal.
            CQTranDS ds = new CQTranDS();
            DataRow tr = header(ds, "#CQBSGRP", "L1", category);
            tr["CQMastId"] = book; tr["AcmastId"] = head; tr["AcHeadId"] = head; tr["AcSubId"] = sub;
            return new CQTran().insert(ds, err) ? tr["CqTrId"].ToString() : null;
        }

        /// <summary>A category with one book of 25 leaves (1..25) bought at L1; gives the book's id.</summary>
        private static string oneBook(out string category)
        {
            // Buys one book numbered 1, with no prefix, holding leaves 1..25 (1 + 25 × 1 - 1 =
            // 25). It asserts the purchase saved and takes the only stock row's CQMastId.
            category = TestDb.newId("CAT");
            Assert.NotNull(purchase(category, "L1", "", 1, 1, 1, 25, new ErrorData()));
            return stock(category, "L1").Rows[0]["CQMastId"].ToString();
        }

        private static DataTable pending(string head, string sub)
        {
            // The head is passed twice, matching how `issue` fills AcmastId and AcHeadId.
            return new CQTran().getPendingCQLeafList(head, head, sub).Tables[0];
        }

        private static string leafEntry(string docTrTypeID, string head, string sub, DataRow leaf)
        {
            // Saves a one-leaf entry through CQSurrender. The header has no category, plus one
            // CQTrack row holding a new track id, the header id, the leaf's CQMastId and its
            // CqBaseId. The positional Rows.Add has to follow the column order of CQTrack. The
            // helper asserts success and returns the header id.
            CqSurrenderDS ds = new CqSurrenderDS();
            DataRow tr = header(ds, docTrTypeID, "L1", null);
            tr["AcmastId"] = head; tr["AcHeadId"] = head; tr["AcSubId"] = sub;
            ds.Tables["CQTrack"].Rows.Add(TestDb.newId("CTK"), tr["CqTrId"], leaf["CQMastId"], leaf["CqBaseId"]);
            Assert.True(new CQSurrender().insert(ds, new ErrorData()));
            return tr["CqTrId"].ToString();
        }

        [Fact]
        public void purchaseOfTwoBooksIsReadBackAsStockWithLeavesNumberedOn()
        {
            string category = TestDb.newId("CAT");
            string trId = purchase(category, "L1", "A", 1, 2, 101, 25, new ErrorData());
            Assert.NotNull(trId);
            DataTable books = stock(category, "L1");
            Assert.Equal(2, books.Rows.Count);
            // Book numbers are the prefix plus the book number. Leaf numbers run on from one book
            // to the next (A1 holds 101..125, A2 holds 126..150) and come back as strings.
            Assert.Equal(new object[] { "A1", "101", "125" }, new[] { books.Rows[0]["CQDocNo"], books.Rows[0]["SleafNo"], books.Rows[0]["EleafNo"] });
            Assert.Equal(new object[] { "A2", "126", "150" }, new[] { books.Rows[1]["CQDocNo"], books.Rows[1]["SleafNo"], books.Rows[1]["EleafNo"] });
            CQTran cqTran = new CQTran();
            // A purchase of two books is still one purchase transaction.
            Assert.Equal(1, cqTran.getCQPurchasetranListByCondi("CQTr.DocMastId = '" + category + "'").Tables[0].Rows.Count);
            Assert.Equal("#CQBPGRP", cqTran.getentityproperty(trId).Tables[0].Rows[0]["DocTrTypeId"]);

            // Saving again regenerates the range: three books now.
            CQTranDS ds = new CQTranDS();
            cqTran.fillByID(ds, trId);
            Assert.Equal(2, ds.Tables["CQMast"].Rows.Count);
            // Raising the last book to 3 needs the last leaf raised too: 101 + 25 × 3 - 1 = 175.
            // After the update the third book starts at 151.
            ds.Tables["CQTr"].Rows[0]["EbkVcno"] = 3; ds.Tables["CQTr"].Rows[0]["EleafVcno"] = 175;
            Assert.True(cqTran.update(ds, new ErrorData()));
            Assert.Equal("151", stock(category, "L1").Rows[2]["SleafNo"]);

            // A fresh dataset holds the reloaded three books; deleting the purchase empties the
            // stock.
            cqTran.fillByID(ds = new CQTranDS(), trId);
            Assert.True(cqTran.delete(ds, new ErrorData()));
            Assert.Equal(0, stock(category, "L1").Rows.Count);
        }

        [Fact]
        public void issueOfABookToAnAccountListsItsUnusedLeaves()
        {
            string category, head, sub;
            string book = oneBook(out category);
            seedAccount(out head, out sub, 1);
            string issueId = issue(category, book, head, sub, new ErrorData());
            Assert.NotNull(issueId);

            CQTran cqTran = new CQTran();
            DataTable leaves = pending(head, sub);
            // All 25 leaves become pending for the account. The first is numbered "1" with CqType
            // 0; an issue to the head itself gives CqType 1 instead.
            Assert.Equal(25, leaves.Rows.Count);
            Assert.Equal("1", leaves.Rows[0]["CQDocNo"]);
            Assert.Equal(0, leaves.Rows[0]["CqType"]);
            Assert.Equal(25, cqTran.getPendingCQLeafList(head, head, sub, "L1").Tables[0].Rows.Count);
            Assert.Equal(0, cqTran.getPendingCQLeafList(head, head, sub, "L1", 50).Tables[0].Rows.Count);
            // The issued book leaves the branch stock, yet the book-and-leaf balance below still
            // counts its 25 leaves.
            Assert.Equal(0, stock(category, "L1").Rows.Count);
            Assert.Equal(issueId, cqTran.getCQBookIssueList(sub).Tables[0].Rows[0]["CqTrId"]);
            Assert.Equal(1, cqTran.getCQIssuetranListByCondi("CQTr.AcSubId = '" + sub + "'").Tables[0].Rows.Count);
            Assert.Equal(25, System.Convert.ToInt32(cqTran.getCQBookAndLeafBalList("CqMast.DocMastId = '" + category + "'", null).Tables[0].Rows[0]["LeafBal"]));
            Assert.Equal(book, cqTran.getCQMastIDByCQTrID(issueId));
        }

        [Fact]
        public void stoppedLeafLeavesThePendingListUntilRevoked()
        {
            string category, head, sub;
            string book = oneBook(out category);
            seedAccount(out head, out sub, 1);
            string issueId = issue(category, book, head, sub, new ErrorData());
            // The fifth pending leaf, which getCqLeafNoByCqTrId later reports as number "5".
            DataRow leaf = pending(head, sub).Rows[4];

            // A stop entry takes the leaf out of the pending list, so the count drops from 25 to
            // 24.
            string stopId = leafEntry("#CQSTOPGRP", head, sub, leaf);
            CQTran cqTran = new CQTran();
            Assert.Equal(24, pending(head, sub).Rows.Count);
            // The date passed to the stop and lost lists is later than the entries' date. The
            // stopped leaf shows only in the stop list, not in the lost list.
            Assert.Equal(leaf["CQMastId"], cqTran.getPendingStopedCQLeafList(head, head, sub, "2026-06-30").Tables[0].Rows[0]["CQMastId"]);
            Assert.Equal(0, cqTran.getPendingLostCQLeafList(head, head, sub, "2026-06-30").Tables[0].Rows.Count);
            CQSurrender surrender = new CQSurrender();
            Assert.Equal("5", surrender.getCqLeafNoByCqTrId(stopId).Tables[0].Rows[0]["CQDocNo"]);
            Assert.Equal(stopId, surrender.getSurrenderCQTrListByCondi("CQTr.AcSubId = '" + sub + "'").Tables[0].Rows[0]["CqTrId"]);
            // One entry, the stop, is listed against the issue.
            Assert.Equal(1, cqTran.getCqTranListAgainstSales(issueId).Tables[0].Rows.Count);

            // Revoking the stop gives the leaf back to the account.
            string revokeId = leafEntry("#CQLOSTRVKGRP", head, sub, leaf);
            Assert.Equal(25, pending(head, sub).Rows.Count);
            Assert.Equal(0, cqTran.getPendingStopedCQLeafList(head, head, sub, "2026-06-30").Tables[0].Rows.Count);
            // Deleting the revoke stops the leaf again.
            CqSurrenderDS ds = new CqSurrenderDS();
            // Deleting the revoke needs it reloaded by id. The leaf then counts as stopped again,
            // so the count is 24.
            surrender.fillByID(ds, revokeId);
            Assert.True(surrender.delete(ds, new ErrorData()));
            Assert.Equal(24, pending(head, sub).Rows.Count);
        }

        [Fact]
        public void sameBookOrOverlappingLeavesAreRefusedInTheBranch()
        {
            string category = TestDb.newId("CAT");
            // Books A1 and A2 hold leaves 101..150 at L1.
            Assert.NotNull(purchase(category, "L1", "A", 1, 2, 101, 25, new ErrorData()));
            ErrorData sameBook = new ErrorData();
            // Book A2 again at the same branch, with unrelated leaves 500..524, yields exactly one
            // error: the book message, not the leaf message.
            Assert.Null(purchase(category, "L1", "A", 2, 2, 500, 25, sameBook));
            Assert.Equal("This Cheque Book already found,Verify", sameBook.Rows[0]["Message"]);
            Assert.Equal(1, sameBook.Rows.Count);
            // Leaves 140-164 overlap 126-150 without sharing an end.
            ErrorData overlap = new ErrorData();
            // B1's leaves are 140..164 (140 + 25 - 1).
            Assert.Null(purchase(category, "L1", "B", 1, 1, 140, 25, overlap));
            Assert.Equal("This Cheque Leaf already found In Other Cheque Book,Verify", overlap.Rows[0]["Message"]);
            Assert.Equal(1, overlap.Rows.Count);
            // The same books at L2 are accepted, so both checks apply within one branch.
            Assert.NotNull(purchase(category, "L2", "A", 1, 2, 101, 25, new ErrorData()));
        }

        [Fact]
        public void issueNeedsChequeFacilityAndTheMinimumBalance()
        {
            string category, head, sub;
            string book = oneBook(out category);
            seedAccount(out head, out sub, 0);
            ErrorData noFacility = new ErrorData();
            // The account was seeded with IsCqFacilty 0.
            Assert.Null(issue(category, book, head, sub, noFacility));
            Assert.Equal("Cheque Facility is not enabled to This A/c Number,Verify", noFacility.Rows[0]["Message"]);

            seedAccount(out head, out sub, 1);
            // Adds a ConfigDet row under '#CM168' with value 500 for the head. The next issue is
            // refused with Field '#CM165'. After an AcOp opening credit of 1000 on the account,
            // the same issue saves.
            TestDb.exec("INSERT INTO ConfigDet (ConfigDetId, ConfigMastId, AcmastId, NumValue) VALUES ('" + TestDb.newId("CD") + "', '#CM168', '" + head + "', 500)");
            ErrorData lowBalance = new ErrorData();
            Assert.Null(issue(category, book, head, sub, lowBalance));
            Assert.Equal("#CM165", lowBalance.Rows[0]["Field"]);
            TestDb.exec("INSERT INTO AcOp (AcOpId, AcmastId, OpCr) VALUES ('" + TestDb.newId("OP") + "', '" + sub + "', 1000)");
            Assert.NotNull(issue(category, book, head, sub, new ErrorData()));
        }

        [Fact]
        public void looseLeafMovesOneBearerLeafFromTheHeadToTheAccount()
        {
            string category, head, sub;
            string book = oneBook(out category);
            seedAccount(out head, out sub, 1);
            // Issuing to the head itself (head as the sub as well) makes its leaves CqType 1.
            Assert.NotNull(issue(category, book, head, head, new ErrorData()));
            DataRow leaf = pending(head, head).Rows[0];
            Assert.Equal(1, leaf["CqType"]);

            CQTranDS ds = new CQTranDS();
            DataRow tr = header(ds, "#CQLEAFOUTGRP", "L1", category);
            // The loose-leaf entry names the leaf's CQMastId and the target account. The head's
            // pending list falls to 24 and the account's list starts with that leaf.
            tr["CQMastId"] = leaf["CQMastId"]; tr["AcmastId"] = head; tr["AcHeadId"] = head; tr["AcSubId"] = sub;
            Assert.True(new CQTran().insert(ds, new ErrorData()));
            Assert.Equal(24, pending(head, head).Rows.Count);
            Assert.Equal(leaf["CQMastId"], pending(head, sub).Rows[0]["CQMastId"]);
        }

        [Fact]
        public void outwardTransferMovesTheBookToTheOtherBranchStock()
        {
            string category = TestDb.newId("CAT");
            // Two books, T1 and T2, of 10 leaves each from leaf 1 at L1. Stock row 0 is T1.
            purchase(category, "L1", "T", 1, 2, 1, 10, new ErrorData());
            string book = stock(category, "L1").Rows[0]["CQMastId"].ToString();

            CQTranDS ds = new CQTranDS();
            DataRow tr = header(ds, "#CQBKOUTGRP", "L1", category);
            // An outward transfer carries the target branch in ToLocId and lists the books as
            // CQTrDet rows linked to the header.
            tr["ToLocId"] = "L2";
            ds.Tables["CQTrDet"].Rows.Add(TestDb.newId("CTD"), tr["CqTrId"], book);
            Assert.True(new CQTran().insert(ds, new ErrorData()));
            Assert.Equal("T2", stock(category, "L1").Rows[0]["CQDocNo"]);
            Assert.Equal(book, stock(category, "L2").Rows[0]["CQMastId"]);
            // `tr` is read after insert, so the save writes FromLocId into the caller's own row,
            // set to the header's branch.
            Assert.Equal("L1", tr["FromLocId"]);
            Assert.Single(new CQTran().getSavedCqBookOutWardList(tr["CqTrId"].ToString()).Tables[0].Rows);
        }
    }
}
