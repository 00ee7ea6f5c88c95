/*
 * Reads and writes object properties named by dotted paths through reflection, so a string such as
 * "a.b.c" reaches a nested member. SetProperty resolves every segment but the last with Resolve,
 * then passes the value through Convert to match the target property's type. GetProperty accepts
 * public and non-public instance properties and throws MissingMemberException for an unknown name.
 */
using System;
using System.Reflection;

namespace Telveren.Tools
{
    public static class ClassTools
    {
        /// <summary>
        /// Reads a property path such as "a.b.c"; null when a link on the path is null.
        /// </summary>
        public static object Resolve(object obj, string path)
        {
            // An empty path splits into one empty segment, which GetProperty rejects unless obj is
            // already null.
            foreach (string name in path.Split('.'))
            {
                if (obj == null)
                    return null;
                obj = GetProperty(obj, name).GetValue(obj, null);
            }
            return obj;
        }

        /// <summary>
        /// Writes the last property of a path such as "a.b.c", converted to the property's type.
        /// </summary>
        public static void SetProperty(object obj, string path, object value)
        {
            // For "a.b.c" last is 3, so "a.b" is resolved and "c" written; with no dot last is -1
            // and Substring(0) names a property of obj itself.
            int last = path.LastIndexOf('.');
            if (last >= 0)
            {
                obj = Resolve(obj, path.Substring(0, last));
                if (obj == null)
                    throw new NullReferenceException("Property path " + path + " holds null");
            }
            PropertyInfo info = GetProperty(obj, path.Substring(last + 1));
            info.SetValue(obj, Convert(value, info.PropertyType), null);
        }

        private static PropertyInfo GetProperty(object obj, string name)
        {
            PropertyInfo info = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (info == null)
                throw new MissingMemberException(obj.GetType().Name, name);
            return info;
        }

        private static object Convert(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            // An empty string counts as no value for any non-string target, so it becomes null.
            if (value == null || (value is string && (string)value == "" && target != typeof(string)))
                return null;
            if (target.IsInstanceOfType(value))
                return value;
            // Strings parse by enum member name; numbers map to the enum value with that
            // underlying number.
            if (target.IsEnum)
                return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, value);
            // Invariant culture reads "1.5" as 1.5 whatever the machine's locale.
            return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
