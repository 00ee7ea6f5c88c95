/*
 * Translator that does no lookup: the key is returned with ${name} or $n placeholders replaced,
 * and nothing is prefixed.
 */
using System;
using System.Collections.Generic;

namespace Telveren.Core.Language
{
    /// <summary>
    /// Any use of this class raises a compiler warning.
    /// </summary>
    [Obsolete]
    public class DefaultTranslator : AbstractTranslator
    {
        /// <summary>
        /// Repeats the base class values, so formatting is the same as in other translators.
        /// </summary>
        public override string DateFormat
        {
            get
            {
                return "dd.MM.yyyy";
            }
        }
        public override string DateTimeFormat
        {
            get
            {
                return "dd.MM.yyyy HH:mm";
            }
        }

        public override string LanguageIso2
        {
            get { return "Default"; }
        }

        public override string Translate(string key, Dictionary<string, object> parameters)
        {
            string translation = key;
            // A null value becomes NULL; a null dictionary makes foreach throw.
            foreach(KeyValuePair<string, object> param in parameters)
            {
                if (param.Value == null)
                {
                    translation = translation.Replace("${" + param.Key + "}", "NULL");
                }
                else
                {
                    translation = translation.Replace("${" + param.Key + "}", param.Value.ToString());
                }
            }

            return translation;
        }

        public override string Translate(string key, params object[] substitutions)
        {
            String translation = key;
            int i = 1;
            // $1 takes the first value, $2 the second, and so on; a null value becomes an empty
            // string.
            foreach (Object field in substitutions)
            {
                translation = translation.Replace("$" + i, field != null? field.ToString(): "");
                ++i;
            }

            return translation;
        }
    }
}
