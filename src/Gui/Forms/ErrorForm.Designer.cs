namespace Telveren.Gui.Forms
{
	partial class ErrorForm
	{
		/// <summary>
		/// Der Haupt-Designer erfordert diese Variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Bereinigung der verwendeten Ressourcen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.errorLabel = new System.Windows.Forms.Label();
			this.detailsLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.stacktraceTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// errorLabel
			// 
			this.errorLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.errorLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.errorLabel.Location = new System.Drawing.Point(0, 0);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new System.Drawing.Size(575, 37);
			this.errorLabel.Text = "errorLabel";
			// 
			// detailsLabel
			// 
			this.detailsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.detailsLabel.Location = new System.Drawing.Point(0, 37);
			this.detailsLabel.Name = "detailsLabel";
			this.detailsLabel.Size = new System.Drawing.Size(575, 67);
			this.detailsLabel.Text = "details";
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okButton.Location = new System.Drawing.Point(0, 389);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(575, 48);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// stacktraceTextBox
			// 
			this.stacktraceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.stacktraceTextBox.Location = new System.Drawing.Point(9, 115);
			this.stacktraceTextBox.Multiline = true;
			this.stacktraceTextBox.Name = "stacktraceTextBox";
			this.stacktraceTextBox.ReadOnly = true;
			this.stacktraceTextBox.Size = new System.Drawing.Size(557, 262);
			this.stacktraceTextBox.TabIndex = 3;
			// 
			// ErrorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(575, 437);
			this.Controls.Add(this.stacktraceTextBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.detailsLabel);
			this.Controls.Add(this.errorLabel);
			this.Name = "ErrorForm";
			this.Text = "ErrorForm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Label zur Anzeige des Fehlers.
		/// </summary>
		private System.Windows.Forms.Label errorLabel;
		/// <summary>
		/// Label zur Anzeige der Details des Textes.
		/// </summary>
		private System.Windows.Forms.Label detailsLabel;
		/// <summary>
		/// OK Button.
		/// </summary>
		private System.Windows.Forms.Button okButton;
		/// <summary>
		/// Textbox zur Anzeige des StackTrace.
		/// </summary>
		private System.Windows.Forms.TextBox stacktraceTextBox;
	}
}
