/*
 * Runs SQL against one SQLite file through a single connection that is opened on first use. Every
 * query and statement goes through Run, which opens the connection if needed, binds the named
 * parameters and holds syncObject for the whole command, so calls from several threads run one
 * after another. Results are copied into DataTables, and single values, first rows and persistent
 * objects are built from those tables. A SqliteException is rethrown as TelverenDatabaseException,
 * with the failing SQL in its message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Telveren.Core.Data
{
    /// <summary>
    /// The SQLite database of the persistence layer, on a file given by its path.
    /// </summary>
    public class SqliteDatabase : AbstractDatabase
    {
        private readonly string fileName;
        /// <summary>
        /// Null until Connect succeeds, and null again after Disconnect or a failed open; it is
        /// only assigned while syncObject is held.
        /// </summary>
        private SqliteConnection connection;
        private readonly object syncObject = new object();

        public SqliteDatabase(string fileName)
        {
            this.fileName = fileName;
        }

        public override string QuotePrefix
        {
            // SQLite quotes identifiers with double quotes, so both ends use the same character.
            get { return "\""; }
        }

        public override string QuoteSuffix
        {
            get { return "\""; }
        }

        public override string DateTimeFormat
        {
            get { return "yyyy-MM-dd HH:mm:ss"; }
        }

        public override IDbConnection Connection
        {
            get
            {
                // Opens the connection first if needed, so a caller gets an open connection
                // without calling Connect itself.
                Connect();
                return connection;
            }
        }

        public override void Connect()
        {
            lock (syncObject)
            {
                // Once a connection is open, later calls reuse it, so Connect may be called before
                // every command.
                if (connection != null)
                    return;
                try
                {
                    connection = new SqliteConnection("Data Source=" + fileName + ";Version=3");
                    connection.Open();
                }
                catch (Exception e)
                {
                    // Resetting to null makes the next call try to open the file again instead of
                    // keeping a connection that failed to open.
                    connection = null;
                    throw new TelverenDatabaseException("Unable to open " + fileName, e);
                }
            }
        }

        public override void Disconnect()
        {
            lock (syncObject)
            {
                if (connection != null)
                {
                    connection.Dispose();
                    connection = null;
                }
            }
        }

        public override void closeHandle()
        {
            Disconnect();
        }

        /// <summary>
        /// Health check: any failure, including an unopenable file, is logged and reported as false
        /// instead of being thrown.
        /// </summary>
        public override bool Ping()
        {
            try
            {
                return Convert.ToInt32(GetValueByQuery("SELECT 1")) == 1;
            }
            catch (Exception e)
            {
                Globals.Logger.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Shared path for all commands. Connect takes the same lock again, which Monitor allows
        /// for the thread that already holds it.
        /// </summary>
        private T Run<T>(string sql, Dictionary<string, object> parameters, Func<SqliteCommand, T> action)
        {
            lock (syncObject)
            {
                Connect();
                try
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, object> parameter in parameters)
                            {
                                object value = parameter.Value;
                                // Enum values are bound as their underlying int, so a member with
                                // value 2 is stored as 2.
                                if (value != null && value.GetType().IsEnum)
                                    value = Convert.ToInt32(value);
                                // Null is bound as DBNull.Value, so it reaches SQLite as NULL.
                                command.Parameters.Add(new SqliteParameter(parameter.Key, value ?? DBNull.Value));
                            }
                        }
                        return action(command);
                    }
                }
                catch (SqliteException e)
                {
                    // Only SqliteException is wrapped; any other exception from binding or from
                    // action passes out unchanged.
                    throw new TelverenDatabaseException("Statement failed: " + sql, e);
                }
            }
        }

        public override DataTable GetDataTable(string sql, Dictionary<string, object> parameters)
        {
            return Run(sql, parameters, command =>
            {
                DataTable table = new DataTable();
                // Columns come from the reader's schema before any row is read. A repeated name,
                // as in SELECT a.id, b.id, is added with a null name, so the DataTable gives it a
                // default name instead of rejecting the duplicate.
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Mono.Data.Sqlite reads a column declared REAL as Single: it is handed on as the double it holds
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? null : reader.GetName(i), reader.GetFieldType(i) == typeof(float) ? typeof(double) : reader.GetFieldType(i));
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Reads the field again with GetDouble, so the row holds a double that
                            // matches the column type set to double above.
                            if (values[i] is float)
                                values[i] = reader.GetDouble(i);
                        }
                        table.Rows.Add(values);
                    }
                }
                return table;
            });
        }

        public override DataTable GetDataTable(string sql)
        {
            // These three query forms are the same call with no parameters.
            return GetDataTable(sql, null);
        }

        public override DataTable GetDataTableFast(string query)
        {
            return GetDataTable(query, null);
        }

        public override DataTable Query(string query)
        {
            return GetDataTable(query, null);
        }

        public override object GetValueByQuery(string query)
        {
            // ExecuteScalar yields the first column of the first row, or null when the query
            // returns no row.
            return Run(query, null, command => command.ExecuteScalar());
        }

        public override object GetValueByQuery(string query, object onNull)
        {
            object value = GetValueByQuery(query);
            // A missing row (null) and an SQL NULL (DBNull) both give onNull: for example, SELECT
            // MAX(id) on an empty table with onNull 0 returns 0.
            return value == null || value is DBNull ? onNull : value;
        }

        public override void ExecuteStatement(string statement, Dictionary<string, object> parameters)
        {
            Run(statement, parameters, command => command.ExecuteNonQuery());
        }

        public override void ExecuteStatement(string statement)
        {
            ExecuteStatement(statement, (Dictionary<string, object>)null);
        }

        public override void ExecuteStatement(string statement, bool onlyInMemory)
        {
            // onlyInMemory is not used, so the statement runs against the file like any other.
            ExecuteStatement(statement);
        }

        public override DataRow EntityQuery(string qry)
        {
            DataTable table = GetDataTable(qry);
            // Only the first row is used, and null means the query found none.
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        /// <summary>
        /// The first row as a persistent object of type T, or its first column converted to T.
        /// </summary>
        public override T EntityQuery<T>(string query)
        {
            DataRow row = EntityQuery(query);
            if (row == null)
                return default(T);
            if (typeof(PersistentObject).IsAssignableFrom(typeof(T)))
                return (T)(object)CreateObject(typeof(T), row);
            // Other types get the first column converted: COUNT(*) comes back as a long and
            // Convert.ChangeType turns it into an int, while an SQL NULL gives default(T).
            return row[0] is DBNull ? default(T) : (T)Convert.ChangeType(row[0], typeof(T));
        }

        public override List<T> Query<T>(string query)
        {
            List<T> result = new List<T>();
            foreach (DataRow row in GetDataTable(query).Rows)
            {
                // CreateObject returns a PersistentObject, so T must derive from it, or this cast
                // fails.
                result.Add((T)CreateObject(typeof(T), row));
            }
            return result;
        }

        private static PersistentObject CreateObject(Type type, DataRow row)
        {
            // Activator.CreateInstance needs a parameterless constructor. The new object is then
            // filled from the row using its own DataManager.
            PersistentObject obj = (PersistentObject)Activator.CreateInstance(type);
            obj.Init(obj.DataManager, row);
            return obj;
        }

        public override int LastInsertedId(string tableName)
        {
            // tableName is not used: last_insert_rowid belongs to the connection, so it returns
            // the id from the latest insert on this shared connection, whatever table that was.
            return Convert.ToInt32(GetValueByQuery("SELECT last_insert_rowid()"));
        }

        public override int Count(string from, string where)
        {
            // from and where are pasted into the SQL as given. Count("t", "x > 1") runs SELECT
            // COUNT(*) FROM t WHERE x > 1, and a null or empty where counts every row.
            return Convert.ToInt32(GetValueByQuery("SELECT COUNT(*) FROM " + from + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where)));
        }
    }
}
