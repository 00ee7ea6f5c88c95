/*
 * Modal on-screen keyboard that edits a text buffer and passes the result to a callback. The
 * constructor builds the title, text line, OK button and suggestion row, registers each layout
 * under its static LayoutName, and routes every key press to Layout_Keyboard. Key values in braces
 * are commands (backspace, enter, hide, layout change, pop-up sub-keyboard); any other value is
 * appended. Confirm checks the optional mask before storing the result, and closing the form any
 * other way leaves the result null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telveren.Gui.Controls;
using Telveren.Gui.Controls.Keyboard;

namespace Telveren.Gui.Forms.Input
{
	/// <summary>
	/// Formular zur Texteingabe über die Bildschirmtastatur.
	/// </summary>
	public class KeyboardForm : TelverenForm
	{
		private readonly Dictionary<string, Layout> layouts = new Dictionary<string, Layout>();
		private readonly IMask mask;
		/// <summary>
		/// Candidate words for the suggestion row; null turns suggestions off.
		/// </summary>
		private readonly List<string> dictionary;
		private readonly bool allowLinebreak;

		private readonly TelverenLabel titleLabel;
		private readonly TelverenLabel textLabel;
		private readonly TelverenButtonSmall okButton;
		private readonly TelverenPanel suggestionPanel;

		private Layout layout;
		/// <summary>
		/// The pop-up opened from a key; at most one is open at a time.
		/// </summary>
		private Layout subLayout;
		/// <summary>
		/// The whole buffer, line breaks included; the label shows only its last line.
		/// </summary>
		private string text;
		/// <summary>
		/// Set only by Confirm, so it stays null when the form closes any other way.
		/// </summary>
		private string result;

		/// <summary>
		/// Zeigt die Tastatur modal an und übergibt dem Callback den eingegebenen Text, null bei Abbruch.
		/// </summary>
		public static void GetValue(Action<string> callback, string title, string value, string keyboardLayout = null, IMask mask = null, List<string> dictionary = null, bool allowLinebreak = false)
		{
			string result;
			using (KeyboardForm form = new KeyboardForm(title, value, keyboardLayout ?? Globals.Translator.DefaultKeyboardLayout, mask, dictionary, allowLinebreak))
			{
				form.ShowDialog();
				// The result is read before the form is disposed, and the callback runs
				// afterwards, so the callback never sees the live form.
				result = form.result;
			}
			callback(result);
		}

		public KeyboardForm(string title, string value, string keyboardLayout, IMask mask, List<string> dictionary, bool allowLinebreak)
		{
			this.mask = mask;
			this.dictionary = dictionary;
			this.allowLinebreak = allowLinebreak;
			// A null start value begins as an empty buffer.
			text = value ?? "";

			titleLabel = new TelverenLabel(title ?? "", true);
			titleLabel.Location = new Point(4, 4);
			titleLabel.Size = new Size(540, 44);
			titleLabel.Font = new Font("Open Sans", 16F, FontStyle.Bold);
			titleLabel.VerticalAlign = TelverenTextVerticalAlign.Middle;
			headerPanel.Controls.Add(titleLabel);

			textLabel = new TelverenLabel("", false);
			textLabel.AutoTranslate = false;
			textLabel.Location = new Point(4, 2);
			textLabel.Size = new Size(676, 38);
			textLabel.Font = new Font("Open Sans", 18F, FontStyle.Regular);
			textLabel.BackColor = Color.White;
			mainPanel.Controls.Add(textLabel);

			okButton = new TelverenButtonSmall();
			okButton.Text = "OK";
			okButton.Location = new Point(686, 0);
			okButton.Size = new Size(110, 40);
			okButton.Click += delegate { Confirm(); };
			mainPanel.Controls.Add(okButton);

			suggestionPanel = new TelverenPanel();
			suggestionPanel.Location = new Point(0, 42);
			suggestionPanel.Size = new Size(800, 34);
			mainPanel.Controls.Add(suggestionPanel);

			footerTelverenPanel.Visible = false;

			foreach (Layout l in new Layout[] { new LowerQwertz(), new UpperQwertz(), new UpperStableQwertz(), new LowerSpecial(), new UpperSpecial(), new UpperStableSpecial(),
				new LowerSpecialA(), new LowerSpecialE(), new LowerSpecialO(), new LowerSpecialS(), new LowerSpecialU(),
				new UpperSpecialA(), new UpperSpecialE(), new UpperSpecialO(), new UpperSpecialU() })
			{
				// Each layout class needs a static LayoutName property, read by reflection with a
				// null target; a later layout with the same name replaces an earlier one.
				layouts[(string)l.GetType().GetProperty("LayoutName").GetValue(null, null)] = l;
				l.Keyboard += Layout_Keyboard;
			}

			ShowLayout(keyboardLayout);
			ShowText();
		}

		private void ShowLayout(string name)
		{
			Layout next;
			if (!layouts.TryGetValue(name, out next))
			{
				// An unknown name falls back to the translator's default layout. If that is
				// missing too, the current layout stays, and at start-up no layout is shown.
				Globals.Logger.Warn("Keyboard layout " + name + " not found");
				if (!layouts.TryGetValue(Globals.Translator.DefaultKeyboardLayout, out next))
					return;
			}
			// The old layout is removed so only one main layout is docked at the bottom.
			if (layout != null)
				Controls.Remove(layout);
			layout = next;
			layout.Dock = DockStyle.Bottom;
			Controls.Add(layout);
			layout.BringToFront();
		}

		private void ShowSubLayout(string name, SmoothButton key)
		{
			Layout sub;
			// While a pop-up is open, further requests are ignored, as are unknown names.
			if (subLayout != null || !layouts.TryGetValue(name, out sub))
				return;
			subLayout = sub;
			Point keyLocation = PointToClient(key.PointToScreen(Point.Empty));
			// Places the pop-up above the pressed key, kept inside the form: a key at (750, 300)
			// with a 200x100 pop-up in an 800-wide form puts it at (600, 200).
			sub.Location = new Point(Math.Min(keyLocation.X, ClientSize.Width - sub.Width), Math.Max(0, keyLocation.Y - sub.Height));
			Controls.Add(sub);
			sub.BringToFront();
			layout.SubLayout = sub;
		}

		private void CloseSubLayout()
		{
			layout.SubLayout = null;
			Controls.Remove(subLayout);
			subLayout = null;
		}

		private static string Argument(string value)
		{
			// Returns the text between the first '(' and the last ')': "{changeLayout(X)}" gives
			// "X".
			int start = value.IndexOf('(') + 1;
			return value.Substring(start, value.LastIndexOf(')') - start);
		}

		private void Layout_Keyboard(object sender, Layout.KeyboardEvent e)
		{
			try
			{
				// Events without a button are ignored.
				if (e.Button == null)
					return;
				string value = e.Button.Value ?? "";
				// A press on the pop-up types that key's value and closes the pop-up.
				if (sender == subLayout)
				{
					CloseSubLayout();
					Type(value);
				}
				else if (e.ByTimer)
				{
					// Timer-fired events only repeat backspace or open a sub-keyboard, and do
					// nothing for other keys. A plain press on a sub-keyboard key types the key's
					// Text instead of its command value.
					if (value == "{backspace}")
						Backspace();
					else if (value.StartsWith("{subKeyboard("))
						ShowSubLayout(Argument(value), e.Button);
				}
				else if (value == "{backspace}")
					Backspace();
				else if (value == "{enter}")
				{
					// Enter inserts a line break only when line breaks are allowed; otherwise it
					// confirms like OK.
					if (allowLinebreak)
						Type(System.Environment.NewLine);
					else
						Confirm();
				}
				else if (value == "{hide}")
				{
					// Hide discards the text, so the callback receives null.
					result = null;
					Close();
				}
				else if (value.StartsWith("{changeLayout("))
					ShowLayout(Argument(value));
				else if (value.StartsWith("{subKeyboard("))
					Type(e.Button.Text);
				else
					Type(value);
			}
			catch (Exception ex)
			{
				// Errors are logged rather than thrown, so a failing key press does not escape the
				// event handler.
				Globals.Logger.LogException(ex);
			}
		}

		private void Type(string value)
		{
			text += value;
			// A layout that names a follow-up layout switches to it after one character is typed.
			if (layout.ChangeToLayoutAfterFirstPrint != null)
				ShowLayout(layout.ChangeToLayoutAfterFirstPrint);
			ShowText();
		}

		private void Backspace()
		{
			if (text.Length > 0)
				text = text.EndsWith(System.Environment.NewLine) ? text.Substring(0, text.Length - System.Environment.NewLine.Length) : text.Substring(0, text.Length - 1);
			ShowText();
		}

		private void ShowText()
		{
			// A red colour left by a rejected Confirm resets on the next edit.
			textLabel.ForeColor = Color.Black;
			// das Feld ist eine Zeile hoch: es zeigt die Zeile, die gerade geschrieben wird
			textLabel.Text = text.Substring(text.LastIndexOf('\n') + 1);
			suggestionPanel.Controls.Clear();
			// No suggestions are shown without a dictionary or while the buffer is empty.
			if (dictionary == null || text == "")
				return;
			int x = 4;
			foreach (string word in dictionary)
			{
				// Words must start with the whole buffer, ignoring case, and an exact match is
				// skipped. Buttons go at x 4, 202, 400 and 598; the next would be at 796, which is
				// past 600, so at most four are shown.
				if (x > 600 || !word.StartsWith(text, StringComparison.CurrentCultureIgnoreCase) || word == text)
					continue;
				TelverenButtonSmall suggestion = new TelverenButtonSmall();
				suggestion.AutoTranslate = false;
				suggestion.Text = word;
				suggestion.Location = new Point(x, 0);
				suggestion.Size = new Size(190, 34);
				// Choosing a suggestion replaces the whole buffer with that word.
				suggestion.Click += delegate { text = word; ShowText(); };
				suggestionPanel.Controls.Add(suggestion);
				x += 198;
			}
		}

		private void Confirm()
		{
			// A mask failure keeps the form open and turns the text red.
			if (mask != null && !mask.Match(text))
			{
				textLabel.ForeColor = Color.Red;
				textLabel.Invalidate();
				return;
			}
			result = text;
			// OK is reported through DialogResult as well as through the stored result.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
