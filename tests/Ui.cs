/*
 * Lets a test script a modal form from outside: a WinForms timer runs queued steps one per tick on
 * the UI thread while the blocking call's message loop pumps them, and steps use Open, Find and
 * Press to reach controls and fake clicks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Telveren.Tests
{
    /// <summary>
    /// Drives forms as a finger would: steps run on the UI thread, 300 ms apart, while a blocking
    /// call (a modal dialog) pumps the messages.
    /// </summary>
    public static class Ui
    {
        public static void Run(Action blockingCall, params Action[] steps)
        {
            // keep the real pointer off the forms: windows that move under it get its motion events
            Cursor.Position = new System.Drawing.Point(1023, 767);
            Exception failure = null;
            var queue = new Queue<Action>(steps);
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            int idle = 0;
            // Each tick runs one step; once the queue is empty, 20 further ticks (about 6 s) with
            // the call still blocking count as a hung dialog.
            timer.Tick += (s, e) =>
            {
                try
                {
                    if (queue.Count > 0)
                        queue.Dequeue()();
                    else if (++idle > 20)
                        throw new TimeoutException("a dialog stayed open");
                }
                catch (Exception ex)
                {
                    // Only the first failure is kept; closing every open form ends the modal loop
                    // so blockingCall returns, and ToList copies OpenForms because closing removes
                    // forms from it.
                    failure = failure ?? ex;
                    queue.Clear();
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Close();
                }
            };
            timer.Start();
            try
            {
                blockingCall();
                // If the blocking call returns before all steps have run, the rest are pumped
                // here.
                while (queue.Count > 0 && failure == null)
                    Pump(50);
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (failure != null)
                throw new Exception("step failed", failure);
        }

        public static T Open<T>() where T : Form
        {
            // The most recently opened form of that type; Last throws when none is open.
            return Application.OpenForms.OfType<T>().Last();
        }

        public static void Pump(int ms)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            // Depth-first: a child is tested before its descendants and the first match wins; null
            // when nothing matches.
            foreach (Control c in parent.Controls)
            {
                if (c is T && match((T)c))
                    return (T)c;
                T inner = Find(c, match);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            // The On* methods are protected, so reflection raises the events without real input.
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(control, new object[] { e });
        }

        public static void Press(Control control, int x = 5, int y = 5)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Raise(control, "OnClick", EventArgs.Empty);
        }
    }
}
