using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a small button
    /// </summary>
    public class TelverenButtonSmall : TelverenButton
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenButtonSmall"/> class.
        /// </summary>
        public TelverenButtonSmall()
        {
            this.InitializeComponent();
            this.ImagePath = "Resources.Buttons.smallButton.png";
            this.ForeColor = Color.White;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TelverenButtonSmall"/> class and optionally releases the managed resources.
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
