/*
 * Reads a persistent class's mapping metadata once, by reflection, when constructed. The class's
 * DbTable attribute supplies the table name; without it construction throws. Each instance
 * property's attributes sort it into column, reference, list or view maps, and primary-key columns
 * and references are copied into separate maps. Properties collects every property except those
 * whose PanInfoProperty attribute disables caching. A cachable table without any primary key only
 * raises an error dialog; the object is still built.
 */
using Telveren.Gui.Forms;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telveren.Core.Data
{
    public class PersistentType
    {
        /// <summary>
        /// Holds the CLR Type
        /// </summary>
        public Type Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the DbTable annotation
        /// </summary>
        public DbTable DbTable
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the name of the database table
        /// </summary>
        public string Table
        {
            get;
            private set;
        }

        /// <summary>
        /// List of all properties, with DbColumn, DbReference or DbList annotation
        /// </summary>
        public Dictionary<string, PropertyInfo> Properties
        {
            get;
            private set;
        }

        /// <summary>
        /// List of all properties, with DbColumn annotation
        /// </summary>
        public Dictionary<PropertyInfo, DbColumn> DbColumns
        {
            get;
            private set;
        }

        /// <summary>
        /// List of all properties, with DbReference annotation
        /// </summary>
        public Dictionary<PropertyInfo, DbReference> DbReferences
        {
            get;
            private set;
        }

        /// <summary>
        /// List of all properties, with DbList annotation
        /// </summary>
        public Dictionary<PropertyInfo, DbList> DbLists
        {
            get;
            private set;
        }

        /// <summary>
        /// Subset of DbColumns whose DbColumn has IsPrimaryKey set.
        /// </summary>
        public Dictionary<PropertyInfo, DbColumn> PrimeColumns
        {
            get;
            private set;
        }

        /// <summary>
        /// Subset of DbReferences whose DbReference has IsPrimaryKey set.
        /// </summary>
        public Dictionary<PropertyInfo, DbReference> PrimeRefs
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed the other way round from the other maps, by attribute instance, and unlike them
        /// settable from outside.
        /// </summary>
        public Dictionary<DbView, PropertyInfo> DbViews
        {
            get;
            set;
        }

        /// <summary>
        /// All maps are created before InitType runs because InitType fills them; anything InitType
        /// throws escapes the constructor.
        /// </summary>
        public PersistentType(Type type)
        {
            Type = type;
            Properties = new Dictionary<string, PropertyInfo>();
            DbViews = new Dictionary<DbView, PropertyInfo>();
            DbColumns = new Dictionary<PropertyInfo, DbColumn>();
            DbLists = new Dictionary<PropertyInfo, DbList>();
            DbReferences = new Dictionary<PropertyInfo, DbReference>();
            PrimeColumns = new Dictionary<PropertyInfo, DbColumn>();
            PrimeRefs = new Dictionary<PropertyInfo, DbReference>();
            InitType();
        }

        private void InitType()
        {
            // Load DbTable Annotation
            foreach(Attribute attrib in Type.GetCustomAttributes(true))
            {
                // GetCustomAttributes(true) also returns inherited attributes; if several DbTable
                // attributes are found, the last one sets both Table and DbTable.
                if (attrib is DbTable)
                {
                    Table = ((DbTable)attrib).Name;
                    DbTable = (DbTable)attrib;
                }
            }

            // A DbTable whose Name is null is treated the same as no DbTable at all.
            if (Table == null)
            {
                throw new MissingFieldException("No DbTable has been set for class " + Type.Name + "!");
            }

            // Covers public and non-public instance properties, inherited ones included; static
            // properties are ignored.
            foreach(PropertyInfo pi in Type.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                try
                {
                    // Starts true, so a property with no attributes at all still lands in
                    // Properties; only a PanInfoProperty with DisableCache set excludes it.
                    bool addToPropList = true;
                    // Each attribute falls into at most one branch. A property with several
                    // attributes, such as DbColumn plus DbView, is entered into several maps.
                    foreach (Attribute attrib in pi.GetCustomAttributes(true))
                    {
                        if (attrib is DbColumn)
                        {
                            // Dictionary.Add throws on a duplicate key, for example two DbColumn
                            // attributes on one property; the catch below reports it.
                            DbColumns.Add(pi, (DbColumn)attrib);
                            if (((DbColumn)attrib).IsPrimaryKey)
                            {
                                PrimeColumns.Add(pi, (DbColumn)attrib);
                            }
                        }
                        else if(attrib is DbReference)
                        {
                            DbReferences.Add(pi, (DbReference)attrib);
                            if (((DbReference)attrib).IsPrimaryKey)
                            {
                                PrimeRefs.Add(pi, (DbReference)attrib);
                            }
                        }
                        else if(attrib is DbList)
                        {
                            DbLists.Add(pi, (DbList)attrib);
                        }
                        else if(attrib is PanInfoProperty)
                        {
                            addToPropList = !((PanInfoProperty)attrib).DisableCache;
                        }
                        else if(attrib is DbView)
                        {
                            // Attribute equality compares field values, so two properties carrying
                            // DbView attributes with identical values collide here and Add throws.
                            DbViews.Add((DbView)attrib, pi);
                        }
                        else if (!pi.IsDefined(typeof(PanInfoProperty), true))
                        {
                            addToPropList = true;
                        }
                    }

                    if (addToPropList)
                    {
                        // Keyed by property name, so a second property with the same name makes
                        // Add throw.
                        Properties.Add(pi.Name, pi);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged, then rethrown with a translated message naming the
                    // property and the original exception as inner, so the constructor fails.
                    Globals.Logger.LogException(ex);
                    throw new Exception(Globals.Translator.Translate("Unable to parse property ${prop}!", new Dictionary<string, Object>()
                    {
                        { "prop", pi.Name }
                    }), ex);
                }
            }

            // DbTable is non-null here because it was set together with Table. This case only
            // shows an error form and construction continues.
            if (PrimeColumns.Count == 0 && PrimeRefs.Count == 0 && DbTable.Cachable)
            {
                ErrorForm.ShowError(Globals.Translator.Translate("No primary key specified for " + Type.Name + "!"),
                    Globals.Translator.Translate("You need to specify a primary key! Else you may run into several errors when using the PersistentObject's Persistence-Engine. Please set the isPrimaryKey field in your DbField annotation for at least one property, identifying an unique instance or disable caching within the DbTable annotation."));
            }
        }
    }

}
