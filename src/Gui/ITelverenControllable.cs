/*
 * Lets a caller hand the control a background painting request.
 */
using System.Windows.Forms;

namespace Telveren.Gui
{
    public interface ITelverenControllable
    {
        void PaintBackground(Control caller, PaintEventArgs e);
    }
}
