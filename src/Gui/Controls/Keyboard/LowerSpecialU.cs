/*
 * Single-key layout named by the sub-keyboard command on LowerQwertz's u key; its key sits at the
 * origin, so Draw sizes the panel to that key.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecialU : Layout
    {
        public static string LayoutName { get; set; }

        static LowerSpecialU()
        {
            LowerSpecialU.LayoutName = "Special_u";
        }

        public LowerSpecialU()
            : base()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), "ü"));
            Draw();
        }
    }
}
