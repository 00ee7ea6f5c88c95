/*
 * Text box that also acts as a data mapper. Init reads a dotted property path from a persistent
 * object into Text, and Apply writes the text back only when it differs from what Init loaded. On
 * focus, input is moved to the current form's footer panel, and the value is edited in a keyboard
 * form whose callback sets Text.
 */
using Telveren;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Input;
using Telveren.Core.Data;
using Telveren.Tools;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    [Obsolete]
    public class TelverenTextBox : TextBox, ITelverenControllable, IDataMapper
    {
        #region Members
        private TelverenPanel _owner = null;

        private string _activeText = null;
        private string _initialText = null;

        private IPersistent _activeObject = null;
        #endregion

        #region Properties
        public string StyleClass { get; set; }
        public Color? BackColor2 { get; set; }

        public string PropertyName { get; set; }
        public bool NullIfEmpty { get; set; }
        public TelverenHorizontalAlign ControlAlign { get; set; }
        public string DisplayName { get; set; }
        #endregion

        #region Constructors
        public TelverenTextBox()
            : base()
        {
            InitializeComponent();
            NullIfEmpty = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// With no object or an empty PropertyName, the box is cleared and disabled. A failed
        /// lookup is logged and shown in an error form, and the box is still enabled unless it is
        /// read-only.
        /// </summary>
        public void Init(TelverenPanel owner, IPersistent obj)
        {
            _owner = owner;
            if (obj != null && PropertyName != "" && PropertyName != null)
            {
                try
                {
                    object o = ClassTools.Resolve(obj, PropertyName);
                    Text = (o == null ? null : o.ToString());
                    // Read back from Text, so a null property value is held as an empty string.
                    _initialText = Text;
                    _activeText = Text;
                }
                catch (Exception ex)
                {
                    try
                    {
                        Globals.Logger.LogException(ex);
                        ErrorForm.ShowError("Unable to init PanTextBox property " + PropertyName, ex);
                    }
                    catch (Exception e)
                    {
                        Globals.Logger.LogException(e);
                    }
                }
                Enabled = !ReadOnly;
            }
            else
            {
                Text = "";
                Enabled = false;
            }
            _activeObject = obj;
        }

        public void Apply(IPersistent obj)
        {
            // With NullIfEmpty, an empty box becomes null. An untouched empty box started as "",
            // so that null still counts as a change and is written.
            string text = NullIfEmpty ? (Text == "" ? null : Text) : Text;
            if (obj != null && PropertyName != "" && PropertyName != null)
            {
                // Unchanged text is not written: an initial "abc" and a current "abc" skip
                // SetProperty.
                if (text != _initialText)
                {
                    ClassTools.SetProperty(obj, PropertyName, text);
                }
            }
        }

        /// <summary>
        /// Runs TextBox's own background painting with the given arguments; caller is not used.
        /// </summary>
        public void PaintBackground(Control caller, PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            Action<string> x = null;
            try
            {
                base.OnGotFocus(e);
                // Selecting the footer panel moves focus away from this box. The new value arrives
                // through the callback below, which turns null into an empty string.
                TelverenForm.Current.footerTelverenPanel.Select();
                if (x == null)
                    x = new Action<string>((string s) =>
                    {
                        Text = (s == null ? "" : s);
                    });
                KeyboardForm.GetValue(x, DisplayName, Text);
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TelverenTextBox
            // 
            this.Font = new System.Drawing.Font("Open Sans", 18F, System.Drawing.FontStyle.Regular);
            this.Size = new System.Drawing.Size(100, 36);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Explicit interface member mapped onto TextBox.ReadOnly. Setting it through the mapper
        /// also affects the Enabled check in the next Init call.
        /// </summary>
        bool IDataMapper.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }

        #endregion
    }
}
