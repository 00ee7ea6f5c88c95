/*
 * Checks the CSS-backed style provider: one test applies the environment's provider to real
 * controls and asserts the sheet's colours and fonts, the other reaches the non-public CssStyle
 * type and font factory by reflection to test how single values are parsed, adding one property to
 * a style and reading it back under the provider's property name.
 */
using System;
using System.Drawing;
using System.Reflection;
using Telveren.Gui.Controls;
using Telveren.Gui.Styles;
using Xunit;

namespace Telveren.Tests
{
    public class StyleTests
    {
        [Fact]
        public void TheSheetStylesButtonsAndLabels()
        {
            IStyleProvider provider = Telveren.Environment.StyleProvider;
            Assert.IsType<CssStyleProvider>(provider);
            Assert.Equal("Telveren", provider.OEM);

            // Red is preset here and on the unknown label and the line so the assertions show the
            // provider overwrote it.
            var button = new TelverenButton { ForeColor = Color.Red };
            var footer = new TelverenLabel { StyleClass = "footer" };
            var unknown = new TelverenLabel { StyleClass = "nothing", ForeColor = Color.Red };
            var line = new TelverenLine { BackColor = Color.Red };
            provider.Apply(button);
            provider.Apply(footer);
            provider.Apply(unknown);
            provider.Apply(line);

            Assert.Equal(Color.White.ToArgb(), button.ForeColor.ToArgb());
            Assert.Equal(FontStyle.Bold, button.Font.Style);
            Assert.Equal(10F, button.Font.Size);
            Assert.Equal(Color.White.ToArgb(), footer.ForeColor.ToArgb());
            Assert.Equal(12F, footer.Font.Size);
            Assert.Equal(Color.Black.ToArgb(), unknown.ForeColor.ToArgb());
            Assert.Equal(FontStyle.Regular, unknown.Font.Style);
            Assert.Equal(Color.Gray.ToArgb(), line.BackColor.ToArgb());
            // A fresh label with no style class gets the very same Font instance as the label with
            // an unmatched class, so equal font settings resolve to one shared object.
            Assert.Same(unknown.Font, new Func<Font>(() => { var other = new TelverenLabel(); provider.Apply(other); return other.Font; })());
        }

        private static object NewStyle(string key)
        {
            Type styleType = typeof(CssStyleProvider).GetNestedType("CssStyle", BindingFlags.NonPublic);
            return Activator.CreateInstance(styleType, new object[] { new CssStyleProvider(), key });
        }

        private static object Add(object style, string property, string value)
        {
            // Reflection wraps whatever Add throws; rethrowing the inner exception lets
            // Assert.Throws see the FormatException itself.
            try
            {
                style.GetType().GetMethod("Add").Invoke(style, new object[] { property, value });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            return style.GetType().GetMethod("GetPropertyValue").Invoke(style, new object[] { StyleProviderName(property) });
        }

        private static string StyleProviderName(string property)
        {
            // CSS names such as font-family map to the provider's property names; an unmapped name
            // is read back as written.
            return Telveren.Gui.Styles.CssStyleDefinitions.StyleProperties.Get(property) ?? property;
        }

        [Fact]
        public void ParserRulesForValues()
        {
            // A style with an empty key stores nothing, even for a value that parses under the
            // button key.
            Assert.Null(Add(NewStyle(""), "size", "(10,20)"));
            Assert.Equal(new Size(10, 20), Add(NewStyle("button"), "size", "(10,20)"));
            Assert.Null(Add(NewStyle("button"), "location", "(1,2,3)"));
            Assert.Null(Add(NewStyle("button"), "unknown", "x"));
            Assert.Equal(TelverenButtonStyle.Text, Add(NewStyle("button"), "button-style", "text"));
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), Add(NewStyle("button"), "color", "#FF00FF00"));
            // Colours parse from the hex ARGB form above; a colour name such as green fails with
            // FormatException.
            Assert.Throws<FormatException>(() => Add(NewStyle("button"), "color", "green"));
            Assert.Equal("Arial", Add(NewStyle("button"), "font-family", "Arial"));

            // a fractional size reads the same under a comma culture
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // In de-DE the dot is a group separator, so a culture-dependent parse would read
            // "10.5" as 105; expecting 10.5 checks the size is parsed independently of culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var font = (Font)typeof(CssStyleProvider).GetMethod("GetOrCreateFont", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new CssStyleProvider(), new object[] { new System.Collections.Generic.Dictionary<string, object> { { "FontSize", "10.5" } } });
                Assert.Equal(10.5F, font.Size);
            }
            finally
            {
                // Restoring the culture keeps the change from leaking into later tests on this
                // thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
