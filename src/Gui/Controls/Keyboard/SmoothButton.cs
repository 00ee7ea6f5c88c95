/*
 * Draws an on-screen keyboard key as one of three bitmaps (normal, pressed, disabled), with its
 * text centred on top. A static constructor builds shared 72x56 default bitmaps that every button
 * starts with. Setting BaseImage calls GenerateImages, which builds bitmaps scaled to this
 * button's own size. Pressed and Greyed pick which bitmap goes into DisplayImage, whose setter
 * repaints the control. When a repeat interval is given, pressing the key starts a timer whose
 * ticks raise ExecuteTimer until the key is released.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using System.Drawing.Imaging;
using Telveren.Gui.Controls.Keyboard;

namespace Telveren.Gui.Controls.Keyboard
{
    public class SmoothButton: TelverenControl
    {
		private System.Drawing.Image _DisplayImage = null;
		private string _baseImage = null;
		private bool _Greyed = false;
        private bool _Pressed = false;
		/// <summary>
		/// Backing delegate for ExecuteTimer, invoked once per tick of Timer.
		/// </summary>
		private EventHandler _ExecuteTimer = null;

		public static Size DefaultSize { get; set;  }
		public static Image DefaultImage { get; set; }
        public static Image DefaultPressedImage { get; set; }
		public static Image DefaultDisabledImage { get; set; }

        static SmoothButton()
        {
			DefaultSize = new Size(72, 56);

			var emptyImage = Resources.GetImage("key.png", "Resources.Keyboard");
			var emptyPressedImage = Resources.GetImage("keyPressed.png", "Resources.Keyboard");
			var emptyDisabledImage = Resources.GetImage("keyDisabled.png", "Resources.Keyboard");

            ImageAttributes attributes = new ImageAttributes();
            Rectangle rect = new Rectangle(0, 0, DefaultSize.Width, DefaultSize.Height);

			// With equal low and high bounds, exactly Globals.TransparentColor is drawn as
			// transparent, so key corners in that colour leave the background showing.
			attributes.SetColorKey(Globals.TransparentColor, Globals.TransparentColor); // Transparent color mapping

			// Each resource image is stretched into rect, so a source of any size ends up exactly
			// 72x56.
			DefaultImage = new Bitmap(DefaultSize.Width, DefaultSize.Height);
			DefaultPressedImage = new Bitmap(DefaultSize.Width, DefaultSize.Height);
			DefaultDisabledImage = new Bitmap(DefaultSize.Width, DefaultSize.Height);

            using (Graphics g = Graphics.FromImage(DefaultImage))
            {
				g.DrawImage(emptyImage, rect, 0, 0, emptyImage.Width, 
                    emptyImage.Height, GraphicsUnit.Pixel, attributes);
            }

			using (Graphics g = Graphics.FromImage(DefaultPressedImage))
			{
				g.DrawImage(emptyPressedImage, rect, 0, 0, emptyPressedImage.Width,
					emptyPressedImage.Height, GraphicsUnit.Pixel, attributes);
			}

			using (Graphics g = Graphics.FromImage(DefaultDisabledImage))
			{
				g.DrawImage(emptyDisabledImage, rect, 0, 0, emptyDisabledImage.Width,
					emptyDisabledImage.Height, GraphicsUnit.Pixel, attributes);
			}

			attributes.Dispose();
        }

		public string Value { get; set; }

		public Font Font { get; set; }

		public System.Windows.Forms.Timer Timer { get; set; }

		public Image DisplayImage
		{
			get
			{
				return _DisplayImage;
			}
			set
			{
				if (_DisplayImage != value)
				{
					_DisplayImage = value;
					this.Invalidate();
				}
			}
		}

		public string BaseImage
		{
			get
			{
				return _baseImage;
			}
			set
			{
				_baseImage = value;
				GenerateImages();
			}
		}

		public Image Image { get; set; }
		public Image PressedImage { get; set; }
		public Image DisabledImage { get; set; }

        public SmoothButton(Point location)
        {
            this.Value = "";
            this.Text = null;
            this.ImagePath = null;
            this.Angle = 270;
            this.Border = true;
            this.BorderWidth = 1;
            this.Size = DefaultSize;
            this.Location = location;
            this.Font = new Font("Open Sans", 28.0f, FontStyle.Regular);
			// Sets the field rather than the property, so GenerateImages does not run and the
			// button uses the shared static bitmaps.
			this._baseImage = "key.png";
			this.Image = DefaultImage;
			this.PressedImage = DefaultPressedImage;
			this.DisabledImage = DefaultDisabledImage;
			this.DisplayImage = Image;
			this.Timer = null;
        }

		public SmoothButton(Point location, string text, string value = null, int? executeAfter = null) : this(location)
		{
			Text = text;
			// With no explicit value, Value falls back to the label, e.g. text "a" gives Value
			// "a".
			Value = (value == null) ? text : value;

			if (executeAfter != null)
			{
				// The timer starts disabled and is switched on only while Pressed is true;
				// Interval is in milliseconds.
				Timer = new System.Windows.Forms.Timer();
				Timer.Tick += Timer_Tick;
				Timer.Interval = executeAfter.Value;
			}
		}

		public SmoothButton(Point location, Size size, string image, string text, string value = null, int? executeAfter = null, Font font = null) : this(location, text, value, executeAfter)
		{
			// Size must be set before BaseImage, because GenerateImages sizes its bitmaps from
			// Width and Height.
			Size = size;
			BaseImage = image;

			if (font != null)
			{
				Font = font;
			}
		}

		public bool Greyed
		{
			get
			{
				return _Greyed;
			}
			set
			{
				_Greyed = value;
				// Clearing the flag shows the normal image even if the key is still pressed.
				DisplayImage = (value) ? DisabledImage : Image;
			}
		}

		public event System.EventHandler ExecuteTimer
		{
			add
			{
				_ExecuteTimer += value;
			}
			remove
			{
				_ExecuteTimer -= value;
			}
		}

        public bool Pressed
		{
			get
			{
				return _Pressed;
			}
			set
			{
				var change = _Pressed != value;
				if (change)
				{
					_Pressed = value;

					// Holding the key raises ExecuteTimer every Interval milliseconds; releasing
					// it stops the ticks.
					if (Timer != null)
						Timer.Enabled = value;

					if (Greyed)
					{
						DisplayImage = DisplayImage;
					}
					else
					{
						// The pressed bitmap is shown only for keys that are not greyed.
						DisplayImage = (value) ? PressedImage : Image;
					}
				}
			}
		}
		protected override void DoPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Drawn at the origin without scaling, so the bitmap must match the control size,
			// which GenerateImages ensures.
			e.Graphics.DrawImage(DisplayImage, 0, 0);

			if (Text != null)
			{
                System.Drawing.SizeF size = g.MeasureString(Text, Font);
			
				// Centres the text, e.g. Height 56 and a measured text height of 40 give a top
				// offset of 8.
				float v = (Height - size.Height) / 2;
                float h = (Width - size.Width) / 2;

				using (SolidBrush brush = new SolidBrush(ForeColor))
				{
					g.DrawString(Text, Font, brush, h, v);
				}
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// Copies the delegate to a local so it cannot become null between the check and the
			// call.
			EventHandler handler = _ExecuteTimer;
			if (handler != null)
			{
				handler(this, System.EventArgs.Empty);
			}
		}

		public void GenerateImages()
		{

            var emptyImage = Resources.GetImage(BaseImage, "Resources.Keyboard");
			// BaseImage must contain a dot; "key.png" yields "keyPressed.png" and
			// "keyDisabled.png".
			var dotInd = BaseImage.LastIndexOf(".");
			var emptyPressedImage = Resources.GetImage(BaseImage.Substring(0, dotInd) + "Pressed" + BaseImage.Substring(dotInd), "Resources.Keyboard");
			var emptyDisabledImage = Resources.GetImage(BaseImage.Substring(0, dotInd) + "Disabled" + BaseImage.Substring(dotInd), "Resources.Keyboard");

			ImageAttributes attributes = new ImageAttributes();
			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);

			attributes.SetColorKey(Globals.TransparentColor, Globals.TransparentColor); // Transparent color mapping

			Image = new Bitmap(this.Width, this.Height);
			PressedImage = new Bitmap(this.Width, this.Height);
			DisabledImage = new Bitmap(this.Width, this.Height);

			using (Graphics g = Graphics.FromImage(Image))
			{
				g.DrawImage(emptyImage, rect, 0, 0, emptyImage.Width,
					emptyImage.Height, GraphicsUnit.Pixel, attributes);
			}

			using (Graphics g = Graphics.FromImage(PressedImage))
			{
				g.DrawImage(emptyPressedImage, rect, 0, 0, emptyPressedImage.Width,
					emptyPressedImage.Height, GraphicsUnit.Pixel, attributes);
			}

			using (Graphics g = Graphics.FromImage(DisabledImage))
			{
				g.DrawImage(emptyDisabledImage, rect, 0, 0, emptyDisabledImage.Width,
					emptyDisabledImage.Height, GraphicsUnit.Pixel, attributes);
			}

            

			// Always resets the display to the normal image, dropping any pressed or greyed look
			// until those flags change again.
			DisplayImage = Image;
			attributes.Dispose();
		}
    }
}
