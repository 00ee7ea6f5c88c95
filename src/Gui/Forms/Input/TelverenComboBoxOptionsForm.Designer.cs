namespace Telveren.Gui.Forms.Input
{
    partial class TelverenComboBoxOptionsForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TelverenComboBoxOptionsForm));
            this.radioList = new Telveren.Gui.Controls.TelverenList();
            this.prevButton = new Telveren.Gui.Controls.TelverenButtonSmall();
            this.nextButton = new Telveren.Gui.Controls.TelverenButtonSmall();
            this.pageLabel = new Telveren.Gui.Controls.TelverenLabel();
            this.mainPanel.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.footerTelverenPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.Text;
            this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // backButton
            // 
            this.backButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.backButton.Text = "Zurück";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.radioList);
            this.mainPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular);
            this.mainPanel.Size = new System.Drawing.Size(800, 339);
            this.mainPanel.Controls.SetChildIndex(this.radioList, 0);
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.pageLabel);
            this.footerPanel.Controls.Add(this.nextButton);
            this.footerPanel.Controls.Add(this.prevButton);
            this.footerPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular);
            this.footerPanel.Size = new System.Drawing.Size(800, 64);
            this.footerPanel.Controls.SetChildIndex(this.backButton, 0);
            this.footerPanel.Controls.SetChildIndex(this.okButton, 0);
            this.footerPanel.Controls.SetChildIndex(this.prevButton, 0);
            this.footerPanel.Controls.SetChildIndex(this.nextButton, 0);
            this.footerPanel.Controls.SetChildIndex(this.pageLabel, 0);
            // 
            // footerTelverenPanel
            // 
            this.footerTelverenPanel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.footerTelverenPanel.Location = new System.Drawing.Point(0, 391);
            this.footerTelverenPanel.Size = new System.Drawing.Size(800, 64);
            // 
            // radioList
            // 
            this.radioList.Angle = 90;
            this.radioList.AutoTranslate = false;
            this.radioList.BackColor2 = null;
            this.radioList.BackgroundImage = null;
            this.radioList.Border = false;
            this.radioList.BorderColor = System.Drawing.Color.Black;
            this.radioList.BorderWidth = 0;
            this.radioList.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.radioList.DisabledRefresh = false;
            this.radioList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioList.DoubleBuffered = false;
            this.radioList.IgnoreClickEvent = false;
            this.radioList.ImagePath = null;
            this.radioList.IsVisible = true;
            this.radioList.Location = new System.Drawing.Point(0, 0);
            this.radioList.Maximum = null;
            this.radioList.Minimum = null;
            this.radioList.MinWidth = 0;
            this.radioList.Name = "radioList";
            this.radioList.PerformClickEvent = true;
            this.radioList.PersistentObject = null;
            this.radioList.ReadOnly = false;
            this.radioList.Scrollable = true;
            this.radioList.SelectableItems = true;
            this.radioList.SelectedItem = null;
            this.radioList.SelectedItemsValue = null;
            this.radioList.SelectedObject = null;
            this.radioList.Size = new System.Drawing.Size(800, 339);
            this.radioList.SoftBorder = false;
            this.radioList.StyleClass = null;
            this.radioList.StyleId = null;
            this.radioList.TabIndex = 1;
            this.radioList.Text = "telverenList1";
            this.radioList.Transparent = false;
            this.radioList.SelectedItemChanged += new System.EventHandler(this.radioList_SelectedItemChanged);
            // 
            // prevButton
            // 
            this.prevButton.AlignDivisor = 1.5F;
            this.prevButton.Angle = 90;
            this.prevButton.AutoTranslate = false;
            this.prevButton.BackColor2 = null;
            this.prevButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("prevButton.BackgroundImage")));
            this.prevButton.Border = false;
            this.prevButton.BorderColor = System.Drawing.Color.Black;
            this.prevButton.BorderWidth = 0;
            this.prevButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.Default;
            this.prevButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.prevButton.DoubleBuffered = false;
            this.prevButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.prevButton.ForeColor = System.Drawing.Color.White;
            this.prevButton.IgnoreClickEvent = false;
            this.prevButton.Image = null;
            this.prevButton.ImagePath = "Resources.Buttons.smallButtonDarkBackground.png";
            this.prevButton.IsVisible = true;
            this.prevButton.Location = new System.Drawing.Point(16, 6);
            this.prevButton.Name = "prevButton";
            this.prevButton.Size = new System.Drawing.Size(53, 44);
            this.prevButton.StyleClass = null;
            this.prevButton.StyleId = "button";
            this.prevButton.TabIndex = 20;
            this.prevButton.Text = "<<";
            this.prevButton.TextHAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.prevButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.prevButton.Transparent = false;
            this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.AlignDivisor = 1.5F;
            this.nextButton.Angle = 90;
            this.nextButton.AutoTranslate = false;
            this.nextButton.BackColor2 = null;
            this.nextButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("nextButton.BackgroundImage")));
            this.nextButton.Border = false;
            this.nextButton.BorderColor = System.Drawing.Color.Black;
            this.nextButton.BorderWidth = 0;
            this.nextButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.Default;
            this.nextButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.nextButton.DoubleBuffered = false;
            this.nextButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.nextButton.ForeColor = System.Drawing.Color.White;
            this.nextButton.IgnoreClickEvent = false;
            this.nextButton.Image = null;
            this.nextButton.ImagePath = "Resources.Buttons.smallButtonDarkBackground.png";
            this.nextButton.IsVisible = true;
            this.nextButton.Location = new System.Drawing.Point(191, 6);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(53, 44);
            this.nextButton.StyleClass = null;
            this.nextButton.StyleId = "button";
            this.nextButton.TabIndex = 21;
            this.nextButton.Text = ">>";
            this.nextButton.TextHAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.nextButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.nextButton.Transparent = false;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // pageLabel
            // 
            this.pageLabel.Angle = 90;
            this.pageLabel.AutoSize = false;
            this.pageLabel.AutoTranslate = false;
            this.pageLabel.BackColor2 = null;
            this.pageLabel.BackgroundImage = null;
            this.pageLabel.Border = false;
            this.pageLabel.BorderColor = System.Drawing.Color.Black;
            this.pageLabel.BorderWidth = 0;
            this.pageLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.pageLabel.DoubleBuffered = false;
            this.pageLabel.ForeColor = System.Drawing.Color.White;
            this.pageLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.pageLabel.IgnoreClickEvent = false;
            this.pageLabel.ImagePath = null;
            this.pageLabel.IsVisible = true;
            this.pageLabel.Location = new System.Drawing.Point(75, 6);
            this.pageLabel.Name = "pageLabel";
            this.pageLabel.Size = new System.Drawing.Size(110, 44);
            this.pageLabel.StyleClass = null;
            this.pageLabel.StyleId = "label";
            this.pageLabel.TabIndex = 22;
            this.pageLabel.Text = Globals.Translator.Translate("Seite ") + "1" + Globals.Translator.Translate(" von ") + "1";
            this.pageLabel.Transparent = true;
            this.pageLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.pageLabel.WordWrap = true;
            // 
            // TelverenComboBoxOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 455);
            this.Name = "TelverenComboBoxOptionsForm";
            this.Text = "Auswahl";
            this.Load += new System.EventHandler(this.TelverenComboBoxOptionsForm_Load);
            this.mainPanel.ResumeLayout(false);
            this.footerPanel.ResumeLayout(false);
            this.footerTelverenPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Telveren.Gui.Controls.TelverenList radioList;
        private Telveren.Gui.Controls.TelverenButtonSmall nextButton;
        private Telveren.Gui.Controls.TelverenButtonSmall prevButton;
        private Telveren.Gui.Controls.TelverenLabel pageLabel;
    }
}
