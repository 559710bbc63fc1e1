/*
 * Records account freeze and defreeze entries in an AcFreezeDS and posts them through AcFreezeDB.
 * insert and update run validate, which compares the entry's FreezeType with the account's last
 * freeze status, treats 1 as freezing and anything else as defreezing, and logs a message to
 * ErrorData for each rejected case. insertFromBulkList builds and posts a separate freeze entry
 * for each account row of a list, with no validation, and marks that row's STATUS with the result.
 * The remaining methods pass queries through to AcFreezeDB, with optional connection or
 * transaction variants.
 */
using System;
using System.Data;
using Deposit.DAL;
using Deposit.DS;
using Common;
using BusinessRules;

namespace Deposit
{
	public class AcFreeze
	{
		/// <summary>
		/// Holds the result of the latest insert or update validation; validate uses its own local
		/// and leaves this field unchanged.
		/// </summary>
		private bool isValidated  = false; 
		public AcFreeze()
		{
		}
		
		public bool insert(AcFreezeDS acFreezeDS, ErrorData errorData)
		{
			setData(acFreezeDS,EntryEnum.New);
			isValidated = validate(acFreezeDS, errorData,EntryEnum.New);
			if(isValidated==true)
			{
				DAL.AcFreezeDB acFreezeDB = new  DAL.AcFreezeDB();
				return acFreezeDB.post(acFreezeDS,EntryEnum.New);
			}
			return isValidated;
		}

		public void insertFromBulkList(DataSet bulkacfreezlistDS,string effect,string instrfrm,
			bool isminbal, decimal minbalamt, bool isFreezeAll)
		{
			// The effect date is cleaned once and shared by every row; the entry date comes from
			// BusinessHelper.getEntryDt, not from the caller.
			effect = Common.Utility.CleanDate(effect);
			string pdt = Common.Utility.CleanDate(BusinessHelper.getEntryDt().ToString());
		
			MenuMast mast = new MenuMast();
			// The menu item id is looked up once, outside the loop, and stamped on every generated
			// entry.
			string mid = mast.getMenuItemIdByFormIDEntityID("DepositUI.AcFreezeDetail","#ACFREEZE");

			// Each account is posted in its own dataset, so one failed post marks only that row
			// FAILED and the rest still go ahead; the input table must have a STATUS column.
			foreach(DataRow bulkacfreezRow in bulkacfreezlistDS.Tables[0].Rows)
			{
			   
				if(setAndInsertData(bulkacfreezRow,pdt,effect,instrfrm,isminbal,
							minbalamt,isFreezeAll,mid)==true)
				   {   
					   bulkacfreezRow["STATUS"] = "UPDATED";
				   }
					else
				    {    
						bulkacfreezRow["STATUS"] = "FAILED";
				    }	
			}
			
		}
		
		private bool setAndInsertData(DataRow bulkacfreezRow,string dt,string effect	,string instrfrm,
									 bool isminbal, decimal minbalamt, 
									  bool isFreezeAll, string mid)
				{
					AcFreezeDS tmpacfreezDS = new AcFreezeDS( );
					tmpacfreezDS.Clear();
					BusinessHelper.SetPrimaryId(tmpacfreezDS);
					// CreateBlank is expected to add exactly one row, which is then filled from
					// the bulk row; FreezeType is fixed at 1, so bulk entries always freeze.
					BusinessHelper.CreateBlank(tmpacfreezDS, AcFreezeMastTable.TABLE,BusinessHelper.getTranNumber());
					DataRow acfreezeRow = tmpacfreezDS.Tables[AcFreezeMastTable.TABLE].Rows[0];
					acfreezeRow["Dt"] = dt;
					acfreezeRow["AcHeadId"] = bulkacfreezRow["AcParentId"];
					acfreezeRow["AcSubId"] = bulkacfreezRow["AcmastId"];
					acfreezeRow[AcFreezeMastTable.NAME_FLD] = instrfrm;
					acfreezeRow[AcFreezeMastTable.EFFECTDT_FLD] = effect;
					// Boolean options are stored as 1 or 0.
					acfreezeRow[AcFreezeMastTable.ISMINBAL_FLD] = isminbal?1:0;
					acfreezeRow[AcFreezeMastTable.MINBALAMT_FLD] = minbalamt;
					acfreezeRow[AcFreezeMastTable.FREEZETYPE_FLD] = 1;
					acfreezeRow[AcFreezeMastTable.ISFREEZEALL_FLD] = isFreezeAll?1:0;
					acfreezeRow[AcFreezeMastTable.MID_FLD] = mid;
			
					BusinessHelper.FillLink(tmpacfreezDS, AcFreezeMastTable.TABLE, AcFreezeMastTable.ACFREEZEMASTID_FLD);
					AcFreezeDB acFreezeDB = new  DAL.AcFreezeDB();	
					// This post overload also receives the effect date; no validate call happens
					// on the bulk path.
					return acFreezeDB.post(tmpacfreezDS,EntryEnum.New,effect);
				}
		
		public bool update(AcFreezeDS acFreezeDS, ErrorData errorData)
		{
			setData(acFreezeDS,EntryEnum.New);
			isValidated = validate(acFreezeDS, errorData, EntryEnum.Modify);

			if(isValidated==true)
			{
				DAL.AcFreezeDB acFreezeDB = new  DAL.AcFreezeDB();
				return acFreezeDB.post(acFreezeDS,EntryEnum.Modify);
			}
			return isValidated;
		}
		public bool delete(AcFreezeDS acFreezeDS, ErrorData errorData)
		{
			try
			{
				// Deletion skips validation; any exception, including from the flag fill, yields
				// false.
				BusinessHelper.FillDeleteFlag(acFreezeDS,  AcFreezeMastTable.TABLE,  AcFreezeMastTable.ACFREEZEMASTID_FLD);
				DAL.AcFreezeDB acFreezeDB = new  DAL.AcFreezeDB();
				return acFreezeDB.post(acFreezeDS,EntryEnum.Delete);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Writes through DataAccess.DataBase, bypassing validation and AcFreezeDB; exceptions
		/// become false.
		/// </summary>
		public bool postAnyWay( AcFreezeDS acFreezeDS, EntryEnum entry)					
		{
			try
			{
				DataAccess.DataBase dataBase = new DataAccess.DataBase();
				dataBase.postanyway(acFreezeDS, entry);
				return true;
			}
			catch
			{
				return false;
			}
		}
	

		/// <summary>
		///  This method is use for set DataRow fields
		/// </summary>
		private void setData(AcFreezeDS acFreezeDS, EntryEnum entry)
		{


		}
		/// <summary>
		///  This method is use for validating BusinessRule
		/// </summary>
		protected virtual bool validate(AcFreezeDS acFreezeDS, ErrorData errorData, EntryEnum entry)
		{
			bool isValidated = true;
			DataRow freezeRow = acFreezeDS.Tables[AcFreezeMastTable.TABLE].Rows[0];
			// The last freeze status of the sub-account decides what is allowed; only the first
			// returned row is consulted.
			DataSet ds = getAcFreezeLastStatus(freezeRow["AcSubId"].ToString());
			
			if(ds != null && ds.Tables[0].Rows.Count != 0)
			{
				string freezeMastId = ds.Tables[0].Rows[0]["AcFreezeMastId"].ToString();
				// If the latest recorded entry is this same entry, all checks are skipped, so
				// re-saving the most recent entry is not rejected against itself.
				if(!freezeRow["AcfreezemastId"].ToString().Equals(freezeMastId))
				{
					int lastfreezeType = int.Parse(ds.Tables[0].Rows[0]["FreezeType"].ToString());
					int freezeType = int.Parse(freezeRow["FreezeType"].ToString());

					if(freezeType == 1)
					{
						// Case1-->Freezing 
						if(lastfreezeType == 1)
						{
							// Checking Freezing is done earlier or not 
							isValidated &= BusinessHelper.logerror(string.Empty, "This account is already Freezed,Verify Old Entry", errorData);}
						// In Modify mode, turning an entry into a freeze while the last status is
						// 0 also logs an error.
						if((entry == EntryEnum.Modify)&& (lastfreezeType  == 0))
						{
							isValidated &= BusinessHelper.logerror(string.Empty, "This is not a freezed account, So DeFreezing is not allowed ,Verify Old Entry", errorData);}
					}
					else
					{
						// Case 2--DeFreezing 
						if(lastfreezeType == 0)
						{
							// Case 2-->Checking DeFreezing is done earlier or not 
							isValidated &= BusinessHelper.logerror(string.Empty, "This is not a freezed account , So Defreezing is not allowed,Veriy old entry", errorData);
						}
					}
				}
			}
			else
			{
				// No records are available
				if(int.Parse(freezeRow["FreezeType"].ToString()) == 0)
				{
					// DeFreezing is Not Allowed
					isValidated &= BusinessHelper.logerror(string.Empty, "This is not a freezed account , So Defreezing is not allowed..", errorData);
				}

			} 
			return isValidated;
		}



		public void fillByID(AcFreezeDS acFreezeDS,string acFreezeMastId )
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			acFreeze.fillByID(acFreezeDS,acFreezeMastId);
		}

		public DataSet getentityproperty(string acFreezeMastId)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getentityproperty(acFreezeMastId);
		}
		public DataSet getAcFreezeMastList(string filterCondi)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getAcFreezeMastListByCondi(filterCondi);
		}
		public DataSet getAcFreezeLastStatus(string acsubId)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			// The filter 1=1 matches every row, so the last status is taken over all of the
			// sub-account's entries.
			return acFreeze.getAcFreezeLastStatus (acsubId, "1=1",null,null);
		}
		public DataSet getAcFreezeLastStatus(string acsubId,string filterConditions)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getAcFreezeLastStatus (acsubId, filterConditions,null,null);
		}
		public DataSet getAcFreezeLastStatus(string acsubId, string filterConditions, System.Data.IDbConnection connection)

		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getAcFreezeLastStatus (acsubId, filterConditions,connection,null);
		}
		public DataSet getAcFreezeLastStatus(string acsubId, string filterConditions, System.Data.IDbTransaction tran)

		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getAcFreezeLastStatus (acsubId, filterConditions,null,tran);
		}
		public string getLastAcFreezeMastId(string acsubID)
		{
			// A null connection is passed, leaving the connection choice to AcFreezeDB.
			return this.getLastAcFreezeMastId(acsubID, null);
		}

		public string getLastAcFreezeMastId(string acsubID, System.Data.IDbConnection connection)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getLastAcFreezeMastId(acsubID, connection);
		}
		public DataSet getAcFreezeDetByAcFreezeMastId(string acFreezemastId)
		{
			return this.getAcFreezeDetByAcFreezeMastId(acFreezemastId,null);
		}

		public DataSet getAcFreezeDetByAcFreezeMastId(string acFreezemastId,System.Data.IDbConnection connection)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getAcFreezeDetByAcFreezeMastId(acFreezemastId,connection);
		}
		public DataSet getRisCodeWisekAcfreezableList(string filterstring ,string tdt,string riskcode,string yrStartDt)
		{
			DAL.AcFreezeDB acFreeze = new DAL.AcFreezeDB();
			return acFreeze.getRisCodeWisekAcfreezableList(filterstring,tdt,riskcode,yrStartDt);
		}
	}
}
