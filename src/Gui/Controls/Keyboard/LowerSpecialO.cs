/*
 * Single-key layout named by the sub-keyboard command on LowerQwertz's o key; its key sits at the
 * origin, so Draw sizes the panel to that key.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecialO : Layout
    {
        public static string LayoutName { get; set; }

        static LowerSpecialO()
        {
            LowerSpecialO.LayoutName = "Special_o";
        }

        public LowerSpecialO()
            : base()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), "ö"));
            Draw();
        }
    }
}
