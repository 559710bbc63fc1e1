/*
 * Gives item master records the same insert, update, delete and postAnyWay flow as the cabinet
 * class. Here setData does nothing and validate always returns true, so insert and update post
 * whenever they are called. Each remaining public method creates a new RentItMastDB and passes its
 * argument through; the locker lookups fix the AcActId filter themselves.
 */
using System;
using System.Data;
using Deposit.DS;
using Deposit.DAL;
using Common;

using BusinessRules;

namespace Deposit
{
	/// <summary>
	/// Summary description for RentItMast
	/// </summary>
	public class RentItMast
	{
		#region CRUD Functions
		/// <summary>
		/// Holds the result of the last insert or update; each of those calls overwrites it.
		/// </summary>
		private bool isValidated;

		public bool insert(RentItMastDS rentItMastDS, ErrorData errorData)
		{
			setData(rentItMastDS, EntryEnum.NEW);
			isValidated = validate(rentItMastDS, errorData, EntryEnum.NEW);
			if (isValidated)
			{
				RentItMastDB rentItMastDB = new RentItMastDB();
				isValidated = rentItMastDB.post(rentItMastDS, EntryEnum.NEW);
			}
			return isValidated;
		}

		public bool update(RentItMastDS rentItMastDS, ErrorData errorData)
		{
			setData(rentItMastDS, EntryEnum.NEW);
			isValidated = validate(rentItMastDS, errorData, EntryEnum.MODIFY);
			if (isValidated)
			{
				RentItMastDB rentItMastDB = new RentItMastDB();
				isValidated = rentItMastDB.post(rentItMastDS, EntryEnum.MODIFY);
			}
			return isValidated;
		}

		public bool delete(RentItMastDS rentItMastDS, ErrorData errorData)
		{
			try
			{
				// Flags RentItMast rows keyed by RentItMastId, then posts them as DELETE; any
				// exception becomes false.
				BusinessHelper.FillDeleteFlag(rentItMastDS, "RentItMast", "RentItMastId");
				RentItMastDB rentItMastDB = new RentItMastDB();
				return rentItMastDB.post(rentItMastDS, EntryEnum.DELETE);
			}
			catch
			{
				return false;
			}
		}

		public bool postAnyWay(RentItMastDS rentItMastDS, EntryEnum entry)
		{
			try
			{
				DataAccess.DataBase Db = new DataAccess.DataBase();
				// Posts with the caller's entry type directly through DataAccess.DataBase,
				// skipping setData and validate.
				Db.postanyway(rentItMastDS, entry);
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region Private Function
		private void setData(RentItMastDS rentItMastDS, EntryEnum entry)
		{

		}

		/// <summary>
		/// Accepts every dataset, so insert and update never add to errorData.
		/// </summary>
		private bool validate(RentItMastDS rentItMastDS, ErrorData errorData, EntryEnum entry)
		{
			return true;
		}
		#endregion

		#region Public Methods
		public void fillByID(RentItMastDS rentItMastDS, string rentItMastId)
		{
			RentItMastDB rentItMastDB = new RentItMastDB();
			rentItMastDB.fillByID(rentItMastDS, rentItMastId);
		}

		public DataSet getentityproperty(string rentItMastId)
		{
			RentItMastDB rentItMastDB = new RentItMastDB();
			return rentItMastDB.getentityproperty(rentItMastId);
		}

        public DataSet getRentItMastGroupList(string paraCondiString)
        {
            RentItMastDB rentItMastDB = new RentItMastDB();
            return rentItMastDB.getRentItMastGroupList(paraCondiString);
        }

        #endregion

        #region LookUp


        public DataSet getLockerRentItMastGroups()
        {
            // Uses the same fixed AcActId locker filter as getLockerRentItMastNames.
            return getRentItMastGroups("AcActId ='#ACTSLOCKER'");
        }


        private DataSet getRentItMastGroups(string filterCondition)
        {
            RentItMastDB rentItMastDB = new RentItMastDB();
            return rentItMastDB.getRentItMastGroups(filterCondition);
        }

        public DataSet getLockerRentItMastNames()
        {
            RentItMastDB rentItMastDB = new RentItMastDB();
            return rentItMastDB.getRentItMastNames("AcActId ='#ACTSLOCKER'");
        }

        public DataSet getLockerRentItMastNames(string rentCabMastId)
        {
            RentItMastDB rentItMastDB = new RentItMastDB();
            // Quotes are doubled before the id goes into the filter, so an id such as O'K stays
            // inside the literal as O''K. A null id becomes an empty literal.
            return rentItMastDB.getRentItMastNames("AcActId ='#ACTSLOCKER' AND RentCabMastId ='" + (rentCabMastId ?? string.Empty).Replace("'", "''") + "'");
        }
        #endregion

        #region RenItems Details
        /// <summary>
        /// The condition string is passed on unchanged, so the caller must build and escape it.
        /// </summary>
        public DataSet getRentItemsByCondi(string paraCondiString)
        {
            RentItMastDB rentItMastDB = new RentItMastDB();
            return rentItMastDB.getRentItemsByCondi(paraCondiString);
        }

        #endregion

	}
}
