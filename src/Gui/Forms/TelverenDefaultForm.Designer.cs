using Telveren.Gui.Controls;
namespace Telveren.Gui.Forms {
	partial class TelverenDefaultForm {
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent() {
			this.versionLabel = new Telveren.Gui.Controls.TelverenLabel();
			this.labelOem = new Telveren.Gui.Controls.TelverenLabel();
			this.timeLabel = new Telveren.Gui.Controls.TelverenLabel();
			this.dateLabel = new Telveren.Gui.Controls.TelverenLabel();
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
			this.footerPanel.Controls.Add(this.dateLabel);
			this.footerPanel.Controls.Add(this.timeLabel);
			this.footerPanel.Controls.Add(this.labelOem);
			this.footerPanel.Controls.Add(this.versionLabel);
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
			// versionLabel
			// 
			this.versionLabel.Angle = 90;
			this.versionLabel.AutoSize = false;
			this.versionLabel.AutoTranslate = false;
			this.versionLabel.BackColor2 = null;
			this.versionLabel.BackgroundImage = null;
			this.versionLabel.Border = false;
			this.versionLabel.BorderColor = System.Drawing.Color.Black;
			this.versionLabel.BorderWidth = 0;
			this.versionLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.versionLabel.DoubleBuffered = false;
			this.versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.versionLabel.ForeColor = System.Drawing.Color.White;
			this.versionLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.versionLabel.IgnoreClickEvent = false;
			this.versionLabel.ImagePath = null;
			this.versionLabel.IsVisible = true;
			this.versionLabel.Location = new System.Drawing.Point(5, 34);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(305, 17);
			this.versionLabel.StyleClass = null;
			this.versionLabel.StyleId = "label";
			this.versionLabel.TabIndex = 25;
			this.versionLabel.TabStop = false;
			this.versionLabel.Text = "Version: 0.10";
			this.versionLabel.Transparent = true;
			this.versionLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Top;
			this.versionLabel.WordWrap = true;
			// 
			// labelOem
			// 
			this.labelOem.Angle = 90;
			this.labelOem.AutoSize = false;
			this.labelOem.AutoTranslate = false;
			this.labelOem.BackColor2 = null;
			this.labelOem.BackgroundImage = null;
			this.labelOem.Border = false;
			this.labelOem.BorderColor = System.Drawing.Color.Black;
			this.labelOem.BorderWidth = 0;
			this.labelOem.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.labelOem.DoubleBuffered = false;
			this.labelOem.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
			this.labelOem.ForeColor = System.Drawing.Color.White;
			this.labelOem.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.labelOem.IgnoreClickEvent = false;
			this.labelOem.ImagePath = null;
			this.labelOem.IsVisible = true;
			this.labelOem.Location = new System.Drawing.Point(5, 6);
			this.labelOem.Name = "labelOem";
			this.labelOem.Size = new System.Drawing.Size(300, 28);
			this.labelOem.StyleClass = null;
			this.labelOem.StyleId = "label";
			this.labelOem.TabIndex = 24;
			this.labelOem.TabStop = false;
			this.labelOem.Text = "Gerätetester";
			this.labelOem.Transparent = true;
			this.labelOem.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Top;
			this.labelOem.WordWrap = true;
			// 
			// timeLabel
			// 
			this.timeLabel.Angle = 90;
			this.timeLabel.AutoSize = false;
			this.timeLabel.AutoTranslate = false;
			this.timeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.timeLabel.BackColor2 = null;
			this.timeLabel.BackgroundImage = null;
			this.timeLabel.Border = false;
			this.timeLabel.BorderColor = System.Drawing.Color.Black;
			this.timeLabel.BorderWidth = 0;
			this.timeLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.timeLabel.DoubleBuffered = false;
			this.timeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular);
			this.timeLabel.ForeColor = System.Drawing.Color.White;
			this.timeLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Right;
			this.timeLabel.IgnoreClickEvent = false;
			this.timeLabel.ImagePath = null;
			this.timeLabel.IsVisible = true;
			this.timeLabel.Location = new System.Drawing.Point(714, 6);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(79, 21);
			this.timeLabel.StyleClass = null;
			this.timeLabel.StyleId = "label";
			this.timeLabel.TabIndex = 28;
			this.timeLabel.TabStop = false;
			this.timeLabel.Text = "HH:mm:ss";
			this.timeLabel.Transparent = true;
			this.timeLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
			this.timeLabel.WordWrap = true;
			// 
			// dateLabel
			// 
			this.dateLabel.Angle = 90;
			this.dateLabel.AutoSize = false;
			this.dateLabel.AutoTranslate = false;
			this.dateLabel.BackColor2 = null;
			this.dateLabel.BackgroundImage = null;
			this.dateLabel.Border = false;
			this.dateLabel.BorderColor = System.Drawing.Color.Black;
			this.dateLabel.BorderWidth = 0;
			this.dateLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.dateLabel.DoubleBuffered = false;
			this.dateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular);
			this.dateLabel.ForeColor = System.Drawing.Color.White;
			this.dateLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Right;
			this.dateLabel.IgnoreClickEvent = false;
			this.dateLabel.ImagePath = null;
			this.dateLabel.IsVisible = true;
			this.dateLabel.Location = new System.Drawing.Point(696, 30);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(97, 21);
			this.dateLabel.StyleClass = null;
			this.dateLabel.StyleId = "label";
			this.dateLabel.TabIndex = 29;
			this.dateLabel.TabStop = false;
			this.dateLabel.Text = "dd.MM.yyyy";
			this.dateLabel.Transparent = true;
			this.dateLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Top;
			this.dateLabel.WordWrap = true;
			// 
			// TelverenDefaultForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(800, 455);
			this.Name = "TelverenDefaultForm";
			this.footerPanel.ResumeLayout(false);
			this.footerTelverenPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		private TelverenLabel versionLabel;
		private TelverenLabel labelOem;
		private TelverenLabel timeLabel;
		private TelverenLabel dateLabel;
	}
}
