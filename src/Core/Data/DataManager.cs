/*
 * Maps persistent objects to rows of one IDatabase by reading their column, reference and list
 * attributes through reflection. Load builds a SELECT for a type, appends raw WHERE and ORDER BY
 * text and makes one object per row through Init. Find, ResolveRelations and Refresh all read rows
 * through Load or through the same select statement. Save inserts or updates with numbered @pN
 * parameters and then calls Refresh, so the object ends up matching its stored row. References and
 * lists can be routed to another manager named "Class.Member", which is found by scanning the
 * loaded assemblies. Objects of Cachable tables sit in a per-manager cache keyed by type,
 * lower-cased field and value, and Delete drops the entries of the object it deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Telveren.Core.Data
{
    /// <summary>
    /// Loads, saves, deletes and resolves the persistent objects of one database.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Set once in the constructor; every statement this manager issues runs against it.
        /// </summary>
        public IDatabase Db { get; private set; }

        /// <summary>
        /// Objects of Cachable tables by type, column and value, reused while resolving relations.
        /// </summary>
        private readonly Dictionary<string, PersistentObject> relationCache = new Dictionary<string, PersistentObject>();

        public DataManager(IDatabase db)
        {
            Db = db;
        }

        /// <summary>
        /// The manager held by a static member, named "ClassName.Member", for example "Globals.UserManager".
        /// </summary>
        public static DataManager GetInstance(string name)
        {
            // Splits at the last dot, so "A.B.Member" gives type "A.B" and member "Member"; a name
            // without a dot makes LastIndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            int split = name.LastIndexOf('.');
            string typeName = name.Substring(0, split);
            string member = name.Substring(split + 1);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    // A type matches by full name or by simple name, so the first loaded type with
                    // that simple name in any assembly is used.
                    if (type == null || (type.FullName != typeName && type.Name != typeName))
                        continue;
                    // A static property, public or not, is tried before a static field of the same
                    // name.
                    PropertyInfo property = type.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (property != null)
                        return (DataManager)property.GetValue(null, null);
                    FieldInfo field = type.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field != null)
                        return (DataManager)field.GetValue(null);
                }
            }
            // Reached when no loaded type of that name has a static property or field with the
            // member name.
            throw new TelverenDataException("DataManager " + name + " not found");
        }

        public string ToSql(object value)
        {
            return PrimaryKey.ToSql(value);
        }

        private static string ColumnName(PropertyInfo info, DbColumn column)
        {
            // A DbColumn without Name falls back to the property name, so Task.Title maps to the
            // column Title.
            return column.Name == null ? info.Name : column.Name;
        }

        /// <summary>
        /// The primary key columns and their values.
        /// </summary>
        private static Dictionary<string, object> KeyValues(PersistentObject obj)
        {
            // Plain key columns are added first and reference keys after them under their MyField,
            // so a reference sharing a column name overwrites the earlier entry.
            Dictionary<string, object> keys = new Dictionary<string, object>();
            foreach (KeyValuePair<PropertyInfo, DbColumn> e in obj.PersistentType.PrimeColumns)
                keys[ColumnName(e.Key, e.Value)] = e.Key.GetValue(obj, null);
            foreach (KeyValuePair<PropertyInfo, DbReference> e in obj.PersistentType.PrimeRefs)
                keys[e.Value.MyField] = ReferenceValue(obj, e.Key, e.Value);
            return keys;
        }

        private static object ReferenceValue(PersistentObject obj, PropertyInfo info, DbReference reference)
        {
            // A loaded referenced object supplies its ToField value; otherwise the raw value read
            // from the row is used, or null if that column was never read.
            object referenced = info.GetValue(obj, null);
            if (referenced != null)
                return PersistentObject.GetValue(referenced, reference.ToField);
            return obj.PersistentValues.ContainsKey(reference.MyField) ? obj.PersistentValues[reference.MyField] : null;
        }

        /// <summary>
        /// The primary key columns and the values stored for them, which find the row while a key is changed.
        /// </summary>
        private static Dictionary<string, object> StoredKeyValues(PersistentObject obj)
        {
            // Prefers the values last read from the database, so an UPDATE that changes a key
            // still finds the row by its old key: Id read as 5 and set to 7 in memory gives SET Id
            // = 7 with WHERE Id = 5.
            return KeyValues(obj).ToDictionary(e => e.Key, e => obj.PersistentValues.ContainsKey(e.Key) ? obj.PersistentValues[e.Key] : e.Value);
        }

        public string PrimaryWhere(PersistentObject obj)
        {
            // Built from the current in-memory key values, not the stored ones.
            return new PrimaryKey(KeyValues(obj)).Where;
        }

        /// <summary>
        /// "column = @pN" for each value, joined by the separator; the values go into parameters.
        /// </summary>
        private static string ParameterList(Dictionary<string, object> values, Dictionary<string, object> parameters, string separator)
        {
            string list = "";
            foreach (KeyValuePair<string, object> e in values)
            {
                // Names continue from the dictionary's current count, so lists built into one
                // dictionary never clash: a SET with two values uses @p0 and @p1, and the WHERE
                // added after it starts at @p2.
                string name = "@p" + parameters.Count;
                parameters.Add(name, e.Value);
                // For example {Title, Done} with ", " gives "Title = @p0, Done = @p1"; an empty
                // dictionary gives an empty string.
                list += (list == "" ? "" : separator) + e.Key + " = " + name;
            }
            return list;
        }

        private static string ParameterWhere(Dictionary<string, object> values, Dictionary<string, object> parameters)
        {
            return ParameterList(values, parameters, " AND ");
        }

        public bool IsDirty(PersistentObject obj)
        {
            // Columns flagged IgnoreDirtyFlag are removed from the diff by column name, so
            // changing only those leaves the object clean.
            Dictionary<string, PersistentObject.Diff> diff = obj.GetDiff();
            foreach (KeyValuePair<PropertyInfo, DbColumn> e in obj.PersistentType.DbColumns)
            {
                if (e.Value.IgnoreDirtyFlag)
                    diff.Remove(ColumnName(e.Key, e.Value));
            }
            return diff.Count > 0;
        }

        private static string CacheKey(Type t, string field, object value)
        {
            // The lower-cased field makes "Id" and "ID" share one entry, and the invariant culture
            // gives numbers and dates the same text under any locale: field "Id" with value 5
            // yields the type's full name followed by "|id|5".
            return t.FullName + "|" + field.ToLower() + "|" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void CacheRelation(Type t, string field, object value, PersistentObject obj)
        {
            // Only objects of Cachable tables are stored, and a null or DBNull value never becomes
            // a key.
            if (PersistentObject.GetPersistentType(t).DbTable.Cachable && value != null && !(value is DBNull))
                relationCache[CacheKey(t, field, value)] = obj;
        }

        private List<PersistentObject> Load(Type t, string where, Dictionary<string, object> parameters, string orderBy)
        {
            // The where and orderBy strings go into the SQL as raw text; only the values in
            // parameters are bound.
            string sql = PersistentObject.createSelectStatement(Db, t);
            if (!string.IsNullOrEmpty(where))
                sql += " WHERE " + where;
            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;
            List<PersistentObject> result = new List<PersistentObject>();
            foreach (DataRow row in Db.GetDataTable(sql, parameters).Rows)
            {
                // Each row gets a new instance of t through its parameterless constructor, filled
                // by Init with this manager.
                PersistentObject obj = (PersistentObject)Activator.CreateInstance(t);
                obj.Init(this, row);
                result.Add(obj);
            }
            return result;
        }

        private PersistentObject Find(Type t, string field, object value)
        {
            PersistentObject cached;
            // A cache hit skips the query; on a miss the first matching row or null is returned,
            // and the result is not added to the cache here.
            if (PersistentObject.GetPersistentType(t).DbTable.Cachable && relationCache.TryGetValue(CacheKey(t, field, value), out cached))
                return cached;
            List<PersistentObject> found = Load(t, field + " = @p0", new Dictionary<string, object> { { "@p0", value } }, null);
            return found.Count > 0 ? found[0] : null;
        }

        private DataManager ManagerFor(string name)
        {
            // A null name means the related rows live in this manager's own database.
            return name == null ? this : GetInstance(name);
        }

        /// <summary>
        /// Sets the references and fills the lists of the object; with useAutoResolve only those
        /// marked AutoResolve.
        /// </summary>
        public void ResolveRelations(PersistentObject obj, bool useAutoResolve)
        {
            PersistentType type = obj.PersistentType;
            foreach (KeyValuePair<PropertyInfo, DbReference> e in type.DbReferences)
            {
                DbReference reference = e.Value;
                // With useAutoResolve, references whose AutoResolve is false are skipped and keep
                // their current value.
                if (useAutoResolve && !reference.AutoResolve)
                    continue;
                object value = obj.PersistentValues.ContainsKey(reference.MyField) ? obj.PersistentValues[reference.MyField] : null;
                // A missing, null or DBNull foreign key sets the property to null without running
                // a query.
                PersistentObject referenced = value == null || value is DBNull ? null : ManagerFor(reference.DataManager).Find(e.Key.PropertyType, reference.ToField, value);
                e.Key.SetValue(obj, referenced, null);
                obj.ResolvedReferences.Add(reference);
            }

            if (obj.PersistentLists == null)
                obj.PersistentLists = new Dictionary<DbList, List<object>>();
            foreach (KeyValuePair<PropertyInfo, DbList> e in type.DbLists)
            {
                DbList list = e.Value;
                if (useAutoResolve && !list.AutoResolve)
                    continue;
                Type itemType = e.Key.PropertyType.GetGenericArguments()[0];
                // Unlike the reference lookup above, the owner's MyField value is read without a
                // ContainsKey check.
                Dictionary<string, object> parameters = new Dictionary<string, object> { { "@p0", obj.PersistentValues[list.MyField] } };
                // Without Over, children match on ToField directly; with Over the match goes
                // through a link table: ToField "Id", Over "task_tag", OverTo "TagId" and OverFrom
                // "TaskId" give "Id IN (SELECT TagId FROM task_tag WHERE TaskId = @p0)".
                string where = list.Over == null
                    ? list.ToField + " = @p0"
                    : list.ToField + " IN (SELECT " + list.OverTo + " FROM " + list.Over + " WHERE " + list.OverFrom + " = @p0)";
                if (!string.IsNullOrEmpty(list.Where))
                    where += " AND (" + list.Where + ")";
                List<PersistentObject> items = ManagerFor(list.DataManager).Load(itemType, where, parameters, list.OrderBy);

                // The property's own collection type is instantiated, so it needs a parameterless
                // constructor and must implement IList for the cast.
                IList value = (IList)Activator.CreateInstance(e.Key.PropertyType);
                foreach (PersistentObject item in items)
                    value.Add(item);
                e.Key.SetValue(obj, value, null);
                // A separate copy of the loaded items is kept per DbList, apart from the
                // collection the property exposes.
                obj.PersistentLists[list] = new List<object>(items);
            }
        }

        public void Refresh(PersistentObject obj)
        {
            Refresh(obj, false);
        }

        /// <summary>
        /// Reads the object's row again, and its relations when asked.
        /// </summary>
        public void Refresh(PersistentObject obj, bool refreshRelations)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string sql = PersistentObject.createSelectStatement(Db, obj.GetType()) + " WHERE " + ParameterWhere(KeyValues(obj), parameters);
            DataTable table = Db.GetDataTable(sql, parameters);
            // When no row matches, the object is left unchanged and no error is raised.
            if (table.Rows.Count == 0)
                return;
            obj.Init(this, table.Rows[0]);
            if (refreshRelations)
                obj.ResolveRelations();
        }

        /// <summary>
        /// Inserts a new object, reading back a generated key, or updates the changed columns of a
        /// stored one; then reads its row back.
        /// </summary>
        public void Save(PersistentObject obj)
        {
            PersistentType type = obj.PersistentType;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // A new object inserts every column except the generated key, plus each reference's
            // MyField value.
            if (!obj.IsPersistent)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                PropertyInfo generated = null;
                foreach (KeyValuePair<PropertyInfo, DbColumn> e in type.DbColumns)
                {
                    if (e.Value.IsGeneratedKey)
                        generated = e.Key;
                    else
                        values[ColumnName(e.Key, e.Value)] = e.Key.GetValue(obj, null);
                }
                foreach (KeyValuePair<PropertyInfo, DbReference> e in type.DbReferences)
                    values[e.Value.MyField] = ReferenceValue(obj, e.Key, e.Value);

                string columns = "", names = "";
                foreach (KeyValuePair<string, object> e in values)
                {
                    string name = "@p" + parameters.Count;
                    parameters.Add(name, e.Value);
                    columns += (columns == "" ? "" : ", ") + e.Key;
                    names += (names == "" ? "" : ", ") + name;
                }
                Db.ExecuteStatement("INSERT INTO " + type.Table + " (" + columns + ") VALUES (" + names + ")", parameters);
                if (generated != null)
                    generated.SetValue(obj, Convert.ChangeType(Db.LastInsertedId(type.Table), Nullable.GetUnderlyingType(generated.PropertyType) ?? generated.PropertyType), null);
                // A newly inserted object starts with an empty remembered list for each DbList.
                obj.PersistentLists = type.DbLists.Values.ToDictionary(list => list, list => new List<object>());
            }
            else
            {
                Dictionary<string, PersistentObject.Diff> diff = obj.GetDiff();
                // With no changes and ForceUpdate unset, nothing is written and the row is not
                // read back.
                if (diff.Count == 0 && !obj.ForceUpdate)
                    return;
                Dictionary<string, object> values = diff.ToDictionary(e => e.Key, e => e.Value.NewValue);
                if (obj.ForceUpdate)
                {
                    // ForceUpdate writes every column with its current value, overwriting diff
                    // entries of the same name.
                    foreach (KeyValuePair<PropertyInfo, DbColumn> e in type.DbColumns)
                        values[ColumnName(e.Key, e.Value)] = e.Key.GetValue(obj, null);
                }
                string set = ParameterList(values, parameters, ", ");
                // With no values the UPDATE is skipped, but the row is still read back below.
                if (set != "")
                    Db.ExecuteStatement("UPDATE " + type.Table + " SET " + set + " WHERE " + ParameterWhere(StoredKeyValues(obj), parameters), parameters);
            }
            // Reads the row back through the current key values, so for an insert this depends on
            // the key being set by now.
            Refresh(obj);
        }

        public void Delete(PersistentObject obj)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The row is found by the current key values, not the stored ones.
            Db.ExecuteStatement("DELETE FROM " + obj.PersistentType.Table + " WHERE " + ParameterWhere(KeyValues(obj), parameters), parameters);
            // Marked not persistent, so a later Save inserts the object again.
            obj.IsPersistent = false;
            List<string> stale = new List<string>();
            // Cache entries pointing at this instance are collected first and removed afterwards,
            // because a dictionary cannot change while it is enumerated.
            foreach (KeyValuePair<string, PersistentObject> e in relationCache)
            {
                if (ReferenceEquals(e.Value, obj))
                    stale.Add(e.Key);
            }
            foreach (string key in stale)
                relationCache.Remove(key);
        }
    }
}
