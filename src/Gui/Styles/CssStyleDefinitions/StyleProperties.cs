using System.Collections.Generic;
using System.Linq;

namespace Telveren.Gui.Styles.CssStyleDefinitions
{
    /// <summary>
    /// Maps the property names of the stylesheet to the control properties that they set.
    /// </summary>
    public static class StyleProperties
    {
        private static readonly Dictionary<string, string> Mappings = new Dictionary<string, string>
        {
            { "font-family", "FontFamily" },
            { "font-size", "FontSize" },
            { "font-style", "FontStyle" },
            { "oem", "oem" },
            { "color", "ForeColor" },
            { "background-color", "BackColor" },
            { "background-color2", "BackColor2" },
            { "border-color", "BorderColor" },
            { "angle", "Angle" },
            { "size", "Size" },
            { "location", "Location" },
            { "image", "Image" },
            { "image-path", "ImagePath" },
            { "valign", "VAlign" },
            { "halign", "HAlign" },
            { "button-style", "ButtonStyle" }
        };

        private static readonly string[] FontProperties = { "FontFamily", "FontSize", "FontStyle" };

        /// <summary>
        /// The control property of a stylesheet property, null for an unknown name.
        /// </summary>
        public static string Get(string styleProperty)
        {
            string mapped;
            return Mappings.TryGetValue(styleProperty.ToLower(), out mapped) ? mapped : null;
        }

        /// <summary>
        /// Properties that would place or picture every control alike, so the global style may not set them.
        /// </summary>
        public static string[] GlobalBlacklist()
        {
            return new[] { "Size", "Location", "Image", "ImagePath" };
        }

        public static string[] GetNonFontProperties()
        {
            return Mappings.Values.Where(p => p != "oem" && !FontProperties.Contains(p)).ToArray();
        }

        public static string[] GetFontProperties()
        {
            return FontProperties;
        }
    }
}
