/*
 * Asks a yes/no question by launching Question.exe with five quoted arguments: title, text, action
 * text, action image path (or an empty pair of quotes), and cancel text. It blocks until the
 * process exits, and exit code 1 means confirmed. Afterwards it kills any Question.exe still
 * listed by ProcessCE. In automatic test mode it waits at most 2.5 s, kills the process and
 * returns true.
 */
namespace Telveren.Gui.Forms.Popup
{
    using Terranova.API;
    using Telveren;
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using System.Diagnostics;

    public class QuestionPopup
    {
        private System.ComponentModel.IContainer components = null;

        public static bool ShowDialog(string titleText, string infoText, string actionText = "Ja", string actionImagePath = "", string cancelText = "Nein")
        {
            // Only the default "Ja" and "Nein" are translated. Custom texts are passed unchanged.
            actionText = actionText.Equals("Ja") ? Globals.Translator._(actionText) : actionText;
            cancelText = cancelText.Equals("Nein") ? Globals.Translator._(cancelText) : cancelText;

            // For example, ("T","Q") with no image gives "T" "Q" "Ja" "" "Nein", followed by a
            // trailing space.
            string pars = "\"" + titleText + "\" " + "\"" + infoText + "\" " + "\"" + actionText + "\" ";
            if (actionImagePath != "")
                pars += "\"" + actionImagePath + "\" ";
            else
                pars += "\"\" ";

            pars += "\"" + cancelText + "\" ";
            Process proc = Process.Start(@"/FFSDISK/startup/Programm/Question.exe", pars);

            if (TelverenForm.DEBUG_AUTOMATIC_TEST_MODE) //Im Automatischen Testmodus den Popup wieder schließen, da sonnst kein Programmablauf möglich wäre
            {
                proc.WaitForExit(2500);
                ProcessInfo[] processes = Terranova.API.ProcessCE.GetProcesses();
                foreach (ProcessInfo process in processes)
                {
                    if (process.FullPath.EndsWith(@"Question.exe"))
                        process.Kill();
                }
                return true;
            }
            proc.WaitForExit();
            int result = proc.ExitCode;
            ProcessInfo[] runningProcesses = Terranova.API.ProcessCE.GetProcesses();
            foreach (ProcessInfo process in runningProcesses)
            {
                if (process.FullPath.EndsWith(@"Question.exe"))
                    process.Kill();
            }
            // DoEvents lets the calling UI process pending messages once the external window is
            // gone.
            Thread.Sleep(50);
            Application.DoEvents();

            // Any exit code other than 1 counts as declined.
            if (result == 1)
                return true;
            return false;
        }
    }
}
