/*
 * Turns text keys into localized strings using named parameters or positional substitutions, and
 * reports the language code and default keyboard layout; _ takes the same argument forms as
 * Translate, or a key alone.
 */
using System;
using System.Collections.Generic;

namespace Telveren.Core.Language
{
    public interface ITranslator
    {
        string Translate(string key, Dictionary<String, Object> parameters);

        string Translate(string key, params object[] substitutions);

        string LanguageIso2 { get; }

        string DefaultKeyboardLayout { get; }

        string _(string key);

        string _(string key, Dictionary<String, Object> parameters);

        string _(string key, params object[] substitutions);
    }
}
