/*
 * Holds application-wide state and services: the logger, translator, data managers, screen
 * settings, install paths and the active form, together with central exception handling and the
 * wait popups. The static constructor creates the sync objects, the translator and a console
 * logger, and routes unhandled exceptions into HandleException. HandleException logs the whole
 * exception chain, pauses, closes open popups, clears Loading and then shows a translated error
 * popup. ShowWait and CloseWait set and clear IsWaitActive around the wait popup, and the Loading
 * setter combines both with the active form's own loading flag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using Telveren.Core.Data;
using Telveren.Core.Language;
using Telveren.Core.Logging;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Popup;

namespace Telveren
{
    public static class Globals
    {
	    public static bool TestMemory = false;
	    public static bool initializationDone = false;

		public static Version Version = new Version("0.0.0", 0);
		private static bool _UpdateRunning = false;
		public static bool UpdateRunning
		{
			get
			{
				return _UpdateRunning;
			}
			set
			{
				_UpdateRunning = value;
			}
		}

		/// <summary>
		/// Determines if we are running in the designer
		/// </summary>
		public static bool DesignMode
		{
			// Design mode is detected only by "DefaultDomain" appearing in the AppDomain's
			// friendly name.
			get { return AppDomain.CurrentDomain.FriendlyName.Contains("DefaultDomain"); }
		}

	    public static int ScreenSizeX = 800;
		public static int ScreenSizeY = 480;
		public static int NonClickAreaPercent = 50;
		public static int ItemsPerPage = 25;

		public static int MainThreadId { get; set; }

	    public static bool SimulateCe { get; set; }

	    public static bool SimulateCeNotWorkingAtPC { get; set; }
		/// <summary>
		/// These static readonly fields start as null and get their objects in the static
		/// constructor.
		/// </summary>
		public static readonly object communicationSync = null;
		public static readonly object commReceiveAnalyseSync = null;

		/// <summary>
		/// ContainerLogger reads this flag: while it is false, debug-level entries go only to the
		/// debugger output.
		/// </summary>
		public static bool LOGGING_Debug_Enabled = false;
		public static bool LOGGING_Communication_Enabled = false;

		/// <summary>
		/// Guards isWaitActive, because it is set by the wait methods and read from any thread.
		/// </summary>
		private static readonly object isWaitActiveSyncObject = new object();
		private static bool isWaitActive = false;

	    public static string InstallDir
	    {
		    get
		    {
			    return WorkingDir + "\\Install";
		    }
	    }

	    public static string RollbackDir
	    {
		    get
		    {
			    return WorkingDir + "\\Rollback";
		    }
	    }

	    public static string WorkingDir
	    {
		    get
		    {
				string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
				if (path.Contains("file:///") && SimulateCeNotWorkingAtPC)
				{
					path = path.Replace("file:///", "");
				}

				string directory = Path.GetDirectoryName(path);
			    return directory;
		    }
	    }
		public static bool DoubleBuffering { get; set; }
		public static SystemEnvironment SystemEnvironment { get; set; }
	    public static IUser User { get; set; }


	    /// <summary>
	    /// These delegates are null until they are assigned, and invoking one before that throws
	    /// NullReferenceException.
	    /// </summary>
	    public static System.Func<string, string> GetSettingsValue;
	    public static System.Action<string, string> SetSetting;

	    public static bool IsWaitActive
	    {
			get
			{
				lock (isWaitActiveSyncObject)
				{
					return isWaitActive;
				}
			}
			set
			{
				lock (isWaitActiveSyncObject)
				{
					Globals.isWaitActive = value;
				}
			}
	    }

		static Globals()
		{
			communicationSync = new object();
			commReceiveAnalyseSync = new object();
			Translator = new CheckTranslator();
			// The logger starts as a console logger named "System" with threshold LogLevel.Notice
			// (5).
			Logger = new ConsoleLogger("System", LogLevel.Notice.Level);
			TransparentColor = Color.FromArgb(255, 0, 255);
			// Unhandled exceptions from any thread end up in HandleException, without a forced
			// popup.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);
		}

		private static void UnhandledExceptionHandler(Object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				// ExceptionObject need not be an Exception, so anything else is wrapped in a new
				// Exception built from its text.
				HandleException(e.ExceptionObject as Exception ?? new Exception(e.ExceptionObject.ToString()), false);
			}
			catch (Exception ex)
			{
				Globals.Logger.LogException(ex);
			}
		}

		public static Color TransparentColor { get; set; }
		
		public static DataManager DataManager { get; set; }
		public static DataManager UserManager { get; set; }

		public static ITranslator Translator { get; set; }
		
		public static ILogger Logger { get; set; }
		
		public static TelverenForm ActiveForm { get; set; }

		/// <summary>
		/// Recurses through InnerException, with count as the depth; the thread header is written
		/// only at depth 0, and the main thread shows as "[MAIN]". For one inner exception the
		/// output is: header, outer text, begin(0), inner text, begin(1), "#NULL#", end(1), end(0).
		/// </summary>
		public static void LogException(Exception ex, int count = 0)
		{
			try
			{
				if (ex == null)
				{
					Globals.Logger.Error("#NULL#");
				}
				else
				{
					if (count == 0)
						Globals.Logger.Error("Thread '" + (Thread.CurrentThread.ManagedThreadId == Globals.MainThreadId ? "[MAIN]" : Thread.CurrentThread.Name) + "' caused an Exception");
					Globals.Logger.Error(ex.ToString());
					Globals.Logger.Error("---InnerException(" + count + ") begin---");
					Globals.LogException(ex.InnerException, count + 1);
					Globals.Logger.Error("---InnerException(" + count + ") end---");
				}
			}
			catch (Exception subException)
			{
				// If logging itself fails, a shorter form is tried, and then the logger's own
				// LogException; anything after that is swallowed.
				try
				{
					if (ex == null || subException == null)
					{
						Globals.Logger.Error("Error during write LogException");
						if (ex != null) Globals.Logger.Error(ex.ToString());
						if (subException != null) Globals.Logger.Error(subException.ToString());
					}
					else
						Globals.Logger.Error("Error during write LogException: " + subException.Message + " : " + ex.Message);
				}
				catch (Exception subTryCatchException)
				{
					try
					{
						Globals.Logger.LogException(subTryCatchException);
					}
					catch
					{
						// Do nothing here
					}
				}
			}
		}

		public static void HandleException(Exception ex, bool forceShow = false)
		{
			try
			{
				LogException(ex);
			}
			catch
			{
				Globals.Logger.Info("HandleException Failure 1: " + DateTime.Now.ToString());
				try
				{
					Globals.Logger.Debug("Could not log Exception!" + ex);
				}
				catch
				{
					Globals.Logger.Info("HandleException Failure 2: " + DateTime.Now.ToString());
				}
			}

			// The event is never set, so this simply blocks the calling thread for 500 ms before
			// the popups are closed.
			using (ManualResetEvent pause = new ManualResetEvent(false))
				pause.WaitOne(500);

			// Each cleanup step has its own try, so one failure does not skip the steps after it.
			try
			{
				StopTestPopup.close();
			}
			catch
			{
				Globals.Logger.Error("Fehler beim StopTestPopup.Close");
			}

			try
			{
				// Setting Loading to false closes the wait popup, waits up to 5 s for its thread
				// and clears the active form's loading state.
				Globals.Loading = false;
			}
			catch
			{
				Globals.Logger.Error("Fehler beim Loading");
			}

			try
			{
				InformationPopup.ClosePopup();
			}
			catch
			{
				Globals.Logger.Error("Fehler beim InformationPopup.ClosePopUp");
			}
			try
			{

				// For database exceptions, a popup appears only when there is an inner exception;
				// its message text picks the SD-card hint or the general database text.
				if (ex is TelverenDatabaseException)
				{
					if (ex.InnerException != null)
					{
						if (ex.InnerException.Message.Contains("I/O error") || ex.InnerException.Message.Contains("unable to open database file"))
						{
							Globals.Logger.Error("Fehler bei Datenbankabfrage! Bitte SD-Karte einstecken.");
							InformationPopup.ShowError(Globals.Translator._("Fehler bei Datenbankabfrage! Bitte SD-Karte einstecken."));
						}
						else
						{
							Globals.Logger.Error("Fehler bei Datenbankabfrage!");
							InformationPopup.ShowError(Globals.Translator._("Fehler bei Datenbankabfrage!"));
						}
					}
				}
				else if (forceShow)
				{
					InformationPopup.ShowError(ex.Message);
				}
				else
				{
					// Simulation mode or an admin user gets "general error", everyone else
					// "unknown error"; both log the exception again first.
					if ((Globals.SimulateCe || (Globals.User != null && Globals.User.IsAdmin)))
					{
						Globals.Logger.Error("Allgemeiner Fehler!");
						Globals.Logger.LogException(ex);
						InformationPopup.ShowError(Globals.Translator._("Allgemeiner Fehler!"));
					}
					else
					{
						Globals.Logger.Error("Unbekannter Fehler!");
						Globals.Logger.LogException(ex);
						InformationPopup.ShowError(Globals.Translator._("Unbekannter Fehler!"));
					}
				}
			}
			catch (Exception e)
			{
				try
				{
					Globals.Logger.Error("Could not log Exception!" + e);
				}
				catch
				{
					Globals.Logger.Info("HandleException Failure 3: " + DateTime.Now.ToString());
				}
			}
		}

		public static bool Ask(string title, string question, params object[] questionParameters)
		{
			// The title and the question pass through the translator, with the question formatted
			// with its parameters, and the dialog's result is returned directly.
			return QuestionPopup.ShowDialog(Translator._(title), Translator._(question, questionParameters), "Ja", "", "Nein");
		}

		public static void ShowWait(string msg)
		{
			Globals.IsWaitActive = true;
			WaitPopup.ShowPopup(msg);
		}

		public static void ShowWaitCancel(string msg)
		{
			Globals.IsWaitActive = true;
			WaitPopupCancel.ShowPopup(msg);
		}
		/// <summary>
		/// The flag is cleared even if the popup thread has not ended within 5000 ms.
		/// </summary>
		public static void CloseWaitCancel()
		{
			WaitPopupCancel.ClosePopup();
			if (WaitPopupCancel.AsyncPopupThread != null)
			{
				WaitPopupCancel.AsyncPopupThread.Join(5000);
			}
			Globals.IsWaitActive = false;
		}

		public static void CloseWait()
		{
			WaitPopup.ClosePopup();
			if (WaitPopup.AsyncPopupThread != null) 
            {
				WaitPopup.AsyncPopupThread.Join(5000);
			}
			Globals.IsWaitActive = false;
		}

		/// <summary>
		/// Loading is write-only: true shows a translated "please wait" popup, false closes it, and
		/// either value is passed on to ActiveForm when one is set.
		/// </summary>
		public static bool Loading
		{
			set
			{
				if (value)
				{
					ShowWait(Globals.Translator._("Bitte warten"));
				}
				else
				{
					CloseWait();
				}

				if (ActiveForm != null)
				{
					ActiveForm.Loading = value;
				}
			}
		}
    }
}
