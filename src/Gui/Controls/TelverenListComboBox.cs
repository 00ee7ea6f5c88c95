/*
 * Shows a key/value row bound to a named property of an object, with an arrow image on the right,
 * and lets the user pick a new value from a list. Value reads and writes that property through
 * ClassTools using PropertyName, and ValueStr turns it into the text of the value label. The
 * constructor builds the image first because the positions and sizes of both labels depend on it.
 * When clickable, a click on the row or the value label runs Clicked, which stores the chosen
 * value, refreshes the label and hands the value to the owning list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Input;
using Telveren.Tools;
namespace Telveren.Gui.Controls
{
    public class TelverenListComboBox<T> : TelverenListItem
    {
        public TelverenLabel KeyLabel { get; set; }
        public TelverenLabel ValueLabel { get; set; }
        public TelverenImage Image { get; set; }
        public IEnumerable<T> ValueList { get; set; }
        public string PropertyName { get; set; }
        public bool AutoTranslate { get; set; }

        public TelverenListComboBox(TelverenList owner, string title, object obj, string propertyName, IEnumerable<T> valueList, bool autoTranslate = false, bool clickable = true) : base(owner, obj)
        {
            this.PropertyName = propertyName;
            this.AutoTranslate = autoTranslate;
            this.ValueList = valueList;

            this.Image = new TelverenImage("linkArrow.png", "Resources");
            this.Image.AdaptImageSize();
            // Puts the image flush right: for example, a row 300 wide and an image 24 wide give x
            // = 276.
            this.Image.Location = new Point(base.Width - this.Image.Width, 0);

            this.KeyLabel = GenerateLabel(title, true);
            // ValueStr reads the bound property at this point, so Object and PropertyName must
            // already be set.
            this.ValueLabel = GenerateLabel(ValueStr, true);

            this.KeyLabel.Location = new Point(0, 0);
            this.KeyLabel.Height = this.Image.Height;
            this.KeyLabel.VerticalAlign = TelverenTextVerticalAlign.Middle;

            ValueLabel.Location = new Point(KeyLabel.Width, 0);
            // The value label fills the gap between the key label and the image: for example, 300
            // - (100 + 24) gives 176 pixels.
            ValueLabel.Size = new Size(base.Width - (KeyLabel.Width + Image.Width), this.Image.Height);
            ValueLabel.HorizontalAlign = TelverenHorizontalAlign.Right;
            ValueLabel.ForeColor = Color.FromArgb(7, 112, 176);

            this.Controls.Add(Image);
            this.Controls.Add(KeyLabel);
            this.Controls.Add(ValueLabel);

            // Runs after all three children are added, because AutoFit takes the row height from
            // the lowest child edge.
            AutoFit();
            if (clickable)
            {
                ValueLabel.Click += Clicked;
                this.Click += Clicked;
            }
        }

        public string ValueStr
        {
            get
            {
                // Returns null when the property resolves to null; GenerateLabel shows null text
                // as an empty string.
                return this.Value == null ? null : Value.ToString();
            }
        }

        public override object Value
        {
            get
            {
                return ClassTools.Resolve(Object, PropertyName);
            }
            set
            {
                ClassTools.SetProperty(Object, PropertyName, value);
            }
        }



        public void Clicked(object sender, EventArgs e)
        {
            try
            {
                // The current value is cast to T before the dialog opens. A null value with a
                // value-type T, or a value of another type, throws here. The catch below logs
                // that, and the property stays unchanged.
                this.Value = TelverenComboBoxOptionsForm.GetValue<T>(
                    "Auswahl",
                    ValueList,
                    (T)this.Value,
                    false,
                    AutoTranslate);
                ValueLabel.Text = ValueStr;
                // Passes the new value on to the owning list after the label shows it.
                Owner.SelectedItemsValue = Value;
                
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }
    }
}
