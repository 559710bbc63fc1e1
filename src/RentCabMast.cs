/*
 * Saves a cabinet record together with its button layout. Insert and update first rebuild the
 * RentItMast rows from the RentItExtra button rows, then validate, and post through RentCabMastDB
 * only when validation passes. Delete flags the rows through BusinessHelper.FillDeleteFlag and
 * posts them with EntryEnum.DELETE; any exception from flagging or posting becomes false.
 * postAnyWay skips preparation and validation and hands the dataset straight to
 * DataAccess.DataBase. The lookup and fill methods each create a new RentCabMastDB per call and
 * pass their arguments through, so the only state kept between calls is the isValidated flag.
 */
using System;
using System.Data;
using Deposit.DS;
using Deposit.DAL;
using Common;
using SmUtils;

using BusinessRules;

namespace Deposit
{
	/// <summary>
	/// Summary description for RentCabMast
	/// </summary>
	public class RentCabMast
	{
		#region CRUD Functions
		/// <summary>
		/// Holds the outcome of the most recent insert or update; each of those calls overwrites it
		/// before returning it.
		/// </summary>
		private bool isValidated;

		public bool insert(RentCabMastDS rentCabMastDS, ErrorData errorData)
		{
			// setData must run before validate so that validate counts the RentItExtra rows after
			// blank button rows have been handled.
			setData(rentCabMastDS, EntryEnum.NEW);
			isValidated = validate(rentCabMastDS, errorData, EntryEnum.NEW);
			if (isValidated)
			{
				RentCabMastDB rentCabMastDB = new RentCabMastDB();
				// A failed post is reported only as false; this path adds nothing to errorData.
				isValidated = rentCabMastDB.post(rentCabMastDS, EntryEnum.NEW);
			}
			return isValidated;
		}

		public bool update(RentCabMastDS rentCabMastDS, ErrorData errorData)
		{
			// In MODIFY mode setData keeps existing RentItMastId links and edits the matching
			// master rows, instead of regenerating every master row as insert does.
			setData(rentCabMastDS, EntryEnum.MODIFY);
			isValidated = validate(rentCabMastDS, errorData, EntryEnum.MODIFY);
			if (isValidated)
			{
				RentCabMastDB rentCabMastDB = new RentCabMastDB();
				isValidated = rentCabMastDB.post(rentCabMastDS, EntryEnum.MODIFY);
			}
			return isValidated;
		}

		public bool delete(RentCabMastDS rentCabMastDS, ErrorData errorData)
		{
			try
			{
				// Flags the rows of the RentcabMast table keyed by RentCabMastId for deletion; no
				// errorData is filled on failure.
				BusinessHelper.FillDeleteFlag(rentCabMastDS, "RentcabMast", "RentCabMastId");
				RentCabMastDB rentCabMastDB = new RentCabMastDB();
				return rentCabMastDB.post(rentCabMastDS, EntryEnum.DELETE);
			}
			catch
			{
				return false;
			}
 		}

		public bool postAnyWay(RentCabMastDS rentCabMastDS, EntryEnum entry)
		{
			try
			{
				// Posts with the caller's entry type and bypasses setData and validate, so master
				// rows are not rebuilt first.
				DataAccess.DataBase Db = new DataAccess.DataBase();
				Db.postanyway(rentCabMastDS, entry);
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region Private Function
		/// <summary>
		/// The only preparation step; all work is done by the button and master rebuild.
		/// </summary>
		private void setData(RentCabMastDS rentCabMastDS, EntryEnum entry)
		{            
			setDataToRentItmastAndExtra(rentCabMastDS, entry);
        }

        /// <summary>
        /// Keeps RentItMast in step with the RentItExtra buttons. Example: an insert with buttons
        /// A, blank and B loses the blank row, discards all existing master rows, and creates two
        /// master rows with codes CabName-A and CabName-B and orders 1 and 2. On modify, a master
        /// row survives only while some button still carries its RentItMastId.
        /// </summary>
        private void setDataToRentItmastAndExtra(RentCabMastDS rentCabMastDS, EntryEnum entry)
        {
            //when row is deleted during insert type
            //then that rows are persisting on the dataset so remove it
            DataRow[] rowsToDelete = rentCabMastDS.Tables["RentItExtra"].Select("BtnText IS NULL OR BtnText =''");
            if(rowsToDelete.Length>0)
            {
                TableHelper.deleteRows(rowsToDelete);
            }

            //now remove corresponding master items: all for new type, those of removed buttons for modify
            if (entry == EntryEnum.NEW)
            {
                // For a new cabinet every master row is discarded, because each button receives a
                // fresh id below.
                TableHelper.deleteRows(rentCabMastDS.Tables["RentItMast"]);
            }
            else
            {
                // Select() returns a snapshot array, so calling Delete inside the loop does not
                // disturb the enumeration.
                foreach (DataRow item in rentCabMastDS.Tables["RentItMast"].Select())
                    if (rentCabMastDS.Tables["RentItExtra"].Select("RentItMastId = '" + item["RentItMastId"] + "'").Length == 0) item.Delete();
            }

            //now create master rows for new buttons and update those of kept ones
            //-----------------------------------
            DataRow dr = null;
            // Counts only live button rows and gives each linked master row a 1-based position,
            // which is passed to FillLink.
            int rowOrder= 0;
            foreach (DataRow row in rentCabMastDS.Tables["RentItExtra"].Rows)
            {
                // A row already marked deleted throws if its fields are read, so it is skipped and
                // does not advance rowOrder.
                if (row.RowState == DataRowState.Deleted)
                    continue;

                rowOrder++;
                //new object is created so RentItMastId will be blank
                // in addition to that buttontag was already setted wrt previous rentitmastid
                //  so reset tag and rentitmastid
                if (entry == EntryEnum.NEW)
                {
                    // On insert every button is treated as new; clearing any id carried over
                    // forces the branch below to create a master row.
                    row["RentItMastId"] = System.DBNull.Value;
                }

                if (row["RentItMastId"] == null || row["RentItMastId"] == System.DBNull.Value)
                {
                    dr = rentCabMastDS.Tables["RentItMast"].NewRow();
                    // Mid, ParentId and AcActId are copied from the first RentCabMast row, which
                    // must exist, and Type is fixed at 2.
                    dr["RentItMastID"] = BusinessHelper.NewPrimaryID("RentItMast");
                    dr["Mid"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["Mid"];
                    dr["ParentId"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["ParentId"];
                    dr["Type"] = 2;
                    dr["AcActId"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["AcActId"];
                    dr["RentItName"] = row["BtnText"];
                    // Joins the trimmed cabinet name and button text. Example: CabName 'C1 ' and
                    // button 'A' give 'C1-A'.
                    dr["RentItCode"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["CabName"].ToString().Trim()+"-"+row["BtnText"].ToString().Trim();
                    //link the parent doc
                    BusinessHelper.FillLink(dr, rentCabMastDS.Tables["RentCabMast"].Rows[0], "RentCabMastId", rentCabMastDS.Tables["RentCabMast"].Rows[0]["RentCabMastId"].ToString(), rowOrder);

                    rentCabMastDS.Tables["RentItMast"].Rows.Add(dr);

                    // Writing the new id back to both RentItMastId and BtnTag ties the button to
                    // its master row, so a later modify locates that row through Rows.Find.
                    row["RentItMastId"] = dr["RentItMastId"];
                    row["BtnTag"] = dr["RentItMastId"];
                }
                else
                {
                    // modify

                    dr = rentCabMastDS.Tables["RentItMast"].Rows.Find(row["RentItmastId"]);
                    // Rows.Find depends on the RentItMast primary key. Mid and Type are left
                    // unchanged on modify; only names, code, parent and link are refreshed.
                    dr.BeginEdit();
                    
                    dr["ParentId"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["ParentId"];
                    dr["AcActId"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["AcActId"];
                    dr["RentItName"] = row["BtnText"];
                    dr["RentItCode"] = rentCabMastDS.Tables["RentCabMast"].Rows[0]["CabName"].ToString().Trim() + "-" + row["BtnText"].ToString().Trim();
                   
                    //link the parent doc
                    BusinessHelper.FillLink(dr, rentCabMastDS.Tables["RentCabMast"].Rows[0], "RentCabMastId", rentCabMastDS.Tables["RentCabMast"].Rows[0]["RentCabMastId"].ToString(), rowOrder);

                    dr.EndEdit();
                }
            }
        }
		
        private bool validate(RentCabMastDS rentCabMastDS, ErrorData errorData,  EntryEnum entry)
		{
			bool isValid = true;

            // The only rule checked: with no RentItExtra rows, a message asking to create the
            // layout is logged, and isValid is combined with logerror's return value.
            if (rentCabMastDS.Tables["RentItExtra"].Rows.Count == 0)
            {
                isValid &= BusinessHelper.logerror(string.Empty, "Layout is not generated,Create Layout", errorData);
            }
			
			return isValid;
		}
		#endregion

		#region Public Methods
		public void fillByID(RentCabMastDS rentCabMastDS, string rentCabMastId)
		{
			RentCabMastDB rentCabMastDB = new RentCabMastDB();
			rentCabMastDB.fillByID(rentCabMastDS, rentCabMastId);
		}

		public DataSet getentityproperty(string rentCabMastId)
		{
			RentCabMastDB rentCabMastDB = new RentCabMastDB();
			return rentCabMastDB.getentityproperty(rentCabMastId);
		}

		public DataSet rentCabMastList(string filterConditon)
		{
			RentCabMastDB rentCabMastDB = new RentCabMastDB();
			return rentCabMastDB.rentCabMastList(filterConditon);
		}
		#endregion

        #region LookUp

        /// <summary>
        /// for 'LOCKER' AcActId name is used to get by default 
        /// </summary>
        /// <returns></returns>
        public DataSet getLockerCabNames()
        {
            // The filter fixes AcActId to the locker account id, so only locker cabinets are
            // returned.
            RentCabMastDB rentCabMastDB = new RentCabMastDB();
            return rentCabMastDB.getRentCabNames("AcActId ='#ACTSLOCKER'");
        }

        public DataSet getLockerBoxesByCabMastID(string rentCabMastID)
        {
            RentCabMastDB rentCabMastDB = new RentCabMastDB();
            return rentCabMastDB.getRentItExtraByCabMastID(rentCabMastID);
        }


        /// <summary>
        /// The filter string is passed unchanged to getRentCabStatus, so the caller builds and
        /// escapes it.
        /// </summary>
        public DataSet getLockerCabStatus(string filterCondiString)
        {
            RentCabMastDB rentCabMastDB = new RentCabMastDB();
            return rentCabMastDB.getRentCabStatus(filterCondiString);
        }
        #endregion
    }
}
