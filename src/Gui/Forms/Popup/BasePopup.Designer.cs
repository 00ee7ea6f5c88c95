namespace Telveren.Gui.Forms.Popup
{
    partial class BasePopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        # region Properties


        private string _TopImage = "";
        public string TopImage
        {
            get
            {
                return _TopImage;
            }
            set
            {
                _TopImage = value;
                topPanel.ImagePath = @"Resources.Backgrounds.popupBackground" + value + "Top.png";
                topLabel.HorizontalAlign = value.Length == 0 ? Telveren.Gui.Controls.TelverenHorizontalAlign.Center : Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
                topLabel.Location = value.Length == 0 ? new System.Drawing.Point(0, 0) : new System.Drawing.Point((int)(Width * 0.47), 0);
                topLabel.Size = value.Length == 0 ? new System.Drawing.Size(topPanel.Width, topPanel.Height) : new System.Drawing.Size(topPanel.Width / 2, topPanel.Height);
            }
        }

        public string HeaderText
        {
            get
            {
                return topLabel.Text;
            }
            set
            {
                topLabel.Text = value;
            }
        }

        private static System.Drawing.Font bodyfont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
        public string BodyText
        {
            get
            {
                return bodyLabel.Text;
            }
            set
            {
                bodyLabel.Text = value;
                Height = topPanel.Height + Telveren.Tools.StringTools.CalcPixelHeight("T", bodyfont) * System.Math.Max(bodyLabel.LineCount, 2) + footerPanel.Height + bodyLabel.Location.Y;
            }
        }

        public new void Show()
        {
            Location = new System.Drawing.Point((800 - Width) / 2, (480 - Height) / 2);
            base.Show();
        }

        public new System.Windows.Forms.DialogResult ShowDialog()
        {
            Location = new System.Drawing.Point((800 - Width) / 2, (480 - Height) / 2);
            if (IsDisposed)
                return System.Windows.Forms.DialogResult.OK;
            return base.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Telveren.Gui.Controls.TelverenControl.TryDispose = true;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            Telveren.Gui.Controls.TelverenControl.TryDispose = false;
        }

        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasePopup));
            this.bodyPanel = new Telveren.Gui.Controls.TelverenPanel();
            this.contentPanel = new Telveren.Gui.Controls.TelverenPanel();
            this.bodyLabel = new Telveren.Gui.Controls.TelverenLabel();
            this.footerPanel = new Telveren.Gui.Controls.TelverenPanel();
            this.topPanel = new Telveren.Gui.Controls.TelverenPanel();
            this.topLabel = new Telveren.Gui.Controls.TelverenLabel();
            this.bodyPanel.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bodyPanel
            // 
            this.bodyPanel.Angle = 90;
            this.bodyPanel.AutoTranslate = false;
            this.bodyPanel.BackColor2 = null;
            this.bodyPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bodyPanel.BackgroundImage")));
            this.bodyPanel.Border = false;
            this.bodyPanel.BorderColor = System.Drawing.Color.Black;
            this.bodyPanel.BorderWidth = 0;
            this.bodyPanel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.bodyPanel.Controls.Add(this.contentPanel);
            this.bodyPanel.Controls.Add(this.footerPanel);
            this.bodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bodyPanel.DoubleBuffered = false;
            this.bodyPanel.IgnoreClickEvent = false;
            this.bodyPanel.ImagePath = @"Resources.Backgrounds.popupBackgroundBody.png";
            this.bodyPanel.IsVisible = true;
            this.bodyPanel.Location = new System.Drawing.Point(0, 54);
            this.bodyPanel.Maximum = null;
            this.bodyPanel.Minimum = null;
            this.bodyPanel.Name = "bodyPanel";
            this.bodyPanel.ReadOnly = false;
            this.bodyPanel.Size = new System.Drawing.Size(478, 261);
            this.bodyPanel.StyleClass = null;
            this.bodyPanel.StyleId = null;
            this.bodyPanel.TabIndex = 1;
            this.bodyPanel.Text = "telverenPanel1";
            this.bodyPanel.Transparent = false;
            // 
            // contentPanel
            // 
            this.contentPanel.Angle = 90;
            this.contentPanel.AutoTranslate = false;
            this.contentPanel.BackColor2 = null;
            this.contentPanel.BackgroundImage = null;
            this.contentPanel.Border = false;
            this.contentPanel.BorderColor = System.Drawing.Color.Black;
            this.contentPanel.BorderWidth = 0;
            this.contentPanel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.contentPanel.Controls.Add(this.bodyLabel);
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.DoubleBuffered = false;
            this.contentPanel.IgnoreClickEvent = false;
            this.contentPanel.ImagePath = null;
            this.contentPanel.IsVisible = true;
            this.contentPanel.Location = new System.Drawing.Point(0, 0);
            this.contentPanel.Maximum = null;
            this.contentPanel.Minimum = null;
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.ReadOnly = false;
            this.contentPanel.Size = new System.Drawing.Size(478, 177);
            this.contentPanel.StyleClass = null;
            this.contentPanel.StyleId = null;
            this.contentPanel.TabIndex = 1;
            this.contentPanel.Text = "telverenPanel1";
            this.contentPanel.Transparent = true;
            // 
            // bodyLabel
            // 
            this.bodyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.bodyLabel.Angle = 90;
            this.bodyLabel.AutoSize = false;
            this.bodyLabel.AutoTranslate = false;
            this.bodyLabel.BackColor2 = null;
            this.bodyLabel.BackgroundImage = null;
            this.bodyLabel.Border = false;
            this.bodyLabel.BorderColor = System.Drawing.Color.Black;
            this.bodyLabel.BorderWidth = 0;
            this.bodyLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.bodyLabel.DoubleBuffered = false;
            this.bodyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.bodyLabel.ForeColor = System.Drawing.Color.White;
            this.bodyLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.bodyLabel.IgnoreClickEvent = false;
            this.bodyLabel.ImagePath = null;
            this.bodyLabel.IsVisible = true;
            this.bodyLabel.Location = new System.Drawing.Point(5, 10);
            this.bodyLabel.Name = "bodyLabel";
            this.bodyLabel.Size = new System.Drawing.Size(468, 167);
            this.bodyLabel.StyleClass = null;
            this.bodyLabel.StyleId = "label";
            this.bodyLabel.TabIndex = 0;
            this.bodyLabel.Text = "Body";
            this.bodyLabel.Transparent = true;
            this.bodyLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.bodyLabel.WordWrap = true;
            // 
            // footerPanel
            // 
            this.footerPanel.Angle = 90;
            this.footerPanel.AutoTranslate = false;
            this.footerPanel.BackColor2 = null;
            this.footerPanel.BackgroundImage = null;
            this.footerPanel.Border = false;
            this.footerPanel.BorderColor = System.Drawing.Color.Black;
            this.footerPanel.BorderWidth = 0;
            this.footerPanel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.DoubleBuffered = false;
            this.footerPanel.IgnoreClickEvent = false;
            this.footerPanel.ImagePath = null;
            this.footerPanel.IsVisible = true;
            this.footerPanel.Location = new System.Drawing.Point(0, 177);
            this.footerPanel.Maximum = null;
            this.footerPanel.Minimum = null;
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.ReadOnly = false;
            this.footerPanel.Size = new System.Drawing.Size(478, 84);
            this.footerPanel.StyleClass = null;
            this.footerPanel.StyleId = null;
            this.footerPanel.TabIndex = 0;
            this.footerPanel.Text = "telverenPanel1";
            this.footerPanel.Transparent = true;
            // 
            // topPanel
            // 
            this.topPanel.Angle = 90;
            this.topPanel.AutoTranslate = false;
            this.topPanel.BackColor2 = null;
            this.topPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("topPanel.BackgroundImage")));
            this.topPanel.Border = false;
            this.topPanel.BorderColor = System.Drawing.Color.Black;
            this.topPanel.BorderWidth = 0;
            this.topPanel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.topPanel.Controls.Add(this.topLabel);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.DoubleBuffered = false;
            this.topPanel.IgnoreClickEvent = false;
            this.topPanel.ImagePath = @"Resources.Backgrounds.popupBackgroundTop.png";
            this.topPanel.IsVisible = true;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Maximum = null;
            this.topPanel.Minimum = null;
            this.topPanel.Name = "topPanel";
            this.topPanel.ReadOnly = false;
            this.topPanel.Size = new System.Drawing.Size(478, 54);
            this.topPanel.StyleClass = null;
            this.topPanel.StyleId = null;
            this.topPanel.TabIndex = 0;
            this.topPanel.Text = "telverenPanel1";
            this.topPanel.Transparent = false;
            // 
            // topLabel
            // 
            this.topLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.topLabel.Angle = 90;
            this.topLabel.AutoSize = false;
            this.topLabel.AutoTranslate = false;
            this.topLabel.BackColor2 = null;
            this.topLabel.BackgroundImage = null;
            this.topLabel.Border = false;
            this.topLabel.BorderColor = System.Drawing.Color.Black;
            this.topLabel.BorderWidth = 0;
            this.topLabel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.topLabel.DoubleBuffered = false;
            this.topLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.topLabel.ForeColor = System.Drawing.Color.White;
            this.topLabel.HorizontalAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.topLabel.IgnoreClickEvent = false;
            this.topLabel.ImagePath = null;
            this.topLabel.IsVisible = true;
            this.topLabel.Location = new System.Drawing.Point(9, 0);
            this.topLabel.Name = "topLabel";
            this.topLabel.Size = new System.Drawing.Size(461, 54);
            this.topLabel.StyleClass = null;
            this.topLabel.StyleId = "label";
            this.topLabel.TabIndex = 0;
            this.topLabel.Text = "Header";
            this.topLabel.Transparent = true;
            this.topLabel.VerticalAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.topLabel.WordWrap = true;
            // 
            // BasePopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(478, 315);
            this.Controls.Add(this.bodyPanel);
            this.Controls.Add(this.topPanel);
            this.Name = "BasePopup";
            this.Text = "BasePopup";
            this.bodyPanel.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Telveren.Gui.Controls.TelverenPanel topPanel;
        private Telveren.Gui.Controls.TelverenPanel bodyPanel;
        private Telveren.Gui.Controls.TelverenLabel topLabel;
        private Telveren.Gui.Controls.TelverenPanel contentPanel;
        private Telveren.Gui.Controls.TelverenLabel bodyLabel;
        protected Telveren.Gui.Controls.TelverenPanel footerPanel;
    }
}
