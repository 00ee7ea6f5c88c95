using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a split button
    /// </summary>
    public class TelverenButtonSplit : TelverenButton
    {
        private TelverenLabel UpperLabel { get; set; }
        
        private TelverenLabel LowerLabel { get; set; }
        
        /// <summary>
        /// Gets or sets the upper label text.
        /// </summary>
        /// <value>The upper label text.</value>
        public string UpperLabelText
        {
            get
            {
                return UpperLabel.Text;
            }

            set
            {
                UpperLabel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower label text.
        /// </summary>
        /// <value>The lower label text.</value>
        public string LowerLabelText
        {
            get
            {
                return LowerLabel.Text;
            }

            set
            {
                LowerLabel.Text = value;
            }
        }

        /// <summary>
        /// On mouse down event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(e);

                UpperLabel.Refresh();
                LowerLabel.Refresh();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Mouse up event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        public void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);

                UpperLabel.Refresh();
                LowerLabel.Refresh();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// On click event
        /// </summary>
        /// <param name="sender">>Sender object</param>
        /// <param name="e">Event arguments</param>
        public void OnClick(object sender, EventArgs e)
        {
            try
            {
                base.OnClick(e);
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Triggers when the control is resized.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpperLabel.Size = new Size(Width, Height / 2);
            LowerLabel.Location = new Point(0, (Height / 2) + 5);
            LowerLabel.Size = new Size(Width, (Height / 2) + 5);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenButtonSplit"/> class.
        /// </summary>
        public TelverenButtonSplit()
        {
            UpperLabel = new TelverenLabel();
            UpperLabel.Location = new Point(0, 5);
            UpperLabel.ForeColor = Color.White;
            UpperLabel.HorizontalAlign = TelverenHorizontalAlign.Center;
            UpperLabel.Font = new System.Drawing.Font("Open Sans", 17F, System.Drawing.FontStyle.Bold);
            UpperLabel.Transparent = true;
            UpperLabel.Parent = this;
            UpperLabel.MouseDown += OnMouseDown;
            UpperLabel.MouseUp += OnMouseUp;
            UpperLabel.Click += OnClick;

            LowerLabel = new TelverenLabel();
            LowerLabel.ForeColor = Color.White;
            LowerLabel.HorizontalAlign = TelverenHorizontalAlign.Center;
            LowerLabel.Font = new System.Drawing.Font("Open Sans", 12F, System.Drawing.FontStyle.Regular);
            LowerLabel.Transparent = true;
            LowerLabel.Parent = this;
            LowerLabel.MouseDown += OnMouseDown;
            LowerLabel.MouseUp += OnMouseUp;
            LowerLabel.Click += OnClick;

            this.Controls.Add(UpperLabel);
            this.Controls.Add(LowerLabel);
        }
    }
}
