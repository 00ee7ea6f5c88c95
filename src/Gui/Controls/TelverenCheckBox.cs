/*
 * Two-image toggle built on the image-style button. The Checked setter swaps ImagePath between the
 * on and off image paths, raises StateChanged with the new state and repaints. A mouse release
 * toggles Checked unless IgnoreClickEvent is set, and mouse presses are swallowed. A new instance
 * starts checked and takes the size of its background image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenCheckBox : TelverenButton
    {
        #region Private Member
        private bool _checked;
        #endregion

        #region Events
        /// <summary>
        /// The handler signature carries the typed check box as sender, so subscribers need no
        /// cast.
        /// </summary>
        public delegate void TelverenCheckBoxHandler(TelverenCheckBox sender, CheckBoxEventArgs e);
        public event TelverenCheckBoxHandler StateChanged;
        #endregion

        #region Event-Args
        public class CheckBoxEventArgs : EventArgs
        {
            #region Member
            bool _state;
            #endregion

            #region Properties
            public bool State
            {
                get { return _state; }
                set { _state = value; }
            }
            #endregion

            #region Constructors
            public CheckBoxEventArgs()
                : base()
            {

            }

            public CheckBoxEventArgs(bool state)
                : this()
            {
                try
                {
                    State = state;
                }
                catch (Exception ex)
                {
                    Globals.Logger.LogException(ex);
                }
            }
            #endregion
        }
        #endregion

        #region Properties
        public string OnToggleImagePath { get; set; }
        public string OffToggleImagePath { get; set; }

        /// <summary>
        /// Every assignment runs the full sequence, even one that repeats the current value: the
        /// image is swapped, StateChanged is raised, and then the control is refreshed.
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                ImagePath = (value ? OnToggleImagePath : OffToggleImagePath);
                OnStateChanged(new CheckBoxEventArgs(_checked));
                Refresh();
            }
        }
        #endregion

        #region Constructors
        public TelverenCheckBox()
            : base()
        {
            ButtonStyle = TelverenButtonStyle.Image;
            try
            {
                OnToggleImagePath = "Resources.CheckBoxes.checkBoxOnToggle.png";
                OffToggleImagePath = "Resources.CheckBoxes.checkBoxOffToggle.png";
            }
            catch (Exception e)
            {
                Globals.HandleException(e, false);
            }
            // Sets the on image and raises StateChanged, but no handler can be attached yet. The
            // size below is read after this, once ImagePath is set.
            Checked = true;
            Size = new Size(BackgroundImage.Width, BackgroundImage.Height);
        }

        public TelverenCheckBox(TelverenHorizontalAlign alignment)
            : this()
        {
            ControlAlign = alignment;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Public and virtual, so callers or subclasses can raise or extend the notification. An
        /// exception from a handler is logged rather than passed on, so the Checked setter still
        /// reaches Refresh.
        /// </summary>
        public virtual void OnStateChanged(CheckBoxEventArgs e)
        {
            try
            {
                if (StateChanged != null)
                    StateChanged(this, e);
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Overridden with an empty body so the base button's press handling does not run; the
        /// state changes only on release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // NOP
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                if (!IgnoreClickEvent)
                {
                    // Toggles the state. For example, true becomes false, which shows the off
                    // image and raises StateChanged with State false.
                    Checked = !Checked;
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }
        #endregion
    }
}
