/*
 * Saves an interest slab through IntSlab with its head link and two period bands, maps it to all
 * branches through LocEntityM and LocEntityD rows, then reads rates back by head, branch and
 * dates. The first test picks bands by deposit length and checks the slab's effective date. The
 * second reloads the slab with fillByID, then edits, deletes and saves it. It checks the stored
 * rows, the audit count and that the deleted slab drops out of the lists.
 */
using System.Data;
using Common;
using Deposit.DS;
using Xunit;

namespace Deposit.Tests
{
    public class IntSlabTests
    {
        /// <summary>A slab for a product head with two period bands, mapped to every branch from 2026-04-01.</summary>
        private static IntSlabDS newSlab(string headId, out string slabId)
        {
            IntSlabDS ds = new IntSlabDS();
            slabId = TestDb.newId("SLB");
            // Values are positional and must follow the column order of IntSlabDS's tables.
            ds.Tables["IntSlabTr"].Rows.Add(slabId, "2026-04-01", "FD rates", "L1", "DP");
            ds.Tables["IntSlabTrAc"].Rows.Add(TestDb.newId("SLA"), slabId, headId);
            DataRow shortBand = ds.Tables["IntSlabTrDet"].Rows.Add(TestDb.newId("SLD"), slabId);
            // Bands are in days, 0–365 and 366–3650; only the short band gets a staff rate.
            shortBand["IntSlabName"] = "Up to 1 year"; shortBand["FromPrd"] = 0; shortBand["ToPrd"] = 365;
            shortBand["IntRate"] = 6.5m; shortBand["SrCitizenIntR"] = 0.5m; shortBand["StaffIntR"] = 1m;
            DataRow longBand = ds.Tables["IntSlabTrDet"].Rows.Add(TestDb.newId("SLD"), slabId);
            longBand["IntSlabName"] = "Above 1 year"; longBand["FromPrd"] = 366; longBand["ToPrd"] = 3650;
            longBand["IntRate"] = 7.25m; longBand["SrCitizenIntR"] = 0.75m;
            // insert saves header, head link and bands together and returns false on failure.
            Assert.True(new IntSlab().insert(ds, new ErrorData()));
            string mapId = TestDb.newId("LEM");
            // The '#ALL' branch mapping from 2026-04-01 under entity code 'DPSLB' is what lets
            // lookups for branch L1 find the slab.
            TestDb.exec("INSERT INTO LocEntityM (LocEntityMID, EntityCode, IntSlabTrId, Dt, TNo, R) VALUES ('" + mapId + "', 'DPSLB', '" + slabId + "', '2026-04-01', 1, 0);" +
                "INSERT INTO LocEntityD (LocEntityDId, LocEntityMID, ConLocId, R) VALUES ('" + mapId + "', '" + mapId + "', '#ALL', 0)");
            return ds;
        }

        private static decimal rateOf(DataSet rates, string itemId)
        {
            // Indexing [0] throws if the item is missing, and the cast needs IntRate stored as
            // decimal.
            return (decimal)rates.Tables[0].Select("IntSlabItemID = '" + itemId + "'")[0]["IntRate"];
        }

        [Fact]
        public void savedSlabGivesTheRateOfTheBandThatHoldsTheDepositPeriod()
        {
            string headId = TestDb.newId("HD");
            string slabId;
            newSlab(headId, out slabId);
            IntSlab slab = new IntSlab();

            Assert.Equal(slabId, slab.getTopIntSlabTrID(headId, "L1", "2026-06-01"));
            // The day before the slab's date finds no slab and returns an empty string.
            Assert.Equal(string.Empty, slab.getTopIntSlabTrID(headId, "L1", "2026-03-31"));
            // 2026-06-01 to 2028-06-01 is 731 days, inside the 366–3650 band; six months to
            // 2026-12-01 is 183 days, in the 0–365 band.
            DataSet twoYears = slab.getIntSlabItemWiseSlabList(headId, "L1", "2026-06-01", "2028-06-01");
            Assert.Equal(7.25m, rateOf(twoYears, "#DPNORMAL"));
            Assert.Equal(0.75m, rateOf(twoYears, "#DPSRCITIZEN"));
            DataSet sixMonths = slab.getIntSlabItemWiseSlabList(headId, "L1", "2026-06-01", "2026-12-01");
            Assert.Equal(6.5m, rateOf(sixMonths, "#DPNORMAL"));
            // isBonusApplicable takes its dates as dd-MM-yyyy.
            Assert.False(new DepositMast().isBonusApplicable(headId, "L1", "20-06-2026", "20-06-2028"));
            Assert.Equal(11, sixMonths.Tables[0].Rows.Count);
            DataSet last = slab.getLastInterestSlab(headId, "L1");
            Assert.Equal(new object[] { 6.5m, 7.25m }, new object[] { last.Tables[0].Rows[0]["IntRate"], last.Tables[0].Rows[1]["IntRate"] });
            Assert.Equal(slabId, slab.getCACInterestRateList("L1", headId, "2026-12-31").Tables[0].Rows[0]["IntSlabTrId"]);
            // Every detail row is saved as the normal item on the slab's date.
            Assert.Equal("#DPNORMAL", TestDb.scalar("SELECT MIN(IntSlabItemID) FROM IntSlabTrDet WHERE IntSlabTrId = '" + slabId + "'"));
        }

        [Fact]
        public void savesWriteAddedChangedAndDeletedRowsWithAnAuditRow()
        {
            string slabId;
            newSlab(TestDb.newId("HD"), out slabId);
            IntSlab slab = new IntSlab();
            IntSlabDS ds = new IntSlabDS();
            slab.fillByID(ds, slabId);
            Assert.Equal(2, ds.Tables["IntSlabTrDet"].Rows.Count);

            // The short band is changed and the long band marked deleted, so update writes a
            // modified row, a deletion and the header's new remark.
            ds.Tables["IntSlabTrDet"].Select("ToPrd = 365")[0]["IntRate"] = 6.75m;
            ds.Tables["IntSlabTrDet"].Select("ToPrd = 3650")[0].Delete();
            ds.Tables["IntSlabTr"].Rows[0]["Remark"] = "FD rates revised";
            Assert.True(slab.update(ds, new ErrorData()));

            Assert.Equal(6.75m, TestDb.scalar("SELECT IntRate FROM IntSlabTrDet WHERE IntSlabTrId = '" + slabId + "'"));
            Assert.Equal(1L, TestDb.scalar("SELECT COUNT(*) FROM IntSlabTrDet WHERE IntSlabTrId = '" + slabId + "'"));
            Assert.Equal("FD rates revised", slab.getentityproperty(slabId).Tables[0].Rows[0]["Remark"]);
            // The insert and the update together leave two audit rows for the slab header.
            Assert.Equal(2L, TestDb.scalar("SELECT COUNT(*) FROM LogMast WHERE TableName = 'IntSlabTr' AND KeyId = '" + slabId + "'"));

            Assert.True(slab.delete(ds, new ErrorData()));
            // After delete the slab drops out of both lists, while getentityproperty still returns
            // its row with R set to 5.
            Assert.Equal(0, slab.getIntSlabTrListByCondi("IntSlabTrId = '" + slabId + "'").Tables[0].Rows.Count);
            Assert.Empty(slab.getDpIntSlabTrList().Tables[0].Select("IntSlabTrId = '" + slabId + "'"));
            Assert.Equal(5, slab.getentityproperty(slabId).Tables[0].Rows[0]["R"]);
        }
    }
}
