using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telveren.Gui.Controls;

namespace Telveren.Gui.Forms
{
	/// <summary>
	/// Basisklasse aller Formulare: Kopf mit Menü und Batterieanzeige, Hauptbereich und Footer.
	/// </summary>
	public class TelverenForm : Form
	{
		/// <summary>
		/// Das Formular, das gerade angezeigt wird.
		/// </summary>
		public static TelverenForm Current { get; set; }

		/// <summary>
		/// Die über LazyForm registrierten Formulare, nach Ident.
		/// </summary>
		public static Dictionary<string, LazyForm> RegisteredForms = new Dictionary<string, LazyForm>();

		public static bool DEBUG_AUTOMATIC_TEST_MODE = false;

		protected TelverenPanel headerPanel;
		protected TelverenButton burgerMenu;
		protected TelverenLabel batteryLabel;
		protected TelverenImage batteryImage;
		protected TelverenPanel mainPanel;
		protected internal TelverenPanel footerTelverenPanel;
		protected TelverenPanel footerPanel;

		private Timer footerTimer;

		/// <summary>
		/// Das Formular, das vor diesem das aktuelle war.
		/// </summary>
		private TelverenForm previous;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public TelverenForm()
		{
			SuspendLayout();
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(0, 0);
			Size = new Size(Globals.ScreenSizeX, Globals.ScreenSizeY);

			headerPanel = new TelverenPanel();
			headerPanel.Location = new Point(0, 0);
			headerPanel.Size = new Size(800, 52);

			batteryLabel = new TelverenLabel();
			batteryLabel.Location = new Point(560, 14);
			batteryLabel.Size = new Size(140, 24);
			batteryLabel.HorizontalAlign = TelverenHorizontalAlign.Right;
			batteryLabel.Transparent = true;
			batteryLabel.Text = "";

			batteryImage = new TelverenImage();
			batteryImage.Location = new Point(706, 10);
			batteryImage.Size = new Size(48, 32);
			batteryImage.Transparent = true;

			burgerMenu = new TelverenButton();
			burgerMenu.Location = new Point(759, 2);
			burgerMenu.Size = new Size(38, 48);
			burgerMenu.ButtonStyle = TelverenButtonStyle.Text;
			burgerMenu.Text = "≡";

			headerPanel.Controls.Add(batteryLabel);
			headerPanel.Controls.Add(batteryImage);
			headerPanel.Controls.Add(burgerMenu);

			mainPanel = new TelverenPanel();
			mainPanel.Location = new Point(0, 52);
			mainPanel.Size = new Size(800, 339);

			footerPanel = new TelverenPanel();
			footerPanel.Dock = DockStyle.Fill;

			footerTelverenPanel = new TelverenPanel();
			footerTelverenPanel.Location = new Point(0, 391);
			footerTelverenPanel.Size = new Size(800, 64);
			footerTelverenPanel.BackColor = Color.FromArgb(64, 64, 64);
			footerTelverenPanel.Controls.Add(footerPanel);
			footerPanel.Transparent = true;

			Controls.Add(headerPanel);
			Controls.Add(mainPanel);
			Controls.Add(footerTelverenPanel);

			footerTimer = new Timer();
			footerTimer.Interval = 1000;
			footerTimer.Tick += delegate { UpdateFooter(); };
			ResumeLayout(false);
		}

		/// <summary>
		/// Wird von LazyForm einmal nach dem Erzeugen aufgerufen.
		/// </summary>
		public virtual void Init()
		{
		}

		/// <summary>
		/// Sperrt das Formular, solange der Wartebildschirm angezeigt wird.
		/// </summary>
		public bool Loading
		{
			set
			{
				if (InvokeRequired)
					BeginInvoke(new Action(() => Enabled = !value));
				else
					Enabled = !value;
			}
		}

		/// <summary>
		/// Der Gerätename aus dem Stylesheet.
		/// </summary>
		public string DeviceName
		{
			get { return Environment.StyleProvider.OEM; }
		}

		/// <summary>
		/// Wird jede Sekunde aufgerufen, solange das Formular angezeigt wird.
		/// </summary>
		public virtual void UpdateFooter()
		{
		}

		public string GetBatteryLabel()
		{
			return batteryLabel.Text;
		}

		public Image GetBatteryImage()
		{
			return batteryImage.Image;
		}

		public void UpdateBattery(string label, Image image)
		{
			batteryLabel.Text = label;
			batteryImage.Image = image;
			batteryImage.Invalidate();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			footerTimer.Enabled = Visible;
			if (Visible)
			{
				if (Current != this)
					previous = Current;
				Current = this;
				Globals.ActiveForm = this;
				UpdateFooter();
			}
			else
				GiveBackCurrent();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			GiveBackCurrent();
		}

		/// <summary>
		/// Ist dieses Formular das aktuelle, wird es wieder das Formular, das es vor ihm war.
		/// </summary>
		private void GiveBackCurrent()
		{
			if (Current == this)
			{
				Current = previous;
				Globals.ActiveForm = previous;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			Current = this;
			Globals.ActiveForm = this;
		}
	}
}
