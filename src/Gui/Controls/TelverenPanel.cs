using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a standard panel object
    /// </summary>
    public class TelverenPanel : TelverenControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenPanel"/> class.
        /// </summary>
        public TelverenPanel()
        {
            ReadOnly = false;
            Minimum = null;
            Maximum = null;
        }

        /// <summary>
        /// Gets or sets the operational ReadOnly property
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the minimum size of the panel.
        /// </summary>
        /// <value>The minimum.</value>
        public Size? Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum size of the panel.
        /// </summary>
        /// <value>The maximum.</value>
        public Size? Maximum { get; set; }

        /// <summary>
        /// Auto size to fit.
        /// </summary>
        public virtual void AutoFit()
        {
            Size current = new Size(Parent != null ? Parent.Width : 0, Parent != null ? Parent.Height : 0);
            current.Height = Minimum.HasValue ? (Minimum.Value.Height < current.Height ? current.Height : Minimum.Value.Height) : current.Height;
            current.Width = Minimum.HasValue ? ( Minimum.Value.Width < current.Width ? current.Width : Minimum.Value.Width) : current.Width;
            
            foreach (Control control in Controls)
            {
                if ((control is TelverenControl && ((TelverenControl)control).IsVisible) || !(control is TelverenControl))
                {
                    current.Width = Math.Max(current.Width, control.Location.X + control.Width);
                    current.Height = Math.Max(current.Height, control.Location.Y + control.Height);
                }
            }

            current.Height = Maximum.HasValue ? (Maximum.Value.Height > current.Height ? current.Height : Maximum.Value.Height) : current.Height;
            current.Width = Maximum.HasValue ? (Maximum.Value.Width > current.Width ? current.Width : Maximum.Value.Width) : current.Width;

            if (current != Size)
            {
                Size = current;
            }
        }

        /// <summary>
        /// Resets the locations of the contained controls to a contiguous state.
        /// </summary>
        public void ReLocate()
        {
            int top = -1;
            foreach (Control control in Controls)
            {
                top = top == -1 ? control.Location.Y : top;
                if ((control is TelverenControl && ((TelverenControl)control).IsVisible) || !(control is TelverenControl))
                {
                    control.Location = new Point(control.Location.X, top);
                    top = top + control.Height;
                }
            }

            AutoFit();
        }
    }
}
