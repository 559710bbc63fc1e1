/*
 * Records and checks account activity states (active, inactive, dormant, close) and loan recovery
 * codes, each as a row in an AcActiveStateDS that AcActiveDB posts. Single entries go through
 * insert or update, which run validate first; delete and postAnyWay post without validation.
 * validate compares the new row with the account's last recorded state, fetched from AcActiveDB or
 * SubAccount, and logs a message to ErrorData for each rejected transition. The bulk methods read
 * per-head day limits from user config, collect accounts whose last activity is older than that
 * limit, build one state row for each, and post them all in a single call.
 */
using System;
using System.Data;
using Deposit.DAL;
using Deposit.DS;
using Common;
using BusinessRules;

namespace Deposit
{
	public class AcActive
	{
		/// <summary>
		/// Holds the outcome of the latest insert or update validation; validate declares its own
		/// local of the same name and does not touch this field.
		/// </summary>
		private bool isValidated  = false; 

		public AcActive()
		{
		}
		public bool insert(AcActiveStateDS acActiveStateDS, ErrorData errorData)
		{
			// Only the first row of the state table is used, both here and in validate.
			setData(acActiveStateDS,EntryEnum.New);
			isValidated = validate(acActiveStateDS, errorData,EntryEnum.New);
			if(isValidated==true)
			{
				// ActiveType and LnRecoveryCode are read after validation passes and go to post
				// alongside the dataset; a non-numeric ActiveType throws here rather than
				// returning false.
				int activeType = int.Parse(acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["ActiveType"].ToString());
				
				string lnRecoveryCode = acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["LnRecoveryCode"].ToString();
				AcActiveDB acActiveDB = new AcActiveDB();
				return acActiveDB.post(acActiveStateDS, EntryEnum.New,activeType,lnRecoveryCode);
			}
			return isValidated;
		}
		public bool update(AcActiveStateDS acActiveStateDS, ErrorData errorData)
		{
			setData(acActiveStateDS,EntryEnum.New);
			// Validation runs in Modify mode, while posting below also uses Modify.
			isValidated = validate(acActiveStateDS, errorData, EntryEnum.Modify);

			if(isValidated==true)
			{

				int activeType =int.Parse( acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["ActiveType"].ToString());
				AcActiveDB acActiveDB = new AcActiveDB();
				return acActiveDB.post(acActiveStateDS, EntryEnum.Modify,activeType,acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["LnRecoveryCode"].ToString());
			}
			return isValidated;
		}
		public bool delete(AcActiveStateDS acActiveStateDS, ErrorData errorData)
		{
			try
			{
				// No validation runs on delete; the row is flagged for deletion and posted, and
				// any exception, including a failed ActiveType parse, is turned into false.
				BusinessHelper.FillDeleteFlag(acActiveStateDS,  AcActiveStateTable.TABLE,  AcActiveStateTable.ACACTIVESTATEID_FLD);
				int activeType =int.Parse( acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["ActiveType"].ToString());
				AcActiveDB acActiveDB = new AcActiveDB();
				return acActiveDB.post(acActiveStateDS, EntryEnum.Delete,activeType,acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0]["LnRecoveryCode"].ToString());
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the dataset through DataAccess.DataBase, bypassing validate and AcActiveDB; any
		/// exception yields false.
		/// </summary>
		public bool postAnyWay( AcActiveStateDS acActiveStateDS, EntryEnum entry)					
		{
			try
			{
				DataAccess.DataBase dataBase = new DataAccess.DataBase();
				dataBase.postanyway(acActiveStateDS, entry);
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
		private void setData(AcActiveStateDS acActiveStateDS, EntryEnum entry)
		{


		}
		/// <summary>
		///  This method is use for validating BusinessRule
		/// </summary>
		protected virtual bool validate(AcActiveStateDS acActiveStateDS, ErrorData errorData, EntryEnum entry)
		{
			// Each rejected check ANDs the logerror result into isValidated, so the method goes on
			// and can log more than one message instead of stopping at the first.
			bool isValidated = true;
			int lastActiveType = 0;
			DAL.AcActiveDB acactivedb= new Deposit.DAL.AcActiveDB();

			DataRow activeRow = acActiveStateDS.Tables[AcActiveStateTable.TABLE].Rows[0];
			// This branch requires the account's last state among entries whose entity is in the
			// given filter to be Close; any other last state is rejected.
			if(!activeRow.IsNull("EntityId") && activeRow["EntityId"].ToString() == "#ACTRNWSTOP") // If Revoking Auto renew stop 
			{
				lastActiveType = acactivedb.getLastActiveType(activeRow["AcSubId"].ToString(),null,"EntityID IN('#RNWSTOP','#ACTRNWSTOP')");
				if(lastActiveType != (int)ActiveType.Close) // Checking the account is Auto Renew Stopped or not 
				{
					isValidated &= BusinessHelper.logerror(string.Empty, "This is not Auto renew stopped Account,So Revoke Auto renew stop is not required," + 
						"Verify Account Number", errorData);
				}
			}
			else
			{
				string strLnRecoveryCode = activeRow["LnRecoveryCode"].ToString();
				// An empty recovery code means the row changes the activity type; a non-empty one
				// means it changes the loan recovery code, checked in the else branch.
				if(strLnRecoveryCode == null || strLnRecoveryCode == String.Empty)
				{
					int activeType =int.Parse( activeRow["ActiveType"].ToString());

					// Close is compared only with entries in the auto-renew entity filter, while
					// every other type is compared with the sub-account's current active type.
					if(activeType == (int)ActiveType.Close)
					{
						// For AutoRenewalStopped and UnStopped 
						lastActiveType = acactivedb.getLastActiveType(activeRow["AcSubId"].ToString(),null,"EntityID IN('#RNWSTOP','#ACTRNWSTOP')");
					}
					else
					{
						// For InActve,Dormant and Active 
						BusinessRules.SubAccount subAccount = new BusinessRules.SubAccount();
						lastActiveType = subAccount.getActiveType(activeRow["AcSubId"].ToString());
					}
					// Active is rejected when already Active, InActive when already InActive or
					// Dormant, and Close when already Close; any type without its own case passes
					// unchecked.
					switch(activeType)
					{
						case (int)ActiveType.Active: if(lastActiveType == (int)ActiveType.Active)
								{
									isValidated &= BusinessHelper.logerror(string.Empty, "This is Active Account,DeActivation is not required,"+
										"Verify Account Number", errorData);
								}
							break;
						case (int)ActiveType.InActive: if(lastActiveType == (int)ActiveType.InActive)
								{
									isValidated &= BusinessHelper.logerror(string.Empty, "This is already InActive Account,Re InActivation is not required,"+
										"Verify Account Number", errorData);
								}
								else if(lastActiveType == (int)ActiveType.Dormant)
								{
									isValidated &= BusinessHelper.logerror(string.Empty, "This is already Dormant Account,InActivation is restricted,"+
										"Verify Account Number", errorData);
								}
							break;
						case (int)ActiveType.Close: if(lastActiveType == (int)ActiveType.Close)
								{
									isValidated &= BusinessHelper.logerror(string.Empty, "This Account auto renewal feature already stopped, Verify account number",errorData);
								}
							break;
						default:
							break;
					}
				}
				else
				{
					// The last recovery code is looked up as of the row's Dt value, so it is
					// compared with the code in force on the entry date.
					string lastLnRecoveryCode = getLastLnRecoveryCode(activeRow["AcSubId"].ToString(),activeRow["Dt"].ToString());

					switch(strLnRecoveryCode)
					{
						case "U":
							if(lastLnRecoveryCode == "U")
							{
								isValidated &= BusinessHelper.logerror(string.Empty, "This is already UnSecured Account,Re Converting to UnSecured is not required,"+
									"Verify Account Number", errorData);
							}
							break;
						case "L":
							if(lastLnRecoveryCode == "L")
							{
								isValidated &= BusinessHelper.logerror(string.Empty, "This is already Loss Account,Re Converting to Loss is not required,"+
									"Verify Account Number", errorData);
							}
							break;
						case "N":
							// An empty last code counts as Normal, so converting an account that
							// never had a recovery code to N is rejected; codes other than U, L
							// and N pass unchecked.
							if(lastLnRecoveryCode == "N" || lastLnRecoveryCode == String.Empty)
							{
								isValidated &= BusinessHelper.logerror(string.Empty, "This is already Normal Account,Re Converting to Normal is not required,"+
									"Verify Account Number", errorData);
							}
							break;
						default:
							break;
					}
				}
			} 
			return isValidated;
		}

		public void fillByID(AcActiveStateDS acActiveStateDS,string acActiveStateId )
		{
			DAL.AcActiveDB ac = new DAL.AcActiveDB();
			ac.fillByID(acActiveStateDS,acActiveStateId);
		}

		public DataSet getentityproperty(string acActiveStateId)
		{
			DAL.AcActiveDB ac = new DAL.AcActiveDB();
			return ac.getentityproperty(acActiveStateId);
		}

		public DataSet getAcActiveStateMastList(string filterCondi)
		{
			DAL.AcActiveDB ac = new DAL.AcActiveDB();
			return ac.getAcActiveStateMastList(filterCondi);
		}
		/// <summary>
		/// This method inserts inactive state entries for accounts whose
		/// last transaction is older than the days set in User config 
		/// </summary>
		/// <param name="statusDt">Date to which account status to be checked</param>
		/// <param name="strActivePhid">Purpose head for insert this to database</param>
		public bool insertInactivingAcList( DateTime statusDt,string strActivePhid,string strUserID,string strUserName)
		{
			// All generated rows gather in this one dataset and are posted in a single call at the
			// end.
			AcActiveStateDS dsAc=new AcActiveStateDS();
			DAL.AcActiveDB ac = new DAL.AcActiveDB();
			BusinessRules.UserConfig us = new BusinessRules.UserConfig();
			// Each config row pairs a head (AcmastId) with a day count (NumValue); a null result
			// or an empty first table skips generation, and the method returns true.
			DataSet dsUserConfig = us.getUserConfigByConfigMastID("#CM397");
			DataSet dsDetails;
			DataRow drActiveMast;
			string todt;
			DateTime dtPreDays;
			int days;
			if (dsUserConfig !=null && dsUserConfig.Tables[0].Rows.Count!=0)
			{
				todt=Common.Utility.CleanDate(statusDt.ToString());
				dsAc.Clear();
				foreach (DataRow dr in dsUserConfig.Tables[0].Rows)
				{
					// NumValue is parsed as a decimal and truncated, so 90.0 gives 90; a value of
					// 0 turns the rule off for that head.
					days=(int)decimal.Parse(dr["NumValue"].ToString());
					if(days == 0)
						continue;
					// The cutoff is statusDt minus the days, so a limit of 90 selects accounts
					// whose last activity is older than 90 days before statusDt.
					dtPreDays=statusDt.AddDays(-1*days);
					dsDetails = ac.getInactivingAcList(dr["AcmastId"].ToString(),strActivePhid,Common.Utility.CleanDate(dtPreDays.ToString()));
					foreach (DataRow drInAc in dsDetails.Tables[0].Rows)
					{
						//add data to data set 
						drActiveMast=dsAc.Tables[AcActiveStateTable.TABLE].NewRow();
						// Every row gets a new primary id; the fields after setBlankRow are
						// assigned once it has run, so their values are the ones that stay.
						drActiveMast[AcActiveStateTable.ACACTIVESTATEID_FLD] = BusinessHelper.NewPrimaryID(AcActiveStateTable.TABLE);
						Utility.setBlankRow(drActiveMast,BusinessHelper.getTranNumber());
						drActiveMast[AcActiveStateTable.ACHEADID_FLD] = drInAc[AcMastTable.ACPARENTID_FLD];
						drActiveMast[AcActiveStateTable.ACSUBID_FLD] =  drInAc[AcMastTable.ACMASTID_FLD];
						drActiveMast[AcActiveStateTable.DT_FLD] = todt;
						// The date recorded is statusDt for every row, not the computed cutoff.
						drActiveMast[AcActiveStateTable.ACTIVETYPE_FLD] = (int)ActiveType.InActive;
						drActiveMast[AcActiveStateTable.MID_FLD] = "#BINACTIVE";
						drActiveMast[AcActiveStateTable.OID_FLD] = strUserID;
						drActiveMast[AcActiveStateTable.UN_FLD] = strUserName;

						dsAc.Tables[AcActiveStateTable.TABLE].Rows.Add(drActiveMast);
					}
				}
			}
			bool result = true;
			// With no qualifying accounts, nothing is posted and the result is true.
			if(dsAc.Tables[AcActiveStateTable.TABLE].Rows.Count==0)
			{
				result=true;
			}
			else
				result=ac.post(dsAc,EntryEnum.New,(int)ActiveType.InActive);
			return result;
		}
		/// <summary>
		/// gets list of accounts that are to be inactived by certain date
		/// </summary>
		/// <param name="filtercondistring">filter condition</param>
		/// <param name="balCondiString">balance conditions</param>
		/// <param name="acparentid">parentid</param>
		/// <param name="statusDt">status date</param>
		/// <param name="orderString">order by string</param>
		public DataSet getInactivingAcListByCondi(string filtercondistring,string balCondiString,string acparentid,string statusDt,string orderString,string yrStartDt)
		{
			BusinessRules.UserConfig us = new BusinessRules.UserConfig();
			DataSet dsUserConfig = us.getUserConfigByConfigMastID("#CM397");
			// Only the first config row matching acparentid is used; if none matches or its day
			// count is not positive, an empty DataSet with no tables is returned.
			DataRow[] drPurposeHead = dsUserConfig.Tables[0].Select("AcmastId ='"+acparentid+"'");
			DataSet dsList=new DataSet();
			if(drPurposeHead.Length>0)
			{
				int days=(int)decimal.Parse(drPurposeHead[0]["NumValue"].ToString());
				if(days>0)
				{
					// statusDt arrives as a string and is parsed with DateTime.Parse before the
					// day limit is subtracted.
					DateTime dtPreDays=DateTime.Parse(statusDt).AddDays(-1*days);
					DAL.AcActiveDB acDB=new DAL.AcActiveDB();
					dsList= acDB.getInactivingAcListByCondi(filtercondistring,balCondiString,acparentid,Common.Utility.CleanDate(dtPreDays.ToString()),orderString,yrStartDt);
				}
			}
			return dsList;
		}
		/// <summary>
		/// This method inserts dormant state entries for accounts whose
		/// last transaction is older than the days set in User config 
		/// </summary>
		/// <param name="statusDt">Date to which account status to be checked</param>
		/// <param name="strActivePhid">Purpose head for insert this to database</param>
		public bool insertDormatingAcList( DateTime statusDt,string strActivePhid,string strUserId,string strUserName)
		{
			// Mirrors insertInactivingAcList, but it reads a different config entry, asks
			// AcActiveDB for the dormant list, and writes Dormant rows under its own menu id.
			AcActiveStateDS dsAc=new AcActiveStateDS();
			DAL.AcActiveDB ac = new DAL.AcActiveDB();
			BusinessRules.UserConfig us = new BusinessRules.UserConfig();
			DataSet dsUserConfig = us.getUserConfigByConfigMastID("#CM398");
			DataSet dsDetails;
			DataRow drActiveMast;
			string todt;
			DateTime dtPreDays;
			int days;
			if (dsUserConfig !=null && dsUserConfig.Tables[0].Rows.Count!=0)
			{
				todt=Common.Utility.CleanDate(statusDt.ToString());
				dsAc.Clear();
				foreach (DataRow dr in dsUserConfig.Tables[0].Rows)
				{
					// Same rule as the inactive run: truncated whole days, with 0 skipping the
					// head.
					days=(int)decimal.Parse(dr["NumValue"].ToString());
					if(days == 0)
						continue;
					dtPreDays=statusDt.AddDays(-1*days);
					dsDetails = ac.getDormatingAcList(dr["AcmastId"].ToString(),strActivePhid,Common.Utility.CleanDate(dtPreDays.ToString()));
					foreach (DataRow drInAc in dsDetails.Tables[0].Rows)
					{
						//add data to data set 
						drActiveMast=dsAc.Tables[AcActiveStateTable.TABLE].NewRow();
						drActiveMast[AcActiveStateTable.ACACTIVESTATEID_FLD] = BusinessHelper.NewPrimaryID(AcActiveStateTable.TABLE);
						Utility.setBlankRow(drActiveMast,BusinessHelper.getTranNumber());
						drActiveMast[AcActiveStateTable.ACHEADID_FLD] = drInAc[AcMastTable.ACPARENTID_FLD];
						drActiveMast[AcActiveStateTable.ACSUBID_FLD] =  drInAc[AcMastTable.ACMASTID_FLD];
						drActiveMast[AcActiveStateTable.DT_FLD] = todt;
						drActiveMast[AcActiveStateTable.ACTIVETYPE_FLD] = (int)ActiveType.Dormant;
						drActiveMast[AcActiveStateTable.MID_FLD] = "#BDORMANT";
						drActiveMast[AcActiveStateTable.OID_FLD] = strUserId;
						drActiveMast[AcActiveStateTable.UN_FLD] = strUserName;
						dsAc.Tables[AcActiveStateTable.TABLE].Rows.Add(drActiveMast);
					}
				}
			}
			// Posting happens only when at least one row was built; otherwise true is returned
			// without reaching the database.
			bool result = true;
			if(dsAc.Tables[AcActiveStateTable.TABLE].Rows.Count==0)
			{
				result=true;
			}
			else
				result=ac.post(dsAc,EntryEnum.New,(int)ActiveType.Dormant);
			return result;
		}
		/// <summary>
		/// validate uses this to compare a new recovery code with the one recorded as of the entry
		/// date.
		/// </summary>
		public string getLastLnRecoveryCode(string acsubId, string wefdt )
		{
			DAL.AcActiveDB acActive = new DAL.AcActiveDB();
			return acActive.getLastLnRecoveryCode(acsubId,wefdt);

		}

		public int getLastActiveType(string acsubid,string wefdt,string strEntityIDFilterString)
		{
			DAL.AcActiveDB acactivedb = new DAL.AcActiveDB();
			return acactivedb.getLastActiveType(acsubid,wefdt,strEntityIDFilterString);
		}



	}
}
