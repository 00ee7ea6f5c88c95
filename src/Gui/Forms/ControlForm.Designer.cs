using Telveren.Gui.Controls;

namespace Telveren.Gui.Forms
{
	partial class ControlForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlForm));
            this.okButton = new Telveren.Gui.Controls.TelverenButtonSmall();
            this.backButton = new Telveren.Gui.Controls.TelverenButtonSmallDark();
            this.footerPanel.SuspendLayout();
            this.footerTelverenPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular);
            this.mainPanel.Size = new System.Drawing.Size(800, 339);
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.okButton);
            this.footerPanel.Controls.Add(this.backButton);
            this.footerPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular);
            this.footerPanel.Size = new System.Drawing.Size(800, 64);
            // 
            // burgerMenu
            // 
            this.burgerMenu.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.burgerMenu.Location = new System.Drawing.Point(759, 2);
            // 
            // footerTelverenPanel
            // 
            this.footerTelverenPanel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.footerTelverenPanel.Location = new System.Drawing.Point(0, 391);
            this.footerTelverenPanel.Size = new System.Drawing.Size(800, 64);
            // 
            // okButton
            // 
            this.okButton.AlignDivisor = 1.75F;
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
            this.okButton.ImagePath = "Resources.Buttons.smallButtonDarkBackgroundStart.png";
            this.okButton.IsVisible = true;
            this.okButton.Location = new System.Drawing.Point(336, 6);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(120, 44);
            this.okButton.StyleClass = null;
            this.okButton.StyleId = "button";
            this.okButton.TabIndex = 19;
            this.okButton.Text = "OK";
            this.okButton.TextHAlign = TelverenHorizontalAlign.Center;
            this.okButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.okButton.Transparent = false;
            // 
            // backButton
            // 
            this.backButton.AlignDivisor = 1.5F;
            this.backButton.Angle = 90;
            this.backButton.AutoTranslate = true;
            this.backButton.BackColor2 = null;
            this.backButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("backButton.BackgroundImage")));
            this.backButton.Border = false;
            this.backButton.BorderColor = System.Drawing.Color.Black;
            this.backButton.BorderWidth = 0;
            this.backButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.ImageAndText;
            this.backButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.backButton.DoubleBuffered = false;
            this.backButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.backButton.ForeColor = System.Drawing.Color.White;
            this.backButton.IgnoreClickEvent = false;
            this.backButton.Image = null;
            this.backButton.ImagePath = "Resources.Buttons.smallButtonDarkBackgroundBack.png";
            this.backButton.IsVisible = true;
            this.backButton.Location = new System.Drawing.Point(488, 6);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(120, 44);
            this.backButton.StyleClass = null;
            this.backButton.StyleId = "button";
            this.backButton.TabIndex = 18;
            this.backButton.Text = " Zurück";
            this.backButton.TextHAlign = TelverenHorizontalAlign.Center;
            this.backButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.backButton.Transparent = false;
            // 
            // ControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 455);
            this.Name = "ControlForm";
            this.Text = "ControlForm";
            this.footerPanel.ResumeLayout(false);
            this.footerTelverenPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
		protected Telveren.Gui.Controls.TelverenButtonSmall okButton;
		protected Telveren.Gui.Controls.TelverenButtonSmallDark backButton;
	}
}
