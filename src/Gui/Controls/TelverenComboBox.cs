/*
 * Plain ComboBox subclass that adds no behavior of its own.
 */
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenComboBox : ComboBox
    {
        public TelverenComboBox()
            : base()
        {

        }
    }
}
