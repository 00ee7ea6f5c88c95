/*
 * Thin gray separator control, 278 by 1 pixels and DPI-scaled, with the "line" style id.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenLine : TelverenControl
    {
        private System.ComponentModel.IContainer components = null;

        public TelverenLine()
        {
            InitializeComponent();
            StyleId = "line";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Gray;
            this.Name = "TelverenHorizontalLine";
            this.Size = new System.Drawing.Size(278, 1);
            this.ResumeLayout(false);
        }
    }
}
