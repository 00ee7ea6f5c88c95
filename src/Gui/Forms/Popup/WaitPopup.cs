/*
 * Shows a wait dialog in which a blue bar slides across a white track, either modally or as a
 * non-modal form on a thread of its own. ShowDialog and CloseDialog work through the static
 * WaitForm, and a 30 ms Windows Forms timer moves the bar. ShowPopup sets the static InfoText and
 * starts a thread that shows AsyncForm and moves the bar every 50 ms until ClosePopup empties
 * InfoText; the thread then closes the form. IsAsyncClosed makes a ShowPopup thread started while
 * a form is still up exit without showing anything.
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
    public class WaitPopup : BasePopup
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
        private static WaitPopup WaitForm { get; set; }

        /// <summary>
        /// The non-modal message box.
        /// </summary>
        private static WaitPopup AsyncForm { get; set; }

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
                // InfoText is read by the popup thread and written by callers on other threads, so
                // both accessors take the same lock.
                lock (_InfoTextSyncObject)
                    return _InfoText;
            }
            set
            {
                lock (_InfoTextSyncObject)
                    _InfoText = value;
            }
        }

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
            AsyncPopupThread.Name = "WaitPopup";
            AsyncPopupThread.Start();
        }

        /// <summary>
        /// Close a non-modal message box.
        /// </summary>
        public static void ClosePopup()
        {
            // The empty string is the only stop signal the polling loop checks. A null InfoText
            // keeps the loop running, because null != "" is true.
            InfoText = "";
        }

        /// <summary>
        /// Display a modal message box.
        /// </summary>
        /// <param name="infoText">The information text.</param>
        public static void ShowDialog(string infoText)
        {
            WaitForm = new WaitPopup();

            WaitForm.BodyText = infoText;
            // The timer is left off in design mode, so the bar only moves at run time. ShowDialog
            // blocks the caller until CloseDialog closes the form.
            WaitForm.loadingTimer.Enabled = !Globals.DesignMode;
            WaitForm.ShowDialog();
        }

        /// <summary>
        /// Close a modal message box.
        /// </summary>
        public static void CloseDialog()
        {
            if (WaitForm != null)
            {
                // When CloseDialog runs on another thread, Invoke runs Close and Dispose on the
                // thread that owns the form and waits for them to finish.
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

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        private WaitPopup()
        {
            InitializeComponent();
			// The designer's "Information" header is passed through the translator before it is
			// shown.
			this.HeaderText = Globals.Translator._(HeaderText);
            ControlBox = false;

            // The track is the form width less 100 and sits at x 50, leaving 50 px on each side:
            // 478 - 100 = 378. The bar starts at the left edge of the track.
            this.loadingPanel.Size = new Size(Width - 100, 26);
            this.loadingPanel.Location = new Point(50, 20);
			this.loadingBar.Location = new Point(0, 0);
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
                        
                        // Disposes the form left from the previous run before replacing it.
                        if (AsyncForm != null)
                            AsyncForm.Dispose();

                        AsyncForm = new WaitPopup();

                    // Set text parameters
                    AsyncForm.BodyText = InfoText;
                    AsyncForm.loadingTimer.Enabled = !Globals.DesignMode;

                    // Show window
                    AsyncForm.Show();

                    // This thread drives the bar itself: each pass moves it, handles the pending
                    // messages (the paints among them) and pauses. The fresh, never-set event makes
                    // WaitOne(50) simply time out, so it acts as a 50 ms pause. An InfoText that is
                    // already empty closes the form at once.
                    while (InfoText != "")
                    {
                        AsyncForm.Tick();
                        Application.DoEvents();
                        using (ManualResetEvent pause = new ManualResetEvent(false)) pause.WaitOne(50);
                    }

                    // IsAsyncClosed is reset whether Close succeeds or throws, so a later
                    // ShowPopup can open a new form.
                    try
                    {
                        AsyncForm.Close();
                        IsAsyncClosed = true;
                    }
                    catch (Exception exc)
                    {
                        // Logs the failure of Close, then still marks the popup closed.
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
                // Wraps the bar around: once its left edge reaches the right edge of the track, it
                // moves to minus its own width and re-enters from the left. With a 378 px track
                // and a 100 px bar, one sweep is (378 + 100) / 2 = 239 steps.
                if (!(this.loadingBar.Location.X < this.loadingPanel.Width))
                {
                    this.loadingBar.Location = new Point(-this.loadingBar.Width, 0);
                }

                // Each call moves the bar 2 px to the right.
                this.loadingBar.Location = new Point(this.loadingBar.Location.X + 2, 0);
				
                // Refresh asks for the repaint at once. A form that is already disposed is not
                // repainted.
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.loadingTimer = new System.Windows.Forms.Timer();
			this.loadingPanel = new Telveren.Gui.Controls.TelverenPanel();
			this.loadingBar = new Telveren.Gui.Controls.TelverenPanel();
			this.footerPanel.SuspendLayout();
			this.loadingPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// footerPanel
			// 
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
			this.loadingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
			this.loadingPanel.Location = new System.Drawing.Point(50, 20);
			this.loadingPanel.Maximum = null;
			this.loadingPanel.Minimum = null;
			this.loadingPanel.Name = "loadingPanel";
			this.loadingPanel.ReadOnly = false;
			this.loadingPanel.Size = new System.Drawing.Size(3614, 26);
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
			this.loadingBar.Location = new System.Drawing.Point(1617, 0);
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
			// WaitPopup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(478, 219);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.HeaderText = "Information";
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitPopup";
			this.Text = "WaitPopup";
			this.TopImage = "Info";
			this.TopMost = true;
			this.footerPanel.ResumeLayout(false);
			this.loadingPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Private Methods

        /// <summary>
        /// The white track; the constructor sets its size and position.
        /// </summary>
        private TelverenPanel loadingPanel;
		/// <summary>
		/// The moving blue block; Tick sets its position.
		/// </summary>
		private TelverenPanel loadingBar;
		/// <summary>
		/// Runs only for a modal form, and OnClosed stops it.
		/// </summary>
		private System.Windows.Forms.Timer loadingTimer;
    }
}
