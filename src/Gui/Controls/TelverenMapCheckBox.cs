/*
 * Shows a labelled checkbox row bound to a boolean property, named by PropertyName, on the owner
 * list's persistent object. Reads and writes go through ClassTools against Owner.PersistentObject,
 * so without an owner or persistent object the box reads as unchecked and changes are not stored.
 * Toggling the box writes the property, raises ValueChanged, passes the value to
 * Owner.SelectedItemsValue and then re-syncs the box from the stored property.
 */
using System;
using System.Drawing;
using Telveren.Tools;
using Telveren.Core.Data;
using Telveren.Gui.Controls;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenMapCheckBox : TelverenListItem
    {
        #region Properties

        public TelverenLabel Label { get; set; }
        public TelverenCheckBox CheckBox { get; set; }
        public string Title { get; set; }
        public string PropertyName { get; set; }

        private EventHandler _ValueChanged { get; set; }
        public event EventHandler ValueChanged
        {
            add { _ValueChanged += value; }
            remove { _ValueChanged -= value; }
        }

        #endregion

        public TelverenMapCheckBox(TelverenList owner, string propertyName, string title)
            : base(owner, null)
        {
            // store information
            Title = title;
            PropertyName = propertyName;

            // create elements
            Label = GenerateLabel(title, true, 16);
            CheckBox = GenerateCheckBox();
            // The arrow image is not added to the row; its Height sets the height used to size the
            // label and centre the checkbox.
            TelverenImage Image = new TelverenImage("linkArrow.png", "Resources");
            Image.AdaptImageSize();

            // get first value
            Checked = BoolValue;
            // The handler is attached only after the initial state has been read from the
            // property, so that load does not go through Changed.
            CheckBox.StateChanged += new TelverenCheckBox.TelverenCheckBoxHandler(Changed);

            // set location
            Label.Location = new Point(0, 3);
            Label.Size = new Size(this.Width - (CheckBox.Width), Image.Height);
            // Centres the checkbox vertically, e.g. a 40-high image and a 24-high box give a top
            // of 8.
            CheckBox.Location = new Point(this.Width - CheckBox.Width, (Image.Height - CheckBox.Height) / 2);

            // add items
            Controls.Add(Label);
            Controls.Add(CheckBox);

            AutoFit();
        }

        // Shortcut for CheckBox.Checked
        public bool Checked
        {
            get
            {
                return CheckBox.Checked;
            }
            set
            {
                CheckBox.Checked = value;
            }
        }

        public IPersistent PersistentObject
        {
            get
            {
                return Owner != null ? Owner.PersistentObject : null;
            }
        }

        public bool BoolValue
        {
            get
            {
                // Null, as from a missing persistent object, reads as false; a non-null value that
                // is not a bool throws InvalidCastException.
                return Value != null && (bool)Value;
            }
        }

        public override object Value
        {
            get
            {
                try
                {
                    if (PersistentObject == null) return null;
                    else return ClassTools.Resolve(PersistentObject, PropertyName);
                }
                catch (Exception exc)
                {
                    Globals.Logger.LogException(exc);
                    // A failed lookup is logged and reported as false instead of propagating.
                    return false;
                }
            }
            set
            {
                // Without a persistent object the assignment is dropped and ValueChanged is not
                // raised.
                if (PersistentObject != null)
                {
                    ClassTools.SetProperty(PersistentObject, PropertyName, value);
                    EventHandler handler = _ValueChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        public override void Refresh()
        {
            bool v = BoolValue;
            // The checkbox is changed and redrawn only when the stored value and the box differ,
            // e.g. after a write that could not be stored.
            if (v != Checked)
            {
                Checked = v;
                base.Refresh();
            }
        }

        private void Changed(object sender, EventArgs e)
        {
            Value = Checked;
            Owner.SelectedItemsValue = Value;
            Refresh();
        }
    }
}
