/*
 * Fetches an investment principal transaction ledger from DpStatusDB. The condition either comes
 * from the caller or is built on AcSubSum from the account, sub-account and cutoff date, with
 * single quotes doubled. The account id fills both AcmastId and AcHeadId.
 */
using System;
using System.Data;
using BusinessRules;
using Deposit.DAL;
using Common;
using Deposit.Model;
using Common.Model;




namespace Deposit
{
    public class DpInvStatus : DpStatusBase
    {
        public DataSet getInvPrinceTranLedger(string paraAcmastId, string paraAcSubID, string paraDt)
        {
            string condiString = "AcSubSum.AcmastId ='" + escapeSqlValue(paraAcmastId)
                + "' AND AcSubSum.AcHeadId ='" + escapeSqlValue(paraAcmastId) + "'";
            condiString += " AND AcSubSum.AcSubId ='" + escapeSqlValue(paraAcSubID)
                + "' AND AcSubSum.Dt <='" + escapeSqlValue(paraDt) + "'";
            return getInvPrinceTranLedger(condiString);
        }

        public DataSet getInvPrinceTranLedger(string paraCondiString)
        {
            DpStatusDB dpStatusDB = new DpStatusDB();
            return dpStatusDB.getInvPrinceTranLedger(paraCondiString);
        }

        /// <summary>
        /// A null value passes through and then concatenates as an empty string.
        /// </summary>
        private static string escapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
