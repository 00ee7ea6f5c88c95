/*
 * Drives real desktop input under X. A background thread runs xdotool to press keys in a named
 * window while the code under test blocks on its own dialog. A registry helper writes a command
 * file and calls an external tool whose log the test reads. A keyboard listener is checked against
 * keys typed into a form. Each xdotool search matches a window title used in the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Telveren;
using Telveren.Gui;
using Xunit;

namespace Telveren.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// The thread starts before the blocking call, and search --sync waits for the window, so
        /// the keys arrive while Ask blocks. Each run is given up to 20 s.
        /// </summary>
        private static void XdotoolLater(string arguments)
        {
            new Thread(() =>
            {
                using (Process p = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
                    p.WaitForExit(20000);
            }).Start();
        }

        [Fact]
        public void AskStartsTheQuestionProgramAndReadsTheAnswer()
        {
            XdotoolLater("search --sync --name ^Frage$ key Return");
            // Return answers yes, and Escape answers no.
            Assert.True(Globals.Ask("Frage", "Weiter mit $1?", "Test"));
            XdotoolLater("search --sync --name ^Frage$ key Escape");
            Assert.False(Globals.Ask("Frage", "Weiter?"));
        }

        [Fact]
        public void RegHelperWritesItsFileAndRunsTheTool()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The save file goes into a fresh folder, and the tool's log is deleted, so line
            // counts start at zero.
            RegHelper.RegSaveFile = Path.Combine(folder, "regsave.txt");
            string log = Path.Combine(System.Environment.CurrentDirectory, "ndcucfg.log");
            File.Delete(log);

            RegHelper.Save();
            Assert.Equal("reg save" + System.Environment.NewLine, File.ReadAllText(RegHelper.RegSaveFile));
            Assert.EndsWith(" -c reg save", File.ReadAllText(log).Trim());

            // A file that already exists keeps its own content, and the tool still runs, adding a
            // second log line.
            File.WriteAllText(RegHelper.RegSaveFile, "eigene Befehle");
            RegHelper.Save();
            Assert.Equal("eigene Befehle", File.ReadAllText(RegHelper.RegSaveFile));
            Assert.Equal(2, File.ReadAllLines(log).Length);
        }

        [Fact]
        public void KeyboardListenerSeesKeysAndSwallowsHandledOnes()
        {
            Globals.SystemEnvironment = new SystemEnvironment();
            var form = new Form { Text = "Tasten" };
            var box = new TextBox();
            form.Controls.Add(box);
            var listener = new KeyboardListener();
            string heard = "";
            // Records every key, but marks B handled, so B must not reach the text box.
            listener.KeyDown += (s, e) => { heard += e.KeyCode; e.Handled = e.KeyCode == Keys.B; };
            Ui.Run(() => form.ShowDialog(),
                () => { listener.Start(); box.Focus(); XdotoolLater("search --sync --name ^Tasten$ windowfocus --sync key a b"); },
                () => Ui.Pump(1000),
                () =>
                {
                    Assert.Equal("AB", heard);
                    Assert.Equal("a", box.Text);
                    listener.Stop();
                    // After Stop, the listener hears nothing more, while c still reaches the box.
                    XdotoolLater("key c");
                },
                () => Ui.Pump(1000),
                () =>
                {
                    Assert.Equal("AB", heard);
                    Assert.Equal("ac", box.Text);
                    form.Close();
                });
        }
    }
}
