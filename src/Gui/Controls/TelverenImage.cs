using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    /// <summary>
    /// Displays images.
    /// </summary>
    public class TelverenImage : TelverenControl
    {
        private System.Drawing.Image image;
        
        private bool paintAsBackground;

        bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenImage"/> class.
        /// </summary>
        public TelverenImage()
        {
            this.Image = null;
            this.PaintAsBackground = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenImage"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public TelverenImage(System.Drawing.Image image)
            : this()
        {
            this.Image = image;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelverenImage"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="resourceNamespace">The resource namespace.</param>
        public TelverenImage(string image, string resourceNamespace)
            : this()
        {
            this.Image = Resources.GetImage(image, resourceNamespace);
        }

        /// <summary>
        /// Gets or sets the (operational) Image property of the control
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return this.image; }
            set { this.image = value; }
        }

        /// <summary>
        /// Gets or sets the (operational) PaintAsBackground property of the control
        /// </summary>
        public bool PaintAsBackground
        {
            get { return this.paintAsBackground; }
            set { this.paintAsBackground = value; }
        }

        /// <summary>
        /// Sets the size of the image.
        /// </summary>
        public void AdaptImageSize()
        {
            if (this.Image != null)
            {
                this.Height = Image.Height;
                this.Width = Image.Width;
            }
        }

        /// <summary>
        /// Gets or sets the scaled image.
        /// </summary>
        /// <value>The scaled image.</value>
        public System.Drawing.Image ScaledImage { get; set; }

        /// <summary>
        /// Scales the image to the size of the control.
        /// </summary>
        public void ScaleImage()
        {
            if ((this.Image != null) && ((this.Height != Image.Height) || (this.Width != Image.Width)))
            {
                //not yet stretched, do so
                Bitmap image = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
                {
                    graphics.DrawImage(Image, new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                }

                if (ScaledImage != null)
                {
                    ScaledImage.Dispose();
                    ScaledImage = null;
                }

                ScaledImage = image;
                Image = image;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TelverenImage"/> class and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposed)
            {
                try
                {
                    if (ScaledImage != null)
                    {
                        ScaledImage.Dispose();
                        ScaledImage = null;
                    }
                }
                catch (Exception ex)
                { Globals.Logger.LogException(ex); }

                disposed = true;
            }
        }

        /// <summary>
        /// On paint event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void DoPaint(PaintEventArgs e)
        {
            if (!this.PaintAsBackground)
            {
                if (this.Image != null)
                {
                    ImageAttributes imageAttr = new ImageAttributes();
                    Rectangle destRect = new Rectangle(0, 0, this.Image.Width, this.Image.Height);

                    imageAttr.SetColorKey(Globals.TransparentColor, Globals.TransparentColor);
                    e.Graphics.DrawImage(this.Image, destRect, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imageAttr);

                    imageAttr.Dispose();
                }
            }
        }

        /// <summary>
        /// On paint background event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void DoPaintBackground(PaintEventArgs e)
        {
            if (this.PaintAsBackground && this.Image != null)
            {
                ImageAttributes imageAttr = new ImageAttributes();
                Rectangle destRect = new Rectangle(0, 0, this.Image.Width, this.Image.Height);

                imageAttr.SetColorKey(Globals.TransparentColor, Globals.TransparentColor);
                e.Graphics.DrawImage(this.Image, destRect, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imageAttr);

                imageAttr.Dispose();
            }
            else
            {
                base.DoPaintBackground(e);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return new Random().Next().ToString();
        }
    }
}
