/*
 * Defines a database backend base class: connecting, querying and executing are left to
 * subclasses, and the shared helpers are built on top of them. The helpers are literal formatting,
 * identifier quoting, a default CLR-to-SQL type mapping, insert-then-fetch-id and a table
 * existence check against the SQLite catalog table sqlite_master. ExecuteInsert and TableExists
 * depend on the subclass's ExecuteStatement, LastInsertedId and GetValueByQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Telveren.Core.Data
{
    public abstract class AbstractDatabase : IDatabase
    {
        public abstract void Connect();

        public abstract void Disconnect();

        public abstract bool Ping();

        /// <summary>
        /// Renders a value as an SQL literal: null and DBNull become NULL, and a string is wrapped
        /// in single quotes with inner quotes doubled (O'Brien becomes 'O''Brien'). An Int32 is
        /// written as is. For a Double, a comma is swapped for a dot, so 3,5 from a comma-decimal
        /// culture becomes 3.5. Any other type, including Int64 or bool, throws
        /// TelverenDatabaseException.
        /// </summary>
        public string ToSql(object value)
        {
            if (value == null || value is DBNull)
            {
                return "NULL";
            }
            else if (value is String)
            {
                return "'" + ((String)value).Replace("'", "''") + "'";
            }
            else if (value is Int32)
            {
                return value.ToString();
            }
            else if (value is Double)
            {
                return value.ToString().Replace(",", ".");
            }
            else
            {
                throw new TelverenDatabaseException("Unsupported value type " +
                    value.GetType().Name);
            }
        }

        /// <summary>
        /// Wraps the name in the subclass's delimiters and inserts it exactly as given.
        /// </summary>
        public string QuoteField(String field)
        {
            return QuotePrefix + field + QuoteSuffix;
        }
        public abstract string QuotePrefix { get; }
        public abstract string QuoteSuffix { get; }

        public abstract string DateTimeFormat { get; }

        public bool LogStats { get; set; }

        public abstract IDbConnection Connection { get; }

        public abstract DataTable Query(string query);

        public abstract DataTable GetDataTableFast(string query);

        public abstract DataTable GetDataTable(string sql);

        public abstract object GetValueByQuery(string query);

        public abstract object GetValueByQuery(string query, object onNull);

        public abstract void ExecuteStatement(string statement);

        public abstract void ExecuteStatement(string statement, bool onlyInMemory);

        public abstract void ExecuteStatement(string statement, Dictionary<string, object> parameters);

        public abstract DataTable GetDataTable(string sql, Dictionary<string, object> parameters);

        public abstract void closeHandle();

        public abstract T EntityQuery<T>(string query);

        public abstract DataRow EntityQuery(string qry);

        public abstract List<T> Query<T>(string query) where T : PersistentObject;

        public Dictionary<object, T> Query<T>(string query, string groupBy) where T : PersistentObject
        {
            return null;
        }

        public abstract int LastInsertedId(string tableName);

        public abstract int Count(string from, string where);

        /// <summary>
        /// Executes the statement first and only then asks LastInsertedId for the table's newest
        /// id, so both calls must reach the same connection. The int id is widened to long.
        /// </summary>
        public virtual long ExecuteInsert(string tableName, string statement)
        {
            ExecuteStatement(statement);
            return LastInsertedId(tableName);
        }

        /// <summary>
        /// Compares exact Type objects, so int and int? map to different nullability. An unmatched
        /// type does not throw: it yields an SqlType whose name carries "Unsupported type" plus the
        /// type name, with length 0. Subclasses can override for their own dialect.
        /// </summary>
        public virtual SqlType MapType2Sql(Type t)
        {
            // Default mapping

            if (t == typeof(string))
            {
                return new SqlType("VARCHAR", 255, true);
            }
            else if (t == typeof(Nullable<int>))
            {
                return new SqlType("INT", 11, true);
            }
            else if (t == typeof(int))
            {
                return new SqlType("INT", 11, false);
            }
            else if (t == typeof(Nullable<DateTime>))
            {
                return new SqlType("DateTime", null, true);
            }
            else if (t == typeof(DateTime))
            {
                return new SqlType("DateTime", null, false);
            }
            else if (t == typeof(Nullable<bool>))
            {
                return new SqlType("TINYINT", 1, true);
            }
            else if (t == typeof(bool))
            {
                return new SqlType("TINYINT", 1, false);
            }
            else
            {
                return new SqlType("Unsupported type " + t.Name, 0, true);
            }
        }

        /// <summary>
        /// Counts sqlite_master rows of type 'table' with the given name; ToSql quotes and escapes
        /// the name.
        /// </summary>
        public bool TableExists(String tablename)
        {
            String sql = "SELECT count(name)" +
                "FROM sqlite_master" +
                " WHERE type = 'table'" +
                " AND name = " + ToSql(tablename);

            // If the scalar comes back null, Convert.ToInt16 yields 0 and the result is false.
            return Convert.ToInt16(GetValueByQuery(sql)) > 0;
        }
    }

    
}
