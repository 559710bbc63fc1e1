/*
 * Builds and saves cheque transactions held in a CQTranDS: purchasing cheque books, issuing a
 * book's leaves, loose-leaf out and book outward. Insert and update share one path. setData picks
 * a row builder by DocTrTypeId that fills CQMast, CQTrDet or CqTrack from the header row CQTr[0].
 * validate then runs checks against existing CQMast data, including duplicate books, overlapping
 * leaf ranges, cheque facility and minimum balance. CQTranDB posts the dataset only if validate
 * passes. Most public methods pass through to CQTranDB, and several of them are also used by the
 * builders and checks here.
 */
using System;
using System.Data;
using DataAccess;
using BusinessRules;
using Deposit.DS;
using Deposit.DAL;
using Common;
using SmUtils;
using System.Globalization;

namespace Deposit
{
	public class CQTran
	{
        /// <summary>
        /// Result of the last insert, update or delete on this instance; each of those calls
        /// overwrites it.
        /// </summary>
        private bool isValidated = false;

        /// <summary>
        /// The order matters: setData must fill the generated rows and numbering before validate
        /// runs, and posting happens only when validate returns true.
        /// </summary>
        public bool insert(CQTranDS cqTranDS, ErrorData errorData)
        {
            setData(cqTranDS, EntryEnum.Insert);
            isValidated = validate(cqTranDS, errorData, EntryEnum.Insert);
            if (isValidated)
            {
                CQTranDB cqTranDB = new CQTranDB();
                isValidated = cqTranDB.post(cqTranDS, EntryEnum.Insert);
            }
            return isValidated;
        }

        /// <summary>
        /// setData receives EntryEnum.Insert, but none of the shown builders read their entry
        /// argument, so the generated rows are the same as for insert.
        /// </summary>
        public bool update(CQTranDS cqTranDS, ErrorData errorData)
        {
            setData(cqTranDS, EntryEnum.Insert);
            isValidated = validate(cqTranDS, errorData, EntryEnum.Update);
            if (isValidated)
            {
                CQTranDB cqTranDB = new CQTranDB();
                isValidated = cqTranDB.post(cqTranDS, EntryEnum.Update);
            }
            return isValidated;
        }

        public bool delete(CQTranDS cqTranDS, ErrorData errorData)
        {
            try
            {
                // The delete flag is set on the header and the dataset is then posted as an
                // update; an exception is logged into errorData and turns into false.
                BusinessHelper.FillDeleteFlag(cqTranDS, "CQTr", "CqTrID");
                CQTranDB cqTranDB = new CQTranDB();
                return cqTranDB.post(cqTranDS, EntryEnum.Update);
            }
            catch (Exception err)
            {
                BusinessHelper.logerror(string.Empty, err.Message, errorData);
                return false;
            }
        }
		/// <summary>
		/// Skips setData and validate and posts as given. Any exception is swallowed and returned
		/// as false, without a message.
		/// </summary>
		public bool postAnyWay(CQTranDS cqTranDS,EntryEnum entry)
		{
			try
			{
				DataBase dataBase =new DataBase();
				dataBase.postanyway(cqTranDS,entry);										
				return true;
			}catch{return false;}
		}
        /// <summary>
        /// Needs a parseable Dt on the header, since DateTime.Parse throws otherwise. The
        /// number-series ID comes from DocTrTypeSubId and is stored in NomastId before NoEntryType
        /// is looked up for that ID and date.
        /// </summary>
        private void setData(CQTranDS cqTranDS, EntryEnum entry)
        {
            DataRow row = cqTranDS.Tables["CqTr"].Rows[0];
            DocTrType docTrType = new DocTrType();
            string noID = docTrType.getNoID(row["DocTrTypeSubId"].ToString());
            row["NomastId"] = noID;
            DateTime dt = DateTime.Parse(row["Dt"].ToString());
            Nomast nomast = new Nomast();
            Common.Model.Number number = nomast.getNoConfig(noID, dt);
            row["NoEntryType"] = number.noEntryType;
            string docTrTypeID = row["DocTrTypeId"].ToString();
            // The type code is trimmed and upper-cased before matching. A type matching none of
            // the cases leaves the detail tables exactly as supplied.
            switch (docTrTypeID.Trim().ToUpper())
            {
                case "#CQBPGRP":
                    //create cheque master for purchase
                    setDataToCQMastAndCQTrDetForIn(cqTranDS, entry);
                    break;
                case "#CQBSGRP":
                    //create cheque leaf
                    setDataToCQTrDet(cqTranDS, entry);
                    setDataToCQMastAndCqTrackForOut(cqTranDS, entry);
                    break;
                case "#CQLEAFOUTGRP":
                    setLoosLeafDataToCqTrack(cqTranDS, entry);
                    break;
                case "#CQBKOUTGRP":
                    setCQBookOutWardData(cqTranDS, entry);
                    break;
            }
        }

        /// <summary>
        /// For a book purchase, builds one CQMast book row and one CQTrDet purchase row (PurchQty
        /// 1) per book number. Book numbers run from SbkVcno to EbkVcno, with consecutive leaf
        /// ranges of LeafNos each. The current CQMast and CQTrDet rows go to TableHelper.deleteRows
        /// first, so the generated set follows the header on every save. int.Parse throws if any of
        /// the four numeric header fields is empty or not an integer.
        /// </summary>
        private void setDataToCQMastAndCQTrDetForIn(CQTranDS cqTranDS, EntryEnum entry)
        {
            TableHelper.deleteRows(cqTranDS.Tables["CQMast"]);
            TableHelper.deleteRows(cqTranDS.Tables["CQTrDet"]);
            DataRow rowTr = cqTranDS.Tables["CQTr"].Rows[0];
            int leafNos = int.Parse(rowTr["LeafNos"].ToString());
            int sleafVcno = int.Parse(rowTr["SleafVcno"].ToString());
            string sleafPfix = rowTr["SleafPfix"].ToString();
            string sleafSfix = rowTr["SleafSfix"].ToString();
            int sbkVcno = int.Parse(rowTr["SbkVcno"].ToString());
            string sbkPfix = rowTr["SbkPfix"].ToString();
            string sbkSfix = rowTr["SbkSfix"].ToString();
            int ebkVcno = int.Parse(rowTr["EbkVcno"].ToString());
            // Example: SbkVcno 10 and EbkVcno 12 give 3 books. If EbkVcno is below SbkVcno the
            // count is zero or negative, the loop never runs and no book rows are added.
            int totalBooks = ebkVcno - sbkVcno + 1;
            DataRow rowMast, rowTrDet;
            int eleafVcno;

            for (int k = 0; k < totalBooks; k++)
            {
                rowMast = cqTranDS.Tables["CQMast"].NewRow();
                rowMast["CQMastId"] = BusinessHelper.NewPrimaryID("CQMast");
                rowMast["CqBaseId"] = rowMast["CQMastId"];
                rowMast["DocMastId"] = rowTr["DocMastId"];
                rowMast["Pfix"] = sbkPfix;
                rowMast["Sfix"] = sbkSfix;
                rowMast["Vcno"] = sbkVcno;
                // Document numbers are trimmed prefix, number and suffix joined together, e.g.
                // "AB", 10, "X" gives "AB10X". The same book prefix and suffix are used for every
                // book in the range.
                rowMast["CQDocNo"] = sbkPfix.Trim() + sbkVcno.ToString().Trim() + sbkSfix.Trim();
                rowMast["CQKindId"] = "#CQBOOK";
                rowMast["SleafPfix"] = sleafPfix;
                rowMast["SleafSfix"] = sleafSfix;
                rowMast["SleafVcno"] = sleafVcno;
                rowMast["SleafNo"] = sleafPfix.Trim() + sleafVcno.ToString().Trim() + sleafSfix.Trim();
                rowMast["EleafPfix"] = sleafPfix;
                rowMast["EleafSfix"] = sleafSfix;
                eleafVcno = sleafVcno + leafNos - 1;
                rowMast["EleafVcno"] = eleafVcno;
                rowMast["EleafNo"] = sleafPfix.Trim()+eleafVcno.ToString().Trim()+sleafSfix.Trim();
                rowMast["LeafNos"] = leafNos;
                rowMast["MID"] = rowTr["MID"];
                Utility.FillLink(rowMast, rowTr, "CQTrId", rowTr["CQTrId"].ToString(), k);
                cqTranDS.Tables["CQMast"].Rows.Add(rowMast);

                // The next book starts one after this book's last leaf. Example: LeafNos 25 and
                // SleafVcno 1001 give book 10 leaves 1001–1025, book 11 leaves 1026–1050 and book
                // 12 leaves 1051–1075.
                sleafVcno = eleafVcno + 1;
                sbkVcno = sbkVcno + 1;
                //TrDet for Purchase
                rowTrDet = cqTranDS.Tables["CQTrDet"].NewRow();
                rowTrDet["CQTrDetId"] = BusinessHelper.NewPrimaryID("CqTrDet");
                rowTrDet["CQMastId"] = rowMast["CqMastId"];
                rowTrDet["CQBaseId"] = rowMast["CqMastId"];
                rowTrDet["PurchQty"] = 1;
                rowTrDet["SalesQty"] = 0;
                rowTrDet["Dt"] = rowTr["Dt"];
                Utility.FillLink(rowTrDet, rowTr, "CQTrId", rowTr["CQTrId"].ToString(), k);
                cqTranDS.Tables["CQTrDet"].Rows.Add(rowTrDet);
            }
        }
        /// <summary>
        /// For a book issue, loads the book named by the header's CQMastId and creates one CQMast
        /// leaf row per leaf, each with a CqTrack row recording it as sold (SalesQty 1) to the
        /// header's account. Each leaf row points to the book through CQBaseId and ParentId. The
        /// existing CQMast and CqTrack rows are handed to deleteRows before building.
        /// </summary>
        private void setDataToCQMastAndCqTrackForOut(CQTranDS cqTranDS, EntryEnum entry)
        {
            TableHelper.deleteRows(cqTranDS.Tables["CQMast"]);
            TableHelper.deleteRows(cqTranDS.Tables["CqTrack"]);
            DataRow rowTr = cqTranDS.Tables["CQTr"].Rows[0];
            DataSet dsCQMast = getChequeBookDetailByCQMastID(rowTr["CQMastId"].ToString());
            // If the book is not found, the method returns after the clearing step, leaving no
            // leaf or track rows.
            if (dsCQMast.Tables[0].Rows.Count == 0)
                return;
            DataRow rowMst = dsCQMast.Tables[0].Rows[0];
            string pfix = (rowMst["SleafPfix"]==System.DBNull.Value ?
                string.Empty :rowMst["SleafPfix"].ToString());//get prefix
            string sfix = (rowMst["SleafSfix"] == System.DBNull.Value ?
                string.Empty : rowMst["SleafSfix"].ToString());//get sufix
            int vcno = int.Parse(rowMst["SleafVcno"].ToString());//get start vcno
            int eleafVcno = int.Parse(rowMst["EleafVcno"].ToString());
            int leafNos = int.Parse(rowMst["LeafNos"].ToString());
            DataRow rowMast;
            DataRow row;
            
            // Each leaf covers one number, so start and end leaf are the same and vcno rises by
            // one per pass. Example: SleafVcno 1026 and LeafNos 25 give leaves 1026 to 1050.
            for (int k = 0; k < leafNos; k++)
            {
                //for cheque master
                rowMast = cqTranDS.Tables["CQMast"].NewRow();
                rowMast["CQMastId"] = BusinessHelper.NewPrimaryID("CqMast");
                rowMast["CQBaseId"] = rowTr["CQMastId"];
                rowMast["ParentId"] = rowTr["CQMastId"];
                rowMast["DocMastId"] = rowTr["DocMastId"];
                rowMast["Pfix"] = pfix;
                rowMast["Sfix"] = sfix;
                rowMast["Vcno"] = vcno;
                rowMast["CQDocNo"] = pfix.Trim() + vcno.ToString().Trim() + sfix.Trim();
                rowMast["CQKindId"] = "#CQLEAF";
                
                rowMast["SleafPfix"] = pfix;
                rowMast["SleafSfix"] = sfix;
                rowMast["SleafVcno"] = vcno;
                rowMast["SleafNo"] = pfix.Trim() + vcno.ToString().Trim() + sfix.Trim();
                rowMast["EleafPfix"] = pfix;
                rowMast["EleafSfix"] = sfix;
                eleafVcno = vcno;
                rowMast["EleafVcno"] = vcno;
                rowMast["EleafNo"] = pfix.Trim() + eleafVcno.ToString().Trim() + sfix.Trim();
                rowMast["LeafNos"] = leafNos;
                rowMast["MID"] = rowTr["MID"];
                // A leaf is typed 1 when the header's head and sub-account IDs are equal, and 0
                // otherwise.
                if (rowTr["AcHeadId"].Equals(rowTr["AcSubId"]))
                {
                    rowMast["CqType"] = 1;//bearer cheque
                }
                else
                {
                    rowMast["CqType"] = 0; //po cq
                }
                Utility.FillLink(rowMast, rowTr, "CQTrId", rowTr["CQTrId"].ToString(), k);
                cqTranDS.Tables["CQMast"].Rows.Add(rowMast);
                vcno=eleafVcno+1;
                //for CqTrack
                row = cqTranDS.Tables["CQtrack"].NewRow();
                row["CQTrackId"] = BusinessHelper.NewPrimaryID("CqTrack");
                row["CQMastId"] = rowMast["CqMastId"];
                row["CQBaseId"] = rowMast["CQBaseId"];
                row["Dt"] = rowTr["Dt"];
                row["AcmastId"] = rowTr["Acmastid"];
                row["AcHeadId"] = rowTr["AcHeadId"];
                row["AcSubId"] = rowTr["AcSubId"];
                row["PurchQty"] = 0;
                row["SalesQty"] = 1;
                Utility.FillLink(row, rowTr, "CqTrId", rowTr["CqTrId"].ToString(), k);
                cqTranDS.Tables["CQtrack"].Rows.Add(row);
            }
        }
        /// <summary>
        /// Reuses the first CQTrDet row if one exists, otherwise adds a new one, so this path keeps
        /// at most one row of its own. That row records the header's book as sold (SalesQty 1),
        /// keyed by the header's CQMastId.
        /// </summary>
        private void setDataToCQTrDet(CQTranDS cqTranDS, EntryEnum entry)
        {
            DataRow rowTrDet;
            if (cqTranDS.Tables["CqTrDet"].Rows.Count == 0)
            {
                rowTrDet = cqTranDS.Tables["CqTrDet"].NewRow();
                rowTrDet["CQTrDetId"] = BusinessHelper.NewPrimaryID("CqTrDet");
                cqTranDS.Tables["CQTrDet"].Rows.Add(rowTrDet);
            }
            else
                rowTrDet = cqTranDS.Tables["CQTrDet"].Rows[0];
            DataRow rowTr = cqTranDS.Tables["CQTr"].Rows[0];
            rowTrDet["CQTrId"] = rowTr["CQTrId"];
            rowTrDet["CQMastId"] = rowTr["CQMastId"];
            rowTrDet["CQBaseId"] = rowTr["CQMastId"];
            rowTrDet["Dt"] = rowTr["Dt"];
            rowTrDet["SalesQty"] = 1;
            rowTrDet["PurchQty"] = 0;
            Utility.FillLink(rowTrDet, rowTr, "CqTrId", rowTr["CqTrId"].ToString(), 1);
        }
        /// <summary>
        /// For loose-leaf out, every CQTrDet, CQMast and CqTrack row is handed to deleteRows. Two
        /// CqTrack rows are then built for the header's leaf, both with the base ID looked up from
        /// CQMastId. The first row is a purchase whose sub-account is set to the head account.
        /// </summary>
        private void setLoosLeafDataToCqTrack(CQTranDS cqTranDS, EntryEnum entry)
        {
            TableHelper.deleteRows(cqTranDS.Tables["CqTrDet"]);
            TableHelper.deleteRows(cqTranDS.Tables["CqMast"]);
            TableHelper.deleteRows(cqTranDS.Tables["CqTrack"]);
            DataRow rowTr = cqTranDS.Tables["CQTr"].Rows[0];
            string slfMastId = getCqBaseID(rowTr["CQMastId"].ToString());
            DataRow row;
            //for CqTrack
            row = cqTranDS.Tables["CQtrack"].NewRow();
            row["CQTrackId"] = BusinessHelper.NewPrimaryID("CqTrack");
            row["CQMastId"] = rowTr["CqMastId"];
            row["CQBaseId"] = slfMastId;
            row["Dt"] = rowTr["Dt"];
            row["AcmastId"] = rowTr["Acmastid"];
            row["AcHeadId"] = rowTr["AcHeadId"];
            row["AcSubId"] = rowTr["AcHeadId"];
            row["PurchQty"] = 1;
            row["SalesQty"] = 0;
            Utility.FillLink(row, rowTr, "CqTrId", rowTr["CqTrId"].ToString(), 0);
            cqTranDS.Tables["CQtrack"].Rows.Add(row);
            // The second row is the matching sale against the header's real sub-account, so the
            // pair moves one leaf in under the head and out under the sub-account.
            row = cqTranDS.Tables["CQtrack"].NewRow();
            row["CQTrackId"] = BusinessHelper.NewPrimaryID("CqTrack");
            row["CQMastId"] = rowTr["CqMastId"];
            row["CQBaseId"] = slfMastId;
            row["Dt"] = rowTr["Dt"];
            row["AcmastId"] = rowTr["Acmastid"];
            row["AcHeadId"] = rowTr["AcHeadId"];
            row["AcSubId"] = rowTr["AcSubId"];
            row["PurchQty"] = 0;
            row["SalesQty"] = 1;
            Utility.FillLink(row, rowTr, "CqTrId", rowTr["CqTrId"].ToString(), 0);
            cqTranDS.Tables["CQtrack"].Rows.Add(row);
        }
        /// <summary>
        /// For book outward, the header's FromLocId is set to its own LocId. Each live CQTrDet row
        /// gets its base ID, the header date and SalesQty 1. Deleted rows are skipped because
        /// touching them throws.
        /// </summary>
        private void setCQBookOutWardData(CQTranDS cqTranDS, EntryEnum entry)
        {
            DataRow rowTr = cqTranDS.Tables["CqTr"].Rows[0];
            rowTr["FromLocId"] = rowTr["LocId"];//same locid
            foreach (DataRow row in cqTranDS.Tables["CqTrDet"].Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                // One CQTranDB lookup is made per row, so the cost grows with the number of detail
                // rows.
                row["CqBaseId"] = getCqBaseID(row["CqMastId"].ToString());
                row["Dt"] = rowTr["Dt"];
                row["Purchqty"] = 0;
                row["SalesQty"] = 1;
            }
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null gives an empty string.
        /// </summary>
        private static string escapeSql(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always a dot, e.g. 12.5
        /// gives "12.5". Convert.ToDecimal throws on DBNull.Value or non-numeric text, and returns
        /// 0 for null.
        /// </summary>
        private static string sqlNumber(object value)
        {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Each failing check calls logerror and its result is ANDed into isValid. Because &amp;=
        /// does not short-circuit, later checks still run after an earlier one fails.
        /// </summary>
        private bool validate(CQTranDS cqTranDS, ErrorData errorData, EntryEnum entry)
        {
            bool isValid = true;
            DataRow rowTr = cqTranDS.Tables["CQTr"].Rows[0];
            if (rowTr["DocMastId"] == DBNull.Value || rowTr["DocMastId"].ToString() == string.Empty)
                isValid &= BusinessHelper.logerror(string.Empty, "Select Category", errorData);
            string docTrTypeID = rowTr["DocTrTypeId"].ToString();
            if (docTrTypeID == "#CQBPGRP")
            {
                BusinessRules.ConfigMast configMast = new BusinessRules.ConfigMast();
                // The #CM711 value is unboxed straight to int. When it is not 1, both purchase
                // checks below are also limited to the header's LocId.
                bool isCQCategoryAllowed = (int)configMast.getConfigNByID("#CM711")==1;//chequeCategory
                // First purchase check: a book of the same category, prefix and suffix whose
                // number falls in SbkVcno..EbkVcno. Books from this same transaction are excluded
                // so that an update does not match its own earlier rows.
                string condition = "CqMast.DocMastId ='" + escapeSql(rowTr["DocMastId"]) + "'";
                condition += " AND CQKindId ='#CQBOOK'" +
                    " AND CQmast.Pfix ='" + escapeSql(rowTr["SbkPfix"]) +
                    "' AND  CQmast.Vcno >= " + sqlNumber(rowTr["SbkVcno"]) +
                    " AND CQmast.Vcno <= " + sqlNumber(rowTr["EbkVcno"]) +
                    " AND  CQmast.Sfix ='" + escapeSql(rowTr["SbkSfix"]) +
                    "' AND CQMast.CQTrId <>'" + escapeSql(rowTr["CQTrId"]) + "'";
                if (!isCQCategoryAllowed)
                    condition += " AND CQMast.LocId ='" + escapeSql(rowTr["LocId"]) + "'";
                DataSet dsCQMast = getCQMastIdList(condition);
                if(dsCQMast.Tables[0].Rows.Count>0)
                    isValid &= BusinessHelper.logerror(string.Empty, "This Cheque Book already found,Verify", errorData);
                // Second check: another book's leaf range overlaps the new first to last leaf range.
                condition = "Cqmast.DocMastId ='" + escapeSql(rowTr["DocMastId"]) + "'";
                condition +=" AND CQKindId ='#CQBOOK'" +
                    " AND Cqmast.EleafPfix ='" + escapeSql(rowTr["EleafPfix"]) +
                    "' AND  CQMast.CQTrId <>'" + escapeSql(rowTr["CQTrId"]) + "'" +
                    " AND CQMast.EleafSfix ='" + escapeSql(rowTr["EleafSfix"]) + "'";
                string sleafVcnoText = sqlNumber(rowTr["SleafVcno"]);
                string eleafVcnoText = sqlNumber(rowTr["EleafVcno"]);
                // The four clauses catch any overlap: the new start or end inside an existing
                // book, or an existing start or end inside the new range. Example: new 1001–1025
                // against existing 1020–1040 fails the first clause (1001 < 1020) but matches the
                // second (1025 lies between 1020 and 1040), so the purchase is rejected.
                condition += " AND ( (" + sleafVcnoText+ " >= CQmast.SleafVcno AND "+
                    sleafVcnoText+" <= CQmast.EleafVcno )  OR ("+eleafVcnoText+" >= CqMast.SleafVcno AND "+
                    eleafVcnoText+" <= CqMast.EleafVcno )" 
                    +"  OR (CQmast.SleafVcno >="+  sleafVcnoText + " AND CqMast.SleafVcno <= "+
                    eleafVcnoText+") OR (CQmast.EleafVcno >="+ sleafVcnoText +
                    " AND CqMast.EleafVcno <= "+eleafVcnoText+"))";
                if (!isCQCategoryAllowed)
                    condition += " AND CQMast.LocId ='" + escapeSql(rowTr["LocId"]) + "'";
                dsCQMast = getCQMastIdList(condition);
                if (dsCQMast.Tables[0].Rows.Count > 0)
                    isValid &= BusinessHelper.logerror(string.Empty, "This Cheque Leaf already found In Other Cheque Book,Verify", errorData);
            }
            else if (docTrTypeID == "#CQBSGRP")
            {
                // Book-issue checks apply only when head and sub-account differ, and only for
                // heads whose super ID is #ACMASDEPOSITLIABILITIES.
                if (!rowTr["AcHeadId"].Equals(rowTr["AcSubId"])) //Head is not Bearer
                {
                    BusinessRules.Account account = new BusinessRules.Account();
                    if (account.getAcSuperIDByID(rowTr["AcHeadId"].ToString()) == "#ACMASDEPOSITLIABILITIES")
                    {
                        DepositMast depMast = new DepositMast();
                        DataSet ds = depMast.getDepositMastFeature(rowTr["ACSubId"].ToString());
                        // If the deposit has no feature row, no facility error is raised.
                        // int.Parse throws if IsCqFacilty is empty.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            if (int.Parse(ds.Tables[0].Rows[0]["IsCqFacilty"].ToString()) == 0)
                                isValid &= BusinessHelper.logerror(string.Empty, "Cheque Facility is not enabled to This A/c Number,Verify", errorData);
                        }
                        if (entry == EntryEnum.Insert || entry == EntryEnum.Update)
                        {
                            BusinessRules.ConfigMast configMast = new BusinessRules.ConfigMast();
                            // The #CM168 value must be a boxed double for the double-then-decimal
                            // cast to work. Example: a minimum of 500 with a balance of 450 logs
                            // #CM165.
                            decimal totalMinBalance = (decimal)(double)configMast.getAcConfigNByAcMastID("#CM168", rowTr["AcmastId"].ToString());
                            decimal balAmount = account.getTotAcBalance(rowTr["AcmastId"].ToString(), rowTr["AcHeadId"].ToString(), rowTr["AcSubId"].ToString(), rowTr["LocId"].ToString(), rowTr["SecId"].ToString());
                            if (balAmount < totalMinBalance)
                                isValid &= BusinessHelper.logerror("#CM165", errorData);
                        }
                    }
                }

            }
            return isValid;
        }
        //fetch function
        public void fillByID(CQTranDS cqTranDS, string cqTrID)
        {
            CQTranDB cqTranDB = new CQTranDB();
            cqTranDB.fillByID(cqTranDS, cqTrID);
        }
        public DataSet getentityproperty(string cqTrID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getentityproperty(cqTrID);
        }
        public DataSet getCQIssuetranListByCondi(string condistring)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCQIssuetranListByCondi(condistring);
        }
        public DataSet getCQPurchasetranListByCondi(string condition)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCQPurchasetranListByCondi(condition);
        }
        public DataSet getCQIssueListAgainstPurchase(string cqTrId)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCQIssueListAgainstPurchase(cqTrId);
        }
        public DataSet getCqTranListAgainstSales(string cqTrId)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCqTranListAgainstSales(cqTrId);
        }
        public DataSet getCqTranListAgainstLooseLeafOut(string paraCondiString)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCqTranListAgainstLooseLeafOut(paraCondiString);
        }
        public DataSet getChequeBookDetailByCQMastID(string cqMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getChequeBookDetailByCQMastID(cqMastID);
        }
        public DataSet getPendingCQTrList()
        {
            // The condition 1=1 is always true, so every pending transaction is returned.
            return getPendingCQTrListByCondi("1=1");
        }
        public DataSet getPendingCQTrListByCondi(string condiString)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getPendingCQTrListByCondi(condiString);
        }
        /// <summary>
        /// returns cq details
        /// </summary>
        /// <param name="acmastID"></param>
        /// <param name="acHeadId"></param>
        /// <param name="acSubID"></param>
        public DataSet getPendingCQLeafList(string acmastID, string acHeadId, string acSubID)
        {
            return getPendingCQLeafList(acmastID, acHeadId, acSubID, null);
        }
        public DataSet getPendingCQLeafList(string acmastID, string acHeadId, string acSubID, string locId)
        {
            return getPendingCQLeafList(acmastID, acHeadId, acSubID, locId, 0);
        }
        /// <summary>
        /// The shorter overloads pass a null locID and a leafNos of 0. Null skips the location
        /// filter, and 0 skips the leaf-count filter.
        /// </summary>
        public DataSet getPendingCQLeafList(string acmastID, string acHeadId, string acSubID,string locID,decimal leafNos)
        {
            string condiString = "CqTrackCurSum.AcmastId ='" + escapeSql(acmastID) + "' AND CqTrackCurSum.AcHeadId ='" + escapeSql(acHeadId) + "' AND CqTrackCurSum.AcSubId ='" + escapeSql(acSubID) + "'";
            if (locID != null)
                condiString = condiString + " AND CqMast.LocId ='" + escapeSql(locID) + "'";
            if(leafNos!=0)
                condiString=condiString + " AND CQMast.LeafNos =" + leafNos;
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getPendingCQLeafListByCondi(condiString);
        }
        public DataSet getPendingLostCQLeafList(string acmastID, string acHeadId, string acSubID, string paraDate)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getPendingLostCQLeafList(acmastID, acHeadId, acSubID, paraDate);
        }
        public DataSet getPendingStopedCQLeafList(string acmastID, string acHeadId, string acSubID, string paraDate)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getPendingStopedCQLeafList(acmastID, acHeadId, acSubID, paraDate);
        }
        /// <summary>
        /// validate uses this method for its duplicate-book and overlapping-leaf queries; the
        /// condition text is passed on unchanged.
        /// </summary>
        public DataSet getCQMastIdList(string condition)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCQMastIdList(condition);
        }
        public DataSet getByCQmastId(string cqMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getByCQmastId(cqMastID);
        }
        public string getCQMastIDByCQTrID(string cqTrID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCQMastIDByCQTrID(cqTrID);
        }
        public DataSet getSavedCqBookOutWardList(string cqTrID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getSavedCqBookOutWardList(cqTrID);
        }
        public DataSet getCqLeafTrackListByVoMastId(string voMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCqLeafTrackListByVoMastId(voMastID);
        }
        public DataSet getCqLeafTrackListByMTMastId(string mtMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCqLeafTrackListByMTMastId(mtMastID);
        }
        public DataSet getCCLCqLeafTrackListByVoMastId(string voMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCCLCqLeafTrackListByVoMastId(voMastID);
        }
        /// <summary>
        /// The loose-leaf and book-outward builders use this to fill CQBaseId from a cheque master
        /// ID.
        /// </summary>
        public string getCqBaseID(string cqMastID)
        {
            CQTranDB CQDB = new CQTranDB();
            return CQDB.getCqBaseID(cqMastID);
        }
        public DataSet getCQBookIssueList(string paraAcmastID)
        {
            CQTranDB cQTranDB = new CQTranDB();
            return cQTranDB.getCQBookIssueList(paraAcmastID);
        }
        public DataSet getCQBookStockList(string paraCondiString, string paraOrderString)
        {
            CQTranDB cQTranDB = new CQTranDB();
            return cQTranDB.getCQBookStockList(paraCondiString, paraOrderString);
        }
        public DataSet getCQBookAndLeafBalList(string paraCondiString, string paraOrderString)
        {
            CQTranDB cQTranDB = new CQTranDB();
            return cQTranDB.getCQBookAndLeafBalList(paraCondiString, paraOrderString);
        }
        public DataSet getDocCQItemList()
        {
            CQTranDB cQTranDB = new CQTranDB();
            return cQTranDB.getDocCQItemList();
        }
    }
}
