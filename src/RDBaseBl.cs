/*
 * Computes recurring-deposit figures from an account's installment schedule and its receipts:
 * maturity value and interest, due dates, penal interest on late installments, arrears (demand)
 * per account, monthly product interest and interest-due lists. getRDPenalInterestAmount loads the
 * schedule with getRDInstallmentShedule, pairs receipts with installments through
 * getRDPrinceInstallmentMergeDS, then prices each delay. getRDStatusByCondi and
 * getMonthlyProductWiseInterest both build on getRdInstallmentDemandStatus. calcRDSheduleTotAmount
 * and fillRDShedule both generate dates with getRDShedule. Numeric configuration values read
 * through ConfigMast switch the formulas, and data moves as DataSets whose first table gains the
 * columns these methods add.
 */
using System;
using System.Data;
using Common;
using BusinessRules;
using Deposit.Model;
using Deposit.DAL;

namespace Deposit
{
	public class RDBaseBl
	{
		// calcCompoundInterest. Used to calc C.I of a One Year Deposit until maturity
		public decimal getRDMaturityValue(decimal amount, decimal intRate, DateTime intFromDt, DateTime intToDt)
		{
			// Stays 0 when the compound branch finds a zero divisor, so a zero rate there yields a
			// maturity of 0 rather than the principal.
			decimal maturityAmount = 0;
			// Noe of MonthDifference Between two dates
			int months = Utility.monthDifference(intFromDt, intToDt);

			BusinessRules.ConfigMast configMast = new ConfigMast();

			// Config value #CM515 equal to 1 selects a flat formula; any other value selects the
			// quarterly compound formula. Example for the flat branch: amount 1000, 12 months and
			// rate 6 give 1000*12*6*62/2400 = 1860 of interest, plus 12000 deposited, so 13860
			// before rounding.
			if ((int)configMast.getConfigNByID("#CM515")==1)
			{
				// RD Calculation
				// M.Amount = (Amount * no of month * int) + (Amount * no of month)
				// Int = (InterestRate * 62) / 2400
                maturityAmount = amount * months * intRate * 62 / 2400;
                maturityAmount = maturityAmount + (amount * months);
                // Passed to Utility.roundToNearest with 0 here, while the compound branch passes
                // 1.
                maturityAmount = Utility.roundToNearest(maturityAmount, 0);
			}
			else
			{
				// Calculate NoOfQuarter from No Of Month
				double noOfQrt = months / 3.0;
				// Quarterly growth factor: rate 8 gives 8/400 + 1 = 1.02.
				decimal calcInt = (intRate/400) +1;
				double nvrt = 1/3.0 * -1.0;
				// Convert to double For Calculation
				double numrtor = 	Math.Pow(double.Parse(calcInt.ToString()), noOfQrt) - 1;
				double dnumtr = 	Math.Pow(double.Parse(calcInt.ToString()), nvrt );
				// The divisor reuses calcInt as 1 minus the factor raised to -1/3: 1 - 1.02^(-1/3)
				// ≈ 0.00658. For amount 1000 the result is about 1000 * 0.08243 / 0.00658 ≈ 12530.
				calcInt	= 1 - decimal.Parse(dnumtr.ToString());

				// A rate of 0 makes the factor 1, both powers 1 and this divisor 0, so the
				// division is skipped and 0 is returned.
				if (calcInt !=0)
				{
                    maturityAmount = amount * decimal.Parse(numrtor.ToString()) / calcInt;
                    maturityAmount = Utility.roundToNearest(maturityAmount, 1);
				}
			}
			return maturityAmount;
		}

		// getInterest Amount
		public decimal getRDInterest(decimal amount,decimal totShdlAmt, decimal intRate, DateTime intFromDt, DateTime intToDt)
		{
			decimal matAmt = this.getRDMaturityValue(amount,intRate,intFromDt,intToDt);
            // Interest is the maturity value minus totShdlAmt, the caller's total of scheduled
            // installments. It is not clamped, so it is negative when totShdlAmt exceeds the
            // maturity value.
            decimal rdInterest = matAmt - totShdlAmt;
			return rdInterest;
		}

		// get Non EMI Monthly installment
		public DataSet getRDInstallmentShedule(string paraAcmastID,string paraDate)
		{
			DepositMastDB depositMastDB = new DepositMastDB();
			// The filter is built as text for getDpIntSheduleList. It takes the given account's
			// rows, and when paraDate is non-empty only those dated on or before it.
			string condiString = "AcmastID ='" + paraAcmastID + "'";

			if (!string.IsNullOrEmpty(paraDate))
			{
                condiString = condiString + " AND DT <='" + paraDate + "'";
			}
			DataSet instShedule = depositMastDB.getDpIntSheduleList(condiString);

			// Add Demand Due Date
			instShedule.Tables[0].Columns.Add("DueDt",typeof(DateTime));
			// Calc Demand Due Date
            BusinessRules.ConfigMast configMast = new BusinessRules.ConfigMast();
			// Due-date rule: #CM435 equal to 1 puts every due date at the month end of the
			// installment date. A value of 0 adds the day count from #CM332. Any other value
			// leaves the due date equal to the installment date, because dueAfterDays stays 0.
			int masLastdt = (int)configMast.getConfigNByID("#CM435");
			double dueAfterDays = 0;
			if (masLastdt == 0)
			{
				dueAfterDays = (double)configMast.getConfigNByID("#CM332");
			}

			// Loop and Check FirstPary
            foreach (DataRow row in instShedule.Tables[0].Rows)
			{
				DateTime dt = DateTime.Parse(row["Dt"].ToString());
				DateTime emiDueDt;
				if (masLastdt == 1)
				{
					emiDueDt = Utility.getMonthEndDt(dt);
				}
				else
				{
					if (dueAfterDays !=0)
					{
						// Example: an installment on the 5th with 10 configured days becomes due
						// on the 15th.
						emiDueDt = dt.AddDays(dueAfterDays);
					}
					else
					{
						emiDueDt = dt;
					}
				}
				row["DueDt"] = emiDueDt;
			}
			return instShedule;
		}

        // getPenalInterestAmount
        public decimal getRDPenalInterestAmount(DataRow outputRow, DpStatusProperty dpStatusProperty, DataSet princeDs)
        {
            // Stays 0 unless the row's IsCalcPint text is "1". outputRow must carry IsCalcPint,
            // InstAmt and PintRate. The installment amount read from it is used both to split
            // receipts into installments and as the base of every penalty.
            decimal pintAmt = 0;

            if (outputRow["IsCalcPint"].ToString() == "1")
            {
                DepositMast rcGenDepositMast = new DepositMast();

                ConfigMast rcGenConfigMast = new ConfigMast();

                // Get Demand Shedule
                DataSet instlmentDs = this.getRDInstallmentShedule(dpStatusProperty.dpAcSubId, dpStatusProperty.dpIntUpToDate);

                // Receipts are loaded here, filtered with "trintprince = 0", only when the caller
                // passes none or an empty table; a caller-supplied princeDs is used as given.
                if (princeDs == null || princeDs.Tables[0].Rows.Count == 0)
                {
                    DpStatus rcGenDpStatus = new DpStatus();
                    princeDs = rcGenDpStatus.getVoDepoDetPr(dpStatusProperty, "trintprince = 0");
                }

                // Create Column PintAmount
                decimal instAmt = decimal.Parse(outputRow["InstAmt"].ToString());

                // Merge princeDs
                getRDPrinceInstallmentMergeDS(instlmentDs, princeDs, instAmt);

                // The merge must run first because it attaches RcvdDt to the installment rows read
                // below. This column is added afterwards, so it also covers rows the merge
                // appended.
                instlmentDs.Tables[0].Columns.Add("PintAmount", typeof(decimal));

                // PintAmount
                decimal rowPintAmt = 0;
                // #CM335 picks the delay unit: 1 counts months via
                // Utility.monthDifferenceDayRoundToMonth, while 2 or any other value counts days.
                // Only 0 also divides by 365 below.
                int pintCalcTerm = (int)rcGenConfigMast.getConfigNByID("#CM335");

                decimal intRate = outputRow["PintRate"] == DBNull.Value ? 0 : decimal.Parse(outputRow["PintRate"].ToString());
                decimal defaultIntRate = 0;

                // The row's own PintRate is used when non-zero. When it is zero or DBNull, the
                // default from #CM334 is read, and the formulas below test defaultIntRate first to
                // choose which rate applies.
                if (intRate == 0)
                {
                    defaultIntRate = (decimal)(double)rcGenConfigMast.getConfigNByID("#CM334");
                }

                // Get BookBeginningDt
                BusinessRules.Loc lcGenLoc = new BusinessRules.Loc();
                string bookBeginingDate = lcGenLoc.getBookBeginingDate(dpStatusProperty.dpAcSubLocID);
                // Book beginning date of the account's location; delay before it is not charged.
                DateTime dtBookBeginningDate = DateTime.Parse(bookBeginingDate);


                // Money Vol By Date Desending
                DataRow[] princeRows = instlmentDs.Tables[0].Select("RcvdDt >='" + dtBookBeginningDate + "' OR RcvdDt IS NULL", "RcvdDt DESC");

                if (princeRows.Length > 0)
                {
                    foreach (DataRow princeRow in princeRows)
                    {
                        // Rows with no due date, such as receipts the merge appended beyond the
                        // schedule, get no PintAmount and add nothing to the sum.
                        if (princeRow["DueDt"] == null || princeRow["DueDt"] == DBNull.Value)
                        {
                        }
                        else
                        {
                            int noOfDays = 0;

                            DateTime dtDueDt = DateTime.Parse(princeRow["DueDt"].ToString());
                            rowPintAmt = 0;

                            DateTime dtRcvddt;

                            //rcvd
                            if (princeRow["RcvdDt"] == null || princeRow["RcvdDt"] == DBNull.Value)
                            {
                                // An installment not yet received is treated as received on the
                                // interest-up-to date, so its delay runs until then.
                                dtRcvddt = DateTime.Parse(dpStatusProperty.dpIntUpToDate);
                            }
                            else
                            {
                                dtRcvddt = DateTime.Parse(princeRow["RcvdDt"].ToString());
                            }

                            // A received date before book beginning is replaced by the due date in
                            // both the row and the local, which makes the delay zero.
                            if (dtRcvddt < dtBookBeginningDate)
                            {
                                princeRow["RcvdDt"] = dtDueDt;
                                dtRcvddt = dtDueDt;
                            }

                            //if RcvdDate is Available
                            if (dtRcvddt > dtDueDt)
                            {

                                // A due date before book beginning moves to the day before it, so
                                // only delay inside the current book is charged. For example, due
                                // 10 March, book begins 1 April and received 20 April counts from
                                // 31 March.
                                if (dtRcvddt >= dtBookBeginningDate && dtDueDt < dtBookBeginningDate)
                                {
                                    dtDueDt = dtBookBeginningDate.AddDays(-1);
                                }

                                switch (pintCalcTerm.ToString())
                                {
                                    case "1": noOfDays = Utility.monthDifferenceDayRoundToMonth(dtDueDt, dtRcvddt); break;
                                    case "2": noOfDays = Utility.dayDifference(dtDueDt, dtRcvddt); break;
                                    default: noOfDays = Utility.dayDifference(dtDueDt, dtRcvddt); break;
                                }

                                // The count is used as a magnitude whichever order the Utility
                                // helpers return it in.
                                noOfDays = Math.Abs(noOfDays);

                                if (noOfDays !=0 )
                                {
                                    // Term 0 prorates an annual rate by days/365: installment 500,
                                    // rate 12 and 30 days give 500*12/100*30/365 ≈ 4.93. Any other
                                    // term multiplies by the raw count, so term 1 with 2 months
                                    // gives 500*12/100*2 = 120.
                                    if (pintCalcTerm == 0)
                                    {
                                        if (defaultIntRate == 0)
                                        {
                                            rowPintAmt = instAmt * intRate / 100 * noOfDays / 365;
                                        }
                                        else
                                        {
                                            rowPintAmt = (instAmt / 100 * ((defaultIntRate * noOfDays)) / 365);
                                        }
                                    }
                                    else
                                    {
                                        if (defaultIntRate == 0)
                                        {
                                            rowPintAmt = instAmt * intRate / 100 * noOfDays;
                                        }
                                        else
                                        {
                                            rowPintAmt = instAmt / 100 * defaultIntRate * noOfDays;
                                        }
                                    }
                                }
                            }
                            // Written for every visited row with a due date, 0 when paid on time.
                            // rowPintAmt is reset above, so no row inherits the previous row's
                            // amount.
                            princeRow["PintAmount"] = rowPintAmt;
                        }
                    }
                }

                // Calc LangPatham
                object remLp = instlmentDs.Tables[0].Compute("Sum(PintAmount)", "1=1");
                // Sum skips null PintAmount cells. When no row was priced, Compute returns DBNull
                // and the result is 0.
                pintAmt = (remLp == null || remLp == DBNull.Value) ? 0 : decimal.Parse(remLp.ToString());
            }
            return pintAmt;
        }

        // getPrinceMonthlyInstallment
        public void getRDPrinceInstallmentMergeDS(DataSet instlmentDs, DataSet princeDs, decimal installmentAmount)
        {
            ////DynamicColumns
            instlmentDs.Tables[0].Columns.Add("Slno", typeof(int));
            // Pairs receipts with installments by position. Receipts are cut into
            // whole-installment rows, both sides are numbered 1..n by date into Slno, and a keyed
            // merge joins the k-th earliest receipt row onto the k-th earliest installment.
            // Mutates instlmentDs; princeDs must have Cr and VoDt columns.
            DataSet tempDynDs = new DataSet();
            DataTable tempDynDt = new DataTable();
            tempDynDs.Tables.Add(tempDynDt);
            tempDynDs.Tables[0].Columns.Add("Slno", typeof(int));
            tempDynDs.Tables[0].Columns.Add("RcvdAmt", typeof(decimal));
            tempDynDs.Tables[0].Columns.Add("RcvdDt", typeof(DateTime));


            //Calc
            DataRow drPs;
            decimal cr;
            decimal noofInst;
            decimal part = 0;
            //Calc PrinceAmount
            foreach (DataRow row in princeDs.Tables[0].Rows)
            {
                cr = decimal.Parse(row["Cr"].ToString());

                // A receipt exactly equal to one installment becomes one row and leaves any
                // carried partial amount untouched.
                if (cr.Equals(installmentAmount))
                {
                    drPs = tempDynDs.Tables[0].NewRow();
                    drPs["RcvdAmt"] = cr;
                    drPs["RcvdDt"] = row["VoDt"];
                    tempDynDs.Tables[0].Rows.Add(drPs);
                }
                else
                {
                    // a part of an instalment waits for the receipt that completes it
                    part += cr;
                    // Example with installment 500: receipts 300, 300 and 1000 give 0 rows (part
                    // 300), then 1 row (part 100), then 2 rows (part 100). Each row is dated with
                    // the receipt that completed it. An installment amount of 0 with an unequal
                    // receipt throws DivideByZeroException here.
                    noofInst = Math.Floor(part / installmentAmount);
                    part -= noofInst * installmentAmount;
                    for (int i = 0; i < noofInst; i++)
                    {
                        drPs = tempDynDs.Tables[0].NewRow();
                        drPs["RcvdDt"] = row["VoDt"];
                        drPs["RcvdAmt"] = installmentAmount;
                        tempDynDs.Tables[0].Rows.Add(drPs);
                    }
                }
            }

            // Sorting by Dt 
            DataView dv;
            // Sorting the view on Dt rather than Slno keeps the view order fixed while numbers are
            // written into it.
            dv = instlmentDs.Tables[0].DefaultView;
            dv.Sort = "Dt";	  
            int no = 0;
            foreach (DataRowView  drv in dv )
            {
                no = no +1;
                drv["Slno"] = no;		
            }
            instlmentDs.AcceptChanges();

            //Pkey
            DataColumn[] pk = new DataColumn[1];
            // The column lookup falls back to a case-insensitive match, so "SlNo" resolves to the
            // Slno column added above; the unique numbers make it a valid key.
            pk[0] = instlmentDs.Tables[0].Columns["SlNo"];
            instlmentDs.Tables[0].PrimaryKey = pk;

            // Sorting by Dynamic Money Vol
            dv = tempDynDs.Tables[0].DefaultView;
            dv.Sort = "RcvdDt";	  
            no = 0;
            foreach (DataRowView  drv in dv )
            {
                no = no +1;
                drv["SlNo"] = no;		
            }
            tempDynDs.AcceptChanges();

            //Pkey
            DataColumn[] pkM = new DataColumn[1];
            pkM[0] = tempDynDs.Tables[0].Columns["SlNo"];
            // With both tables keyed on Slno, the Merge below fills matching installment rows with
            // RcvdAmt and RcvdDt, adding those columns through AddWithKey. Receipts numbered
            // beyond the schedule are appended as new rows with no Dt or DueDt.
            tempDynDs.Tables[0].PrimaryKey = pkM;

            //Marge
            instlmentDs.Tables[0].Merge(tempDynDs.Tables[0], false, MissingSchemaAction.AddWithKey);
            
        }

		/// <summary>
		/// calcRDSheduleTotAmount
		/// </summary>
		/// <param name="myDepositRow"></param>
		/// <returns></returns>
		public decimal calcRDSheduleTotAmount(DataRow myDepositRow)
		{
			// Totals the installments getRDShedule produces from the deposit row's start date,
			// maturity date, amount and interval. For example, 500 monthly from 1 January to 31
			// December gives 12 dates and 6000.
			DpSheduleProperty rcGenDpSheduleProperty = new DpSheduleProperty();
			rcGenDpSheduleProperty.intShdlStartdt = DateTime.Parse(myDepositRow["IntFromDt"].ToString());
			rcGenDpSheduleProperty.matDt = DateTime.Parse(myDepositRow["MatDt"].ToString());
			rcGenDpSheduleProperty.instAmt = decimal.Parse(myDepositRow["InstAmt"].ToString());
			rcGenDpSheduleProperty.intwlPrd = int.Parse(myDepositRow["IntwlPrd"].ToString());
			rcGenDpSheduleProperty.intwlPrdtype = int.Parse(myDepositRow["IntwlPrdType"].ToString());

			DataSet dsShdl = this.getRDShedule(rcGenDpSheduleProperty);
			object oTotAmt = dsShdl.Tables[0].Compute("SUM(Amount)",null);

			// DBNull maps to 0, though getRDShedule always emits at least the start-date row.
			return (oTotAmt == DBNull.Value) ? 0:decimal.Parse(oTotAmt.ToString());
		}

		// getRdDMandStatus 
        public DataSet getRdInstallmentDemandStatus(string acParentId, string acmastID, string demandDt, decimal instAmt,bool showCurMonthDmd)
        {
            // Output is one table with TotDemand, TotNoOfDue and DueFromDt. It gets a row only
            // when the schedule due up to demandDt exceeds the adjusted balance; otherwise it is
            // returned empty, which callers read as no demand.
            DataSet dsData = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("TotDemand", typeof(decimal));
            dt.Columns.Add("TotNoOfDue", typeof(int));
            dt.Columns.Add("DueFromDt", typeof(DateTime));
            dsData.Tables.Add(dt);

            if (showCurMonthDmd)
            {
                // With showCurMonthDmd the demand date moves to its month end, so installments
                // later in the same month count as due.
                demandDt = Utility.getMonthEndDt(DateTime.Parse(demandDt)).ToString();
            }

            //CleanDate In DpDb Format
            demandDt = Utility.CleanDate(demandDt);


            DepositMast depositMast = new DepositMast();
            DataSet demandIntShedule = depositMast.getDpIntSheduleList(acmastID, demandDt);

            // Calc paidshedule
            object oTotInsAmount = demandIntShedule.Tables[0].Compute("Sum(Amount)", "Dt <='" + demandDt + "'");
            decimal totInsAmount = (oTotInsAmount == DBNull.Value) ? 0 : decimal.Parse(oTotInsAmount.ToString());

            // if demand is not zero
            if (totInsAmount != 0)
            {
                BusinessRules.Account account = new BusinessRules.Account();
                DpStatus dpStatus = new DpStatus();
                // The balance is the total from getTotAcBalance less the amount getTrIntPrinceAmt
                // returns up to demandDt, and it is compared with the scheduled total.
                decimal bal = account.getTotAcBalance(acParentId, acParentId, acmastID, "#ALL", "#ALL");

                decimal int_princeAmt = dpStatus.getTrIntPrinceAmt(acParentId, acmastID, demandDt);
                bal = bal - int_princeAmt;
                
                decimal totNoOfDues = 0;
                decimal totDemand = 0;
                // Example: six monthly installments of 500 give 3000 scheduled. A balance of 1800
                // leaves TotDemand 1200 and TotNoOfDue 2.4, stored as 2 by the int cast.
                if (totInsAmount > bal)
                {
                    // if balance < deposited Amount TotDemand cal
                    totDemand = totInsAmount - bal;
                    if (instAmt == 0)
                    {
                        // A zero instAmt is looked up from the deposit; if that lookup also
                        // returns 0, the due count stays 0.
                        instAmt = depositMast.getDpInstallmentAmount(acmastID);
                    }
                    if (instAmt != 0)
                    {
                        totNoOfDues = totDemand / instAmt;
                    }
                   
                    // Get Date for Demand Dt By Desending
                    DataRow[] rows = demandIntShedule.Tables[0].Select("1=1", "Dt Desc");
                    decimal demand = totDemand;
                    decimal intAmt;
                    string dueFromDt = null;
                    // Walks installments newest first, subtracting each from the remaining demand
                    // until it falls below that installment's amount. In the example, June leaves
                    // 700 and May leaves 200, so DueFromDt is May. If no row stops the walk,
                    // DueFromDt stays empty.
                    foreach (DataRow row in rows)
                    {
                        intAmt = decimal.Parse(row["Amount"].ToString());
                        demand = demand - intAmt;
                        if (demand < intAmt)
                        {
                            dueFromDt = row["Dt"].ToString();
                            break;
                        }
                    }

                    DataRow dr = dt.NewRow();
                    dr["TotDemand"] = totDemand;
                    dr["TotNoOfDue"] = (int)totNoOfDues;
                    if (dueFromDt != null)
                    {
                        dr["DueFromDt"] = DateTime.Parse(dueFromDt);
                    }
                    dt.Rows.Add(dr);
                }
            }
            return dsData;
        }

        public DataSet getRdDueListByCondi(string filterCondiString,string balCondiString,string statusDate,string demandDueDt,string orderString,string yrStartDt)
        {
            // Takes the status list without penal interest, then passes rows whose TotDmd is null
            // or 0 to SmUtils.TableHelper.deleteRows.
            DataSet ds = this.getRDStatusByCondi(filterCondiString,balCondiString,statusDate,demandDueDt,orderString,false, yrStartDt);
            DataRow[] rowDemands = ds.Tables[0].Select("TotDmd IS NULL OR TotDmd = 0");
            if (rowDemands.Length > 0)
            {
                SmUtils.TableHelper.deleteRows(rowDemands);
            }
            return ds;
        }


        // getRDStatusByCondi
        private DataSet getRDStatusByCondi(string filterCondiString, string balCondiString, string statusDate, string demandDueDt, string orderString, bool calcPenalInt, string yrStartDt)
        {
            
            DpStatus dpStatus = new DpStatus();
            // Each status row must carry AcParentId, AcmastId, InStAmt and AcSubId, which the loop
            // reads.
            DataSet dsData = dpStatus.getDepositMastStatusWithInstructionByCondi(filterCondiString, balCondiString, statusDate, orderString, yrStartDt);
            dsData.Tables[0].Columns.Add("TotDmd", typeof(decimal));
            dsData.Tables[0].Columns.Add("TotPendingMonth", typeof(decimal));
            dsData.Tables[0].Columns.Add("DueFromDt", typeof(DateTime));
            dsData.Tables[0].Columns.Add("BalPInt", typeof(decimal));
            DepositBase depositBase = new DepositBase();
            decimal pINT = 0;
            decimal receivedPint = 0;
            Account acc = new Account();
            
            // An empty demand date falls back to the status date.
            if (demandDueDt == null || demandDueDt == string.Empty)
            {
                demandDueDt = statusDate;
            }

            foreach (DataRow drow in dsData.Tables[0].Rows)
            {
                DataSet demandds = this.getRdInstallmentDemandStatus(drow["AcParentId"].ToString(), drow["AcmastId"].ToString(), demandDueDt, decimal.Parse(drow["InStAmt"].ToString()),false);

                // A missing demand row records zero demand and zero months and leaves DueFromDt
                // null.
                if (demandds == null || demandds.Tables[0].Rows.Count == 0)
                {
                    drow["TotPendingMonth"] = 0;
                    drow["TotDmd"] = 0;
                }
                else
                {
                    drow["TotDmd"] = demandds.Tables[0].Rows[0]["TotDemand"];
                    drow["TotPendingMonth"] = demandds.Tables[0].Rows[0]["TotNoOfDue"];
                    drow["DueFromDt"] = demandds.Tables[0].Rows[0]["DueFromDt"];
                }

                // Calc PenalInt
                if (calcPenalInt == true)
                {
                    DpStatusProperty dpStatusProperty = new DpStatusProperty();

                    // Super and activity IDs come from the first row of the account's features, so
                    // an account without feature rows throws here.
                    DataSet accfeature = acc.getAcFeature(drow["AcmastId"].ToString());

                    dpStatusProperty.dpAcSuperId = accfeature.Tables[0].Rows[0]["AcSuperId"].ToString();
                    dpStatusProperty.dpAcActId = accfeature.Tables[0].Rows[0]["AcActId"].ToString();
                    dpStatusProperty.dpAcmastId = drow["AcParentID"].ToString();
                    dpStatusProperty.dpAcSubId = drow["AcSubId"].ToString();
                    dpStatusProperty.dpStatusUpToDate = statusDate;
                    dpStatusProperty.dpIntUpToDate = dpStatusProperty.dpStatusUpToDate;
                                        
                    // Balance penal interest is the computed penal amount plus the opening
                    // receivable from getDpOpReceivablePint, minus penal interest already
                    // received. It is stored only when positive and as 0 otherwise; for example,
                    // 120 + 30 - 100 gives 50.
                    pINT = getRDPenalInterestAmount(drow, dpStatusProperty, null);
                    receivedPint = dpStatus.getTotalReceivedPenalInterest(dpStatusProperty);
                                        
                    pINT = pINT + depositBase.getDpOpReceivablePint(dpStatusProperty.dpAcSubId);
                    pINT = pINT - receivedPint;

                    if (pINT > 0)
                    {
                        drow["BalPInt"] = pINT;
                    }
                    else
                    {
                        drow["BalPint"] = 0;
                    }

                }
                else
                {
                    drow["BalPint"] = 0;
                }
            }
            return dsData;
        }


        public decimal getMonthlyProductWiseInterest(DpStatusProperty dpStatusProperty)
        {
            // Interest is computed only for accounts with no demand; any outstanding demand
            // returns 0.
            decimal monthlyInt = 0;
            string acParentId = dpStatusProperty.dpAcmastId;
            string acId = dpStatusProperty.dpAcSubId;
            string reportDt = dpStatusProperty.dpIntUpToDate;

            decimal tDmd = 0;
            //Dmd = DueList

            DataSet ds = this.getRdInstallmentDemandStatus(acParentId, acId, reportDt, 0,false);
            if (ds != null && ds.Tables[0].Rows.Count !=0)
            {
                tDmd = decimal.Parse(ds.Tables[0].Rows[0]["TotDemand"].ToString());
            }

            // TotDmd  == 0 Then Ac has no Dues Then Calc MonthlyInt
            if (tDmd == 0)
            {
                // Get Balance Dt By Month Wise By YearWise
                Loc lcGenLoc = new Loc();
                string bookBeginingDate = lcGenLoc.getBookBeginingDate(dpStatusProperty.dpAcSubLocID);

                DpStatus dpstatus = new DpStatus();
                DataSet dsLedMon = dpstatus.getDpAcMonthWiseTransaction(acParentId, acId, null, reportDt);

                // Column 
                dsLedMon.Tables[0].Columns.Add("Bal", typeof(decimal));
                dsLedMon.Tables[0].Columns.Add("BALSTATUS", typeof(string));

                // runningBal
                UDF lcgenUDF = new UDF();
                // UDF.runningBal is asked to fill the added balance columns of dsLedMon from the
                // month-wise transactions.
                lcgenUDF.runningBal(dsLedMon, "BAL", "BALSTATUS",0);

                // get thareeku
                string strFrdt;
                string strTodt;
                // deposits sums one balance per period and is finally multiplied by the rate and
                // divided by 1200: a total of 120000 at rate 6 gives 600.
                decimal deposits = 0;
                
                // Get Opening balance
                DepositMast depositMast;
                // The opening product from getDpOpProduct seeds the total only for accounts opened
                // on or before the book beginning date; later accounts start from 0.
                if (DateTime.Parse(bookBeginingDate) >= DateTime.Parse(dpStatusProperty.dpAcOpenDate))
                {
                    // Get ProOpening from DADepositMast
                    depositMast = new DepositMast();
                    deposits = depositMast.getDpOpProduct(acId);
                }

                object oMonthBal;
                decimal balance = 0;

                DataSet dsThareeku = BusinessHelper.getThareeku(bookBeginingDate, reportDt);
                foreach (DataRow drThareeku in dsThareeku.Tables[0].Rows)
                {
                    strFrdt = Utility.CleanDate(drThareeku["startdt"].ToString());
                    strTodt = Utility.CleanDate(drThareeku["enddt"].ToString());

                  
                    int yr = DateTime.Parse(strFrdt).Year;
                    int mn = DateTime.Parse(strFrdt).Month;
                    // Each period from getThareeku is matched to ledger rows by the year and month
                    // of its start date.
                    oMonthBal = dsLedMon.Tables[0].Compute("SUM(bal)", "YR =" + yr + " AND MN =" + mn);
                    if (oMonthBal != null && oMonthBal != DBNull.Value)
                    {
                        balance = decimal.Parse(oMonthBal.ToString());
                    }
                    // When a period has no ledger rows, balance keeps the previous period's value,
                    // so an idle month adds the last known balance again.
                    deposits = deposits + balance;
                }

                // Calc MonthlyInt
                monthlyInt = (deposits * dpStatusProperty.dpIntRate) / 1200;
            }
            return monthlyInt;
        }

		/// <summary>
		/// getRdInterestDueList Used in Trans InterestDue
		/// </summary>
		/// <param name="dpIntDueListProperty"></param>
		/// <param name="strLocID"></param>
		/// <param name="aisCustomerID"></param>
		/// <returns></returns>
		public DataSet getRDInterestDueList(DpIntDueListProperty dpIntDueListProperty,string strLocID,string aisCustomerID,string yrStartDt)
		{

			// Get Depositor image with Depo Details
            string condiString = "DepositViewAll.AcParentId ='" + dpIntDueListProperty.dpAcmastID + "'";
				
			// if Branch Selected
			if (!string.IsNullOrEmpty(dpIntDueListProperty.dpLocID) && dpIntDueListProperty.dpLocID != "#ALL")
			{
				// The branch condition is added unless the location is empty or "#ALL".
				condiString = condiString + " AND DepositViewAll.LocId ='" + dpIntDueListProperty.dpLocID + "'";
			}

			DepositMast depositMast = new DepositMast();
			// Only deposits whose ledger balance is non-zero as of dpToDate are listed.
			DataSet dsDpoDetll = depositMast.getDepositMastAllDetailWITHBAL(condiString,"LEDGBALANCE.BAL <> 0",dpIntDueListProperty.dpToDate, yrStartDt);
			
			// Get Balance Int
			DpStatus dpStatus = new DpStatus();
			dpStatus.addStatusColumns(dsDpoDetll.Tables[0]);

			decimal bal;
			DataSet dsStatus;

            //Loop and get
            foreach (DataRow drow in dsDpoDetll.Tables[0].Rows)
            {
                // Status is computed per deposit with dpToDate for both date arguments. Rows with
                // no status keep the values addStatusColumns gave them.
                dsStatus = dpStatus.getDpStatusByID(drow["AcParentId"].ToString(), drow["AcmastId"].ToString(), drow["LocID"].ToString(), dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpToDate, dpIntDueListProperty.dpIntFillType, dpIntDueListProperty.includeEndDt, strLocID, aisCustomerID, yrStartDt);
                if (dsStatus.Tables[0].Rows.Count != 0)
                {
                    //Set Value
                    dpStatus.setDpStatusData(drow, dsStatus.Tables[0].Rows[0]);
                                                        
                    // Set Precission
                    bal = decimal.Parse(drow["_BALINT"].ToString());

                    // A positive _BALINT is rounded to a whole amount with Math.Round's default
                    // half-to-even rule, so 10.5 becomes 10 and 11.5 becomes 12. A zero or
                    // negative balance is stored as 0.
                    if (bal > 0)
                        drow["_BALINT"] = Math.Round(bal);
                    else
                        drow["_BALINT"] = 0;
                }
            }

			// returnDS
			return dsDpoDetll;
		}


        // fillRDShedule
        public void fillRDShedule(DataTable dpIntShdl, DpSheduleProperty dpSheduleProperty)
        {
            // Appends the generated rows to dpIntShdl, each with a new ID from
            // BusinessHelper.NewPrimaryID. The table must have DpIntShdlId, Dt and Amount columns;
            // nothing is saved here.
            DataSet rdShedule = this.getRDShedule(dpSheduleProperty);

            DataRow dr;
            foreach (DataRow in_SHRow in rdShedule.Tables[0].Rows)
            {
                dr = dpIntShdl.NewRow();
                dr["DpIntShdlId"] = BusinessHelper.NewPrimaryID("DpIntShdl");
                dr["Dt"] = in_SHRow["Dt"];
                dr["Amount"] = in_SHRow["Amount"];
                dpIntShdl.Rows.Add(dr);
            }
        }

        // getShedule
        private DataSet getRDShedule(DpSheduleProperty dpSheduleProperty)
        {
            // Emits the start date, then one date per interval before maturity, each carrying the
            // same installment amount.
            DateTime begindt = dpSheduleProperty.intShdlStartdt;
            DateTime enddt = dpSheduleProperty.matDt;

            DataSet dsIn_Sh;
            dsIn_Sh = new DataSet();
            DataTable dtIn_Sh;
            dtIn_Sh = new DataTable();
            dtIn_Sh.Columns.Add("Dt", typeof(DateTime));
            dtIn_Sh.Columns.Add("Amount", typeof(decimal));
            dsIn_Sh.Tables.Add(dtIn_Sh);

            DataRow drIn_sh;
            drIn_sh = dtIn_Sh.NewRow();
            drIn_sh["Dt"] = begindt;
            drIn_sh["Amount"] = dpSheduleProperty.instAmt;
            dtIn_Sh.Rows.Add(drIn_sh);
            DataRow prow = drIn_sh;

            

            DateTime dtCalc = begindt;
            DateTime tempBegindt;
            int intwlPrd = dpSheduleProperty.intwlPrd;
            // Each date is computed from the fixed start date with a growing multiple of the
            // interval, not from the previous date, so month ends do not drift: 31 January plus 1
            // and 2 months gives end of February, then 31 March.
            while (begindt < enddt)
            {
                tempBegindt = begindt;
                switch (dpSheduleProperty.intwlPrdtype)
                {
                    // intwlPrdtype 1 means months, 2 means days and any other value years.
                    case 1:
                        begindt = dtCalc.AddMonths(intwlPrd);
                        break;
                    case 2:
                        begindt = dtCalc.AddDays(intwlPrd);
                        break;
                    default:
                        begindt = dtCalc.AddYears(intwlPrd);
                        break;
                }

                // A date reaching or passing maturity ends the loop without adding a row.
                if (begindt >= enddt)
                {
                    begindt = enddt;
                    break;
                }

                // With isShdlEOM each date moves to its month end, but stays where it was if that
                // month end would pass maturity.
                if (dpSheduleProperty.isShdlEOM == true)
                {
                    if (Utility.isMonthEndDate(begindt) == false)
                    {
                        DateTime Tempdt = begindt;
                        begindt = Utility.getMonthEndDt(begindt);
                        if (begindt > enddt)
                        {
                            begindt = Tempdt;
                        }
                    }
                }

                drIn_sh = dtIn_Sh.NewRow();
                drIn_sh["Dt"] = begindt;
                drIn_sh["Amount"] = dpSheduleProperty.instAmt;
                dtIn_Sh.Rows.Add(drIn_sh);
                prow = drIn_sh;

                intwlPrd = intwlPrd + dpSheduleProperty.intwlPrd;
            }

            return dsIn_Sh;
        }
	}
}
