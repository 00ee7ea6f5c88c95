using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telveren.Gui.Controls
{
    public class TelverenPictureBox : TelverenControl
    {
        #region Properties
        public Color? TransparentColor { get; set; }

        public PictureSizeMode SizeMode { get; set; }
        #endregion

        #region Enum
        public enum PictureSizeMode
        {
            // Summary:
            //     The image is placed in the upper-left corner of the System.Windows.Forms.PictureBox.
            //     The image is clipped if it is larger than the System.Windows.Forms.PictureBox
            //     it is contained in.
            Original,
            //
            // Summary:
            //     The image within the System.Windows.Forms.PictureBox is stretched or shrunk
            //     to fit the size of the System.Windows.Forms.PictureBox.
            Fill,
            //
            // Summary:
            //     The image is displayed in the center if the System.Windows.Forms.PictureBox
            //     is larger than the image. If the image is larger than the System.Windows.Forms.PictureBox,
            //     the picture is placed in the center of the System.Windows.Forms.PictureBox
            //     and the outside edges are clipped.
            Center,
        }
        #endregion

        #region Constructors
        public TelverenPictureBox()
            : base()
        {
            TransparentColor = Color.White;
            SizeMode = PictureSizeMode.Original;
        }
        #endregion

        #region Methods
        protected override void DoPaintBackground(PaintEventArgs e)
        {
            base.DoPaintBackground(e);
            if (!String.IsNullOrEmpty(ImagePath))
            {
                System.Drawing.Imaging.ImageAttributes image_attributes = new System.Drawing.Imaging.ImageAttributes();
                Rectangle dest_rectangle;
                Image source_image = BackgroundImage;

                if (SizeMode == PictureSizeMode.Fill)
                {
                    dest_rectangle = new Rectangle(0, 0, Width, Height);
                }
                else if (SizeMode == PictureSizeMode.Center)
                {
                    int left = (Width - source_image.Width) / 2;
                    int top = (Height - source_image.Height) / 2;
                    dest_rectangle = new Rectangle(left, top, source_image.Width, source_image.Height);
                }
                else     // PictureSizeMode.Original
                {
                    dest_rectangle = new Rectangle(0, 0, source_image.Width, source_image.Height);
                }
                if (Transparent) if (TransparentColor != null)
                {
                    image_attributes.SetColorKey(TransparentColor.Value, TransparentColor.Value);
                }
                e.Graphics.DrawImage(source_image, dest_rectangle,
                                     0, 0, source_image.Width, source_image.Height,
                                     GraphicsUnit.Pixel, image_attributes);
                image_attributes.Dispose();
            }
        }
        #endregion
    }
}
