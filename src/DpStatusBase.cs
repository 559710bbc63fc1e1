/*
 * Computes the status of a single deposit or investment account as of a given date: balance,
 * accrued interest, interest already paid, penal and bonus interest, post-maturity interest and
 * linked interest payable, all written into a one-row DataTable. A public entry builds a
 * DpStatusProperty, then setOutPutDataSet runs three steps in a fixed order.
 * insertCurrentStatusRow writes the identifiers, setOutputRow copies master features and fills
 * gaps in the property, and getDpStatus reads the transactions and chooses an interest method by
 * account type. The property object is the shared state: later steps read, and sometimes
 * overwrite, fields that earlier steps filled. Batch methods repeat this per listing row and copy
 * the results back, and most remaining public methods pass filter strings straight to the data
 * layer.
 */
using System;
using System.Data;
namespace Deposit
{
    using BusinessRules;
    using Common;
    using Deposit.Model;
    using Deposit.DAL;
    using DataAccess;
    using Loan;
    using Loan.DAL;

    /// <summary>
    /// Holds no fields of its own. Everything a status run needs travels in the DpStatusProperty
    /// argument and the output DataRow, and each method creates its own helper and data-access
    /// objects per call, so two calls on one instance do not affect each other.
    /// </summary>
    public abstract class DpStatusBase
    {


        /// <summary>
        /// Builds a DataSet holding one unnamed table whose columns come from
        /// addStatusColsToDataTable; every caller reaches it as Tables[0] and expects exactly one
        /// row to be added later by insertCurrentStatusRow.
        /// </summary>
        private DataSet createOutputDataset()
        {
            DataSet dsOutput = new DataSet();

            DataTable dtblOutput = new DataTable();
            addStatusColsToDataTable(dtblOutput);
            dsOutput.Tables.Add(dtblOutput);
            return dsOutput;
        }
        /// <summary>
        /// Adds the deposit master columns, checking each name first so that a column already
        /// present keeps its existing type, then appends the underscore status columns through
        /// addStatusColumns. That second step has no such check, so this method must run only once
        /// per table; a second call makes DataColumnCollection.Add throw DuplicateNameException.
        /// </summary>
        private void addStatusColsToDataTable(DataTable paraTable)
        {
            if (!paraTable.Columns.Contains(enumDpColums.AcSuperId.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.AcSuperId.ToString(), typeof(string));
            }
            if (!paraTable.Columns.Contains(enumDpColums.AcActId.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.AcActId.ToString(), typeof(string));
            }

            if (!paraTable.Columns.Contains(enumDpColums.AcMastId.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.AcMastId.ToString(), typeof(string));
            }
            if (!paraTable.Columns.Contains(enumDpColums.AcSubId.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.AcSubId.ToString(), typeof(string));
            }

            if (!paraTable.Columns.Contains(enumDpColums.MatDt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.MatDt.ToString(), typeof(DateTime));
            }

            if (!paraTable.Columns.Contains(enumDpColums.DpAmt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.DpAmt.ToString(), typeof(Decimal));
            }

            if (!paraTable.Columns.Contains(enumDpColums.InstAmt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.InstAmt.ToString(), typeof(Decimal));
            }

            if (!paraTable.Columns.Contains(enumDpColums.MatAmt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.MatAmt.ToString(), typeof(decimal));
            }
            if (!paraTable.Columns.Contains(enumDpColums.IntRate.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IntRate.ToString(), typeof(decimal));
            }

            if (!paraTable.Columns.Contains(enumDpColums.IsCalcPint.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IsCalcPint.ToString(), typeof(decimal));
            }

            if (!paraTable.Columns.Contains(enumDpColums.PintRate.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.PintRate.ToString(), typeof(decimal));
            }

            if (!paraTable.Columns.Contains(enumDpColums.IntToPr.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IntToPr.ToString(), typeof(int));
            }


            if (!paraTable.Columns.Contains(enumDpColums.IntFromDt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IntFromDt.ToString(), typeof(DateTime));
            }


            if (!paraTable.Columns.Contains(enumDpColums.IntCalPrdType.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IntCalPrdType.ToString(), typeof(int));
            }

            if (!paraTable.Columns.Contains(enumDpColums.IntRoundOff.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IntRoundOff.ToString(), typeof(decimal));
            }
            // Set outside the Contains check, so a pre-existing IntRoundOff column also gets the
            // zero default; rows created after this start with 0 instead of DBNull until
            // setOutputRow copies the master value over it.
            paraTable.Columns[enumDpColums.IntRoundOff.ToString()].DefaultValue = 0;
          

            if (!paraTable.Columns.Contains(enumDpColums.IsDisInt.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IsDisInt.ToString(), typeof(int));
            }

            if (!paraTable.Columns.Contains(enumDpColums.prdy.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.prdy.ToString(), typeof(int));
            }

            if (!paraTable.Columns.Contains(enumDpColums.prdm.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.prdm.ToString(), typeof(int));
            }


            if (!paraTable.Columns.Contains(enumDpColums.prdd.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.prdd.ToString(), typeof(int));
            }

            if (!paraTable.Columns.Contains(enumDpColums.DiscriIntRate.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.DiscriIntRate.ToString(), typeof(decimal));
            }
            if (!paraTable.Columns.Contains(enumDpColums.IsCalcPint.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.IsCalcPint.ToString(), typeof(int));
            }
            if (!paraTable.Columns.Contains(enumDpColums.CollectorSubId.ToString()))
            {
                paraTable.Columns.Add(enumDpColums.CollectorSubId.ToString(), typeof(string));
            }

            addStatusColumns(paraTable);
        }

        /// <summary>
        /// Adds the computed status columns without checking for existing names, so it throws on a
        /// table that already has any of them. The decimal columns default to 0, which keeps later
        /// decimal.Parse calls on _BalInt, _TotExcessPaidInt and _TotBonusInt (as in
        /// getRenewAcStatus) working when no branch of getDpStatus writes them. Date columns,
        /// TOTSHDLAMT and _INTPAYABLEACMASTID have no default and stay DBNull until set.
        /// </summary>
        public void addStatusColumns(DataTable dtbl)
        {
            dtbl.Columns.Add("_DT", typeof(DateTime));
            dtbl.Columns.Add("_INTUPTODT", typeof(DateTime));
            dtbl.Columns.Add("_INTFROMDT", typeof(DateTime));
            dtbl.Columns.Add("_BOOKBEGDT", typeof(DateTime));
            dtbl.Columns.Add("_TOTINT", typeof(decimal));
            dtbl.Columns["_TOTINT"].DefaultValue = 0;
            dtbl.Columns.Add("_AcBal", typeof(decimal));
            dtbl.Columns["_AcBal"].DefaultValue = 0;
            dtbl.Columns.Add("_Bal", typeof(decimal));
            dtbl.Columns["_Bal"].DefaultValue = 0;
            dtbl.Columns.Add("_TotPaidInt", typeof(decimal));
            dtbl.Columns["_TotPaidINt"].DefaultValue = 0;
            dtbl.Columns.Add("_BalInt", typeof(decimal));
            dtbl.Columns["_BalInt"].DefaultValue = 0;
            dtbl.Columns.Add("_TOTPINT", typeof(decimal));
            dtbl.Columns["_TOTPINT"].DefaultValue = 0;
            dtbl.Columns.Add("_TOTPINTRCVD", typeof(decimal));
            dtbl.Columns["_TOTPINTRCVD"].DefaultValue = 0;
            dtbl.Columns.Add("_BALPINT", typeof(decimal));
            dtbl.Columns["_BALPINT"].DefaultValue = 0;
            dtbl.Columns.Add("_BalTotInt", typeof(decimal));
            dtbl.Columns["_BalTotInt"].DefaultValue = 0;
            dtbl.Columns.Add("_TotExcessPaidInt", typeof(decimal));
            dtbl.Columns["_TotExcessPaidInt"].DefaultValue = 0;
            dtbl.Columns.Add("_TotPaidBonusInt", typeof(decimal));
            dtbl.Columns["_TotPaidBonusInt"].DefaultValue = 0;
            dtbl.Columns.Add("_TotBonusInt", typeof(decimal));
            dtbl.Columns["_TotBonusInt"].DefaultValue = 0;
            dtbl.Columns.Add("NextIntShdlDt", typeof(DateTime));
            dtbl.Columns.Add("TOTSHDLAMT", typeof(decimal));
            dtbl.Columns.Add("PostMatAmount", typeof(decimal));
            dtbl.Columns["PostMatAmount"].DefaultValue = 0;
            dtbl.Columns.Add("_INTPAYABLEACMASTID", typeof(string));
            dtbl.Columns.Add("_INTPAYABLE", typeof(decimal));
            dtbl.Columns["_INTPAYABLE"].DefaultValue = 0;
            dtbl.Columns.Add("_DRUNIT", typeof(int));
            dtbl.Columns["_DRUNIT"].DefaultValue = 0;
            dtbl.Columns.Add("_DRUNITAMOUNT", typeof(decimal));
            dtbl.Columns["_DRUNITAMOUNT"].DefaultValue = 0;
            dtbl.Columns.Add("_UNITRATE", typeof(decimal));
            dtbl.Columns["_UNITRATE"].DefaultValue = 0;
            dtbl.Columns.Add("_UNITINTRATE", typeof(decimal));
            dtbl.Columns["_UNITINTRATE"].DefaultValue = 0;
            dtbl.Columns.Add("_INTDAYS", typeof(int));
            dtbl.Columns["_INTDAYS"].DefaultValue = 0;
            dtbl.Columns.Add("_TOTCURPAIDINT", typeof(decimal));
            dtbl.Columns["_TOTCURPAIDINT"].DefaultValue = 0;
            dtbl.Columns.Add("_LASTDRDATE", typeof(DateTime));
        }

        /// <summary>
        /// Copies a fixed subset of status columns from a computed status row into another row that
        /// carries the same columns, for example a row prepared with addStatusColumns. _INTFROMDT,
        /// _BOOKBEGDT, the unit columns, _TOTCURPAIDINT and _LASTDRDATE are not copied. _BalInt is
        /// passed as a string, and the typed decimal column converts it back on assignment.
        /// </summary>
        public void setDpStatusData(DataRow outputRow, DataRow myDpStatusRow)
        {
            outputRow["_DT"] = myDpStatusRow["_DT"];
            outputRow["_INTUPTODT"] = myDpStatusRow["_INTUPTODT"];
            outputRow["_TOTINT"] = myDpStatusRow["_TOTINT"];
            outputRow["_AcBal"] = myDpStatusRow["_AcBal"];
            outputRow["_Bal"] = myDpStatusRow["_Bal"];
            outputRow["_TotPaidInt"] = myDpStatusRow["_TotPaidInt"];
            outputRow["_BalInt"] = myDpStatusRow["_BalInt"].ToString();
            outputRow["_TOTPINT"] = myDpStatusRow["_TOTPINT"];
            outputRow["_TOTPINTRCVD"] = myDpStatusRow["_TOTPINTRCVD"];
            outputRow["_BALPINT"] = myDpStatusRow["_BALPINT"];
            outputRow["_BalTotInt"] = myDpStatusRow["_BalTotInt"];
            outputRow["_TotExcessPaidInt"] = myDpStatusRow["_TotExcessPaidInt"];
            outputRow["NextIntShdlDt"] = myDpStatusRow["NextIntShdlDt"];
            outputRow["TOTSHDLAMT"] = myDpStatusRow["TOTSHDLAMT"];
            outputRow["PostMatAmount"] = myDpStatusRow["PostMatAmount"];
            outputRow["_INTPAYABLEACMASTID"] = myDpStatusRow["_INTPAYABLEACMASTID"];
            outputRow["_INTPAYABLE"] = myDpStatusRow["_INTPAYABLE"];
            outputRow["_TotBonusInt"] = myDpStatusRow["_TotBonusInt"];
        }

        /// <summary>
        /// The order of the three calls matters. The row needs its identifiers first, setOutputRow
        /// then fills the rate, dates, maturity and location on the property, and getDpStatus reads
        /// those fields. Calling getDpStatus first would make the date parsing inside it fail on
        /// null values.
        /// </summary>
        private void setOutPutDataSet(ref DataSet outputDataSet, DpStatusProperty dpStatusProperty, string strLocID, string aisCustomerID, string yrStartDt)
        {
            DataRow outputRow = insertCurrentStatusRow(ref outputDataSet, dpStatusProperty);
            setOutputRow(outputRow, dpStatusProperty);
            getDpStatus(dpStatusProperty, ref outputRow, strLocID, aisCustomerID, yrStartDt);
        }

        /// <summary>
        /// Loads the deposit master features for dpAcSubId and takes Rows[0], so the sub account
        /// must have a master row. It copies product settings into the output row and completes the
        /// property: it resolves the interest rate, open date, interest start, maturity, location,
        /// interval and calculation types, and the bonus rate.
        /// </summary>
        private void setOutputRow(DataRow outputRow, DpStatusProperty dpStatusProperty)
        {
            DepositMast dpMasterDB = new DepositMast();

            DataSet depositMastDs = dpMasterDB.getDepositMastFeature(dpStatusProperty.dpAcSubId);
            DataRow depositMastrow = depositMastDs.Tables[0].Rows[0];
            outputRow[enumDpColums.IntToPr.ToString()] = depositMastrow[enumDpColums.IntToPr.ToString()];

            outputRow[enumDpColums.DpAmt.ToString()] = depositMastrow[enumDpColums.DpAmt.ToString()];
            outputRow[enumDpColums.InstAmt.ToString()] = depositMastrow[enumDpColums.InstAmt.ToString()];

            outputRow[enumDpColums.MatDt.ToString()] = depositMastrow[enumDpColums.MatDt.ToString()];
            outputRow[enumDpColums.MatAmt.ToString()] = depositMastrow[enumDpColums.MatAmt.ToString()];
            // A separate rule applies when the company setting reads "48". In that case a #PIGMY
            // account keeps whatever dpIntRate the caller supplied, even 0, and every other type
            // takes the master rate only when the caller left the rate at 0.
            if (Settings.companyInfo.aiscustomerID == "48")
            {
                if (dpStatusProperty.dpAcActId == "#PIGMY")
                {
                }
                else
                {
                    if (dpStatusProperty.dpIntRate == 0)
                    {
                        if (depositMastrow[enumDpColums.IntRate.ToString()] == DBNull.Value)
                        {
                            dpStatusProperty.dpIntRate = 0;
                        }
                        else
                        {
                            dpStatusProperty.dpIntRate = decimal.Parse(depositMastrow[enumDpColums.IntRate.ToString()].ToString());
                        }
                    }
                }
            }
            else
            {
                // For all other companies a nonzero rate from the caller always wins. A premature
                // #FD or #CC whose rate is still 0 is left at 0 here instead of taking the
                // master's normal rate.
                if (dpStatusProperty.dpIntRate == 0)
                {
                    if (dpStatusProperty.dpIsPrematurity == 1 && (dpStatusProperty.dpAcActId == "#FD" || dpStatusProperty.dpAcActId == "#CC"))
                    {
                    }
                    else
                    {
                        if (depositMastrow[enumDpColums.IntRate.ToString()] == DBNull.Value)
                        {
                            dpStatusProperty.dpIntRate = 0;
                        }
                        else
                        {
                            dpStatusProperty.dpIntRate = decimal.Parse(depositMastrow[enumDpColums.IntRate.ToString()].ToString());
                        }
                    }
                }
            }
            // The output row records the resolved rate, which may be the caller's rate and not the
            // master's.
            outputRow[enumDpColums.IntRate.ToString()] = dpStatusProperty.dpIntRate;

            outputRow[enumDpColums.IsCalcPint.ToString()] = depositMastrow[enumDpColums.IsCalcPint.ToString()];
            outputRow[enumDpColums.PintRate.ToString()] = depositMastrow[enumDpColums.PintRate.ToString()];
            outputRow[enumDpColums.IntFromDt.ToString()] = depositMastrow[enumDpColums.IntFromDt.ToString()];

            outputRow[enumDpColums.IntCalPrdType.ToString()] = depositMastrow[enumDpColums.IntCalPrdType.ToString()];
            outputRow[enumDpColums.IntRoundOff.ToString()] = depositMastrow[enumDpColums.IntRoundOff.ToString()];
            outputRow[enumDpColums.IsDisInt.ToString()] = depositMastrow[enumDpColums.IsDisInt.ToString()];

            outputRow[enumDpColums.prdy.ToString()] = depositMastrow[enumDpColums.prdy.ToString()];
            outputRow[enumDpColums.prdm.ToString()] = depositMastrow[enumDpColums.prdm.ToString()];
            outputRow[enumDpColums.prdd.ToString()] = depositMastrow[enumDpColums.prdd.ToString()];

            outputRow[enumDpColums.DiscriIntRate.ToString()] = depositMastrow[enumDpColums.DiscriIntRate.ToString()];
            outputRow[enumDpColums.IsCalcPint.ToString()] = depositMastrow[enumDpColums.IsCalcPint.ToString()];
            outputRow[enumDpColums.CollectorSubId.ToString()] = depositMastrow[enumDpColums.CollectorSubId.ToString()];

            // The open date comes from the master Dt column. It is the fallback interest start
            // date below and the from date of the #PIGMY formula in getDpStatus.
            dpStatusProperty.dpAcOpenDate = Utility.CleanDate(depositMastrow[enumDpColums.Dt.ToString()].ToString());
            // A caller-supplied interest start date is kept. Otherwise the master IntFromDt is
            // used, or the open date when that is null, so dpIntFromDate is always set after this
            // method.
            if (dpStatusProperty.dpIntFromDate == null)
            {
                if (depositMastrow[enumDpColums.IntFromDt.ToString()] == DBNull.Value)
                {
                    dpStatusProperty.dpIntFromDate = dpStatusProperty.dpAcOpenDate;
                }
                else
                {
                    dpStatusProperty.dpIntFromDate = Utility.CleanDate(depositMastrow[enumDpColums.IntFromDt.ToString()].ToString());
                }
            }

            // dpMaturityDate changes only when the master has a value; otherwise it keeps whatever
            // the caller set.
            if (depositMastrow[enumDpColums.MatDt.ToString()] != DBNull.Value)
            {
                dpStatusProperty.dpMaturityDate = Utility.CleanDate(depositMastrow[enumDpColums.MatDt.ToString()].ToString());
            }
            // MatAmt, IntwlPrd, IntwlPrdType, IntType and IntCalPrdType are parsed directly, so
            // the master must hold non-null numbers in these columns. DBNull becomes an empty
            // string, which makes the parse throw FormatException.
            dpStatusProperty.dpMatAmt = decimal.Parse(depositMastrow[enumDpColums.MatAmt.ToString()].ToString());

            dpStatusProperty.dpAcSubLocID = depositMastrow["LocId"].ToString();


            dpStatusProperty.dpIntwlPrd = int.Parse(depositMastrow[enumDpColums.IntwlPrd.ToString()].ToString());
            dpStatusProperty.dpIntwlPrdType = int.Parse(depositMastrow[enumDpColums.IntwlPrdType.ToString()].ToString());
            dpStatusProperty.dpIntType = int.Parse(depositMastrow[enumDpColums.IntType.ToString()].ToString());
            dpStatusProperty.dpIntCalPrdType = int.Parse(depositMastrow[enumDpColums.IntCalPrdType.ToString()].ToString());

            // For a premature #FD, a nonzero #CM636 config value replaces the calculation period
            // type with that value minus one. For example, a config of 2 gives type 1, which the
            // CC branch of getInterestByFormula labels simple interest. A config of 0 keeps the
            // master type.
            if (dpStatusProperty.dpIsPrematurity == 1 && dpStatusProperty.dpAcActId == "#FD")
            {
                ConfigMast aConfigMastBl = new ConfigMast();
                int config_M636 = (int)aConfigMastBl.getConfigNByID("#CM636");
                if (config_M636 != 0)
                {
                    dpStatusProperty.dpIntCalPrdType = config_M636 - 1;
                }
            }

            if (depositMastrow.IsNull(enumDpColums.CollectorSubId.ToString()))
            {
                dpStatusProperty.dpCollectorID = null;
            }
            else
            {
                dpStatusProperty.dpCollectorID = depositMastrow["CollectorSubId"].ToString();
            }
            // A bonus rate is filled only for #FD, only when the caller gave none, and only when
            // BonusAplcbl is 1 and the account matured on or before the status date. Both dates
            // are parsed, so the maturity date must be known here.
            if (dpStatusProperty.dpAcActId == "#FD")
            {
                if (dpStatusProperty.dpBonusIntRate == 0)
                {
                    if (int.Parse(depositMastrow["BonusAplcbl"].ToString()) == 1)
                    {
                        if (DateTime.Parse(dpStatusProperty.dpMaturityDate) <= DateTime.Parse(dpStatusProperty.dpStatusUpToDate))
                        {
                            dpStatusProperty.dpBonusIntRate = decimal.Parse(depositMastrow["BonusIntRate"].ToString());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills the balance and interest columns of the output row. It sums transactions into a
        /// balance, sends the seven scheduled or formula-based types (#FD, #CC, #IFD, #ICC, #RD,
        /// #IRD, #PIGMY) through the detailed path, and sends every other type to a
        /// product-specific calculator. Afterwards it looks up the linked interest payable balance.
        /// It can change dpStatusProperty fields (up-to date, rate, prematurity, includeEndDt)
        /// partway through, and later steps in the same call see those changes.
        /// </summary>
        private void getDpStatus(DpStatusProperty dpStatusProperty, ref DataRow outputRow, string strLocID, string aisCustomerID, string yrStartDt)
        {
            // Reads every transaction of this head and sub account whose effect date is on or
            // before the status date; with no extra filter nothing else is excluded.
            DataSet dsDpTran = getVoDepoDetPr(dpStatusProperty);
            decimal decCurBal = 0, decCurDrAmount = 0, decCurCrAmount = 0;
            string strIntUpToDate = null;

            if (dsDpTran.Tables[0].Rows.Count != 0)
            {
                // The "1=1" filter makes Compute sum every row. Compute returns DBNull when no row
                // holds a value, and that case is mapped to 0.
                object objCurDr = dsDpTran.Tables[0].Compute("Sum(Dr)", "1=1");
                object objCurCr = dsDpTran.Tables[0].Compute("Sum(Cr)", "1=1");
                decCurDrAmount = objCurDr == DBNull.Value ? 0 : decimal.Parse(objCurDr.ToString());
                decCurCrAmount = objCurCr == DBNull.Value ? 0 : decimal.Parse(objCurCr.ToString());


                // Investment-type super ids are asset accounts, so the balance is debits minus
                // credits. Deposits use credits minus debits; for example Cr 10000 and Dr 2500
                // give 7500.
                if (dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVINDEPOSITS" || dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVESTMENTS")
                {
                    decCurBal = decCurDrAmount - decCurCrAmount;
                }
                else
                {
                    decCurBal = decCurCrAmount - decCurDrAmount;
                }
                outputRow[enumDpColums._Bal.ToString()] = decCurBal;
            }
            // When both sums are 0, whether because there were no rows or because the amounts are
            // zero, the interest columns are zeroed and everything else is skipped, including the
            // interest payable lookup at the end.
            if (decCurDrAmount == 0 && decCurCrAmount == 0)
            {

                outputRow[enumDpColums._TOTINT.ToString()] = 0;
                outputRow[enumDpColums._BALINT.ToString()] = 0;
                outputRow[enumDpColums._TotPaidInt.ToString()] = 0;
                outputRow[enumDpColums._TOTPINTRCVD.ToString()] = 0;
            }
            else
            {

                ConfigMast acConfigMast = new ConfigMast();

                if (dpStatusProperty.dpCalcInterest)
                {
                    DpInterest dpInterestBl = new DpInterest();
                    decimal decIntPayble = 0;
                    // strIntUpTo starts as the requested interest date. The schedule lookups move
                    // it back to the last schedule date, and its final value is written to
                    // _INTUPTODT.
                    string strIntUpTo = dpStatusProperty.dpIntUpToDate;
                    if (dpStatusProperty.dpAcActId == "#FD"
                        || dpStatusProperty.dpAcActId == "#CC"
                        || dpStatusProperty.dpAcActId == "#IFD"
                        || dpStatusProperty.dpAcActId == "#ICC"
                        || dpStatusProperty.dpAcActId == "#RD"
                        || dpStatusProperty.dpAcActId == "#IRD"
                        || dpStatusProperty.dpAcActId == "#PIGMY")
                    {
                        // For a recurring deposit that is not premature, the total scheduled
                        // instalment amount is fetched first; a premature one keeps decTotShdlAmt
                        // at 0.
                        if (dpStatusProperty.dpAcActId == "#RD" || dpStatusProperty.dpAcActId == "#IRD")
                        {
                            decimal decTotShdlAmt = 0;
                            decIntPayble = 0;
                            if (dpStatusProperty.dpIsPrematurity == 0)
                            {
                                DepositMast obDepositMast = new DepositMast();
                                decTotShdlAmt = obDepositMast.getTotDpSheduleAmount(dpStatusProperty.dpAcSubId, null);
                            }

                            // When the balance covers the whole schedule, or is already 0,
                            // interest is the maturity amount minus the scheduled principal. For
                            // example, MatAmt 13000 with a schedule of 12000 gives 1000. Penal
                            // interest is added only when the product flags IsCalcPint as 1, and
                            // it reads the same transactions.
                            if (dpStatusProperty.dpIsPrematurity == 0 && (decCurBal >= decTotShdlAmt || decCurBal == 0))
                            {
                                outputRow["TOTSHDLAMT"] = decTotShdlAmt;
                                decIntPayble = dpStatusProperty.dpMatAmt - decTotShdlAmt;
                                if (int.Parse(outputRow[enumDpColums.IsCalcPint.ToString()].ToString()) == 1)
                                {
                                    RDBaseBl obRd = new RDBaseBl();
                                    outputRow[enumDpColums._TOTPINT.ToString()] = obRd.getRDPenalInterestAmount(outputRow, dpStatusProperty, dsDpTran);
                                }
                            }
                            else
                            {
                                // A premature or short-paid RD takes interest from the calculation
                                // in DpInterest, using the first result row's INTAMOUNT. An empty
                                // or null result, or a deleted first row, leaves interest at 0.
                                DataSet dsIntPayble = dpInterestBl.getDpIntStatusByDpIntCalcType(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    dpStatusProperty.dpAcSubLocID, dpStatusProperty.dpCollectorID,
                                    dpStatusProperty.dpIntFromDate, dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate);
                                if (dsIntPayble != null && dsIntPayble.Tables[0].Rows.Count != 0)
                                {
                                    if (dsIntPayble.Tables[0].Rows[0].RowState != DataRowState.Deleted)
                                    {
                                        decIntPayble = decimal.Parse(dsIntPayble.Tables[0].Rows[0]["INTAMOUNT"].ToString());
                                    }
                                }
                            }
                        }
                        else if (dpStatusProperty.dpAcActId == "#PIGMY")
                        {
                            decIntPayble = getInterestByFormula(outputRow, dpStatusProperty.dpAcOpenDate, dpStatusProperty, aisCustomerID);
                        }
                        else
                        {
                            // Because the second clause excludes #IFD and #ICC, only #FD and #CC
                            // with a zero balance enter here. These are fully withdrawn accounts,
                            // whose interest stops at the last withdrawal.
                            if ((dpStatusProperty.dpAcActId == "#FD"
                                || dpStatusProperty.dpAcActId == "#CC"
                                || dpStatusProperty.dpAcActId == "#IFD"
                                || dpStatusProperty.dpAcActId == "#ICC") && decCurBal == 0 &&
                                (dpStatusProperty.dpAcActId != "#IFD" && dpStatusProperty.dpAcActId != "#ICC"))
                            {
                                //take special case where interest should be calculated uptoLastDrDt for fully withdrawed accounts
                                DataRow[] drow = dsDpTran.Tables[0].Select("Dr > 0", "EffectDt DESC");
                                // drow[0] is the latest debit by effect date. _LASTDRDATE is
                                // always recorded, but the account is re-treated as premature only
                                // when that debit came before maturity.
                                if (drow.Length > 0)
                                {
                                    strIntUpToDate = Utility.CleanDate(drow[0]["EffectDt"].ToString());
                                    outputRow["_LASTDRDATE"] = strIntUpToDate;
                                    if (DateTime.Parse(strIntUpToDate) < DateTime.Parse(dpStatusProperty.dpMaturityDate))
                                    {
                                        // These writes change the property for the rest of this
                                        // call. Interest now ends at the last debit, schedules are
                                        // ignored, and the rate becomes the one stored on that
                                        // debit row. A rate of 0 falls back to the premature rate,
                                        // and prematurity 1 also suppresses the next-schedule
                                        // lookup further down.
                                        dpStatusProperty.dpIntUpToDate = strIntUpToDate;
                                        dpStatusProperty.dpIntAsPerShedule = false;
                                        dpStatusProperty.dpIntRate = decimal.Parse(drow[0][enumDpColums.IntRate.ToString()].ToString());
                                        dpStatusProperty.dpIsPrematurity = 1;
                                        if (dpStatusProperty.dpIntRate == 0 )
                                        {
                                            InterestDB interestDB = new InterestDB();
                                            dpStatusProperty.dpIntRate = interestDB.getPrematuredIntRate(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId);
                                        }
                                        
                                        if (dpStatusProperty.dpAcActId == "#FD")
                                        {
                                            int config_M636 = (int)acConfigMast.getConfigNByID("#CM636");
                                            if (config_M636 != 0)
                                            {
                                                dpStatusProperty.dpIntCalPrdType = config_M636 - 1;
                                            }
                                        }
                                    }
                                }
                            }

                            // In schedule mode, interest is the sum of schedule amounts up to the
                            // interest date. With includeEndDt, a formula stub is added from the
                            // last schedule date on principal plus that scheduled interest. For
                            // example, DpAmt 10000 with 800 scheduled gives a base of 10800.
                            if (dpStatusProperty.dpIntAsPerShedule)
                            {
                                getInterestByShedule(dpStatusProperty, dpStatusProperty.dpIntUpToDate, ref decIntPayble, ref strIntUpTo);
                                if (dpStatusProperty.includeEndDt)
                                {
                                    decIntPayble += getInterestByFormula(outputRow, strIntUpTo, dpStatusProperty, decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()) + decIntPayble, aisCustomerID);

                                }
                            }
                            else
                            {
                                // A premature account ignores schedules and runs the formula over
                                // the whole period from the interest start date.
                                if (dpStatusProperty.dpIsPrematurity == 1)
                                {
                                    decIntPayble = getInterestByFormula(outputRow, dpStatusProperty.dpIntFromDate, dpStatusProperty, aisCustomerID);
                                }
                                else
                                {
                                    // Not in schedule mode and not premature: interest is split at
                                    // the last schedule date on or before the interest date, with
                                    // scheduled amounts before it and a formula stub after it.
                                    string strIntShdlLastDt = dpInterestBl.getLastDpIntSheduleDt(dpStatusProperty.dpAcSubId, dpStatusProperty.dpIntUpToDate);

                                    // For #CC or #ICC, a last schedule date equal to the interest
                                    // date sets includeEndDt on the property. That makes the stub
                                    // run and also makes getInterestByFormula add one day to its
                                    // end date.
                                    if (dpStatusProperty.dpAcActId == "#CC" || dpStatusProperty.dpAcActId == "#ICC")
                                    {
                                        if (strIntShdlLastDt != null && strIntShdlLastDt != string.Empty)
                                        {
                                            if (DateTime.Parse(strIntShdlLastDt).Equals(DateTime.Parse(dpStatusProperty.dpIntUpToDate)))
                                            {
                                                dpStatusProperty.includeEndDt = true;
                                            }
                                        }
                                    }
                                    // With no schedule rows at all, the whole period comes from
                                    // the formula starting at the interest start date.
                                    if (strIntShdlLastDt == null || strIntShdlLastDt == string.Empty)
                                    {
                                        decIntPayble = getInterestByFormula(outputRow, dpStatusProperty.dpIntFromDate, dpStatusProperty, aisCustomerID);
                                    }

                                    else
                                    {

                                        getInterestByShedule(dpStatusProperty, Utility.CleanDate(strIntShdlLastDt), ref decIntPayble, ref strIntUpTo);

                                        if (dpStatusProperty.includeEndDt)
                                        {
                                            // The cumulative types compound: their stub base is
                                            // principal plus the scheduled interest already
                                            // accrued. The other types use principal alone.
                                            if (dpStatusProperty.dpAcActId == "#CC" || dpStatusProperty.dpAcActId == "#ICC")
                                            {
                                                decIntPayble += getInterestByFormula(outputRow, strIntShdlLastDt, dpStatusProperty, decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()) + decIntPayble, aisCustomerID);
                                            }
                                            else
                                            {
                                                decIntPayble += getInterestByFormula(outputRow, strIntShdlLastDt, dpStatusProperty, decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()), aisCustomerID);
                                            }
                                        }
                                        else
                                        {
                                            // The stub is added only when the interest date is
                                            // after the last schedule date and before maturity.
                                            // strIntUpTo still moves to the requested date
                                            // whenever that date is past the last schedule date,
                                            // even if no stub was added because the account had
                                            // matured.
                                            if (DateTime.Parse(dpStatusProperty.dpIntUpToDate) > DateTime.Parse(strIntShdlLastDt))
                                            {
                                                if (DateTime.Parse(dpStatusProperty.dpIntUpToDate) < DateTime.Parse(dpStatusProperty.dpMaturityDate))
                                                {
                                                    if (dpStatusProperty.dpAcActId == "#CC" || dpStatusProperty.dpAcActId == "#ICC")
                                                    {
                                                        decIntPayble += getInterestByFormula(outputRow, strIntShdlLastDt, dpStatusProperty, decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()) + decIntPayble, aisCustomerID);
                                                    }
                                                    else
                                                    {
                                                        decIntPayble += getInterestByFormula(outputRow, strIntShdlLastDt, dpStatusProperty, decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()), aisCustomerID);
                                                    }
                                                }

                                                strIntUpTo = dpStatusProperty.dpIntUpToDate;
                                            }
                                        }
                                    }
                                }
                            }
                            // For #FD and #CC the computed interest never exceeds the total
                            // scheduled interest; the subtraction simply sets it to that total.
                            // For example, 1200 computed against a schedule total of 1000 gives
                            // 1000.
                            if (dpStatusProperty.dpAcActId == "#FD" || dpStatusProperty.dpAcActId == "#CC")
                            {
                                decimal decTotShdlAmt = dpInterestBl.getDpTotIntSheduleAmount(dpStatusProperty.dpAcSubId, null);

                                if (decIntPayble > decTotShdlAmt)
                                {
                                    decIntPayble -= (decIntPayble - decTotShdlAmt);
                                }
                            }
                        }

                        // Post-maturity interest already booked is added for every type in this
                        // path whenever a maturity date is known, not only when the account has
                        // matured.
                        if (dpStatusProperty.dpMaturityDate != null)
                        {
                            InterestDB interestDB = new InterestDB();
                            decIntPayble += interestDB.getTotPostMatIntAmt(dpStatusProperty.dpAcSubId);
                        }

                        outputRow[enumDpColums._TOTINT.ToString()] = decIntPayble;
                        if (strIntUpTo == null || strIntUpTo == string.Empty)
                        {
                            outputRow["_INTUPTODT"] = DBNull.Value;
                        }
                        else
                        {
                            outputRow["_INTUPTODT"] = strIntUpTo;
                        }
                        decimal decTotPaidInt = 0;
                        decimal decBal = 0;
                        decimal decBalPenalInt = 0;
                        decimal decCurPaidInt = 0;

                        // For #RD the paid figure counts debit-side interest only, plus the
                        // interest transferred to principal up to the interest date. Other types
                        // use debits net of credits.
                        if (dpStatusProperty.dpAcActId == "#RD")
                        {
                            decTotPaidInt = getTotalPaidInterest(dpStatusProperty, strLocID);
                            decTotPaidInt += getTrIntPrinceAmt(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId, dpStatusProperty.dpIntUpToDate);
                        }
                        else
                        {
                            //calc paid interest also wid dest locid
                            decTotPaidInt = getTotalPaidRcvInterest(dpStatusProperty, strLocID, "DRCR");
                        }

                        // Interest paid within the current period is computed only when a from
                        // date is supplied. isCalcCurPaidInt is switched on just around these
                        // calls and off again, so getTotalPaidRcvInterest compares that from date
                        // instead of dpIntFromDate. The flag also travels inside the property
                        // passed to getIntTran.
                        if (dpStatusProperty.dpCurPadiIntFDt != null && dpStatusProperty.dpCurPadiIntFDt != string.Empty)
                        {
                            dpStatusProperty.isCalcCurPaidInt = true;
                            if (dpStatusProperty.dpAcActId == "#RD")
                            {
                                decCurPaidInt = getTotalPaidInterest(dpStatusProperty, strLocID);
                                decCurPaidInt += getTrIntPrinceAmt(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId, dpStatusProperty.dpCurPadiIntFDt, dpStatusProperty.dpIntUpToDate);
                            }
                            else
                            {
                                decCurPaidInt = getTotalPaidRcvInterest(dpStatusProperty, strLocID, "DRCR");
                            }
                            dpStatusProperty.isCalcCurPaidInt = false;
                        }
                        outputRow[enumDpColums._TotPaidInt.ToString()] = decTotPaidInt;
                        outputRow[enumDpColums._TOTCURPAIDINT.ToString()] = decCurPaidInt;



                        decimal decBonusInt = 0;
                        // Bonus is a flat percentage of the current balance less bonus already
                        // paid. For example, a balance of 50000 at rate 1 gives 500, and with 200
                        // paid the remainder is 300.
                        if (dpStatusProperty.dpBonusIntRate > 0)
                        {
                            decimal decTotPaidBonus = getTotalPaidBonusInterest(dpStatusProperty);
                            outputRow[enumDpColums._TotPaidBonusInt.ToString()] = decTotPaidBonus;
                            decBonusInt = decCurBal * dpStatusProperty.dpBonusIntRate / 100;
                            decBonusInt -= decTotPaidBonus;
                            outputRow[enumDpColums._TotBonusInt.ToString()] = decBonusInt;
                        }
                        // Both amounts are read back from the row so that a DBNull in either
                        // counts as 0.
                        decimal tmpTotInt = outputRow[enumDpColums._TOTINT.ToString()] == DBNull.Value ? 0 : decimal.Parse(outputRow[enumDpColums._TOTINT.ToString()].ToString());
                        decTotPaidInt = outputRow[enumDpColums._TotPaidInt.ToString()] == DBNull.Value ? 0 : decimal.Parse(outputRow[enumDpColums._TotPaidInt.ToString()].ToString());
                        // _BalInt is accrued minus paid, floored at 0. The unfloored value plus
                        // bonus is kept for the later steps, and an overpayment is recorded only
                        // beyond 1 unit. For example, accrued 1000 with 1500 paid gives -500:
                        // _BalInt 0 and _TotExcessPaidInt 500. A value of -0.60 records nothing.
                        decBal = tmpTotInt - decTotPaidInt;
                        outputRow[enumDpColums._BalInt.ToString()] = decBal > 0 ? decBal : 0;
                        decBal += decBonusInt;
                        if (decBal < -1)
                        {
                            outputRow[enumDpColums._TotExcessPaidInt.ToString()] = Math.Abs(decBal);
                        }
                        //calculate penal interest
                        decBalPenalInt = getTotalReceivedPenalInterest(dpStatusProperty);
                        outputRow[enumDpColums._TOTPINTRCVD.ToString()] = decBalPenalInt;
                        // Penal due is the computed _TOTPINT, which only the RD branch fills, plus
                        // any opening receivable penal interest. Its balance is due minus
                        // received, floored at 0.
                        decimal decPenalPINT = outputRow["_TOTPINT"] == DBNull.Value ? 0 : decimal.Parse(outputRow["_TOTPINT"].ToString());
                        DepositBase obDepositBase = new DepositBase();
                        decPenalPINT += obDepositBase.getDpOpReceivablePint(dpStatusProperty.dpAcSubId);

                        if (decPenalPINT > decBalPenalInt)
                        {
                            outputRow[enumDpColums._BALPINT.ToString()] = decPenalPINT - decBalPenalInt;
                        }
                        else
                        {
                            outputRow[enumDpColums._BALPINT.ToString()] = 0;
                        }
                        
                        // _BalTotInt is the signed interest balance including bonus, minus
                        // outstanding penal interest, so it can be negative when interest was
                        // overpaid.
                        outputRow[enumDpColums._BalTotInt.ToString()] = decBal - decimal.Parse(outputRow[enumDpColums._BALPINT.ToString()].ToString());

                        // The next schedule date is skipped for premature accounts, including
                        // those flagged premature earlier in this call, and stays DBNull.
                        if (dpStatusProperty.dpIsPrematurity != 1)
                        {
                            string strNextShdlDt = dpInterestBl.getNextDpIntSheduleDt(dpStatusProperty.dpAcSubId, dpStatusProperty.dpIntUpToDate);
                            if (strNextShdlDt == null || strNextShdlDt == string.Empty)
                            {
                                outputRow["NextIntShdlDt"] = DBNull.Value;
                            }
                            else
                            {
                                outputRow["NextIntShdlDt"] = Utility.CleanDate(strNextShdlDt);
                            }
                        }
                        // Post-maturity interest is computed on the current balance, and only when
                        // the caller set dpIsPostMat and both dates are present.
                        if (dpStatusProperty.dpIsPostMat == true)
                        {
                            if (dpStatusProperty.dpMaturityDate != null && dpStatusProperty.dpIntUpToDate != null)
                            {
                                outputRow["PostMatAmount"] = getPostMaturityIntAmount(dpStatusProperty, decCurBal);
                            }
                        }
                    }
                    else
                    {
                        DataSet dsIntPayble = null;

                        // Each remaining product type has its own calculator, and most receive a
                        // location filter built from the account's location. An account type not
                        // listed leaves dsIntPayble null, so no interest column is written for it.
                        switch (dpStatusProperty.dpAcActId)
                        {
                            case "#CD":
                                CDBaseBl obCd = new CDBaseBl();
                                dsIntPayble = obCd.getCDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                  "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                  dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#MATDP":
                                MATDPBaseBl obMatDp = new MATDPBaseBl();
                                dsIntPayble = obMatDp.getMATDPInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                  "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                  dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#MFRFD":
                                MFRFBaseBl obMfrFd = new MFRFBaseBl();
                                dsIntPayble = obMfrFd.getMRRFInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                  "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                  dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#OD":
                                ODBaseBl obOd = new ODBaseBl();
                                dsIntPayble = obOd.getODInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                    dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#PD":
                                PDBaseBl obPd = new PDBaseBl();
                                dsIntPayble = obPd.getPDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                    dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#PFD":
                                PFDBaseBl obPfd = new PFDBaseBl();
                                dsIntPayble = obPfd.getPFDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                    dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#SD":
                                SDBaseBl obSd = new SDBaseBl();
                                dsIntPayble = obSd.getSDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                    dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#SSD":
                                SSDBaseBl obSsd = new SSDBaseBl();
                                dsIntPayble = obSsd.getSSDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                    "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                    dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#TD":
                                TDBaseBl obTd = new TDBaseBl();
                                dsIntPayble = obTd.getTDInterest(dpStatusProperty.dpAcmastId, dpStatusProperty.dpAcSubId,
                                     "DepositViewAll.LocId ='" + dpStatusProperty.dpAcSubLocID + "'", dpStatusProperty.dpIntFromDate,
                                     dpStatusProperty.dpIntUpToDate, dpStatusProperty.dpIntRate, yrStartDt);

                                break;
                            case "#FUD":
                                FUDBaseBl objFud = new FUDBaseBl();
                                dsIntPayble = objFud.getFudInterest(dpStatusProperty);
                                break;

                        }
                        // Only the first result row is used, and only when it has not been
                        // deleted.
                        if (dsIntPayble != null && dsIntPayble.Tables[0].Rows.Count != 0)
                        {
                            if (dsIntPayble.Tables[0].Rows[0].RowState != DataRowState.Deleted)
                            {
                                DataRow dr = dsIntPayble.Tables[0].Rows[0];
                                if (dpStatusProperty.dpAcActId == "#FUD")
                                {
                                    // #FUD results use their own column names and also carry unit
                                    // details; _BALINT is set equal to _TOTINT with no deduction
                                    // for paid interest.
                                    outputRow["_TOTINT"] = dr["_TOTINT"];
                                    outputRow["_BALINT"] = dr["_TOTINT"];
                                    outputRow["_INTFROMDT"] = dr["_INTFDT"];
                                    outputRow["_INTUPTODT"] = dr["_INTUPTODT"];
                                    outputRow["_DRUNIT"] = dr["_DRUNIT"];
                                    outputRow["_DRUNITAMOUNT"] = dr["_DRUNITAMOUNT"];
                                    outputRow["_UNITRATE"] = dr["_UNITRATE"];
                                    outputRow["_UNITINTRATE"] = dr["_CALEDINTRATE"];
                                    outputRow["_INTDAYS"] = dr["_INTDAYS"];
                                }
                                else
                                {
                                    // The other product results also set balance interest equal to
                                    // the full AMOUNT, and _INTUPTODT receives the requested
                                    // interest date unchanged.
                                    outputRow["_TOTINT"] = dr["AMOUNT"];
                                    outputRow["_BALINT"] = dr["AMOUNT"];
                                    outputRow["_INTFROMDT"] = dr["_INTFROMDT"];
                                    outputRow["_BOOKBEGDT"] = dr["_BOOKBEGDT"];
                                    outputRow["_INTUPTODT"] = strIntUpTo;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // When the caller did not ask for interest, only paid interest and received
                    // penal interest are filled.
                    outputRow[enumDpColums._TotPaidInt.ToString()] = getTotalPaidRcvInterest(dpStatusProperty, strLocID, "DRCR");
                    outputRow[enumDpColums._TOTPINTRCVD.ToString()] = getTotalReceivedPenalInterest(dpStatusProperty);
                }
                //into payable is only account head of loanas per user config.
                string strConfigVal = acConfigMast.getAcConfigSByAcMastID("#CM522", dpStatusProperty.dpAcmastId);

                // With no #CM522 value for this head, interest payable is 0 and
                // _INTPAYABLEACMASTID stays DBNull. Otherwise it is the closing balance, up to the
                // status date, of the configured account linked to this head and sub account.
                if (strConfigVal == null || strConfigVal == string.Empty)
                {
                    outputRow[enumDpColums._INTPAYABLE.ToString()] = 0;
                }
                else
                {
                    outputRow[enumDpColums._INTPAYABLEACMASTID.ToString()] = strConfigVal;
                    BusinessRules.Account obAc = new BusinessRules.Account();
                    outputRow[enumDpColums._INTPAYABLE.ToString()] =
                        obAc.getLinkedAcClBal("AcmastId ='" + strConfigVal + "' AND AcHeadId ='" + dpStatusProperty.dpAcmastId + "' AND AcSubId ='" + dpStatusProperty.dpAcSubId + "'",
                         "Dt <='" + dpStatusProperty.dpStatusUpToDate + "'",
                        "#ALL", "#ALL");
                }
            }

        }


        /// <summary>
        /// Uses the row's DpAmt as principal, so that column must be non-null; DBNull would make
        /// the parse throw.
        /// </summary>
        private decimal getInterestByFormula(DataRow outputRow, string paraFromDt, DpStatusProperty dpStatusProperty, string aisCustomerID)
        {
            return getInterestByFormula(outputRow, paraFromDt, dpStatusProperty,
                decimal.Parse(outputRow[enumDpColums.DpAmt.ToString()].ToString()), aisCustomerID);
        }
        /// <summary>
        /// Computes interest for one period ending at dpIntUpToDate, adding a day when includeEndDt
        /// is set so the end date counts. It chooses a method by account type and finally rounds by
        /// the row's IntRoundOff. It writes several fields back into dpStatusProperty, and those
        /// writes persist for the rest of the status run.
        /// </summary>
        private decimal getInterestByFormula(DataRow outputRow, string paraFromDt, DpStatusProperty dpStatusProperty, decimal decDpAmt, string aisCustomerID)
        {
            decimal decTotInt = 0;
            DateTime datFrom = DateTime.Parse(paraFromDt);
            DateTime datUpTo = DateTime.Parse(dpStatusProperty.dpIntUpToDate);
            if (dpStatusProperty.includeEndDt)
            {
                datUpTo = datUpTo.AddDays(1);
            }
            switch (dpStatusProperty.dpAcActId)
            {
                case "#FD":
                case "#IFD":
                    // Interest for #FD and #IFD never runs past maturity, so the end date is
                    // capped there; the maturity date must therefore be set.
                    if (datUpTo > DateTime.Parse(dpStatusProperty.dpMaturityDate))
                    {
                        datUpTo = DateTime.Parse(dpStatusProperty.dpMaturityDate);
                    }

                    FDBaseBl obFd = new FDBaseBl();

                    // A premature deposit is always treated as interest type 0, and this change
                    // stays on the property for every later call.
                    if (dpStatusProperty.dpIsPrematurity == 1)
                    {
                        dpStatusProperty.dpIntType = 0;
                    }

                    if (dpStatusProperty.dpIntType == 1)
                    {
                        // A yearly interval is converted to months once and its type set to 1, so
                        // a later call does not convert it again. For example, 2 years becomes 24
                        // months.
                        if (dpStatusProperty.dpIntwlPrdType == 0)
                        {
                            dpStatusProperty.dpIntwlPrd = dpStatusProperty.dpIntwlPrd * 12;
                            dpStatusProperty.dpIntwlPrdType = 1;
                        }
                        // The elapsed months are measured to the requested interest date, before
                        // any cap or added day.
                        int monDiff = Utility.monthDifference(datFrom, DateTime.Parse(dpStatusProperty.dpIntUpToDate));

                        // While the interval is longer than the elapsed months the FD formula
                        // applies; otherwise the CC formula is used. For example, a 12-month
                        // interval with 8 months elapsed uses the FD formula.
                        if (dpStatusProperty.dpIntwlPrd > monDiff)
                        {
                            decTotInt = obFd.getFDInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo, dpStatusProperty.dpIntCalPrdType,
                                dpStatusProperty.dpIsDicountedInt, DateTime.Parse(dpStatusProperty.dpIntFromDate), DateTime.Parse(dpStatusProperty.dpMaturityDate));
                        }
                        else
                        {
                            CCBaseBl obCC = new CCBaseBl();
                            decTotInt = obCC.getCCInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo, dpStatusProperty.dpIntwlPrd, dpStatusProperty.dpIntwlPrdType);
                        }
                    }
                    else
                    {
                        decTotInt = obFd.getFDInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo, dpStatusProperty.dpIntCalPrdType,
                               dpStatusProperty.dpIsDicountedInt, DateTime.Parse(dpStatusProperty.dpIntFromDate), DateTime.Parse(dpStatusProperty.dpMaturityDate));
                    }

                    break;
                case "#CC":
                case "#ICC":
                    if (datUpTo > DateTime.Parse(dpStatusProperty.dpMaturityDate))
                    {
                        datUpTo = DateTime.Parse(dpStatusProperty.dpMaturityDate);
                    }
                    bool binCalcInt = true;
                    // For a premature cumulative deposit, calc type 2 keeps normal compounding.
                    // Type 3 switches to simple interest only when the withdrawal falls within one
                    // year of the interest start, so a withdrawal at 9 months is simple and one at
                    // 14 months compounds. Any other type always switches to simple interest.
                    if (dpStatusProperty.dpIsPrematurity == 1 && dpStatusProperty.cCPreMatIntCalcType != 2)
                    {
                        FDBaseBl tmpFd = new FDBaseBl();
                        if (dpStatusProperty.cCPreMatIntCalcType == 3)
                        {
                            DateTime matureDt = DateTime.Parse(dpStatusProperty.dpIntFromDate).AddYears(1);
                            if (datUpTo < matureDt)
                            {
                                dpStatusProperty.dpIntCalPrdType = 1;//simple int
                                decTotInt = tmpFd.getFDInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo,
                                    dpStatusProperty.dpIntCalPrdType, dpStatusProperty.dpIsDicountedInt,
                                    DateTime.Parse(dpStatusProperty.dpIntFromDate), DateTime.Parse(dpStatusProperty.dpMaturityDate));
                                binCalcInt = false;
                            }
                        }
                        else
                        {
                            dpStatusProperty.dpIntCalPrdType = 1;//simple int
                            decTotInt = tmpFd.getFDInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo,
                                dpStatusProperty.dpIntCalPrdType, dpStatusProperty.dpIsDicountedInt,
                                DateTime.Parse(dpStatusProperty.dpIntFromDate), DateTime.Parse(dpStatusProperty.dpMaturityDate));
                            binCalcInt = false;
                        }
                    }
                    // Reached when nothing above computed interest, that is a mature account, calc
                    // type 2, or calc type 3 past one year.
                    if (binCalcInt == true)
                    {
                        CCBaseBl obCC = new CCBaseBl();
                        decTotInt = obCC.getCCInterest(decDpAmt, dpStatusProperty.dpIntRate, datFrom, datUpTo, dpStatusProperty.dpIntwlPrd, dpStatusProperty.dpIntwlPrdType);
                    }
                    break;
                case "#RD":
                case "#IRD":
                    // The RD formula reads MATDT and TOTSHDLAMT from the output row, so both must
                    // already hold values. The end date is maturity, and dpIntUpToDate and
                    // includeEndDt are not used.
                    DateTime datMature = DateTime.Parse(outputRow["MATDT"].ToString());
                    RDBaseBl obRd = new RDBaseBl();
                    decTotInt = obRd.getRDInterest(decDpAmt, decimal.Parse(outputRow["TOTSHDLAMT"].ToString()),
                        dpStatusProperty.dpIntRate, datFrom, datMature);
                    break;
                case "#PIGMY":
                    PIGMYBaseBl obPigmy = new PIGMYBaseBl();
                    // The pigmy calculator works from the property alone and ignores the dates
                    // passed in. The row's IntRate is then back-filled from the property's rate
                    // when the row's rate is empty or 0.
                    decTotInt = obPigmy.getPigmyInterest(dpStatusProperty);
                    if (outputRow.IsNull(enumDpColums.IntRate.ToString()) || decimal.Parse(outputRow[enumDpColums.IntRate.ToString()].ToString()) == 0)
                    {
                        outputRow[enumDpColums.IntRate.ToString()] = dpStatusProperty.dpIntRate;
                    }
                    break;
            }

            // Every type, including one that matches no case and stays 0, is rounded using the
            // row's IntRoundOff.
            decimal decIntRoundOff = decimal.Parse(outputRow[enumDpColums.IntRoundOff.ToString()].ToString());
            decTotInt = Utility.roundByPaisa(decTotInt, decIntRoundOff);
            return decTotInt;
        }

        /// <summary>
        /// Returns, through the ref parameters, the total schedule amount and the latest schedule
        /// date on or before paraDate. An empty result leaves both caller values unchanged, a null
        /// date keeps the caller's up-to date, and a null amount gives 0.
        /// </summary>
        private void getInterestByShedule(DpStatusProperty dpStatusProperty, string paraDate,
            ref decimal intPaybleAmount, ref string intUptoDate)
        {
            DpInterest obDpInterest = new DpInterest();
            DataSet dsIntShdl = obDpInterest.getDpIntSheduleMaxDtSumAmount(dpStatusProperty.dpAcSubId, paraDate);
            if (dsIntShdl.Tables[0].Rows.Count != 0)
            {
                if (dsIntShdl.Tables[0].Rows[0][enumDpColums.DT.ToString()] != DBNull.Value)
                {
                    intUptoDate = Utility.CleanDate(dsIntShdl.Tables[0].Rows[0][enumDpColums.DT.ToString()].ToString());
                }

                intPaybleAmount = dsIntShdl.Tables[0].Rows[0]["Amount"] == DBNull.Value ? 0 : decimal.Parse(dsIntShdl.Tables[0].Rows[0]["Amount"].ToString());

            }
        }

        /// <summary>
        /// "DR" gives the paid side only; see getTotalPaidRcvInterest.
        /// </summary>
        private decimal getTotalPaidInterest(DpStatusProperty dpStatusProperty, string strLocID)
        {
            return getTotalPaidRcvInterest(dpStatusProperty, strLocID, "DR");
        }
        /// <summary>
        /// "CR" gives the reversed or received side only.
        /// </summary>
        private decimal getTotalRcvdInterest(DpStatusProperty dpStatusProperty, string strLocID)
        {
            return getTotalPaidRcvInterest(dpStatusProperty, strLocID, "CR");
        }

        /// <summary>
        /// Sums the normal-interest transactions. For investment super ids Dr and Cr are swapped,
        /// so "paid" always means interest given out from this account's side. "DR" returns the
        /// paid side, "CR" returns the other side, and any other flag such as "DRCR" returns the
        /// net; for example Dr 1200 and Cr 200 give 1000.
        /// </summary>
        private decimal getTotalPaidRcvInterest(DpStatusProperty dpStatusProperty, string strLocID, string drcrflag)
        {
            DpInterest dpIntbl = new DpInterest();
            DataSet intDetails = dpIntbl.getIntTran(dpStatusProperty, "#INT-NORMAL");
            decimal dcDrAmt = 0;
            decimal dcCrAmt = 0;
            decimal dcIntPaid = 0;
            string strBookbegDt;
            if (intDetails.Tables[0].Rows.Count != 0)
            {
                object objDrAmt, objCrAmt;

                if (dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVINDEPOSITS"
                    || dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVESTMENTS")
                {
                    objDrAmt = intDetails.Tables[0].Compute("Sum(Cr)", "1=1");
                    objCrAmt = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                }
                else
                {
                    objDrAmt = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                    objCrAmt = intDetails.Tables[0].Compute("Sum(CR)", "1=1");
                }
                dcDrAmt = objDrAmt == DBNull.Value ? 0 : decimal.Parse(objDrAmt.ToString());
                dcCrAmt = objCrAmt == DBNull.Value ? 0 : decimal.Parse(objCrAmt.ToString());

                switch (drcrflag)
                {
                    case "DR":
                        dcIntPaid = dcDrAmt;
                        break;
                    case "CR":
                        dcIntPaid = dcCrAmt;
                        break;
                    default:
                        dcIntPaid = dcDrAmt - dcCrAmt;
                        break;
                }
            }
            //calc opening dr or cr
            if (string.IsNullOrEmpty(dpStatusProperty.dpAcSubLocID))
            {
                SubAccount scAccount = new SubAccount();
                dpStatusProperty.dpAcSubLocID = scAccount.getLocID(dpStatusProperty.dpAcSubId);
            }
            // strLocID must be non-null because Equals is called on it. The current location's
            // book begin date comes from Settings, and any other location's date is looked up.
            if (strLocID.Equals(dpStatusProperty.dpAcSubLocID))
            {
                strBookbegDt = Settings.locationInfo.bookBeginDT;
            }
            else
            {
                Loc locBl = new Loc();
                strBookbegDt = locBl.getBookBeginingDate(dpStatusProperty.dpAcSubLocID);
            }
            // Paid interest held as an opening figure is added for "DR" and "DRCR" only when the
            // period being measured starts before the book begin date. That start is the
            // current-paid from date while isCalcCurPaidInt is on, and dpIntFromDate otherwise.
            // Both are parsed, so setOutputRow must have run first.
            if (drcrflag == "DR" || drcrflag == "DRCR")
            {
                DepositBase depositBase = new DepositBase();
                if (dpStatusProperty.isCalcCurPaidInt == true && dpStatusProperty.dpCurPadiIntFDt != null && dpStatusProperty.dpCurPadiIntFDt != string.Empty)
                {
                    if (DateTime.Parse(dpStatusProperty.dpCurPadiIntFDt) < DateTime.Parse(strBookbegDt))
                    {
                        dcIntPaid += depositBase.getDpOpPaidInt(dpStatusProperty.dpAcSubId);
                    }
                }
                else
                {
                    if (DateTime.Parse(dpStatusProperty.dpIntFromDate) < DateTime.Parse(strBookbegDt))
                    {
                        dcIntPaid += depositBase.getDpOpPaidInt(dpStatusProperty.dpAcSubId);
                    }
                }
            }
            return dcIntPaid;

        }
        /// <summary>
        /// Bonus interest paid is net debits for deposits. For #ACMASINVINDEPOSITS alone the sides
        /// are swapped; unlike the normal-interest sum, #ACMASINVESTMENTS is not included in that
        /// swap.
        /// </summary>
        private decimal getTotalPaidBonusInterest(DpStatusProperty dpStatusProperty)
        {
            DpInterest dpIntbl = new DpInterest();
            DataSet intDetails = dpIntbl.getIntTran(dpStatusProperty, "#INT-BONUS");
            decimal dcDrAmt = 0;
            decimal dcCrAmt = 0;
            decimal dcIntPaid = 0;
            if (intDetails.Tables[0].Rows.Count != 0)
            {
                if (dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVINDEPOSITS")
                {
                    object objDrAmt = intDetails.Tables[0].Compute("Sum(Cr)", "1=1");
                    object objCrAmt = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                    dcDrAmt = objDrAmt == DBNull.Value ? 0 : decimal.Parse(objDrAmt.ToString());
                    dcCrAmt = objCrAmt == DBNull.Value ? 0 : decimal.Parse(objCrAmt.ToString());
                    dcIntPaid = dcDrAmt - dcCrAmt;
                }
                else
                {
                    object objPaid = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                    object objBack = intDetails.Tables[0].Compute("Sum(Cr)", "1=1");
                    dcIntPaid = (objPaid == DBNull.Value ? 0 : decimal.Parse(objPaid.ToString())) - (objBack == DBNull.Value ? 0 : decimal.Parse(objBack.ToString()));
                }
            }
            return dcIntPaid;
        }
        /// <summary>
        /// Net penal interest received: credits minus debits for deposits, or debits minus credits
        /// for #ACMASINVINDEPOSITS. For example Cr 300 and Dr 50 give 250. With no transactions it
        /// returns 0.
        /// </summary>
        public decimal getTotalReceivedPenalInterest(DpStatusProperty dpStatusProperty)
        {
            DpInterest dpIntbl = new DpInterest();
            DataSet intDetails = dpIntbl.getIntTran(dpStatusProperty, "#INT-PENAL");
            decimal dcDrAmt = 0;
            decimal dcCrAmt = 0;
            decimal dcIntPaid = 0;
            if (intDetails.Tables[0].Rows.Count != 0)
            {
                if (dpStatusProperty.dpAcSuperId.ToUpper() == "#ACMASINVINDEPOSITS")
                {
                    object objDrAmt = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                    object objCrAmt = intDetails.Tables[0].Compute("Sum(Cr)", "1=1");
                    dcDrAmt = objDrAmt == DBNull.Value ? 0 : decimal.Parse(objDrAmt.ToString());
                    dcCrAmt = objCrAmt == DBNull.Value ? 0 : decimal.Parse(objCrAmt.ToString());
                    dcCrAmt = dcDrAmt - dcCrAmt;
                }
                else
                {
                    object objDrAmt = intDetails.Tables[0].Compute("Sum(Dr)", "1=1");
                    object objCrAmt = intDetails.Tables[0].Compute("Sum(Cr)", "1=1");
                    dcDrAmt = objDrAmt == DBNull.Value ? 0 : decimal.Parse(objDrAmt.ToString());
                    dcCrAmt = objCrAmt == DBNull.Value ? 0 : decimal.Parse(objCrAmt.ToString());
                    dcCrAmt = dcCrAmt - dcDrAmt;
                }
            }
            return dcCrAmt;
        }
        /// <summary>
        /// Simple interest on dpAmount at the annual post-maturity rate for the days from maturity
        /// to the interest date; dividing by 36500 combines percent and a 365-day year. For
        /// example, 10000 at 6 for 30 days gives 49.315…, rounded to 49.32. An interest date before
        /// maturity makes the day count, and so the result, negative.
        /// </summary>
        private decimal getPostMaturityIntAmount(DpStatusProperty dpStatusProperty, decimal dpAmount)
        {
            decimal decPostMaturityInt = 0;

            DateTime datMature = DateTime.Parse(dpStatusProperty.dpMaturityDate);
            DateTime datUpTo = DateTime.Parse(dpStatusProperty.dpIntUpToDate);
            int dayDiff = Utility.dayDifference(datMature, datUpTo);
            decPostMaturityInt = (dpAmount * dpStatusProperty.dpPostMatIntRate * dayDiff) / 36500;

            decPostMaturityInt = Math.Round(decPostMaturityInt, 2);
            return decPostMaturityInt;
        }
        #region Public Methods

        /// <summary>
        /// Computes only penal interest up to a date. It builds a minimal property from the account
        /// features, which need at least one row, and runs setOutputRow without getDpStatus. Only
        /// #RD computes a penal amount; other types start at 0, so their balance is opening
        /// receivable minus received. For example, 150 computed plus 50 opening minus 120 received
        /// gives 80, and the result is floored at 0.
        /// </summary>
        public DataSet getPenalInterestAmount(string acmastID, string acSubID, string intUptoDate)
        {
            BusinessRules.Account obAc = new BusinessRules.Account();
            DataSet ds = obAc.getAcFeature(acmastID);
            DpStatusProperty dpStatus = new DpStatusProperty();
            dpStatus.dpAcSuperId = ds.Tables[0].Rows[0]["AcSuperId"].ToString();
            dpStatus.dpAcActId = ds.Tables[0].Rows[0]["AcActId"].ToString();
            dpStatus.dpAcmastId = acmastID;
            dpStatus.dpAcSubId = acSubID;
            dpStatus.dpStatusUpToDate = Utility.CleanDate(intUptoDate);
            dpStatus.dpIntUpToDate = dpStatus.dpStatusUpToDate;

            DataSet outputDataSet = createOutputDataset();
            DataRow outputRow = insertCurrentStatusRow(ref outputDataSet, dpStatus);
            setOutputRow(outputRow, dpStatus);
            decimal decPint = 0;
            switch (dpStatus.dpAcActId)
            {
                case "#RD":
                    DateTime datMature = DateTime.Parse(outputRow["MatDt"].ToString());
                    // For a matured RD, when #CM672 is 1, penal interest is counted only up to
                    // maturity. The transaction set passed is null.
                    if (datMature <= DateTime.Parse(intUptoDate))
                    {
                        ConfigMast acConfigMast = new ConfigMast();
                        if ((int)acConfigMast.getConfigNByID("#CM672") == 1)
                        {
                            dpStatus.dpIntUpToDate = Utility.CleanDate(datMature.ToString());
                        }
                    }
                    RDBaseBl obRD = new RDBaseBl();
                    decPint = obRD.getRDPenalInterestAmount(outputRow, dpStatus, null);
                    break;
                default:
                    break;
            }
            outputRow[enumDpColums._TOTPINT.ToString()] = decPint;
            decimal decPintRcvd = getTotalReceivedPenalInterest(dpStatus);
            outputRow[enumDpColums._TOTPINTRCVD.ToString()] = decPintRcvd;
            DepositBase obDep = new DepositBase();
            decPint += obDep.getDpOpReceivablePint(dpStatus.dpAcSubId);
            decPint -= decPintRcvd;
            outputRow[enumDpColums._BALPINT.ToString()] = decPint > 0 ? decPint : 0;
            return outputDataSet;
        }

        /// <summary>
        /// The caller must supply a prepared property: identifiers, dates, dpCalcInterest and the
        /// mode flags are used as given.
        /// </summary>
        public DataSet getDpStatusByStatusProperty(DpStatusProperty dpStatusProperty, string strLocID, string aisCustomerID, string yrStartDt)
        {
            DataSet outputDataSet = createOutputDataset();
            setOutPutDataSet(ref outputDataSet, dpStatusProperty, strLocID, aisCustomerID, yrStartDt);
            return outputDataSet;
        }

        /// <summary>
        /// Builds the property for one account and always asks for interest. An empty interest date
        /// falls back to the status date, intProcessType 1 selects the formula while any other
        /// value selects schedules, and a non-empty strCurIntPaidFDT also fills _TOTCURPAIDINT.
        /// </summary>
        public DataSet getDpStatusByID(string acmastID, string acSubID, string acSubLocID,
            string statusUpToDate, string intUptoDate, int intProcessType, bool includeEndDt, string strLocID,
            string aisCustomerID, string yrStartDt, string strCurIntPaidFDT)
        {
            DataSet outputDataSet = createOutputDataset();
            BusinessRules.Account obAc = new BusinessRules.Account();
            DataSet ds = obAc.getAcFeature(acmastID);
            DpStatusProperty dpStatus = new DpStatusProperty();
            dpStatus.dpAcSuperId = ds.Tables[0].Rows[0]["AcSuperId"].ToString();
            dpStatus.dpAcActId = ds.Tables[0].Rows[0]["AcActId"].ToString();
            dpStatus.dpAcmastId = acmastID;
            dpStatus.dpAcSubId = acSubID;
            dpStatus.dpAcSubLocID = acSubLocID;
            dpStatus.dpStatusUpToDate = Utility.CleanDate(statusUpToDate);
            dpStatus.dpCalcInterest = true;
            if (intUptoDate == null || intUptoDate == string.Empty)
            {
                dpStatus.dpIntUpToDate = dpStatus.dpStatusUpToDate;
            }
            else
            {
                dpStatus.dpIntUpToDate = Utility.CleanDate(intUptoDate);
            }

            if (intProcessType == 1)
            {
                dpStatus.dpIntAsPerShedule = false;
            }
            else
            {
                dpStatus.dpIntAsPerShedule = true;
            }

            dpStatus.includeEndDt = includeEndDt;
            dpStatus.dpCurPadiIntFDt = strCurIntPaidFDT;
            setOutPutDataSet(ref outputDataSet, dpStatus, strLocID, aisCustomerID, yrStartDt);
            return outputDataSet;
        }

        /// <summary>
        /// Same as the full overload, without a current-paid-interest from date.
        /// </summary>
        public DataSet getDpStatusByID(string acmastID, string acSubID, string acSubLocID,
            string statusUpToDate, string intUptoDate, int intProcessType, bool includeEndDt, string strLocID,
            string aisCustomerID, string yrStartDt)
        {
            return getDpStatusByID(acmastID, acSubID, acSubLocID, statusUpToDate, intUptoDate,
                intProcessType, includeEndDt, strLocID, aisCustomerID, yrStartDt, null);
        }

        ///<summary>
        ///insert required rows and datas to status datatable
        ///</summary>
        private DataRow insertCurrentStatusRow(ref DataSet outputDataSet, DpStatusProperty dpStatusProperty)
        {
            // The row is added to the table before any calculated field is written, so later
            // writes land on the live row. AcceptChanges resets its state to Unchanged, and _Dt
            // carries the status date.
            DataRow outputRow = outputDataSet.Tables[0].NewRow();
            outputRow[enumDpColums.AcSuperId.ToString()] = dpStatusProperty.dpAcSuperId;
            outputRow[enumDpColums.AcActId.ToString()] = dpStatusProperty.dpAcActId;
            outputRow[enumDpColums.AcMastId.ToString()] = dpStatusProperty.dpAcmastId;
            outputRow[enumDpColums.AcSubId.ToString()] = dpStatusProperty.dpAcSubId;
            outputRow[enumDpColums._Dt.ToString()] = dpStatusProperty.dpStatusUpToDate;
            outputDataSet.Tables[0].Rows.Add(outputRow);
            outputDataSet.AcceptChanges();
            return outputRow;
        }

        public DataSet getVoDepoDetPr(DpStatusProperty dpStatusProperty, string extrafilterCondi)
        {
            // Builds a filter for this head and sub account, limited to effect dates on or before
            // the status date when one is set, with any extra condition ANDed on the end.
            string strCondi = "AcmastId ='" + dpStatusProperty.dpAcmastId + "' AND AcSubId ='" + dpStatusProperty.dpAcSubId + "'";
            if (dpStatusProperty.dpStatusUpToDate != null && dpStatusProperty.dpStatusUpToDate != string.Empty)
            {
                strCondi += " AND EffectDt <='" + Utility.CleanDate(dpStatusProperty.dpStatusUpToDate) + "'";
            }
            if (extrafilterCondi != null)
            {
                strCondi += " AND " + extrafilterCondi;
            }
            // No ordering is requested, so callers needing the latest row sort it themselves, as
            // the withdrawal lookup in getDpStatus does.
            return getVoDepoDetPrByCondi(strCondi, string.Empty);
        }
        public DataSet getVoDepoDetPr(DpStatusProperty dpStatusProperty)
        {
            return getVoDepoDetPr(dpStatusProperty, null);
        }
        private DataSet getVoDepoDetPrByCondi(string paraCondition, string paraOrderCondition)
        {
            // Passes the condition straight to the data layer.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getVoDepoDetPrByCondi(paraCondition, paraOrderCondition);
        }

        public DataSet getVoDepoDetCommissionByCondi(string paraCondition, string paraOrderCondition)
        {
            // Commission rows come straight from the data layer using the caller's condition and
            // ordering.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getVoDepoDetCommissionByCondi(paraCondition, paraOrderCondition);
        }

        /// <summary>
        /// Lists a party's deposits opened on or before the date, across all balance states and
        /// including closed dates. Each row then gets a formula-mode status.
        /// </summary>
        public DataSet getAssetByPartyMastID(string paraPartymastID, string paraStatusUpToDate, string strLocID, string aisCustomerID, string yrStartDt)
        {
            DpStatus dpStatus = new DpStatus();
            string strCondi = "DepositViewAll.PartyMastId ='" + paraPartymastID + "' AND DepositViewAll.ACOPENDT <='" + paraStatusUpToDate + "'";
            DataSet dsDpMast = dpStatus.getDepositMastStatusByCondi(strCondi, "#ALL", paraStatusUpToDate, null, false, yrStartDt, true);
            setDepositAdditionalStatus(dsDpMast, paraStatusUpToDate, strLocID, 1, aisCustomerID, yrStartDt);
            return dsDpMast;
        }

        public DataSet getAssetByMemID(string paraMemID, string paraStatusUpToDate, string strLocId, string aisCustomerID, string yrStartDt)
        {
            // Same as the party version but filtered by member id.
            DpStatus dpStatus = new DpStatus();
            string strCondi = "DepositViewAll.MemId ='" + paraMemID + "' AND DepositViewAll.ACOPENDT <='" + paraStatusUpToDate + "'";
            DataSet dsDpMast = dpStatus.getDepositMastStatusByCondi(strCondi, "#ALL", paraStatusUpToDate, null, false, yrStartDt, true);
            setDepositAdditionalStatus(dsDpMast, paraStatusUpToDate, strLocId, 1, aisCustomerID, yrStartDt);
            return dsDpMast;
        }


        ///<Summary>
        ///set additional status infomations to datatable
        ///</Summary>
        private void setDepositAdditionalStatus(DataSet dpAssetDs, string paraStatusUpToDate, string strLocID, int intProcessType, string aisCustomerID, string yrStartDt)
        {
            // Adds the status columns to the listing table and runs a full status for each row. In
            // listing rows AcParentId is the head and AcmastId the sub account. addStatusColumns
            // runs before the null check and throws if the columns already exist. Every row costs
            // a full status computation with its own data calls.
            DepositBase dpBase = new DepositBase();
            addStatusColumns(dpAssetDs.Tables[0]);
            if (dpAssetDs != null && dpAssetDs.Tables[0].Rows.Count != 0)
            {
                DataSet dsDpStatus;
                DataRow dpStatusRow;
                foreach (DataRow dr in dpAssetDs.Tables[0].Rows)
                {
                    // The status date is both the status and interest date, with includeEndDt
                    // false.
                    dsDpStatus = getDpStatusByID(dr["AcParentId"].ToString(),
                         dr["AcmastId"].ToString(), dr["LocId"].ToString(), paraStatusUpToDate, paraStatusUpToDate, intProcessType, false, strLocID, aisCustomerID, yrStartDt);
                    if (dsDpStatus != null && dsDpStatus.Tables[0].Rows.Count != 0)
                    {
                        dpStatusRow = dsDpStatus.Tables[0].Rows[0];
                        dr["_TOTINT"] = dpStatusRow["_TOTINT"];
                        dr["_TOTPAIDINT"] = dpStatusRow["_TOTPAIDINT"];
                        dr["_BALINT"] = dpStatusRow["_BALINT"];
                        dr["_TOTEXCESSPAIDINT"] = dpStatusRow["_TOTEXCESSPAIDINT"];

                        dr["_TOTPINT"] = dpStatusRow["_TOTPINT"];
                        dr["_TOTPINTRCVD"] = dpStatusRow["_TOTPINTRCVD"];
                        dr["_BALPINT"] = dpStatusRow["_BALPINT"];
                        dr["_BALTOTINT"] = dpStatusRow["_BALTOTINT"];
                        // Only for company setting "434", #FD and #CC rows get TOTSHDLAMT filled
                        // with the schedule amount from their interest start to the status date.
                        if (Settings.companyInfo.aiscustomerID == "434")
                        {
                            if ((dr["AcActid"].ToString() == "#FD" || dr["AcActid"].ToString() == "#CC") && dr["intFromDt"] != null)
                            {
                                dr["TOTSHDLAMT"] = dpBase.getSheduleAmt(dr["AcmastId"].ToString(), Utility.CleanDate(dr["intFromDt"].ToString()), paraStatusUpToDate);
                            }
                        }
                        dr["_LASTDRDATE"] = dpStatusRow["_LASTDRDATE"];
                        dr["_TOTCURPAIDINT"] = dpStatusRow["_TOTCURPAIDINT"];
                    }

                }
            }
        }
        public DataSet getDpAcTransaction(string paraAcmastId, string paraAcSubId, string fromDate, string toDate, string extraFilterString)
        {
            // Transactions for one sub account between the dates, passed to the sub-account data
            // layer with the caller's extra filter.
            SubAccountDB obSubAc =
                new SubAccountDB();
            return obSubAc.getSubAcTransaction(paraAcmastId, paraAcSubId, fromDate, toDate, extraFilterString);
        }

        public DataSet getDpAcMonthWiseTransaction(string paraAcmastId, string fromDate, string toDate)
        {
            // Month-wise totals for the whole head, with no sub account.
            return getDpAcMonthWiseTransaction(paraAcmastId, null, fromDate, toDate);
        }

        public DataSet getDpAcMonthWiseTransaction(string paraAcmastId, string paraAcSubId, string fromDate, string toDate)
        {
            SubAccountDB obSubAc =
                new SubAccountDB();
            // Month-wise totals, optionally for one sub account when paraAcSubId is non-null.
            return obSubAc.getSubAcMonthWiseTransaction(paraAcmastId, paraAcSubId, fromDate, toDate);
        }
        public DataSet getDpAcDayWiseTransaction(string paraAcmastId, string paraAcSubId, string fromDate, string toDate, string extraFilterString)
        {
            // Day-wise totals for one sub account between the dates.
            SubAccountDB obSubAc =
                new SubAccountDB();
            return obSubAc.getSubAcDayWiseTransaction(paraAcmastId, paraAcSubId, fromDate, toDate, extraFilterString);
        }

        public DataSet getDepositPrincipleSummerisedTransaction(string paraCondition)
        {
            // Principal transactions summarised by the data layer using the caller's condition.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositPrincipleSummerisedTransaction(paraCondition);
        }

        public DataSet getDepositInterestTransaction(string paraCondition)
        {
            // Interest transactions selected by the caller's condition.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositInterestTransaction(paraCondition);
        }

        public DataSet getDpMaturityStatusByCondi1(string paraCondition,
            string paraClBalDate, string paraBalCondi, string paraOrderString, string yrStartDt)
        {

            DpStatus dpStatus = new DpStatus();
            // paraClBalDate goes in as the status date and paraBalCondi as the balance condition,
            // with no nominee data; callers must keep this argument order.
            return dpStatus.getDepositMastStatusByCondi(paraCondition, paraBalCondi, paraClBalDate, paraOrderString, false, yrStartDt);
        }

        public DataSet getDepositMastStatusByCondi(string filterCondiString,
          string balCondiString, string statusDate, string orderString, bool isWithNominee, string yrStartDt)
        {
            // Always excludes the closed-date filter.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, isWithNominee, yrStartDt, false);

        }
        public DataSet getDepositPreMaturityList(string strAcMastID, string strFromDT, string strToDt, string strLocID)
        {
            // Premature closures for the head between the dates at the location.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositPreMaturityList(strAcMastID, strFromDT, strToDt, strLocID);
        }

        /// <summary>
        /// filter with closed date further
        /// </summary>
        /// <param name="filterCondiString"></param>
        /// <param name="balCondiString"></param>
        /// <param name="statusDate"></param>
        /// <param name="orderString"></param>
        /// <param name="isWithNominee"></param>
        /// <param name="yrStartDt"></param>
        /// <param name="isWithClosedDt"></param>
        /// <returns></returns>
        public DataSet getDepositMastStatusByCondi(string filterCondiString,
          string balCondiString, string statusDate, string orderString, bool isWithNominee,
         string yrStartDt, bool isWithClosedDt)
        {
            // Same query with the closed-date filter chosen by the caller.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositMastStatusByCondi(filterCondiString, balCondiString,
                statusDate, orderString, isWithNominee, yrStartDt, isWithClosedDt);
        }
        public DataSet getDepositMastStatusByCondi(string filterCondiString,
          string balCondiString, string statusDate, string orderString, bool isWithNominee,
         string yrStartDt, string strAddCategory)
        {
            // Overload taking an additional category string in place of the closed-date flag.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositMastStatusByCondi(filterCondiString, balCondiString,
                statusDate, orderString, isWithNominee, yrStartDt, strAddCategory);
        }

        public DataSet getActiveDepositMastStatus(string filterCondiString,
          string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            // Active accounts only, as defined by the data layer.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getActiveDepositMastStatus(filterCondiString, balCondiString, statusDate, orderString, yrStartDt);
        }
        public DataSet getInActiveDepositMastStatus(string filterCondiString,
          string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            // Inactive counterpart of the method above.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getInActiveDepositMastStatus(filterCondiString, balCondiString, statusDate, orderString, yrStartDt);
        }

        public DataSet getDepositMastStatuswithMamDetailByCondi(string filterCondiString,
            string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            // Status rows joined with member details.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositMastStatuswithMamDetailByCondi(filterCondiString,
                balCondiString, statusDate, orderString, yrStartDt);
        }

        /// <summary>
        /// Groups nonzero-balance accounts by party, summing BAL into TOTBAL, and drops parties
        /// whose total is below totbalFilterAmount. For example, with a threshold of 100000, a
        /// party holding 60000 and 30000 is removed. The remaining parties then get their paid
        /// interest filled into TOTPAIDINT.
        /// </summary>
        public DataSet getPartywiseDepositMastStatusByCondi(string filterCondiString,
           string statusDate, string orderString, string yrStartDt, decimal totbalFilterAmount, string intFromdt, string strLocID)
        {
            DpStatusDB obDpStatus = new DpStatusDB();
            DataSet ds = obDpStatus.getDepositMastStatusByCondi(filterCondiString, "LEDGBALANCE.BAL<>0", statusDate,
                "DepositViewAll.PartyNoVcno", false, yrStartDt, false);

            string strcols = "PartyMastId,PartyNo,Name,Prelation,Pname,DoorNo,Add1,Add2,Add3,Post,Pincode,panno,aadharidno,MobileNo,Email,memid,PartyNoVcno,MemAcPfix,MemShortAc,MemberNo, SUM(BAL) TOTBAL";
            DataSetHelper dsh = new DataSetHelper();
            DataTable dtbl = dsh.SelectGroupByInto("OutputSummary", ds.Tables[0], strcols, null, "PartyMastId");
            //check total amount and filter balance
            DataRow[] drow = dtbl.Select("TOTBAL <" + totbalFilterAmount);
            // The rows are deleted and accepted so the table holds only the parties that passed.
            if (drow.Length > 0)
            {
                SmUtils.TableHelper.deleteRows(drow);
                dtbl.AcceptChanges();
            }
            //fill total intpaid
            BusinessHelper.createColumn(dtbl, "TOTPAIDINT", "DECIMAL");
            DataSet outputDS = new DataSet();
            outputDS.Tables.Add(dtbl);
            //call paidamount
            DpInterest objInt = new DpInterest();
            // The final argument 0 and the interest from date are passed unchanged to the data
            // filler.
            objInt.fillPartywiseDPIntPaidAmount(outputDS, filterCondiString, strLocID, intFromdt, statusDate, 0);
            return outputDS;
        }

        public DataSet getDepositAutoRenewalMastListByCondi(string filterCondiString,
            string strFromDt, string statusDate, string orderString, string strLocId, string aisCustomerID, string yrStartDt)
        {
            DpStatusDB dpDB = new DpStatusDB();
            // The auto-renewal list is enriched in place by getRenewAcStatus.
            DataSet dsDpMast = dpDB.getDepositAutoRenewalMastListByCondi(filterCondiString, strFromDt, statusDate, orderString, yrStartDt);

            dsDpMast = getRenewAcStatus(dsDpMast, statusDate, strLocId, aisCustomerID, yrStartDt);
            return dsDpMast;
        }

        public DataSet getDepositRenewalMastListByCondi(string filterCondiString,
            string statusDate, string orderString, string strLocId, string aisCustomerID, string yrStartDt)
        {
            DpStatusDB dpDB = new DpStatusDB();
            // The renewal list is enriched the same way.
            DataSet dsDpMast = dpDB.getDepositRenewalMastListByCondi(filterCondiString, statusDate, orderString, yrStartDt);
            dsDpMast = getRenewAcStatus(dsDpMast, statusDate, strLocId, aisCustomerID, yrStartDt);
            return dsDpMast;
        }
        /// <summary>
        /// Adds renewal columns, then runs a formula-mode status for each row using that row's
        /// rate, discount flag and bonus rate. IntRate, isDisInt and BonusIntRate must parse. The
        /// rows are updated in place and the same DataSet is returned.
        /// </summary>
        private DataSet getRenewAcStatus(DataSet sourceds, string statusDate, string strLocId, string aisCustomerID, string yrStartDt)
        {
            BusinessHelper.createColumn(sourceds, "TotIntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "IntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "BonusIntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "IsProcess", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "TotPaidInt", BusinessHelper.enumType.DECIMAL.ToString());

            BusinessHelper.createColumn(sourceds, "UptoIntdt", BusinessHelper.enumType.DATETIME.ToString());

            BusinessHelper.createColumn(sourceds, "IsPledged", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "PledgeBAL", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "IsRenew", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "IsMast", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "IsTran", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "IsSInst", BusinessHelper.enumType.INTEGER.ToString());
            BusinessHelper.createColumn(sourceds, "MASTREMARKS", BusinessHelper.enumType.STRING.ToString());
            BusinessHelper.createColumn(sourceds, "TRANREMARKS", BusinessHelper.enumType.STRING.ToString());
            BusinessHelper.createColumn(sourceds, "NEWACNO", BusinessHelper.enumType.STRING.ToString());
            BusinessHelper.createColumn(sourceds, "NEWACMASTID", BusinessHelper.enumType.STRING.ToString());

            DpStatusProperty dpStatusProperty;
            DataSet outputds = new DataSet();
            decimal decInt, decExInt;
            DataRow outputrow;
            object objPledgeBal;
            DpStatus dpstatusbl = new DpStatus();
            foreach (DataRow dr in sourceds.Tables[0].Rows)
            {
                dpStatusProperty = new DpStatusProperty();
                dpStatusProperty.dpAcSuperId = dr["AcSuperId"].ToString();
                dpStatusProperty.dpAcActId = dr["AcActId"].ToString();
                dpStatusProperty.dpAcmastId = dr["AcParentId"].ToString();
                dpStatusProperty.dpAcSubId = dr["AcMastId"].ToString();
                dpStatusProperty.dpStatusUpToDate = Utility.CleanDate(statusDate);
                dpStatusProperty.dpIntRate = decimal.Parse(dr["IntRate"].ToString());
                dpStatusProperty.dpIsDicountedInt = int.Parse(dr["isDisInt"].ToString()) == 1;
                dpStatusProperty.dpIntAsPerShedule = false;
                dpStatusProperty.dpIntUpToDate = dpStatusProperty.dpStatusUpToDate;
                dpStatusProperty.dpCalcInterest = true;
                dpStatusProperty.dpBonusIntRate = decimal.Parse(dr["BonusIntRate"].ToString());

                outputds = getDpStatusByStatusProperty(dpStatusProperty, strLocId, aisCustomerID, yrStartDt);
                outputrow = outputds.Tables[0].Rows[0];
                dr.BeginEdit();
                dr["IsProcess"] = 1;
                // IntAmt is balance interest minus any overpayment. For example, _BalInt 0 with
                // 500 excess gives -500, and TotIntAmt adds bonus and rounds to a whole unit with
                // Math.Round's default banker's rounding, so 1234.5 becomes 1234.
                decInt = decimal.Parse(outputrow["_BalInt"].ToString());
                decExInt = decimal.Parse(outputrow["_TotExcessPaidInt"].ToString()) * -1;
                decInt += decExInt;
                dr["IntAmt"] = decInt;
                dr["BonusIntAmt"] = outputrow["_TotBonusInt"];
                dr["TotIntAmt"] = Math.Round((decInt + decimal.Parse(outputrow["_TotBonusInt"].ToString())));
                dr["TotPaidInt"] = outputrow["_TotPaidInt"];
                dr["UptoIntDt"] = outputrow["_IntUpToDt"];

                //pledge status
                DataSet lnds = dpstatusbl.getLeanedLoanAcListWithBal(dr["AcmastId"].ToString(), statusDate, yrStartDt);
                objPledgeBal = lnds.Tables[0].Compute("SUM(Bal)", "1=1");
                dr["IsRenew"] = 1;
                if (objPledgeBal != null && objPledgeBal != DBNull.Value && decimal.Parse(objPledgeBal.ToString()) != 0)
                {
                    dr["IsPledged"] = 1;
                    dr["PledgeBal"] = decimal.Parse(objPledgeBal.ToString()) * -1;
                }
                dr.EndEdit();
            }
            return sourceds;
        }

        public DataSet getDepositRenewalAccounts(string partyMastID, string acparentid, string statusDate, string yrStartDt)
        {
            DpStatusDB dpDB = new DpStatusDB();
            return dpDB.getDepositRenewalAccounts(partyMastID, acparentid, statusDate, yrStartDt);
        }
        public DataSet getDepositRenewedAcList(string filterCondiString, string strToDate, string orderString, string yrStartDt)
        {
            DpStatusDB dpDB = new DpStatusDB();
            return dpDB.getDepositRenewedAcList(filterCondiString, strToDate, orderString, yrStartDt);
        }
        public DataSet getDepositAutoTrMFDListByCondi(string filterCondiString,
            string statusDate, string orderString, string yrStartDt, int adddays, string strLocId, string aisCustomerID)
        {

            // Adds a condition that maturity plus adddays is on or before the status date. For
            // example, adddays 7 keeps accounts that matured at least seven days earlier.
            statusDate = Utility.CleanDate(statusDate);
            filterCondiString += " AND DATEADD(day," + adddays + ",DepositViewAll.MatDt) <='" + statusDate + "'";
            DpStatusDB dpDB = new DpStatusDB();
            DataSet dsDpMast = dpDB.getDepositAutoTrMFDListByCondi(filterCondiString, statusDate, orderString, yrStartDt);
            dsDpMast = getRenewAcStatus(dsDpMast, statusDate, strLocId, aisCustomerID, yrStartDt);
            return dsDpMast;
        }
        public DataSet getDepositMastStatusWithInstructionByCondi(string filterCondiString,
      string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            DpStatusDB depDB = new DpStatusDB();
            // Status rows together with account instructions.
            return depDB.getDepositMastStatusWithInstructionByCondi(filterCondiString,
                balCondiString, statusDate, orderString, yrStartDt);
        }
        public DataSet getDepositMastStatusByShareCondi(string filterCondiString,
                    string balCondiString, string depositFilterString, string statusDate,
                    string orderString, string yrStartDt)
        {
            DpStatusDB depDB = new DpStatusDB();
            // Deposit status filtered by share conditions and a separate deposit filter.
            return depDB.getDepositMastStatusByShareCondi(filterCondiString,
                balCondiString, depositFilterString, statusDate, orderString, yrStartDt);
        }

        public DataSet getDepositRefererWiseMastStatusByCondi(string filterCondiString,
            string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            DpStatusDB depDB = new DpStatusDB();
            // Status grouped by referrer as returned by the data layer.
            return depDB.getDepositRefererWiseMastStatusByCondi(filterCondiString,
                balCondiString, statusDate, orderString, yrStartDt);
        }

        public DataSet getDepositBalanceStatus(string paraCondi, string paraClBalDate, string paraBalCondi, string paraOrderString)
        {
            // Balance status read from sub-account balances.
            SubAccountDB obSb = new SubAccountDB();
            return obSb.getSubAcBalStatus(paraCondi, paraClBalDate, paraBalCondi, paraOrderString);
        }
        /// <summary>
        /// Works like getRenewAcStatus without the pledge and renewal columns, with schedule mode
        /// set by the caller. _BalInt is overwritten with the rounded total including bonus, and
        /// NextIntShdlDt is copied across.
        /// </summary>
        public void fillDpStatus(DataSet sourceds, string statusDate, string strLocId, string aisCustomerID, string yrStartDt, bool isDpIntAsPerShedule)
        {
            BusinessHelper.createColumn(sourceds, "TotIntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "IntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "BonusIntAmt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "TotPaidInt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "_IntUpToDt", BusinessHelper.enumType.DATETIME.ToString());
            BusinessHelper.createColumn(sourceds, "_BalInt", BusinessHelper.enumType.DECIMAL.ToString());
            BusinessHelper.createColumn(sourceds, "NextIntShdlDt", BusinessHelper.enumType.DATETIME.ToString());

            DpStatusProperty dpStatusProperty;
            DataSet outputds = new DataSet();
            decimal decInt, decExInt;
            DataRow outputrow;
            DpStatus dpstatusbl = new DpStatus();
            foreach (DataRow dr in sourceds.Tables[0].Rows)
            {
                dpStatusProperty = new DpStatusProperty();
                dpStatusProperty.dpAcSuperId = dr["AcSuperId"].ToString();
                dpStatusProperty.dpAcActId = dr["AcActId"].ToString();
                dpStatusProperty.dpAcmastId = dr["AcParentId"].ToString();
                dpStatusProperty.dpAcSubId = dr["AcMastId"].ToString();
                dpStatusProperty.dpStatusUpToDate = Utility.CleanDate(statusDate);
                dpStatusProperty.dpIntRate = decimal.Parse(dr["IntRate"].ToString());
                dpStatusProperty.dpIsDicountedInt = int.Parse(dr["isDisInt"].ToString()) == 1;
                dpStatusProperty.dpIntAsPerShedule = isDpIntAsPerShedule;
                dpStatusProperty.dpIntUpToDate = dpStatusProperty.dpStatusUpToDate;
                dpStatusProperty.dpCalcInterest = true;
                dpStatusProperty.dpBonusIntRate = decimal.Parse(dr["BonusIntRate"].ToString());

                outputds = getDpStatusByStatusProperty(dpStatusProperty, strLocId, aisCustomerID, yrStartDt);
                outputrow = outputds.Tables[0].Rows[0];
                dr.BeginEdit();
                decInt = decimal.Parse(outputrow["_BalInt"].ToString());
                decExInt = decimal.Parse(outputrow["_TotExcessPaidInt"].ToString()) * -1;
                decInt += decExInt;
                dr["IntAmt"] = decInt;
                dr["BonusIntAmt"] = outputrow["_TotBonusInt"];
                dr["TotIntAmt"] = Math.Round((decInt + decimal.Parse(outputrow["_TotBonusInt"].ToString())));
                dr["TotPaidInt"] = outputrow["_TotPaidInt"];
                dr["_IntUpToDt"] = outputrow["_IntUpToDt"];
                dr["_BalInt"] = dr["TotIntAmt"];
                dr["NextIntShdlDt"] = outputrow["NextIntShdlDt"];
                dr.EndEdit();
            }
        }
        public DataSet getDepositAddQueryByCondi(string condiString, string balCondition, string dtCondiString, string orderString, string addCatergory)
        {
            DpStatusDB obDpiDB = new DpStatusDB();
            // Additional query for deposits by category, passed through unchanged.
            return obDpiDB.getDepositAddQueryByCondi(condiString, balCondition, dtCondiString, orderString, addCatergory);

        }

        public decimal getPDAopbal(string acmastID, string collectorID, string date, string locID)
        {
            // Opening balance for the given collector and location at the date.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getPDAopbal(acmastID, collectorID, date, locID);
        }
        /// <summary>
        /// fd lien list by branch
        /// </summary>
        public DataSet getLienedDepositStatusByCondi(string filterCondiString,
          string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            // Liened deposits from the data layer.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getLienedDepositStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, yrStartDt);

        }


        public DataSet getPeriodWiseDpStatusByCondi(string filterCondiString,
            string balCondiString, string statusDate, string orderString, string prdSlabID, string yrStartDt)
        {
            // Classifies each account by the slab matching its interest start to maturity span.
            // Rows missing either date keep empty slab columns.
            DataSet outputDs = getDepositMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, false,
                yrStartDt);
            addPeriodSlabColumns(outputDs);
            foreach (DataRow dr in outputDs.Tables[0].Rows)
            {
                string strFromDt = dr["IntFromDt"] == DBNull.Value ? string.Empty : Utility.CleanDate(dr["IntFromDt"].ToString());
                string strToDt = dr["MatDt"] == DBNull.Value ? string.Empty : Utility.CleanDate(dr["MatDt"].ToString());
                if (!string.IsNullOrEmpty(strFromDt) && !string.IsNullOrEmpty(strToDt))
                {
                    fillPeriodSlab(dr, prdSlabID, strFromDt, strToDt);
                }

            }
            return outputDs;
        }
        public DataSet getAmountWiseDpStatusByCondi(string filterCondiString,
            string balCondiString, string statusDate, string orderString, string prdSlabID, string yrStartDt)
        {
            // Classifies each account by balance, treating a null BAL as 0.
            DataSet outputDs = getDepositMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString, false,
                yrStartDt);
            addPeriodSlabColumns(outputDs);
            foreach (DataRow dr in outputDs.Tables[0].Rows)
            {
                decimal decBal = dr["BAL"] == DBNull.Value ? 0 : decimal.Parse(dr["BAL"].ToString());
                fillAmountSlab(dr, prdSlabID, decBal);
            }
            return outputDs;
        }
        public DataSet getPeriodwiseDpMaturityStatusByCondi1(string filterCondiString,
            string balCondiString, string statusDate, string orderString, string prdSlabID, string yrStartDt)
        {
            // Classifies matured accounts by the span from maturity to the status date, which is
            // passed uncleaned.
            DataSet outputDs = getDpMaturityStatusByCondi1(filterCondiString, statusDate, balCondiString, orderString, yrStartDt);
            addPeriodSlabColumns(outputDs);
            foreach (DataRow dr in outputDs.Tables[0].Rows)
            {

                string strFromDt = dr["MatDt"] == DBNull.Value ? string.Empty : Utility.CleanDate(dr["MatDt"].ToString());
                string strToDt = statusDate;
                if (!string.IsNullOrEmpty(strFromDt))
                {
                    fillPeriodSlab(dr, prdSlabID, strFromDt, strToDt);
                }
            }
            return outputDs;
        }
        public DataSet getInterestWiseDpStatusByCondi(string filterCondiString,
           string balCondiString, string statusDate, string orderString, string yrStartDt)
        {
            // #CM371 user config rows override IntRate on #SB and #CA rows, matched by head id or
            // by act id. Config rows of any other kind are ignored, and a later config row
            // overwrites an earlier one for the same accounts.
            DataSet outputDs = getDepositMastStatusByCondi(filterCondiString, balCondiString, statusDate, orderString,
                false, yrStartDt);
            UserConfig usbase = new UserConfig();
            DataSet configDs = usbase.getUserConfigByConfigMastID("#CM371");
            if (configDs != null && configDs.Tables[0].Rows.Count != 0)
            {
                DataRow[] selectrows = null;
                decimal decIntRate = 0;
                foreach (DataRow dr in configDs.Tables[0].Rows)
                {
                    selectrows = null;
                    switch (dr["ConfigKindFieldName"].ToString().ToUpper())
                    {
                        case "ACMASTID":
                            selectrows = outputDs.Tables[0].Select("AcParentId ='" + dr["AcmastId"] + "' AND ACACTID IN('#SB','#CA')");
                            break;
                        case "ACACTID":
                            selectrows = outputDs.Tables[0].Select("AcActId ='" + dr["AcActId"] + "' AND ACACTID IN('#SB','#CA')");
                            break;
                    }
                    if (selectrows != null && selectrows.Length > 0)
                    {
                        decIntRate = decimal.Parse(dr["NumValue"].ToString());
                        foreach (DataRow drow in selectrows)
                        {
                            drow["IntRate"] = decIntRate;
                        }
                    }
                }
            }
            return outputDs;
        }



        /// <summary>
        /// Adds the five slab columns without checking, so it throws on a table that already has
        /// them.
        /// </summary>
        public void addPeriodSlabColumns(DataSet outputDs)
        {
            outputDs.Tables[0].Columns.Add("PRDSLABSLNO", typeof(int));
            outputDs.Tables[0].Columns.Add("PRDSLABID", typeof(string));
            outputDs.Tables[0].Columns.Add("PRDSLABNAME", typeof(string));
            outputDs.Tables[0].Columns.Add("PRDSLABSUBID", typeof(string));
            outputDs.Tables[0].Columns.Add("PRDSLABSUBNAME", typeof(string));
        }

        /// <summary>
        /// Takes the first matching slab. With no match the slab columns stay DBNull.
        /// </summary>
        private void fillPeriodSlab(DataRow myOutPutRow, string prdSlabID, string strFromDt, string strToDt)
        {
            PrdSlabTr prdSlabTrBl = new PrdSlabTr();
            DataSet prdSlabDs = prdSlabTrBl.getPeriodSlab(prdSlabID, strFromDt, strToDt);
            if (prdSlabDs != null && prdSlabDs.Tables[0].Rows.Count != 0)
            {
                myOutPutRow["PRDSLABSLNO"] = prdSlabDs.Tables[0].Rows[0]["SLNO"];
                myOutPutRow["PRDSLABID"] = prdSlabDs.Tables[0].Rows[0]["PrdSlabTrDetID"];
                myOutPutRow["PRDSLABNAME"] = prdSlabDs.Tables[0].Rows[0]["Name"];
                myOutPutRow["PRDSLABSUBID"] = prdSlabDs.Tables[0].Rows[0]["PrdSlSubType"];
                myOutPutRow["PRDSLABSUBNAME"] = prdSlabDs.Tables[0].Rows[0]["PrdSlSubTypeName"];
            }
        }
        /// <summary>
        /// Same as fillPeriodSlab, but matched by amount.
        /// </summary>
        public void fillAmountSlab(DataRow myOutPutRow, string prdSlabID, decimal amount)
        {
            PrdSlabTr prdSlabTrBl = new PrdSlabTr();
            DataSet prdSlabDs = prdSlabTrBl.getAmountSlab(prdSlabID, amount);
            if (prdSlabDs != null && prdSlabDs.Tables[0].Rows.Count != 0)
            {
                myOutPutRow["PRDSLABSLNO"] = prdSlabDs.Tables[0].Rows[0]["SLNO"];
                myOutPutRow["PRDSLABID"] = prdSlabDs.Tables[0].Rows[0]["PrdSlabTrDetID"];
                myOutPutRow["PRDSLABNAME"] = prdSlabDs.Tables[0].Rows[0]["Name"];
                myOutPutRow["PRDSLABSUBID"] = prdSlabDs.Tables[0].Rows[0]["PrdSlSubType"];
                myOutPutRow["PRDSLABSUBNAME"] = prdSlabDs.Tables[0].Rows[0]["PrdSlSubTypeName"];
            }
        }
        public DataSet getSummaryCollectionDetailHeadWise(string strCondi, string strFromDt, string strToDt)
        {
            // The date condition starts as "1=1". A from date replaces it, and a to date is ANDed
            // on, so a to date alone gives "1=1 AND pmcdet.Dt <=…".
            string strDtCondi = "1=1";
            if (!string.IsNullOrEmpty(strFromDt))
            {
                strDtCondi = "pmcdet.Dt >='" + strFromDt + "'";
            }
            if (!string.IsNullOrEmpty(strToDt))
            {
                strDtCondi += " AND pmcdet.Dt <='" + strToDt + "'";
            }
            strCondi = strCondi + " and " + strDtCondi;
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getSummaryCollectionDetailHeadWise(strCondi);
        }

        public DataSet getDpMultiAcSubLedger(string fromDate, string toDate, string strLocId, string strSecId, string condiString, string yrStartDt)
        {
            // Multi-account sub ledger for the location, section and dates.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDpMultiAcSubLedger(fromDate, toDate, strLocId, strSecId, condiString, yrStartDt);
        }
        public decimal getTrIntPrinceAmt(string acparentid, string acmastid, string date)
        {
            // Without a from date or connection.
            return getTrIntPrinceAmt(acparentid, acmastid, null, date, null);
        }
        public decimal getTrIntPrinceAmt(string acparentid, string acmastid, string fdate, string date)
        {
            // With a from date but no connection.
            return getTrIntPrinceAmt(acparentid, acmastid, fdate, date, null);
        }
        public decimal getTrIntPrinceAmt(string acparentid, string acmastid, string fdate, string date, IDbConnection connection)
        {
            // The connection is passed through, so the lookup can use a caller-held connection.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getTrIntPrinceAmt(acparentid, acmastid, fdate, date, connection);
        }

        public DataSet getDepositCollectorMastStatusByCondi(string filterCondiString,
         string balCondiString, string statusDate, string orderString, bool isWithNominee,
        string yrStartDt, bool isWithShadowBal)
        {
            // Collector-wise status, optionally with shadow balance.
            DpStatusDB depDB = new DpStatusDB();
            return depDB.getDepositCollectorMastStatusByCondi(filterCondiString, balCondiString, statusDate,
                orderString, isWithNominee, yrStartDt, isWithShadowBal);
        }
        public DataSet getDepositCollectionByCondi(string filterCondiString,
            string fromDate, string toDate, string orderString)
        {
            // An empty or "1=1" ordering falls back to branch, print order and account number.
            if (string.IsNullOrEmpty(orderString) || orderString == "1=1")
            {
                orderString = "AcSubAll.BrPfix,AcSubAll.PrintOrder,AcSubAll.Pfix,AcSubAll.Vcno,AcSubAll.Sfix";
            }
            // Builds the voucher date condition from the optional from and to dates.
            string dtCondiString = "1=1";
            if (!string.IsNullOrEmpty(fromDate))
            {
                dtCondiString = "Voucher.Dt >='" + fromDate + "'";
            }
            if (!string.IsNullOrEmpty(toDate))
            {
                dtCondiString += " AND Voucher.Dt <='" + toDate + "'";
            }
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionByCondi(filterCondiString, dtCondiString, orderString);
        }
        public DataSet getDepositCollectionWithOpClByCondi(string filterCondiString,
            string fromDate, string toDate, string orderString)
        {
            // Same default ordering and date condition, with the raw dates also passed for the
            // opening and closing balances.
            if (string.IsNullOrEmpty(orderString) || orderString == "1=1")
            {
                orderString = "AcSubAll.BrPfix,AcSubAll.PrintOrder,AcSubAll.Pfix,AcSubAll.Vcno,AcSubAll.Sfix";
            }
            string dtCondiString = "1=1";
            if (!string.IsNullOrEmpty(fromDate))
            {
                dtCondiString = "Voucher.Dt >='" + fromDate + "'";
            }
            if (!string.IsNullOrEmpty(toDate))
            {
                dtCondiString += " AND Voucher.Dt <='" + toDate + "'";
            }
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionWithOpCLByCondi(filterCondiString, dtCondiString, orderString, fromDate, toDate);

        }
        public DataSet getDepositCollectionPDALedger(string filterCondiString,
            string fromDt, string toDt)
        {
            // Builds the PmcDet date condition from the optional bounds.
            string dtCondi = "1=1";
            if (!string.IsNullOrEmpty(fromDt))
            {
                dtCondi = "PmcDet.Dt >='" + fromDt + "'";
            }
            if (!string.IsNullOrEmpty(toDt))
            {
                dtCondi += " AND PmcDet.Dt <='" + toDt + "'";
            }
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionPDALedger(filterCondiString, dtCondi);
        }
        public DataSet getDepositCollectionPDADayWiseList(string filterCondiString,
            string fromdt, string todt)
        {
            // Builds the PmcDetSum date condition in the same way.
            string dtCondi = "1=1";
            if (!string.IsNullOrEmpty(fromdt))
            {
                dtCondi = "PmcDetSum.Dt >='" + fromdt + "'";
            }
            if (!string.IsNullOrEmpty(todt))
            {
                dtCondi += " AND PmcDetSum.Dt <='" + todt + "'";
            }

            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionPDADayWiseList(filterCondiString, dtCondi);
        }

        public DataSet getDepositCollectionSummary(string filterCondiString, string filterDtCondiString)
        {
            // Collection summary with the caller's filter and date condition.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionSummary(filterCondiString, filterDtCondiString);
        }

        public DataSet getDepositCollectionPDAtoAcByCondi(string filterCondiString,
            string dtCondiString, string strDt, string orderstring, string yrStartDt)
        {
            // Collection mapped to accounts, with the caller's conditions.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionPDAtoAcByCondi(filterCondiString,
                dtCondiString, strDt, orderstring, yrStartDt);
        }
        public DataSet getDepositCollectionPDAtoAcByCondiDtWise(string filterCondiString,
            string dtCondiString)
        {
            // Date-wise version of the collection-to-account list.
            DpStatusDB obDpiDB = new DpStatusDB();
            return obDpiDB.getDepositCollectionPDAtoAcByCondiDtWise(filterCondiString, dtCondiString);
        }

        #endregion
    }
}
