using System;
using System.Windows.Forms;
using Telveren.Gui.Controls;

namespace Telveren.Gui.Forms
{
	/// <summary>
	/// Klasse zur Darstellung eines Default Formulares.
	/// </summary>
	public partial class TelverenDefaultForm : TelverenForm
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public TelverenDefaultForm()
		{
			InitializeComponent();

			versionLabel.Text = Globals.Translator._("Version: ") + Globals.Version;
			labelOem.Text = Globals.Translator._(DeviceName);
		}

		/// <summary>
		/// Die Methode ist überschrieben, um die Anzeige im Footer zu aktualisieren.
		/// </summary>
		public override void UpdateFooter()
		{
			try
			{
				string datum = DateTime.Now.ToString("dd.MM.yyyy");

				if (this.timeLabel != null)	
					this.timeLabel.Text = DateTime.Now.ToString("HH:mm:ss");
	
				if ((this.dateLabel != null) && (datum != this.dateLabel.Text))
					this.dateLabel.Text = datum;

				if (this.labelOem != null)
					this.labelOem.Text = Globals.Translator._(DeviceName);

			}
			catch (Exception ex)
			{
				Globals.Logger.LogException(ex);
			}
		}
	}
}
