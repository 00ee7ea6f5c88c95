/*
 * Shows a borderless, topmost dialog with one stop button on a worker thread of its own. A press
 * of that button, or of Escape, goes to every handler on the static StopClick event. Show stores
 * the texts in static fields, starts Work and blocks on a ManualResetEvent that Work sets once the
 * form is built. Work then runs ShowDialog, so the form belongs to that thread, and close marshals
 * its Close there through the static popup field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Telveren.Gui.Controls;

using System.Threading;

namespace Telveren.Gui.Forms.Popup
{
	public class StopTestPopup : BasePopup
	{

		private static string ftitle;
		private static string fmsg;

		private static StopTestPopup popup = null;
		private static ManualResetEvent mRE_StopTestPopup;
		private static System.Threading.Thread thread;

		private StopTestPopup(string titleText, string infoText, Size parentSize)
			: base()
		{
			InitializeComponent();
			// Replaces the designer width and centres the button: with the 478 px form, x = 239 -
			// 60 = 179.
			this.stopTelverenButton.Size = new System.Drawing.Size(120,44);
			this.stopTelverenButton.Location = new System.Drawing.Point(this.Width / 2 - this.stopTelverenButton.Size.Width / 2, 20);
			// Key presses reach the form before the focused button, so Escape works whichever
			// control has focus.
			KeyPreview = true;
			KeyPress += new KeyPressEventHandler(StopTestPopup_KeyPress);
			setText(titleText, infoText);
		}

		private void setText(string titleText, string infoText)
		{
			HeaderText = titleText;
			BodyText = infoText;
		}

		void StopTestPopup_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Escape)
			{
				this.stopTelverenButton_Click(sender, e);
			}

			// Every key is marked handled, whether it is Escape or not.
			e.Handled = true;
		}

		private void stopTelverenButton_Click(object sender, EventArgs e)
		{
			this.stopTelverenButton.Enabled = false;

			// With Globals.SimulateCe set, a press only toggles the button and no handler runs.
			if (!Globals.SimulateCe)
			{
				// The local copy keeps an unsubscribe on another thread from emptying the delegate
				// between the null check and the call.
				EventHandler handler = stopClick;
				if (handler != null)
				{
					handler(sender, e);
				}
			}

			this.stopTelverenButton.Enabled = true;
		}

		/// <summary>
		/// Static, so subscribers are shared by every instance and stay attached after a form
		/// closes.
		/// </summary>
		private static EventHandler stopClick = null;
		public static event EventHandler StopClick
		{
			add
			{
				stopClick += value;
			}
			remove
			{
				stopClick -= value;
			}
		}

		new public static void Show(string title, string msg)
		{
			ftitle = title;
			fmsg = msg;
			if (mRE_StopTestPopup == null) mRE_StopTestPopup = new ManualResetEvent(false);
			mRE_StopTestPopup.Reset();

            thread = new System.Threading.Thread(new System.Threading.ThreadStart(Work));
            thread.Name = "StopPopup";
            thread.Start();

			// Wait until thread signals "work done"
			mRE_StopTestPopup.WaitOne();
		}

        static void Work()
	    {
            try
            {
                popup = new StopTestPopup(ftitle, fmsg, new Size(640, 480));

                // send next work
                if (mRE_StopTestPopup != null)
                    mRE_StopTestPopup.Set();

                // Blocks this worker thread in the modal loop until the form closes.
                popup.ShowDialog();
                System.Threading.Thread.Sleep(20);
                popup.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
	    }
		
		public static void close()
		{
			// InvokeRequired is true when the caller is not the worker thread that created the
			// form. The delegate checks again because the form may close before the marshalled
			// call runs.
			if (popup != null && !popup.IsDisposed && popup.InvokeRequired)
			{
				Action closeAction = delegate
				{
					if (popup != null && !popup.IsDisposed)
						popup.Close();
				};
				
				popup.Invoke(closeAction);
			}
			else
			{
				if (popup != null && !popup.IsDisposed)
					popup.Close();
			}
		}
		
		public static void ShowFuerDaniel(string title, string msg)
		{
			// A null title or message closes the current popup instead of opening one.
			if(title == null || msg == null)
			{
				close();
				return;
			}
			Show(title, msg);
		}

		#region Windows Forms Designer generated code

		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StopTestPopup));
			this.stopTelverenButton = new Telveren.Gui.Controls.TelverenButtonSmall();
			this.footerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// footerPanel
			// 
			this.footerPanel.Controls.Add(this.stopTelverenButton);
			this.footerPanel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
			this.footerPanel.Location = new System.Drawing.Point(0, 85);
			this.footerPanel.Size = new System.Drawing.Size(478, 84);
			// 
			// stopTelverenButton
			// 
			this.stopTelverenButton.AlignDivisor = 1.5F;
			this.stopTelverenButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.stopTelverenButton.Angle = 90;
			this.stopTelverenButton.AutoTranslate = true;
			this.stopTelverenButton.BackColor2 = null;
			this.stopTelverenButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("stopTelverenButton.BackgroundImage")));
			this.stopTelverenButton.Border = false;
			this.stopTelverenButton.BorderColor = System.Drawing.Color.Black;
			this.stopTelverenButton.BorderWidth = 0;
			this.stopTelverenButton.ButtonStyle = Telveren.Gui.Controls.TelverenButtonStyle.ImageAndText;
			this.stopTelverenButton.ControlAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Left;
			this.stopTelverenButton.DoubleBuffered = false;
			this.stopTelverenButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold);
			this.stopTelverenButton.ForeColor = System.Drawing.Color.White;
			this.stopTelverenButton.IgnoreClickEvent = false;
			this.stopTelverenButton.Image = null;
			this.stopTelverenButton.ImagePath = "Resources.Buttons.smallButtonDarkBackgroundStop.png";
			this.stopTelverenButton.IsVisible = true;
			this.stopTelverenButton.Location = new System.Drawing.Point(179, 20);
			this.stopTelverenButton.Name = "stopTelverenButton";
			this.stopTelverenButton.Size = new System.Drawing.Size(1296, 44);
			this.stopTelverenButton.StyleClass = null;
			this.stopTelverenButton.StyleId = "button";
			this.stopTelverenButton.TabIndex = 0;
			this.stopTelverenButton.Text = "Stopp";
			this.stopTelverenButton.TextHAlign = Telveren.Gui.Controls.TelverenHorizontalAlign.Center;
			this.stopTelverenButton.TextVAlign = Telveren.Gui.Controls.TelverenTextVerticalAlign.Middle;
			this.stopTelverenButton.Transparent = false;
			this.stopTelverenButton.Click += new System.EventHandler(this.stopTelverenButton_Click);
			// 
			// StopTestPopup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(478, 223);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "StopTestPopup";
			this.Text = "StopTestPopup";
			this.TopMost = true;
			this.footerPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		#endregion

		private TelverenButtonSmall stopTelverenButton;

	}


}
