/*
 * Single-key layout named by the sub-keyboard command on LowerQwertz's a key; its key sits at the
 * origin, so Draw sizes the panel to that key.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecialA : Layout
    {
        public static string LayoutName { get; set; }

        static LowerSpecialA()
        {
            LowerSpecialA.LayoutName = "Special_a";
        }

        public LowerSpecialA()
            : base()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), "ä"));
            Draw();
        }
    }
}
