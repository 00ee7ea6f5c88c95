/*
 * Stacks rows of controls from top to bottom inside the scroll panel. Each Add call lays out one
 * row at the running height _nextHeight, placing left-, center- or right-aligned controls, and
 * widens the panel if the row is wider. It then moves _nextHeight past the row, an optional
 * one-pixel black separator and the margins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    [Obsolete]
    public class TelverenScrollableList : TelverenScrollable
    {
        public TelverenScrollableList()
            : base()
        {
            InitializeComponent();

            // All three margins start at 10 pixels.
            MarginBetween = MarginBottom = MarginTop = 10;
        }

        #region MarginTop
        private int _MarginTop { get; set; }

        public int MarginTop
        {
            get { return _MarginTop; }
            set { _MarginTop = value; }
        }
        #endregion

        #region MarginBottom
        private int _MarginBottom { get; set; }

        public int MarginBottom
        {
            get { return _MarginBottom; }
            set { _MarginBottom = value; }
        }
        #endregion

        #region MarginBetween
        private int _MarginBetween { get; set; }

        public int MarginBetween
        {
            get { return _MarginBetween; }
            set { _MarginBetween = value; }
        }
        #endregion

       
        /// <summary>
        /// Top of the next row. A value of 0 means nothing has been added yet, so the first row
        /// starts at MarginTop.
        /// </summary>
        private int _nextHeight;
        private int _lineWidth;

        #region Seperator
        private bool _Seperator { get; set; }

        public bool Seperator
        {
            get { return _Seperator; }
            set { _Seperator = value; }
        }
        #endregion

        /// <summary>
        /// Right-aligned controls fill leftwards from the panel's width at entry, centered ones use
        /// the current Width, and the others pack from x = 0. The running width grows for every
        /// control, whatever its alignment. With margins of 10 and row heights 30 and 40, the first
        /// row sits at y = 10, the separator at 60 and the next row at 70.
        /// </summary>
        public void Add(List<TelverenControl> controls)
        {
            TelverenLine line = new TelverenLine();

            int maxHeight = 0;
            int width = 0;
            int removeWidth = Width;
            _nextHeight = _nextHeight == 0 ? MarginTop : _nextHeight;

            foreach (TelverenControl control in controls)
            {
                if (control.ControlAlign == TelverenHorizontalAlign.Right)
                {
                    // removeWidth keeps the width read before the loop, so right-aligned controls
                    // ignore any growth within this row.
                    removeWidth = removeWidth - (control.Width + MarginBetween);
                    control.Location = new Point(removeWidth, _nextHeight);
                }
                else if (control.ControlAlign == TelverenHorizontalAlign.Center)
                {
                    control.Location = new Point((Width - control.Width) / 2, _nextHeight);
                }
                else
                {
                    control.Location = new Point(width, _nextHeight);
                }
                width += control.Width + MarginBetween;
                maxHeight = Math.Max(maxHeight, control.Height);

                // The panel only grows here, and width includes a trailing MarginBetween.
                Width = Math.Max(Width, width);

                base.Add(control);
            }

            line.Height = 1;

            _nextHeight += maxHeight + MarginBottom;

            if (Seperator)
            {
                line.BackColor = Color.Black;
                line.Location = new Point(0, _nextHeight);
                line.Width = Width;
                _lineWidth = line.Width;
                base.Add(line);
            }

            // MarginTop is added whether or not a separator was drawn.
            _nextHeight += MarginTop;
        }

        /// <summary>
        /// Puts a single control on its own row.
        /// </summary>
        public void Add(TelverenControl control)
        {
            Add(new List<TelverenControl>() { control });
        }

        #region Dispose
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }
}
