/*
 * Marks a property that points at a single other record and holds the rules for that link. These
 * cover the two fields that join it, whether it may be empty and what value stands for empty
 * otherwise, and whether the referenced object is saved, deleted, compared, merged, copied or
 * written back along with its owner during conflict handling. Instances number themselves from
 * their own static counter in the constructor, separate from the column and list attributes.
 */
using System;
using Telveren.Core;
using System.Xml.Serialization;
using System.ComponentModel;
namespace Telveren.Core.Data
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DbReference : Attribute
    {
        /// <summary>
        /// Shared only by DbReference instances, so its Ids can coincide with DbColumn or DbList
        /// Ids.
        /// </summary>
        private static int NextId = 1;

        private int m_Id;
        /// <summary>
        /// This is the id of the column, which will be used to identify the column in the database scheme.
        /// </summary>
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private bool m_IsPrimaryKey;

        /// <summary>
        /// Will create a DB relation where one object can reference another object. In the Server backend a foreign key relation will be created.
        /// Must not be set when you want to define the primary key manually.
        /// </summary>
        public bool IsPrimaryKey
        {
            get { return m_IsPrimaryKey; }
            set { m_IsPrimaryKey = value; }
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
        /// The column in the parent table, which is similar to the fields in TableFields
        /// </summary>
        public string ToField
        {
            get { return m_ToField; }
            set { m_ToField = value; }
        }

        /// <summary>
        /// IsNullable and NullValue are independent fields here, so pairing a false flag with a
        /// NullValue is left to whoever reads the attribute.
        /// </summary>
        private bool m_IsNullable = true;
        /// <summary>
        /// Specifies if the parent object be null. This means no conflict handling will be made for this reference.
        /// </summary>
        public bool IsNullable
        {
            get { return m_IsNullable; }
            set { m_IsNullable = value; }
        }

        private bool m_AutoSave = false;
        /// <summary>
        /// If this is set the the parent object will be saved automatically along with the outer object if it is dirty.
        /// </summary>
        public bool AutoSave
        {
            get { return m_AutoSave; }
            set { m_AutoSave = value; }
        }

        private bool m_AutoDelete = false;
        /// <summary>
        /// If this is set the the parent object will be deleted automatically along with the outer object.
        /// </summary>
        public bool AutoDelete
        {
            get { return m_AutoDelete; }
            set { m_AutoDelete = value; }
        }

        /// <summary>
        /// Conflict resolution is on by default, while saving and deleting along with the owner are
        /// off.
        /// </summary>
        private bool m_AutoResolve = true;
        /// <summary>
        /// If this is set then in case of a conflict the parent object will be considered.
        /// </summary>
        public bool AutoResolve
        {
            get { return m_AutoResolve; }
            set { m_AutoResolve = value; }
        }

        private bool m_ExcludeFromDiff = false;
        /// <summary>
        /// This defines if conflict handling compares the parent object or not. Lazy loaded references will automatically be ignored.
        /// </summary>
        public bool ExcludeFromDiff
        {
            get { return m_ExcludeFromDiff; }
            set { m_ExcludeFromDiff = value; }
        }

        private bool m_MayMerge = true;
        /// <summary>
        /// This defines if conflict handling might do automatically existing collections of the same foreign key and owner. Otherwise duplication is the only option.
        /// </summary>
        public bool MayMerge
        {
            get { return m_MayMerge; }
            set { m_MayMerge = value; }
        }

        private bool m_ReadOnly = false;
        private bool m_Copy = true;

        /// <summary>
        /// If set to true the value of the reference is not written back in case a conflict occurs.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        /// <summary>
        /// If set to true a copy of the associated object will always be made. Otherwise the conflict handling will only keep references.
        /// </summary>
        public bool Copy
        {
            get { return m_Copy; }
            set { m_Copy = value; }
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
        /// Kept as a string whatever the type of the referenced key, and null after construction.
        /// </summary>
        private string m_NullValue;
        /// <summary>
        /// This value must be set in case the IsNullable Flag is false.
        /// </summary>
        public string NullValue
        {
            get { return m_NullValue; }
            set { m_NullValue = value; }
        }

        /// <summary>
        /// Assigns every flag the same value as its field initialiser. Named arguments in the usage
        /// are applied afterwards and are the way to change them. Example: [DbReference(AutoSave =
        /// true)] ends with AutoSave true and every other flag at these defaults.
        /// </summary>
        public DbReference()
        {
            IsPrimaryKey = false;
            IsNullable = true;
            AutoDelete = false;
            AutoSave = false;
            AutoResolve = true;
            ExcludeFromDiff = false;
            MayMerge = true;
            Copy = true;
            NullValue = null;
            ReadOnly = false;

            // Takes the counter value and advances it, so reading the attribute again through
            // reflection builds a new instance with the next Id.
            Id = System.Threading.Interlocked.Increment(ref NextId) - 1;
        }


    }
}
