using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Telveren.Tools
{
    public static class StringTools
    {
        private static readonly Graphics MeasureGraphics = Graphics.FromImage(new Bitmap(1, 1));

        /// <summary>
        /// Turns every form of line break into System.Environment.NewLine.
        /// </summary>
        public static string NormalizeLineBreak(string text)
        {
            if (text == null)
                return null;
            return text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", System.Environment.NewLine);
        }

        /// <summary>
        /// Splits the text at its line breaks and at '\', then wraps each line at word boundaries so
        /// that it fits the width. A word wider than the width stays on a line of its own.
        /// </summary>
        public static List<string> Wrap(string text, Font font, int width)
        {
            List<string> lines = new List<string>();
            string[] hardLines = NormalizeLineBreak(text ?? "").Split(new string[] { System.Environment.NewLine, "\\" }, StringSplitOptions.None);
            foreach (string hardLine in hardLines)
            {
                string line = null;
                foreach (string word in hardLine.Split(' '))
                {
                    string candidate = line == null ? word : line + " " + word;
                    if (line != null && MeasureStringPixelLength(candidate, font) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        public static int MeasureStringPixelLength(string text, Font font)
        {
            lock (MeasureGraphics)
            {
                return (int)Math.Ceiling(MeasureGraphics.MeasureString(text ?? "", font).Width);
            }
        }

        public static int CalcPixelHeight(string text, Font font)
        {
            lock (MeasureGraphics)
            {
                return (int)Math.Ceiling(MeasureGraphics.MeasureString(text ?? "", font).Height);
            }
        }

        public static bool IsEmpty(string text)
        {
            return text == null || text.Trim().Length == 0;
        }

        /// <summary>
        /// Reads a number typed with ',' or '.' as decimal separator.
        /// </summary>
        public static double ScrubFloat(string text)
        {
            return double.Parse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
