/*
 * Link-styled button: bold 12-point Open Sans in blue on a light grey background.
 */
using System.Drawing;

namespace Telveren.Gui.Controls
{
    public class TelverenLink : TelverenButton
    {
        public TelverenLink()
        {
            ForeColor = Color.FromArgb(7, 122, 176);
            BackColor = Color.FromArgb(236, 236, 236);
            Font = new Font("Open Sans", 12f, FontStyle.Bold);
        }
    }
}
