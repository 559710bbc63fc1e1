using System;
using System.Data;

namespace BusinessRules
{
    /// <summary>Running balances over ledger rows.</summary>
    public class UDF
    {
        /// <summary>
        /// Fills the balance column of the rows, in their order, from the opening balance plus credits
        /// less debits; the status column gets "Cr" for a credit (or nil) balance and "Dr" otherwise.
        /// </summary>
        public void fillRunningBalance(DataRow[] rows, string drColumn, string crColumn, string balColumn, string statusColumn, decimal openingBalance)
        {
            decimal balance = openingBalance;
            foreach (DataRow row in rows)
            {
                balance += (row.IsNull(crColumn) ? 0 : Convert.ToDecimal(row[crColumn])) - (row.IsNull(drColumn) ? 0 : Convert.ToDecimal(row[drColumn]));
                row[balColumn] = balance;
                row[statusColumn] = balance >= 0 ? "Cr" : "Dr";
            }
        }

        /// <summary>The same over every row of the DataSet's first table (columns Dr and Cr).</summary>
        public void runningBal(DataSet dataSet, string balColumn, string statusColumn, int openingBalance)
        {
            DataTable table = dataSet.Tables[0];
            DataRow[] rows = new DataRow[table.Rows.Count];
            table.Rows.CopyTo(rows, 0);
            fillRunningBalance(rows, "Dr", "Cr", balColumn, statusColumn, openingBalance);
        }
    }
}
