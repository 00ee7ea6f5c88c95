/*
 * Stand-in for the device program Question.exe: shows a question with an action and a cancel
 * button and exits 1 for the action button (or Enter), 0 for the cancel button (or Escape).
 * Arguments: title, question, action text, action image path (unused here), cancel text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

static class Question
{
    [STAThread]
    static int Main(string[] args)
    {
        string Arg(int i) { return args.Length > i ? args[i] : ""; }

        var form = new Form { Text = Arg(0), ClientSize = new Size(478, 200), StartPosition = FormStartPosition.CenterScreen, FormBorderStyle = FormBorderStyle.FixedDialog };
        var question = new Label { Text = Arg(1), Location = new Point(10, 10), Size = new Size(458, 120), Font = new Font("Microsoft Sans Serif", 14F) };
        var action = new Button { Text = Arg(2), DialogResult = DialogResult.Yes, Location = new Point(80, 140), Size = new Size(140, 44) };
        var cancel = new Button { Text = Arg(4), DialogResult = DialogResult.No, Location = new Point(258, 140), Size = new Size(140, 44) };
        form.Controls.AddRange(new Control[] { question, action, cancel });
        form.AcceptButton = action;
        form.CancelButton = cancel;
        return form.ShowDialog() == DialogResult.Yes ? 1 : 0;
    }
}
