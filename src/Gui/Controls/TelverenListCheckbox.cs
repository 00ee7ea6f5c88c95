/*
 * Builds a list row that shows the item's text on the left and a checkbox at the right edge, with
 * the checkbox state serving as the row's Value.
 */
using System.Windows.Forms;
using System.Drawing;
using Telveren.Tools;

namespace Telveren.Gui.Controls
{
    public class TelverenListCheckbox : TelverenListItem
    {
        public TelverenLabel Label { get; set; }
        public TelverenCheckBox CheckBox { get; set; }

        public TelverenListCheckbox(TelverenList owner, object obj, bool autoTranslate, bool isChecked, TelverenCheckBox.TelverenCheckBoxHandler onChange = null)
            : base(owner, obj)
        {
            CheckBox = GenerateCheckBox();
            // The label is fitted to the width left of the checkbox minus a 10-pixel gap, e.g. a
            // 300-wide row with a 24-wide box gives 266.
            Label = GenerateFittedLabel(obj.ToString(), autoTranslate, new Size(this.Width - (CheckBox.Width + 10), owner.Size.Height), 16);

            CheckBox.Checked = isChecked;
            if (onChange != null)
            {
                CheckBox.StateChanged += onChange;
            }

            Label.Location = new Point(0, 3);
            Label.Size = new Size(this.Width - (CheckBox.Width + 10), Label.LineHeight);
            CheckBox.Location = new Point(this.Width - CheckBox.Width, 0);

            Controls.Add(Label);
            Controls.Add(CheckBox);
            AutoFit();
        }

        public override object Value
        {
            get
            {
                return CheckBox.Checked;
            }
            set
            {
                // Anything other than a boxed bool throws InvalidCastException.
                CheckBox.Checked = (bool)value;
            }
        }
    }
}
