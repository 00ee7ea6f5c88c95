/*
 * Identifies one persistent row by an SQL WHERE text, built in one of two modes. Wrapping an
 * object reads that object's PrimaryWhere whenever needed; a column-to-value map is joined into
 * "col = literal AND ..." clauses. Equals, GetHashCode and == all compare that text, so keys can
 * act as dictionary keys. An object that is not yet initialized and has a generated value is the
 * exception: it matches only by reference.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Telveren.Core.Data
{
    public class PrimaryKey
    {
        /// <summary>
        /// Literal formatter with wider type coverage than AbstractDatabase.ToSql. A byte array
        /// becomes hex, {0x0A, 0xFF} giving 0x0aff and an empty array just 0x. Booleans become 1/0,
        /// and floating types swap comma for dot. An enum is written as its number through
        /// Convert.ToInt64, and any other type is its ToString in single quotes.
        /// </summary>
        public static string ToSql(object o)
        {
            if (o == null || o is DBNull)
            {
                return "NULL";
            }
            else if (o is byte[])
            {
                byte[] bytes = (byte[])o;
                StringBuilder hex = new StringBuilder(bytes.Length * 2);

                foreach (byte b in bytes)
                    hex.AppendFormat("{0:x2}", b);

                return "0x" + hex;
            }
            else if (o is bool)
            {
                return ((bool)o) ? "1" : "0";
            }
            else if (o is Double || o is Decimal || o is float)
            {
                return o.ToString().Replace(',', '.');
            }
            else if (o is Int32 || o is Int64 || o is Int16)
            {
                return o.ToString();
            }
            else if (o.GetType().IsEnum)
            {
                return Convert.ToInt64(o).ToString();
            }
            else if (o is String)
            {
                // Backslashes are doubled before quotes: a\'b becomes 'a\\''b'.
                return "'" + ((String)o).Replace(@"\",@"\\").Replace("'", "''") + "'";
            }
            else
            {
                return "'" + o.ToString() + "'";
            }
        }

        private IPersistent m_Obj = null;
        private Type m_MyType = null;
        private Dictionary<string, object> m_Keys = null;

        /// <summary>
        /// Object mode: m_Keys stays null, so Where takes the object's current PrimaryWhere on
        /// every read rather than a snapshot.
        /// </summary>
        public PrimaryKey(PersistentObject obj)
        {
            m_Obj = obj;
            m_MyType = obj.GetType();
        }

        /// <summary>
        /// Map mode leaves m_Obj and m_MyType null, so Equals never matches a persistent object
        /// directly, because t == m_MyType fails.
        /// </summary>
        public PrimaryKey(Dictionary<string, object> keys)
        {
            m_Keys = keys;
        }

        public string Where
        {
            get
            {
                // In map mode the pairs are joined in the dictionary's enumeration order, so
                // {id:5, name:"x"} gives id = 5 AND name = 'x'. An empty map gives an empty
                // string.
                string query = "";
                if (m_Keys != null)
                {
                    foreach (var item in m_Keys)
                    {
                        if (query != "")
                        {
                            query += " AND ";
                        }
                        query += item.Key + " = " + ToSql(item.Value);
                    }
                }
                else
                {
                    query = m_Obj.PrimaryWhere;
                }
                return query;
            }
        }

        /// <summary>
        /// Unsaved generated-key objects have no usable WHERE text, so they compare by reference.
        /// Persistent objects must have the same runtime type and the same PrimaryWhere text.
        /// Another PrimaryKey needs only the same Where text, which lets an object-mode key match a
        /// map-mode key for the same row.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool match = true;

            if (obj == null)
            {
                match = false;
            }
            else
            {
                Type t = obj.GetType();

                if (m_Obj != null && !m_Obj.IsInitialized && m_Obj.HasGeneratedValue)
                {
                    if (m_Obj.HasGeneratedValue)
                    {
                        if (obj is PersistentObject)
                        {
                            // Both sides are typed as reference types here, so == compares
                            // references: only the wrapped object itself matches.
                            return m_Obj == obj;
                        }
                        else if (obj is PrimaryKey)
                        {
                            return ReferenceEquals(this, obj);
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (obj is IPersistent)
                {
                    // Exact type check: a subclass instance with the same WHERE text does not
                    // match.
                    return t == m_MyType && Where == ((IPersistent)obj).PrimaryWhere;
                }
                else if (obj is PersistentObject)
                {
                    return t == m_MyType && Where == ((PersistentObject)obj).PrimaryWhere;
                }
                else if (t == typeof(PrimaryKey))
                {
                    return Where == ((PrimaryKey)obj).Where;
                }
                else
                {
                    return false;
                }
            }

            return match;
        }

        /// <summary>
        /// Because Where is read live in object mode, the wrapped object's key values must not
        /// change while this key sits in a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return Where.GetHashCode();
        }

        public static bool operator ==(PrimaryKey o1, object o2)
        {
            // ReferenceEquals avoids re-entering this operator. A null key equals only null;
            // otherwise Equals decides.
            return ReferenceEquals(o1, null) ? o2 == null : o1.Equals(o2);
        }

        public static bool operator !=(PrimaryKey o1, object o2)
        {
            return !(o1 == o2);
        }


    }
}
