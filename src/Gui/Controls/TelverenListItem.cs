/*
 * Base row for a TelverenList. It keeps the owner list, the represented object and a virtual Value
 * that subclasses override. Selection is held by the owner: Selected compares Owner.SelectedItem
 * with this row. Clicks on the row, or on any label made by GenerateLabel or GenerateFittedLabel,
 * toggle the selection through OnItemClick. The Generate* helpers build styled child controls;
 * subclasses add them to Controls and then call AutoFit to size the row. Owner must be non-null
 * when the constructor runs, since width and back color are read from it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Telveren.Gui.Controls;
using Telveren.Tools;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// A list item that is meant to be put inside a gui list.
    /// </summary>
    public class TelverenListItem : TelverenControl
    {
        // OBJECT

        public TelverenList Owner{ get; set; }
        /// <summary>
        /// The object that is represented in the list.
        /// </summary>
        public object Object{ get; set; }
        public virtual object Value{ get; set; }
        /// <summary>
        /// A public field, applied on both sides by the constructor and AutoFit, so the row is 20
        /// pixels narrower than the owner by default.
        /// </summary>
        public int Padding = 10;
        public bool Selectable { get; set; }

        /// <summary>
        /// Constructor that is used to generate a list entry that displays an
        /// object.
        /// </summary>
        /// <param name="obj">The object that is represented.</param>
        public TelverenListItem(TelverenList owner, object obj)
        {
            this.Owner = owner;
            this.Object = obj;

            // For example, an owner 400 wide gives a row 380 wide, placed at x = 10.
            this.Width = Owner.Width - Padding * 2;
            // A starting height only; AutoFit later replaces it with the height of the content.
            this.Height = 12;

            this.Location = new Point(Padding, 0);

            // Registered before any custom handler, so the three-argument constructor's handler
            // runs after the selection toggle.
            this.Click += OnItemClick;

            this.Selectable = true;

            BackColor = owner.BackColor;
        }

        /// <summary>
        /// Constructor that is used to generate a list entry that displays an
        /// object and that triggers a custom click-event handler.
        /// </summary>
        /// <param name="obj">The object that is represented.</param>
        /// <param name="click">The click-event handler that is to be executed.</param>
        public TelverenListItem(TelverenList owner, object obj, EventHandler click)
            : this(owner, obj)
        {
            this.Click += click;
        }

        /// <summary>
        /// If the type of entry is selectable, it will no be set and marked
        /// as selected. If the entry is already selected, the selection is
        /// cleared.
        /// </summary>
        public void OnItemClick(object sender, EventArgs e)
        {
            try
            {
                // Selection changes only when the row is Selectable, the owner allows selectable
                // items and the owner's click handling is on; otherwise a click leaves the
                // selection alone.
                if (Selectable && Owner.SelectableItems && Owner.PerformClickEvent)
                {
                    // Clicking the selected row clears the owner's selection, and clicking any
                    // other row makes it the selected row.
                    if (Selected)
                    {
                        Owner.SelectedItem = null;
                    }
                    else
                    {
                        Owner.SelectedItem = this;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }



        // GUI

        /// <summary>
        /// Determines whether this entry is selected.
        /// The color will change depending on the value that is entered.
        /// </summary>
        public bool Selected
        {
            get
            {
                // The getter only asks the owner. The setter stores nothing and only repaints this
                // row, and only when Selectable.
                return Owner.SelectedItem == this;
            }
            set
            {
                if (Selectable)
                {
                    // A selected row turns opaque so its SkyBlue background is painted;
                    // deselecting restores transparency and the owner's color.
                    this.Transparent = !value;

                    if (value)
                    {
                        this.BackColor = Color.SkyBlue;
                    }
                    else
                    {
                        this.BackColor = Owner.BackColor;
                    }

                    this.Refresh();
                }
            }
        }

        protected override void DoPaintBackground(PaintEventArgs e)
        {
            base.DoPaintBackground(e);
        }

        public TelverenLabel GenerateLabel(string s, bool autoTranslate, int fontSize = 16, string property = null)
        {
            var label = new TelverenLabel();

            label.AutoTranslate = autoTranslate;
            label.Text = s == null ? "" : s;
            label.Transparent = true;
            label.Font = new Font("Open Sans", fontSize, FontStyle.Regular);
            label.ForeColor = Color.Black;
            label.ControlAlign = TelverenHorizontalAlign.Left;
            // Width comes from the rendered text width; height is 30 plus the owner's margin.
            label.Size = new System.Drawing.Size(label.WidthToFont(), 30 + Owner.Margin);
            label.VerticalAlign = TelverenTextVerticalAlign.Middle;
            // Clicking the text selects the row just as clicking the row does.
            label.Click += OnItemClick;

            return label;
        }

        public TelverenLabel GenerateFittedLabel(string s, bool autoTranslate, Size parentSize, int fontSize = 16)
        {
            var label = new TelverenLabel();

            // Translates up front because the wrapping below must measure the final text.
            // AutoTranslate stays false while Text is set and is only restored afterwards.
            string text = s == null ? "" : autoTranslate ? Globals.Translator.Translate(s) : s;

            label.AutoTranslate = false;

            label.Transparent = true;
            label.Font = new Font("Open Sans", fontSize, FontStyle.Regular);
            label.ForeColor = Color.Black;
            label.ControlAlign = TelverenHorizontalAlign.Left;

            // One line's height is measured from a single "T" in the label's font.
            int height = StringTools.CalcPixelHeight("T", label.Font);
            int lineCount = 0;

            var wordList = StringTools.Wrap(text, label.Font, parentSize.Width);

            

            // Rejoins the wrapped lines with newlines. For example, three lines give two newlines,
            // lineCount 3 and a label height of 3 times the line height.
            text = "";
            bool isFirst = true;
            foreach (var line in wordList)
            {
                if (!isFirst)
                {
                    text += System.Environment.NewLine;
                }
                else
                {
                    isFirst = false;
                }

                text += line;
                lineCount++;
            }

            label.Text = text;
            label.AutoTranslate = autoTranslate;

            // Takes the full parent width; the height grows with the number of wrapped lines.
            label.Size = new System.Drawing.Size(parentSize.Width, lineCount * height);
            label.Click += OnItemClick;

            return label;
        }

        public TelverenLink GenerateLink(string s)
        {
            var link = new TelverenLink();

            link.AutoTranslate = false;
            link.Text = s;
            link.Transparent = true;
            link.Font = new Font("Open Sans", 16, FontStyle.Regular);
            link.ControlAlign = TelverenHorizontalAlign.Left;
            // The width is measured through a temporary TelverenLabel built with the link's text
            // and font. The link gets no OnItemClick handler.
            link.Size = new System.Drawing.Size(
                new TelverenLabel(
                    s,
                    false,
                    null,
                    link.Font
                ).WidthToFont(),
                30 + Owner.Margin
            );
            link.TextHAlign = TelverenHorizontalAlign.Left;

            return link;
        }

        public TelverenCheckBox GenerateCheckBox()
        {
            var checkBox = new TelverenCheckBox();

            checkBox.ControlAlign = TelverenHorizontalAlign.Right;

            return checkBox;
        }

        public TelverenButton GenerateButton(string s)
        {
            var button = new TelverenButton();


            button.Width = 32;
            button.Height = 32;
            button.Transparent = false;
            button.Text = s;

            return button;
        }

        public TelverenImage GenerateImage(string s, int Width, int height)
        {
            var image = new TelverenImage();


            image.Width = Width;
            image.Height = height;
            image.Text = s;
            image.ImagePath = s;

            return image;
        }

        public void AutoFit()
        {
            // Starts from zero so the row can also shrink, then keeps the lowest bottom edge. For
            // example, children ending at 30 and 44 give 44, and a row with no children gets
            // height 0.
            this.Height = 0;

            foreach (Control control in this.Controls)
            {
                this.Height = Math.Max(this.Height, control.Location.Y + control.Height);
            }

            // Resets the width every time, which overrides any width a subclass set before calling
            // this.
            this.Width = Owner.Width - Padding * 2;
        }
    }
}
