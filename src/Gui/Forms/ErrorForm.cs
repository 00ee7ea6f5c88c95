using System;
using System.Windows.Forms;

namespace Telveren.Gui.Forms
{
	/// <summary>
	/// Klasse zur Anzeige eines Error Formulares.
	/// </summary>
	public partial class ErrorForm : Form
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
        public ErrorForm()
		{
			InitializeComponent();
			this.TopMost = true;			
			this.StartPosition = FormStartPosition.Manual;
		}

		#region Public

		/// <summary>
		/// Statische Methode zur Anzeige eines Error Formulares.
		/// </summary>
		/// <param name="error">Fehler Text.</param>
		/// <param name="ex">Exception mit genauerem Fehlertext.</param>
        public static void ShowError(string error, Exception ex)
		{
            ErrorForm form = new ErrorForm();
            form.errorLabel.Text = error;
            form.detailsLabel.Text = ex.Message;
            form.Exception = ex;
            form.ShowDialog();
            form.Dispose();
        }
		
		/// <summary>
		/// Statische Methode zur Anzeige eines Error Formulares.
		/// </summary>
		/// <param name="error">Fehler Text.</param>
		/// <param name="msg">Fehlermeldung.</param>
        public static void ShowError(string error, string msg)
		{
            ErrorForm form = new ErrorForm();
            form.errorLabel.Text = error;
            form.detailsLabel.Text = msg;
            form.Exception = null;
            form.ShowDialog();
            form.Dispose();
        }		

		/// <summary>
		/// Property zum Setzen einer Exception.
		/// </summary>
		public Exception Exception
		{
			set
			{
				try
				{
					if (value == null)
					{
						stacktraceTextBox.Visible = false;
					}
					else
					{
						stacktraceTextBox.Visible = true;
						stacktraceTextBox.Text = value.Message;
						Exception ex = value;
						while (ex != null)
						{
							stacktraceTextBox.Text += "\r\n" + ex.StackTrace;
							if (ex.InnerException != null)
							{
								ex = ex.InnerException;
								stacktraceTextBox.Text += "\r\nCaused by " + ex.Message;
							}
							else
								ex = null;
						}
					}
				}
				catch
				{
                    Globals.Logger.Info("ErrorFormException error... 1: " + DateTime.Now.ToString());
					Console.WriteLine("ErrorFormException error...");
				}
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Event-Handler OK Button.
		/// </summary>
		/// <param name="sender">Button der das Event schickt.</param>
		/// <param name="e">Parameter des Events.</param>
		private void okButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		#endregion
	}
}
