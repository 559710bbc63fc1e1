/*
 * Builds a grouped summary table from a DataTable in one pass, much like SQL GROUP BY with SUM.
 * The field list is parsed first into the result's columns. Then the rows that pass rowFilter,
 * sorted by the group columns, are folded into one result row per distinct key. SUM fields are
 * added up, and every other field keeps the group's first value.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Common
{
    /// <summary>Grouping of DataTable rows, as SQL GROUP BY would do it.</summary>
    public class DataSetHelper
    {
        /// <summary>
        /// A new table with one row per group of the source rows that pass rowFilter. fieldList holds
        /// "Column [Alias]" or "SUM(Column) [Alias]" items; a plain column takes the group's first value.
        /// </summary>
        public DataTable SelectGroupByInto(string tableName, DataTable sourceTable, string fieldList, string rowFilter, string groupBy)
        {
            // Each entry is {aggregate or null, source column, result column name}, in fieldList
            // order.
            List<string[]> fields = new List<string[]>(); // aggregate, source column, output name
            DataTable result = new DataTable(tableName);
            foreach (string item in fieldList.Split(','))
            {
                string text = item.Trim();
                if (text == string.Empty) continue;
                string aggregate = null, column = text, alias = null;
                int open = text.IndexOf('(');
                // A '(' after the first character marks an aggregate, so "sum(Amt) Total" gives
                // aggregate SUM, column Amt and alias Total.
                if (open > 0)
                {
                    aggregate = text.Substring(0, open).Trim().ToUpperInvariant();
                    int close = text.IndexOf(')', open);
                    column = text.Substring(open + 1, close - open - 1).Trim();
                    alias = text.Substring(close + 1).Trim();
                }
                else
                {
                    string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    column = words[0];
                    alias = words.Length > 1 ? words[words.Length - 1] : null;
                }
                if (string.IsNullOrEmpty(alias)) alias = column;
                Type type = sourceTable.Columns[column].DataType;
                // SUM results over int, long or double columns are held as decimal, since the
                // totals are added with Convert.ToDecimal.
                if (aggregate == "SUM" && (type == typeof(int) || type == typeof(long) || type == typeof(double))) type = typeof(decimal);
                result.Columns.Add(alias, type);
                fields.Add(new string[] { aggregate, column, alias });
            }

            string[] keys = groupBy.Split(',');
            Dictionary<string, DataRow> groups = new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in sourceTable.Select(rowFilter, groupBy))
            {
                string key = string.Empty;
                // The key joins the text of every group value with the control character U+0001 as
                // separator, and the dictionary compares keys ignoring case, so "ab" and "AB" fall
                // into one group.
                foreach (string k in keys) key += row[k.Trim()].ToString() + "\u0001";
                DataRow target;
                bool first = !groups.TryGetValue(key, out target);
                if (first)
                {
                    target = result.NewRow();
                    groups.Add(key, target);
                    result.Rows.Add(target);
                }
                foreach (string[] f in fields)
                {
                    object value = row[f[1]];
                    // SUM skips null values and starts from 0, so Amt 10 and 5 in a group give 15,
                    // while a group whose Amt values are all null keeps DBNull.
                    if (f[0] != "SUM")
                    {
                        if (first) target[f[2]] = value;
                    }
                    else if (value != DBNull.Value)
                        target[f[2]] = (target[f[2]] == DBNull.Value ? 0m : Convert.ToDecimal(target[f[2]])) + Convert.ToDecimal(value);
                }
            }
            result.AcceptChanges();
            return result;
        }
    }
}
