using Telveren.Gui.Controls;
namespace Telveren.Gui.Forms {
	partial class TelverenMenuForm {
		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent() {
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
			// TelverenMenuForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(800, 455);
			this.Name = "TelverenMenuForm";
			this.footerTelverenPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
