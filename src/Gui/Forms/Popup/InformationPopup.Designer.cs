namespace Telveren.Gui.Forms.Popup
{
    partial class InformationPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationPopup));
            this.okButton = new Telveren.Gui.Controls.TelverenButtonSmall();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.okButton);
            this.footerPanel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.footerPanel.Location = new System.Drawing.Point(0, 90);
            this.footerPanel.Size = new System.Drawing.Size(478, 84);
            // 
            // okButton
            // 
            this.okButton.AlignDivisor = 1.5F;
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.Angle = 90;
            this.okButton.AutoTranslate = true;
            this.okButton.BackColor2 = null;
            this.okButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("okButton.BackgroundImage")));
            this.okButton.Border = false;
            this.okButton.BorderColor = System.Drawing.Color.Black;
            this.okButton.BorderWidth = 0;
            this.okButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.ImageAndText;
            this.okButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.okButton.DoubleBuffered = false;
            this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.okButton.ForeColor = System.Drawing.Color.White;
            this.okButton.IgnoreClickEvent = false;
            this.okButton.Image = null;
            this.okButton.ImagePath = @"Resources.Buttons.smallButtonDarkBackgroundStart.png";
            this.okButton.IsVisible = true;
            this.okButton.Location = new System.Drawing.Point(179, 20);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(4236, 44);
            this.okButton.StyleClass = null;
            this.okButton.StyleId = "button";
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.TextHAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.okButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.okButton.Transparent = false;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // InformationPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(478, 228);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.HeaderText = "Hinweis";
            this.Name = "InformationPopup";
            this.Text = "InformationForm";
            this.TopImage = "Info";
            this.TopMost = true;
            this.footerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        protected Controls.TelverenButtonSmall okButton;
    }
}
