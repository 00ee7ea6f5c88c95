/*
 * Implements a clickable button that draws a background image and backslash-separated lines of
 * text, and shows a pressed state by swapping ImagePath to a "Pressed" variant on mouse down and
 * back on mouse up. When there is no image path, it rotates Angle by 180 degrees instead. OnClick
 * drops any click that comes within 25 ms of the last accepted click on this button or on any
 * button registered through AddSharedBlock. Each override logs its exceptions instead of letting
 * them propagate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Defines a standard button
    /// </summary>
    public class TelverenButton : TelverenControl
    {
        /// <summary>
        /// Gets or sets the Image property
        /// </summary>
        public System.Drawing.Image Image { get; set; }

        /// <summary>
        /// Gets the PressedImagePath property
        /// </summary>
        /// <value>The pressed image path.</value>
        public string PressedImagePath
        {
            get
            {
                string result = null;
                if (!string.IsNullOrEmpty(ImagePath))
                {
                    string[] imagePathElements = ImagePath.Split('.');
                    // Puts "Pressed" before the extension unless the name already ends with it,
                    // e.g. "Resources.Buttons.bigButton.png" gives
                    // "Resources.Buttons.bigButtonPressed.png", while "bigButtonPressed.png" is
                    // returned unchanged.
                    if (imagePathElements[imagePathElements.Length - 2].EndsWith("Pressed"))
                    {
                        result = ImagePath;
                    }
                    else
                    {
                        result = string.Join(".", ImagePath.Split('.').Take(imagePathElements.Length - 1).ToArray()) + "Pressed." + imagePathElements[imagePathElements.Length - 1];
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the UnpressedImagePath property
        /// </summary>
        /// <value>The unpressed image path.</value>
        public string UnpressedImagePath
        {
            get
            {
                string result = null;
                if (!string.IsNullOrEmpty(ImagePath))
                {
                    result = ImagePath;
                    // Replace is repeated until nothing matches, so stacked suffixes are stripped
                    // too: "xPressedPressed.png" becomes "xPressed.png" and then "x.png".
                    while (result.IndexOf("Pressed.") != -1)
                    {
                        result = result.Replace("Pressed.", ".");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the operational ButtonStyle property of the control
        /// </summary>
        /// <value>The operational button style.</value>
        public TelverenButtonStyle ButtonStyle { get; set; }

        /// <summary>
        /// Gets or sets the operational TextHAlign property of the control
        /// </summary>
        /// <value>The OprTextHAlign</value>
        public TelverenHorizontalAlign TextHAlign { get; set; }

        /// <summary>
        /// Gets or sets the operational TextVAlign property of the control
        /// </summary>
        /// <value>The OprTextVAlign</value>
        public TelverenTextVerticalAlign TextVAlign { get; set; }

        /// <summary>
        /// Gets or sets the operational AlignDivisor property of the control
        /// </summary>
        /// <value>The OprAlignDivisor</value>
        public float AlignDivisor { get; set; }

        /// <summary>
        /// Measures time since the last accepted click; it runs from construction, so the first
        /// click can pass the 25 ms check.
        /// </summary>
        private Stopwatch lastClick = new Stopwatch();
        /// <summary>
        /// Buttons whose recent clicks also suppress this button's clicks; the link is one-way
        /// unless each button adds the other.
        /// </summary>
        private List<TelverenButton> sharedBlock = new List<TelverenButton>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenButton"/> class.
        /// </summary>
        public TelverenButton()
        {
            ButtonStyle = TelverenButtonStyle.Default;
            TextHAlign = TelverenHorizontalAlign.Center;
            TextVAlign = TelverenTextVerticalAlign.Middle;
            AlignDivisor = 1.5F;

            StyleId = "button";

            AutoTranslate = true;

            // Starting here lets the first click pass without a prior Reset.
            lastClick.Start();
        }

        /// <summary>
        /// On got focus event
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            try
            {
                base.OnGotFocus(e);

                // Hands focus on to the owning form when there is one.
                if (TelverenForm != null)
                {
                    TelverenForm.Focus();
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// On mouse down event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(e);

                if (Enabled)
                {
                    // A disabled button keeps its image and angle but is still refreshed.
                    if (!string.IsNullOrEmpty(PressedImagePath))
                    {
                        // Called before ImagePath changes, as is done again on mouse up.
                        IncrementContentId();
                        ImagePath = PressedImagePath;
                    }
                    else
                    {
                        // Paired with the 180-degree turn in OnMouseUp, so a press and release add
                        // 360 degrees in total.
                        Angle = Angle + 180;
                    }
                }

                this.Refresh();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// On click event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                // Takes the smallest elapsed time across this button and its linked buttons, so a
                // recent click on any of them blocks this one.
                long lastClickTime = lastClick.ElapsedMilliseconds;
                foreach (TelverenButton linkedButton in sharedBlock)
                {
                    lastClickTime = (Math.Min(lastClickTime, linkedButton.lastClick.ElapsedMilliseconds));
                }

                if (lastClickTime > 25)
                {
                    // Reset stops the stopwatch at zero, so any click raised on this button while
                    // the handler runs reads 0 ms and is dropped. Start then counts from the end
                    // of the handler.
                    lastClick.Reset();
                    base.OnClick(e);
                    lastClick.Start();
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// On mouse up event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);
                // Unlike mouse down, this does not check Enabled.
                if (!string.IsNullOrEmpty(UnpressedImagePath))
                {
                    IncrementContentId();
                    ImagePath = UnpressedImagePath;
                }
                else
                {
                    Angle = Angle + 180;
                }

                this.Refresh();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// On paint event
        /// </summary>
        /// <param name="e">>Event arguments</param>
        protected override void DoPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Draws BackgroundImage, not the Image property, stretched over the whole control,
            // with Globals.TransparentColor made transparent.
            if (!string.IsNullOrEmpty(ImagePath) && ButtonStyle != TelverenButtonStyle.Text)
            {
                using (ImageAttributes imageAttr = new ImageAttributes())
                {
                    imageAttr.SetColorKey(Globals.TransparentColor, Globals.TransparentColor);
                    Rectangle destRect = new Rectangle(0, 0, Width, Height);
                    e.Graphics.DrawImage(BackgroundImage, destRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAttr);
                }
            }

            if (ButtonStyle != TelverenButtonStyle.Image)
            {
                // Each backslash starts a new line, and every line is given the height measured
                // for "T".
                string[] strings = Text.Split('\\');
                float lineHeight = g.MeasureString("T", Font).Height;
                float y = 0;
                if (TextVAlign == TelverenTextVerticalAlign.Middle)
                {
                    // Centres the block of lines, e.g. Height 60, lineHeight 20 and two lines give
                    // y = 10.
                    y = (Height - (lineHeight * strings.Length)) / 2;
                }

                if (TextVAlign == TelverenTextVerticalAlign.Bottom)
                {
                    y = Height - (lineHeight * strings.Length);
                }

                foreach (string text in strings)
                {
                    SizeF size = g.MeasureString(text, Font);
                    float x = 0;
                    if (TextHAlign == TelverenHorizontalAlign.Center)
                    {
                        // AlignDivisor sets what share of the free width lies left of the text.
                        // With 1.5, ImageAndText puts 1/1.5 = 2/3 of it on the left. TextAndImage
                        // divides by 1/(1.5-1)+1 = 3, giving 1/3. The two shares always add up to
                        // one, e.g. Width 120 and text 60 give x = 40 or x = 20.
                        if (ButtonStyle == TelverenButtonStyle.ImageAndText)
                        {
                            x = (Width - size.Width) / AlignDivisor;
                        }
                        else if (ButtonStyle == TelverenButtonStyle.TextAndImage)
                        {
                            x = (Width - size.Width) / ((1 / (AlignDivisor - 1)) + 1);
                        }
                        else
                        {
                            x = (Width - size.Width) / 2;
                        }
                    }
                    else if (TextHAlign == TelverenHorizontalAlign.Right)
                    {
                        // Left alignment keeps the x = 0 set above.
                        x = Width - size.Width;
                    }

                    if (Enabled)
                    {
                        using (SolidBrush brush = new SolidBrush(ForeColor))
                        {
                            g.DrawString(text, Font, brush, x, y);
                        }
                    }
                    else
                    {
                        // Disabled buttons draw their text in gray instead of ForeColor.
                        using (SolidBrush brush = new SolidBrush(Color.Gray))
                        {
                            g.DrawString(text, Font, brush, x, y);
                        }
                    }

                    y += lineHeight;
                }
            }
        }

        /// <summary>
        /// Adds the shared block.
        /// </summary>
        /// <param name = "element">The element.</param>
        public void AddSharedBlock(TelverenButton element)
        {
            // Adds the element to this button's list only; duplicates are not checked.
            sharedBlock.Add(element);
        }
    }
}
