// Stand-in for Microsoft SQL Server: runs T-SQL on PostgreSQL via Npgsql.
// Reader wrapper: PostgreSQL folds unquoted names to lower case; GetName restores the casing used in the SQL text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader inner;
        private readonly Dictionary<string, string> casing;

        public StandInDataReader(NpgsqlDataReader inner, string sql)
        {
            this.inner = inner;
            casing = TSqlRewriter.IdentifierCasing(sql);
        }

        public override string GetName(int ordinal)
        {
            string name = inner.GetName(ordinal);
            string cased;
            return casing.TryGetValue(name, out cased) ? cased : name;
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = inner.GetSchemaTable();
            if (schema != null && schema.Columns.Contains("ColumnName"))
            {
                for (int i = 0; i < schema.Rows.Count && i < FieldCount; i++)
                {
                    // Only ColumnName is re-cased; the other schema columns keep what Npgsql
                    // reports for PostgreSQL.
                    schema.Rows[i]["ColumnName"] = GetName(i);
                }
            }
            return schema;
        }

        public override int GetOrdinal(string name)
        {
            return inner.GetOrdinal(name);
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(inner.GetOrdinal(name)); } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        /// <summary>
        /// Returns PostgreSQL type names from Npgsql, where SqlDataReader gives SQL Server names
        /// such as int or nvarchar.
        /// </summary>
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        // SQL Server hands dates back as DateTime; Npgsql gives DateOnly for a date column.
        public override Type GetFieldType(int ordinal) { Type type = inner.GetFieldType(ordinal); return type == typeof(DateOnly) ? typeof(DateTime) : type; }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { object value = inner.GetValue(ordinal); return value is DateOnly ? ((DateOnly)value).ToDateTime(TimeOnly.MinValue) : value; }
        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++) values[i] = GetValue(i);
            return count;
        }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override void Close() { inner.Close(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
