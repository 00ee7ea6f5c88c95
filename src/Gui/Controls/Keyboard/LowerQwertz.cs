/*
 * Builds the lower-case QWERTZ layout as five rows of SmoothButton keys, placed by advancing a
 * cursor, then docks the panel at the bottom and calls Draw. Keys that have special variants carry
 * a sub-keyboard command naming the matching special layout, together with the shared
 * DefaultExecutionTimer. Function keys use images and commands wrapped in braces.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerQwertz : Layout
    {
        public static string LayoutName { get; set; }

        static LowerQwertz()
        {
            LowerQwertz.LayoutName = "qwertz";
        }

        public LowerQwertz()
            : base()
        {
            // Each key moves the cursor by width plus separator, 72 + 8 = 80 pixels. Row one
            // therefore sits at x = 4, 84, 164 and so on up to 724, ending at 796.
            int buttonWidth = 72;
            int buttonHeight = 56;
            int seperatorX = 8;
            int seperatorY = 8;
            int cursorX = 4;
            int cursorY = 4;

            #region Buttons

            Buttons.Add(new SmoothButton(new Point(cursorX, cursorY), "1"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "2"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "3"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "4"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "5"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "6"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "7"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "8"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "9"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "0"));

            cursorX = 4;
            // The gap below the digit row is doubled: 4 + 56 + 8 + 8 puts the letter rows at y =
            // 76, and the rows below at 140, 204 and 268.
            cursorY += buttonHeight + seperatorY + seperatorY;
            Buttons.Add(new SmoothButton(new Point(cursorX, cursorY), "q"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "w"));
            // Reading LowerSpecialE.LayoutName runs that class's static constructor first, so the
            // command string is built with the name already set.
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "e", "{subKeyboard(" + LowerSpecialE.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "r"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "t"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "z"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "u", "{subKeyboard(" + LowerSpecialU.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "i"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "o", "{subKeyboard(" + LowerSpecialO.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "p"));

            cursorX = 4;
            cursorY += buttonHeight + seperatorY;
            Buttons.Add(new SmoothButton(new Point(cursorX, cursorY), "a", "{subKeyboard(" + LowerSpecialA.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "s", "{subKeyboard(" + LowerSpecialS.LayoutName + ")}", DefaultExecutionTimer));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "d"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "f"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "g"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "h"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "j"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "k"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "l"));

            // After l at x = 644, backspace lands at 724, so its right edge lines up with the
            // digit row at 796.
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), new Size(buttonWidth, buttonHeight), "backKey.png", "", "{backspace}", DefaultExecutionTimer, null));
           
            cursorX = 4;
            cursorY += buttonHeight + seperatorY;
            // The wide shift key is 112 pixels, so the next key starts at 4 + 112 + 8 = 124. Seven
            // letters then put enter at 684, again ending at 796.
            Buttons.Add(new SmoothButton(new Point(cursorX, cursorY), new Size(112, buttonHeight), "shiftInactiveKey.png", "", "{changeLayout(QWERTZ)}", DefaultExecutionTimer, null));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + 112, cursorY), "y"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "x"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "c"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "v"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "b"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "n"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), "m"));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), new Size(112, buttonHeight), "enterKey.png", "", "{enter}", null, null));

            cursorX = 4;
            cursorY += buttonHeight + seperatorY;
            // This is the only key here given both a text label and an explicit font.
            Buttons.Add(new SmoothButton(new Point(cursorX, cursorY), new Size(112, buttonHeight), "bigKey.png", "?123", "{changeLayout(special)}", null, new Font("Open Sans", 20, FontStyle.Regular)));

            // Space starts at 124 and the keys after it follow at 524, 604 and 684. The last ends
            // at 796, so every row shares the same right edge.
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + 112, cursorY), new Size(392, buttonHeight),"spaceKey.png","", " ", null, null));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + 392, cursorY), "."));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), ","));
            Buttons.Add(new SmoothButton(new Point(cursorX += seperatorX + buttonWidth, cursorY), new Size(112, buttonHeight),"hideKey.png","","{hide}", null, null));
            #endregion

            // Draw is called last because it adds only the keys already in Buttons.
            Dock = DockStyle.Bottom;

            Draw();
        }
    }
}
