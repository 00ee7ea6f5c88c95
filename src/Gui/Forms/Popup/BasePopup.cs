/*
 * Builds the popup's controls and sets manual placement, so the centering in Show and ShowDialog
 * takes effect.
 */
namespace Telveren.Gui.Forms.Popup
{
    using System.Windows.Forms;
    using Telveren.Tools;

    public partial class BasePopup : Form
    {
        public BasePopup()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;
            MemoryTools.AddObjectToLeakTest(this);
        }
    }
}
