/*
 * Builds the keys of an on-screen keyboard as SmoothButton objects added to the Buttons list
 * inherited from Layout. UpperSpecial lays out five rows of digits, symbols and command keys. It
 * moves an x cursor right by key width plus gap for each key, and a y cursor down for each row. It
 * then docks itself to the bottom and calls Draw. The other four classes each add one key at the
 * origin. Each class keeps its own static LayoutName, set in its static constructor. Every
 * constructor calls Draw only after its last key is added.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls.Keyboard
{
    public class UpperSpecial : Layout
    {
        /// <summary>
        /// Static, so every instance of this class shares one name. The public setter lets any code
        /// change it for all of them.
        /// </summary>
        private static string _layoutName;

        public static string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        /// <summary>
        /// Runs once before the class is first used, so LayoutName already reads "SPECIAL" before
        /// any instance exists.
        /// </summary>
        static UpperSpecial()
        {
            LayoutName = "SPECIAL";
        }

        public UpperSpecial()
            : base()
        {

            // Pixel sizes for a standard key and its gaps. The wider keys below use the literal
            // widths 112 and 392 instead.
            int buttonHeight = 56;
            int buttonWidth = 72;
            int buttonSpaceHorizontalSmall = 8;
            int buttonSpaceVertical = 8;


            // A 4-pixel margin from the left and top edges.
            int xPos = 4;
            int yPos = 4;

            Buttons.Add(new SmoothButton(new Point(xPos, yPos), "1"));
            // The += runs before the Point is built, so each key starts 80 (72 + 8) right of the
            // previous one. For example, "1" sits at x=4, "2" at 84 and "0" at 724, so the row
            // ends at 796.
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "2"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "3"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "4"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "5"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "6"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "7"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "8"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "9"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "0"));

            xPos = 4;
            // The vertical gap is added twice here, so the second row starts at 4+56+16 = 76.
            // Later rows step only 64, giving 140, 204 and 268.
            yPos = yPos + buttonHeight + buttonSpaceVertical + buttonSpaceVertical;

            Buttons.Add(new SmoothButton(new Point(xPos, yPos), "!"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "@"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "#"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "$"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "%"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "&"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "+"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "?"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "/"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "§"));

            xPos = 4;
            yPos = yPos + buttonHeight + buttonSpaceVertical;

            Buttons.Add(new SmoothButton(new Point(xPos, yPos), "*"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "_"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "\""));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "("));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), ")"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "-"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), ":"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), ";"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "©"));
            // Backspace uses the longer constructor with an explicit size, an image, an empty
            // label and the command "{backspace}". At x=724 it ends at 796, matching row one.
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), new Size(buttonWidth, buttonHeight), "backKey.png", "", "{backspace}", DefaultExecutionTimer));


            xPos = 4;
            yPos = yPos + buttonHeight + buttonSpaceVertical;

            // This key is 112 wide, so the next step is 112+8 = 120 rather than 80, putting "=" at
            // x=124. Its command argument is null, so it has only the "1/2" label.
            Buttons.Add(new SmoothButton(new Point(xPos, yPos), new Size(112, buttonHeight), "bigKey.png", "1/2", null, null, new Font("Open Sans", 20, FontStyle.Regular)));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + 112), yPos), "="));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "{"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "}"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "["));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "]"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), "<"));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), ">"));
            // Enter lands at x=684 (124 plus seven steps of 80). At 112 wide it also ends at 796.
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), new Size(112, buttonHeight), "enterKey.png", "", "{enter}"));

            xPos = 4;
            yPos = yPos + buttonHeight + buttonSpaceVertical;

            // The "ABC" key sends a command naming the QWERTZ layout, the way out of this
            // special-character layout.
            Buttons.Add(new SmoothButton(new Point(xPos, yPos), new Size(112, buttonHeight), "bigKey.png", "ABC", "{changeLayout(QWERTZ)}", null, new Font("Open Sans", 20, FontStyle.Regular)));
            // The space key spans 392 pixels, so "." starts at 124+400 = 524 and "," at 604. The
            // hide key then sits at 684 and ends at 796, like every other row.
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + 112), yPos), new Size(392, buttonHeight), "spaceKey.png", "", " "));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + 392), yPos), "."));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), ","));
            Buttons.Add(new SmoothButton(new Point(xPos += (buttonSpaceHorizontalSmall + buttonWidth), yPos), new Size(112, buttonHeight), "hideKey.png", "", "{hide}"));

            // Docking to the bottom lets the parent container place and stretch the keyboard
            // rather than the code setting its position.
            Dock = DockStyle.Bottom;
            Draw();
        }

    }
    /// <summary>
    /// A layout with one key at (0,0). Only the text is passed, by name, so the remaining
    /// constructor parameters take their defaults. Unlike UpperSpecial, it sets no Dock.
    /// </summary>
    public class UpperSpecialA : Layout
    {
        private static string _layoutName;

        public static string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        static UpperSpecialA()
        {
            LayoutName = "Special_A";
        }

        /// <summary>
        /// With no explicit base call, C# still runs Layout's parameterless constructor first, so
        /// Buttons is set up by Layout before this body adds to it.
        /// </summary>
        public UpperSpecialA()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), text: "Ä"));
            Draw();
        }
    }

    /// <summary>
    /// Follows the same single-key pattern as UpperSpecialA, with "€" and its own static name.
    /// </summary>
    public class UpperSpecialE : Layout
    {
        private static string _layoutName;

        public static string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        static UpperSpecialE()
        {
            LayoutName = "Special_E";
        }

        public UpperSpecialE()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), text: "€"));
            Draw();
        }
    }

    /// <summary>
    /// Same single-key pattern, holding "Ö" under the name "Special_O".
    /// </summary>
    public class UpperSpecialO : Layout
    {
        private static string _layoutName;

        public static string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        static UpperSpecialO()
        {
            LayoutName = "Special_O";
        }

        public UpperSpecialO()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), text: "Ö"));
            Draw();
        }
    }

    /// <summary>
    /// Same single-key pattern, holding "Ü" under the name "Special_U".
    /// </summary>
    public class UpperSpecialU : Layout
    {
        private static string _layoutName;

        public static string LayoutName
        {
            get { return _layoutName; }
            set { _layoutName = value; }
        }

        static UpperSpecialU()
        {
            LayoutName = "Special_U";
        }
        public UpperSpecialU()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), text: "Ü"));
            Draw();
        }
    }
}
