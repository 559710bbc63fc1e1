/*
 * Opens, validates and saves deposit account masters held in a DepositMastDS, and offers read
 * helpers for deposit data. insert, update and insertupdateEntryMode all follow the same order:
 * setData fills derived fields and tidies child tables, validate logs each failed rule into
 * ErrorData, and only when validation passes does DepositMastDB post the dataset. delete and
 * postAnyWay skip both steps and turn any exception into false. setData and validate are protected
 * virtual, so a derived class's overrides take their place in every write path. Most retrieval
 * methods create a DepositMastDB per call and forward to it; a few build filter strings or compute
 * interest totals and schedule mismatches here.
 */
using System;
using System.Data;
using Share;
using Common;
using DataAccess;
using BusinessRules;
using Loan.DAL;
using Deposit.DAL;
using Deposit.DS;

namespace Deposit
{
	public class DepositBase 
	{
		/// <summary>
		/// Holds the result of the latest insert, update or insertupdateEntryMode. Each of them
		/// overwrites it before reading it, so no value carries over from one call to the next.
		/// </summary>
		bool isValidated;
		/// <summary>
		/// Returns false when validation fails or when DepositMastDB.post returns false. setData
		/// runs first, so validate checks the derived values such as NomastId, IntFromDt and
		/// OpCr/OpDr.
		/// </summary>
		public bool insert(DepositMastDS depositMastDS,ErrorData errorData, string strLocId,string aisCustomerID,string yrStartDt,int isOnline) 
		{
			// setData changes the caller's dataset in place, and those changes remain even if
			// validation fails.
			setData(depositMastDS,EntryEnum.Add,strLocId);
			isValidated=validate(depositMastDS,errorData,EntryEnum.Add,strLocId,aisCustomerID,isOnline);
			
			if(isValidated) 
			{
				DepositMastDB myDepositMastDB=new DepositMastDB();
				isValidated=myDepositMastDB.post(depositMastDS,EntryEnum.Add,yrStartDt);
			}

			return isValidated;
		}

		/// <summary>
		/// Works like insert, but uses the caller's entry mode for setData, validate and posting.
		/// It saves through postEntryMode with billTypeSecurity and takes no year start date.
		/// </summary>
		public bool insertupdateEntryMode(DepositMastDS depositMastDS,ErrorData errorData, EntryEnum entry,int billTypeSecurity,string strLocId,string aisCustomerID,int isOnline) 
		{
			this.setData(depositMastDS,entry,strLocId);
			isValidated=validate(depositMastDS,errorData,entry,strLocId,aisCustomerID,isOnline);
			if(isValidated) 
			{
				DepositMastDB myDepositMastDB=new DepositMastDB();
				isValidated=myDepositMastDB.postEntryMode(depositMastDS,entry,billTypeSecurity);
			}
			return isValidated;
		}

		public bool insertupdateEntryMode(DepositMastDS depositMastDS,ErrorData errorData, EntryEnum entry, string strLocID,string aisCustomerID,int isOnline) 
		{
			// Uses a billTypeSecurity of 1 for callers that do not pass one.
			return insertupdateEntryMode(depositMastDS,errorData,entry,1,strLocID,aisCustomerID,isOnline);
		}

		/// <summary>
		/// Validates and posts as Edit. This turns on the Edit-only checks in validate (collector
		/// change, voucher opening balance) and skips the Add-only ones (other-center location,
		/// mandatory nominee).
		/// </summary>
		public bool update(DepositMastDS depositMastDS,ErrorData errorData,string strLocId,string aisCustomerID,string yrStartDt,int isOnline) 
		{
			setData(depositMastDS,EntryEnum.Add,strLocId);
			isValidated=validate(depositMastDS,errorData,EntryEnum.Edit,strLocId,aisCustomerID,isOnline);
			
			if(isValidated) 
			{
				DepositMastDB myDepositMastDB=new DepositMastDB();
				isValidated=myDepositMastDB.post(depositMastDS,EntryEnum.Edit,yrStartDt);
			}
			return isValidated;
		}

		/// <summary>
		/// Runs no setData and no validation. It flags the rows for deletion keyed on AcMastId,
		/// then posts as Delete. errorData is never written here.
		/// </summary>
		public bool delete(DepositMastDS depositMastDS,ErrorData errorData,string yrStartDt)
		{
			bool returnValue=false;
			
			try 
			{
				BusinessHelper.FillDeleteFlag(depositMastDS,"Acmast","AcMastId");
				DepositMastDB myDepositMastDB=new DepositMastDB();
				returnValue=myDepositMastDB.post(depositMastDS,EntryEnum.Delete,yrStartDt);
			}
				
			catch 
			{
				returnValue=false;	
 
			}

			return returnValue;
		}

		/// <summary>
		/// Saves the dataset as it is through DataBase.postanyway, skipping setData and validate.
		/// It returns true unless that call throws.
		/// </summary>
		public bool postAnyWay(DepositMastDS depositMastDS,EntryEnum entry)
		{
			bool returnValue=false;
			
			try 
			{	
				DataBase dataBase=new DataBase();
				dataBase.postanyway(depositMastDS,entry);
				returnValue=true;
			}
				
			catch 
			{
				returnValue=false;
 
			}

			return returnValue;
		}

		/// <summary>
		/// Reads only the first row of AcMast, Deposit, AcmastK and AcExtra, so each of those
		/// tables must hold at least one row or Rows[0] throws. AcOp may be empty.
		/// </summary>
		protected virtual void setData(DepositMastDS depositMastDS,EntryEnum entry,string strLocID)
		{

			DataRow acmastRow=depositMastDS.Tables["AcMast"].Rows[0];

			DataRow dpRow=depositMastDS.Tables["Deposit"].Rows[0];

			// Every account saved through this path is stamped with Type 3.
			acmastRow["Type"]=3;	
			Account tmpAccount=new Account();
			// The number master id comes from the parent account, location and section. The number
			// configuration is then looked up from that id and the opening date.
			string noMastID=tmpAccount.getNomastid(acmastRow["AcParentId"].ToString(),acmastRow["LocId"].ToString(),acmastRow["SecId"].ToString());
			acmastRow["NomastId"]=noMastID;
			
			// AcOpenDt goes through DateTime.Parse of its string form. A DBNull date gives an
			// empty string and throws FormatException.
			DateTime acOpenDate=DateTime.Parse(acmastRow["AcOpenDt"].ToString());
			Nomast tmpNomast=new Nomast();
			Common.Model.Number myNumber=tmpNomast.getNoConfig(noMastID,acOpenDate);

			acmastRow["noEntryType"]=myNumber.noEntryType;	

			Common.Model.Account accountMdel=tmpAccount.getAcProperties(acmastRow["AcParentId"].ToString());
			
			// These four flags are copied from the parent account's properties on every save,
			// replacing any values typed into the row.
			acmastRow["BalSheet"]=accountMdel.balsheet;  
			acmastRow["HasSubAc"]=accountMdel.hassubac;  
			acmastRow["LinkSub"]=accountMdel.linksub;  
			acmastRow["Inveffect"]=accountMdel.inveffect;  
			// QuickAdd is cleared only for non-joint accounts; joint accounts keep their value.
			if(int.Parse(dpRow["isjointac"].ToString())==0)
			{
				acmastRow["QuickAdd"]=0;
			}

			DataRow acmastkRow=depositMastDS.Tables["AcmastK"].Rows[0];
			acmastkRow["Lang"]=Settings.generalSetting.lang;
			// Shared party fields are refreshed only when the row holds a customer id.
			if(acmastRow["PartyMastId"]!=null && acmastRow["PartyMastId"]!=System.DBNull.Value)
			{
				Party party=new Party();
				party.updatePartySharedFieldList(depositMastDS,acmastRow["PartymastId"].ToString());
			}

			DataRow acExtraRow=depositMastDS.Tables["AcExtra"].Rows[0];  
		
			// When no sub-parent is set, it defaults to the account's own parent.
			if(acExtraRow["AcSubParentId"]==System.DBNull.Value)
			{
				acExtraRow["AcSubParentId"]=acmastRow["AcParentId"];
			}

			// Only for parents under the deposit-liability head. OldAcno is reset, and for opening
			// modes "1" and "3" with a base account set, it is filled with that base account's
			// number.
			if(accountMdel.acsuperid=="#ACMASDEPOSITLIABILITIES")
			{
				dpRow["OldAcno"]=string.Empty;
				switch(dpRow["AcopMode"].ToString().Trim())
				{
					case "1":
					case "3":
						if(acExtraRow["AcSubBaseId"]!=null && acExtraRow["AcSubBaseId"]!=System.DBNull.Value)
						{
							SubAccount myAccount=new SubAccount();
							dpRow["OldAcno"]=myAccount.getAccountNo(acExtraRow["AcSubBaseId"].ToString());
						}
						break;
				}

				// For #FUD accounts the base rate comes from config #CM779 at the opening date.
				// The unit rate is amount divided by units, e.g. DpAmt 10000 and DpUnit 100 give
				// 100. A DpUnit of 0 throws DivideByZeroException.
				if(accountMdel.acactid=="#FUD")
				{
					ConfigMast myConfigMast=new ConfigMast();
					dpRow["BaseIntRate"]=(decimal)myConfigMast.getAcConfigNByAcMastID("#CM779",acmastRow["AcmastId"].ToString(),null,null,acmastRow["AcOpenDt"].ToString());
					dpRow["DpUnitRate"]=(decimal.Parse(dpRow["DpAmt"].ToString()))/(decimal.Parse(dpRow["DpUnit"].ToString()));
				}
				else
				{
					dpRow["BaseIntRate"]=0m;
				}
			}

			// Interest accrues from the opening date unless a start date was given.
			if(dpRow["IntFromDt"]==System.DBNull.Value || dpRow["IntFromDt"]==null)
			{
				dpRow["IntFromDt"]=acmastRow["AcOpenDt"];
			}

			// The sign of OpAmt picks the side. Under the liability head a positive amount is a
			// credit, and under other heads it is a debit. For example, OpAmt -500 on a liability
			// gives OpCr 0 and OpDr 500; on another head it gives OpCr 500. Zero clears both.
			if(depositMastDS.Tables["AcOp"].Rows.Count!=0)
			{
				DataRow acOpRow=depositMastDS.Tables["AcOp"].Rows[0];
				decimal opAmt=acOpRow["OpAmt"]==System.DBNull.Value?0:decimal.Parse(acOpRow["OpAmt"].ToString());
				if(opAmt==0)
				{
					acOpRow["OpCr"]=0;
					acOpRow["OpDr"]=0;
				}
				else
				{
					if(opAmt>0)
					{
						if(accountMdel.acsuperid=="#ACMASDEPOSITLIABILITIES")
						{
							acOpRow["OpCr"]=opAmt;
							acOpRow["OpDr"]=0;
						}
						else
						{
							acOpRow["OpCr"]=0;
							acOpRow["OpDr"]=opAmt;
						}
					}
					else
					{
						if(accountMdel.acsuperid=="#ACMASDEPOSITLIABILITIES")
						{
							acOpRow["OpCr"]=0;
							acOpRow["OpDr"]=System.Math.Abs(opAmt);
						}
						else
						{
							acOpRow["OpCr"]=System.Math.Abs(opAmt);
							acOpRow["OpDr"]=0;
						}
						
					}

					// For liability accounts with an interest date and no paid interest, OpPaidInt
					// is filled in from the schedule. This only happens when a schedule row falls
					// exactly on that date. The value is the sum of amounts up to and including
					// it, e.g. rows 100, 100, 100 with the date on the second row give 200.
					if(accountMdel.acsuperid=="#ACMASDEPOSITLIABILITIES")
					{
						if(!acOpRow.IsNull("OpIntDt"))
						{
							decimal intPaid=acOpRow.IsNull("OpPaidInt")?0:decimal.Parse(acOpRow["OpPaidInt"].ToString());

							if(intPaid==0)
							{
								// The date is put into the filter as its default string form in
								// quotes. If no row matches, OpPaidInt stays 0, and validate then
								// asks for the paid interest amount.
								DataRow[] dpIntShdlRows=depositMastDS.Tables["DpIntShdl"].Select("Dt ='"+acOpRow["OpIntDt"]+"'");

								if(dpIntShdlRows.Length>0)
								{
									object shdlAmtSum=depositMastDS.Tables["DpIntShdl"].Compute("SUM(Amount)","Dt <='"+acOpRow["OpIntDt"]+"'");
									intPaid=shdlAmtSum==System.DBNull.Value?0:decimal.Parse(shdlAmtSum.ToString());
									acOpRow["OpPaidInt"]=intPaid;
								}
							}
						}
					}
				}
			}

			// AcOpMode and IsRnMulti go through int.Parse, so blank values throw. In mode 1 with
			// IsRnMulti 0, DpRnwAc is cut down to a single row for AcSubBaseId, or emptied when
			// there is no base account. Any other mode empties it. Mode 1 with IsRnMulti set
			// leaves the table alone.
			if(int.Parse(dpRow["AcOpMode"].ToString())==1)
			{
				if(int.Parse(dpRow["IsRnMulti"].ToString())==0)
				{
					if(acExtraRow.IsNull("AcSubBaseId"))
					{
						SmUtils.TableHelper.deleteRows(depositMastDS.Tables["DpRnwAc"]);
					}
					else
					{
						DataRow[] myRows=depositMastDS.Tables["DpRnwAc"].Select("RnAcmastId <>'"+acExtraRow["AcSubBaseId"]+"'");
						SmUtils.TableHelper.deleteRows(myRows);
					
						myRows=depositMastDS.Tables["DpRnwAc"].Select("RnAcmastId ='"+acExtraRow["AcSubBaseId"]+"'");
					
						if(myRows.Length==0)
						{
							DataRow newDpRnwAcRow=depositMastDS.Tables["DpRnwAc"].NewRow();
							// The renewal row gets a new key from BusinessHelper.NewPrimaryID
							// before it is added.
							newDpRnwAcRow["DpRnwAcId"]=BusinessHelper.NewPrimaryID("DpRnwAc");
							newDpRnwAcRow["RnAcmastId"]=acExtraRow["AcSubBaseId"];
							depositMastDS.Tables["DpRnwAc"].Rows.Add(newDpRnwAcRow);
						}
					}
				}
			}
			else
			{
				SmUtils.TableHelper.deleteRows(depositMastDS.Tables["DpRnwAc"]);
			}
				
		}

		/// <summary>
		/// Each failed rule is logged through BusinessHelper.logerror, and that call's result is
		/// ANDed into isValid. Checks keep running after a failure, so one call can gather several
		/// messages. Some later checks run only while isValid is still true.
		/// </summary>
		protected virtual bool validate(DepositMastDS depositMastDS,ErrorData errorData,EntryEnum entry,string strLocId,string aisCustomerID,int isOnline) {
			bool isValid=true;
			

			ConfigMast myConfigMast=new ConfigMast();
			
			DataRow acmastRow=depositMastDS.Tables["AcMast"].Rows[0];

			Account myAccount=new Account();
			Common.Model.Account accountModel=new Common.Model.Account();
			accountModel=myAccount.getAcProperties(acmastRow["AcParentId"].ToString());

			// A DBNull column gives an empty string from ToString, so the empty-string test also
			// catches nulls from the database.
			if(acmastRow["LocId"]==null || acmastRow["LocId"].ToString()==string.Empty)
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Select Location ",errorData); 
			}

			if(acmastRow["SecId"]==null || acmastRow["SecId"].ToString()==string.Empty)
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Select Section",errorData); 
			}
			
			if(acmastRow["PartyMastId"]==null || acmastRow["PartymastId"].ToString()==string.Empty)
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Select/Enter Customer Number",errorData); 
			}

			SubAccount subAccount=new SubAccount();
			
			string msg=string.Empty;

			// isValidParty runs even when the customer id is blank, so a missing customer can log
			// two messages.
			if(!subAccount.isValidParty(acmastRow["PartymastId"].ToString(),acmastRow,entry,ref msg))
			{
				
				isValid&=BusinessHelper.logerror(string.Empty,msg,errorData);  
			}
			
			if(acmastRow["Name"].ToString()==string.Empty)
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Name is Blank,Select/Enter proper customer number",errorData); 
			}

			BusinessHelper myBusinessHelper=new BusinessHelper();
			if(!myBusinessHelper.validateFutureDateMasterEntry(acmastRow["AcOpenDt"].ToString()))
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Future Date Application date is not allowed",errorData);
			}
			// On Add, choosing another center but keeping LocId equal to PhId is rejected.
			if(entry==EntryEnum.Add)
			{
				if(acmastRow["isFromCenter"].ToString()=="1")
				{
					if(acmastRow["LocId"].Equals(acmastRow["PhId"]))
					{
						isValid&=BusinessHelper.logerror(string.Empty,"Get from Other Center is Selected,But Location not changed,Verify",errorData);
					}
				}
			}

			DataRow dpRow=depositMastDS.Tables["Deposit"].Rows[0];

			// The minimum balance is skipped for #TD. Otherwise config #CM168 applies with the
			// cheque facility and #CM164 without it, and a value of 0 means no minimum. For
			// example, a minimum of 500 with DpAmt 400 logs an error.
			if(accountModel.acactid!="#TD")
			{
				decimal minBal=0m;
				if(int.Parse(dpRow["IsCqFacilty"].ToString())==1)
				{
					minBal=(decimal)myConfigMast.getAcConfigNByAcMastID("#CM168",acmastRow["AcParentId"].ToString());
				}
				else
				{
					minBal=(decimal)myConfigMast.getAcConfigNByAcMastID("#CM164",acmastRow["AcParentId"].ToString());
				}

				if(minBal!=0m)
				{
					if(decimal.Parse(dpRow["DpAmt"].ToString())<minBal)
					{
						isValid&=BusinessHelper.logerror(string.Empty,"Initial Amount Should be greater or equal to Minimum Balance of Rs: "+minBal.ToString(),errorData);
					}
				}
			}

			// Joint accounts need a mode of operation other than "0".
			if(dpRow["IsJointAc"].ToString()=="1")
			{
				if(depositMastDS.Tables["AcExtra"].Rows[0]["OperateType"].ToString()=="0")
				{
					isValid&=BusinessHelper.logerror(string.Empty,"Invalid Mode of Operation,Select Proper Mode of Operation",errorData);
				}
			}


			// Applies on Edit of #PIGMY accounts when #CM273 is 1. Changing the collector,
			// including clearing it, is refused while getPDABalance is nonzero. Accounts with no
			// current collector are not checked.
			if(entry==EntryEnum.Edit && accountModel.acactid =="#PIGMY")
			{
				if(int.Parse(myConfigMast.getConfigNByID("#CM273").ToString())==1) 
				{
					string collectorId=this.getCollectorID(acmastRow["AcmastId"].ToString());
					if(collectorId!=string.Empty)
					{
						string newCollId=depositMastDS.Tables["AcExtra"].Rows[0].IsNull("CollectorSubId")?string.Empty:depositMastDS.Tables["AcExtra"].Rows[0]["CollectorSubId"].ToString();
						if(!collectorId.Equals(newCollId))
						{
							DepositMastDB myDepositMastDB=new DepositMastDB();
							if(myDepositMastDB.getPDABalance(acmastRow["AcmastId"].ToString())!=0)
							{
								isValid&=BusinessHelper.logerror(string.Empty,"Machine Transaction Adjustment Pending for this Account, First make the Machine Transaction zero then u can change the collector",errorData);
							}
						}
					}
				}
			}
			
			// For #FUD accounts the unit count must reach #CM778. The period checks run only if
			// nothing has failed so far, and the maximum from #CM776 is checked only after the
			// minimum from #CM775 passes.
			if(accountModel.acactid=="#FUD") 
			{
				decimal unitAmt=decimal.Parse(dpRow["DpUnit"].ToString());
				decimal unitMinAmt=(decimal)myConfigMast.getAcConfigNByAcMastID("#CM778",acmastRow["AcParentId"].ToString(),null,null,acmastRow["AcOpenDt"].ToString());

				if(unitAmt<unitMinAmt)
				{
					isValid&=BusinessHelper.logerror(string.Empty,"Deposit Minimum Unit should be greater than or equal to(>=) "+unitMinAmt.ToString()+" Verify..",errorData);
				}


				if(isValid)
				{
					int days=int.Parse(dpRow["Prdd"].ToString());
					int depositMinDay=(int)myConfigMast.getAcConfigNByAcMastID("#CM775",acmastRow["AcParentId"].ToString(),null,null,acmastRow["AcOpenDt"].ToString());

					if(days < depositMinDay)
					{
						isValid&=BusinessHelper.logerror(string.Empty,"Deposit Period(days "+days.ToString()+") not matching minimum deposit period ("+depositMinDay.ToString()+
							"  mentioned in configuration, Verify",errorData);
					}
					if(isValid)
					{
						int depositMaxDay=(int)myConfigMast.getAcConfigNByAcMastID("#CM776",acmastRow["AcParentId"].ToString(),null,null,acmastRow["AcOpenDt"].ToString());
						if(days > depositMaxDay)
						{
							isValid&=BusinessHelper.logerror(string.Empty,"Deposit Period(days "+days.ToString()+") not matching maximum deposit period ("+depositMaxDay.ToString()+
								"  mentioned in configuration, Verify",errorData);
					
						}
					}
					
				}
			}

			// Applies to the liability head when an opening row exists. It compares the typed
			// opening amount and, on Edit, the voucher opening balance with the initial deposit.
			if(accountModel.acsuperid=="#ACMASDEPOSITLIABILITIES") 
			{
				if(depositMastDS.Tables["Acop"].Rows.Count!=0)
				{
					DataRow acOpRow=depositMastDS.Tables["Acop"].Rows[0];
					decimal opAmt=decimal.Parse(acOpRow["OpAmt"].ToString()); //opAmt is opening balance amount
					decimal initDepAmt=decimal.Parse(dpRow["DpAmt"].ToString()); //initDepAmt is initial deposit amount
					decimal opBal=0;

					// On Edit, opBal is the account's opening balance on the day after
					// BookBeginDT, e.g. a book begin of 31 Mar reads the balance at 1 Apr. On Add,
					// opBal stays 0 and the voucher comparisons are skipped.
					if(entry==EntryEnum.Edit)
					{
						Loc myLoc=new Loc();
						string bookBeginDate=acOpRow.IsNull("BookBeginDT")?null:acOpRow["BookBeginDT"].ToString(); 
						if(bookBeginDate!=null)  
						{
							DateTime entDate=DateTime.Parse(bookBeginDate);
							entDate=entDate.AddDays(1); 
							bookBeginDate=entDate.ToString();
							opBal=subAccount.getAcSubOpbal(acmastRow["AcmastId"].ToString(),acmastRow["AcParentId"].ToString(),Utility.CleanDate(bookBeginDate),"#ALL","#ALL");
						}

					}
				
					// #FD requires a nonzero opening amount and a nonzero voucher balance to each
					// equal DpAmt. Other activity ids get no amount comparison here.
					switch(accountModel.acactid)
					{
						case "#FD":
							if(!opAmt.Equals(0))
							{
								if(!opAmt.Equals(initDepAmt))
								{
									isValid&=BusinessHelper.logerror(string.Empty,"Master Opening Balance("+opAmt.ToString()+") And Initial Amount("+initDepAmt.ToString()+") Should be equal,Verify",errorData); 
								}
							}
							if(opBal!=0)
							{
								if(!initDepAmt.Equals(opBal))
								{
									isValid&=BusinessHelper.logerror(string.Empty,"Initial Amount("+initDepAmt.ToString()+") And A/c.Opening Voucher Balance("+opBal.ToString()+") Should be equal,Verify",errorData); 
								}
							}
							break;
						case "#CC":

							// For #CC with IntToPr 1, paid interest is added to the expected
							// balance, e.g. DpAmt 10000 and paid interest 800 require 10800.
							// Otherwise DpAmt alone must match.
							int intToPr=int.Parse(dpRow["IntToPr"].ToString());
							decimal paidInt=acOpRow.IsNull("OpPaidInt")?0:decimal.Parse(acOpRow["OpPaidInt"].ToString());

							if(opAmt!=0)
							{
								if(intToPr==1)
								{
									if(opAmt!=(initDepAmt+paidInt))
									{
										isValid&=BusinessHelper.logerror(string.Empty,"Initial Amount+Int.Paid("+initDepAmt.ToString()+"+"+paidInt.ToString()+
											")  And Master Opening Balance("+opAmt.ToString()+") Should be equal,Verify",errorData); 
									}
								}
								else
								{
									if(opAmt!=initDepAmt)
									{
										isValid&=BusinessHelper.logerror(string.Empty,"Master Opening Balance("+opAmt.ToString()+") And Initial Amount("+initDepAmt.ToString()+") Should be equal,Verify",errorData); 
									}
								}
							}

							if(opBal!=0)
							{
								if(intToPr==1)
								{
									if(!opBal.Equals(initDepAmt+paidInt))
									{
										isValid&=BusinessHelper.logerror(string.Empty,"Initial Amount+Int.Paid("+initDepAmt.ToString()+"+"+paidInt.ToString()+
											")  And A/c. Opening Voucher Balance("+opBal.ToString()+") Should be equal,Verify",errorData); 
									}
								}
								else
								{
									if(!opBal.Equals(initDepAmt))
									{
										isValid&=BusinessHelper.logerror(string.Empty,"Initial Amount("+initDepAmt.ToString()+") And A/c.Opening Voucher Balance("+opBal.ToString()+") Should be equal,Verify",errorData); 
									}
								}
							}
							break;

					}

					// Once an opening interest date is given, paid interest must be nonzero. This
					// may already have been filled in from the schedule by setData.
					if(!acOpRow.IsNull("OpIntDt"))   
					{
						decimal intPaid=acOpRow.IsNull("OpPaidInt")?0:decimal.Parse(acOpRow["OpPaidInt"].ToString());
						if(intPaid==0)
						{
							isValid&=BusinessHelper.logerror(string.Empty,"Enter Opening Total Paid Interest Amount",errorData);
						}
					}
				}
			}
			
			// validateNominee also deletes nominee rows with blank names, whatever the result.
			if(!validateNominee(acmastRow,depositMastDS.Tables["Nominee"],entry)) 
			{
				isValid&=BusinessHelper.logerror(string.Empty,"Master Customer ID.No. And Nominee Customer ID.No. are same is not allowed Or Nominee Mandatory is enabled",errorData);
			}

			// The result is ignored; the call only removes member rows without a customer.
			validateAcMem(acmastRow,depositMastDS.Tables["AcMem"]);
			
			// A manual schedule ("1") skips the FD and CC schedule tolerance checks in
			// validateDispShedule.
			bool isManualShdl=depositMastDS.Tables["AcExtra"].Rows[0]["IsMnlShdl"].ToString()=="1";
			isValid&=validateDispShedule(acmastRow,dpRow,depositMastDS.Tables["DpIntShdl"],errorData,isManualShdl,aisCustomerID,isOnline);
			isValid&=validatePledgeSalary(depositMastDS.Tables["PledgeSalary"],acmastRow,errorData);
			// The parent account id is passed as strAcMastID, so config #CM808 is read for the
			// parent.
			isValid&=ValidateFingerImpressionRequired(depositMastDS.Tables["AcMast"].Rows[0]["PartyMastID"].ToString(),depositMastDS.Tables["AcMast"].Rows[0]["AcParentid"].ToString(),errorData);
			return isValid;
		}

		/// <summary>
		/// When #CM808 equals 1, the customer must have a finger impression on file. Otherwise the
		/// check passes.
		/// </summary>
		public bool ValidateFingerImpressionRequired(string partyMastID, string strAcMastID, ErrorData errorData)
		{

			bool isValid=true;
			ConfigMast myConfigMast=new ConfigMast();

			if ((int)myConfigMast.getAcConfigNByAcMastID("#CM808",strAcMastID)==1) 
			{
				FingerMast myFingerMast=new FingerMast();

				if (!myFingerMast.isFingerExists(partyMastID)) 
				{
					isValid&=BusinessHelper.logerror(string.Empty," Finger Impression Not found in Customer Master Details, Check Config ID #CM808 ",errorData);
				}

			}
			return isValid;
		}


		/// <summary>
		/// Deleting blank-name rows first keeps them out of the duplicate test and the mandatory
		/// nominee check. The default Select leaves out rows that are already marked Deleted.
		/// </summary>
		private bool validateNominee(DataRow myAcmastRow,DataTable myNomineeTable,EntryEnum entry)
		{
			bool isValid=true;
			
			DataRow[] rowsWithNullValues=myNomineeTable.Select("Name IS NULL OR Name = ''");

			if(rowsWithNullValues.Length>0)
			{
				foreach (DataRow aNomineeRow in rowsWithNullValues)
					aNomineeRow.Delete();
			}
			// A nominee whose customer id equals the account holder's makes the result false. The
			// mandatory-nominee check runs only on Add and only if no such duplicate was found.
			rowsWithNullValues=myNomineeTable.Select("PartymastId ='"+myAcmastRow["PartymastId"]+"'");
			if(rowsWithNullValues.Length>0)
			{
				isValid=false;
			}

			if(isValid && entry==EntryEnum.Add)
			{
				ShareHelper myShareHelper=new ShareHelper();
				isValid=myShareHelper.validateNomineeMandatory(myAcmastRow["AcParentId"].ToString(),myNomineeTable);
			}

			return isValid;
		}

		/// <summary>
		/// Always returns true; it only deletes member rows with no customer id.
		/// </summary>
		private bool validateAcMem(DataRow myAcmastRow,DataTable myAcMemTable)
		{
			string query="(PartyMastId IS NULL OR PartyMastId = '')";
			DataRow[] rowsWithNullValues=myAcMemTable.Select(query);
			if(rowsWithNullValues.Length>0)
			{
				foreach (DataRow aAcMemRow in rowsWithNullValues)
					aAcMemRow.Delete();
				
			}
			return true;
		}

		/// <summary>
		/// Rows without a date are dropped first. An empty schedule sums to DBNull and passes.
		/// Activity ids not listed in the switch also pass.
		/// </summary>
		private bool validateDispShedule(DataRow myAcmastRow,DataRow myDepositRow,DataTable myDpIntShdl,ErrorData errorData
			,bool isManualShdl,string aisCustomerID,int isOnline)
		{
			bool isValid=true;

			DataRow[] rowsWithNullValues=myDpIntShdl.Select("Dt IS NULL"); 
			if(rowsWithNullValues.Length>0)
			{
				SmUtils.TableHelper.deleteRows(rowsWithNullValues);
			}

			object shdlTotal=myDpIntShdl.Compute("SUM(AMOUNT)","1=1");
			if(shdlTotal!=System.DBNull.Value) 
			{
					int intschType=int.Parse(myDepositRow["IntType"].ToString());
					Account myAccount=new Account();
					string acActId=myAccount.getAcActIdByID(myAcmastRow["AcParentId"].ToString());
					decimal matDif=0;

					switch(acActId)
					{
						// For FD, the expected total is the calculated schedule total plus
						// DiscriIntAmt, and differences up to 10 are allowed. For example, an
						// expected 5012 against a schedule of 5000 is off by 12 and fails. The
						// check is skipped when online or manual.
						case "#FD":
						case "#IFD":
						if(isOnline==0 && !isManualShdl)
							{
								FDBaseBl tempFDBaseBl=new FDBaseBl();
								decimal intAmt=tempFDBaseBl.calcFDTotalSheduleTotAmount(myDepositRow,aisCustomerID);
								decimal descInt=decimal.Parse(myDepositRow["DiscriIntAmt"].ToString());  
								intAmt+=descInt;
								matDif=intAmt-decimal.Parse(shdlTotal.ToString());
								if(System.Math.Abs(matDif) > 10)  
								{
									isValid&=BusinessHelper.logerror(string.Empty,"FD.Interest Shedule is not Valid,Refill the Shedule",errorData);
								}
							}
							break;
						// RD-type schedules must match the calculated total exactly, with no
						// tolerance and no online or manual exemption.
						case "#RD":
						case "#IRD":
						case "#ID":
							RDBaseBl tempRDBaseBl=new RDBaseBl();
							decimal amt=tempRDBaseBl.calcRDSheduleTotAmount(myDepositRow);
							if(decimal.Parse(shdlTotal.ToString())!=amt)
							{
								isValid&=BusinessHelper.logerror(string.Empty,"RD.Amount Schedule is not Valid,Refill the Schedule",errorData); 
							}
							break;
						// For CC, the expected interest is MatAmt minus DpAmt, with a tolerance of
						// 2. For example, 10800 minus 10000 gives 800, so a schedule of 797 fails.
						case "#CC":
						case "#ICC":
							if(isOnline==0 && !isManualShdl)
							{
								decimal expectedInt=decimal.Parse(myDepositRow["MatAmt"].ToString())-decimal.Parse(myDepositRow["DpAmt"].ToString());
								matDif=(expectedInt)-decimal.Parse(shdlTotal.ToString());
								if(System.Math.Abs(matDif) > 2)  
								{
									isValid&=BusinessHelper.logerror(string.Empty,"CC.Interest Schedule is not Valid,Refill the Schedule",errorData); 
								}
							}
							break;

					}
			}

			return isValid;
		}

		/// <summary>
		/// Rows with neither a demand reference nor a remark are removed. Only the first remaining
		/// row in Rows is then checked against the customer.
		/// </summary>
		private bool validatePledgeSalary(DataTable myPledgeSalaryTable,DataRow myAcmastRow,ErrorData errorData)
		{
			string query="(PaySalDmdMastID IS NULL OR PaySalDmdMastID ='') AND (Remark IS NULL OR Remark = '')";
			DataRow[] rows=myPledgeSalaryTable.Select(query);
			if(rows.Length>0)
			{
				SmUtils.TableHelper.deleteRows(rows);  
			}
			bool isValid=true;

			if(myPledgeSalaryTable.Rows.Count!=0)
			{
				// A row marked Deleted stays in Rows, and reading its fields throws
				// DeletedRowInaccessibleException, so its state is checked first.
				if(myPledgeSalaryTable.Rows[0].RowState!=DataRowState.Deleted)
				{
					if(myPledgeSalaryTable.Rows[0]["PaySalDmdMastID"]!=System.DBNull.Value)
					{
						PayOrgMastDB myPayOrgMastDB=new PayOrgMastDB();
						if(!myPayOrgMastDB.isValidPaySalDMDIDforParty(myPledgeSalaryTable.Rows[0]["PaySalDmdMastID"].ToString(),myAcmastRow["PartyMastId"].ToString()))
						{
							isValid&=BusinessHelper.logerror(string.Empty,"Invalid Pay Demand.Ref,This customer Employee No.Ref Not mentioned in Organisation Master entry",errorData);
						}
					}
				}
			}

			return isValid;
		}

		#region Retrieve functions

		public DataSet getentityproperty(string acmastID)
		{
			DepositMastDB depositDepositMastDB=new DepositMastDB();
			return depositDepositMastDB.getentityproperty(acmastID) ;
		}
		public void fillByID(DepositMastDS depositMastDS,string acMastID)
		{
			DepositMastDB depositDepositMastDB=new DepositMastDB();
			depositDepositMastDB.fillByID(depositMastDS,acMastID);
		}

		public void fillExtraTablesByID(DepositMastDS depositMastDS,string acMastID)
		{
			DepositMastDB depositDepositMastDB=new DepositMastDB();
			depositDepositMastDB.fillExtraTablesByID(depositMastDS,acMastID);
		}

		/// <summary>
		/// These three overloads differ only in passing a connection, a transaction or neither to
		/// the same data call.
		/// </summary>
		public DataSet getDepositMastFeature(string acmastID,IDbConnection connection)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastFeature(acmastID,connection,null);
		}

		public DataSet getDepositMastFeature(string acmastID,IDbTransaction tran)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastFeature(acmastID,null,tran);
		}

		public DataSet getDepositMastFeature(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastFeature(acmastID,null,null);
		}

		public DataSet getDepositMastAllDetail(string paraCondition)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastAllDetail(paraCondition);
		}
		/// <summary>
		/// A null or empty balance filter becomes "#ALL" before it is passed on.
		/// </summary>
		public DataSet getDepositMastAllDetailWITHBAL(string filterExpr, string balFilterExpr,string toDate, string yrStartDt)
		{
			if(balFilterExpr==null || balFilterExpr==string.Empty)
			{
				balFilterExpr="#ALL";
			}
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastAllDetailWITHBAL(filterExpr,balFilterExpr,toDate,yrStartDt);
		}
		/// <summary>
		/// Adds up IntRate for #DPNORMAL plus each category whose flag is set. For example, normal
		/// 7.0, staff 1.0 and senior citizen 0.5 give 8.5. If nothing matches, the Compute result
		/// is DBNull and the method returns 0.
		/// </summary>
		public decimal getSlabInterest(string paraAcmastID,string paraLocID,string paraFromDt,string paraToDt,bool isSrCitizen,
			bool isStaff,bool isDirector,bool isFemale,bool isWidow,bool isHandiCap,bool IsExService, bool isBonus, bool isInstitute)
		{
			string fromDt=Utility.CleanDate(paraFromDt);
			string toDt=Utility.CleanDate(paraToDt);

			IntSlab myIntSlab=new IntSlab();
			DataSet slabListDataSet=myIntSlab.getIntSlabItemWiseSlabList(paraAcmastID,paraLocID,fromDt,toDt);
	
			// The IN list always starts with the normal item, so the list stays valid even when no
			// flag is set.
			string filterCondition="IntSlabItemID IN('#DPNORMAL'";

			if(isStaff)
			{
				filterCondition+=",'#DPSTAFF'";
			}
			if(isSrCitizen)
			{
				filterCondition+=",'#DPSRCITIZEN'";
			}
			if(isDirector)
			{
				filterCondition+=",'#DPDIRECTOR'";
			}

			if(isFemale)
			{
				filterCondition+=",'#DPFEMALE'";
			}

			if(isWidow)
			{
				filterCondition+=",'#DPWIDOW'";
			}

			if(isHandiCap)
			{
				filterCondition+=",'#DPHCAP'";
			}

			if(IsExService)
			{
				filterCondition+=",'#DPEXSMEN'";
			}

			if(isBonus)
			{
				filterCondition+=",'#IMDPBONUS'";  
			}

			if(isInstitute)
			{
				filterCondition+=",'#IDPINSTITUTE'";  
			}
			filterCondition+=")";

			object rateSum=slabListDataSet.Tables[0].Compute("Sum(IntRate)",filterCondition);
			decimal intRate=rateSum==System.DBNull.Value?0:decimal.Parse(rateSum.ToString());

			return intRate;
		}

		/// <summary>
		/// Returns true only when the bonus slab rates for the period sum to a nonzero value.
		/// </summary>
		public bool isBonusApplicable(string acmastID,string locID,string fromDt,string toDt)
		{
			string fromDate=Utility.CleanDate(fromDt);
			string toDate=Utility.CleanDate(toDt);

			IntSlab myIntSlab=new IntSlab();
			DataSet slabListDataSet=myIntSlab.getIntSlabItemWiseSlabList(acmastID,locID,fromDate,toDate);
			object bonusRateSum=slabListDataSet.Tables[0].Compute("Sum(IntRate)","IntSlabItemID ='#IMDPBONUS'");

			return bonusRateSum==System.DBNull.Value || decimal.Parse(bonusRateSum.ToString())==0m?false:true;
		}

		public DataSet getNomineeList(string paraCondition)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getNomineeList(paraCondition);
		}

		public DataSet getDpNomineeByAcmastID(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpNomineeByAcmastID(acmastID);
		}

		/// <summary>
		/// Passes a null order string.
		/// </summary>
		public DataSet getAccountOperatorList(string paraCondition)
		{
			return getAccountOperatorList(paraCondition,null);
			 
		}

		public DataSet getAccountOperatorList(string paraCondition,string orderstring)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getAccountOperatorList(paraCondition,orderstring);
		}

		public DataSet getDpAcMemByAcmastID(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpAcMemByAcmastID(acmastID);
		}

		/// <summary>
		/// Single quotes in the values are doubled before they go into the filter. The date is
		/// cleaned before it is escaped.
		/// </summary>
		public DataSet getDpIntSheduleList(string acmastID,string date)
		{
			string condition="AcmastId ='"+(acmastID==null?null:acmastID.Replace("'","''"))+"'";
			if(date!=null)
			{
				condition+=    " AND Dt<='"+Utility.CleanDate(date).Replace("'","''")+"'";
			}
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpIntSheduleList(condition);
		}


		public object getNextIntShdlDate(string paraAcmastID,string  paraDate)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getNextIntShdlDate(paraAcmastID,paraDate);
		}

		public DataSet getDepositCertificateDetails(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositCertificateDetails(acmastID);
		}

		/// <summary>
		/// Unlike getDpIntSheduleList, the date here is escaped but not passed through
		/// Utility.CleanDate.
		/// </summary>
		public decimal getTotDpSheduleAmount(string acmastID,string date,System.Data.IDbConnection connection)
		{
			string condition="AcmastId ='"+(acmastID==null?null:acmastID.Replace("'","''"))+"'";

			if(date!=null)
			{
				condition+=    " AND Dt <='"+date.Replace("'","''")+"'";
			}
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getTotDpSheduleAmountByCondi(condition,connection);
		}
		/// <summary>
		/// Uses a null connection.
		/// </summary>
		public decimal getTotDpSheduleAmount(string acmastID,string date)
		{
			return getTotDpSheduleAmount(acmastID,date,null);
		}

		/// <summary>
		/// Uses a null connection.
		/// </summary>
		public decimal getDpInstallmentAmount(string paraAcMastID)   
		{
			return getDpInstallmentAmount(paraAcMastID,null);
		}
		
		public decimal getDpInstallmentAmount(string paraAcMastID,System.Data.IDbConnection connection)   
		{
			
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpInstallmentAmount(paraAcMastID,connection);
		}

		public decimal getDpInstallmentAmendAmount(string acmastID,string date)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpInstallmentAmendAmount(acmastID,date);
		}


		/// <summary>
		/// Builds a report of accounts whose rounded schedule total differs from the recalculated
		/// interest. The result always holds one table, which stays empty when no account is found
		/// or none differ.
		/// </summary>
		public DataSet getInsuffiecientIntSheduleAcs(string paraCondiString)
		{
			DataSet insufIntDs=new DataSet();
			DataTable insufIntTable=new DataTable();
			insufIntTable.Columns.Add("SlNo",typeof(int));
			insufIntTable.Columns.Add("AcPfix",typeof(string));		
			insufIntTable.Columns.Add("Account",typeof(string));
			insufIntTable.Columns.Add("Name",typeof(string));
			insufIntTable.Columns.Add("ActualInt",typeof(decimal));
			insufIntTable.Columns.Add("SheduleInt",typeof(decimal));
				
			insufIntDs.Tables.Add(insufIntTable);

			DataSet allAcDetailsDataSet;
			allAcDetailsDataSet=getDepositMastAllDetail(paraCondiString);

			if(allAcDetailsDataSet!=null && allAcDetailsDataSet.Tables[0].Rows.Count!=0)
			{
				decimal intShdlAmt,intactualAmt;
				int slno=0;
				string acActId;
				DataRow insufIntRow;
				FDBaseBl myFDBaseBl=new FDBaseBl();
				CCBaseBl myCCBaseBl=new CCBaseBl();

				foreach(DataRow acRow in allAcDetailsDataSet.Tables[0].Rows)
				{
					// Each account costs a separate schedule-total lookup with a null connection.
					intShdlAmt=this.getTotDpSheduleAmount(acRow["AcmastId"].ToString(),null);
					acActId=acRow["AcActId"].ToString();

					// Only #FD and #CC are recalculated. For any other type the actual interest is
					// 0, so any account with a nonzero schedule is listed.
					switch(acActId)
					{
						case "#FD":
							intactualAmt=myFDBaseBl.getFDInterest(decimal.Parse(acRow["DpAmt"].ToString()),decimal.Parse(acRow["IntRate"].ToString()),DateTime.Parse(acRow["IntFromDt"].ToString()),DateTime.Parse(acRow["MatDt"].ToString()),int.Parse(acRow["IntCalPrdType"].ToString()),acRow["IsDisInt"].ToString()=="1",DateTime.Parse(acRow["IntFromDt"].ToString()),DateTime.Parse(acRow["MatDt"].ToString()));
							break;
						case "#CC":
							intactualAmt=myCCBaseBl.getCCInterest(decimal.Parse(acRow["DpAmt"].ToString()),decimal.Parse(acRow["IntRate"].ToString()),DateTime.Parse(acRow["IntFromDt"].ToString()),DateTime.Parse(acRow["MatDt"].ToString()),int.Parse(acRow["InstPrd"].ToString()),int.Parse(acRow["InstPrdtype"].ToString()));
							break;
						default:
							intactualAmt=0;
							break;
					}

					// Both sides use decimal Math.Round to a whole number, which rounds midpoints
					// to even. For example, 4999.6 and 5000.4 both become 5000 and are not listed.
					intShdlAmt=System.Math.Round(intShdlAmt);
					intactualAmt=System.Math.Round(intactualAmt);


					if(intShdlAmt!=intactualAmt)
					{
						// SlNo counts only the listed mismatches, starting at 1.
						slno++;
						insufIntRow=insufIntDs.Tables[0].NewRow();
						insufIntRow["SlNo"]=slno;
						insufIntRow["AcPfix"]=acRow["AcPfix"];
						insufIntRow["Account"]=acRow["Account"];
						insufIntRow["Name"]=acRow["Name"];
						insufIntRow["ActualInt"]=intactualAmt;
						insufIntRow["SheduleInt"]=intShdlAmt;
						insufIntDs.Tables[0].Rows.Add(insufIntRow);
					}
				}
			}

			return insufIntDs;
		}

		public decimal getDpOpPaidInt(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpPaidInt(acmastID);
		}

		public decimal getDpOpDmd(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpDmd(acmastID);
		}

		public decimal getDpOpProduct(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpProduct(acmastID);
		}

		public decimal getDpOpInt(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpInt(acmastID);
		}

		public DataSet getDpOpMastStatus(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpMastStatus(acmastID);
		}

		public decimal getDpOpReceivablePint(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpOpReceivablePint(acmastID);
		}

		public string getMaturityDate(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getMaturityDate(acmastID);
		}


		public DataSet getDepositMastParameters(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDepositMastParameters(acmastID);
		}

		/// <summary>
		/// validate uses this for the #PIGMY collector comparison, where an empty string counts as
		/// no collector.
		/// </summary>
		public string getCollectorID(string acmastID)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getCollectorID(acmastID);
		}

		public decimal getSheduleAmt(string acmastID,string strFdt,string strTDt)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getSheduleAmt(acmastID,strFdt,strTDt);

		}

		public DataSet getDpMastAcOpStatusList(string filterCondiString,string orderString)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getDpMastAcOpStatusList(filterCondiString,orderString);
		}

		public string getIntFromDt(string acmastid)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getIntFromDt(acmastid);
		}

		public DataSet getCollectorSusAcByAcMastId(string acmastID,System.Data.IDbConnection connection)
		{
			DepositMastDB myDepositMastDB=new DepositMastDB();
			return myDepositMastDB.getCollectorSusAcByAcMastId(acmastID,connection);
		
		}
		
	
	#endregion
	}
}
