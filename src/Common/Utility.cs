using System;
using System.Data;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// Date, rounding and DataSet link helpers shared by the business and data layers.
    /// </summary>
    public static class Utility
    {
        // Hand-built dates are day first ("01-3-2026"); ISO and the culture's own forms are read too.
        private static readonly string[] dateFormats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "d-M-yyyy", "d-MMM-yyyy", "d-M-yyyy HH:mm:ss", "d-MMM-yyyy HH:mm:ss", "d-MMM-yy" };

        private static DateTime parseDate(string date)
        {
            DateTime result;
            string text = date.Trim();
            if (DateTime.TryParseExact(text, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                return result;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                return result;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Date as yyyy-MM-dd; a blank stays blank.</summary>
        public static string CleanDate(string date)
        {
            if (date == null || date.Trim() == string.Empty) return date;
            return CleanDate(parseDate(date));
        }

        public static string CleanDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>Date and time as yyyy-MM-dd HH:mm:ss; a blank stays blank.</summary>
        public static string CleanDateTime(string date)
        {
            if (date == null || date.Trim() == string.Empty) return date;
            return parseDate(date).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>Trimmed text with quotes doubled, for a SQL literal.</summary>
        public static string CleanString(string value)
        {
            return value == null ? null : value.Trim().Replace("'", "''");
        }

        /// <summary>Date as dd/MM/yyyy for display.</summary>
        public static string setDMYdtFormat(string date)
        {
            if (date == null || date.Trim() == string.Empty) return string.Empty;
            return parseDate(date).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        public static int dayDifference(DateTime fromDt, DateTime toDt)
        {
            return (toDt.Date - fromDt.Date).Days;
        }

        /// <summary>Whole months from fromDt to toDt; a month-end date closes the month.</summary>
        public static int monthDifference(DateTime fromDt, DateTime toDt)
        {
            if (toDt < fromDt) return -monthDifference(toDt, fromDt);
            int months = (toDt.Year - fromDt.Year) * 12 + toDt.Month - fromDt.Month;
            if (toDt.Day < fromDt.Day && !isMonthEndDate(toDt)) months--;
            return months;
        }

        /// <summary>Months from fromDt to toDt, a part month counting as a whole one.</summary>
        public static int monthDifferenceDayRoundToMonth(DateTime fromDt, DateTime toDt)
        {
            if (toDt < fromDt) return -monthDifferenceDayRoundToMonth(toDt, fromDt);
            int months = monthDifference(fromDt, toDt);
            if (fromDt.AddMonths(months).Date < toDt.Date) months++;
            return months;
        }

        public static int yearDifference(DateTime fromDt, DateTime toDt)
        {
            return monthDifference(fromDt, toDt) / 12;
        }

        public static bool isMonthEndDate(DateTime date)
        {
            return date.Day == DateTime.DaysInMonth(date.Year, date.Month);
        }

        public static DateTime getMonthStartDt(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime getMonthEndDt(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>The first calendar quarter end (31 Mar, 30 Jun, 30 Sep, 31 Dec) after the date.</summary>
        public static DateTime getNextCalendarQuarter(DateTime date)
        {
            DateTime quarterEnd = getMonthEndDt(new DateTime(date.Year, ((date.Month - 1) / 3) * 3 + 3, 1));
            return date.Date < quarterEnd ? quarterEnd : getMonthEndDt(quarterEnd.AddMonths(3));
        }

        /// <summary>One interval after the date: type 1 months, 2 days, any other years.</summary>
        public static DateTime getNextInterwalDate(DateTime date, int interval, int intervalType)
        {
            switch (intervalType)
            {
                case 1: return date.AddMonths(interval);
                case 2: return date.AddDays(interval);
                default: return date.AddYears(interval);
            }
        }

        /// <summary>1 April of the financial year holding the date, as yyyy-MM-dd.</summary>
        public static string getFinancialStartDt(string date)
        {
            DateTime dt = parseDate(date);
            return CleanDate(new DateTime(dt.Month >= 4 ? dt.Year : dt.Year - 1, 4, 1));
        }

        public static decimal roundToNearest(decimal value, int decimals)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>Rounds to a multiple of roundOff (1 rupee, 0.50, 0.05...); 0 rounds to the paisa.</summary>
        public static decimal roundByPaisa(decimal amount, decimal roundOff)
        {
            if (roundOff <= 0) return Math.Round(amount, 2, MidpointRounding.AwayFromZero);
            return Math.Round(amount / roundOff, MidpointRounding.AwayFromZero) * roundOff;
        }

        /// <summary>A new row's numbers start at 0, live and posted, with the transaction number.</summary>
        public static void setBlankRow(DataRow row, long tranNumber)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                if (row[column] != DBNull.Value || column.ReadOnly) continue;
                Type type = column.DataType;
                if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(decimal) || type == typeof(double))
                    row[column] = Convert.ChangeType(0, type);
                else if (type == typeof(bool))
                    row[column] = false;
            }
            if (row.Table.Columns.Contains("TNo")) row["TNo"] = tranNumber;
        }

        /// <summary>Saves in entry mode: every row carries the entry-mode flag in T until it is passed.</summary>
        public static void fillEntryModeFlag(DataSet dataSet, int entryModeFlag)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                if (!table.Columns.Contains("T")) continue;
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted) row["T"] = entryModeFlag;
                }
            }
        }

        /// <summary>Links a child row to its document: key value, order, and the document's branch and dates.</summary>
        public static void FillLink(DataRow row, DataRow parentRow, string linkColumn, string linkValue, int order)
        {
            row[linkColumn] = linkValue;
            if (row.Table.Columns.Contains("SlNo")) row["SlNo"] = order;
            copyDocumentFields(row, parentRow);
        }

        /// <summary>Copies the root row's key into every other row of the DataSet, and stamps the entry time.</summary>
        public static void FillLink(DataSet dataSet, string rootTable, string keyColumn, DateTime entryDt)
        {
            DataRow rootRow = dataSet.Tables[rootTable].Rows[0];
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    if (table.Columns.Contains("Edt")) row["Edt"] = entryDt;
                    if (row == rootRow || !table.Columns.Contains(keyColumn)) continue;
                    row[keyColumn] = rootRow[keyColumn];
                    copyDocumentFields(row, rootRow);
                }
            }
        }

        private static void copyDocumentFields(DataRow row, DataRow parentRow)
        {
            foreach (string column in new string[] { "LocId", "PhId", "SecId", "Dt", "Edt", "TNo", "Mid", "R", "T" })
            {
                if (row.Table.Columns.Contains(column) && parentRow.Table.Columns.Contains(column) && row[column] == DBNull.Value)
                    row[column] = parentRow[column];
            }
        }
    }
}
