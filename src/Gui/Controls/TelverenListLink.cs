/*
 * Shows a key label on the left, a link with the value and an arrow picture on the right. The
 * given click handler is attached to the row, the link and the picture. The key label reaches only
 * OnItemClick, which GenerateLabel attached.
 */
using System;
using System.Windows.Forms;
using Telveren.Gui.Controls;
using Telveren.Gui.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenListLink : TelverenListItem
    {
        public TelverenLabel KeyLabel { get; set; }
        public TelverenLink ValueLabel { get; set; }

        public TelverenListLink(TelverenList owner, string key, string value, EventHandler clickEvent) : base(owner, key)
        {
            // Uses the full owner width for layout; AutoFit below resets the width to the owner
            // width minus padding.
            base.Width = owner.Width;

            KeyLabel = GenerateLabel(key, true);

            ValueLabel = GenerateLink(value);

            KeyLabel.Location = new System.Drawing.Point(0, 3);
            ValueLabel.Location = new System.Drawing.Point((base.Width - ValueLabel.Width) / 2, 0);

            var pb = new TelverenPictureBox();
            pb.ImagePath = "Resources.linkArrow.png";

            KeyLabel.Size = new System.Drawing.Size(KeyLabel.WidthToFont(), KeyLabel.LineHeight);
            pb.Size = new System.Drawing.Size(pb.BackgroundImage.Width, pb.BackgroundImage.Height);

            pb.Location = new System.Drawing.Point(base.Width - (pb.Width + 30), 0);
            // The link width is based on the width of a newly created TelverenForm, not this row:
            // form width minus (link x + picture width + 50).
            ValueLabel.Size = new System.Drawing.Size(new TelverenForm().Width - (ValueLabel.Location.X + pb.Width + 50), ValueLabel.Height);

            Controls.Add(KeyLabel);
            Controls.Add(ValueLabel);
            Controls.Add(pb);

            AutoFit();

            this.Click += clickEvent;
            ValueLabel.Click += clickEvent;
            pb.Click += clickEvent;
        }
    }
}
