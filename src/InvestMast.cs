/*
 * Adapts the DepositBase save path for investment accounts by adding handling of the IntTran
 * table. It also reads an account's investment settings from configuration into an InvestAct. Base
 * preparation runs before the IntTran rows are cleared. Base validation runs before
 * interest-transaction rows without an AcParentId are dropped.
 */
using System;
using System.Data;
using System.Linq;
using BusinessRules;
using Common;
using DataAccess;
using Deposit.DAL;
using Deposit.DS;
using Deposit.Model;

namespace Deposit
{
    public class InvestMast : DepositBase
    {
        /// <summary>
        /// Doubles single quotes so values can be embedded in the quoted literals of the condition
        /// string in validateEccNo.
        /// </summary>
        private static string escapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        protected override void setData(Deposit.DS.DepositMastDS depositMastDS, EntryEnum entry, string strLocID)
        {
            base.setData(depositMastDS, entry, strLocID);
            setDataToAcmast(depositMastDS, entry);
            setDataToIntTran(depositMastDS, entry);
        }

        /// <summary>
        /// set Data to Depost
        /// </summary>
        private void setDataToIntTran(Deposit.DS.DepositMastDS depositMastDS, EntryEnum entry)
        {
            // Runs after base.setData has prepared the data set, and hands the whole IntTran table
            // to TableHelper.deleteRows.
            SmUtils.TableHelper.deleteRows(depositMastDS.Tables["IntTran"]);
        }

        private void setDataToAcmast(Deposit.DS.DepositMastDS depositMastDS, EntryEnum entry)
        {
        }

        #region validation

        /// <summary>
        /// validate a single record base on some validation logic
        /// base is called to get the base return value. true value means success
        /// and false means failed validation. Then individual business rule
        /// is checked. If all rules are positive return true; else false.
        /// </summary>
        protected override bool validate(Deposit.DS.DepositMastDS depositMastDS, ErrorData errorData, EntryEnum entry, string strLocId, string aisCustomerId, int isOnline)
        {
            bool retVal = true;
            // &= evaluates both sides, so validateIntTran still runs after a failed base
            // validation. The result is true only if every check passed.
            retVal &= base.validate(depositMastDS, errorData, entry, strLocId, aisCustomerId, isOnline);
            string strMessage = "";

            retVal &= validateIntTran(depositMastDS.Tables["IntTran"], errorData, entry);
            return retVal;
        }

        private bool validateIntTran(DataTable myIntTranTable, ErrorData errorData, EntryEnum entry)
        {
            bool retVal = true;
            // Rows with a null or empty AcParentId are deleted instead of reported, and the method
            // returns true either way. Select returns an array, so deleting inside the loop does
            // not disturb the iteration.
            DataRow[] myRows = myIntTranTable.Select("AcParentId IS NULL OR AcParentId = ''");
            if (myRows.Length > 0)
            {
                foreach (DataRow myRow in myRows)
                {
                    myRow.Delete();
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Looks for another open account under the same AcParentId with the same EccNo, excluding
        /// this AcmastId. On a match, that account's Account value is written to strOldAcNo and the
        /// result is false.
        /// </summary>
        private bool validateEccNo(DataRow myAcmastRow, ref string strOldAcNo)
        {
            bool retVal = true;
            string condiStr;
            condiStr = "AcSubAll.AcParentId ='" + escapeSqlValue(myAcmastRow["AcParentId"]) + "'";
            condiStr = condiStr + " AND AcSubAll.AcmastId <>'" + escapeSqlValue(myAcmastRow["AcmastId"]) + "'";
            condiStr = condiStr + " AND AcSubAll.IsClosed = 0 AND AcSubAll.EccNo ='" + escapeSqlValue(myAcmastRow["EccNo"]) + "'";
            DepositMastDB
                myDepositMastDB = new DepositMastDB();
            DataSet myDataSet = myDepositMastDB.getDepositListByCondi(condiStr);
            if (myDataSet != null && myDataSet.Tables[0].Rows.Count != 0)
            {
                strOldAcNo = myDataSet.Tables[0].Rows[0]["Account"].ToString();
                retVal = false;
            }
            return retVal;
        }

        #endregion validation

        /// <summary>
        /// fill Data Into By ACmast id
        /// </summary>
        /// <param name="paraAcmastID"></param>
        /// <returns></returns>
        public InvestAct getInvestAct(string paraAcmastID)
        {
            // The ID is upper-cased once for all lookups, and a null ID throws
            // NullReferenceException here.
            string acmastID = paraAcmastID.ToUpper();
            InvestAct act = new InvestAct();

            ConfigMast varconfigmast = new ConfigMast();

            // Each setting is read by its configuration code for this account and cast to int.
            act.dpAmt = (int)varconfigmast.getAcConfigNByAcMastID("#CM200", acmastID);
            act.instAmt = (int)varconfigmast.getAcConfigNByAcMastID("#CM201", acmastID);
            act.instPeriod = (int)varconfigmast.getAcConfigNByAcMastID("#CM460", acmastID);
            act.instPeriodType = (int)varconfigmast.getAcConfigNByAcMastID("#CM461", acmastID);
            act.intFromDt = (int)varconfigmast.getAcConfigNByAcMastID("#CM202", acmastID);
            act.intRate = (int)varconfigmast.getAcConfigNByAcMastID("#CM203", acmastID);
            act.intrateper = (int)varconfigmast.getAcConfigNByAcMastID("#CM204", acmastID);
            act.intShedule = (int)varconfigmast.getAcConfigNByAcMastID("#CM205", acmastID);
            act.isCqFacilty = (int)varconfigmast.getAcConfigNByAcMastID("#CM206", acmastID);
            act.matAmt = (int)varconfigmast.getAcConfigNByAcMastID("#CM207", acmastID);
            act.matDt = (int)varconfigmast.getAcConfigNByAcMastID("#CM208", acmastID);
            act.opActualInt = (int)varconfigmast.getAcConfigNByAcMastID("#CM209", acmastID);
            act.opInt = (int)varconfigmast.getAcConfigNByAcMastID("#CM210", acmastID);
            act.opIntDiff = (int)varconfigmast.getAcConfigNByAcMastID("#CM211", acmastID);
            act.opIntDt = (int)varconfigmast.getAcConfigNByAcMastID("#CM212", acmastID);
            act.opPaidInt = (int)varconfigmast.getAcConfigNByAcMastID("#CM213", acmastID);
            act.opProduct = (int)varconfigmast.getAcConfigNByAcMastID("#CM214", acmastID);
            act.pintRate = (int)varconfigmast.getAcConfigNByAcMastID("#CM215", acmastID);
            act.pintRateper = (int)varconfigmast.getAcConfigNByAcMastID("#CM216", acmastID);
            act.collector = (int)varconfigmast.getAcConfigNByAcMastID("#CM217", acmastID);
            act.isPermntDp = (int)varconfigmast.getAcConfigNByAcMastID("#CM218", acmastID);

            // The three schedule settings go into the nested intSheduleConfig object instead of
            // onto the act itself.
            act.intSheduleConfig.sheduleIntCalcPrdType = (int)varconfigmast.getAcConfigNByAcMastID("#CM223", acmastID);
            act.intSheduleConfig.sheduleIntRoundOff = (int)varconfigmast.getAcConfigNByAcMastID("#CM224", acmastID);
            act.intSheduleConfig.sheduleIntType = (int)varconfigmast.getAcConfigNByAcMastID("#CM225", acmastID);

            return act;
        }
    }
}
