using System.ComponentModel;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a sm-dark button
    /// </summary>
    public class TelverenButtonSmallDark : TelverenButtonSmall
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenButtonSmallDark"/> class.
        /// </summary>
        public TelverenButtonSmallDark()
        {
            InitializeComponent();
            ImagePath = "Resources.Buttons.smallButtonDarkBackground.png";
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TelverenButtonSmallDark"/> class and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
