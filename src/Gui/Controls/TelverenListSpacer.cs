/*
 * Provides a non-selectable list row that draws a horizontal line in the given color across its
 * vertical middle.
 */
using System.Drawing;
using System.Windows.Forms;
using Telveren.Gui.Controls;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// A list item that is meant to be put inside a gui list.
    /// </summary>
    public class TelverenListSpacer : TelverenListItem
    {
        /// <summary>
        /// Static and shared by all spacers; a change affects only spacers created afterwards.
        /// </summary>
        public static int DefaultHeight = 11;

        public Pen Pen{ get; set; }
        public bool DrawLine { get; set; }

        public TelverenListSpacer(TelverenList owner, Color color) : base(owner, null)
        {
            this.Height = DefaultHeight;
            this.DrawLine = true;

            this.Pen = new Pen(color);
            // Clicks then never select the row, and the Selected setter does nothing.
            this.Selectable = false;
        }

        protected override void DoPaint(PaintEventArgs e)
        {
            base.DoPaint(e);

            if (DrawLine)
            {
                // Integer half: the default height of 11 puts the line at y = 5.
                var height = this.Height / 2;
                e.Graphics.DrawLine(Pen, 0, height, this.Width, height);
            }
        }
    }
}
