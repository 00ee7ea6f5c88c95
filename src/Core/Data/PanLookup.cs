namespace Telveren.Core.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Create a value to describe a lookup
    /// </summary>
    [Obsolete]
    public class PanLookup
    {
        private string __keyField;
        private string __valueField;
        private Object _values;

        /// <summary>
        /// Field Name being defined by key
        /// </summary>
        public string KeyField
        {
            get { return __keyField; }
            set { __keyField = value; }
        }

        /// <summary>
        /// Field Name being defined by value
        /// </summary>
        public string ValueField
        {
            get { return __valueField; }
            set { __valueField = value; }
        }

        /// <summary>
        /// Collection of items to process.
        /// <remarks>
        /// This can be anything that derives from an Enumerable
        /// <list type="bullet">
        /// <item><description>DataTable</description></item>
        /// <item><description>List[T]</description></item>
        /// <item><description>IEnumerable</description></item>
        /// </list>
        /// </remarks>
        /// </summary>
        public Object Values
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// Constructor of a PanLookup value
        /// </summary>
        /// <param name="values">A list of data to examine</param>
        /// <param name="keyField">The name of the field to use as the key</param>
        /// <param name="valueField">the name of the field to use as the value</param>
        public PanLookup(IList values, String keyField, String valueField)
        {
            KeyField = keyField;
            ValueField = valueField;
            Values = values;
        }
    }
}
