/*
 * Base Windows Forms container that paints its own background: a solid color, a two-color linear
 * gradient at any angle, an optional uniform border, or an image loaded by dotted resource path.
 * Gradient and border backgrounds are rendered once into the shared Resources cache under a key
 * built from size, angle, colors and border; a scaled background image is cached per control in
 * ResizedCachedImage, which IncrementContentId discards when an affecting property changes.
 * Transparent controls ask their parent to paint the part of its background behind them, passing
 * the requester through Target and its accumulated offset through TargetLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Telveren.Gui.Forms;

namespace Telveren.Gui.Controls {
	public class TelverenControl : ContainerControl, ITelverenControllable, ITelverenScrollable {

		private bool disposed = false;

		private String lastPath = null;
		private Image lastImage = null;
		private Image lastGreyed = null;

		public String _imagePath = null;
		/// <summary>
		/// Resolves the image lazily from ImagePath: the last two dot-separated parts form the file
		/// name and the rest the folder, so "Icons.Tools.save.png" loads "save.png" from folder
		/// "Icons.Tools". The result is cached until ImagePath changes, and a path change also
		/// drops the cached greyed copy.
		/// </summary>
		public Image BackgroundImage {
			get {
				Image image = lastImage;

				if (lastPath != ImagePath) {
					if (!String.IsNullOrEmpty(ImagePath)) {
						var splitText = ImagePath.Split('.');
						var imageName = splitText[splitText.Length - 2] + "." + splitText[splitText.Length - 1];
						string folder = string.Join(".", ImagePath.Split('.').Take(splitText.Length - 2).ToArray());
						image = Resources.GetImage(imageName,folder);
					}
					lastPath = ImagePath;
					lastImage = image;
					lastGreyed = null;
				}

				// Only an instance whose exact type is TelverenButtonBig gets the greyed image
				// when disabled, and it is built once and reused until the path changes.
				if(!Enabled && this.GetType() == typeof(TelverenButtonBig)) {
					if(lastGreyed == null) {
						lastGreyed = CreateGreyedImage(image);
					}
					image = lastGreyed;
				}
				return image;
			}
			// Assigning an image disposes it and stores nothing, so the displayed image comes only
			// from ImagePath.
			set {
				try {
					if (value != null) {
						value.Dispose();
					}
				} catch(Exception e) {
					Globals.Logger.LogException(e);
				}
			}
		}

		/// <summary>
		/// Returns a new bitmap copy with some pixels replaced by mid grey (127,127,127); the input
		/// is left untouched and null gives null.
		/// </summary>
		public Image CreateGreyedImage(Image image) {
			Image result = null;
			if(image != null) {
				Bitmap source = new Bitmap(image);
				
				int x = 0;
				int y = 0;

				int width = image.Width;
				int height = image.Height;
                
				unsafe {
					// Locked as 24bpp, so each pixel is three bytes in blue, green, red order and
					// each row starts Stride bytes after the previous one.
					System.Drawing.Imaging.BitmapData bdSrc = source.LockBits(new Rectangle(0, 0, width, height),
						                                            System.Drawing.Imaging.ImageLockMode.ReadWrite,
							                                            System.Drawing.Imaging.PixelFormat.Format24bppRgb);
					int strideSrc = bdSrc.Stride;

					byte* grapSrc = (byte*) bdSrc.Scan0;

					for(y = 0; y < height; y++) {
						unsafe {
							
							for(x = 0; x < width; x++) {
								// A pixel turns grey if all three channels exceed 248 (near
								// white), or if blue differs from green, green differs from red
								// and red exceeds 40. For example (R200,G100,B50) turns grey,
								// while (30,30,30) or (R120,G120,B60) stays, since equal channels
								// fail the second test.
								if((grapSrc[(width-1-x) * 3 + y *strideSrc] > 248 && grapSrc[(width - 1 - x) * 3 + y * strideSrc + 1] > 248) && grapSrc[(width - 1 - x) * 3 + y * strideSrc + 2] > 248 || 
									(grapSrc[(width-1-x) * 3 + y *strideSrc] != grapSrc[(width - 1 - x) * 3 + y * strideSrc + 1] && grapSrc[(width - 1 - x) * 3 + y * strideSrc + 1] != grapSrc[(width - 1 - x) * 3 + y * strideSrc + 2] && grapSrc[(width - 1 - x) * 3 + y * strideSrc + 2] > 40)

								) {
									grapSrc[(width - 1 - x) * 3 + y * strideSrc] = 127;
									grapSrc[(width - 1 - x) * 3 + y * strideSrc + 1] = 127;
									grapSrc[(width - 1 - x) * 3 + y * strideSrc + 2] = 127;
								}
									
							}
						}
					}
					source.UnlockBits(bdSrc);
					result = source;
				}
			}
			return result;
		}

		/// <summary>
		/// Changing the path discards the scaled image cache so the next paint rescales the new
		/// image; setting the same value does nothing.
		/// </summary>
		public String ImagePath {
			get {
				return _imagePath;
			}
			set {
				if (_imagePath != value) {
					_imagePath = value;
					IncrementContentId();
				}
			}
		}

		private Bitmap bitmap;
		private Bitmap Bitmap { get { return bitmap; } set { bitmap = value; } }

		private Graphics graphics;
		private Graphics Graphics { get { return graphics; } set { graphics = value; } }

		private Color backColor = Color.FromArgb(236, 236, 236);
		private Color? backColor2 = null;
		private int angle = 90;

		public bool IsVisible {
			get {
				return _isVisible;
			}
			set {
				_isVisible = value;
			}
		}
		private bool _isVisible;

		private String _cacheIdentifier() {
			// Cache key for rendered gradient and border backgrounds, e.g.
			// "S(100/20);A(90);C1(#ECECEC)" plus ";C2(...)" and ";B(...)" parts when set. Controls
			// with equal keys share one cached bitmap, so every value that changes the rendering
			// must appear here.
			return "S(" + Size.Width + "/" + Size.Height + ");A(" + Angle + ");" + "C1(#" + backColor.R.ToString("X2") + backColor.G.ToString("X2") + backColor.B.ToString("X2") + ")" + (backColor2 != null ? ";C2(#" + backColor2.Value.R.ToString("X2") + backColor2.Value.G.ToString("X2") + backColor2.Value.B.ToString("X2") + ")" : "") + (Border ? ";B(" + BorderTop + " " + BorderRight + " " + BorderBottom + " " + BorderLeft + " #" + BorderColor.R.ToString("X2") + BorderColor.G.ToString("X2") + BorderColor.B.ToString("X2") + ")" : "");
		}

		/// <summary>
		/// Reads as (0,0) once disposed; setting discards the scaled image cache and raises
		/// Reposition after the base location changes.
		/// </summary>
		new public Point Location {
			get {
				if (IsDisposed) {
					return new Point();
				}
				return base.Location;
			}
			set {
				IncrementContentId();
				base.Location = value;
				if (Reposition != null) {
					Reposition(this, new EventArgs());
				}
			}
		}

		public int Angle {
			get {
				return angle;
			}
			set {
				// C# remainder keeps the sign, so 450 becomes 90 but -90 stays -90.
				angle = value % 360;
			}
		}

		public String StyleId { get; set; }
		public String StyleClass { get; set; }
		public bool Border { get; set; }
		public int BorderWidth { get; set; }
		/// <summary>
		/// All four sides use the same BorderWidth, and each is 0 when Border is off, so gradient
		/// and fill code can subtract them unconditionally.
		/// </summary>
		private int BorderTop { get { return Border ? BorderWidth : 0; } }
		private int BorderLeft { get { return Border ? BorderWidth : 0; } }
		private int BorderRight { get { return Border ? BorderWidth : 0; } }
		private int BorderBottom { get { return Border ? BorderWidth : 0; } }
		public bool DoubleBuffered { get; set; }
		public bool AutoTranslate { get; set; }

		public bool Transparent {
			get;
			set;
		}

		public Color BorderColor { get; set; }

		private bool _ignoreClickEvent = false;
		/// <summary>
		/// True if this control or any chain of TelverenControl ancestors directly above it has the
		/// flag set; the walk stops at the first parent of another type.
		/// </summary>
		public bool IgnoreClickEvent {
			get {
				if (_ignoreClickEvent) {
					return true;
				} else if (Parent is TelverenControl) {
					return ((TelverenControl)Parent).IgnoreClickEvent;
				}
				return false;
			}
			set {
				_ignoreClickEvent = value;
			}
		}


		/// <summary>
		/// Returns an empty string once disposed and ignores assignments then; with AutoTranslate
		/// the stored text is the Translator output, not the given value.
		/// </summary>
		public virtual String Text {
			get {
				String text = "";
				if (!IsDisposed) {
					text = base.Text;
				}
				return text;
			}
			set {
				if (!IsDisposed) {
					IncrementContentId();
					base.Text = AutoTranslate ? Globals.Translator.Translate(value) : value;
				}
			}
		}

		/// <summary>
		/// Color.Transparent passes through to the base control but marks this control Transparent
		/// and stores white as its own color. Setting another color later does not clear
		/// Transparent.
		/// </summary>
		new public Color BackColor {
			get {
				return backColor;
			}
			set {
				if (IsDisposed) {
					return;
				}
				IncrementContentId();
				this.backColor = value;
				base.BackColor = value;
				if (value == Color.Transparent) {
					Transparent = true;
					this.backColor = Color.White;
				}
			}
		}

		public Color? BackColor2 {
			get {
				return backColor2;
			}
			set {
				IncrementContentId();
				backColor2 = value;
			}
		}

		/// <summary>
		/// Control whose background is being painted; equals this except while a transparent child
		/// has asked this control, via PaintBackground, to paint behind it.
		/// </summary>
		public TelverenControl Target;

		public Point TargetLocation = System.Drawing.Point.Empty;

		TelverenHorizontalAlign controlAlign;
		public TelverenHorizontalAlign ControlAlign {
			get {
				return controlAlign;
			}
			set {
				IncrementContentId();
				controlAlign = value;
				// Alignment is applied once at assignment time against the current parent width,
				// e.g. parent 300 and control 100 give X=100 for Center and X=200 for Right; Left
				// leaves the location as is.
				if (value == TelverenHorizontalAlign.Center && Parent != null) {
					Location = new Point((Parent.Width - Width) / 2, Location.Y);
				} else if (value == TelverenHorizontalAlign.Right && Parent != null) {
					Location = new Point(Parent.Width - Width, Location.Y);
				}
			}
		}
		private Color? _foreColor = null;

		/// <summary>
		/// Disabling saves the current ForeColor and shows Gray; enabling restores the saved color.
		/// Failures in either accessor are logged and swallowed, the getter then reporting false.
		/// </summary>
		new public bool Enabled {
			get {
				try {
					return base.Enabled;
				} catch {
					Globals.Logger.Info("TelverenControl Enabled Failure 1: " + DateTime.Now.ToString());
					return false;
				}
			}
			set {
				try {
					if (!_foreColor.HasValue) {
						_foreColor = this.ForeColor;
					}
					if (Enabled != value) {
						IncrementContentId();
						if (!value) {
							_foreColor = this.ForeColor;
							this.ForeColor = Color.Gray;
						} else {
							this.ForeColor = _foreColor.Value;
						}
					}
					base.Enabled = value;
					this.Refresh();
				} catch {
					Globals.Logger.Info("TelverenControl Enabled Failure 2: " + DateTime.Now.ToString());
				}
			}
		}

		private int myId = 0;

		/// <summary>
		/// Target starts as this, which DoPaintBackground treats as painting for itself rather than
		/// for a child.
		/// </summary>
		public TelverenControl() {
			this.Transparent = false;
			this.Angle = 90;
			this.Target = this;
			this.AutoScroll = false;
			this.BorderColor = Color.Black;
			this.IgnoreClickEvent = false;
			IncrementContentId();
			IsVisible = true;
		}

		public event EventHandler Reposition;

		public static bool TryDispose = false;

		/// <summary>
		/// With global double buffering the content is drawn inside OnPaintBackground, so drawing
		/// it again here is skipped.
		/// </summary>
		protected sealed override void OnPaint(PaintEventArgs e) {
			if (!Globals.DoubleBuffering) {
				DoPaint(e);
			}
		}
		static volatile int id = 0;

		private Image ResizedCachedImage = null;

		public TelverenForm TelverenForm {
			get {
				Control control = Parent;
				while (control != null && !(control is TelverenForm)) {
					control = control.Parent;
				}
				return control == null ? null : (TelverenForm)control;
			}
		}

		/// <summary>
		/// True when c is this control or any of its descendants, found by walking c's parent
		/// chain.
		/// </summary>
		public bool IsPartOf(Control c) {
			bool result = false;
			while(c != null) {
				if(c == this) {
                    result = true;
					break;
                }
				c = c.Parent;
			}
			return result;
		}

		/// <summary>
		/// Zero-sized controls paint nothing. In buffered mode the offscreen bitmap is recreated
		/// only on size change; the Graphics null check comes first so Bitmap is never read before
		/// it exists.
		/// </summary>
		protected sealed override void OnPaintBackground(PaintEventArgs e) {
			if (Width > 0 && Height > 0) {
				if ((Globals.DoubleBuffering || DoubleBuffered)) {
					if (Graphics == null || Bitmap.Size != Size) {
						Bitmap = new Bitmap(Width, Height);
						Graphics = Graphics.FromImage(Bitmap);
					}
					Graphics.Clear(BackColor);
					PaintEventArgs pe = new PaintEventArgs(Graphics, new Rectangle(0, 0, Width, Height));					
					DoPaintBackground(pe);
					DoPaint(pe);
					e.Graphics.DrawImage(Bitmap, 0, 0);
				} else {
					DoPaintBackground(e);
				}
			}
		}

		public void TriggerClick(EventArgs e) {
			OnClick(e);
		}

		protected override void OnClick(EventArgs e) {
			try {
				base.OnClick(e);
			} catch(Exception excpt) {
				Globals.Logger.LogException(excpt);
			}
		}

		protected virtual void DoPaint(PaintEventArgs e) {
		}

		/// <summary>
		/// Paints this control's background on behalf of caller, which must be a TelverenControl or
		/// the cast throws. Target is reset to this afterwards and its offset cleared so later
		/// paints of this control start at (0,0).
		/// </summary>
		public void PaintBackground(Control caller, PaintEventArgs e) {
			Target = (TelverenControl)caller;
			OnPaintBackground(e);
			Target = this;
			Target.TargetLocation = Point.Empty;
		}
		/// <summary>
		/// Drops and disposes the per-control scaled background image; the shared Resources bitmaps
		/// are keyed by _cacheIdentifier and are not touched here.
		/// </summary>
		public void IncrementContentId() {
			Image oldImage = ResizedCachedImage;
            ResizedCachedImage = null;
			if(oldImage != null) {
				oldImage.Dispose();
            }            
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			IncrementContentId();
		}

		/// <summary>
		/// Transparent controls draw nothing of their own and delegate to the parent; one whose
		/// parent is not ITelverenControllable paints no background.
		/// </summary>
		protected virtual void DoPaintBackground(PaintEventArgs e) {
			if (Transparent) {
				if (Parent is ITelverenControllable) {
					Point prevTarget = Target.TargetLocation;
					// Offsets add up along a chain of transparent controls. A child at (10,5)
					// inside a transparent panel at (20,30) gives (10,5) at the child and (30,35)
					// at the panel, so the first opaque ancestor draws its background shifted by
					// (-30,-35).
					Target.TargetLocation = new Point((Target==this?0:prevTarget.X) + Location.X, (Target==this?0:prevTarget.Y) + Location.Y);
					((ITelverenControllable)Parent).PaintBackground(Target, e);
				}
			} else if((backColor2 == null) && (BackgroundImage == null) && !Border) {
				e.Graphics.Clear(BackColor);
			} else {
				String cacheIdentifier = _cacheIdentifier();

				Image image = null;

				Bitmap newImage = null;
				
				if (Target == this) {
					Target.TargetLocation = new Point(0, 0);
				}
				Point target = Target.TargetLocation;

				if (BackgroundImage != null) {
                    ImageAttributes imageAttr = new ImageAttributes();
					try {
						Rectangle destRect = new Rectangle(0, 0, Width, Height);
						// Pixels of Globals.TransparentColor are made transparent by the color key
						// when the image is scaled to the control size.
						imageAttr.SetColorKey(Globals.TransparentColor, Globals.TransparentColor);
						if (ResizedCachedImage == null) {
							ResizedCachedImage = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
							Graphics g = Graphics.FromImage(ResizedCachedImage);
							try {
								g.DrawImage(BackgroundImage, destRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAttr);
							} finally {
								g.Dispose();
							}
						}

						if (Target == null || Target == this) {
							e.Graphics.DrawImage(ResizedCachedImage, 0, 0);
						} else {
							e.Graphics.DrawImage(ResizedCachedImage,-target.X, -target.Y);
						}
					} finally { 
						imageAttr.Dispose();
					}
				} else if (!Resources.ContainImage(cacheIdentifier)) {
					int height = Height;
					int width = Width;

					if(height != 0 && width != 0) {
				
						// The bitmap is kept by the Resources cache after AddImage, so it is not
						// disposed here.
						image = newImage = new Bitmap(width, height, PixelFormat.Format32bppArgb);
					
						Graphics g = Graphics.FromImage(newImage);

						// With a border the whole bitmap is first filled with BorderColor; the
						// inner area is then overwritten, leaving a frame BorderWidth pixels wide.
						if(Border) {	
							using(Graphics bg = Graphics.FromImage(newImage)) {
								using(SolidBrush b = new SolidBrush(BorderColor)) {
									bg.FillRectangle(b, 0, 0, Width, Height);
								}
							}
						}
						if(BackColor2 != null) {
					
							bool back = angle <= 90 || angle >= 270;

							Color color1 = BackColor;
							Color color2 = BackColor2.Value;

							// Angles of 180 and above swap the colors and subtract 180, and angles
							// between 90 and 180 are reflected to 180 minus the angle, leaving 0
							// to 90; back decides whether columns are mirrored. For 90 back stays
							// true and the gradient runs top to bottom from BackColor; for 180 the
							// colors swap, back becomes true and it runs horizontally.
							int reducedAngle = angle;
							if(reducedAngle >= 180) {
								color2 = BackColor;
								color1 = BackColor2.Value;
								reducedAngle -= 180;
								if(reducedAngle >= 90) {
									reducedAngle = 90 - (reducedAngle - 90);
								}
								back = !back;
							} else if(reducedAngle >= 90) {
								reducedAngle = 90 - (reducedAngle - 90);
							}

							double radians = reducedAngle * (Math.PI / 180);

							float sin = (float)Math.Sin(radians);
							float cos = (float)Math.Cos(radians);

							// Length of the inner area projected onto the gradient direction, so
							// value runs from 0 to about distance across it; at 90 degrees this is
							// the inner height.
							float distance = sin * (height - (BorderTop + BorderBottom)) + cos * (width - (BorderLeft + BorderRight));

							int cR = color1.R;
							int cG = color1.G;
							int cB = color1.B;

							// Per-unit channel step: red from 0 to 200 over a distance of 100
							// steps 2, giving 100 halfway; the byte cast truncates.
							float R = (float)(color2.R - cR) / distance;
							float G = (float)(color2.G - cG) / distance;
							float B = (float)(color2.B - cB) / distance;

							float value = 0;

							int x = 0;
							int y = 0;

							unsafe {


								System.Drawing.Imaging.BitmapData bmpDest = newImage.LockBits(new Rectangle(0, 0, width, height),
									                                            System.Drawing.Imaging.ImageLockMode.ReadWrite,
										                                            System.Drawing.Imaging.PixelFormat.Format24bppRgb);
								int destStride = bmpDest.Stride;

								byte* grapDest = (byte*) bmpDest.Scan0;

								if(back) {
									for(y = BorderTop; y < height - BorderBottom; y++) {
										for(x = BorderLeft; x < width - BorderRight; x++) {
											value = sin * (y - BorderTop)
												+ cos * (x - BorderLeft);
											grapDest[x * 3 + y * destStride] = (byte)(cB + B * value);
											grapDest[x * 3 + y * destStride + 1] = (byte)(cG + G * value);
											grapDest[x * 3 + y * destStride + 2] = (byte)(cR + R * value);
										}
									}
								} else {
									for(y = BorderTop; y < height - BorderBottom; y++) {
										for(x = BorderLeft; x < width - BorderRight; x++) {
											value = sin * (y - BorderTop)
												+ cos * (x - BorderLeft);

											// Writing to column width-1-x mirrors the gradient
											// horizontally for the angles where back is false.
											grapDest[(width - 1 - x) * 3 + y * destStride] = (byte)(cB + B * value);		
											grapDest[(width - 1 - x) * 3 + y * destStride+1] = (byte)(cG + G * value);		
											grapDest[(width - 1 - x) * 3 + y * destStride+2] = (byte)(cR + R * value);	
										}
									}
								}
								newImage.UnlockBits(bmpDest);
							}

						} else {
							// The fill covers only the inner rectangle so a border drawn above
							// stays visible.
							using(SolidBrush b = new SolidBrush(BackColor)) {
								g.FillRectangle(b, new Rectangle(BorderLeft, BorderTop, Width - (BorderLeft + BorderRight), Height - (BorderTop + BorderBottom)));
							}
						}

						Resources.AddImage(cacheIdentifier, image);
						g.Dispose();
					}
				} else {
					image = Resources.GetImage(cacheIdentifier);
				}


				if (image != null) {
					// Drawn shifted by the requester's offset, so a transparent child sees the
					// slice of this background that lies behind it.
					e.Graphics.DrawImage(image, -target.X, -target.Y);
				}

			}
		}

		/// <summary>
		/// Pre-order depth-first list of c and all its descendants; null yields an empty list.
		/// </summary>
		private static List<Control> getAllControls(Control c) {
			List<Control> result = new List<Control>();
			if(c != null) {
				result.Add(c);
				foreach (Control subControl in c.Controls) {
					result.AddRange(getAllControls(subControl));
				}
			}
			return result;
		}

		/// <summary>
		/// New list on each read: this control first, then every descendant in pre-order.
		/// AllSubControls gives the same list without this control.
		/// </summary>
		public List<Control> AllControls {
			get {
				List<Control> result = new List<Control>();
				result.Add(this);
				foreach (Control c in Controls) {
                    result.AddRange(getAllControls(c));
				}
                return result;
			}
		}

		public List<Control> AllSubControls {
			get {
                List<Control> result = new List<Control>();
                foreach (Control c in Controls) {
					result.AddRange(getAllControls(c));
				}
                return result;
			}
		}

		/// <summary>
		/// The ITelverenScrollable members forward to the matching Control events and properties,
		/// so subscribers get the standard Windows Forms mouse and resize notifications.
		/// </summary>
		event MouseEventHandler ITelverenScrollable.MouseDown {
			add {
				MouseDown += value;
			}
			remove {
				MouseDown -= value;
			}
		}

		event MouseEventHandler ITelverenScrollable.MouseMove {
			add {
				MouseMove += value;
			}
			remove {
				MouseMove -= value;
			}
		}

		event MouseEventHandler ITelverenScrollable.MouseUp {
			add {
				MouseUp += value;
			}
			remove {
				MouseUp -= value;
			}
		}

		event EventHandler ITelverenScrollable.Resize {
			add {
				Resize += value;
			}
			remove {
				Resize -= value;
			}
		}

		Size ITelverenScrollable.Size {
			get {
				return Size;
			}
			set {
				Size = value;
			}
		}

		int ITelverenScrollable.Height {
			get {
				return Height;
			}
			set {
				Height = value;
			}
		}
		int ITelverenScrollable.Width {
			get {
				return Width;
			}
			set {
				Width = value;
			}
		}

        Control ITelverenScrollable.Parent {
			get {
				return Parent;
			}
			set {
				Parent = value;
			}
		}
    }
}
