/*
 * Holds a column's SQL type name, optional length and nullability as a plain value object. The
 * constructor fills all three, and each can still be set afterwards.
 */
using Telveren.Core;
using System.Xml.Serialization;

namespace Telveren.Core.Data
{
    public class SqlType 
    {
        private string m_Name;
        /// <summary>
        /// The Name of the type.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// Null means no length was given. For example, new SqlType("varchar", 50, true) has Length
        /// 50, while a type without a size would be built with null.
        /// </summary>
        private int? m_Length;
        /// <summary>
        /// The Length of the property.
        /// </summary>
        public int? Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
        private bool m_IsNullable;
        /// <summary>
        /// Specifies if the column can be null.
        /// </summary>
        public bool IsNullable
        {
            get { return m_IsNullable; }
            set { m_IsNullable = value; }
        }

        public SqlType(string name, int? length, bool isNullable)
        {
            Name = name;
            Length = length;
            IsNullable = isNullable;
        }
    }
}
