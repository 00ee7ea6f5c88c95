/*
 * Label control that paints its own text: it word-wraps to the control width, aligns horizontally
 * and vertically, and can size itself to fit. Wrapped lines are cached in TextLines and recomputed
 * only after the text, the wrap setting or the size changes. Painting takes one of two paths. One
 * draws line by line with alignment and clip culling. The other, used when the label is opaque and
 * plain, clears an off-screen bitmap with BackColor, draws all lines at the top-left and copies
 * the bitmap to the screen.
 */
using Telveren;
using Telveren.Tools;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenLabel : TelverenControl
    {

        public TelverenHorizontalAlign HorizontalAlign { get; set; }
        public TelverenTextVerticalAlign VerticalAlign { get; set; }

        #region Private Members
        /// <summary>
        /// A 1×1 bitmap graphics created once in the static constructor and shared by all labels.
        /// </summary>
        public static System.Drawing.Graphics sm_graphics = null;
        #endregion

        /// <summary>
        /// Height of one line, refreshed from the font on each paint and by ConvertCrLf.
        /// </summary>
        private float lineHeight = 0;

        private bool autoSize = false;
        private bool disposed = false;

        private bool _WordWrap = true;

        /* WordWrap/LineBreaks */
        bool textChanged = true;
        /// <summary>
        /// Cache behind TextLines; textChanged marks it as stale.
        /// </summary>
        string[] _TextLines = new string[] { "" };

        static public System.Drawing.SolidBrush DisabledBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Gray);

        /* Screen Buffer */
        static System.Drawing.Bitmap sm_bitmap = null;
        /// <summary>
        /// Off-screen buffer for the fast paint path. It is recreated when the control size changes
        /// and released in Dispose.
        /// </summary>
        Bitmap bufferBmp = null;
        Graphics buffer = null;

        public TelverenLabel()
            : base()
        {
            StyleId = "label";
            AutoTranslate = true;
            WordWrap = true;
        }

        public TelverenLabel(string text)
            : this()
        {
            Text = text;
        }

        public TelverenLabel(string text, bool transparent)
            : this(text)
        {
            Transparent = transparent;
        }

        public TelverenLabel(string text, bool transparent, EventHandler clickEvent)
            : this(text, transparent)
        {
            Click += clickEvent;
        }

        public TelverenLabel(string text, bool transparent, EventHandler clickEvent, Font font)
            : this(text, transparent, clickEvent)
        {
            Font = font;
        }

        public TelverenLabel(string text, bool transparent, EventHandler clickEvent, Font font, Color foreColor)
            : this(text, transparent, clickEvent, font)
        {
            ForeColor = foreColor;
        }

        static TelverenLabel()
        {
            sm_bitmap = new Bitmap(1, 1);
            sm_graphics = Graphics.FromImage(sm_bitmap);
        }

        #region Clean-Up
        /// <summary>
        /// Frees the buffer bitmap and its graphics. The disposed flag stops a second call from
        /// repeating this, and nothing is freed in design mode.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed && (!Globals.DesignMode))
            {
                try
                {
                    if (buffer != null)
                    {
                        buffer.Dispose();
                        buffer = null;
                    }
                    if (bufferBmp != null)
                    {
                        bufferBmp.Dispose();
                        bufferBmp = null;
                    }
                }
                catch (Exception e)
                {
                    Globals.Logger.LogException(e);
                }
                disposed = true;
            }
        }
        #endregion

        #region Properties
        public bool AutoSize
        {
            get
            {
                return autoSize;
            }
            set
            {
                autoSize = value;
                // Only turning AutoSize on resizes at once; turning it off keeps the current size.
                if (AutoSize)
                    AdaptLabelSize();
            }
        }

        public bool WordWrap
        {
            get { return _WordWrap; }
            set
            {
                if (_WordWrap != value)
                {
                    _WordWrap = value;
                    textChanged = true;
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Line breaks are normalized before the comparison. Text that differs only in
                // line-break style leaves the label untouched and causes no repaint.
                string newValue = StringTools.NormalizeLineBreak(value);
                if (base.Text != newValue)
                {
                    base.Text = newValue;
                    textChanged = true;
                    if (AutoSize)
                        AdaptLabelSize();
                    Invalidate();
                }

            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Wrapping depends on Width, so any resize invalidates the cached lines.
            textChanged = true;
        }

        private string[] TextLines
        {
            get
            {
                if (textChanged)
                {
                    // Without word wrap the whole text becomes one entry, so LineCount is 1 even
                    // when the text contains line breaks.
                    _TextLines = WordWrap ? StringTools.Wrap(Text, this.Font, Width).ToArray() : new string[] { Text };
                    textChanged = false;
                }
                return _TextLines;
            }
        }

        #endregion

        /// <summary>
        /// Width becomes that of the widest cached line, and height the total from LineHeight. The
        /// Size assignment triggers OnResize, so the lines are re-wrapped to the new width on next
        /// use.
        /// </summary>
        public void AdaptLabelSize()
        {
            int resultWidth = 0;

            foreach (string line in TextLines)
            {
                resultWidth = Math.Max(StringTools.MeasureStringPixelLength(line, this.Font), resultWidth);
            }

            Size = new Size(resultWidth, LineHeight);
        }

        /// <summary>
        /// Total height of all lines, not of one: a "T" 18 pixels high with 3 lines gives 54.
        /// </summary>
        public int LineHeight
        {
            get
            {
                return StringTools.CalcPixelHeight("T", this.Font) * LineCount;
            }
        }

        public int LineCount
        {
            get
            {
                return TextLines.Count();
            }
        }

        /// <summary>
        /// Calculates the required width for this label based on its font
        /// </summary>
        /// <returns>width in pixels</returns>
        public int WidthToFont()
        {
            return StringTools.MeasureStringPixelLength(Text, this.Font);
        }

        /// <summary>
        /// The fast path applies only to an opaque label with no second back color and no
        /// background image, where clearing with BackColor reproduces the background. The CE
        /// simulation flag forces the slow path.
        /// </summary>
        private bool FastClear
        {
            get
            {
                return (!Globals.SimulateCeNotWorkingAtPC && !Transparent && (BackColor2 == null) && (BackgroundImage == null));
            }
        }

        protected override void DoPaintBackground(PaintEventArgs e)
        {
            // In fast mode the background is skipped here because DoPaint clears its buffer with
            // BackColor itself.
            if (!FastClear)
            {
                base.DoPaintBackground(e);
            }
        }

        protected override void DoPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            float lineYPosition = 0;

            lineHeight = graphics.MeasureString("T", this.Font).Height;

            // Lines whose top lies from one line above the clip top down to the clip bottom are
            // drawn. For example, clip Y 40, clip height 20 and line height 16 give a range of 24
            // to 60.
            int minVisibleY = e.ClipRectangle.Y - (int)lineHeight;
            int maxVisibleY = minVisibleY + e.ClipRectangle.Height + (int)lineHeight;

            // Middle centers the block of lines: height 100 with 3 lines of 16 gives (100-48)/2 =
            // 26. Bottom gives 52, and any other setting starts at 0.
            if (VerticalAlign == TelverenTextVerticalAlign.Middle)
            {
                lineYPosition = (Height - lineHeight * TextLines.Length) / 2;
            }

            if (VerticalAlign == TelverenTextVerticalAlign.Bottom)
            {
                lineYPosition = Height - lineHeight * TextLines.Length;
            }

            if (!FastClear)
            {
                foreach (string line in TextLines)
                {
                    if ((lineYPosition >= minVisibleY) && (lineYPosition <= maxVisibleY))
                    {
                        /* calculate X position */
                        float xpos = 0;
                        // Left alignment keeps x at 0. Center and right measure each line: width
                        // 200 and a 120-pixel line give 40 or 80.
                        if (HorizontalAlign == TelverenHorizontalAlign.Center)
                        {
                            SizeF size = graphics.MeasureString(line, this.Font);
                            xpos = (Width - size.Width) / 2;
                        }
                        else if (HorizontalAlign == TelverenHorizontalAlign.Right)
                        {
                            SizeF size = graphics.MeasureString(line, this.Font);
                            xpos = (Width - size.Width);
                        }
                        /* draw with appropriate color */
                        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.ForeColor))
                            graphics.DrawString(line, this.Font, Enabled ? brush : DisabledBrush, xpos, lineYPosition);
                    }

                    // Advances even for lines that are not drawn, so each position stays tied to
                    // its line index.
                    lineYPosition += lineHeight;
                }
            }
            else    // FastClear
            {
                // Lines are joined into one string and drawn at 0,0, so this path applies no
                // horizontal or vertical alignment offset.
                string lineString = "";
                foreach (string line in TextLines)
                {
                    lineString += (lineString == "" ? "" : System.Environment.NewLine) + line;
                    lineYPosition += lineHeight;
                }
                
                // A new buffer is made when none exists yet or when the control size no longer
                // matches the bitmap.
                if (buffer == null || bufferBmp.Size != Size)
                {
                    bufferBmp = new Bitmap(Width, Height);
                    buffer = Graphics.FromImage(bufferBmp);
                }
                /* clear */
                buffer.Clear(BackColor);
                /* draw with appropriate color */
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.ForeColor))
                    buffer.DrawString(lineString, this.Font, Enabled ? brush : DisabledBrush, 0, 0);
                /* blit */
                e.Graphics.DrawImage(bufferBmp, 0, 0);
            }
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Replaces line breaks in the text with backslashes and sets the given width, which clears
        /// the line cache through OnResize. The height is then set to the wrapped line count times
        /// the "T" height.
        /// </summary>
        public void ConvertCrLf(int referenceWidth)
        {
            string oldText = Text;
            lineHeight = StringTools.CalcPixelHeight("T", this.Font);

            if (Text.Contains(System.Environment.NewLine))
            {
                Text = Text.Replace(System.Environment.NewLine, "\\");
            }

            Width = referenceWidth;
            Height = (int)(TextLines.Length * lineHeight);
        }
    }
}
