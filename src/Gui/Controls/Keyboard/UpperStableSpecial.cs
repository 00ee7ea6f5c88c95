/*
 * Builds the "stable" symbol keyboard, reached from UpperStableQwertz through its "STABLESPECIAL"
 * name. It keeps the digit row and the 80-pixel grid of the letter layouts but replaces the
 * letters with three rows of punctuation and symbols. The ABC key returns to STABLEQWERTZ. As in
 * the other layouts, the constructor fills Buttons, docks the control to the bottom and calls Draw
 * last.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    /// <summary>
    /// Layout of an upper case special keyboard.
    /// </summary>
    public class UpperStableSpecial : Layout
    {
        /// <summary>
        /// One shared static name for every instance of this layout.
        /// </summary>
        private static string layoutName;
        public static string LayoutName { get => layoutName; set => layoutName = value; }
    
        static UpperStableSpecial()
        {
            // This must stay equal to the literal "{changeLayout(STABLESPECIAL)}" used by
            // UpperStableQwertz's ?123 key.
            LayoutName = "STABLESPECIAL";
        }

        public UpperStableSpecial()
        {
            int buttonWidth = 72;
            int buttonHeight = 56;
            int offset = 8;
            int differenceLayout = 8;
            int xPosition = 4;
            int yPosition = 4;

            Buttons.Add(new SmoothButton(new Point(xPosition,yPosition), "1"));
            Buttons.Add(new SmoothButton(new Point(xPosition+=(offset+buttonWidth),yPosition), "2"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "3"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "4"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "5"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "6"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "7"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "8"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "9"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "0"));

            xPosition = 4;
            // The symbol rows start at y = 76, the same as the letter rows in the other layouts,
            // so switching layouts keeps keys in place.
            yPosition += buttonHeight + differenceLayout + differenceLayout;
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), "!"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "@"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "#"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "$"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "%"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "&"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "+"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "?"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "/"));
            // The § here and the © below are non-ASCII, so the source must be saved in an encoding
            // that keeps them.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "§"));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), "*"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "_"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "\""));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "("));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ")"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "-"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ":"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ";"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "©"));
            // Backspace at x = 724 closes the row at 796, with DefaultExecutionTimer as on the
            // letter layouts.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(buttonWidth, buttonHeight), "backKey.png", "", "{backspace}", DefaultExecutionTimer));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            // The 112-wide "1/2" key passes null as its command and null as its timer, with a
            // 20-point Open Sans label. The keys after it start at 4 + 120 = 124.
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), new Size(112, buttonHeight), "bigKey.png", "1/2", null, null, new Font("Open Sans", 20, FontStyle.Regular)));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 112), yPosition), "="));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "{"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "}"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "["));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "]"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "<"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ">"));
            // Seven symbol keys after the wide key put Enter at 124 + 7 * 80 = 684, ending at 796.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(112, buttonHeight), "enterKey.png", "", "{enter}"));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            // "STABLEQWERTZ" is a literal and must match UpperStableQwertz.LayoutName for the
            // switch back to reach that layout.
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), new Size(112, buttonHeight), "bigKey.png", "ABC", "{changeLayout(STABLEQWERTZ)}", null, new Font("Open Sans", 20, FontStyle.Regular)));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 112), yPosition), new Size(392, buttonHeight), "spaceKey.png", "", " "));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 392), yPosition), "."));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ","));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(112, buttonHeight), "hideKey.png", "", "{hide}"));

            Dock = DockStyle.Bottom;
            // Draw is called after every key is added and Dock is set.
            Draw();
        }
    }
}
