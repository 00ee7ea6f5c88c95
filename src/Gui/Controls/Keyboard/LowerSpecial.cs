/*
 * Builds the on-screen keyboard page registered under the static name "special". It is a five-row
 * grid of digit, punctuation and symbol keys plus backspace, enter, a key that switches the layout
 * to "qwertz", space and hide keys. The constructor fills the inherited Buttons list in row order.
 * It walks a pixel cursor across each row and down between rows, then docks the control to the
 * bottom edge and calls Draw once every button is in the list.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecial : Layout
    {
        #region LayoutName
        /// <summary>
        /// Backs the static LayoutName, which all instances share and which the static constructor
        /// sets once.
        /// </summary>
        private static string _LayoutName { get; set; }

        public static string LayoutName
        {
            get { return _LayoutName; }
            set { _LayoutName = value; }
        }
        #endregion

        /// <summary>
        /// Runs before the type is first used, so LayoutName reads "special" even before any
        /// instance exists.
        /// </summary>
        static LowerSpecial()
        {
            LayoutName = "special";
        }

        public LowerSpecial()
        {
            // Pixel size of a standard key. Wide keys pass their own Size, and the cursor then
            // advances by that width instead of keyWidth.
            int keyWidth = 72;
            int keyHeight = 56;

            int xStep = 8; //Abstand zwischen den Keys -> nur für X

            int yStep = 8; //Abstand zwischen den Keys -> nur für Y

            // The cursor pair: widthUsed is the left edge of the next key and heightUsed is the
            // top of the current row. Both start at a 4-pixel inset.
            int widthUsed = 4; //Präferenz bzw. benutzte Breite

            int heightUsed = 4; //Präferenz bzw. benutzte Höhe





            // 0. Zeile
            Buttons.Add(new SmoothButton(new Point(widthUsed, heightUsed), "1"));
            // The compound assignment advances the cursor by key width plus gap before the Point
            // is built. Keys in a row therefore sit at x = 4, 84, 164 … 724, and the first key of
            // each row uses the reset value directly.
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "2"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "3"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "4"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "5"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "6"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "7"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "8"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "9"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "0"));

            //1. Zeile
            widthUsed = 4;
            // The digit row gets an extra yStep below it. 4 + 56 + 8 + 8 puts the second row at y
            // = 76, while later rows advance by 64 to 140, 204 and 268.
            heightUsed += keyHeight + yStep + yStep;



            Buttons.Add(new SmoothButton(new Point(widthUsed, heightUsed), "!"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "@"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "#"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "$"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "%"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "&"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "+"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "?"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "/"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "§"));

            //2. Zeile
            widthUsed = 4;
            heightUsed += keyHeight + yStep;



            Buttons.Add(new SmoothButton(new Point(widthUsed, heightUsed), "*"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "_"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "\""));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "("));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), ")"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "-"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), ":"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), ";"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "©"));
            // The ninth advance places backspace at x = 724, so it ends at 796 like the last digit
            // key and the right edge stays flush.
            SmoothButton backSpace = new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), new Size(keyWidth, keyHeight), "backKey.png", "", "{backspace}", DefaultExecutionTimer, null);
            Buttons.Add(backSpace);

            //3. Zeile
            widthUsed = 4;
            heightUsed += keyHeight + yStep;



            //Letter -> Special Characters
            SmoothButton special = new SmoothButton(new Point(widthUsed, heightUsed), new Size(112, keyHeight), "bigKey.png", "1/2", null, null, new Font("Open Sans", 20f, FontStyle.Regular));
            Buttons.Add(special);

            // After the 112-wide key the cursor advances by 8 + 112, so "=" lands at x = 124 and
            // the six bracket keys follow at 204 through 604.
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + 112, heightUsed), "="));


            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "{"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "}"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "["));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "]"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), "<"));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), ">"));

            // Enter starts at 684 and, being 112 wide, ends at 796, the same right edge as the
            // rows above.
            SmoothButton enter = new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), new Size(112, keyHeight), "enterKey.png", "", "{enter}", null, null);
            Buttons.Add(enter);

            //4. Zeile
            widthUsed = 4;
            heightUsed += keyHeight + yStep;




            //Letter -> enUS   - Format hier beachten!
            SmoothButton changerLetterToenUS = new SmoothButton(new Point(widthUsed, heightUsed), new Size(112, keyHeight), "bigKey.png", "abc", "{changeLayout(qwertz)}", null, new Font("Open Sans", 20f, FontStyle.Regular));
            Buttons.Add(changerLetterToenUS);

            //Space
            SmoothButton space = new SmoothButton(new Point(widthUsed += xStep + 112, heightUsed), new Size(392, keyHeight), "spaceKey.png", "", " ", null, null);
            Buttons.Add(space);

            // Space spans 392 pixels from x = 124, so the period key starts at 124 + 392 + 8 = 524
            // and the comma key at 604.
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + 392, heightUsed), "."));
            Buttons.Add(new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), ","));

            // The hide key starts at 684 and is 112 wide, closing the last row at 796. That row
            // spans y = 268 to 324.
            SmoothButton hideKeyboard = new SmoothButton(new Point(widthUsed += xStep + keyWidth, heightUsed), new Size(112, keyHeight), "hideKey.png", "", "{hide}", null, null);

            Buttons.Add(hideKeyboard);

            // Draw runs only after every button has been added to Buttons.
            this.Dock = System.Windows.Forms.DockStyle.Bottom;
            Draw();
        }
    }
}
