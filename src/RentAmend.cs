/*
 * Saves, deletes and loads rent amendment records held in a RentAmendDS with a RentAmend master
 * table and a RentAmendDet detail table, passing storage to RentAmendDB; it also looks up a rent
 * figure by item, date and interval. Insert and update first copy the master date onto the detail
 * rows, then validate, and post only when validation passes. Delete marks rows for deletion before
 * posting. Exceptions in delete and postAnyWay are caught and reported as false.
 */
namespace Deposit
{
	/// <summary>
	/// Summary description for RentAmend.
	/// </summary>
	public class RentAmend
	{
		/// <summary>
		/// Holds the outcome of the last insert or update on this instance.
		/// </summary>
		bool isValidated;

		// insert
		public bool insert(Deposit.DS.RentAmendDS rentAmendDS, Common.ErrorData errorData)
		{
			// Set Data
			this.setData(rentAmendDS,Common.EntryEnum.NEW);	
				
			// Validate
			isValidated = this.validate(rentAmendDS,errorData,Common.EntryEnum.NEW);

			// validate returns true, so the result is whatever RentAmendDB.post returns.
			if (isValidated)
			{
				Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
				isValidated = rentAmendDB.post(rentAmendDS,Common.EntryEnum.NEW);
			}
			return isValidated;
		}

		// update
		public bool update(Deposit.DS.RentAmendDS rentAmendDS, Common.ErrorData errorData)
		{
			//Set Data
			this.setData(rentAmendDS,Common.EntryEnum.NEW);

			// Validate
			isValidated = this.validate(rentAmendDS,errorData,Common.EntryEnum.MODIFY);
			
			//Post Row
			if (isValidated)
			{
				Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
				isValidated = rentAmendDB.post(rentAmendDS,Common.EntryEnum.MODIFY);
			}
			return isValidated;
		}
		
		// delete
		public bool delete(Deposit.DS.RentAmendDS rentAmendDS, Common.ErrorData errorData)
		{
			try
			{
				// fillDeleteFlag
				BusinessRules.BusinessHelper.FillDeleteFlag(rentAmendDS,"RentAmend","RentAmendId");
				// Delete
				Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
				// FillDeleteFlag runs first on "RentAmend" keyed by RentAmendId. Any exception
				// from either call returns false instead of propagating.
				return rentAmendDB.post(rentAmendDS,Common.EntryEnum.DELETE);
			}
			catch 
			{
				return false;
			}
		}

		// post Anyway
		public bool postAnyWay (Deposit.DS.RentAmendDS rentAmendDS, Common.EntryEnum entry)
		{
			try
			{
				// Posts with no setData or validation step; any exception returns false.
				DataAccess.DataBase dataAccess = new DataAccess.DataBase();
				dataAccess.postanyway(rentAmendDS,entry);
				return true;
			}
			catch
			{
				return false;
			}
					
		}

		// setData 
		private void setData(Deposit.DS.RentAmendDS rentAmendDS, Common.EntryEnum entry)
		{
		  // Reads the first master row, so an empty RentAmend table throws. Each detail row takes
		  // the master date; deleted rows are skipped because reading or writing their fields
		  // throws DeletedRowInaccessibleException. The entry argument is not used.
		  System.Data.DataRow drMastRow = rentAmendDS.Tables["RentAmend"].Rows[0];
              foreach(System.Data.DataRow detRow in rentAmendDS.Tables["RentAmendDet"].Rows)
		  {
              if (detRow.RowState == System.Data.DataRowState.Deleted)
		    {
		    }
              else
		    {
					detRow["Dt"]=drMastRow["Dt"];
		    }
		  }	
		}

		// validate
		private  bool validate(Deposit.DS.RentAmendDS rentAmendDS, Common.ErrorData errorData, Common.EntryEnum entry)
		{
			return true;

		}
		

		// fill By ID
		public void fillByID(Deposit.DS.RentAmendDS rentAmendDS, string rentAmendId)
		{
			Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
			rentAmendDB.fillByID(rentAmendDS,rentAmendId);
		}

		// Ano
		public System.Data.DataSet getentityproperty(string rentAmendId)
		{
			Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
			return rentAmendDB.getentityproperty(rentAmendId);
		}

		public System.Data.DataSet getRentAmendList(string paraCondiString)
		{
			Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
			return rentAmendDB.getRentAmendList(paraCondiString);
		}

		public decimal getRent(string paraRentItMastID, string paraDate, int paraInterwal, int paraInterwalPeriod)
		{
			// Matches rows for the item dated on or before the cleaned date. A zero interval or
			// interval type adds no condition, so it matches any value.
			string condiString = "RentAmendDet.RentItMastId ='" + paraRentItMastID + "'";

			condiString = condiString + " AND RentAmendDet.Dt <='" + Common.Utility.CleanDate(paraDate) + "'";

			if (paraInterwal !=0)
			{
				condiString = condiString + " AND RentAmend.IntwlPrd =" + paraInterwal;
			}

			if (paraInterwalPeriod !=0)
			{
				condiString = condiString + " AND RentAmend.IntwlPrdtype =" + paraInterwalPeriod;
			}

			return getRent(condiString);
		}

		private decimal getRent(string paraCondiString)
		{
			Deposit.DAL.RentAmendDB rentAmendDB = new Deposit.DAL.RentAmendDB();
			return rentAmendDB.getRent(paraCondiString);
		}



	}
}
