/*
 * Holds process-wide static switches for development and display options, along with the style
 * provider and resource path. The static constructor creates a CssStyleProvider; if that throws,
 * the exception is logged through Globals.Logger and creation is tried once more, so a second
 * failure escapes the type initializer.
 */
using System;
using Telveren.Core.Logging;
using Telveren.Gui.Styles;

namespace Telveren
{
    public class Environment
    {
        public static bool IsDevelop = true;

        public static bool ShortenTimeouts = false;

        public static bool DisplaySerialCommunication = false;

        public static bool DisplayInterpretedProtocol = false;

        public static bool DisplayFormStack = false;

        public static bool DisplayTestState = false;

        public static bool DisplayMeasureValues = false;

        public static IStyleProvider StyleProvider { get; set; }

        public static string ResourcePath { get; set; }

        public static string StyleSheet
        {
            get { return "style.css"; }
        }

        [Obsolete("Superseded by setup.ini")]
        public static string OEM {
            // Reads through StyleProvider, and the setter discards its value.
            get { return StyleProvider.OEM; }
            private set { }
        }

        static Environment()
        {
            try
            {
                StyleProvider = new CssStyleProvider();
            }
            catch (Exception e)
            {
                Globals.Logger.LogException(e);
                StyleProvider = new CssStyleProvider();
            }
        }
    }
}
