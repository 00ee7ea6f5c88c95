/*
 * Describes a property that holds a collection of child records: which field on the owner links to
 * which field on the child, optional intermediate tables for m-n links, ordering and filter text,
 * and whether children are resolved, saved or deleted together with the owner. Like the column
 * attribute, it numbers itself from a static counter in its constructor. DbDictionary derives from
 * it, adds a grouping property and shares the same counter, because the static field lives in the
 * base class.
 */
using System;
using System.Linq;
using Telveren.Core;
using System.Xml.Serialization;

namespace Telveren.Core.Data
{
    /// <summary>
    /// AllowMultiple lets one property carry several DbList attributes, each with its own Id. The
    /// DbDictionary subclass declares its own usage without AllowMultiple, so it may appear only
    /// once per property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DbList : Attribute
    {
        /// <summary>
        /// Counts DbList and DbDictionary instances alike and is separate from the DbColumn and
        /// DbReference counters.
        /// </summary>
        private static int NextId=1;

        private int m_Id;
        /// <summary>
        /// This is the id of the column, which will be used to identify the column in the database scheme.
        /// </summary>
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private string m_MyField;
        /// <summary>
        /// The column in the parent table, which is similar to the fields in TableFields
        /// </summary>
        public string MyField
        {
            get { return m_MyField; }
            set { m_MyField = value; }
        }

        private string m_ToField;
        /// <summary>
        /// The column in the child table, which is similar to the fields in TableFields
        /// </summary>
        public string ToField
        {
            get { return m_ToField; }
            set { m_ToField = value; }
        }

        private string m_Over;
        /// <summary>
        /// If the foreign key is defined somewhere else the name of the table where the key is defined can be set here.
        /// No support for overFrom and over in Server side. If set the MyField must contain the primary key of the parent table and the ToField the foriegn key field (which must have the same type, but no key!) in the foreign table named herein. 
        /// </summary>
        public string Over
        {
            get { return m_Over; }
            set { m_Over = value; }
        }

        /// <summary>
        /// OverFrom and OverTo are plain independent strings, and nothing in this class checks that
        /// both are set together.
        /// </summary>
        private string m_OverFrom;
        /// <summary>
        /// If the m-n table is not automatically calculated (for example bc it is defined somewhere else) this vile can deliver the table name to join from. 
        /// The DataManager can then NOT calculate anything. The OverTo property must also be set!
        /// </summary>
        public string OverFrom
        {
            get { return m_OverFrom; }
            set { m_OverFrom = value; }
        }

        private string m_OverTo;
        /// <summary>
        /// If the m-n table is not automatically calculated (for example bc it is defined somewhere else) this vile can deliver the table name to join to. 
        /// The DataManager can then NOT calculate anything. The OverFrom property must also be set!
        /// </summary>
        public string OverTo
        {
            get { return m_OverTo; }
            set { m_OverTo = value; }
        }

        private string m_OrderBy;
        /// <summary>
        /// If the m-n table shall be ordered using a special predicate.
        /// </summary>
        public string OrderBy
        {
            get { return m_OrderBy; }
            set { m_OrderBy = value; }
        }

        private string m_Where;
        /// <summary>
        /// If the m-n table shall be filtered by a special condition.
        /// This condition will be extended by the id filter (id.equal(filterValue))
        /// </summary>
        public string Where
        {
            get { return m_Where; }
            set { m_Where = value; }
        }

        private string m_DataManager;
        /// <summary>
        /// The class name of the manager i.e. ClassName.DataManager
        /// </summary>
        public string DataManager
        {
            get { return m_DataManager; }
            set { m_DataManager = value; }
        }

        /// <summary>
        /// Repeats the field defaults (resolve on, delete and save off, no Over table) and then
        /// numbers the instance. A DbDictionary runs through here too. Example: after two DbList
        /// objects and then one DbDictionary are built, the dictionary holds Id 3.
        /// </summary>
        public DbList()
        {
            AutoResolve = true;
            AutoDelete = false;
            AutoSave = false;
            Over = null;

            // Named arguments in the usage are applied after this constructor, so they can
            // override any of these defaults, including Id.
            Id = System.Threading.Interlocked.Increment(ref NextId) - 1;
        }

        private bool m_AutoResolve = true;
        /// <summary>
        /// If true conflicts are automatically resolved in favor of the server. Only works with actual list marked elements.
        /// </summary>
        public bool AutoResolve
        {
            get { return m_AutoResolve; }
            set { m_AutoResolve = value; }
        }

        private bool m_AutoDelete = false;
        /// <summary>
        /// If true elements that are no longer in the list are deleted automatically when the owner object is commited.
        /// </summary>
        public bool AutoDelete
        {
            get { return m_AutoDelete; }
            set { m_AutoDelete = value; }
        }

        private bool m_AutoSave = false;
        /// <summary>
        /// If true new elements are automatically saved along with the owner object. This does NOT save removed elements.
        /// To save removed elements please use the AutoDelete attribute.
        /// </summary>
        public bool AutoSave
        {
            get { return m_AutoSave; }
            set { m_AutoSave = value; }
        }
    }

    /// <summary>
    /// This attribute is an extension of the DbList and shell be used with local dictionaries.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbDictionary : DbList
    {
        /// <summary>
        /// Null unless a usage names it. Only DbDictionary carries it, so a plain DbList has no
        /// grouping value at all.
        /// </summary>
        private string m_GroupBy;

        /// <summary>
        /// The group by property of the collection.
        /// </summary>
        public string GroupBy
        {
            get { return m_GroupBy; }
            set { m_GroupBy = value; }
        }

       
    }
}
