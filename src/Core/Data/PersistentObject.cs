/*
 * Serves as the base for database-mapped objects. Each subclass is reflected once into a cached
 * PersistentType describing its columns, references, lists and primary-key columns. That metadata
 * drives SELECT building, loading from a DataRow, diffing and cascading saves and deletes. Init
 * records every loaded column and foreign-key value in PersistentValues; GetDiff compares live
 * properties against that snapshot, and Save compares each list against PersistentLists to emit
 * link-table inserts and deletes. Row persistence, relation resolution, refresh and dirty checks
 * go to the DataManager picked in the constructor, so a subclass type must be cached before
 * anything indexes Types directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Telveren.Core.Logging;
using Telveren.Core;
using Telveren.Tools;
using Telveren.Gui.Forms;
using System.Drawing;

namespace Telveren.Core.Data
{
    public class PersistentObject : IPersistent
    {      
        /// <summary>
        /// Pairs the value held in PersistentValues for one field with the property's current
        /// value, as GetDiff reports it.
        /// </summary>
        public class Diff
        {
            public object OldValue { get; set; }
            public object NewValue { get; set; }

            public Diff(object oldValue, object newValue)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }

        /// <summary>
        /// Looks up a field on any cached object. An exact property name is read directly;
        /// otherwise properties are scanned case-insensitively for a property name, a column name,
        /// a dotted path into a sub-object, or a reference's MyField. For example "customer.name"
        /// reads the property matching "customer" and recurses with "name". A null refObj, or a
        /// null sub-object on a path, yields null.
        /// </summary>
        public static object GetValue(object refObj, string field)
        {
            object value = null;
            string subField = null;
            string objField = null;

            // Splits at the first dot only, so "a.b.c" gives objField "a" and subField "b.c", and
            // the recursion splits the rest.
            if (field.Contains('.'))
            {
                int i = field.IndexOf('.');
                subField = field.Substring(i + 1);
                objField = field.Substring(0, i).ToLower();
            }

            if (refObj != null)
            {
                // Indexes Types without caching first, so refObj's runtime type must already be in
                // the cache.
                if (Types[refObj.GetType()].Properties.ContainsKey(field))
                {
                    value = Types[refObj.GetType()].Properties[field].GetValue(refObj, null);
                }
                else
                {
                    Type t = refObj.GetType();
                    value = null;
                    foreach (KeyValuePair<string, PropertyInfo> e in Types[t].Properties)
                    {
                        string name = e.Key;
                        PropertyInfo info = e.Value;

                        if (name.ToLower() == field.ToLower())
                        {
                            value = Types[t].Properties[name].GetValue(refObj, null);
                            break;
                        }
                        else if (Types[t].DbColumns.ContainsKey(info))
                        {
                            DbColumn column = Types[t].DbColumns[info];
                            if (column.Name != null && column.Name.ToLower() == field.ToLower())
                                value = Types[t].Properties[name].GetValue(refObj, null);
                        }
                        else
                        {
                            // Dotted navigation is tried only for properties that are not mapped
                            // columns.
                            if (objField != null && name.ToLower() == objField)
                            {
                                object subObj = Types[t].Properties[name].GetValue(refObj, null);
                                value = GetValue(subObj, subField);
                                break;
                            }

                            if (Types[t].DbReferences.ContainsKey(info))
                            {
                                DbReference reference = Types[t].DbReferences[info];
                                if (reference.MyField.ToLower() == field.ToLower())
                                {
                                    // Returns the raw foreign-key value captured by Init, not a
                                    // value read from the referenced object; refObj must be a
                                    // PersistentObject here.
                                    if (((PersistentObject)refObj).PersistentValues.ContainsKey(field))
                                        value = ((PersistentObject)refObj).PersistentValues[field];
                                    else
                                        value = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Identity first, then null, then exact runtime type, then primary key. The casts to
        /// object keep these comparisons from re-entering this operator.
        /// </summary>
        public static bool operator == (PersistentObject o1, IPersistent o2)
        {
            if ((object)o1 == (object)o2)
                return true;

            if ((object)o1 == null || o2 == null)
                return false;
            
            if (o1.GetType() != o2.GetType())
                return false;

            return o1.PrimaryKey.Equals(o2.PrimaryKey);
        }

        public static bool operator != (PersistentObject o1, IPersistent o2)
        {
            return !(o1 == o2);
        }

        /// <summary>
        /// Default display and edit hints that subclasses override; WarnLevel, DisplayColor and
        /// ReadOnly are not read elsewhere in this class.
        /// </summary>
        public virtual WarnLevel WarnLevel
        {
            get { return WarnLevel.Okay; }
        }

        public virtual Color? DisplayColor
        {
            get { return null; }
        }

        public virtual bool ReadOnly
        {
            get { return false; }
        }
        
        #region static

        /// <summary>
        /// Process-wide metadata cache keyed by runtime type. CacheType locks it while writing;
        /// most other members index it directly.
        /// </summary>
        public static Dictionary<Type, PersistentType> Types = new Dictionary<Type, PersistentType>();
        
        /// <summary>
        /// Caches on first use, so the result is present unless PersistentType construction failed.
        /// </summary>
        public static PersistentType GetPersistentType(Type t)
        {
            if (!Types.ContainsKey(t))
                CacheType(t);

            return Types[t];
        }

        /// <summary>
        /// A failure while building PersistentType is logged and shown in an error dialog, not
        /// rethrown, so the type stays uncached. The next direct Types[t] lookup will then throw
        /// KeyNotFoundException. The inner try keeps a failure in the dialog from escaping; that
        /// failure is only logged.
        /// </summary>
        internal static void CacheType(Type t)
        {
            lock (Types)
            {
                try
                {
                    PersistentType p = new PersistentType(t);
                    Types[t] = p;
                }
                catch (Exception x)
                {
                    try
                    {
                        Globals.Logger.LogException(x);
                        ErrorForm.ShowError("Unable to cache type " + t.Name, x);
                    }
                    catch (Exception ex)
                    {
                        Globals.Logger.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a column list from the cached metadata. Example: column Id with no name, column
        /// Total with Function "SUM" and Name "total", reference MyField "CustId", quotes "[" and
        /// "]", table Orders. The result is "SELECT [Id], SUM([total]) AS [total], [CustId] FROM
        /// Orders". The table name is appended without quoting.
        /// </summary>
        public static string createSelectStatement(IDatabase db, Type t)
        {
            string ret = "SELECT ";

            if (db == null)
                throw new Exception("PersistentObject::SelectBase(): Datenbank ist null");

            if (!Types.ContainsKey(t))
                CacheType(t);

            foreach (KeyValuePair<PropertyInfo, DbColumn> e in Types[t].DbColumns) 
            {
                PropertyInfo info = e.Key;
                DbColumn column = e.Value;

                if (column.Function != null)
                    ret += column.Function + "(" + db.QuotePrefix + (column.Name == null ? info.Name : column.Name) + db.QuoteSuffix + ") AS " + db.QuotePrefix + (column.Name == null ? info.Name : column.Name) + db.QuoteSuffix + ", ";
                else
                    ret += db.QuotePrefix + (column.Name == null ? info.Name : column.Name) + db.QuoteSuffix + ", ";
            }

            foreach (DbReference reference in Types[t].DbReferences.Values)
                ret += db.QuotePrefix + reference.MyField + db.QuoteSuffix + ", ";

            // Strips the trailing ", " after the last item. This relies on at least one column or
            // reference having been appended.
            ret = ret.Substring(0, ret.Length - 2);

            ret += " FROM " + Types[t].DbTable.Name;

            return ret;
        }

        /// <summary>
        /// Defaults to true. GetCustomAttributes(true) includes inherited attributes, and when
        /// several PanInfoProperty attributes are present the last one enumerated wins.
        /// </summary>
        public static bool AllowExchange(PropertyInfo info)
        {
            bool allowExchange = true;
            foreach (Attribute a in info.GetCustomAttributes(true))
            {
                if (a is PanInfoProperty)
                    allowExchange = ((PanInfoProperty)a).AllowExchange;
            }
            return allowExchange;
        }
        #endregion

        #region properties

        /// <summary>
        /// Raw database values keyed by column name (or property name) and by list and reference
        /// MyField, as loaded by Init. DBNull is kept as DBNull. GetDiff compares against it, and
        /// link-table SQL reads key values from it.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange = false)]
        public Dictionary<string, object> PersistentValues { get; private set; }

        /// <summary>
        /// Per DbList, the members last known to be stored. It is null until something assigns it;
        /// Save then fills it with empty lists before comparing.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange = false)]
        public Dictionary<DbList, List<object>> PersistentLists { get; set; }

        /// <summary>
        /// References known to be loaded. GetDiff uses it to tell a genuinely null reference from
        /// one not yet fetched.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange = false)]
        public HashSet<DbReference> ResolvedReferences { get; private set; }

        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Created from this object in the constructor. Equals, GetHashCode and the == operator all
        /// rest on it.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public PrimaryKey PrimaryKey { get; private set; }

        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public DataManager DataManager { get; set; }

        /// <summary>
        /// Delegated to DataManager, so it requires a DataManager to be set.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public string PrimaryWhere
        {
            get
            {
                return DataManager.PrimaryWhere(this);
            }
        }

        /// <summary>
        /// False after construction and set true by Init.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool IsPersistent { get; set; }

        /// <summary>
        /// Set only after Delete finishes every cascade and DataManager.Delete returns.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool HasBeenDeleted { get; set; }

        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool ForceUpdate { get; set; }

        /// <summary>
        /// Becomes true only through Init, and is set before the row is read, so it stays true even
        /// if loading fails partway.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool IsInitialized { get; private set; }

        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public virtual bool IsAccessible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports false rather than throwing when no DataManager is set.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool IsDirty
        {
            get
            {
                return DataManager != null && DataManager.IsDirty(this);
            }
        }

        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public PersistentType PersistentType
        {
            // Indexes Types directly; the constructor has cached the type, so this fails only if
            // that caching failed.
            get { return Types[this.GetType()]; }
        }

        /// <summary>
        /// True when any primary-key column is marked as a generated key; false when there are no
        /// primary-key columns.
        /// </summary>
        [PanInfoProperty(DisableCache = true, AllowExchange=false)]
        public bool HasGeneratedValue
        {
            get
            {
                PersistentType pt = Types[this.GetType()];
                foreach (DbColumn e in pt.PrimeColumns.Values)
                {
                    if (e.IsGeneratedKey)
                        return true;
                }
                return false;
            }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Caching must come first because the PersistentType property used below indexes Types
        /// directly. A table naming its own DataManager gets that instance; otherwise the global
        /// one is used.
        /// </summary>
        public PersistentObject()
        {
            Type t = GetType();

            if (!Types.ContainsKey(t))
            {
                CacheType(t);
            }

            PrimaryKey = new PrimaryKey(this);

            Deleted = false;
            IsPersistent = false;
            HasBeenDeleted = false;

            PersistentValues = new Dictionary<string, object>();
            ResolvedReferences = new HashSet<DbReference>();

            if (PersistentType.DbTable.DataManager != null)
                DataManager = DataManager.GetInstance(PersistentType.DbTable.DataManager);
            else
            DataManager = Globals.DataManager;
        }

        #endregion

        #region simple implementations

        public virtual Image Image_16x16 { get; set; }

        public virtual Image Image_32x32 { get; set; }

        public bool Resolved { get; set; }

        #endregion

        #region abstract implementations

        public object SerializationItems
        {
            get { return "TEST"; }
            set { }
        }

        /// <summary>
        /// Marks the object as loaded, then copies each mapped column from the row into its
        /// property and into PersistentValues. List and reference key fields are added afterwards,
        /// and AfterInit runs last. Per-column failures are logged and rethrown wrapped in
        /// TelverenDataException; the outer handler logs and rethrows unchanged.
        /// </summary>
        public void Init(DataManager dataManager, DataRow row)
        {
            try
            {
                Type t = GetType();
                this.DataManager = dataManager;
                // The snapshot is cleared so that reloading an object replaces, rather than merges
                // with, earlier values.
                PersistentValues.Clear();
                IsInitialized = true;
                IsPersistent = true;

                foreach (KeyValuePair<PropertyInfo, DbColumn> e in Types[t].DbColumns)
                {
                    PropertyInfo info = e.Key;

                    DbColumn column = null;

                    try
                    {
                        column = e.Value;
                        string fieldName = column.Name == null ? info.Name : column.Name;
                        // Reading a field absent from the row throws, and that exception is
                        // wrapped by the catch below with the property name.
                        object val = row[fieldName];

                        // Indexed and primary-key columns are registered with the DataManager
                        // using the raw value, before any conversion.
                        if (column.Indexed || column.IsPrimaryKey)
                            dataManager.CacheRelation(t, fieldName, val, this);

                        // The property receives null, but the snapshot keeps the DBNull itself;
                        // GetDiff relies on that to avoid reporting DBNull versus null as a
                        // change.
                        if (val is DBNull)
                            info.SetValue(this, null, null);
                        else if (column.CastValue)
                            info.SetValue(this, Convert.ChangeType(val, info.PropertyType, null), null);
                        else {
                            // These two properties, matched by name, are converted to Int64 and
                            // Int16 respectively instead of being assigned the raw value.
                            if (info.Name.Equals("RCD_rcd_status2"))
                                info.SetValue(this, Convert.ToInt64(val), null);
                            else {
                                if (info.Name.Equals("CloudExport"))
                                    info.SetValue(this, Convert.ToInt16(val), null);
                                else
                                    info.SetValue(this, val, null);
                            }
                        }

                        // Two mapped properties resolving to the same column name would otherwise
                        // overwrite each other's snapshot entry, so this case is rejected.
                        if (PersistentValues.ContainsKey(fieldName))
                            throw new TelverenDataException("Duplicate definition for field '" + fieldName + "'");

                        PersistentValues.Add(fieldName, val);

                    }
                    catch (Exception ex)
                    {
                        Globals.Logger.LogException(ex);
                        throw new TelverenDataException("Unable to set value for property " + info.Name, ex);
                    }
                }
                foreach (KeyValuePair<PropertyInfo, DbList> e in Types[t].DbLists)
                {
                    PropertyInfo info = e.Key;
                    DbList list = e.Value;

                    // List and reference key fields already stored as columns keep their column
                    // entry; only missing ones are read from the row.
                    if (!PersistentValues.ContainsKey(list.MyField))
                        PersistentValues.Add(list.MyField, row[list.MyField]);
                }
                foreach (KeyValuePair<PropertyInfo, DbReference> e in Types[t].DbReferences)
                {
                    PropertyInfo info = e.Key;
                    DbReference reference = e.Value;

                    if (!PersistentValues.ContainsKey(reference.MyField))
                        PersistentValues.Add(reference.MyField, row[reference.MyField]);
                }

                AfterInit();
            }
            catch (Exception ex)
            {
                Globals.Logger.Debug("Exception init PersistentObject " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Unlike the parameterless overload, this one does not set Resolved, so GetDiff still
        /// treats null references as possibly unloaded.
        /// </summary>
        public void ResolveRelations(bool useAutoResolve)
        {
            DataManager.ResolveRelations(this, useAutoResolve);
            AfterResolve();
        }

        /// <summary>
        /// Resolves without auto-resolve and then sets Resolved, which makes GetDiff include null
        /// references.
        /// </summary>
        public void ResolveRelations()
        {
            DataManager.ResolveRelations(this, false);
            AfterResolve();
            Resolved = true;
        }

        public virtual void Refresh()
        {
            DataManager.Refresh(this);
        }

        public void Refresh(bool refreshRelations)
        {
            DataManager.Refresh(this, refreshRelations);
        }

        /// <summary>
        /// Cascades before deleting its own row. Loaded referenced objects first have any
        /// back-reference to this object cleared, and AutoDelete references are deleted. Then each
        /// AutoDelete list either has its members deleted or has its link-table rows removed by
        /// SQL. Only then is the row deleted and HasBeenDeleted set.
        /// </summary>
        public virtual void Delete()
        {
            try
            {
                PersistentType t = Types[this.GetType()];

                // lokale Referenzen löschen (wenn möglich); danach Objekt löschen
                foreach (KeyValuePair<PropertyInfo, DbReference> e in t.DbReferences)
                {
                    PropertyInfo property = e.Key;
                    IPersistent valueObj = (IPersistent)property.GetValue(this, null);

                    if (valueObj != null)
                    {
                        foreach (PropertyInfo pInfo in valueObj.PersistentType.DbReferences.Keys)
                        {
                            // Only reference properties typed exactly as this object's runtime
                            // type are checked for a back-reference.
                            if (pInfo.PropertyType == this.GetType())
                            {
                                PersistentObject referenceObj = (PersistentObject)pInfo.GetValue(valueObj, null);

                                // Uses the overloaded ==, so a different instance with the same
                                // type and primary key also counts as this object.
                                if (referenceObj == this)
                                    pInfo.SetValue(valueObj, null, null);
                            }
                        }

                        if (e.Value.AutoDelete)
                            valueObj.Delete();
                    }
                }

                // Listen und Referenzen 'ohne' löschen; danach Objekt löschen
                foreach (KeyValuePair<PropertyInfo, DbList> entry in t.DbLists)
                {
                    PropertyInfo property = entry.Key;
                    DbList list = entry.Value;

                    if (list.AutoDelete)
                    {
                        if (list.Over == null)
                        {
                            IEnumerable existentList = (IEnumerable)property.GetValue(this, null);
                            List<IPersistent> remove = new List<IPersistent>();

                            // An unloaded list is fetched first so that its stored members can be
                            // deleted too.
                            if (existentList == null) // re-resolve list
                            {
                                ResolveRelations();
                                existentList = (IEnumerable)property.GetValue(this, null);
                            }

                            // Members are copied out before any Delete runs, so the deletes do not
                            // alter the collection being enumerated.
                            foreach (Object obj in existentList)
                                remove.Add((IPersistent)obj);

                            foreach (IPersistent rem in remove)
                                rem.Delete();
                        }
                        else
                        {
                            object myValue = this.PersistentValues[list.MyField];
                            DataManager dm = list.DataManager == null ? DataManager : DataManager.GetInstance(list.DataManager);
                            // Link rows are removed by this object's key value from the snapshot,
                            // using the list's own DataManager when it names one.
                            dm.Db.ExecuteStatement("DELETE FROM " + list.Over + " WHERE " + list.OverFrom + " = " + dm.ToSql(myValue));
                        }
                    }
                }
                
                DataManager.Delete(this);
                HasBeenDeleted = true;
            }
            catch (Exception e)
            {
                Globals.Logger.Debug("Exception deleting PersistentObject " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Save(0) becomes depth -1 inside Save(int), so only AutoSave references and lists
        /// cascade.
        /// </summary>
        public void Save()
        {
            Save(0);
        }

        /// <summary>
        /// Depth counts forced cascade levels. Save(2) runs with depth 1, so children get Save(1),
        /// run with 0 and still cascade, and grandchildren get Save(0), which cascades only
        /// AutoSave. Referenced objects are saved before this row, lists after it.
        /// </summary>
        public virtual void Save(int depth)
        {
            try
            {
                depth--;

                // saven aller Referenzen, die AutoSave sind; danach Objekt saven
                foreach (KeyValuePair<PropertyInfo,DbReference> entry in this.PersistentType.DbReferences)
                {
                    PropertyInfo property = entry.Key;
                    DbReference refer = entry.Value;

                    if (refer.AutoSave || depth >= 0)
                    {
                        IPersistent valueObj = (IPersistent)property.GetValue(this, null);

                        if (valueObj != null)
                            valueObj.Save(depth);
                    }
                }

                // References are already saved, so this row is written before any link rows or
                // list members.
                DataManager.Save(this);
                // lists never resolved count as stored empty, as after an insert
                if (PersistentLists == null)
                    PersistentLists = PersistentType.DbLists.Values.ToDictionary(l => l, l => new List<object>());

                // saven aller Listen, (und lokalen Referenzen), die AutoSave sind; 

                foreach (KeyValuePair<PropertyInfo, DbList> entry in this.PersistentType.DbLists)
                {
                    PropertyInfo property = entry.Key;
                    DbList list = entry.Value;

                    // For an n:m list the current members are compared with PersistentLists[list].
                    // Example: stored {A,B} and current {B,C} insert a link for C, delete the link
                    // for A, and leave the snapshot as {B,C}. Members themselves are not saved
                    // here. Contains uses Equals, so matching is by primary key.
                    if (!Tools.StringTools.IsEmpty(list.Over))                    // n:m Auflösung
                    {
                        string over = list.Over;
                        // A null list counts as empty, so every stored link for it is deleted.
                        IList newList = (IList)property.GetValue(this, null) ?? new List<object>();
                        IList saveList = new List<object>();

                        foreach (Object insert in newList)
                        {
                            if (!PersistentLists[list].Contains(insert))
                            {
                                object myValue = PersistentValues[list.MyField];
                                // The target's key comes from its own PersistentValues under
                                // ToField, so the target must have been loaded or have that entry
                                // set.
                                object toValue = ((IPersistent)insert).PersistentValues[list.ToField];

                                DataManager.Db.ExecuteStatement("INSERT INTO " + list.Over + " (" + list.OverFrom + ", " + list.OverTo + ") VALUES (" + DataManager.ToSql(myValue) + ", " + DataManager.ToSql(toValue) + ")");

                                PersistentLists[list].Add(insert);
                            }
                        }

                        if (PersistentLists!=null)
                        {
                            foreach (Object remove in PersistentLists[list])
                            {
                                if (!newList.Contains(remove))
                                {
                                    object myValue = PersistentValues[list.MyField];
                                    object toValue = ((IPersistent)remove).PersistentValues[list.ToField];

                                    DataManager.Db.ExecuteStatement("DELETE FROM " + list.Over + " WHERE " + list.OverFrom + " = " + DataManager.ToSql(myValue) + " AND " + list.OverTo + " = " + DataManager.ToSql(toValue));

                                    // Removals are collected and applied after the loop, because
                                    // PersistentLists[list] is being enumerated.
                                    saveList.Add(remove);
                                }
                            }

                            foreach (object remove in saveList)
                                PersistentLists[list].Remove(remove);
                        }
                    }
                    else if (list.AutoSave || depth>=0)
                    {
                        IList newList = (IList)property.GetValue(this, null);
                        IList deletedList = new List<object>();

                        if (newList!=null)
                        {
                            foreach (IPersistent obj in newList)
                                obj.Save(depth);
                        }

                        if (PersistentLists!=null && list.AutoDelete)
                        {
                            foreach (Object o in PersistentLists[list])
                            {
                                if (!newList.Contains(o))
                                    deletedList.Add(o);
                            }

                            foreach (IPersistent obj in deletedList)
                            {
                                obj.Delete();
                                PersistentLists[list].Remove(obj);
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Globals.Logger.Debug("Exception saving PersistentObject " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Reports columns and references whose current value differs from the PersistentValues
        /// snapshot, keyed by column name. A change is recorded unless both sides are null, the
        /// stored value is DBNull and the current one is null, or the values are Equals. Example:
        /// stored 3, current 4 gives Diff(3, 4); stored DBNull, current null gives nothing.
        /// </summary>
        public Dictionary<string, Diff> GetDiff()
        {
            Dictionary<string, Diff> ret = new Dictionary<string, Diff>();

            foreach (KeyValuePair<PropertyInfo, DbColumn> e in this.PersistentType.DbColumns)
            {
                PropertyInfo info = e.Key;
                DbColumn column = e.Value;

                string name = column.Name == null ? info.Name : column.Name;
                object propValue = info.GetValue(this, null);

                // Read-only and excluded columns are never reported.
                if (column.ReadOnly || column.ExcludeFromDiff)
                    continue;

                object existing = PersistentValues.ContainsKey(name) ? PersistentValues[name] : null;

                if (((existing != null || propValue != null) && (!(existing is DBNull) || propValue != null) && (existing == null || !existing.Equals(propValue))))
                    ret.Add(name, new PersistentObject.Diff(existing, propValue));
            }

            foreach (KeyValuePair<PropertyInfo, DbReference> e in this.PersistentType.DbReferences)
            {
                PropertyInfo info = e.Key;
                DbReference reference = e.Value;

                // A reference's key is its MyField, falling back to the property name when MyField
                // is null.
                string name = reference.MyField == null ? info.Name : reference.MyField;
                IPersistent valueObj = (IPersistent)info.GetValue(this, null);

                // lazy loaded references are ignored
                if (reference.ExcludeFromDiff || (valueObj == null && !Resolved && !ResolvedReferences.Contains(reference)))
                    continue;
                // The current key is the referenced object's ToField value; a null reference
                // yields null and is compared against the stored foreign key.
                object propValue = GetValue(valueObj, reference.ToField);

                object existing = PersistentValues.ContainsKey(name) ? PersistentValues[name] : null;

                if ((existing != null || propValue != null) && (!(existing is DBNull) || propValue != null) && (existing == null || !existing.Equals(propValue)))
                    ret.Add(name, new PersistentObject.Diff(existing, propValue));
            }

            return ret;
        }

        /// <summary>
        /// Fills only this object's null properties from obj, for columns and references marked
        /// MayMerge; non-null values are kept. obj must have the exact same runtime type.
        /// </summary>
        public void MergeWith(IPersistent obj)
        {
            if (obj.GetType() != this.GetType())
                throw new Exception("Can't merge different types (my type: " + GetType().Name + ", with: " + obj.GetType().Name + ")!");

            foreach (KeyValuePair<PropertyInfo, DbColumn> e in this.PersistentType.DbColumns)
            {
                PropertyInfo info = e.Key;
                DbColumn column = e.Value;

                if (!column.MayMerge)
                    continue;

                object myValue = info.GetValue(this, null);

                if (myValue == null)
                {
                    object otherValue = info.GetValue(obj, null);

                    info.SetValue(this, otherValue, null);
                }
            }

            foreach (KeyValuePair<PropertyInfo, DbReference> e in this.PersistentType.DbReferences)
            {
                PropertyInfo info = e.Key;
                DbReference reference = e.Value;

                if (!reference.MayMerge)
                    continue;

                object myValue = info.GetValue(this, null);

                if (myValue == null)
                {
                    object otherValue = info.GetValue(obj, null);

                    info.SetValue(this, otherValue, null);
                }
            }
        }

        /// <summary>
        /// Matches any PersistentObject with an equal primary key. Unlike ==, it does not compare
        /// runtime types. GetHashCode uses the same key, so hashing agrees with this Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PersistentObject)
                return PrimaryKey.Equals(((PersistentObject)obj).PrimaryKey);
            return false;
        }

        public override int GetHashCode()
        {
            return PrimaryKey.GetHashCode();
        }
        #endregion

        #region events
        /// <summary>
        /// Called at the end of Init, after all properties and the snapshot are filled.
        /// </summary>
        protected virtual void AfterInit()
        { }

        /// <summary>
        /// Called after DataManager.ResolveRelations in both ResolveRelations overloads.
        /// </summary>
        protected virtual void AfterResolve()
        {
        }

        #endregion
    }
}
