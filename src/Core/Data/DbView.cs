/*
 * Supplies display settings for properties shown in generated editor views. The base attribute
 * requires a title and lets a property be marked read-only in the UI. One subclass adds add,
 * remove and filter switches for list properties, and another names which member of a referenced
 * object to show and which query selects the candidates.
 */
using System;
using Telveren.Core;
using System.Xml.Serialization;

namespace Telveren.Core.Data
{
    /// <summary>
    /// This attribute can tell a view builder what is defines in the DbColumn where not set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbView : Attribute
    {
        private string m_Title;

        /// <summary>
        /// The title of this column in a user interface.
        /// </summary>
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        private bool m_Editable=true;

        /// <summary>
        /// Defines if a column is not editable by the user.
        /// </summary>
        public bool Editable
        {
            get { return m_Editable; }
            set { m_Editable = value; }
        }

        /// <summary>
        /// Title is the only positional argument, so every usage must supply it. Editable stays
        /// true unless named, as in [DbView("Name", Editable = false)].
        /// </summary>
        public DbView(string title)
        {
            Title = title;
        }
    }

    /// <summary>
    /// This attribute is an extension to the DbView attribute for defining the column options of a DbList.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbViewList : DbView
    {
        /// <summary>
        /// All three list switches start on, and a usage turns one off by naming it, as in
        /// [DbViewList("Items", ShowFilter = false)].
        /// </summary>
        public DbViewList(string title)
            : base(title)
        {
            AllowUserToAddRows = true;
            AllowUserToRemoveRows = true;
            ShowFilter = true;
        }

        /// <summary>
        /// Defines if the user is allowed to add rows to the list.
        /// </summary>
        public bool AllowUserToAddRows { get; set; }

        /// <summary>
        /// Defines if the user is allowed to delete the associated objects.
        /// </summary>
        public bool AllowUserToRemoveRows { get; set; }

        /// <summary>
        /// Defines if a filter buttons shell be shown in the view of the collection.
        /// </summary>
        public bool ShowFilter { get; set; }
    }

    /// <summary>
    /// This attribute is an extension to the DbView attribute for defining the reference options of a DbReference.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbViewRef : DbView
    {

        /// <summary>
        /// Without a filter argument, Filter becomes an empty string rather than null, matching
        /// what a caller gets by passing an empty filter to the other constructor.
        /// </summary>
        public DbViewRef(string title, string displayMember)
            : base(title)
        {
            DisplayMember = displayMember;
            Filter = "";
        }
        /// <summary>
        /// Passes the filter through unchanged, so a null argument leaves Filter null, unlike the
        /// two-argument form.
        /// </summary>
        public DbViewRef(string title, string displayMember, string filter)
            : base(title)
        {
            DisplayMember = displayMember;
            Filter = filter;
        }

        /// <summary>
        /// The actual field of the objects that shall be displayed.
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        /// The query that defines the objects that shall be added to the selection list in catalogs.
        /// </summary>
        public string Filter { get; set; }
    }
}
