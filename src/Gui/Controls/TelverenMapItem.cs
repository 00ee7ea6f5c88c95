/*
 * Abstract base for list rows that display one property of the owner list's persistent object as a
 * key label, a right-aligned value label and an arrow image. Value reads and writes that property
 * by name through ClassTools and raises ValueChanged after a write; subclasses supply the text
 * shown in ValueLabel and the editing done in ItemClick. Clicks on the row or on any of its three
 * parts go to one handler that filters them before calling ItemClick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Telveren.Tools;
using Telveren.Core.Data;

namespace Telveren.Gui.Controls
{
    public abstract class TelverenMapItem : TelverenListItem
    {
        #region Properties

        public string Title { get; set; }
        public string PropertyName { get; set; }
        public TelverenLabel KeyLabel { get; set; }
        public TelverenLabel ValueLabel { get; set; }
        public TelverenImage Image { get; set; }

        public event EventHandler ValueChanged
        {
            add { _ValueChanged += value; }
            remove { _ValueChanged -= value; }
        }

        /// <summary>
        /// Called only from ItemClickEvent, after its owner and position checks pass.
        /// </summary>
        protected abstract void ItemClick();
        private EventHandler _ValueChanged = null;

        #endregion

        public TelverenMapItem(TelverenList owner, string propertyName, string title, bool autoTranslateValue = true)
            : base(owner, null)
        {
            // Properties
            PropertyName = propertyName;
            Title = title;

            // Seperator image
            Image = new TelverenImage("linkArrow.png", "Resources");
            Image.AdaptImageSize();
            Image.Location = new Point(this.Width - Image.Width, 0);

            // Key Label
            KeyLabel = GenerateLabel(title, true, 16);
            // autoTranslateValue controls whether the value text is translated, while the key
            // label is always translated.
            ValueLabel = GenerateLabel("", autoTranslateValue, 16);

            // Position
            KeyLabel.Location = new Point(0, 0);
            KeyLabel.Height = Image.Height;
            KeyLabel.Width = 250;
            KeyLabel.VerticalAlign = TelverenTextVerticalAlign.Middle;

            ValueLabel.Location = new Point(KeyLabel.Width, 0);
            // The value label fills the gap between the fixed 250-pixel key label and the image,
            // e.g. a 480-wide row with a 30-wide image leaves 200.
            ValueLabel.Size = new System.Drawing.Size(this.Width - (KeyLabel.Width + Image.Width), Image.Height);
            ValueLabel.HorizontalAlign = TelverenHorizontalAlign.Right;

            ValueLabel.ForeColor = Color.FromArgb(7, 112, 176);

            // Add components
            Controls.Add(Image);
            Controls.Add(KeyLabel);
            Controls.Add(ValueLabel);

            AutoFit();

            this.Click += new EventHandler(ItemClickEvent);
            Image.Click += new EventHandler(ItemClickEvent);
            KeyLabel.Click += new EventHandler(ItemClickEvent);
            ValueLabel.Click += new EventHandler(ItemClickEvent);
        }

        public IPersistent PersistentObject
        {
            get
            {
                return Owner != null ? Owner.PersistentObject : null;
            }
        }

        public override object Value
        {
            get
            {
                // Without an owner or persistent object the value is null.
                if (PersistentObject == null) return null;
                else return ClassTools.Resolve(PersistentObject, PropertyName);
            }
            set
            {
                object old = Value;
                if (PersistentObject != null)
                {
                    // Writes are dropped, and ValueChanged is not raised, when there is no
                    // persistent object.
                    ClassTools.SetProperty(PersistentObject, PropertyName, value);
                    EventHandler handler = _ValueChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void ItemClickEvent(object sender, EventArgs e)
        {
            try
            {
                if (Owner.PerformClickEvent)
                {
                    // Ignores clicks in the leftmost NonClickAreaPercent of the width: at 20
                    // percent of a 400-wide row, only an X of 80 or more opens the editor.
                    if (PointToClient(Control.MousePosition).X >= (Globals.NonClickAreaPercent * this.Width) / 100)
                    {
                        ItemClick();
                    }
                }
            } catch (Exception exc)
            {
                Globals.Logger.LogException(exc);
            }
        }
    }
}
