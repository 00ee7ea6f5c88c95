using System;
using Telveren.Gui.Controls;
using System.Collections.Generic;

namespace Telveren.Gui.Forms
{
	/// <summary>
	/// Klasse zur Anzeige eines Standardformulares zur Auswahl von Funktionen für Benutzer.
	/// </summary>
	public partial class TelverenMenuForm : TelverenForm
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public TelverenMenuForm()
		{
			InitializeComponent();

			this.Buttons = new List<TelverenButton>();
		}
		
		#region Public
		/// <summary>
		/// Die Liste der im Footer darzustellenden Buttons.
		/// </summary>
		public List<TelverenButton> Buttons { get; set; }

		/// <summary>
		/// Die Methode ist überschrieben, um die Buttons anzuzeigen.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();

			if (Buttons != null)
				foreach (var button in Buttons)
				{
					footerPanel.Controls.Add(button);
				}
		}

		/// <summary>
		/// Methode zum Hinzufügen eines Buttons zur Buttonliste.
		/// </summary>
		/// <param name="text">Text zu dem Button.</param>
		public void AddButton(string text)
		{
			TelverenButton button = new TelverenButton();
			button.Text = text;
			button.Size = new System.Drawing.Size(120, 44);
			button.Location = new System.Drawing.Point(32 + this.Buttons.Count * 152, 6);
			this.Buttons.Add(button);
		}
		#endregion

		#region Private
		/// <summary>
		/// Event-Handler zum OnLoad Event der Basisklasse.
		/// </summary>
		/// <param name="e">Parameter vom Event.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Refresh();
		}
		#endregion
	}
}
