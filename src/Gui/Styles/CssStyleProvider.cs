/*
 * Reads a stylesheet embedded in the assembly into a tree of named styles and copies their values
 * onto controls. The constructor parses the sheet once: it removes comment lines and unquoted
 * blanks, and each "name{...}" or "name.class{...}" block becomes a style. Lines outside any block
 * form the global style, whose key is the empty string. After parsing, every class style gets the
 * style of its base name as parent, and every named style gets the global style, so lookups fall
 * back along that chain. Apply then picks a style for a control, sets the control's public
 * properties by reflection and gives it a cached Font built from the font settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telveren.Gui.Controls;
using Telveren.Gui.Styles.CssStyleDefinitions;
using Resources = Telveren.Resources;
using System.Reflection;
using System.Drawing;

namespace Telveren.Gui.Styles
{
    public class CssStyleProvider : IStyleProvider
    {
        #region css specific classes

        /// <summary>
        /// One parsed style block. Values are stored already converted, except font values, which
        /// stay raw strings. A key not found here is looked up in Parent, so for "Button.Big" a
        /// missing key is searched in "Button" and then in the global style.
        /// </summary>
        private sealed class CssStyle
        {
            public string StyleKey = "";
            public CssStyle Parent
            {
                get;
                set;
            }

            /// <summary>
            /// Non-font properties keyed by mapped name. Because Dictionary.Add is used, a property
            /// repeated within one block throws, and that exception ends the whole parse in the
            /// constructor's catch.
            /// </summary>
            private Dictionary<string, object> _PropertyMappings = new Dictionary<string, object>();
            private Dictionary<string, object> _FontProperties = new Dictionary<string, object>();
            private IStyleProvider _StyleProvider = null;

            public CssStyle(IStyleProvider styleProvider, string styleKey)
            {
                _StyleProvider = styleProvider;
                StyleKey = styleKey;
            }

            /// <summary>
            /// Any key containing "Font" is read from the font table and all others from the
            /// property table. The first style in the chain that holds the key wins, and null means
            /// no style up to the root sets it.
            /// </summary>
            public object GetPropertyValue(string key)
            {
                Dictionary<string, object> propMappings = null;
                if (key.Contains("Font"))
                {
                    propMappings = _FontProperties;
                }
                else
                {
                    propMappings = _PropertyMappings;
                }

                if (propMappings.ContainsKey(key))
                {
                    return propMappings[key];
                }
                else if (Parent != null)
                {
                    return Parent.GetPropertyValue(key);
                }

                return null;
            }

            /// <summary>
            /// Converts a raw value from a stylesheet line according to the mapped property name,
            /// then stores it. Unknown names are logged and dropped. In the global style, whose key
            /// is empty, blacklisted properties are dropped as well.
            /// </summary>
            public void Add(string styleProperty, string value)
            {
                var mappedStyleProperty = StyleProperties.Get(styleProperty);

                if (!string.IsNullOrEmpty(mappedStyleProperty))
                {
                    if (StyleKey == "")
                    {
                        if (StyleProperties.GlobalBlacklist().Contains(mappedStyleProperty))
                        {
                            Globals.Logger.Warn(string.Format("{0}: {1} '{2}'.",
                                "CssParserWarning", "Skipping blacklisted global property", mappedStyleProperty));
                            return;
                        }
                    }

                    object realValue = null;

                    // "oem" is not stored in the style; it overwrites the provider's OEM text, so
                    // the last such line parsed wins.
                    if (mappedStyleProperty == "oem")
                    {
                        _StyleProvider.OEM = value;
                    }
                    else
                    {
                        // This test runs before the "Font" test, so a mapped name that contains
                        // both words is parsed as a color.
                        if (mappedStyleProperty.Contains("Color"))
                        {
                            realValue = GetColorFromHex(value);
                        }
                        else if (mappedStyleProperty.Contains("Font"))
                        {
                            // Font values are kept as text here and parsed only when
                            // GetOrCreateFont builds the Font.
                            _FontProperties.Add(mappedStyleProperty, value);
                            return;
                        }
                        else if (mappedStyleProperty == "Image")
                        {
                            // The image is resolved once, at parse time. A load failure leaves the
                            // property unset in this style, so a parent's value can still apply.
                            try
                            {
                                realValue = Resources.GetImage(value, RESOURCE_NAMESPACE);
                            }
                            catch (Exception e)
                            {
                                try
                                {
                                    Globals.Logger.LogException(e);
                                    Globals.Logger.Warn(string.Format("{0}: {1} '{2}'.",
                                                                      "CssParserWarning",
                                                                      "Failed to load image",
                                                                      value));
                                }
                                catch (Exception exc)
                                {
                                    Globals.Logger.LogException(exc);
                                }
                                return;
                            }
                        }
                        else if (mappedStyleProperty == "Size" || mappedStyleProperty == "Location")
                        {
                            // For example, "(10,20)" loses its parentheses and splits into "10"
                            // and "20", giving Size(10,20) or Point(10,20). A value that does not
                            // split into exactly two parts is logged and skipped, while a
                            // non-numeric part makes int.Parse throw.
                            string source = value.Replace("(", "").Replace(")", "");
                            string[] splitted = source.Split(',');

                            if (splitted.Count() == 2)
                            {
                                int first = int.Parse(splitted[0]);
                                int second = int.Parse(splitted[1]);
                                if (mappedStyleProperty == "Size")
                                {
                                    realValue = new Size(first, second);
                                }
                                else if (mappedStyleProperty == "Location")
                                {
                                    realValue = new Point(first, second);
                                }
                            }
                            else
                            {
                                Globals.Logger.Warn(string.Format(
                                        "CssParserWarning: Syntax of value '{0}' of property '{1}' is invalid.", value,
                                        mappedStyleProperty));
                                return;
                            }
                        }
                        else if (mappedStyleProperty == "Angle")
                        {
                            // int.Parse throws on non-numeric text, which ends the parse in the
                            // constructor's catch.
                            realValue = int.Parse(value);
                        }
                        else if (mappedStyleProperty == "VAlign")
                        {
                            // Enum names are matched case-insensitively, so the stylesheet text
                            // may differ in case from the member name; an unknown name throws.
                            realValue = GetEnumValueFromString<TelverenTextVerticalAlign>(value);
                        }
                        else if (mappedStyleProperty == "HAlign")
                        {
                            realValue = GetEnumValueFromString<TelverenHorizontalAlign>(value);
                        }
                        else if (mappedStyleProperty == "ButtonStyle")
                        {
                            realValue = GetEnumValueFromString<TelverenButtonStyle>(value);
                        }
                        else
                        {
                            realValue = value;
                        }

                        if (realValue == null) Globals.Logger.Debug("CssStyleProvicer.Add new value is null");
                        
                        // A stored null still counts as present: GetPropertyValue returns it
                        // without asking the parent, and ApplyStyle then skips the property.
                        _PropertyMappings.Add(mappedStyleProperty, realValue);
                    }
                }
                else
                {
                    Globals.Logger.Warn(string.Format("{0}: {1} '{2}' {3}.",
                                                      "CssParserWarning",
                                                      "StyleProperty",
                                                      styleProperty,
                                                      "not found"));
                }
            }

            /// <summary>
            /// The text left after removing '#' is read as one 32-bit ARGB value, so "#FF00FF00"
            /// gives alpha 255, red 0, green 255 and blue 0.
            /// </summary>
            private static Color GetColorFromHex(string hex)
            {
                int c = int.Parse(hex.Replace("#", ""),
                                  System.Globalization.NumberStyles.AllowHexSpecifier | System.Globalization.NumberStyles.HexNumber);
                return Color.FromArgb(c);
            }

            /// <summary>
            /// Uses a case-insensitive Enum.Parse, which throws ArgumentException on an unknown
            /// name.
            /// </summary>
            public static T GetEnumValueFromString<T>(string value)
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }
        }
        #endregion

        #region public members

        public string FontName
        {
            get;
            set;
        }

        public string OEM
        {
            get
            {
                return _OEM;
            }
            set
            {
                _OEM = value;
            }
        }
        /// <summary>
        /// Default text, shown until a stylesheet "oem" line sets it.
        /// </summary>
        private string _OEM = "OEM nicht gesetzt";

        #endregion

        #region private members
        /// <summary>
        /// Styles keyed by "id" or "id.class", with "" for the global style. Every parse adds the
        /// "" entry first, so parent links and the last fallback in ApplyStyle rely on it.
        /// </summary>
        private Dictionary<string, CssStyle> _Styles = new Dictionary<string, CssStyle>();
        /// <summary>
        /// Fonts keyed by their joined settings, so controls with identical font settings share one
        /// Font instance.
        /// </summary>
        private Dictionary<string, Font> _FontCache = new Dictionary<string, Font>();

        /// <summary>
        /// Used both as the prefix of the manifest resource name for the stylesheet and as the
        /// folder name for image files.
        /// </summary>
        private const string RESOURCE_NAMESPACE = "Resources";
        #endregion

        /// <summary>
        /// Parses the stylesheet once per instance. A parse exception is logged and shown in two
        /// message boxes, and the styles created before the failure stay in use.
        /// </summary>
        public CssStyleProvider()
        {
            if (Globals.DesignMode) return;


            try
            {
                ParseStyleCss();
            }
            catch (Exception e)
            {
                try
                {
                    Globals.Logger.LogException(e);
                    MessageBox.Show(
                        "Your css file is broken, only loaded partially.",
                        "Failed to parse style.css",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1
                    );
                    MessageBox.Show(e.ToString(), "Failed to parse style.css", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);


                }
                catch (Exception exc) { Globals.Logger.LogException(exc); }
            }
        }

        /// <summary>
        /// Controls that are not a TelverenControl are left unchanged.
        /// </summary>
        public void Apply(Control control)
        {
            if (Globals.DesignMode) return;

            var styleableControl = control as TelverenControl;
            if (styleableControl != null)
            {
                ApplyStyle(styleableControl);
            }
        }

        private void ApplyStyle(TelverenControl control)
        {
            // Lookup order: "Button.Big" if it is defined; otherwise "Button", with a warning
            // about the missing class; otherwise the global style. A key without a class goes
            // straight to the global style when it is missing.
            var overallStyleKey = GetStyleKey(control.StyleId, control.StyleClass);
            if (!_Styles.ContainsKey(overallStyleKey))
            {
                if (overallStyleKey.Contains('.'))
                {
                    string[] searchedStyleKeys = overallStyleKey.Split('.');
                    overallStyleKey = searchedStyleKeys[0];
                    if (!_Styles.ContainsKey(overallStyleKey))
                    {
                        Globals.Logger.Warn(string.Format("CssParserWarning: Style for '{0}' could not be found in css file.", overallStyleKey));
                        overallStyleKey = "";
                    }
                    else
                    {
                        Globals.Logger.Warn(string.Format("CssParserWarning: Class '{0}' of '{1}' could not be found in css file.", searchedStyleKeys[1], searchedStyleKeys[0]));
                    }
                }
                else
                {

                    Globals.Logger.Warn(string.Format("CssParserWarning: Style for '{0}' could not be found in css file.", overallStyleKey));
                    overallStyleKey = "";
                }
            }

            CssStyle styleItems = _Styles[overallStyleKey];

            //Apply non font properties
            string[] nonFontProperties = StyleProperties.GetNonFontProperties();
            // Each mapped name is also the name of the control property it sets. A non-null value
            // from the style chain is assigned by reflection, while a missing or read-only
            // property is only logged. The value's type must match the property type, or SetValue
            // throws.
            for (int i = 0; i < nonFontProperties.Length; i++)
            {
                var stylePropertyMapping = nonFontProperties[i];
                var val = styleItems.GetPropertyValue(stylePropertyMapping);
                if (val != null)
                {
                    var pi = control.GetType().GetProperty(stylePropertyMapping, BindingFlags.Public | BindingFlags.Instance);
                    if (pi != null && pi.CanWrite)
                    {
                        pi.SetValue(control, val, null);
                    }
                    else
                    {
                        Globals.Logger.Warn(string.Format("CssParserWarning: {0} doesn't have property '{1}'.", control.GetType().FullName, stylePropertyMapping));
                    }
                }
            }

            //Build Font
            var fontProps = new Dictionary<string, object>();
            // Font settings are gathered in GetFontProperties order across the whole parent chain,
            // so a class style can change only the size and still inherit the family.
            string[] fontProperties = StyleProperties.GetFontProperties();
            for (int i = 0; i < fontProperties.Length; i++)
            {
                var stylePropertyMapping = fontProperties[i];
                var val = styleItems.GetPropertyValue(stylePropertyMapping);
                if (val != null)
                {
                    fontProps.Add(stylePropertyMapping, val);
                }
            }

            // The control's Font is left alone when no style in the chain sets any font property.
            if (fontProps.Count > 0)
            {
                control.Font = GetOrCreateFont(fontProps);
            }
        }

        /// <summary>
        /// Parses the embedded stylesheet into _Styles and then links parents. Blanks must be
        /// removed before blocks are matched: a trailing space after "{" would otherwise keep the
        /// block pattern, which needs a line break right after the brace, from matching.
        /// </summary>
        private void ParseStyleCss()
        {
            if (Globals.DesignMode) return;

            CreateStyleItems(string.Empty, string.Empty, new string[0]);
            string cssStyleSheet = Resources.LoadFile(Environment.StyleSheet, RESOURCE_NAMESPACE);
            // Drops whole lines that begin with '#', together with their line breaks, as comment
            // lines.
            string pattern = @"^\#.*[\r\n]+";
            cssStyleSheet = Regex.Replace(cssStyleSheet, pattern, "", RegexOptions.Multiline);
            // Removes spaces and tabs only where an even number of double quotes follows up to the
            // end of the sheet, that is, outside quoted values. Quoted text keeps its blanks until
            // CreateStyleItems strips the quotes.
            pattern = @"[ \t]{1,}  # Match a space (brackets for legibility)
                (?=          # Assert that the string after the current position matches...
                 [^""]*      # any non-quote characters
                 (?:         # followed by...
                  ""[^""]*   # one quote, followed by 0+ non-quotes
                  ""[^""]*   # a second quote and 0+ non-quotes
                 )*          # any number of times, ensuring an even number of quotes
                $            # until the end of the string
                )            # End of lookahead";
            cssStyleSheet = Regex.Replace(cssStyleSheet, pattern, "", RegexOptions.IgnorePatternWhitespace);
            // Matches "name{", a line break, the body and the first "}". For "Button.Big{" the id
            // group is "Button.Big" and the class group holds its last part, "Big"; for "Button{"
            // both groups are "Button".
            MatchCollection matches = Regex.Matches(cssStyleSheet, @"(?<id>(?<class>\w+\.|\w+)+)\{{1}(\n|\r|\r\n)(?<body>.*?)\}{1}",
                RegexOptions.Compiled | RegexOptions.Singleline);

            foreach (Match match in matches)
            {
                string identifier = match.Groups["id"].Value;
                string body = match.Groups["body"].Value;
                string styleName = match.Groups["class"].Value;

                if (string.IsNullOrEmpty(body))
                {
                    Globals.Logger.Warn(string.Format("ParserCssParserWarning: StyleId '{0}' is empty.",
                                                              identifier));
                    continue;
                }

                // For example, "Button.Big" with class "Big" becomes id "Button". A plain "Button"
                // has an id equal to its class, so the class is cleared.
                if (identifier != styleName)
                {
                    identifier = identifier.Replace("." + styleName, "");
                }
                else
                {
                    styleName = string.Empty;
                }

                // Each body line becomes one property=value entry; blank entries are skipped
                // later.
                string[] pairs = System.Text.RegularExpressions.Regex.Split(body, "[\r\n]+");
                CreateStyleItems(identifier, styleName, pairs);
            }

            // Whatever is left outside all blocks is parsed into the global style.
            string unstyledBody = Regex.Replace(cssStyleSheet, @"(?<id>(?<class>\w+\.|\w+)+)\{{1}(\n|\r|\r\n)(?<body>.*?)\}{1}", "",
                RegexOptions.Compiled | RegexOptions.Singleline);
            CreateStyleItems(string.Empty, string.Empty, Regex.Split(unstyledBody, "[\r\n]+"));

            //styles are written to css database
            //  => parsing it down

            foreach (KeyValuePair<string, CssStyle> keyValuePair in _Styles)
            {
                string id = keyValuePair.Key;
                CssStyle styleItems = keyValuePair.Value;
                CssStyle parentStyle = null;
                // "Button.Big" gets "Button" as parent when that style exists, and the global
                // style otherwise. A style without a class gets the global style. The global style
                // itself keeps a null parent and ends every chain.
                if (id != "")
                {
                    if (id.Contains("."))
                    {
                        var identifier = id.Split('.')[0];
                        if (_Styles.ContainsKey(identifier))
                        {
                            parentStyle = _Styles[identifier];
                        }
                        else
                        {
                            parentStyle = _Styles[""];
                        }
                    }
                    else
                    {
                        parentStyle = _Styles[""];
                    }
                }

                styleItems.Parent = parentStyle;
            }
        }

        /// <summary>
        /// Adds properties to the style under the combined key, creating that style on first use,
        /// so two blocks with the same name merge into one style. Each non-empty line must contain
        /// '=': the text after the first '=' and before any second one is the value, and double
        /// quotes are removed from it.
        /// </summary>
        private void CreateStyleItems(string styleId, string styleClass, string[] pairs)
        {
            CssStyle styleItems = null;
            string combined = GetStyleKey(styleId, styleClass);

            if (!_Styles.ContainsKey(combined))
            {
                styleItems = new CssStyle(this, combined);
                _Styles.Add(combined, styleItems);
            }
            else
            {
                styleItems = _Styles[combined];
            }

            foreach (string pair in pairs)
            {
                if (!string.IsNullOrEmpty(pair))
                {
                    string[] propertyAndValue = pair.Split(new[] { '=' });
                    string property = propertyAndValue[0];
                    string value = propertyAndValue[1];
                    value = value.Replace("\"", "");
                    styleItems.Add(property, value);
                }
            }
        }

        /// <summary>
        /// Builds a cache key such as "FontFamily:Arial;FontSize:10" from the settings in their
        /// gathered order. The Font is created only on the first request for that key.
        /// </summary>
        private Font GetOrCreateFont(Dictionary<string, object> fontProperties)
        {
            string fontKey = string.Join(";", fontProperties.Select(s => s.Key + ":" + s.Value).ToArray());
            if (!_FontCache.ContainsKey(fontKey))
            {
                // Defaults used for any setting the style chain does not provide. An unparsable
                // size or style is logged and keeps its default.
                string fontFamily = "Open Sans";
                float fontSize = 12;
                FontStyle fontStyle = FontStyle.Regular;
                if (fontProperties.ContainsKey("FontFamily"))
                {
                    fontFamily = (string)fontProperties["FontFamily"];
                }

                if (fontProperties.ContainsKey("FontSize"))
                {
                    try
                    {
                        fontSize = float.Parse((string)fontProperties["FontSize"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        Globals.Logger.LogException(e);
                    }
                }

                if (fontProperties.ContainsKey("FontStyle"))
                {
                    try
                    {
                        fontStyle = CssStyle.GetEnumValueFromString<FontStyle>((string)fontProperties["FontStyle"]);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            Globals.Logger.LogException(e);
                            Globals.Logger.Warn(string.Format("CssParserWarning: Invalid fontStyle '{0}'.",
                                                              (string)fontProperties["FontStyle"]));
                        }
                        catch (Exception exc) { Globals.Logger.LogException(exc); }
                    }
                }

                // The cached Font is shared by every control with the same settings, so disposing
                // it from one control would affect the others.
                _FontCache.Add(fontKey, new Font(fontFamily, fontSize, fontStyle));
            }
            return _FontCache[fontKey];
        }

        /// <summary>
        /// ("Button","Big") gives "Button.Big", ("Button",null) gives "Button", and two empty
        /// values give "", the key of the global style.
        /// </summary>
        private static string GetStyleKey(string styleId, string styleClass)
        {
            return string.IsNullOrEmpty(styleClass)
                       ? (string.IsNullOrEmpty(styleId) ? "" : styleId)
                       : string.Format("{0}.{1}", styleId, styleClass);
        }
    }
}
