using System;
using System.Data;
using Common;
using DataAccess;

namespace BusinessRules
{
    /// <summary>
    /// Helpers the business classes share: ids and transaction numbers, blank rows, delete flags,
    /// document links and validation messages.
    /// </summary>
    public class BusinessHelper
    {
        /// <summary>Column types named by createColumn.</summary>
        public enum enumType
        {
            STRING,
            INTEGER,
            DECIMAL,
            DATETIME
        }

        public static string NewPrimaryID(string tableName)
        {
            return new ControlDB().NewPrimaryId(tableName);
        }

        /// <summary>Number of a new transaction (TNo), which orders entries of one date.</summary>
        public static long getTranNumber()
        {
            return long.Parse(new ControlDB().NewPrimaryId("TNo"));
        }

        public static DateTime getEntryDt()
        {
            return new DataBase().GetEntrydt();
        }

        /// <summary>From now on every new row of the DataSet's tables gets a new primary id.</summary>
        public static void SetPrimaryId(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                DataColumn key = table.PrimaryKey.Length > 0 ? table.PrimaryKey[0] : null;
                if (key == null || key.DataType != typeof(string)) continue;
                table.TableNewRow += (sender, e) => e.Row[key] = NewPrimaryID(table.TableName);
            }
        }

        /// <summary>Adds one blank row, numbers at 0 and the transaction number set, to the table.</summary>
        public static void CreateBlank(DataSet dataSet, string tableName, long tranNumber)
        {
            DataTable table = dataSet.Tables[tableName];
            DataRow row = table.NewRow();
            Utility.setBlankRow(row, tranNumber);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Marks the document for deletion: every row of every table that carries the document's key
        /// gets record status 5 (deleted); a table with no status column has its rows deleted.
        /// </summary>
        public static void FillDeleteFlag(DataSet dataSet, string tableName, string keyColumn)
        {
            DataTable rootTable = dataSet.Tables[tableName];
            if (rootTable == null || rootTable.Rows.Count == 0) return;
            object key = rootTable.Rows[0][keyColumn];
            foreach (DataTable table in dataSet.Tables)
            {
                if (!table.Columns.Contains(keyColumn)) continue;
                foreach (DataRow row in table.Select())
                {
                    if (!row[keyColumn].Equals(key)) continue;
                    if (table.Columns.Contains("R")) row["R"] = 5;
                    else row.Delete();
                }
            }
        }

        public static void FillLink(DataSet dataSet, string tableName, string keyColumn)
        {
            Utility.FillLink(dataSet, tableName, keyColumn, getEntryDt());
        }

        public static void FillLink(DataRow row, DataRow parentRow, string linkColumn, string linkValue, int order)
        {
            Utility.FillLink(row, parentRow, linkColumn, linkValue, order);
        }

        /// <summary>Records a validation failure; always false, so that callers can AND it in.</summary>
        public static bool logerror(string field, string message, ErrorData errorData)
        {
            errorData.Rows.Add(field, message);
            return false;
        }

        public static bool logerror(string messageCode, ErrorData errorData)
        {
            return logerror(messageCode, errorData, true, null, null, null);
        }

        /// <summary>
        /// Logs the text of message code #CMnnn from the config table (or, with isCode false, the
        /// first argument as the text), followed by the detail.
        /// </summary>
        public static bool logerror(string messageCode, ErrorData errorData, bool isCode, string detail)
        {
            return logerror(messageCode, errorData, isCode, detail, null, null);
        }

        public static bool logerror(string messageCode, ErrorData errorData, bool isCode, string detail, IDbConnection conn)
        {
            return logerror(messageCode, errorData, isCode, detail, conn, null);
        }

        public static bool logerror(string messageCode, ErrorData errorData, bool isCode, string detail, IDbTransaction tran)
        {
            return logerror(messageCode, errorData, isCode, detail, null, tran);
        }

        private static bool logerror(string messageCode, ErrorData errorData, bool isCode, string detail, IDbConnection conn, IDbTransaction tran)
        {
            string text = messageCode;
            if (isCode)
            {
                object name = DbQuery.scalar(conn, tran, "SELECT Name FROM ConfigMast " + Settings.dbNoLockString + " WHERE ConfigMastId = @id",
                    "@id", messageCode);
                if (name != null && name != DBNull.Value && name.ToString().Trim() != string.Empty) text = name.ToString().Trim();
            }
            if (!string.IsNullOrEmpty(detail)) text += " " + detail;
            return logerror(isCode ? messageCode : string.Empty, text, errorData);
        }

        private static DateTime workingDate()
        {
            string today = Settings.userInfo.today;
            return string.IsNullOrEmpty(today) ? DateTime.Today : DateTime.Parse(Utility.CleanDate(today));
        }

        /// <summary>False when the date lies after the working date.</summary>
        public bool validateFutureDateMasterEntry(string date)
        {
            return DateTime.Parse(Utility.CleanDate(date)) <= workingDate();
        }

        /// <summary>
        /// False when a new entry is dated before the open financial year (its books are closed);
        /// edits keep their date.
        /// </summary>
        public bool validateBackDateMasterEntry(string date, EntryEnum entry)
        {
            if (entry != EntryEnum.Add || string.IsNullOrEmpty(Settings.locationInfo.yearStartDt)) return true;
            return DateTime.Parse(Utility.CleanDate(date)) >= DateTime.Parse(Utility.CleanDate(Settings.locationInfo.yearStartDt));
        }

        /// <summary>
        /// The calendar months from one date to another, one row each: MN, YR and the part of the month
        /// in the range (startdt to enddt).
        /// </summary>
        public static DataSet getThareeku(string fromDt, string toDt)
        {
            DataTable table = new DataTable("Thareeku");
            table.Columns.Add("MN", typeof(int));
            table.Columns.Add("YR", typeof(int));
            table.Columns.Add("startdt", typeof(DateTime));
            table.Columns.Add("enddt", typeof(DateTime));
            DateTime from = DateTime.Parse(Utility.CleanDate(fromDt));
            DateTime to = DateTime.Parse(Utility.CleanDate(toDt));
            for (DateTime start = from; start <= to; start = Utility.getMonthStartDt(start).AddMonths(1))
            {
                DateTime end = Utility.getMonthEndDt(start);
                table.Rows.Add(start.Month, start.Year, start, end < to ? end : to);
            }
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }

        public static void createColumn(DataSet dataSet, string columnName, string typeName)
        {
            createColumn(dataSet.Tables[0], columnName, typeName);
        }

        public static void createColumn(DataTable table, string columnName, string typeName)
        {
            if (table.Columns.Contains(columnName)) return;
            Type type;
            switch ((enumType)Enum.Parse(typeof(enumType), typeName, true))
            {
                case enumType.INTEGER: type = typeof(int); break;
                case enumType.DECIMAL: type = typeof(decimal); break;
                case enumType.DATETIME: type = typeof(DateTime); break;
                default: type = typeof(string); break;
            }
            table.Columns.Add(columnName, type);
        }
    }
}
