/*
 * Shows message popups in three ways, all through static methods. Show reuses the shared instance
 * infoFormStatic on the caller's thread, either modally or modelessly. The title/message variant
 * that takes the sync lock closes any earlier popup and runs a new one on its own thread in Work.
 * ShowInformationAsync runs one on its own thread in InternalShowAsync. The thread-based paths
 * share popup, thread, title, message and the reset event. ClosePopup moves a close request onto
 * the popup's own thread.
 */
namespace Telveren.Gui.Forms.Popup
{
    using System;
    using System.Windows.Forms;
    using Telveren.Tools;
    using System.Threading;
    using System.Drawing;

    public partial class InformationPopup : BasePopup
    {

        private readonly static object sync = new object();
        private readonly static object syncEnter = new object();
        private static InformationPopup popup = null;
        private static Thread thread = null;
        private static string title = "";
        private static string message = "";
        public static Form mainform = null;
        public static InformationPopup infoFormStatic;

        private static ManualResetEvent mRE_InformationPopup = new ManualResetEvent(false);

        /// <summary>
        /// The title is the translation of "Hinweis".
        /// </summary>
        public static void Show(string infoText)
        {
            Show(Globals.Translator._("Hinweis"), infoText);
        }

        public static void Show(string titleText, string infoText)
        {
            Show(titleText, infoText, null, true);
        }

        /// <summary>
        /// useShow picks a modeless Show, which returns at once, over a blocking ShowDialog.
        /// </summary>
        public static void Show(string titleText, string infoText, Form owner, bool isUserClosable, bool useShow = false)
        {

            try
            {
                // A non-empty InfoText is taken to mean a wait screen is still up. It is closed,
                // and a 200 ms pause follows. Exceptions from this check are ignored so that the
                // message still appears.
                if (WaitPopup.InfoText != "") // Ist der Wartebilschirm noch offen
                {
                    WaitPopup.ClosePopup();
                    Thread.Sleep(200);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // A disposed shared instance is replaced. A live one is reused, and its header and
                // body are overwritten.
                if (infoFormStatic.IsDisposed)
                    infoFormStatic = new InformationPopup();
                infoFormStatic.HeaderText = titleText;
                // The BodyText setter also recomputes the popup height from the number of text
                // lines.
                infoFormStatic.BodyText = infoText;
                infoFormStatic.okButton.Visible = isUserClosable;

                if (useShow)
                    infoFormStatic.Show();
                else
                    infoFormStatic.ShowDialog();
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the caller gets no indication.
                Globals.Logger.LogException(ex);
            }
        }

        public static void ShowError(string msg)
        {
            Globals.Logger.Debug("InformationPopup ShowError:" + msg);
            // The title is the translated "Fehler", and TelverenForm.Current is passed as owner.
            Show(Globals.Translator._("Fehler"), msg, TelverenForm.Current, true);
        }

        public static void ShowFuerDaniel(string title, string msg)
        {
            // Callers are serialized by sync. The lock is held while the old thread is joined and
            // during the 200 ms sleep.
            lock (sync)
            {
                try
                {
                    Globals.Logger.Debug("InformationPopup.ShowFuerDaniel Title:" + InformationPopup.title + " message: " + message + " Incoming title: " + title + " msg: " + msg);
                    // The old popup is closed only when the incoming title or text differs from
                    // the shown one. A call repeating the same pair does nothing here or below.
                    // For example, showing ("A","x") twice is a no-op, while ("A","y") replaces
                    // it.
                    if ((InformationPopup.title != title || message != msg) && thread != null)
                    {
                        Thread old = thread;
                        if (popup != null && !popup.IsClosed && !popup.IsDisposed)
                        {
                            // From another thread the close is marshalled with Invoke and then the
                            // old thread is joined. On the popup's own thread it closes directly,
                            // without joining.
                            if (popup.InvokeRequired)
                            {
                                popup.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        popup.Close();
                                    }
                                    catch (Exception ex)
                                    {
                                        Globals.Logger.LogException(ex);
                                    }
                                }));
                                // the old popup's thread clears the shared fields when it ends
                                old.Join();
                            }
                            else
                            {
                                popup.Close();
                            }
                        }
                    }

                    // A null title or message starts nothing new, even if an old popup was just
                    // closed.
                    if ((InformationPopup.title != title || message != msg) && msg != null && title != null)
                    {
                        InformationPopup.title = title;
                        message = msg;
                        // Each popup gets a fresh event, which Work signals once the popup
                        // instance exists.
                        if (mRE_InformationPopup != null) mRE_InformationPopup.Dispose();
                        mRE_InformationPopup = new ManualResetEvent(false);
                        mRE_InformationPopup.Reset();
                        thread = new Thread(Work);
                        thread.Name = "InformationPopup";
                        thread.Start();

                        // Sleeping while still holding sync makes the next caller wait at least
                        // 200 ms, giving Work time to assign popup.
                        Thread.Sleep(200);
                    }
                }
                catch (Exception ex)
                {
                    Globals.Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// This starts only when no popup thread is recorded. Otherwise the call is dropped,
        /// including while a popup from the other thread-based path is open.
        /// </summary>
        public static void ShowInformationAsync(string title, string msg)
        {
            if (thread == null)
            {
                InformationPopup.title = title;
                message = msg;
                thread = new Thread(InternalShowAsync);
                thread.Name = "InformationPopupAsync";
                thread.Start();
            }
        }

        /// <summary>
        /// ShowDialog runs its own message loop on this thread, so the popup belongs to it.
        /// Clearing thread afterwards lets the next async call start.
        /// </summary>
        private static void InternalShowAsync()
        {
            try
            {
                popup = new InformationPopup();
                popup.HeaderText = title;
                popup.BodyText = message;
                popup.ShowDialog();
                if (popup != null)
                {
                    popup.Dispose();
                }
                thread = null;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// From another thread, this method re-enters itself on the popup's thread via BeginInvoke
        /// and waits on EndInvoke, and that inner call closes the form directly. Clearing thread at
        /// the end lets ShowInformationAsync start again.
        /// </summary>
        public static void ClosePopup()
        {
            if (popup != null)
            {
                if (popup.InvokeRequired)
                {
                    try
                    {
                        if (popup != null && !popup.IsDisposed && !popup.IsClosed)
                        {
                            var handle = popup.BeginInvoke(new Action(ClosePopup));
                            popup.EndInvoke(handle);
                        }
                        else
                        {
                            // An already closed or disposed popup is simply dropped.
                            popup = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.Logger.LogException(ex);
                    }
                }
                else
                {
                    if (popup != null && !popup.IsDisposed && !popup.IsClosed)
                    {
                        popup.Close();
                    }
                }
            }
            thread = null;
        }

        /// <summary>
        /// This is the thread body for the locked variant. It builds the popup with the OK button
        /// hidden, signals the event, and blocks until someone else closes it. It then disposes the
        /// popup and clears all shared fields. Because title and message end up null, any later
        /// non-null pair counts as different.
        /// </summary>
        private static void Work()
        {
            try
            {
                popup = new InformationPopup(title, message, false);

                mRE_InformationPopup.Set();
                popup.ShowDialog();


                popup.Dispose();

                mRE_InformationPopup.Dispose();
                popup = null;
                message = null;
                title = null;
                thread = null;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        #region Eigenschaften - Properties

        /// <summary>
        /// OnClosed and the OK handler set this flag, and the static close paths check it before
        /// closing.
        /// </summary>
        private bool isClosed = false;

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                isClosed = value;
            }
        }
        #endregion

        /// <summary>
        /// The OK button is centred. With a 478-pixel width, x = 478/2 - 120/2 = 239 - 60 = 179.
        /// </summary>
        public InformationPopup()
        {
            InitializeComponent();

            HeaderText = Globals.Translator._(HeaderText);

            try
            {
                // Owner comes from the static mainform. A failure here is only logged.
                Owner = mainform;
            }
            catch
            {
                Globals.Logger.Info("InformationPopup error 1: " + DateTime.Now.ToString());
            }
            okButton.Size = new Size(120, 44);
            okButton.Location = new Point((Width / 2) - (okButton.Width / 2), 20);

            IsClosed = false;
            // KeyPreview lets the form's key handler see keys before the focused control does.
            KeyPreview = true;
            KeyPress += new KeyPressEventHandler(InformationPopup_KeyPress);
        }

        /// <summary>
        /// Unlike the default constructor, this one does not translate the header or attach the key
        /// handler. So only the OK button or an outside Close ends it, and with isUserClosable
        /// false, only an outside Close.
        /// </summary>
        public InformationPopup(string titleText, string infoText, bool isUserClosable)
        {
            InitializeComponent();
            HeaderText = titleText;
            try
            {
                Owner = mainform;
            }
            catch
            {
                Globals.Logger.Info("InformationPopup error 2: " + DateTime.Now.ToString());
            }
            BodyText = infoText;
            okButton.Visible = isUserClosable;
            okButton.Size = new Size(120, 44);
            okButton.Location = new Point((Width / 2) - (okButton.Width / 2), 20);
        }

        /// <summary>
        /// Setting the flag after base.OnClosed records every way of closing, not just the button.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            IsClosed = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            IsClosed = true;
            Close();
        }

        private void InformationPopup_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape, Enter or LineFeed act like the OK button. Every key is marked handled, so no
            // characters reach the controls.
            if (e.KeyChar == (char)Keys.Escape || e.KeyChar == (char)Keys.Enter || e.KeyChar == (char)Keys.LineFeed)
            {
                okButton_Click(sender, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// This is a modeless show through the shared instance, so it returns immediately.
        /// </summary>
        public static void ShowSave(string titleText, string infoText)
        {
            Show(titleText, infoText, null, true, true);
        }
    }
}
