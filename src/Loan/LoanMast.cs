using System;
using System.Data;
using BusinessRules;
using Common;
using DataAccess;

namespace Loan
{
    /// <summary>Securities of an account: pledged deposits, salary pledges, other pledges and sureties.</summary>
    public class LoanMast
    {
        private static bool live(DataRow row)
        {
            return row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached;
        }

        /// <summary>Gives the live salary-pledge rows their id and the account.</summary>
        public void setDataToPledgeSalary(DataSet dataSet)
        {
            DataRow acmastRow = dataSet.Tables["AcMast"].Rows[0];
            foreach (DataRow row in dataSet.Tables["PledgeSalary"].Rows)
            {
                if (!live(row)) continue;
                if (row.IsNull("PledgeSalaryId")) row["PledgeSalaryId"] = BusinessHelper.NewPrimaryID("PledgeSalary");
                row["AcmastId"] = acmastRow["AcmastId"];
            }
        }

        /// <summary>
        /// Drops pledge rows naming no deposit; the others get an id, their order (SlNo) and, when
        /// missing, the deposit's head.
        /// </summary>
        public void setDataToPledgeDP(DataTable pledgeDP, EntryEnum entry)
        {
            SmUtils.TableHelper.deleteRows(pledgeDP.Select("DpAcSubId IS NULL OR DpAcSubId = ''"));
            int slNo = 0;
            foreach (DataRow row in pledgeDP.Rows)
            {
                if (!live(row)) continue;
                if (row.IsNull("PledgeDPId")) row["PledgeDPId"] = BusinessHelper.NewPrimaryID("PledgeDP");
                if (row.IsNull("DpAcHeadId") || row["DpAcHeadId"].ToString() == string.Empty)
                {
                    object head = DbQuery.scalar("SELECT AcParentId FROM AcMast WHERE AcmastId = @id", "@id", row["DpAcSubId"].ToString());
                    if (head != null) row["DpAcHeadId"] = head;
                }
                row["SlNo"] = ++slNo;
            }
        }

        /// <summary>
        /// Each unreleased pledged deposit of the AcMast row (by index) must not be pledged to
        /// another account and must hold a balance as on the account's opening date (not before the
        /// books begin).
        /// </summary>
        public bool validatePledgeDP(DataSet dataSet, int acmastRowIndex, object transaction, EntryEnum entry, ErrorData errorData,
            string locID, string yrStartDt, int isOnline, string bookBeginDT)
        {
            bool isValid = true;
            IDbTransaction tran = transaction as IDbTransaction;
            DataRow acmastRow = dataSet.Tables["AcMast"].Rows[acmastRowIndex];
            string balDate = Utility.CleanDate(acmastRow["AcOpenDt"].ToString());
            if (!string.IsNullOrEmpty(bookBeginDT) && DateTime.Parse(balDate) < DateTime.Parse(Utility.CleanDate(bookBeginDT)))
                balDate = Utility.CleanDate(bookBeginDT);
            foreach (DataRow row in dataSet.Tables["PledgeDP"].Rows)
            {
                if (!live(row) || !row.IsNull("ReleaseDt")) continue;
                string account = Convert.ToString(DbQuery.scalar(null, tran, "SELECT Account FROM AcMast WHERE AcmastId = @id", "@id", row["DpAcSubId"].ToString()));
                object others = DbQuery.scalar(null, tran, "SELECT COUNT(*) FROM PledgeDP WHERE DpAcSubId = @dp AND AcmastId <> @ac AND R = 0 " +
                    "AND ReleaseDt IS NULL", "@dp", row["DpAcSubId"].ToString(), "@ac", acmastRow["AcmastId"].ToString());
                if (Convert.ToInt32(others) > 0)
                    isValid &= BusinessHelper.logerror(string.Empty, "Deposit A/c No. " + account + " is already pledged to another account", errorData);
                object bal = DbQuery.scalar(null, tran, "SELECT " + Settings.dbFuncPfix + "SubAcClBal(@dp, @head, @dt, @yr, '#ALL', '#ALL')",
                    "@dp", row["DpAcSubId"].ToString(), "@head", row["DpAcHeadId"].ToString(), "@dt", DbQuery.date(balDate), "@yr", yrStartDt ?? string.Empty);
                if (DbQuery.toDecimal(bal) <= 0)
                    isValid &= BusinessHelper.logerror(string.Empty, "Deposit A/c No. " + account + " has no balance to pledge", errorData);
            }
            return isValid;
        }

        /// <summary>Drops blank rows; an other pledge with an amount must say what it is.</summary>
        public bool validatePledgeOthr(DataTable pledgeOthr)
        {
            SmUtils.TableHelper.deleteRows(pledgeOthr.Select("(Remark IS NULL OR Remark = '') AND (Amount IS NULL OR Amount = 0)"));
            return pledgeOthr.Select("Remark IS NULL OR Remark = ''").Length == 0;
        }

        /// <summary>Drops blank rows; the account's customer cannot be its own surety, nor a surety be named twice.</summary>
        public bool validateSurity(DataRow acmastRow, DataTable surity, ErrorData errorData)
        {
            bool isValid = true;
            SmUtils.TableHelper.deleteRows(surity.Select("PartyMastId IS NULL OR PartyMastId = ''"));
            if (surity.Select("PartyMastId = '" + acmastRow["PartyMastId"].ToString().Replace("'", "''") + "'").Length > 0)
                isValid &= BusinessHelper.logerror(string.Empty, "Account Customer and Surity Customer are same is not allowed", errorData);
            foreach (DataRow row in surity.Select())
            {
                if (surity.Select("PartyMastId = '" + row["PartyMastId"].ToString().Replace("'", "''") + "'").Length > 1)
                {
                    isValid &= BusinessHelper.logerror(string.Empty, "Surity Customer " + row["PartyMastId"] + " is repeated", errorData);
                    break;
                }
            }
            return isValid;
        }
    }
}
