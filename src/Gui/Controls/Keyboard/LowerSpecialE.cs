/*
 * Single-key layout named by the sub-keyboard command on LowerQwertz's e key; its key sits at the
 * origin, so Draw sizes the panel to that key.
 */
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class LowerSpecialE : Layout
    {
        public static string LayoutName { get; set; }

        static LowerSpecialE()
        {
            LowerSpecialE.LayoutName = "Special_e";
        }

        public LowerSpecialE()
            : base()
        {
            Buttons.Add(new SmoothButton(new Point(0, 0), "€"));
            Draw();
        }
    }
}
