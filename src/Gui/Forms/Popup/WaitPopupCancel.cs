/*
 * Shows the same sliding-bar wait dialog as WaitPopup, modal or non-modal, with a cancel button
 * added and a static closed flag. Two handlers are attached to the button's Click.
 * ActionButton_Click, added in the constructor, empties InfoText and so ends the non-modal polling
 * loop. actionButton_Click_1, wired in InitializeComponent, closes and disposes WaitForm. The
 * non-modal loop also calls Application.DoEvents, so clicks on its button are processed on the
 * popup thread. The Closed handler sets closed, which callers can poll.
 */
using System;

namespace Telveren.Gui.Forms.Popup
{
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Telveren.Gui.Controls;

    /// <summary>
    /// The information form which show details about current or completed tasks.
    /// </summary>
    public class WaitPopupCancel : BasePopup
    {
        #region Private Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A flag indicates whether asynchronous window is closed or not.
        /// </summary>
        public static bool IsAsyncClosed = true;

        /// <summary>
        /// The thread which shows the non-modal message box.
        /// </summary>
        public static Thread AsyncPopupThread;

        /// <summary>
        /// The backer for <see cref="InfoText"/>.
        /// </summary>
        private static string _InfoText;

        /// <summary>
        /// The synchronization object for <see cref="InfoText"/> and for taking IsAsyncClosed.
        /// </summary>
        private static readonly object _InfoTextSyncObject = new object();

        /// <summary>
        /// The modal message box.
        /// </summary>
        private static WaitPopupCancel WaitForm { get; set; }

        /// <summary>
        /// The non-modal message box.
        /// </summary>
        private static WaitPopupCancel AsyncForm { get; set; }

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        ///     Gets or sets the information text.
        /// </summary>
        /// <value> The information text. </value>
        public static string InfoText
        {
            get
            {
                // The getter and setter share one lock because callers and the popup thread both
                // use InfoText.
                lock (_InfoTextSyncObject)
                    return _InfoText;
            }
            set
            {
                lock (_InfoTextSyncObject)
                    _InfoText = value;
            }
        }

        /// <summary>
        /// Set to false before a non-modal form is created and to true when any instance closes, so
        /// it only reflects the most recent close.
        /// </summary>
        public static bool closed;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Display a non-modal message box.
        /// </summary>
        /// <param name="infoText">The information text.</param>
        public static void ShowPopup(string infoText)
        {
            // Set parameters
            InfoText = infoText;

            // Create asynchronous thread to show popup information
            AsyncPopupThread = new Thread(ShowPopupAsync);
            // Named so the popup thread can be recognised among the application's threads.
            AsyncPopupThread.Name = "WaitPopupCancel";
            AsyncPopupThread.Start();
        }

        /// <summary>
        /// Close a non-modal message box.
        /// </summary>
        public static void ClosePopup()
        {
            // An empty InfoText is the only condition that ends the polling loop in
            // ShowPopupAsync; this method is also what the cancel button calls.
            InfoText = "";
        }

        /// <summary>
        /// Display a modal message box.
        /// </summary>
        /// <param name="infoText">The information text.</param>
        public static void ShowDialog(string infoText)
        {
            WaitForm = new WaitPopupCancel();

                WaitForm.BodyText = infoText;

            // The timer is left off in design mode. ShowDialog blocks until CloseDialog closes the
            // form.
            WaitForm.loadingTimer.Enabled = !Globals.DesignMode;
            WaitForm.ShowDialog();
            WaitForm = null;
        }


        /// <summary>
        /// Close a modal message box.
        /// </summary>
        public static void CloseDialog()
        {
            if (WaitForm != null)
            {
                // From another thread, Invoke runs Close and Dispose on the thread that owns the
                // form.
                if (WaitForm.InvokeRequired)
                {
                    WaitForm.Invoke(new Action(() =>
                    {
                        WaitForm.Close();
                        WaitForm.Dispose();
                    }));
                }
                else
                {
                    WaitForm.Close();
                    WaitForm.Dispose();
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        private WaitPopupCancel()
        {                
            InitializeComponent();
            

			// The header and the button label are both run through the translator, replacing the
			// designer text.
			this.HeaderText = Globals.Translator._(HeaderText);
            this.actionButton.Text = Globals.Translator._("Abbruch");
            // This adds a second Click handler on top of the one wired in InitializeComponent, so
            // one press runs both ClosePopup and CloseDialog.
            this.actionButton.Click += new EventHandler(this.ActionButton_Click);
            // Width 100 replaces the designer value of 105.
            this.actionButton.Width = 100;

            ControlBox = false;
        }

        private void ActionButton_Click(object sender, EventArgs e)
        {
            // Ends the non-modal loop, which then closes AsyncForm.
            ClosePopup();
        }


        /// <summary>
        /// Stops the timer when popup close.
        /// </summary>
        /// <param name="e">Event Parameter.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Stopping the timer here means no Tick reaches a closed form.
            loadingTimer.Enabled = false;
        }

        /// <summary>
        /// Displays a non-modal message box in asynchronous thread.
        /// </summary>
        private static void ShowPopupAsync()
        {
            try
            {
                // If a form from an earlier ShowPopup is still showing, this thread ends without
                // creating another.
                bool wasClosed;
                lock (_InfoTextSyncObject)
                {
                    wasClosed = IsAsyncClosed;
                    IsAsyncClosed = false;
                }
                if (wasClosed)
                {
                        
                        if (AsyncForm != null)
                            AsyncForm.Dispose();
                        // The flag is cleared before the new form exists, so it turns true again
                        // only when that form or another instance closes.
                        closed = false;

                        AsyncForm = new WaitPopupCancel();

                    // Set text parameters
                    AsyncForm.BodyText = InfoText;
                    AsyncForm.loadingTimer.Enabled = !Globals.DesignMode;

                    // Show window
                    AsyncForm.Show();

                    // Each pass moves the bar, handles pending messages and pauses 50 ms, because
                    // WaitOne on a fresh, never-set event always times out. A cancel click handled
                    // in DoEvents empties InfoText, and the next check leaves the loop.
                    while (InfoText != "")
                    {
                        AsyncForm.Tick();

                        // Without this call, clicks on the cancel button and the Closed event of
                        // this form would not be processed, because this thread runs no message
                        // loop.
                        Application.DoEvents();
                        
                        using (ManualResetEvent pause = new ManualResetEvent(false)) pause.WaitOne(50);
                    }

                    // IsAsyncClosed is reset on success and on failure alike, so a later ShowPopup
                    // can open a new form.
                    try
                    {
                        AsyncForm.Close();
                        IsAsyncClosed = true;
                    }
                    catch (Exception exc)
                    {
                        Globals.Logger.LogException(exc);
                        IsAsyncClosed = true;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any other exception on the popup thread is logged and ends the thread.
                Globals.Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Fill up the loadBar during initialization.
        /// </summary>
        public void Tick()
        {
            try
            {
                // Wraps the bar: with the 432 px track and 100 px bar, reaching x 432 sends it to
                // -100, and the next step shows it at -98. A full sweep is (432 + 100) / 2 = 266
                // steps.
                if (!(this.loadingBar.Location.X < this.loadingPanel.Width))
                {
                    this.loadingBar.Location = new Point(-this.loadingBar.Width, 0);
                }

                // Each call moves the bar 2 px to the right.
                this.loadingBar.Location = new Point(this.loadingBar.Location.X + 2, 0);
				
                // Repaints at once, so the bar moves even between message pumps, unless the form
                // is already disposed.
                if (!IsDisposed)
                {
                    this.Refresh();
                }
            }
            catch (Exception exc)
            {
				// Any failure while moving or repainting is logged and not rethrown.
				Globals.Logger.LogException(exc);
            }
        }

        /// <summary>Calls Tick() each clock during Timer is enabled.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameters.</param>
        private void loadingTimer_Tick(object sender, EventArgs e)
        {
            // Runs on the form's own thread each time the 30 ms timer fires.
            Tick();
        }

        private void actionButton_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitPopupCancel));
            this.loadingTimer = new System.Windows.Forms.Timer();
            this.loadingPanel = new Telveren.Gui.Controls.TelverenPanel();
            this.loadingBar = new Telveren.Gui.Controls.TelverenPanel();
            this.actionButton = new Telveren.Gui.Controls.TelverenButtonSmall();
            this.footerPanel.SuspendLayout();
            this.loadingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.actionButton);
            this.footerPanel.Controls.Add(this.loadingPanel);
            this.footerPanel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
            this.footerPanel.Location = new System.Drawing.Point(0, 81);
            this.footerPanel.Size = new System.Drawing.Size(478, 84);
            // 
            // loadingTimer
            // 
            this.loadingTimer.Interval = 30;
            this.loadingTimer.Tick += new System.EventHandler(this.loadingTimer_Tick);
            // 
            // loadingPanel
            // 
            this.loadingPanel.Angle = 90;
            this.loadingPanel.AutoTranslate = false;
            this.loadingPanel.BackColor = System.Drawing.Color.White;
            this.loadingPanel.BackColor2 = null;
            this.loadingPanel.BackgroundImage = null;
            this.loadingPanel.Border = false;
            this.loadingPanel.BorderColor = System.Drawing.Color.Black;
            this.loadingPanel.BorderWidth = 2;
            this.loadingPanel.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.loadingPanel.Controls.Add(this.loadingBar);
            this.loadingPanel.DoubleBuffered = false;
            this.loadingPanel.IgnoreClickEvent = true;
            this.loadingPanel.ImagePath = null;
            this.loadingPanel.IsVisible = true;
            this.loadingPanel.Location = new System.Drawing.Point(20, 6);
            this.loadingPanel.Maximum = null;
            this.loadingPanel.Minimum = null;
            this.loadingPanel.Name = "loadingPanel";
            this.loadingPanel.ReadOnly = false;
            this.loadingPanel.Size = new System.Drawing.Size(432, 26);
            this.loadingPanel.StyleClass = null;
            this.loadingPanel.StyleId = null;
            this.loadingPanel.TabIndex = 9;
            this.loadingPanel.Text = "telverenPanel2";
            this.loadingPanel.Transparent = false;
            // 
            // loadingBar
            // 
            this.loadingBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.loadingBar.Angle = 90;
            this.loadingBar.AutoTranslate = false;
            this.loadingBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(7)))), ((int)(((byte)(112)))), ((int)(((byte)(176)))));
            this.loadingBar.BackColor2 = null;
            this.loadingBar.BackgroundImage = null;
            this.loadingBar.Border = false;
            this.loadingBar.BorderColor = System.Drawing.Color.Black;
            this.loadingBar.BorderWidth = 2;
            this.loadingBar.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.loadingBar.DoubleBuffered = false;
            this.loadingBar.IgnoreClickEvent = true;
            this.loadingBar.ImagePath = null;
            this.loadingBar.IsVisible = true;
            this.loadingBar.Location = new System.Drawing.Point(26, 0);
            this.loadingBar.Maximum = null;
            this.loadingBar.Minimum = null;
            this.loadingBar.Name = "loadingBar";
            this.loadingBar.ReadOnly = false;
            this.loadingBar.Size = new System.Drawing.Size(100, 26);
            this.loadingBar.StyleClass = null;
            this.loadingBar.StyleId = null;
            this.loadingBar.TabIndex = 0;
            this.loadingBar.Text = "telverenPanel3";
            this.loadingBar.Transparent = false;
            // 
            // actionButton
            // 
            this.actionButton.AlignDivisor = 1.5F;
            this.actionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.actionButton.Angle = 90;
            this.actionButton.AutoTranslate = true;
            this.actionButton.BackColor2 = null;
            this.actionButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("actionButton.BackgroundImage")));
            this.actionButton.Border = false;
            this.actionButton.BorderColor = System.Drawing.Color.Black;
            this.actionButton.BorderWidth = 0;
            this.actionButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.Default;
            this.actionButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
            this.actionButton.DoubleBuffered = false;
            this.actionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
            this.actionButton.ForeColor = System.Drawing.Color.White;
            this.actionButton.IgnoreClickEvent = false;
            this.actionButton.Image = null;
            this.actionButton.ImagePath = "Resources.Buttons.smallButtonDarkBackground.png";
            this.actionButton.IsVisible = true;
            this.actionButton.Location = new System.Drawing.Point(186, 38);
            this.actionButton.Name = "actionButton";
            this.actionButton.Size = new System.Drawing.Size(105, 44);
            this.actionButton.StyleClass = null;
            this.actionButton.StyleId = "button";
            this.actionButton.TabIndex = 10;
            this.actionButton.Text = "Abbruch";
            this.actionButton.TextHAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
            this.actionButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
            this.actionButton.Transparent = false;
            this.actionButton.Click += new System.EventHandler(this.actionButton_Click_1);
            // 
            // WaitPopupCancel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(478, 219);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.HeaderText = "Information";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitPopupCancel";
            this.Text = "WaitPopup";
            this.TopImage = "Info";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.WaitPopupCancel_Activated);
            this.Closed += new System.EventHandler(this.WaitPopupCancel_Closed);
            this.footerPanel.ResumeLayout(false);
            this.loadingPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Private Methods

        /// <summary>
        /// The track, which keeps the designer's 432 px width in this class.
        /// </summary>
        private TelverenPanel loadingPanel;
		private TelverenPanel loadingBar;
		private System.Windows.Forms.Timer loadingTimer;
        /// <summary>
        /// The cancel button. Its size and text come from the designer, then the constructor
        /// adjusts its width and label.
        /// </summary>
        private TelverenButtonSmall actionButton;

        /// <summary>
        /// Wired in InitializeComponent; a press closes and disposes the modal WaitForm.
        /// </summary>
        private void actionButton_Click_1(object sender, EventArgs e)
        {
            CloseDialog();
        }

        private void WaitPopupCancel_Closed(object sender, EventArgs e)
        {
            // Runs for modal and non-modal instances alike, so the static flag shows that some
            // instance has closed.
            closed = true;
        }

        private void WaitPopupCancel_Activated(object sender, EventArgs e)
        {

        }
    }
}
