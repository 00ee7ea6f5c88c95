/*
 * Builds one list row that shows each passed object in its own equal-width column of labels. The
 * first column is left aligned and the rest are right aligned. The second constructor runs the
 * first and then gives every label child an opaque background in the given color.
 * InitializeComponent creates the components container that Dispose releases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telveren.Gui.Controls;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// A list item that is meant to be put inside a gui list.
    /// </summary>
    public class TelverenListGridLabels : TelverenListItem
    {
        public List<TelverenLabel> Labels { get; set; }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor that is used to generate a list entry that displays
        /// each object in its own column.
        /// </summary>
        /// <param name="objects">The objects that are represented.</param>
        public TelverenListGridLabels(TelverenList owner, params object[] objects) : base(owner, objects)
        {
            InitializeComponent();

            Labels = new List<TelverenLabel>();

            // Uses integer division: a row 300 wide with 4 objects gives 75-pixel columns, and any
            // remainder is left empty. With no objects this divides by zero.
            var width = Width / objects.Length;
            var x = 0;
            bool first = true;
            foreach (var obj in objects)
            {
                // A null object becomes an empty cell, so later columns keep their positions.
                var lbl = GenerateLabel(obj != null ? obj.ToString() : "", false);
                // The fixed 40-pixel height replaces the height GenerateLabel set, and AutoFit
                // then sizes the row from it.
                lbl.Size = new System.Drawing.Size(width, 40);
                lbl.Location = new Point(x, 0);
                if (first)
                {
                    lbl.HorizontalAlign = TelverenHorizontalAlign.Left;
                    first = false;
                }
                else
                {
                    lbl.HorizontalAlign = TelverenHorizontalAlign.Right;
                }
                x += width;
                Labels.Add(lbl);
            }

            foreach (var label in Labels)
            {
                this.Controls.Add(label);
            }

            AutoFit();
        }

        public TelverenListGridLabels(TelverenList owner, Color backColor, params object[] objects) : this(owner, objects)
        {
            // Walks all child controls rather than Labels, so every TelverenLabel child is
            // recolored.
            foreach (Control c in Controls)
            {
                if (c is TelverenLabel)
                {
                    TelverenLabel label = (TelverenLabel)c;
                    label.Transparent = false;
                    label.BackColor = backColor;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }
    }
}
