/*
 * Builds SQL SELECT text for deposit and collection reports, runs it through DataBase and returns
 * the result as a DataSet or a single decimal. Each public method splices the caller's condition
 * and order fragments into a fixed query skeleton, opens its own connection unless one is passed
 * in, and disposes of that connection before returning. Several conventions recur. "#ALL" switches
 * a filter off. A null, empty or "1=1" order string falls back to a default sort by branch, print
 * order and account number. The token LEDGBALANCE.BAL in a balance condition is rewritten into a
 * call to the SubAcClBal database function, so callers can filter on closing balance. The only
 * shared state is what is read from Common.Settings on every call: the table-hint string, the
 * function-name prefix and the current language.
 */
using System;
using System.Data;
using Common;
using DataAccess;

namespace Deposit.DAL
{
    /// <summary>
    /// Declares no fields, so its methods can be called in any order and on any instance. Each call
    /// rebuilds its SQL from its arguments and the current Common.Settings values.
    /// </summary>
    public class DpStatusDB
    {
        /// <summary>
        /// Doubles every single quote so the value can sit between single quotes in the SQL text
        /// without ending the literal; O'Neil becomes O''Neil. A null stays null, and a null
        /// concatenated into a C# string adds nothing, so a null date ends up as '' in the query.
        /// It is applied to plain values such as ids and dates. Condition and order fragments go
        /// into the queries as written.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns every VoDepoDetPr column for the rows matching paraCondition, ordered by
        /// EffectDT. paraCondition must be a complete boolean SQL expression, because it follows
        /// WHERE directly. An empty condition leaves nothing between WHERE and ORDER BY, and the
        /// command text becomes invalid.
        /// </summary>
        public DataSet getVoDepoDetPrByCondi(string paraCondition, string paraOrderCondition)
        {
            string strQry;
            DataSet dsVoDepodet;
            strQry = " SELECT  VoDepoDetPr.* FROM VoDepoDetPr " + Common.Settings.dbNoLockString + " WHERE "
                + paraCondition
                + " ORDER BY EffectDT";

            // Extra sort keys are appended after a comma, so they only order rows that share an
            // EffectDT. For example, "BillMastId" produces ORDER BY EffectDT,BillMastId. A null or
            // empty value keeps the single-key sort.
            if (paraOrderCondition != null && paraOrderCondition != string.Empty)
            {
                strQry = strQry + "," + paraOrderCondition;
            }
            // The connection opened here is disposed when the using block ends, so nothing stays
            // open after the method returns. The same pattern closes every method below that does
            // not receive a connection from its caller.
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsVoDepodet = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsVoDepodet;
        }

        /// <summary>
        /// Lists commission rows from VoDepoDet, that is, rows with ElementId '#COMISN' and R = 0.
        /// The fixed filters come before paraCondition and are joined with AND, so the caller's
        /// fragment can only narrow the result further. Sorting works as in getVoDepoDetPrByCondi:
        /// EffectDT first, then any extra keys.
        /// </summary>
        public DataSet getVoDepoDetCommissionByCondi(string paraCondition, string paraOrderCondition)
        {
            string strQry;
            DataSet dsVoDepodet;
            strQry = "SELECT VoDepoDetID, BillMastId, VoucherId, AcmastId, AcHeadId, AcSubId, VoMastId, ElementID, Amount, Cr, Dr, EffectDt  FROM VoDepoDet "
                + Common.Settings.dbNoLockString + " WHERE VoDepoDet.R = 0 AND VoDepoDet.ElementId ='#COMISN' AND "
                + paraCondition
                + " ORDER BY EFFECTDT";

            // As above, the optional keys only break ties on EFFECTDT.
            if (paraOrderCondition != null && paraOrderCondition != string.Empty)
            {
                strQry = strQry + "," + paraOrderCondition;
            }
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsVoDepodet = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsVoDepodet;
        }

        /// <summary>
        /// Returns every DpIntShdlView column for the matching rows, ordered by Dt, with optional
        /// extra sort keys appended after a comma. The same empty-condition rule applies as for the
        /// other condition queries.
        /// </summary>
        public DataSet getDpIntSheduleByCondi(string paraCondition, string paraOrderCondition)
        {
            string strQry;
            DataSet dsDpIntShedule;
            strQry = " SELECT  DpIntShdlView.* FROM DpIntShdlView " + Common.Settings.dbNoLockString + " WHERE "
            + paraCondition
            + " ORDER BY Dt ";

            if (paraOrderCondition != null && paraOrderCondition != string.Empty)
            {
                strQry = strQry + "," + paraOrderCondition;
            }
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsDpIntShedule = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsDpIntShedule;
        }
        /// <summary>
        /// Returns one row per bill with the summed principal debits and credits from VoDepoDetPr,
        /// plus voucher remark, cheque leaf number, descriptive account and bill-type name and
        /// prefix. paraCondition is ANDed after the fixed Billmast.R = 0 AND Billmast.T = 0 test,
        /// so it can refer to any joined table.
        /// </summary>
        public DataSet getDepositPrincipleSummerisedTransaction(string paraCondition)
        {
            string strSettingsStr = Common.Settings.dbNoLockString;
            string strQry;
            DataSet dsTran;
            // Voucher, VoucherBillType and VoDepoDetPr are inner joins, so a bill needs rows in
            // all three to appear. AcSub, Account and Narration are optional. SHORTPARTICULARS
            // uses the voucher remark when it is non-empty, and otherwise the account name
            // followed by the narration. Every non-aggregated column appears in GROUP BY, so a
            // bill with two different remarks or narrations splits into two rows. HAVING drops
            // groups whose summed Dr and Cr are both zero. For example, a bill with Cr 500 and Dr
            // 500 on separate lines still shows, because each sum is non-zero.
            strQry = "SELECT Billmast.BillmastId, Billmast.Dt,BillMast.Tno, Billmast.BillNo, Billmast.LocId, Billmast.SecId, Billmast.UN,Billmast.UC, Billmast.mid,  "
                       + " ISNULL(SUM(VoDepoDetPr.Dr),0) As Dr, ISNULL(SUM(VoDepoDetPr.Cr),0) As Cr, Voucher.remark, Voucher.CqLeafNo, Account.Account, AcSub.ShortAc, "
                + " CASE WHEN (Voucher.Remark IS NULL OR Voucher.Remark = '') THEN "
                + " ISNULL(Account.Account,'') + Narration.Narration"
                + " ELSE LTRIM(ISNULL(Voucher.Remark,'')) END AS SHORTPARTICULARS, "
                       + " VoucherBillType.Name AS VcSubTypeName, VoucherBillType.Pfix AS VcSubTypePfix "
                       + " FROM  Billmast "
                       + strSettingsStr + " INNER JOIN  VoDepoDetPr " + strSettingsStr
                       + " ON Billmast.BillmastId = VoDepoDetPr.BillMastID "
                       + " INNER JOIN  Voucher " + strSettingsStr
                       + " ON VoDepoDetPr.VoucherID = Voucher.VoucherId "
                       + " AND Voucher.R = 0 LEFT OUTER JOIN  AcSub  "
                       + strSettingsStr + " ON Voucher.descAcSubId = AcSub.AcMastId "
                       + " LEFT OUTER JOIN  Account " + strSettingsStr
                       + " ON Voucher.DescAcMastId = Account.AcMastId "
                       + " INNER JOIN  VoucherBillType "
                       + " ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId "
                       +" left join Narration on billmast.BillmastId = Narration. BillMastId  and Narration.r = 0 " 
                       + " WHERE Billmast.R = 0 AND Billmast.T = 0 AND "+ paraCondition
                       + " GROUP BY Billmast.BillmastId, Billmast.Dt,BillMast.Tno,Billmast.BillNo, Billmast.LocId,"
                + " Billmast.SecId, Billmast.UN,Billmast.UC, Billmast.mid,  Voucher.remark, Voucher.CqLeafNo, "
                       + " Account.Account, AcSub.ShortAc,Narration.Narration, VoucherBillType.Name, VoucherBillType.Pfix"
                       + " HAVING ((ISNULL(SUM(VoDepoDetPr.Cr),0) <> 0 OR ISNULL(SUM(VoDepoDetPr.Dr),0) <> 0)) "
                       + " Order By Billmast.Dt,BillMast.Tno";
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsTran = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsTran;
        }

        /// <summary>
        /// Returns interest rows from VoDepoDetInt one by one, without summing, with their TillDt
        /// and element id. Rows whose Dr and Cr are both zero or null are skipped. Results are
        /// ordered by bill date and Tno.
        /// </summary>
        public DataSet getDepositInterestTransaction(string paraCondition)
        {
            string strSettingsStr = Common.Settings.dbNoLockString;
            string strQry;
            DataSet dsTran;
            // Voucher is a left join here, so interest rows without a live voucher still appear
            // with null remark fields. VIntAccount is Account joined a second time under an alias,
            // on the interest row's own AcMastID. Being an inner join, it drops rows whose account
            // is missing from Account. When the remark is empty, SHORTPARTICULARS falls back to
            // the trimmed account name only; no narration is added.
            strQry = "SELECT Billmast.BillmastId, Billmast.Dt, Billmast.Tno, Billmast.BillNo, Billmast.LocId, Billmast.SecId, Billmast.UN, Billmast.mid,  "
                       + " ISNULL(VoDepoDetInt.Dr,0) As Dr, ISNULL(VoDepoDetInt.Cr,0) As Cr, VoDepoDetInt.TillDt, "
                       + " VoDepoDetInt.elementid,voucher.remark, voucher.CqLeafNo, Account.Account,AcSub.ShortAc, "
                       + " VIntAccount.Account AS IntAccount, "
                + " CASE WHEN (Voucher.Remark IS NULL OR Voucher.Remark = '') THEN "
                + " LTRIM(ISNULL(Account.Account,'')) "
                + " ELSE LTRIM(ISNULL(Voucher.Remark,'')) END AS SHORTPARTICULARS, "
                       + " VoucherBillType.Name AS VcSubTypeName, VoucherBillType.Pfix AS VcSubTypePfix "
                       + " FROM Billmast "
                       + strSettingsStr + " INNER JOIN  VoDepoDetInt " + strSettingsStr
                       + " ON Billmast.BillmastId = VoDepoDetInt.BillMastID "
                       + " left JOIN  voucher " + strSettingsStr
                       + " ON VoDepoDetInt.VoucherID = voucher.VoucherId "
                       + " AND Voucher.R = 0 LEFT OUTER JOIN  AcSub  "
                       + strSettingsStr + " ON voucher.descAcSubId = AcSub.AcMastId "
                       + " LEFT OUTER JOIN  Account " + strSettingsStr
                       + " ON voucher.DescAcMastId = Account.AcMastId "
                       + " INNER JOIN  Account VIntAccount "
                       + strSettingsStr + " ON VoDepoDetInt.AcMastID = VIntAccount.AcMastId "
                       + " INNER JOIN  VoucherBillType "
                       + " ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId "
                       + " WHERE Billmast.R = 0 AND Billmast.T = 0 AND (ISNULL(VoDepoDetInt.Dr,0) <>0 OR ISNULL(VoDepoDetInt.Cr,0) <> 0) " +
                       " AND " + paraCondition + " Order By Billmast.Dt,BillMast.Tno";
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsTran = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsTran;
        }

        /// <summary>
        /// Lists deposit accounts that received '#DPDEPOSIT' principal credits matching
        /// filterCondiString. Each row carries the summed credit and the closing balance at
        /// strToDate, taken from the SubAcClBal function with yrStartDt. balCondiString may be
        /// "#ALL" or a condition that uses the LEDGBALANCE.BAL token.
        /// </summary>
        public DataSet getDepositReceivedRegister(string filterCondiString, string balCondiString,string strToDate,string orderString,string yrStartDt)
        {
            // Both dates go into quoted literals later, so their quotes are doubled first.
            strToDate = EscapeSql(strToDate);
            yrStartDt = EscapeSql(yrStartDt);
            string strQry;
            string strSettingsStr = Common.Settings.dbNoLockString;

            // Treats null, empty and the no-op "1=1" alike and substitutes the standard sort:
            // branch prefix, print order, then the account number's prefix, number and suffix.
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
               // The derived table RcpTran sums credits per sub-account. Its join requires
               // AcParentId to equal both the AcHeadId and the AcmastId of the principal row, so
               // only rows posted directly under the parent head count. filterCondiString is
               // applied inside this subquery, not to the outer select. The outer query therefore
               // sees only accounts that passed the filter here.
               strQry = "(SELECT VoDepoDetPr.ACSUBID, SUM(VoDepoDetPr.Cr) As Cr" +
                        " From DepositViewAll " + strSettingsStr +
                        " INNER JOIN  VoDepoDetPr " + strSettingsStr +
                        " ON DepositViewAll.AcMastId = VoDepoDetPr.AcSubId " +
                        " AND " +
                        " DepositViewAll.AcParentId = VoDepoDetPr.AcHeadId AND " +
                        " DepositViewAll.AcParentId = VoDepoDetPr.AcmastId " +
                        " WHERE VOTRTYPEID ='#DPDEPOSIT' AND " + filterCondiString +
                        " GROUP BY VoDepoDetPr.AcmastId,VoDepoDetPr.AcHeadId,VoDepoDetPr.AcSubId) AS RcpTran";

               // The outer query reuses strQry, wrapping the RcpTran text built above, so the two
               // assignments must stay in this order. AcSubK is matched on the trimmed current
               // language, and only rows whose PartyLang is null or equal to that language
               // qualify. DocTr is a left join on the account, so an account with two live DocTr
               // rows appears twice.
               strQry = "SELECT DepositViewAll.*,DocTr.DocTrNo,DocTr.RefNo ,ISNULL(RcpTran.CR,0) AS CR, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + strToDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
            + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK "
            + " FROM DepositViewAll " + strSettingsStr +
            " INNER JOIN " + strQry +
            " ON DepositViewAll.AcmastId = RcpTran.AcSubId LEFT OUTER JOIN AcSubK " + strSettingsStr +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " left join  DocTr on DepositViewAll.AcMastId = DocTR. AcSubID and DocTr.R = 0 and DocTR.T=0 " ;
               
            // The outer query has no WHERE clause yet, so a balance condition starts one here. The
            // other status methods append theirs with AND instead.
            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                // Replace is case-sensitive, so the whole condition is uppercased first to let any
                // spelling of LedgBalance.Bal match. Quoted values inside the condition are
                // uppercased with it. For example, "LedgBalance.Bal > 0" becomes
                // "ISNULL(<prefix>SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'<date>','<yrstart>','#ALL','#ALL'),0)
                // > 0". A null balCondiString other than "#ALL" reaches ToUpper and throws.
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + strToDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " WHERE " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();

            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Returns per-day totals from AcSubsum for rows with T = 0 that match paraCondiString, one
        /// row per Dt in date order.
        /// </summary>
        public DataSet getDpPrinceTranLedger(string paraCondiString)
        {
            string strQry;
            DataSet dsStatus;
            // DrCrbal here is credit minus debit. For example, Dr 200 and Cr 700 on one day give
            // 500. getInvPrinceTranLedger runs the same query with the sign reversed.
            strQry = "SELECT Dt, SUM(ISNULL(Dr, 0)) AS Dr, SUM(ISNULL(Cr, 0)) AS Cr, SUM(ISNULL(Cr, 0) - ISNULL(Dr, 0)) AS DrCrbal "
                + " FROM AcSubsum " + Common.Settings.dbNoLockString
                + " WHERE (T = 0) AND "
                + paraCondiString
                + " GROUP BY Dt ORDER BY Dt ";

            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }
        /// <summary>
        /// Lists deposit accounts with party and address details and a signed balance from
        /// AcSubSum. condiString filters the accounts, dtCondiString filters the AcSubSum rows that
        /// are summed, and balCondition filters the final rows. addCatergory selects which address
        /// rows are joined.
        /// </summary>
        public DataSet getDepositAddQueryByCondi(string condiString, string balCondition, string dtCondiString, string orderString, string addCatergory)
        {
            // "#PA" restricts the address join to rows whose AddcategoryId is '#PA' by adding that
            // test to condiString. "#CA" is handled further down, in the join itself. Any other
            // value keeps every address row of the party, so a party with three addresses yields
            // three rows per account.
            if (addCatergory == "#PA")
            {
                condiString = condiString + " AND AddressAll. AddcategoryId ='" + addCatergory + "'";
            }
            string strQry;
            DataSet dsMast;

            // The first statement copies the joined rows into the temporary table #FULLADDRESS
            // with SELECT INTO. A second statement in the same command text reads it back. Because
            // AddressAll is inner-joined on PartyAll's key, accounts without a party or an address
            // are dropped even though PartyAll itself is a left join.
            strQry = " SELECT DepositViewAll.AcPfix,DepositViewAll.DrCr, " +
            " DepositViewAll.AcMastId, DepositViewAll.Account, " +
            " DepositViewAll.Type, DepositViewAll.BalSheet, " +
            " DepositViewAll.AcSuperId, DepositViewAll.AcActId, " +
            " DepositViewAll.AcParentId,DepositViewAll.AcparentName,DepositViewAll.AcParentNameK,DepositViewAll.PrintOrder, " +
            " DepositViewAll.Pfix, DepositViewAll.Pzero, " +
            " DepositViewAll.Vcno, DepositViewAll.Sfix, DepositViewAll.ShortAc, " +
            " DepositViewAll.PartyMastId,  " +
            " DepositViewAll.BmrNo, DepositViewAll.BmrDt, " +
            " DepositViewAll.SrCitiZen, DepositViewAll.IntroPartyId, " +
            " DepositViewAll.IntroName,  DepositViewAll.OperateType, " +
            " DepositViewAll.CollectorAcId, DepositViewAll.CollectorSubId, " +
            " DepositViewAll.OperatePartyId, " +
            " DepositViewAll.OperateNos,DepositViewAll.Brpfix,DepositViewAll.BrName,DepositViewAll.LocId, PartyAll.MemNoPfix, " +
            " PartyAll.MemNoVcno,PartyAll.MemNoSfix,PartyAll.MemHdPfix, " +
            " PartyAll.Pfix AS PartyNoPfix, " +
            " PartyAll.Vcno As PartyNoVcno, PartyAll.Sfix As PartyNoSfix, " +
            " PartyAll.PartyNo,PartyAll.sex, PartyAll.BirthDt, PartyAll.AreaName, PartyAll.Dt, " +
            "PartyAll.AreaNameK, " +
            "PartyAll.VillageName,PartyAll.PlaceNameK,PartyAll.Talukname, " +"PartyAll.TaluknameK,PartyAll.DistrictName,PartyAll.DistrictNameK,PartyAll.StateName, " +
            "PartyAll.StateNameK,PartyAll.CountryName, PartyAll.CountryNameK,PartyAll.MemberNo, " +
            " PartyAll.MemId,PartyAll.Minor,AddressAll.Name, AddressAll.Pname, " +
            " AddressAll.DoorNo, AddressAll.Add1, AddressAll.Add2, AddressAll.Add3, " +
            "AddressAll.post, AddressAll.PinCode,  " +
            " AddressAll.Prelation, AddressAll.salute, " +
            "AddressAll.OrgSaluteId,AddressAll.OrgSaluteName, AddressAll.OrgSaluteNameK, " +"AddressK.saluteK, " +
            "AddressK.NameK, AddressK.PnameK, AddressK.DoorNoK, AddressK.Add1K, " +
            "AddressK.Add3K, AddressK.PostK, AddressK.Add2K  " +
            " into #FULLADDRESS " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN PartyAll " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.PartyMastId = PartyAll.PartyMastId " +
            " INNER JOIN AddressAll " + Common.Settings.dbNoLockString +
            " ON PartyAll.PartyMastId = AddressAll.PartyMastId ";

            // For "#CA" only the address whose category id equals the party's ComAddressId is
            // joined, so each party contributes at most the address rows of that category.
            if (addCatergory == "#CA")
            {
                strQry += " AND PartyAll.ComAddressId = AddressAll.AddCategoryId ";
            }
            // The localised address row is optional, and it is matched on the trimmed current
            // language and AddressK.R = 0.
            strQry = strQry +
            " LEFT OUTER JOIN AddressK " + Common.Settings.dbNoLockString +
            " ON AddressAll.AddressId = AddressK.AddressId AND AddressK.R = 0 " +
            " AND AddressK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "'";

            // condiString closes the SELECT INTO statement. The text that follows starts the
            // second statement in the same batch, which reads the temporary table back with its
            // balance.
            strQry = strQry + " WHERE " + condiString + " " +
            " SELECT #FULLADDRESS.*,ISNULL(bal.bal,0) AS BAL from #FULLADDRESS ";
            // With "#ALL" the balance subquery is left-joined, so accounts with no AcSubSum rows
            // still appear with BAL 0. With a date condition it is inner-joined, so accounts
            // without rows in that range disappear from the result.
            if (dtCondiString == "#ALL")
            {
                strQry += " LEFT JOIN ";
            }
            else
            {
                strQry += " INNER JOIN ";
            }
            // The balance is summed per sub-account and negated when the account's DRCR is 1. For
            // example, AcSubSum rows of 300 and 200 on a DRCR = 1 account give BAL -500, while the
            // same rows on any other account give 500. The join matches both the sub-account and
            // the parent head.
            strQry = strQry + " (select ACSUBSUM.acsubid,sum(ACSUBSUM.bal * (CASE WHEN #FULLADDRESS.DRCR = 1 THEN -1 ELSE 1 END))  AS bal from #FULLADDRESS inner join ACSUBSUM " + Common.Settings.dbNoLockString + " ON #FULLADDRESS.acmastid=ACSUBSUM.acsubid and #FULLADDRESS.acparentid = ACSUBSUM.acmastid ";
            // The date condition is only added for a real range, which mirrors the join choice
            // above.
            if (dtCondiString != "#ALL")
            {
                strQry = strQry + " WHERE " + dtCondiString;
            }
            strQry = strQry + " GROUP BY ACSUBSUM.ACsubID) as bal ON #FULLADDRESS.ACMASTID = BAL.ACsubID ";
            // balCondition is required here and has no "#ALL" shortcut, so callers wanting every
            // row must pass a true expression such as 1=1. The sort is fixed and uses the copied
            // columns in #FULLADDRESS.
            strQry = strQry + " WHERE " + balCondition + " ORDER BY #FULLADDRESS.BrPfix,#FULLADDRESS.PrintOrder,#FULLADDRESS.Pfix,#FULLADDRESS.Vcno,#FULLADDRESS.Sfix";

            DataBase database = new DataBase();

            using (IDbConnection myconnection = database.GetConnection())
            {
                dsMast = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsMast;
        }
        /// <summary>
        /// Returns deposit accounts matching filterCondiString with their closing balance at
        /// statusDate, the localised name and address, the collector's account, name, mobile and
        /// party number, and the bank branch. isWithNominee and isWithClosedDt each add columns and
        /// the joins that supply them.
        /// </summary>
        public DataSet getDepositMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, bool isWithNominee, string yrStartDt,bool isWithClosedDt)
        {
            yrStartDt = EscapeSql(yrStartDt);
            // statusDate is passed through Common.Utility.CleanDate, not EscapeSql, before it is
            // placed between quotes in the SubAcClBal calls.
            statusDate = Common.Utility.CleanDate(statusDate);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
             // Columns are appended before FROM is written. Any optional column added below
             // therefore needs its matching join appended after FROM, or the query refers to a
             // table it never joins. Collector details come through left joins, so a deposit
             // without a collector keeps its row with nulls.
             string strQry = "SELECT DepositViewAll.*,Depositviewall.eccno as refno, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
            + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK , acmast.account as collectorAcNo,acmast.name as Collectorname, partymast.MobileNo as CollectorMobileno, partymast.PartyNo as collectorPartyNo ";
            // The nominee columns added here depend on the Nominee and Relation joins added under
            // the same flag further down. An account with several live nominees repeats once per
            // nominee.
            if (isWithNominee)
            {
                strQry += ",Nominee.Name AS NomiName,Nominee.Namek AS NomiNameK, Relation.Name AS NomiReleName,Relation.Namek AS NomiReleNameK";
            }
            // ClosedDt is the date of the live Billmast row referenced by the deposit's
            // BillmastId, joined under the same flag further down. It is null when no such bill
            // exists.
            if (isWithClosedDt)
            {
                strQry += ",Billmast.Dt as ClosedDt ";
            }
            // The bank branch and bank name columns are always included. Their join is appended
            // last, just before WHERE.
            strQry += " ,OrgBrMastAll.BRName AS BankBranchName,OrgBrMastAll.OrgName As BankName " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " left join  acmast  on DEPOSITVIEWALL.COLLECTORSUBID =  acmast.acmastid " +
            " left join partymast on acmast.PartyMastId = partymast.PartyMastId ";
            // Joins the nominee and relation rows for the columns added under the same flag above.
            if (isWithNominee)
            {
                strQry += " LEFT OUTER JOIN Nominee " + Common.Settings.dbNoLockString + " ON DepositViewAll.AcMastId = Nominee.AcmastId AND Nominee.R = 0 " +
                " LEFT OUTER JOIN Relation " + Common.Settings.dbNoLockString +
                " ON Nominee.RelationId = Relation.relationId";
            }
            // Joins the live bill that supplies ClosedDt.
            if (isWithClosedDt)
            {
                strQry = strQry + " LEFT OUTER JOIN Billmast " + Common.Settings.dbNoLockString + " ON DepositViewAll.BillmastId = Billmast.BillmastId AND Billmast.R = 0 ";
            }

            // filterCondiString is required and opens the WHERE clause, so the balance condition
            // below is joined to it with AND.
            strQry = strQry + " LEFT OUTER JOIN  OrgBrMastAll ON DepositViewAll.OrgBrMastId = OrgBrMastAll.OrgBrMastId " +
            " WHERE " + filterCondiString;

            // "#ALL" skips balance filtering. Any other value is rewritten as in
            // getDepositReceivedRegister and ANDed to the filter.
            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                // The uppercasing and token substitution follow the same rule as the other status
                // queries. The replacement evaluates the balance at the same date and year start
                // as the BAL column.
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// An overload that reads DepositViewCAPA instead of DepositViewAll and returns full
        /// address columns in place of the collector and bank columns. strAddCategory chooses the
        /// address rows in the same way as in getDepositAddQueryByCondi.
        /// </summary>
        public DataSet getDepositMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, bool isWithNominee, string yrStartDt, string strAddCategory)
        {
            yrStartDt = EscapeSql(yrStartDt);
            // Callers write conditions against DEPOSITVIEWALL, and this rewrites them to the view
            // queried here. Replace is case-sensitive, so only the all-uppercase spelling is
            // changed. A filter written as DepositViewAll is left as is. A null filter throws
            // here.
            filterCondiString = filterCondiString.Replace("DEPOSITVIEWALL", "DepositViewCAPA");
            statusDate = Common.Utility.CleanDate(statusDate);
            // As in getDepositAddQueryByCondi, "#PA" restricts addresses to category '#PA' through
            // the WHERE clause. It is added after the view rename so the literal stays untouched.
            if (strAddCategory == "#PA")
            {
                filterCondiString = filterCondiString + " AND AddressAll. AddcategoryId ='" + strAddCategory + "'";
            }
            // The default sort uses the same keys as the other status queries, on DepositViewCAPA.
            // A caller's order string gets the same uppercase-only view rename as the filter.
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewCAPA.BrPfix,DepositViewCAPA.PrintOrder,DepositViewCAPA.Pfix,DepositViewCAPA.Vcno,DepositViewCAPA.Sfix";
            }
            else
            {
                orderString = orderString.Replace("DEPOSITVIEWALL", "DepositViewCAPA");
            }
            // AddressAll is inner-joined on the party, so accounts without any address are left
            // out, and a party with several addresses repeats unless "#CA" or "#PA" narrows the
            // match.
            string strQry = "SELECT DepositViewCAPA.*,DepositViewCAPA.eccno as refno, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewCAPA.AcmastId,DepositViewCAPA.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
            + " AddressAll.Name, AddressAll.Pname,AddressAll.DoorNo, AddressAll.Add1, AddressAll.Add2, AddressAll.Add3,AddressAll.post, AddressAll.PinCode,  AddressAll.Prelation, AddressAll.salute,AddressAll.OrgSaluteId,AddressAll.OrgSaluteName, AddressAll.OrgSaluteNameK, AddressK.saluteK,AddressK.NameK, AddressK.PnameK, AddressK.DoorNoK, AddressK.Add1K,AddressK.Add3K, AddressK.PostK, AddressK.Add2K";
            if (isWithNominee)
            {
                strQry += ",Nominee.Name AS NomiName,Nominee.Namek AS NomiNameK, Relation.Name AS NomiReleName,Relation.Namek AS NomiReleNameK";
            }
            strQry += " FROM DepositViewCAPA " + Common.Settings.dbNoLockString +
            " INNER JOIN  AddressAll ON DepositViewCAPA.Partymastid = AddressAll.PartyMastId";
            // "#CA" matches only the address whose category equals the account's ComAddressId.
            if (strAddCategory == "#CA")
            {
                strQry += " AND DepositViewCAPA.ComAddressId = AddressAll.AddCategoryId ";
            }
            strQry = strQry + " LEFT OUTER JOIN AddressK " + Common.Settings.dbNoLockString + " ON AddressAll.AddressId = AddressK.AddressId AND AddressK.R = 0 " +
                " AND AddressK.Lang = '" + Common.Settings.generalSetting.lang.Trim() + "'";
            if (isWithNominee)
            {
                strQry += " LEFT OUTER JOIN Nominee " + Common.Settings.dbNoLockString + " ON DepositViewCAPA.AcMastId = Nominee.AcmastId AND Nominee.R = 0 " +
                " LEFT OUTER JOIN Relation " + Common.Settings.dbNoLockString +
                " ON Nominee.RelationId = Relation.relationId";
            }
            // All joins must be appended before this WHERE, because the balance condition is added
            // after it with AND.
            strQry = strQry + " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                // The substitution uses DepositViewCAPA columns, so a balance condition applies to
                // the same accounts the BAL column describes.
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewCAPA.AcmastId,DepositViewCAPA.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// A status query like getDepositMastStatusByCondi that adds the member name from PartyMem,
        /// matched on the party and restricted to rows with R = 0 and T = 0. A party with several
        /// such PartyMem rows repeats its deposits once per row.
        /// </summary>
        public DataSet getDepositMastStatuswithMamDetailByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
              // Both dates have already had their quotes doubled. The balance condition is handled
              // as in the other status queries, with "#ALL" meaning no balance filter.
              string strQry = "SELECT DepositViewAll.*,Depositviewall.eccno as refno, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
                + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK,PartyMem.Name as MemName " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " LEFT JOIN PARTYMEM " +
            " ON DepositViewAll.Partymastid =  Partymem.PartymastId and PartyMem.r = 0 and PartyMem.t = 0 " +
            " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// A status query that adds the debit-side account details of the standing instructions
        /// crediting each deposit. Only instructions with IsStop = 0 are joined, and a deposit with
        /// two active instructions appears twice.
        /// </summary>
        public DataSet getDepositMastStatusWithInstructionByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
               // StInstAll is a left join, so deposits without an instruction stay in the result
               // with null instruction columns.
               string strQry = "SELECT DepositViewAll.*, StInstAll.DrAcParentName,StInstAll.DrAcPfix,StInstAll.DrAcParentNameK,StInstAll.DrAccount, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
               + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN StInstAll " +
            " ON DepositViewAll.AcmastId = StInstAll.CrAcSubId AND StInstAll.IsStop = 0 " +
            " LEFT OUTER JOIN  AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Lists auto-renewing deposits that have matured by statusDate, optionally from strFromDt
        /// onward, that still have a non-zero balance and are not closed. Accounts carrying an
        /// active renewal stop are excluded. The renewal target account comes from AcSub through
        /// RnwAcSubId.
        /// </summary>
        public DataSet getDepositAutoRenewalMastListByCondi(string filterCondiString,string strFromDt, string statusDate, string orderString, string yrStartDt)
        {
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            statusDate = Common.Utility.CleanDate(statusDate);
            // The fixed conditions come after filterCondiString, and the query text ends in a
            // dangling AND. The next appended piece must always start with a condition.
            string strQry = "SELECT DepositViewAll.*,AcSub.Account As RnwAccount,AcSub.AcParentName as RnwAcParentName, AcSub.AcPfix AS RnwAcPfix, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL " +
            " FROM DepositViewAll "+Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSub ON DepositViewAll.RnwAcSubId = AcSub.AcMastId "+
            " WHERE " + filterCondiString +
            " AND DepositViewAll.IsAutoRenew = 1 AND ";
            // The lower maturity bound is optional. Null or empty leaves only the upper bound at
            // statusDate.
            if (strFromDt != null && strFromDt != string.Empty)
            {
                strQry += " DepositViewAll.MatDt >='" + Common.Utility.CleanDate(strFromDt) + "' AND ";
            }
            // The balance test calls SubAcClBal a second time in WHERE, because a column alias
            // cannot be used there. The NOT IN subquery nets ACIN minus ACOUT over '#RNWSTOP' and
            // '#ACTRNWSTOP' rows per account. For example, one stop entry of ACIN 1 gives a net of
            // 1 and excludes the account. A later ACOUT 1 brings it back to 0, and the account is
            // listed again.
            strQry = strQry +
            " DepositViewAll.MatDt <='" + statusDate + "' AND " +
            " ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 " +
            " AND DepositViewAll.IsClosed = 0 " +
            " AND DepositViewAll.ACMASTID NOT IN(SELECT ACSUBID FROM AcActiveState "+Common.Settings.dbNoLockString +
            " WHERE R =0 AND T = 0 AND ENTITYID IN('#RNWSTOP','#ACTRNWSTOP') GROUP BY ACSUBID HAVING SUM(ACIN-ACOUT) >0) " +
            " ORDER BY " + orderString;
            DataSet ds;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Lists every deposit matching the filter whose maturity date is on or before statusDate
        /// and whose closing balance is non-zero, without the auto-renew and stop checks of
        /// getDepositAutoRenewalMastListByCondi.
        /// </summary>
        public DataSet getDepositRenewalMastListByCondi(string filterCondiString, string statusDate, string orderString, string yrStartDt)
        {
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            statusDate = Common.Utility.CleanDate(statusDate);
            // The default order applies when orderString is null, empty or "1=1". The balance
            // function appears twice, once as a column and once as a filter, with identical
            // arguments.
            string strQry = "SELECT DepositViewAll.*,  ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " WHERE " + filterCondiString +
            " AND DepositViewAll.MatDt <='" + statusDate + "' AND " +
            " ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 " +
            " ORDER BY " + orderString;
            DataSet ds;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Returns the matured deposits of one party under one parent head that still carry a
        /// balance at statusDate. The results are sorted by account number prefix, number and
        /// suffix.
        /// </summary>
        public DataSet getDepositRenewalAccounts(string partyMastID, string acparentid, string statusDate, string yrStartDt)
        {
            yrStartDt = EscapeSql(yrStartDt);
            statusDate = Common.Utility.CleanDate(statusDate);
            // Only the account id, account number, maturity date and balance are selected. The
            // party and parent ids are quoted literals with their quotes doubled.
            string strQry = "SELECT DepositViewAll.AcmastId,DepositViewAll.Account,DepositViewAll.MatDt, " +
            " ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " WHERE DepositViewAll.PartymastId ='" + EscapeSql(partyMastID) + "' AND DepositViewAll.AcParentId ='" + EscapeSql(acparentid) + "' AND DepositViewAll.MatDt <='" + statusDate + "' AND " +
            " ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 " +
            " ORDER BY Pfix,Vcno,Sfix";
            DataSet ds;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Lists deposits with AcopMode = 1 together with the account they are linked to through
        /// AcSubBaseId. That link is an inner join, so a deposit whose base account is missing from
        /// AcSub is dropped.
        /// </summary>
        public DataSet getDepositRenewedAcList(string filterCondiString, string strToDate, string orderString, string yrStartDt)
        {
            strToDate = EscapeSql(strToDate);
            yrStartDt = EscapeSql(yrStartDt);
            string strSettingsStr = Common.Settings.dbNoLockString;
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // The renewal account columns are aliased with an Rnw prefix, to keep them apart from
            // the same-named DepositViewAll columns selected with *.
            string strQry = "SELECT  DepositViewAll.*, Acsub.AcPfix AS RnwAcPifx,Acsub.acparentname AS Rnwacparentname,acsub.account As RnwAccount,  ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + strToDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
                "AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
                " FROM DepositViewAll  " + strSettingsStr +
                " inner join AcSub " + strSettingsStr +
                " ON  DepositViewAll.AcSubBaseId = AcSub.AcMastId " +
                " LEFT OUTER JOIN AcSubK " + strSettingsStr +
                " ON DepositViewAll.AcMastId = AcSubK.AcMastId AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
                " WHERE depositviewall.AcopMode = 1 AND " + filterCondiString + " ORDER BY " + orderString;

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Lists deposits of parties who also appear in ShareViewAll, keeping only deposits with a
        /// non-zero closing balance. filterCondiString and depositFilterString are both required
        /// and are joined with AND. A party with two share rows repeats each of its deposits.
        /// </summary>
        public DataSet getDepositMastStatusByShareCondi(string filterCondiString, string balCondiString, string depositFilterString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "ShareViewAll.BrPfix,ShareViewAll.PrintOrder,ShareViewAll.Pfix,ShareViewAll.Vcno,ShareViewAll.Sfix";
            }
            // The BAL column and the fixed non-zero test use the deposit account, whereas the
            // default sort uses the share view's numbering.
            string strQry = "SELECT DepositViewAll.*, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
            " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM ShareViewAll " + Common.Settings.dbNoLockString +
            " INNER JOIN  DepositViewAll " + Common.Settings.dbNoLockString +
            " ON ShareViewAll.PartyMastId = DepositViewAll.PartyMastId " +
            " LEFT OUTER JOIN  AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " WHERE " + filterCondiString +
            " AND " + depositFilterString +
            " AND ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 ";

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                // In this method the LEDGBALANCE.BAL token is replaced with the balance of the
                // ShareViewAll account, not the deposit's. A balance condition therefore tests the
                // share balance, while the BAL column shows the deposit balance.
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(ShareViewAll.AcmastId,ShareViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Lists deposits that have a referring party, with that party's name and number. PartyList
        /// is inner-joined on ReferPartyId, so deposits without a referrer are not returned.
        /// </summary>
        public DataSet getDepositRefererWiseMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                // The default sort groups deposits under each referrer's party number within a
                // branch, and only then by the deposit's own print order and number.
                orderString = "DepositViewAll.BrPfix,PartyList.Pfix,PartyList.Vcno,PartyList.Sfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // The balance condition is handled as in the other status queries.
            string strQry = "SELECT DepositViewAll.*, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
            + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK,PartyList.Name AS ReferedCustName, PartyList.PartyNo AS ReferedPartyNo " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " INNER JOIN PartyList " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.ReferPartyId = PartyList.PartyMastId "+
            " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Returns per-day totals from AcSubsum, like getDpPrinceTranLedger, with T = 0 and the
        /// caller's condition.
        /// </summary>
        public DataSet getInvPrinceTranLedger(string paraCondiString)
        {
            string strQry;
            DataSet dsStatus;
            // DrCrbal here is debit minus credit. For example, Dr 200 and Cr 700 give -500, where
            // getDpPrinceTranLedger would give 500.
            strQry = "SELECT Dt, SUM(ISNULL(Dr, 0)) AS Dr, SUM(ISNULL(Cr, 0)) AS Cr, SUM(ISNULL(Dr, 0) - ISNULL(Cr, 0)) AS DrCrbal "
                     + " FROM AcSubsum " + Common.Settings.dbNoLockString
                     + " WHERE (T = 0) AND "
                     + paraCondiString
                     + " GROUP BY Dt ORDER BY Dt ";

            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }
        /// <summary>
        /// Lists AcSubAll accounts with the balance summed from PmcDetSum up to toDate.
        /// pmcDetfilterString filters the summed rows, mastFilterString filters the accounts, and
        /// balCondiString is always ANDed with no "#ALL" shortcut. An account with no matching
        /// PmcDetSum rows stays in the result with Bal 0.
        /// </summary>
        public DataSet getPmcDetStatusByCondi(string pmcDetfilterString, string balCondiString, string mastFilterString, string toDate, string orderString)
        {
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "AcSubAll.BrPfix,AcSubAll.Pfix,AcSubAll.Vcno,AcSubAll.Sfix";
            }
            // The derived table PmcDetBalance groups by head and sub-account. The outer join uses
            // only AcSubId, so one sub-account with rows under two heads produces two result rows.
            string strPmcDetBalQry = "(SELECT PmcDetSum.AcMastId, PmcDetSum.AcHeadId, PmcDetSum.AcSubId," +
                " SUM(PmcDetSum.bal) As Bal FROM PmcDetSum " + Common.Settings.dbNoLockString +
                " WHERE " + pmcDetfilterString;
            // Only null skips the date limit. An empty string still passes through CleanDate into
            // the comparison.
            if (toDate != null)
            {
                strPmcDetBalQry += " AND PmcDetSum.Dt <='" + Common.Utility.CleanDate(toDate) + "'";
            }
            strPmcDetBalQry +=
            " GROUP BY PmcDetSum.AcMastId,PmcDetSum.AcHeadId, PmcDetSum.AcSubId) AS PmcDetBalance";

            // Bal is wrapped in ISNULL so left-joined accounts without balance rows read as 0. A
            // balance condition written against Bal therefore treats those accounts as zero.
            string strQry =
            " SELECT ISNULL(PmcDetBalance.Bal,0) AS Bal, AcSubAll.*, AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM AcSubAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN " + strPmcDetBalQry + " ON AcSubAll.AcmastId = PmcDetBalance.AcSubId " +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON AcSubAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " WHERE " + mastFilterString + " AND " + balCondiString + " ORDER BY " + orderString;

            DataSet dsStatus;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }

        /// <summary>
        /// Returns the PmcDet opening balance, credit minus debit, for one account and collector
        /// before the given date. An optional location filter applies, and only rows with R = 0 and
        /// T = 0 count.
        /// </summary>
        public decimal getPDAopbal(string acmastID, string collectorID, string date, string locID)
        {
            string strQry;
            // The date comparison is strict, so entries on the date itself are excluded. For
            // example, entries on the 1st and 2nd with date '2nd' include only the 1st.
            strQry = "SELECT SUM(Cr-DR) AS BAL from PmcDet "
                + Common.Settings.dbNoLockString
                + " WHERE AcmastID ='" + EscapeSql(acmastID) + "' AND CollectorSubId = '" + EscapeSql(collectorID) + "' AND Dt <'" + EscapeSql(date) + "'";

            // A null, empty or "#ALL" location sums across every location.
            if (locID != null && locID != string.Empty && locID != "#ALL")
            {
                strQry = strQry + " AND LocId ='" + EscapeSql(locID) + "'";
            }
            strQry = strQry + " AND R = 0 AND T = 0";
            object opbalAmt;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                opbalAmt = db.ExecuteScalar(myconnection, CommandType.Text, strQry);
            }
            // SUM over no rows yields a database NULL, which arrives as DBNull and is returned as
            // 0. Any other value is parsed from its text with decimal.Parse.
            return (opbalAmt != null && opbalAmt != DBNull.Value) ? decimal.Parse(opbalAmt.ToString()) : 0;
        }
        #region LoanLinkQuery
        /// <summary>
        /// Lists the loan accounts pledged against one deposit that still have a non-zero balance
        /// at paraClBalDate, each with that balance. Passing no connection and no transaction opens
        /// a private connection. Otherwise the caller's connection or transaction is used and left
        /// open.
        /// </summary>
        public DataSet getLeanedLoanAcListWithBal(string acmastID, string paraClBalDate, string yrStartDt, IDbConnection myconnection, IDbTransaction mytran)
        {
            yrStartDt = EscapeSql(yrStartDt);
            paraClBalDate = Common.Utility.CleanDate(paraClBalDate);
            string strQry;
            DataSet dsLeanedLoanAc;
            strQry = "SELECT PledgeDpAll.AcmastId,PledgeDpAll.LnAcParentId,PledgeDpAll.LnAccount, "
            + " PledgeDpAll.LnAcParentName,PledgeDpAll.ReleaseDt,PledgeDpAll.LnLocId, ISNULL(" + Common.Settings.dbFuncPfix
            + "SubAcClBal(PledgeDpAll.AcmastId,PledgeDpAll.LnAcParentId,'" + paraClBalDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL " +
            " FROM PledgeDpAll " + Common.Settings.dbNoLockString +
            " WHERE PledgeDpAll.DpAcSubId = '" + EscapeSql(acmastID) + "' " +
            " AND ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(PledgeDpAll.AcmastId,PledgeDpAll.LnAcParentId,'" + paraClBalDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 ";
            DataBase db = new DataBase();
            // With both arguments null, the method owns a connection for this call only and
            // disposes of it.
            if (myconnection == null && mytran == null)
            {
                using (IDbConnection mycon = db.GetConnection())
                {
                    dsLeanedLoanAc = db.ExecuteDataset(mycon, CommandType.Text, strQry);
                }
            }
            else
            {
                // A transaction takes precedence over a connection passed alongside it, so the
                // query runs inside that transaction. The caller keeps ownership of whatever it
                // passed in and must close it.
                if (mytran != null)
                {
                    dsLeanedLoanAc = db.ExecuteDataset(mytran, CommandType.Text, strQry);
                }
                else
                {
                    dsLeanedLoanAc = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
                }
            }
            return dsLeanedLoanAc;
        }
        #endregion
        /// <summary>
        /// Lists deposits pledged as security, with each linked loan's account details, sanctioned
        /// amount and loan balance (LNBAL) next to the deposit's own balance. PledgeDpAll is
        /// inner-joined, so unpledged deposits are absent, and a deposit pledged to two loans
        /// appears twice.
        /// </summary>
        public DataSet getLienedDepositStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // Both balances use the same statusDate and yrStartDt. The LEDGBALANCE.BAL token below
            // is replaced with the deposit balance, not the loan balance.
            string strQry = "SELECT DepositViewAll.*, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, "
            + " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK,PledgeDpAll.Remark, PledgeDpAll.LnAcParentNameK, PledgeDpAll.LnAcPfix, "
            + " PledgeDpAll.LnAcParentName, PledgeDpAll.LnAccount,PledgeDpAll.lnacopenDt,PledgeDpAll.lnsancAmt, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(PledgeDpAll.AcmastId,PledgeDpAll.LnAcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS LNBAL " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString + " INNER JOIN PledgeDpAll " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcmastId = PledgeDpAll.DpAcSubId LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId " +
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Returns, for one account and sub-account, each VoDepoRef reference that is still open:
        /// one with a non-zero credit-minus-debit balance. Each reference comes with its maturity
        /// date, ordered by maturity.
        /// </summary>
        public DataSet getVoDepoRefWiseBalance(string acmastID, string acSubID, string endDt, string excludeBillMastID)
        {
            string strQry;
            string strRefBalQry;
            DataSet dsStatus;
            // RefBal sums only rows with R = 0 and T = 0. For example, credits of 1000 and a debit
            // of 400 on one reference give 600, while a reference at exactly 0 is filtered out
            // later.
            strRefBalQry = "(SELECT VoDepoDet.VoDepoRefID,  " 
                + " SUM(ISNULL(VoDepoDet.CR,0)) -SUM(ISNULL(VoDepoDet.DR,0)) AS RefBal " 
                + " FROM VoDepoDet " + Common.Settings.dbNoLockString
                + " WHERE VoDepoDet.R = 0 AND VoDepoDet.T = 0  AND VoDepoDet.AcmastId ='" + EscapeSql(acmastID) + "' AND VoDepoDet.AcSubId ='" + EscapeSql(acSubID) + "'";
            // Rows of the given bill can be left out, so a bill can see the balances as they stood
            // without its own entries.
            if (!string.IsNullOrEmpty(excludeBillMastID))
            {
                strRefBalQry += " AND VoDepoDet.BillmastId <> '" + EscapeSql(excludeBillMastID) + "'";
            }

            strRefBalQry += " GROUP BY VoDepoRefID) AS VoDepoRefBalance";
            // The reference itself must also have T = 0 and R = 0. References without any
            // VoDepoDet rows drop out through the inner join.
            strQry = "SELECT VoDepoRefBalance.VoDepoRefID,VoDepoRefBalance.RefBal,VoDepoRef.MatDt " 
                + " FROM VoDepoRef " +Common.Settings.dbNoLockString
                + " INNER JOIN " + strRefBalQry + " ON VoDepoRef.VoDepoRefId = VoDepoRefBalance.VoDepoRefId "
                + " WHERE VoDepoRef.T = 0 AND VoDepoRef.R = 0 " +
                " AND VoDepoRefBalance.RefBal <> 0";
            // endDt is optional. When given, only references maturing on or before it are
            // returned.
            if (!string.IsNullOrEmpty(endDt))
            {
                endDt = Common.Utility.CleanDate(endDt);
                strQry = strQry + " AND MatDt <='" + endDt + "'";
            }
            strQry += " ORDER BY VoDepoRef.MatDt";
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }
        /// <summary>
        /// Returns per-reference debit, credit and balance totals with the reference's open and
        /// maturity dates. filterString and orderString are both required, because they follow AND
        /// and ORDER BY directly.
        /// </summary>
        public DataSet getVodepoRefWiseAcTransactionList(string filterString, string orderString)
        {
            string strQry;
            DataSet dsStatus;
            // Refbal wraps Cr and Dr in ISNULL row by row, whereas the cr and dr columns are plain
            // SUMs. A reference whose rows all have null Cr therefore shows cr as null but a
            // numeric Refbal.
            strQry = "SELECT VodepoDet.VoDepoRefId,VodepoDet.AcmastId,VodepoDet.AcHeadId, "
            + " VodepoDet.AcSubId,VoDepoRef.Dt, VoDepoRef.MatDt, " +
                " SUM(VODEPODET.CR) AS cr,SUM(VODEPODET.Dr) AS dr, " +
                " SUM(ISNULL(VODEPODET.Cr, 0) - ISNULL(VODEPODET.Dr, 0)) AS Refbal "
                  + " FROM   VoDepoDet INNER JOIN VoDepoRef " +
                  " ON VoDepoDet.VoDepoRefId = VoDepoRef.VoDepoRefID " +
                  " WHERE VodepoDet.R = 0 AND VodepoDet.T = 0 AND " +
                  " VoDepoRef.R = 0 AND VoDepoRef.T = 0 " +
                  " AND " + filterString + " GROUP BY VodepoDet.VoDepoRefId,VodepoDet.AcmastId,VodepoDet.AcHeadId,VodepoDet.AcSubId,VoDepoRef.Dt, " +
                  " VoDepoRef.MatDt  ORDER BY " + orderString;

            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }
        /// <summary>
        /// Builds a ledger covering several deposit accounts. Each principal transaction in the
        /// date range is paired with its account's opening balance at fromDate, and
        /// interest-flagged amounts are split from ordinary ones. Results are sorted by parent
        /// head, account number and transaction date.
        /// </summary>
        public DataSet getDpMultiAcSubLedger(string fromDate, string toDate, string strLocId, string strSecId, string condiString, string yrStartDT)
        {
            yrStartDT = EscapeSql(yrStartDT);
            string strSettingsStr = Common.Settings.dbNoLockString;
            fromDate = Common.Utility.CleanDate(fromDate);
            toDate = Common.Utility.CleanDate(toDate);
            // The opening-balance table is built from condiString before the location, section and
            // date tests are added, because those refer to Billmast, which this subquery does not
            // join. This statement must stay ahead of the changes below.
            string strTotOpBal = "(SELECT AcMastId,AcParentId,AcParentName,AcPfix, Account,ShortAc, Salute, Name, Prelation , Pname, DoorNo, Add1, Add2, Add3, Post, PinCode " +
             ",  ISNULL(" + Common.Settings.dbFuncPfix + "SubAcOpBal(AcMastId,AcParentId,'" + fromDate + "','" + yrStartDT + "','#ALL','#ALL' )," + "0) AS OPBAL, " +
             " Pfix, Vcno, Sfix ,PfNo,PartyRefNo FROM DEPOSITVIEWALL  " +
             strSettingsStr + "   WHERE " + condiString + ") AS TOTOPBAL";

            // Location and section filters are optional. Null, empty or "#ALL" leaves that
            // dimension unfiltered.
            if (!String.IsNullOrEmpty(strLocId) && strLocId != "#ALL")
            {
                condiString = condiString + " AND Billmast.LocId ='" + EscapeSql(strLocId) + "'";
            }
            if (!string.IsNullOrEmpty(strSecId) && strSecId != "#ALL")
            {
                condiString = condiString + " AND Billmast.SecId ='" + EscapeSql(strSecId) + "'";
            }
            // Both date bounds are inclusive and are added to the transaction filter only.
            condiString = condiString + " AND Billmast.Dt >='" + fromDate + "' AND Billmast.Dt <='" + toDate + "'";

            // Each principal row is split by its Trintprince flag. For example, a row with
            // Trintprince = 1 and Cr 100 gives INTCR 100, CR 0 and TotCr 100, while the same row
            // with the flag 0 gives INTCR 0 and CR 100. TotDr and TotCr always carry the full
            // amounts. Rows whose Cr and Dr are both zero or null are dropped.
            string strTotDrCr = "(SELECT Billmast.BillmastId, Billmast.Dt,BillMast.Tno, Billmast.BillNo, Billmast.LocId, Billmast.SecId, Billmast.UN,Billmast.UC, Billmast.mid, VoDepoDetPr.AcmastId,VoDepoDetPr.AcSubId, " +
                       "CASE WHEN VoDepoDetPr.Trintprince = 1 THEN ISNULL(VoDepoDetPr.Dr,0) ELSE 0 END As INTDR, " +
                       " CASE WHEN VoDepoDetPr.Trintprince = 1 THEN ISNULL(VoDepoDetPr.Cr,0) ELSE 0 END As INTCR, " +
                       "CASE WHEN VoDepoDetPr.Trintprince <> 1 THEN ISNULL(VoDepoDetPr.Dr,0) ELSE 0 END As DR, " +
                       "CASE WHEN VoDepoDetPr.Trintprince <> 1 THEN ISNULL(VoDepoDetPr.Cr,0) ELSE 0 END As CR, " +
                       "ISNULL(VoDepoDetPr.Dr,0) As TotDr, ISNULL(VoDepoDetPr.Cr,0) As TotCr, Voucher.remark, Voucher.CqLeafNo, " +
                       "Account.Account As DescAccount,AcSub.AcPfix As DescAcHeadPfix,AcSub.ShortAc AS DescShortAc, " +
                       "VoucherBillType.Name AS VcSubTypeName, VoucherBillType.Pfix AS VcSubTypePfix, Narration.Narration " +
                       ", Acsub.MemHdPfix, AcSub.MemberNo " +
                        " FROM  Billmast " + strSettingsStr + " INNER JOIN " +
                        " VoDepoDetPr " + strSettingsStr + " ON Billmast.BillMastID = VoDepoDetPr.BillMastID " +
                        " INNER JOIN Voucher " + strSettingsStr + " ON VoDepoDetPr.VoucherID = Voucher.VoucherId " +
                        " INNER JOIN DEPOSITVIEWALL " + strSettingsStr + " ON VoDepoDetPr.AcSubId = DEPOSITVIEWALL.AcmastId " +
                        " LEFT OUTER JOIN Narration " + strSettingsStr + " ON Billmast.BillmastId = Narration.BillmastId AND Narration.R =0 " +
                        " LEFT OUTER JOIN AcSub " + strSettingsStr + " ON Voucher.descAcSubId = AcSub.AcMastId " +
                        " LEFT OUTER JOIN Account " + strSettingsStr + " ON Voucher.DescAcMastId = Account.AcMastId " +
                        " INNER JOIN VoucherBillType ON Billmast.VcTypeSubId = VoucherBillType.VoucherbilltypeId " +
                        " WHERE Billmast.R = 0 AND Billmast.T = 0 AND Voucher.R =0 " +
                        " AND " + condiString + " AND (ISNULL(VoDepoDetPr.Cr,0) <> 0 OR ISNULL(VoDepoDetPr.Dr,0) <> 0) ) " +
                        " AS TOTDRCR";
            // Transactions are the driving side of the left join, so accounts with no transaction
            // in the range do not appear at all, even if they have an opening balance. The join
            // pairs the transaction's head and sub-account with the opening table's parent and
            // account.
            string strQry = "SELECT TOTDRCR.*,  TOTOPBAL.* FROM " + strTotDrCr + " LEFT OUTER JOIN " + strTotOpBal +
                  " ON TOTDRCR.AcmastId = TOTOPBAL.AcParentId AND TOTDRCR.AcSubId = TOTOPBAL.Acmastid " +
                  " ORDER BY TOTOPBAL.AcParentName,TOTOPBAL.Pfix,TOTOPBAL.Vcno,TOTOPBAL.Sfix, TOTDRCR.Dt,TOTDRCR.TNO";
            DataSet dsMultiAcStatus;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                dsMultiAcStatus = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsMultiAcStatus;
        }
        /// <summary>
        /// Returns the credit-minus-debit total of VoDepoDetPr rows flagged TrIntPrince = 1 for one
        /// account, up to and including date and, optionally, from fdate. A null connection makes
        /// the method open and dispose of its own connection. A supplied connection is used and
        /// left open.
        /// </summary>
        public Decimal getTrIntPrinceAmt(string acparentid, string acmastid, string fdate, string date, IDbConnection myconnection)
        {
            date = Common.Utility.CleanDate(date);
            string strQry;
            object amt;
            // The head and sub-account ids are both required. They are quoted literals with their
            // quotes doubled.
            strQry = "SELECT sum(cr-dr) as amount FROM VoDepoDetPr " + Common.Settings.dbNoLockString +
                " WHERE TrIntPrince = 1 AND AcmastId ='" + EscapeSql(acparentid) + "' AND AcSubId = '" + EscapeSql(acmastid) + "'";
            // With no start date, the sum runs over every flagged row up to date.
            if (fdate != null && fdate != string.Empty)
            {
                strQry = strQry + " AND EffectDt >='" + Common.Utility.CleanDate(fdate) + "'";
            }
            strQry = strQry + " AND EffectDt <='" + date + "'";
            DataBase db = new DataBase();
            // The caller's connection, when given, is used but not disposed of here.
            if (myconnection == null)
            {
                using (IDbConnection mycon = db.GetConnection())
                {
                    amt = db.ExecuteScalar(mycon, CommandType.Text, strQry);
                }
            }
            else
            {
                amt = db.ExecuteScalar(myconnection, CommandType.Text, strQry);
            }
            // A NULL sum means no matching rows, and it is returned as 0. Otherwise the scalar is
            // parsed from its text.
            return (amt != null && amt != DBNull.Value) ? decimal.Parse(amt.ToString()) : 0;
        }

        /// <summary>
        /// Returns daily PmcDet debit and credit totals per account head and collector, with the
        /// head's account name, for live rows matching strCondi.
        /// </summary>
        public DataSet getSummaryCollectionDetailHeadWise(string strCondi)
        {
            // strCondi comes first in the WHERE clause and is followed by the R and T tests, so it
            // must be a complete expression that does not end in AND or OR.
            string strQry = "SELECT Dt, Account.Account, CollectorAcId, CollectorSubId, SUM(Dr) AS TotDr, SUM(Cr) AS TotCr FROM PmcDet  inner join account on pmcdet.AcmastId = account.acmastid where   " + strCondi + " and PmcDet.R =0 and PmcDet.T = 0  GROUP BY Dt,  Account.Account , CollectorAcId, CollectorSubId Order By DT";
            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Lists deposits for which the getActiveState function, with a null result counted as 0,
        /// returns 0 at statusDate. Apart from that filter it matches getDepositMastStatusByCondi's
        /// columns without collector or bank fields.
        /// </summary>
        public DataSet getActiveDepositMastStatus(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // getInActiveDepositMastStatus selects the rows where the same expression equals 1.
            // Results other than 0 or 1 appear in neither list.
            string strQry = "SELECT DepositViewAll.*,Depositviewall.eccno as refno, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
            " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " WHERE ISNULL(" + Common.Settings.dbFuncPfix + "getActiveState(DepositViewAll.AcmastId,'" + statusDate + "'),0) " +
            " = 0  and " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// The counterpart of getActiveDepositMastStatus. It keeps deposits whose getActiveState
        /// result is 1 at statusDate and handles the balance condition the same way.
        /// </summary>
        public DataSet getInActiveDepositMastStatus(string filterCondiString, string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // Here a null result from getActiveState counts as 0, so such accounts fall outside
            // this list.
            string strQry = "SELECT DepositViewAll.*,Depositviewall.eccno as refno, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
            " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM DepositViewAll " + Common.Settings.dbNoLockString +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString +
            " ON DepositViewAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " WHERE ISNULL(" + Common.Settings.dbFuncPfix + "getActiveState(DepositViewAll.AcmastId,'" + statusDate + "'),0) " +
            " = 1  and " + filterCondiString;
            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Returns one row for a location with the opening balance at strLastFyrEndDt, the period
        /// credits and debits from strFDt to strTDt, and the closing balance at strTDt. These cover
        /// the heads listed in strAcHeadList. The list goes straight inside IN ( ), so it must
        /// already be a comma-separated list of quoted ids.
        /// </summary>
        public DataSet getLocationwiseRandD(string strAcHeadList, string strLastFyrEndDt, string strFDt, string strTDt, string strLocId)
        {
            string strActiveIncome;
            string strActiveOp;
            string strActiveCl;

            // Period totals count only head-level vouchers, where AcMastID equals AcHeadID,
            // between the two dates inclusive and for the one location.
            strActiveIncome = " (Select " + " Voucher.LocID," +
                " sum(Voucher.Cr) as TotCr,Sum(Voucher.Dr) as TotDr " + " FROM " + " Voucher " + " where voucher.r =0 and Voucher.T = 0 and " + " AcMastID = AcHeadID and AcHeadID in (" + strAcHeadList + ") " + " and dt>='" + EscapeSql(strFDt) + "' and Dt <='" + EscapeSql(strTDt) + "' and locid = '" + EscapeSql(strLocId) + "' group by Voucher.LocID) as INOUT ";
            // The opening balance is credit minus debit for every head-level voucher up to and
            // including the previous year's end date.
            strActiveOp = "(Select Voucher.LocId,Sum(voucher.Cr)-Sum(voucher.dr) " + " as OpBal " +
                 " FROM " +
                " Voucher " + " where Voucher.r = 0 and Voucher.t = 0 and AcMastID = AcHeadID and acheadid in (" + strAcHeadList + ") " + " and  Voucher.Dt <='" + EscapeSql(strLastFyrEndDt) + "' and locid = '" + EscapeSql(strLocId) + "' " + " group by Voucher.LocID) as OP ";
            // The closing balance uses the same rule up to the period end date.
            strActiveCl = "(Select Voucher.LocId,Sum(voucher.Cr)-Sum(voucher.dr) " + " as ClBal " +
                 " FROM " +
                " Voucher " + " where  Voucher.r = 0 and Voucher.t = 0 and AcMastID = AcHeadID and acheadid in (" + strAcHeadList + ") " + " and  Voucher.Dt <='" + EscapeSql(strTDt) + "' and locid = '" + EscapeSql(strLocId) + "'" + " group by Voucher.LocID) as Cl ";

            string strQry;

            // The full join keeps the location when it has only an opening balance or only period
            // movement. For example, opening 5000 with no vouchers in the period gives OpBal 5000,
            // TotCr 0, TotDr 0, ClBal 5000 and LocID taken from the opening side. The closing
            // table joins on whichever side supplied a location. With neither, the result is
            // empty.
            strQry = "Select " + " isnull(InOut.LocID,isnull(op.LocID,cl.locid)) as LocID, " +
                 " isnull(op.OpBal,0)as OpBal ,isnull(InOUT.TotCr,0)as TotCr ," + "isnull(InOut.TotDr,0)as TotDr , " + " isnull(Cl.ClBal,0)as ClBal  " + " from " + strActiveIncome + " full Join " + strActiveOp + " On InOut.LocID = op.LocID " + " left Join " + strActiveCl + "on  isnull(inout.locid,op.LocId) = cl.locid ";
            DataSet dsStatus;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsStatus = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsStatus;
        }
        /// <summary>
        /// Returns credits per collector account and voucher date for bills whose BillExtra row has
        /// ReportId '#VT25'. Only live vouchers are counted, and both condition strings are
        /// required. ACMAST is a left join, so sub-accounts without a collector group under a null
        /// account.
        /// </summary>
        public DataSet getDepositCollectionPDAtoAcByCondiDtWise(string filterCondiString, string dtCondiString)
        {
            string strQry;
            DataSet dsMast;
            // BillExtra is inner-joined, so a bill needs at least one BillExtra row. A bill with
            // several '#VT25' rows counts its voucher credit once per such row.
            strQry = "SELECT acmast.Account, Acmast.Name,voucher.Dt,SUM(voucher.Cr) AS CR " +
                   " FROM Billmast INNER JOIN " +
                   " BillExtra ON Billmast.BillmastId = BillExtra.BillMastId " +
                   " INNER JOIN " +
                   " voucher ON Billmast.BillmastId = voucher.BillMastId " +
                   " INNER JOIN AcSubAll  ON voucher.acsubid = AcSubAll.acmastid " +
                   " lEFT JOIN ACMAST " +
                   " ON ACMAST.ACMASTID = AcSubAll.COLLECTORSUBID " +
                   " WHERE  VOUCHER.R = 0 AND VOUCHER.T = 0  AND BillExtra.ReportId ='#VT25' AND " + filterCondiString +
                   " AND " + dtCondiString +
                   " GROUP BY acmast.Account, Acmast.Name,Voucher.Dt Order by acmast.Account, Acmast.Name,Voucher.Dt";
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsMast = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsMast;
        }

        /// <summary>
        /// Lists deposits matching the filter with a non-zero closing balance at statusDate. No
        /// maturity or renewal condition is added. The default order places maturity date between
        /// print order and account number.
        /// </summary>
        public DataSet getDepositAutoTrMFDListByCondi(string filterCondiString,string statusDate, string orderString, string yrStartDt)
        {
            statusDate = EscapeSql(statusDate);
            yrStartDt = EscapeSql(yrStartDt);
            // This default sort differs from the other status queries only by MATDT, so accounts
            // maturing together stay together within a branch and print order.
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "DepositViewAll.BrPfix,DepositViewAll.PrintOrder,DepositViewAll.MATDT,DepositViewAll.Pfix,DepositViewAll.Vcno,DepositViewAll.Sfix";
            }
            // DepositViewAll is read here without the table-hint setting that most other queries
            // append.
            string strQry = "SELECT DepositViewAll.*, ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL " +
            " FROM DepositViewAll WHERE " + filterCondiString +
             " AND ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(DepositViewAll.AcmastId,DepositViewAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) <> 0 " +
            " ORDER BY " + orderString;

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// A status query over AcSubAll that adds collector, bank and Deposit scheme columns.
        /// isWithShadowBal switches the balance function to SubAcClBalWithShadow, for both the BAL
        /// column and any LEDGBALANCE.BAL condition. isWithNominee adds nominee columns and joins.
        /// </summary>
        public DataSet getDepositCollectorMastStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string orderString, bool isWithNominee, string yrStartDt, bool isWithShadowBal)
        {
            yrStartDt = EscapeSql(yrStartDt);
            statusDate = Common.Utility.CleanDate(statusDate);
            if (orderString == null || orderString == string.Empty || orderString == "" || orderString == "1=1")
            {
                orderString = "ACSUBALL.BrPfix,ACSUBALL.PrintOrder,ACSUBALL.Pfix,ACSUBALL.Vcno,ACSUBALL.Sfix";
            }

            // The Deposit columns come from a left join on live Deposit rows, so non-deposit
            // sub-accounts in AcSubAll keep their rows with nulls. Optional columns must be added
            // before the FROM text that follows.
            string strQry = "SELECT AcSubAll.*,AcSubAll.eccno as refno, AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " ,acmast.account as collectorAcNo,acmast.name as Collectorname, partymast.MobileNo as CollectorMobileno, partymast.PartyNo as collectorPartyNo ,OrgBrMastAll.BRName AS BankBranchName,OrgBrMastAll.OrgName As BankName ," +
            "  Deposit.AcopMode, Deposit.Dt, Deposit.DpAmt, Deposit.InstAmt, Deposit.IntFromDt, Deposit.Prdy, Deposit.Prdm, Deposit.Prdd, Deposit.MatDt, Deposit.MatAmt, " +
            " Deposit.IntRate, Deposit.PintRate, Deposit.IntShdlStartdt, Deposit.IntCalPrdType, Deposit.IntType,  Deposit.InstPrd, Deposit.InstPrdtype, Deposit.IsCalcPint,  Deposit.IsJointAc, Deposit.AcOpCqNo, Deposit.IntRateU, Deposit.DpUnit, Deposit.DpUnitRate, Deposit.RiskCode" ;
            // The function chosen here must match the one chosen for the balance condition below;
            // otherwise the BAL column and the filter would be computed differently.
            if (isWithShadowBal) {
                strQry = strQry +", ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBalWithShadow(AcSubAll.AcmastId,AcSubAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL";
            } else {
                strQry = strQry + ", ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(AcSubAll.AcmastId,AcSubAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL";
            }
            if (isWithNominee)
            {
                strQry += ",Nominee.Name AS NomiName,Nominee.Namek AS NomiNameK, Relation.Name AS NomiReleName,Relation.Namek AS NomiReleNameK";
            }
            // These tables carry a hint written inline, whereas the nominee joins below use the
            // shared Common.Settings string. The collector's AcMast and PartyMast rows are joined
            // only when R = 0.
            strQry += " FROM AcSubAll  WITH (NOLOCK) LEFT OUTER JOIN AcSubK  WITH (NOLOCK) " +
            " ON AcSubAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "')" +
            " left join  acmast   on AcSubAll.COLLECTORSUBID =  acmast.acmastid AND Acmast.R = 0 " +
            " left join partymast on acmast.PartyMastId = partymast.PartyMastId  AND PartyMast.R = 0 " +
            " LEFT OUTER JOIN  OrgBrMastAll ON AcSubAll.OrgBrMastId = OrgBrMastAll.OrgBrMastId " +
            " LEFT OUTER JOIN Deposit ON AcSubAll.AcMastId = Deposit.AcmastId AND Deposit.R=0 ";
 
            if (isWithNominee)
            {
                strQry += " LEFT OUTER JOIN Nominee " + Common.Settings.dbNoLockString + " ON AcSubAll.AcMastId = Nominee.AcmastId AND Nominee.R = 0 " +
                " LEFT OUTER JOIN Relation " + Common.Settings.dbNoLockString +
                " ON Nominee.RelationId = Relation.relationId";
            }
            strQry = strQry + " WHERE " + filterCondiString;

            if (balCondiString == "#ALL")
            {
                strQry = strQry + " ORDER BY " + orderString;
            }
            else
            {
                balCondiString = balCondiString.ToUpper();
                // Mirrors the function choice made for the BAL column, so a condition such as
                // LEDGBALANCE.BAL > 0 tests the same figure that is displayed.
                if (isWithShadowBal) {
                    balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBalWithShadow(AcSubAll.AcmastId,AcSubAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                } else {
                    balCondiString = balCondiString.Replace("LEDGBALANCE.BAL", "ISNULL(" + Common.Settings.dbFuncPfix + "SubAcClBal(AcSubAll.AcmastId,AcSubAll.AcParentId,'" + statusDate + "','" + yrStartDt + "','#ALL','#ALL'),0)");
                }
                strQry = strQry + " AND " + balCondiString + " ORDER BY " + orderString;
            }

            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Lists sub-accounts with voucher debits and credits totalled over the filtered date
        /// range, plus the collector name and the deposit's period and interest rate, which default
        /// to 0. DpCollection is inner-joined, so only accounts with matching vouchers appear.
        /// orderString is required, because it follows ORDER BY directly.
        /// </summary>
        public DataSet getDepositCollectionByCondi(string filterCondiString,string filterDtCondiString,string orderString)
        {
            // Vouchers count only when their AcMastId equals the sub-account's parent, so postings
            // to other heads for the same sub-account are left out of Cr and Dr.
            string strQry = "(SELECT SUM(Voucher.Dr) AS Dr, SUM(voucher.Cr) AS Cr, AcSubAll.AcMastId " +
            " FROM voucher " + Common.Settings.dbNoLockString + " INNER JOIN AcSubAll " + Common.Settings.dbNoLockString +
            " ON voucher.AcSubId = AcSubAll.AcMastId " +
            " AND VOUCHER.ACMASTID = AcSubAll.ACPARENTID " +
            " WHERE Voucher.R = 0 AND Voucher.T = 0 AND " + filterCondiString + " AND " + filterDtCondiString +
            " GROUP BY AcSubAll.AcMastId) AS DpCollection";

            // The inner derived-table text is wrapped into the outer query through strQry, so the
            // two assignments must stay in this order.
            strQry = "SELECT AcSubAll.*,isnull(AcMAst.Name,'') As CollectorName,ISNULL(DpCollection.CR,0) AS Cr, ISNULL(DpCollection.DR,0) AS Dr, " +
            " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K,AcSubK.PostK, " +
            " isnull(Deposit.Prdy,0) as PRDY,isnull(Deposit.Prdm,0) as PRDM,isnull(Deposit.Prdd,0) as PRDD,isnull(Deposit.intrate,0) as IntRate " +
            " FROM AcSubAll " + Common.Settings.dbNoLockString + " INNER JOIN " + strQry + " ON AcSubAll.AcmastId = DpCollection.AcMastId " +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString + " ON AcSubAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " left join AcMast on AcSubAll.Collectorsubid = acmast.acmastid "+
            " Left Join Deposit on acsuball.AcMastid = Deposit.AcMastId and  deposit.R = 0 "+
            " ORDER BY " + orderString;
            DataSet ds;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Extends getDepositCollectionByCondi with an opening balance before strFDt and a closing
        /// balance up to StrTDt, each credit minus debit over head-level vouchers. Accounts still
        /// need in-range collection rows to appear.
        /// </summary>
        public DataSet getDepositCollectionWithOpCLByCondi(string filterCondiString, string filterDtCondiString, string orderString, string strFDt, string StrTDt)
        {
            strFDt = EscapeSql(strFDt);
            StrTDt = EscapeSql(StrTDt);
            // The collection totals use the parent-head join, like getDepositCollectionByCondi.
            string strQry = "(SELECT SUM(Voucher.Dr) AS Dr, SUM(voucher.Cr) AS Cr, AcSubAll.AcMastId " +
            " FROM voucher " + Common.Settings.dbNoLockString + " INNER JOIN AcSubAll " + Common.Settings.dbNoLockString +
            " ON voucher.AcSubId = AcSubAll.AcMastId " +
            " AND VOUCHER.ACMASTID = AcSubAll.ACPARENTID " +
            " WHERE Voucher.R = 0 AND Voucher.T = 0 AND " + filterCondiString + " AND " + filterDtCondiString +
            " GROUP BY AcSubAll.AcMastId) AS DpCollection";

              // The opening balance uses a strict less-than on strFDt and keeps only vouchers
              // whose AcMastId equals AcHeadID. The same filterCondiString applies, so it must
              // make sense without the date condition.
              string strOpBalQry = "(SELECT SUM(Voucher.Cr) - SUM(voucher.Dr) AS OpBal, AcSubAll.AcMastId " +
            " FROM voucher " + Common.Settings.dbNoLockString + " INNER JOIN AcSubAll " + Common.Settings.dbNoLockString +
            " ON voucher.AcSubId = AcSubAll.AcMastId "+
            " WHERE Voucher.R = 0 AND Voucher.T = 0 AND " + filterCondiString +
              " AND  Voucher.Dt <'" + strFDt + "' AND Voucher.AcMastId = Voucher.AcHeadID" +
            " GROUP BY AcSubAll.AcMastId) AS OpBals";

            // The closing balance includes StrTDt itself. For example, opening 1000, period
            // credits 300 and debits 100 give a closing balance of 1200, provided every row meets
            // the head-level test.
            string strClBalQry = "(SELECT SUM(Voucher.Cr) - SUM(voucher.Dr) AS ClBal, AcSubAll.AcMastId " +
            " FROM voucher " + Common.Settings.dbNoLockString + " INNER JOIN AcSubAll " + Common.Settings.dbNoLockString +
            " ON voucher.AcSubId = AcSubAll.AcMastId " +
            " WHERE Voucher.R = 0 AND Voucher.T = 0 AND " + filterCondiString +
             " AND  Voucher.Dt <='" + StrTDt + "' AND Voucher.AcMastId = Voucher.AcHeadID" +
            " GROUP BY AcSubAll.AcMastId) AS ClBals";

            // Both balance tables are left-joined and default to 0, so an account with collections
            // but no earlier vouchers shows opBal 0.
            strQry = "SELECT AcSubAll.*,ISNULL(DpCollection.CR,0) AS Cr, ISNULL(DpCollection.DR,0) AS Dr,ISNULL(OpBals.OpBal,0) AS opBal,ISNULL(ClBals.clBal,0) AS ClBal, " +
            " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
            " FROM AcSubAll " + Common.Settings.dbNoLockString + " INNER JOIN " + strQry + " ON AcSubAll.AcmastId = DpCollection.AcMastId " +
            " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString + " ON AcSubAll.AcMastId = AcSubK.AcMastId "+
            " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
            " Left Join " + strOpBalQry +
            " on AcSubAll.AcmastId = OpBals.AcMastId "+
            " Left Join "+ strClBalQry+
            " on AcSubAll.AcmastId = ClBals.AcMastId "+
            " ORDER BY " + orderString;
            DataSet ds;
            DataBase db = new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
        /// <summary>
        /// Returns PmcDet debit and credit totals per bill and date for live rows matching both
        /// conditions, ordered by date.
        /// </summary>
        public DataSet getDepositCollectionPDALedger(string filterCondiString, string filterDtCondiString)
        {
            string strQry;
            DataSet dsPdaDetails;
            // Grouping by BillmastId as well as Dt gives one row per bill per day, not one row per
            // day.
            strQry = "SELECT PmcDet.Dt,ISNULL(sum(PmcDet.Dr),0) as Dr, ISNULL(sum(PmcDet.Cr),0) as cr, "
                     + " PmcDet.BillmastId FROM PmcDet " + Common.Settings.dbNoLockString +
                     " WHERE PmcDet.R = 0 AND PmcDet.T = 0  AND " + filterCondiString + " AND " + filterDtCondiString +
                     " group by PmcDet.BillmastId,pmcdet.dt order by PmcDet.Dt";

            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsPdaDetails = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsPdaDetails;
        }
        /// <summary>
        /// Lists each PmcDetSum credit row for deposits that have a live Deposit record. It
        /// includes the instalment amount as AgreedAmt and the day of the month as dtday. Rows with
        /// Cr equal to 0 are skipped.
        /// </summary>
        public DataSet getDepositCollectionPDADayWiseList(string filterCondiString, string filterDtCondiString)
        {
            string strQry;
            DataSet dsPdaDetails;
            // The sort runs by account number and then date, so each account's daily credits come
            // out together in order.
            strQry = " SELECT AcSub.Account, AcSub.Name,Deposit.instAmt as AgreedAmt, PmcDetSum.Dt, day(PmcDetSum.dt) as dtday, " +
                    "PmcDetSum.Dr, PmcDetSum.Cr, PmcDetSum.AcmastId, PmcDetSum.AcHeadid, PmcDetSum.AcSubId, PmcDetSum.LocId, " +
                    " PmcDetSum.CollectorSubId FROM PmcDetSum INNER JOIN AcSub ON PmcDetSum.AcSubId = AcSub.AcMastId " +
                    " Inner join Deposit on AcSub.Acmastid = Deposit.Acmastid and Deposit.r = 0 and Deposit.T = 0 " +
                    " WHERE " + filterCondiString + " and " + filterDtCondiString +
                    " AND PmcDetSum.Cr <> 0 " +
                    " ORDER BY ACSUB.Pfix,AcSub.Vcno,AcSub.Sfix,PmcDetSum.Dt ";
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsPdaDetails = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsPdaDetails;
        }
        /// <summary>
        /// Totals head-level collection credits per collector. The outer grouping also includes the
        /// parent head and location, which are not selected, so one collector can appear once per
        /// parent and location combination.
        /// </summary>
        public DataSet getDepositCollectionSummary(string filterCondiString, string filterDtCondiString)
        {
            // The inner query sums credits per sub-account from live bills and vouchers. The outer
            // query then adds those sums up for each collector. The collector join is inner, so
            // accounts without a collector are left out.
            string strQry = "SELECT AcSubAll.CollectorSubID,AcMast.Name,Acmast.Account,ISNULL(sum(TOTCOLLECTION.CR),0) AS Cr "+
                " FROM AcSubAll  WITH (NOLOCK) INNER JOIN (SELECT voucher.AcSubId,SUM(voucher.Cr) AS CR "+
                " FROM Billmast INNER JOIN  BillExtra ON Billmast.BillmastId = BillExtra.BillMastId "+
                " INNER JOIN  voucher ON Billmast.BillmastId = voucher.BillMastId and voucher.R = 0 and voucher.T = 0 and BillMast.R = 0 and Billmast.T = 0 " +
                " INNER JOIN AcSubAll  ON voucher.acsubid = AcSubAll.acmastid " +
                " WHERE  Voucher.AcMastid = Voucher.Acheadid and " + filterCondiString +
                " and " + filterDtCondiString +
                " GROUP BY Voucher.AcSubId) AS TOTCOLLECTION ON AcSubAll.AcmastId = TOTCOLLECTION.AcSubId  "+
                " inner join acmast on AcSubAll.CollectorSubID = acmast.acmastID  group by AcSubAll.CollectorSubID,AcMast.Name,Acmast.Account,AcSubAll.ACPARENTID " +
                "  , AcSubAll.LOCID ";

            DataSet ds;
            DataBase db =new DataBase();
            using (IDbConnection myconnection = db.GetConnection())
            {
                ds = db.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }

        /// <summary>
        /// Lists sub-accounts with '#VT25' collection credits in the date range, together with
        /// their closing balance at strDt and localised names. The default order is account number
        /// prefix, number and suffix.
        /// </summary>
        public DataSet getDepositCollectionPDAtoAcByCondi(string filterCondiString, string dtCondiString, string strDt, string orderstring, string yrStartDt)
        {
            strDt = EscapeSql(strDt);
            yrStartDt = EscapeSql(yrStartDt);
            // This check has no separate "" test; string.Empty already covers that case.
            if(orderstring == null || orderstring == string.Empty || orderstring == "1=1")
            {
                orderstring = "AcSubAll.Pfix,AcSubAll.Vcno,AcSubAll.Sfix";
            }
            string strQry, strViewQry;
            DataSet dsMast;
            // Here Billmast and BillExtra must both have R = 0 and T = 0, while vouchers are
            // checked only for R = 0. Credits are summed per voucher sub-account.
            strViewQry = "(SELECT voucher.AcSubId,SUM(voucher.Cr) AS CR " +
                         " FROM Billmast INNER JOIN " +
                         " BillExtra ON Billmast.BillmastId = BillExtra.BillMastId " +
                         " INNER JOIN " +
                         " voucher ON Billmast.BillmastId = voucher.BillMastId " +
                         " INNER JOIN AcSubAll " +
                         " ON voucher.acsubid = AcSubAll.acmastid WHERE Billmast.T = 0 AND Billmast.R = 0 AND BILLEXTRA.R = 0 AND BILLEXTRA.T= 0 AND " +
                         " VOUCHER.R = 0 AND BillExtra.ReportId ='#VT25' AND " + filterCondiString +
                         " AND " + dtCondiString + " GROUP BY Voucher.AcSubId) AS TOTCOLLECTION";

            // Only sub-accounts with collection rows are kept, through the inner join. The balance
            // comes from SubAcClBal and does not depend on the date range used for the
            // collections.
            strQry = "SELECT AcSubAll.*,ISNULL(TOTCOLLECTION.CR,0) AS Cr, ISNULL(" + Common.Settings.dbFuncPfix +
                   "SubAcClBal(AcSubAll.AcmastId,AcSubAll.AcParentId,'" + strDt + "','" + yrStartDt + "','#ALL','#ALL'),0) AS BAL, " +
                   " AcSubK.SaluteK, AcSubK.NameK, AcSubK.PNameK, AcSubK.Add1K, AcSubK.Add2K, AcSubK.Add3K, AcSubK.PostK " +
                   " FROM AcSubAll " + Common.Settings.dbNoLockString + " INNER JOIN " + strViewQry +
                   " ON AcSubAll.AcmastId = TOTCOLLECTION.AcSubId " +
                   " LEFT OUTER JOIN AcSubK " + Common.Settings.dbNoLockString + " ON AcSubAll.AcMastId = AcSubK.AcMastId "+
                   " AND AcSubK.Lang ='" + Common.Settings.generalSetting.lang.Trim() + "' AND (AcSubK.PartyLang IS NULL OR AcSubK.PartyLang ='" + Common.Settings.generalSetting.lang.Trim() + "') " +
                    " ORDER BY " + orderstring;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                dsMast = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return dsMast;
        }

        /// <summary>
        /// Lists deposits under one parent account that had a '#PRINCIPLE' row flagged isPreMAt
        /// within the date range, with the bill date as PreMaturityDt. The location filter is
        /// applied to the deposit.
        /// </summary>
        public DataSet getDepositPreMaturityList(string strAcMAstID, string strFromDT, string strToDt, string strLocID)
        {
            // DISTINCT works on sub-account and bill date pairs, so an account with premature
            // entries on two dates appears twice, once per date. Both date bounds are inclusive.
            string strQry =   "Select depositviewall.*,MatQuery.Dt as PreMaturityDt from depositviewall  inner join " +
            "( select distinct voDepodet.acsubid, Billmast.DT  from vodepodet inner join billmast on VodepoDet.BillmastID = Billmast.BillmastId " +
            " where   elementid = '#PRINCIPLE' and   isPreMAt = 1 and vodepodet.r = 0 and  vodepodet.T = 0 and vodepodet.acmastid = '" + EscapeSql(strAcMAstID) + "' " +
            " and billmast.Dt>='" + EscapeSql(strFromDT) + "'  and  Billmast.Dt<='" + EscapeSql(strToDt) + "') as MatQuery " +
            " on depositViewAll.AcMastID = MatQuery.AcSubid  where DepositViewAll.LocId= '" + EscapeSql(strLocID) + "'";
            DataSet ds;
            DataBase database = new DataBase();
            using (IDbConnection myconnection = database.GetConnection())
            {
                ds = database.ExecuteDataset(myconnection, CommandType.Text, strQry);
            }
            return ds;
        }
    }
}
