/*
 * Opens connections through a provider factory chosen by the settings' provider name, and runs
 * text or stored-procedure commands either on a connection or on a transaction's own connection.
 * Readers are turned into DataSets by copying rows into tables that are built, or matched by
 * column name. Saving walks every table's rows by RowState and builds INSERT, UPDATE or DELETE
 * statements with positional parameters @p0, @p1 and so on. It then accepts all changes. Audit and
 * head-office rows are written on the same transaction, one per changed key of a root table.
 * Callers own the connections that GetConnection returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Common;

namespace DataAccess
{
    /// <summary>
    /// The data gateway: opens connections of the configured provider, fills DataSets from readers,
    /// and writes DataTables by their row states with parameterised INSERT, UPDATE and DELETE.
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// Looked up again on every access from the configured provider name, so each connection
        /// and command comes from whatever provider the settings name at that moment.
        /// </summary>
        private static DbProviderFactory factory
        {
            get { return DbProviderFactories.GetFactory(Settings.dbProviderName); }
        }

        /// <summary>An open connection; the caller disposes it.</summary>
        public IDbConnection GetConnection()
        {
            DbConnection connection = factory.CreateConnection();
            // The connection string has to be assigned before Open. The connection is handed back
            // already open, and a failure to open throws here.
            connection.ConnectionString = Settings.connectionString;
            connection.Open();
            return connection;
        }

        /// <summary>The database server's time, stamped on saved rows.</summary>
        public DateTime GetEntrydt()
        {
            using (IDbConnection connection = GetConnection())
            {
                // The time is read from the database server rather than the local clock, through
                // the connection opened just above, which is disposed once the value is read.
                return Convert.ToDateTime(ExecuteScalar(connection, CommandType.Text, "SELECT CURRENT_TIMESTAMP"));
            }
        }

        #region Commands

        /// <summary>
        /// Builds a command that is not attached to any connection. The caller must set its
        /// Connection before running it, as ExecuteDataset(IDbConnection, DbCommand) does.
        /// </summary>
        public IDbCommand getSqlStringCommand(string sql)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            return command;
        }

        public DbCommand getStoredProcCommand(string procedureName)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = procedureName;
            return command;
        }

        public void addInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            addParameter(command, name, dbType, value);
        }

        /// <summary>
        /// Shared by this class and DbQuery. A null dbType leaves the provider to infer the type
        /// from the value. A null value is sent as DBNull, so it binds as SQL NULL. Every parameter
        /// is an input.
        /// </summary>
        internal static void addParameter(IDbCommand command, string name, DbType? dbType, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            if (dbType.HasValue) parameter.DbType = dbType.Value;
            parameter.Value = value ?? DBNull.Value;
            parameter.Direction = ParameterDirection.Input;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Creates the command from the connection itself, so no factory is needed. A null
        /// transaction gives a command outside any transaction. Callers holding a transaction pass
        /// transaction.Connection, so the pair always matches.
        /// </summary>
        internal static IDbCommand createCommand(IDbConnection connection, IDbTransaction transaction, CommandType commandType, string sql)
        {
            IDbCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandType = commandType;
            command.CommandText = sql;
            return command;
        }

        #endregion Commands

        #region Execute

        public DataSet ExecuteDataset(IDbConnection connection, CommandType commandType, string sql)
        {
            // The command is disposed only after fillDataSet has read every result set. The
            // DataSet keeps its own copies of the rows.
            using (IDbCommand command = createCommand(connection, null, commandType, sql))
            {
                return fillDataSet(command);
            }
        }

        public DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string sql)
        {
            using (IDbCommand command = createCommand(transaction.Connection, transaction, commandType, sql))
            {
                return fillDataSet(command);
            }
        }

        public DataSet ExecuteDataset(IDbConnection connection, DbCommand command)
        {
            // The cast requires the connection to be a DbConnection of the provider. The command
            // is not disposed here, so the caller keeps ownership of it.
            command.Connection = (DbConnection)connection;
            return fillDataSet(command);
        }

        public void ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string sql)
        {
            using (IDbCommand command = createCommand(transaction.Connection, transaction, commandType, sql))
            {
                command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(IDbConnection connection, CommandType commandType, string sql)
        {
            using (IDbCommand command = createCommand(connection, null, commandType, sql))
            {
                return command.ExecuteScalar();
            }
        }

        public object ExecuteScalar(IDbTransaction transaction, CommandType commandType, string sql)
        {
            using (IDbCommand command = createCommand(transaction.Connection, transaction, commandType, sql))
            {
                return command.ExecuteScalar();
            }
        }

        private static DataSet fillDataSet(IDbCommand command)
        {
            DataSet dataSet = new DataSet();
            using (IDataReader reader = command.ExecuteReader())
            {
                // The do-while loads the first result set even when it has no rows. NextResult
                // then moves on until it returns false.
                do
                {
                    // Names follow DataAdapter.Fill: the first result set becomes Table, then
                    // Table1, Table2. For example, a third set finds two tables already added and
                    // is named Table2.
                    DataTable table = new DataTable(dataSet.Tables.Count == 0 ? "Table" : "Table" + dataSet.Tables.Count);
                    // With addColumns true, every reader field becomes a column, so nothing is
                    // dropped.
                    loadTable(table, reader, true);
                    dataSet.Tables.Add(table);
                } while (reader.NextResult());
            }
            return dataSet;
        }

        /// <summary>
        /// Adds the reader's rows to the table. Columns are matched by name; with addColumns a missing
        /// column is added (a repeated name gets a number, as ADO.NET does), else it is skipped.
        /// </summary>
        private static int loadTable(DataTable table, IDataReader reader, bool addColumns)
        {
            // targets maps each reader ordinal to its table column. A null entry means that field
            // is skipped when rows are copied.
            DataColumn[] targets = new DataColumn[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                if (addColumns)
                {
                    string columnName = name;
                    // A repeated name takes the first free numbered form. A reader returning Id,
                    // Name, Id, Id yields columns Id, Name, Id1, Id2, because the third Id finds
                    // Id and Id1 taken.
                    for (int n = 1; table.Columns.Contains(columnName); n++) columnName = name + n;
                    targets[i] = table.Columns.Add(columnName, reader.GetFieldType(i));
                }
                else if (table.Columns.Contains(name))
                {
                    targets[i] = table.Columns[name];
                }
            }
            int count = 0;
            // BeginLoadData suspends notifications, index upkeep and constraints while rows are
            // added. EndLoadData restores them and can throw if a loaded row breaks a constraint.
            table.BeginLoadData();
            while (reader.Read())
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < targets.Length; i++)
                {
                    // Table columns with no matching reader field keep their default value in the
                    // new row.
                    if (targets[i] != null) row[targets[i]] = reader.GetValue(i);
                }
                table.Rows.Add(row);
                count++;
            }
            table.EndLoadData();
            // AcceptChanges marks every row of the table Unchanged, including rows that were
            // already in it before this load. As a result, UpdateDataset never writes loaded rows
            // back as inserts.
            table.AcceptChanges();
            // The count of rows read lets FillDataSetByIDWithBlank decide whether to add a blank
            // row.
            return count;
        }

        #endregion Execute

        #region Fill by ID

        /// <summary>Fills every table of the DataSet that has the key column with its rows for the key.</summary>
        public void FillDatasetByID(DataSet dataSet, IDbConnection connection, string keyColumn, string id)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                // Tables without the key column are left untouched. Matching tables get the
                // fetched rows appended to whatever rows they already hold.
                if (table.Columns.Contains(keyColumn)) fillTableByID(table, connection, keyColumn, id, null);
            }
        }

        /// <summary>As above for the rows with record status recordStatus, leaving out exceptTable.</summary>
        public void FillDatasetByID(DataSet dataSet, IDbConnection connection, string keyColumn, string id, int recordStatus, string exceptTable)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                // Compared ignoring case. A null exceptTable matches no table, so nothing is
                // skipped.
                if (string.Equals(table.TableName, exceptTable, StringComparison.OrdinalIgnoreCase)) continue;
                // The status filter applies only to tables that have an R column. The others are
                // filled by key alone.
                if (table.Columns.Contains(keyColumn)) fillTableByID(table, connection, keyColumn, id, table.Columns.Contains("R") ? (int?)recordStatus : null);
            }
        }

        private static void fillTableByID(DataTable table, IDbConnection connection, string keyColumn, string id, int? recordStatus)
        {
            // The DataTable's name and the key column name become part of the SQL text, so they
            // must match the database's table and column. Only the id and status are parameters.
            string sql = "SELECT * FROM " + table.TableName + " WHERE " + keyColumn + " = @id";
            using (IDbCommand command = createCommand(connection, null, CommandType.Text, sql))
            {
                addParameter(command, "@id", DbType.String, id);
                if (recordStatus.HasValue)
                {
                    // Appended to the text before execution, together with its parameter, so both
                    // filters apply in the same query.
                    command.CommandText += " AND R = @r";
                    addParameter(command, "@r", DbType.Int32, recordStatus.Value);
                }
                using (IDataReader reader = command.ExecuteReader())
                {
                    // With addColumns false, only columns the table already has are filled, and
                    // extra query columns are dropped.
                    loadTable(table, reader, false);
                }
            }
        }

        /// <summary>
        /// Fills one table with the command's rows; when none come back, the table gets one new blank
        /// row carrying the key, ready for entry.
        /// </summary>
        public void FillDataSetByIDWithBlank(IDbCommand command, DataSet dataSet, string tableName, string keyColumn, string id)
        {
            DataTable table = dataSet.Tables[tableName];
            using (IDbConnection connection = GetConnection())
            {
                // The command is run on a connection that this method opens and disposes.
                command.Connection = connection;
                using (IDataReader reader = command.ExecuteReader())
                {
                    // Once at least one row has loaded, the method returns without a blank row.
                    // The usings dispose the reader and connection on the way out.
                    if (loadTable(table, reader, false) > 0) return;
                }
            }
            DataRow row = table.NewRow();
            Utility.setBlankRow(row, 0);
            // The key is set after setBlankRow, so whatever that call left in the key column is
            // replaced by id.
            row[keyColumn] = id;
            // The row stays in the Added state, unlike loaded rows, so a later UpdateDataset
            // inserts it.
            table.Rows.Add(row);
        }

        #endregion Fill by ID

        #region Update

        /// <summary>Stamps the changed rows before a save: live (R 0), posted (T 0 unless set) and the entry time.</summary>
        public void prepareDsForUpdation(DataSet dataSet, string rootTable, EntryEnum entry)
        {
            // A single local-clock time is taken for the whole pass, so every row stamped here
            // shares it.
            DateTime entryDt = DateTime.Now;
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Deleted rows are skipped because their current values cannot be read.
                    // Unchanged rows are skipped so they stay out of the save.
                    if (row.RowState != DataRowState.Added && row.RowState != DataRowState.Modified) continue;
                    // Each stamp is written only where the column exists and holds DBNull, so any
                    // value the caller set is kept.
                    if (table.Columns.Contains("R") && row["R"] == DBNull.Value) row["R"] = 0;
                    if (table.Columns.Contains("T") && row["T"] == DBNull.Value) row["T"] = 0;
                    if (table.Columns.Contains("Edt") && row["Edt"] == DBNull.Value) row["Edt"] = entryDt;
                }
            }
        }

        /// <summary>Audit: one LogMast row for each changed row of the root table.</summary>
        public void TrackUpdate(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string rootTable, string keyColumn)
        {
            writeLog(dataSet, entry, transaction, rootTable, keyColumn, "LogMast");
        }

        /// <summary>Queues the root rows of the save for the copy to the head office (table HOData).</summary>
        public void UpdateDataForHO(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string rootTable, string keyColumn)
        {
            writeLog(dataSet, entry, transaction, rootTable, keyColumn, "HOData");
        }

        /// <summary>
        /// Writes one row into logTable for each key from changedKeys, on the caller's transaction,
        /// so the log commits or rolls back with the save. The id column is named after the table,
        /// for example LogMastId. This must run before UpdateDataset, because its AcceptChanges
        /// leaves rows Unchanged and changedKeys would then list every row.
        /// </summary>
        private void writeLog(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string rootTable, string keyColumn, string logTable)
        {
            foreach (string key in changedKeys(dataSet.Tables[rootTable], keyColumn))
            {
                string sql = "INSERT INTO " + logTable + " (" + logTable + "Id, TableName, KeyId, EntryType, Edt) VALUES (@id, @table, @key, @entry, @edt)";
                using (IDbCommand command = createCommand(transaction.Connection, transaction, CommandType.Text, sql))
                {
                    // Format N gives 32 hex digits without hyphens.
                    addParameter(command, "@id", DbType.String, Guid.NewGuid().ToString("N"));
                    addParameter(command, "@table", DbType.String, rootTable);
                    addParameter(command, "@key", DbType.String, key);
                    addParameter(command, "@entry", DbType.Int32, (int)entry);
                    // Each log row gets the local time at the moment it is written.
                    addParameter(command, "@edt", DbType.DateTime, DateTime.Now);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Keys of the rows a save writes (all rows when nothing is marked changed).</summary>
        private static List<string> changedKeys(DataTable table, string keyColumn)
        {
            List<string> keys = new List<string>();
            // A root table that is not in the DataSet gives no keys, and so no log rows.
            if (table == null) return keys;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Unchanged || row.RowState == DataRowState.Detached) continue;
                // A deleted row exposes only its Original version, so its key is read from there.
                // Reading Current would throw.
                DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                keys.Add(row[keyColumn, version].ToString());
            }
            // With no changed rows, every live row counts. For example, Unchanged rows A and B
            // yield A and B; add a Modified row C and only C is returned.
            if (keys.Count == 0)
                foreach (DataRow row in table.Rows) if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached) keys.Add(row[keyColumn].ToString());
            return keys;
        }

        public void UpdateDataset(DataSet dataSet, EntryEnum entry, IDbTransaction transaction, string rootTable, string keyColumn)
        {
            UpdateDataset(dataSet, entry, transaction);
        }

        /// <summary>Writes every table by its row states: added rows inserted, changed rows updated, deleted rows deleted.</summary>
        public void UpdateDataset(DataSet dataSet, EntryEnum entry, IDbTransaction transaction)
        {
            // Tables are written in the order they sit in the DataSet, and rows in table order.
            // Nothing is reordered for parent-child dependencies.
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Unchanged and Detached rows match no case and send nothing to the database.
                    switch (row.RowState)
                    {
                        case DataRowState.Added: insertRow(row, transaction); break;
                        case DataRowState.Modified: updateRow(row, transaction); break;
                        case DataRowState.Deleted: deleteRow(row, transaction); break;
                    }
                }
            }
            // Accepting only after every statement succeeds leaves row states intact if one
            // throws. Afterwards, deleted rows are removed and the rest become Unchanged.
            dataSet.AcceptChanges();
        }

        /// <summary>Writes a DataSet read straight from a query (its tables renamed to the base tables).</summary>
        public void updateDataSetDirect(DataSet dataSet, EntryEnum entry, IDbTransaction transaction)
        {
            UpdateDataset(dataSet, entry, transaction);
        }

        /// <summary>Saves the whole DataSet as it stands, with no checks, audit or head-office copy.</summary>
        public void postanyway(DataSet dataSet, EntryEnum entry)
        {
            // Uses its own connection and a ReadCommitted transaction. An exception before Commit
            // disposes the transaction uncommitted, which rolls the work back.
            using (IDbConnection connection = GetConnection())
            using (IDbTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // The DataSet needs at least one table, whose name is passed as the root table.
                prepareDsForUpdation(dataSet, dataSet.Tables[0].TableName, entry);
                UpdateDataset(dataSet, entry, transaction);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Picks the column used in WHERE for updates and deletes. That is the first primary-key
        /// column if there is one; otherwise the column named after the table plus Id (Voucher
        /// gives VoucherId); otherwise the first column.
        /// </summary>
        private static DataColumn keyOf(DataTable table)
        {
            if (table.PrimaryKey.Length > 0) return table.PrimaryKey[0];
            return table.Columns.Contains(table.TableName + "Id") ? table.Columns[table.TableName + "Id"] : table.Columns[0];
        }

        private static void insertRow(DataRow row, IDbTransaction transaction)
        {
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            IDbCommand command = createCommand(transaction.Connection, transaction, CommandType.Text, null);
            foreach (DataColumn column in row.Table.Columns)
            {
                // Computed (Expression) columns exist only in the DataSet, so they are left out of
                // the statement.
                if (column.Expression != string.Empty) continue;
                names.Add(column.ColumnName);
                // Placeholders are numbered by position. Columns A, B and a computed C give INSERT
                // INTO T (A, B) VALUES (@p0, @p1).
                values.Add("@p" + values.Count);
                addParameter(command, values[values.Count - 1], null, row[column]);
            }
            command.CommandText = "INSERT INTO " + row.Table.TableName + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", values) + ")";
            // The command was created before its text was known, so it is disposed here once it
            // has run.
            using (command) command.ExecuteNonQuery();
        }

        private static void updateRow(DataRow row, IDbTransaction transaction)
        {
            DataColumn key = keyOf(row.Table);
            List<string> sets = new List<string>();
            IDbCommand command = createCommand(transaction.Connection, transaction, CommandType.Text, null);
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.Expression != string.Empty) continue;
                // Every stored column is set from the row's current values, the key included. For
                // example: SET Id = @p0, Name = @p1 WHERE Id = @key.
                sets.Add(column.ColumnName + " = @p" + sets.Count);
                addParameter(command, "@p" + (sets.Count - 1), null, row[column]);
            }
            // The Original key value is used, so a row whose key was edited is still found by the
            // key stored in the database.
            addParameter(command, "@key", null, row[key, DataRowVersion.Original]);
            command.CommandText = "UPDATE " + row.Table.TableName + " SET " + string.Join(", ", sets) + " WHERE " + key.ColumnName + " = @key";
            using (command) command.ExecuteNonQuery();
        }

        private static void deleteRow(DataRow row, IDbTransaction transaction)
        {
            DataColumn key = keyOf(row.Table);
            using (IDbCommand command = createCommand(transaction.Connection, transaction, CommandType.Text,
                "DELETE FROM " + row.Table.TableName + " WHERE " + key.ColumnName + " = @key"))
            {
                // A deleted row has only an Original version, so the key must come from there.
                addParameter(command, "@key", null, row[key, DataRowVersion.Original]);
                command.ExecuteNonQuery();
            }
        }

        #endregion Update
    }
}
