/*
 * Tests locker cabinets, the lockers generated from their button layouts, and dated rent
 * amendments, all against the test database. newCabinet saves a locker group, then a cabinet whose
 * RentItExtra rows form a 2x2 grid plus one blank button. Saving the cabinet creates one
 * RentItMast locker for each non-blank button, with a code made from the cabinet name and the
 * button text. The cabinet tests read these lockers back through the list, status and detail
 * queries, then modify and delete the cabinet. The amendment tests save rent revisions through
 * amend and check which rent getRent picks for a given date and interval.
 */
using System;
using System.Data;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class LockerTests
    {
        /// <summary>A locker group, and a cabinet of it laid out 2x2 (buttons A1 A2 / B1 B2) plus one blank button.</summary>
        private static string newCabinet(out string groupId)
        {
            RentItMastDS group = new RentItMastDS();
            groupId = TestDb.newId("GRP");
            // The group is a RentItMast row of type 1 tagged #ACTSLOCKER, and the lockers
            // generated later point to it as their group.
            group.Tables["RentItMast"].Rows.Add(groupId, null, null, null, "Small lockers", 1, "#ACTSLOCKER");
            Assert.True(new RentItMast().insert(group, new ErrorData()));

            RentCabMastDS ds = new RentCabMastDS();
            string cabId = TestDb.newId("CAB");
            // The cabinet's name is set equal to its id, so the locker codes in the assertions
            // read cabId + "-" + button text.
            ds.Tables["RentCabMast"].Rows.Add(cabId, cabId, groupId, "#ACTSLOCKER", "MNULOCKER");
            string[] buttons = { "A1", "A2", "B1", "B2", "" };
            // Row is i / 2 + 1 and column is i % 2 + 1. This places A1 at (1,1), A2 at (1,2), B1
            // at (2,1), B2 at (2,2), and the blank button at (3,1).
            for (int i = 0; i < buttons.Length; i++)
                ds.Tables["RentItExtra"].Rows.Add(TestDb.newId("BTN"), cabId, null, buttons[i], null, i / 2 + 1, i % 2 + 1);
            Assert.True(new RentCabMast().insert(ds, new ErrorData()));
            return cabId;
        }

        private static string[] codes(DataTable items)
        {
            // Codes are taken in the row order that the query returned, so the array comparisons
            // also check the ordering.
            string[] result = new string[items.Rows.Count];
            for (int i = 0; i < result.Length; i++) result[i] = items.Rows[i]["RentItCode"].ToString();
            return result;
        }

        [Fact]
        public void cabinetSavedWithItsLayoutGivesOneLockerPerButton()
        {
            string groupId;
            string cabId = newCabinet(out groupId);
            RentCabMast cabinet = new RentCabMast();
            RentItMast items = new RentItMast();

            DataTable lockers = items.getLockerRentItMastNames(cabId).Tables[0];
            // Only four lockers result, because the fifth button has blank text and gets no
            // locker.
            Assert.Equal(new[] { cabId + "-A1", cabId + "-A2", cabId + "-B1", cabId + "-B2" }, codes(lockers));
            DataTable boxes = cabinet.getLockerBoxesByCabMastID(cabId).Tables[0];
            Assert.Equal(4, boxes.Rows.Count);
            // Each box row's BtnTag holds the RentItMastId of its locker. The first box and the
            // first locker are the same item.
            Assert.Equal(lockers.Rows[0]["RentItMastId"], boxes.Rows[0]["BtnTag"]);
            Assert.Equal(4, items.getLockerRentItMastNames().Tables[0].Select("RentCabMastId = '" + cabId + "'").Length);
            Assert.Single(cabinet.getLockerCabNames().Tables[0].Select("RentCabMastId = '" + cabId + "'"));
            Assert.Single(cabinet.rentCabMastList("RentCabMastId = '" + cabId + "'").Tables[0].Rows);
            Assert.Single(items.getLockerRentItMastGroups().Tables[0].Select("RentItMastId = '" + groupId + "'"));
            Assert.Equal("Small lockers", items.getRentItMastGroupList("RentItMastId = '" + groupId + "'").Tables[0].Rows[0]["RentItName"]);
            DataTable details = items.getRentItemsByCondi("RentItMast.RentCabMastId = '" + cabId + "'").Tables[0];
            Assert.Equal(4, details.Rows.Count);
            Assert.Equal("Small lockers", details.Rows[0]["GroupName"]);
            // The generated lockers are Type 2, the same type the locker-rent tests seed by hand.
            Assert.Equal(2, items.getentityproperty(lockers.Rows[0]["RentItMastId"].ToString()).Tables[0].Rows[0]["Type"]);

            // Locker 1 hired by an open account, locker 2 by a closed one.
            string headId = TestDb.newId("HD"), openId = TestDb.newId("AC"), closedId = TestDb.newId("AC");
            // Both accounts are Type 3 under a common head. The first is open and the second has
            // isclosed 1, and each hires one of the first two lockers through acrent.
            TestDb.exec("INSERT INTO acmast (acmastid, acparentid, account, name, type, isclosed) VALUES ('" + headId + "', NULL, 'Lockers', 'Lockers', 2, 0)," +
                " ('" + openId + "', '" + headId + "', 'LK-1', 'Asha', 3, 0), ('" + closedId + "', '" + headId + "', 'LK-2', 'Ravi', 3, 1);" +
                "INSERT INTO acrent (acrentid, acmastid, rentitmastid) VALUES ('" + openId + "', '" + openId + "', '" + lockers.Rows[0]["RentItMastId"] + "')," +
                " ('" + closedId + "', '" + closedId + "', '" + lockers.Rows[1]["RentItMastId"] + "')");
            DataTable status = cabinet.getLockerCabStatus("RentCabMast.RentCabMastId = '" + cabId + "'").Tables[0];
            Assert.Equal(4, status.Rows.Count);
            // Only the open account's locker counts as hired. The closed account's locker shows as
            // free, and the status still lists all four lockers.
            DataRow[] hired = status.Select("IsHired = 1");
            Assert.Single(hired);
            Assert.Equal("LK-1", hired[0]["Account"]);
            Assert.Equal("A1", hired[0]["BtnText"]);
        }

        [Fact]
        public void cabinetWithNoLayoutIsRefused()
        {
            RentCabMastDS ds = new RentCabMastDS();
            // The cabinet is given no RentItExtra rows, and the save is refused with the
            // create-layout message.
            ds.Tables["RentCabMast"].Rows.Add(TestDb.newId("CAB"), "Empty", null, "#ACTSLOCKER");
            ErrorData errors = new ErrorData();
            Assert.False(new RentCabMast().insert(ds, errors));
            Assert.Equal("Layout is not generated,Create Layout", errors.Rows[0]["Message"]);
        }

        [Fact]
        public void modifiedCabinetKeepsItsLockersAndDeleteRemovesThem()
        {
            string groupId;
            string cabId = newCabinet(out groupId);
            RentCabMast cabinet = new RentCabMast();
            RentItMast items = new RentItMast();
            DataTable before = items.getLockerRentItMastNames(cabId).Tables[0];

            RentCabMastDS ds = new RentCabMastDS();
            cabinet.fillByID(ds, cabId);
            // fillByID loads the cabinet together with its four generated lockers, which update
            // uses to match buttons to existing items.
            Assert.Equal(4, ds.Tables["RentItMast"].Rows.Count);
            ds.Tables["RentCabMast"].Rows[0]["CabName"] = "C" + cabId;
            // The edit renames the cabinet, retitles A2 as A9, deletes B2, and adds a C1 button at
            // row 3, column 1.
            ds.Tables["RentItExtra"].Select("BtnText = 'A2'")[0]["BtnText"] = "A9";
            ds.Tables["RentItExtra"].Select("BtnText = 'B2'")[0].Delete();
            ds.Tables["RentItExtra"].Rows.Add(TestDb.newId("BTN"), cabId, null, "C1", null, 3, 1);
            Assert.True(cabinet.update(ds, new ErrorData()));

            DataTable after = items.getLockerRentItMastNames(cabId).Tables[0];
            Assert.Equal(new[] { "C" + cabId + "-A1", "C" + cabId + "-A9", "C" + cabId + "-B1", "C" + cabId + "-C1" }, codes(after));
            // The three surviving buttons keep their RentItMastIds, so existing lockers are
            // renamed rather than recreated. Only C1 gets a new item.
            for (int i = 0; i < 3; i++) Assert.Equal(before.Rows[i]["RentItMastId"], after.Rows[i]["RentItMastId"]);
            Assert.Equal("C" + cabId, cabinet.getentityproperty(cabId).Tables[0].Rows[0]["CabName"]);

            // Delete is called with the same dataset used for the update, and it removes the
            // cabinet, its lockers and its boxes.
            Assert.True(cabinet.delete(ds, new ErrorData()));
            Assert.Empty(cabinet.getentityproperty(cabId).Tables[0].Rows);
            Assert.Empty(items.getLockerRentItMastNames(cabId).Tables[0].Rows);
            Assert.Empty(cabinet.getLockerBoxesByCabMastID(cabId).Tables[0].Rows);
        }

        /// <summary>A rent amendment of one item from a date, for a rent interval.</summary>
        private static RentAmendDS amend(string itemId, string dt, int interval, int intervalType, decimal rent, long tno)
        {
            // The header row holds the date, interval, interval type, remark, user and tno. The
            // single detail row links the item to the rent amount.
            RentAmendDS ds = new RentAmendDS();
            string id = TestDb.newId("RAM");
            ds.Tables["RentAmend"].Rows.Add(id, dt, interval, intervalType, "Rent revision", "admin", null, null, tno);
            ds.Tables["RentAmendDet"].Rows.Add(TestDb.newId("RAD"), id, itemId, null, rent);
            Assert.True(new RentAmend().insert(ds, new ErrorData()));
            return ds;
        }

        [Fact]
        public void amendedRentIsInForceFromItsDate()
        {
            string itemId = TestDb.newId("LKR");
            string id = amend(itemId, "2026-04-01", 12, 1, 1000m, 1).Tables["RentAmend"].Rows[0]["RentAmendId"].ToString();
            RentAmend rentAmend = new RentAmend();

            // Before the amendment date no rent applies and getRent returns 0. From that date on
            // it returns 1000.
            Assert.Equal(0m, rentAmend.getRent(itemId, "2026-03-31", 12, 1));
            Assert.Equal(1000m, rentAmend.getRent(itemId, "2026-04-01", 12, 1));
            Assert.Equal("Rent revision", rentAmend.getRentAmendList("RentAmendId = '" + id + "'").Tables[0].Rows[0]["Remark"]);
            RentAmendDS ds = new RentAmendDS();
            rentAmend.fillByID(ds, id);
            // The detail row's Dt matches the header's date after a reload.
            Assert.Equal(ds.Tables["RentAmend"].Rows[0]["Dt"], ds.Tables["RentAmendDet"].Rows[0]["Dt"]);
            Assert.Single(rentAmend.getentityproperty(id).Tables[0].Rows);
        }

        [Fact]
        public void rentIsPickedByDateAndIntervalAndFollowsUpdateAndDelete()
        {
            string itemId = TestDb.newId("LKR");
            // Three amendments are saved: yearly (12, 1) at 1000 from 2026-04-01, six-monthly (6,
            // 1) at 600 from the same date, and yearly at 1200 from 2026-10-01.
            amend(itemId, "2026-04-01", 12, 1, 1000m, 1);
            amend(itemId, "2026-04-01", 6, 1, 600m, 2);
            RentAmendDS later = amend(itemId, "2026-10-01", 12, 1, 1200m, 3);
            RentAmend rentAmend = new RentAmend();

            // For the yearly interval the rent in force switches from 1000 to 1200 on 2026-10-01.
            // The six-monthly amendment stays separate at 600.
            Assert.Equal(1000m, rentAmend.getRent(itemId, "2026-09-30", 12, 1));
            Assert.Equal(1200m, rentAmend.getRent(itemId, "2026-10-01", 12, 1));
            Assert.Equal(600m, rentAmend.getRent(itemId, "2026-12-01", 6, 1));
            // An interval with no matching amendment, (1, 2), returns 0.
            Assert.Equal(0m, rentAmend.getRent(itemId, "2026-12-01", 1, 2));
            // Passing interval 0 and type 0 returns 1200, the rent of the 2026-10-01 amendment,
            // not the six-monthly 600.
            Assert.Equal(1200m, rentAmend.getRent(itemId, "2026-12-01", 0, 0));

            later.Tables["RentAmendDet"].Rows[0]["RentAmt"] = 1250m;
            Assert.True(rentAmend.update(later, new ErrorData()));
            // An update of the later amendment's amount is reflected, and deleting it makes the
            // 1000 amendment apply again.
            Assert.Equal(1250m, rentAmend.getRent(itemId, "2026-12-01", 12, 1));
            Assert.True(rentAmend.delete(later, new ErrorData()));
            Assert.Equal(1000m, rentAmend.getRent(itemId, "2026-12-01", 12, 1));
        }

        [Fact]
        public void amendmentSavedWithTheDatabaseDownReportsTheDatabaseError()
        {
            // Settings.connectionString is static and shared, so it is saved here and restored in
            // finally to keep later tests on the real database.
            string saved = Settings.connectionString;
            Settings.connectionString = "Host=localhost;Port=1;Username=deposit;Password=deposit;Timeout=5";
            try
            {
                RentAmendDS ds = new RentAmendDS();
                ds.Tables["RentAmend"].Rows.Add(TestDb.newId("RAM"), "2026-04-01", 12, 1, "Rent revision", "admin", null, null, 1);
                // Any exception is accepted, as long as it is not a NullReferenceException, so the
                // save surfaces the connection failure itself.
                Exception e = Assert.ThrowsAny<Exception>(() => new RentAmend().insert(ds, new ErrorData()));
                Assert.IsNotType<NullReferenceException>(e);
            }
            finally
            {
                Settings.connectionString = saved;
            }
        }
    }
}
