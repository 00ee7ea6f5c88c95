/*
 * Base for translators: subclasses supply the two Translate overloads and a language code. The
 * date patterns, keyboard layout and currency format below are fixed defaults. The three _ methods
 * are shorthands that forward to Translate.
 */
using Telveren.Core.Data;
using System;
using System.Collections.Generic;

namespace Telveren.Core.Language
{
    public abstract class AbstractTranslator : ITranslator
    {
        public abstract string Translate(string key, Dictionary<String, Object> parameters);

        public abstract string Translate(string key, params object[] substitutions);

        public abstract string LanguageIso2 { get; }

        /// <summary>
        /// Should return the exactly same string, but formatted for use as date, eg. dd/mm/yyyy or mm/dd/yyyy
        /// </summary>
        public virtual string DateFormat
        {
            get
            {
                return "dd.MM.yyyy";
            }
        }

        public virtual string DateTimeFormat
        {
            get
            {
                return "dd.MM.yyyy HH:mm";
            }
        }

        /// <summary>
        /// Default keyboard layout.
        /// </summary>
        public virtual string DefaultKeyboardLayout
        {
            get
            {
                return "QWERTZ";
            }
        }

        /// <summary>
        /// Null gives "-". The pattern is hard-coded, so overriding DateFormat does not change this
        /// output.
        /// </summary>
        public virtual string FormatDate(DateTime? date)
        {
            if(! date.HasValue)
            {
                return "-";
            }

            return date.Value.ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// Null gives "-"; unlike DateTimeFormat, the output includes seconds.
        /// </summary>
        public virtual string FormatDateTime(DateTime? date)
        {
            if (!date.HasValue)
            {
                return "-";
            }

            return date.Value.ToString("dd.MM.yyyy HH:mm:ss");
        }

        public virtual string FormatCurrency(decimal? value)
        {
            // Null counts as 0. Separators follow the current culture while € is literal, so
            // 1234.5 prints as 1.234,50 € under a German culture.
            return (value ?? 0.0M).ToString("#,##0.00 €");
        }

        public string _(string key)
        {
            // With no extra argument this resolves to the params overload with an empty array, so
            // nothing is substituted.
            return Translate(key);
        }

        public string _(string key, Dictionary<String, Object> parameters)
        {
            return Translate(key, parameters);
        }

        public string _(string key, params object[] substitutions)
        {
            return Translate(key, substitutions);
        }
    }
}
