/*
 * Builds the "stable" upper-case QWERTZ keyboard with the same grid as UpperQwertz: a running
 * cursor steps 80 pixels per standard key and 120 after each 112-wide key, with rows at y = 4, 76,
 * 140, 204 and 268. The letter, backspace, space and hide keys match UpperQwertz. The shift key
 * uses its own image and has no timer, and ?123 switches to STABLESPECIAL. Unlike UpperQwertz, it
 * sets no ChangeToLayoutAfterFirstPrint, so no layout switch follows the first key.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    /// <summary>
    /// Layout of a stable upper case keyboard.
    /// </summary>
    public class UpperStableQwertz : Layout
    {
        /// <summary>
        /// Backing store for the static name that other layouts use in their layout-change
        /// commands.
        /// </summary>
        private static string layoutName;
        public static string LayoutName { get => layoutName; set => layoutName = value; }
    
        static UpperStableQwertz()
        {
            // Set in the static constructor, so the name is in place before any other class reads
            // UpperStableQwertz.LayoutName.
            LayoutName = "STABLEQWERTZ";
        }

        public UpperStableQwertz()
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
            // Two differenceLayout gaps separate the digits from the letters: 4 + 56 + 16 = 76.
            yPosition += buttonHeight + differenceLayout + differenceLayout;
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), "Q"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "W"));
            // The sub-keyboard commands use the same UpperSpecial layouts as UpperQwertz, so both
            // upper-case variants open the same accent keyboards.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "E", "{subKeyboard(" + UpperSpecialE.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "R"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "T"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "Z"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "U", "{subKeyboard(" + UpperSpecialU.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "I"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "O", "{subKeyboard(" + UpperSpecialO.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "P"));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), "A", "{subKeyboard(" + UpperSpecialA.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "S"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "D"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "F"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "G"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "H"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "J"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "K"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "L"));
            // The tenth slot, x = 4 + 9 * 80 = 724, holds backspace at standard size, so every row
            // ends at x = 796.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(buttonWidth, buttonHeight), "backKey.png", "", "{backspace}", DefaultExecutionTimer));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            // This shift key passes no DefaultExecutionTimer, while the UpperQwertz shift key
            // does. Its command names the layout qwertz in lower case.
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), new Size(112, buttonHeight), "shiftStableActiveKey.png", "", "{changeLayout(qwertz)}"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 112), yPosition), "Y"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "X"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "C"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "V"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "B"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "N"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), "M"));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(112, buttonHeight), "enterKey.png", "", "{enter}"));

            xPosition = 4;
            yPosition += buttonHeight + differenceLayout;
            // "STABLESPECIAL" is a string literal here. It has to match the value that
            // UpperStableSpecial's static constructor gives its LayoutName.
            Buttons.Add(new SmoothButton(new Point(xPosition, yPosition), new Size(112, buttonHeight), "bigKey.png", "?123", "{changeLayout(STABLESPECIAL)}", null, new Font("Open Sans", 20, FontStyle.Regular)));
            // Space spans 392 pixels, so the next key sits at 124 + 392 + 8 = 524.
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 112), yPosition), new Size(392, buttonHeight), "spaceKey.png", "", " "));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + 392), yPosition), "."));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), ","));
            Buttons.Add(new SmoothButton(new Point(xPosition += (offset + buttonWidth), yPosition), new Size(112, buttonHeight), "hideKey.png", "", "{hide}"));
            
            // Only Dock and Draw follow. There is no ChangeToLayoutAfterFirstPrint assignment,
            // which is what separates this layout from UpperQwertz.
            Dock = DockStyle.Bottom;
            Draw();
        }
    }
}
