/*
 * Marks a class as a database table and holds its table-wide settings: its name, how the user may
 * reach it, whether clients may cache it, whether and by which role it may be deleted, and which
 * manager class handles it. Unlike the property-level attributes, it keeps no numbering counter.
 */
using System;
using Telveren.Core;

namespace Telveren.Core.Data
{
    /// <summary>
    /// This class defines a database table in the application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DbTable : Attribute
    {
        /// <summary>
        /// Stays null unless a usage names it, and the uniqueness required by the summary is not
        /// checked in this class.
        /// </summary>
        private string m_Name;
        /// <summary>
        /// Unique name of the table. All DbTable attributes must have a unique name within the application.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private AccessMode m_AccessMode=AccessMode.ParentHasAccess;
        /// <summary>
        /// Indicates if the class can be directly accessed by the user. This is in general not the case for tables that serve as reference table. (m-n tables)
        /// </summary>
        public AccessMode AccessMode
        {
            get { return m_AccessMode; }
            set { m_AccessMode = value; }
        }

        private bool m_Cachable;
        /// <summary>
        /// Indicates that the object can be cached in the client. 
        /// </summary>
        public bool Cachable
        {
            get { return m_Cachable; }
            set { m_Cachable = value; }
        }

        private bool m_AllowDelete;
        /// <summary>
        /// Please take care with this one. Often it is necessary to delete a object to free resources. 
        /// Not deleting objects without referencing in a catalog is OK.
        /// </summary>
        public bool AllowDelete
        {
            // AllowDelete starts true with DeletionRole null, so a table is marked deletable
            // unless a usage sets AllowDelete = false.
            get { return m_AllowDelete; }
            set { m_AllowDelete = value; }
        }

        private string m_DeletionRole;
        /// <summary>
        /// Set this to the user role that is allowed to delete the object, if any.
        /// </summary>
        public string DeletionRole
        {
            get { return m_DeletionRole; }
            set { m_DeletionRole = value; }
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
        /// Cachable and AllowDelete become true here, although their bare fields would default to
        /// false. Named arguments such as Cachable = false are applied after this constructor and
        /// override them.
        /// </summary>
        public DbTable()
        {
            Name = null;
            Cachable=true;
            AllowDelete=true;
            DeletionRole=null;
            DataManager = null;
            AccessMode = AccessMode.ParentHasAccess;
        }
    }
}
