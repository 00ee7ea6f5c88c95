/*
 * Single-key layout named by the sub-keyboard command on LowerQwertz's s key; its key sits at the
 * origin, so Draw sizes the panel to that key.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecialS : Layout
    {
        public static string LayoutName { get; set; }

        static LowerSpecialS()
        {
            LowerSpecialS.LayoutName = "Special_s";
        }

        public LowerSpecialS()
            : base()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), "ß"));
            Draw();
        }
    }
}
