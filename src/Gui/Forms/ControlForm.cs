/*
 * A menu form whose footer panel carries OK and back buttons that subclasses can reach.
 */
namespace Telveren.Gui.Forms
{
    public partial class ControlForm : TelverenMenuForm
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ControlForm()
        {
            InitializeComponent();
        }
    }
}
