using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a big button
    /// </summary>
    public class TelverenButtonBig : TelverenButton
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenButtonBig"/> class.
        /// </summary>
        public TelverenButtonBig()
        {
            this.InitializeComponent();
            this.ImagePath = "Resources.Buttons.bigButton.png";
            this.ForeColor = Color.White;
            this.Font = new Font("Open Sans", 11F, FontStyle.Bold);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TelverenButtonBig"/> class and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
