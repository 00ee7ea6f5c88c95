/*
 * Checks the text-measuring, reflection and regression helpers, then drives the scrolling list and
 * torus controls inside a hosted form. The tool tests call static helpers and compare their
 * results. The scroll tests add a control to a 400×300 form and hand Ui.Run the call that shows it
 * modally, plus the steps to run against it. Those steps feed synthetic mouse events through Drag,
 * and a step can leave a glide or snap motion running for the next step to check, so their order
 * matters. Each scroll test stops the control's GuiTimer once the dialog has returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telveren;
using Telveren.Gui.Controls;
using Telveren.Tools;
using Xunit;

namespace Telveren.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Shared font for the measurements; expectations that depend on width are measured with
        /// this same font, so they hold whatever size it renders at.
        /// </summary>
        private static readonly Font font = new Font("Open Sans", 12F);

        [Fact]
        public void WrapBreaksAtTheWidthAndKeepsLongWords()
        {
            // The width is the exact pixel length of "aaa bbb", so that text just fits on one
            // line, and one pixel less forces a break after "aaa".
            int width = StringTools.MeasureStringPixelLength("aaa bbb", font);
            Assert.Equal(new[] { "aaa bbb", "ccc" }, StringTools.Wrap("aaa bbb ccc", font, width));
            Assert.Equal(new[] { "aaa", "bbb" }, StringTools.Wrap("aaa bbb", font, width - 1));
            // A 30-pixel width is narrower than the long word, and the expectation keeps the word
            // whole on its own line instead of splitting it.
            Assert.Equal(new[] { "x", "loooooooooooooooooong", "y" }, StringTools.Wrap("x loooooooooooooooooong y", font, 30));
            // Both a backslash (the C# literal holds a single one) and CRLF are expected to act as
            // line breaks.
            Assert.Equal(new[] { "eins", "zwei", "drei" }, StringTools.Wrap("eins\\zwei\r\ndrei", font, 500));
            // Null input yields one empty line, not an empty array.
            Assert.Equal(new[] { "" }, StringTools.Wrap(null, font, 100));
        }

        [Fact]
        public void StringRules()
        {
            // CRLF and a lone CR both become Environment.NewLine.
            Assert.Equal("a" + System.Environment.NewLine + "b" + System.Environment.NewLine + "c", StringTools.NormalizeLineBreak("a\r\nb\rc"));
            Assert.True(StringTools.IsEmpty("  "));
            Assert.False(StringTools.IsEmpty("x"));
            // A comma and a point both parse as the decimal separator, and surrounding spaces are
            // ignored.
            Assert.Equal(3.25, StringTools.ScrubFloat("3,25"));
            Assert.Equal(3.25, StringTools.ScrubFloat(" 3.25 "));
            // Only the relative height is compared, so the test does not depend on the pixel size
            // the font renders at.
            Assert.True(StringTools.CalcPixelHeight("T", new Font("Open Sans", 24F)) > StringTools.CalcPixelHeight("T", font));
        }

        /// <summary>
        /// Nested test type with a reference, numeric, boolean and nullable property, for path
        /// resolution and value conversion.
        /// </summary>
        public class Node
        {
            public Node Next { get; set; }
            public int Count { get; set; }
            public float Ratio { get; set; }
            public bool Flag { get; set; }
            public DateTime? When { get; set; }
        }

        [Fact]
        public void ResolveAndSetPropertyFollowPathsAndConvert()
        {
            var node = new Node { Next = new Node() };
            // A null link inside the path resolves to null instead of throwing.
            Assert.Null(ClassTools.Resolve(new Node(), "Next.Count"));
            // The string "42" is expected to be converted to int, and the double 2.5 to float,
            // through the dotted path.
            ClassTools.SetProperty(node, "Next.Count", "42");
            ClassTools.SetProperty(node, "Next.Ratio", 2.5);
            ClassTools.SetProperty(node, "Flag", "True");
            ClassTools.SetProperty(node, "When", new DateTime(2026, 12, 24));
            Assert.Equal(42, ClassTools.Resolve(node, "Next.Count"));
            Assert.Equal(2.5f, node.Next.Ratio);
            Assert.True(node.Flag);
            Assert.Equal(new DateTime(2026, 12, 24), node.When);
            // Null clears a nullable property.
            ClassTools.SetProperty(node, "When", null);
            Assert.Null(node.When);
            // Setting through a null link throws, unlike Resolve, which returned null for the same
            // path.
            Assert.Throws<NullReferenceException>(() => ClassTools.SetProperty(new Node(), "Next.Count", 1));
            Assert.Throws<MissingMemberException>(() => ClassTools.Resolve(node, "Missing"));
        }

        [Fact]
        public void CalculatePitchFitsTheFilteredPoints()
        {
            var line = new TimeRegressionLine();
            // points is private, so reflection fills it directly with exact coordinates instead of
            // the timed samples that Add would record.
            var points = (List<Point>)typeof(TimeRegressionLine).GetField("points", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(line);
            // Three points lie on y = 2x + 10; the point at X 1000 is an outlier that the filter
            // in the next call excludes.
            points.AddRange(new[] { new Point(0, 10), new Point(10, 30), new Point(20, 50), new Point(1000, 0) });
            // Slope through (0,10), (10,30), (20,50): (50 - 10) / (20 - 0) = 2, compared to six
            // decimal places.
            Assert.Equal(2.0, line.CalculatePitch(p => p.X < 100), 6);
            // A single point left after filtering gives pitch 0.
            Assert.Equal(0, line.CalculatePitch(p => p.X == 0));
            line.Reset();
            line.Add(5);
            // After Reset, a single added sample also gives 0.
            Assert.Equal(0, line.CalculatePitch(p => true));
            // Only a lower bound is checked, which a value counted in seconds would fail.
            Assert.True(DateTools.UnixTimestampMillis > 1700000000000L);
        }
    }

    public class ScrollTests
    {
        /// <summary>
        /// A fixed client size gives predictable layout and scroll ranges.
        /// </summary>
        private static Form Host(Control control)
        {
            var form = new Form { ClientSize = new Size(400, 300) };
            form.Controls.Add(control);
            return form;
        }

        private static void Drag(Control target, params int[] ys)
        {
            Drag(target, null, ys);
        }

        /// <summary>
        /// Presses at ys[0], moves to each later y with a 60 ms pump before each move, and releases
        /// at the last y. beforeRelease runs after the final pump, so it sees the position while
        /// the button is still down.
        /// </summary>
        private static void Drag(Control target, Action beforeRelease, params int[] ys)
        {
            // the finger's y stays on the screen while the target moves under it
            int top = target.PointToScreen(Point.Empty).Y;
            // Each event's y maps the fixed screen position back into the target's current
            // coordinates. Example: top 100, finger at 140, target moved up 30 to screen y 70,
            // which gives 100 + 140 - 70 = 170.
            Func<int, MouseEventArgs> at = y => new MouseEventArgs(MouseButtons.Left, 1, 50, top + y - target.PointToScreen(Point.Empty).Y, 0);
            // the X server places moved windows asynchronously: give it time before each event
            Ui.Raise(target, "OnMouseDown", at(ys[0]));
            foreach (int y in ys.Skip(1))
            {
                Ui.Pump(60);
                Ui.Raise(target, "OnMouseMove", at(y));
            }
            Ui.Pump(60);
            if (beforeRelease != null)
                beforeRelease();
            Ui.Raise(target, "OnMouseUp", at(ys[ys.Length - 1]));
        }

        [Fact]
        public void LabelWrapsAndSizesItself()
        {
            var label = new TelverenLabel { AutoTranslate = false, Font = new Font("Open Sans", 12F), Width = 120 };
            label.Text = "Ein langer Text, der umbrechen muss";
            Assert.True(label.LineCount > 1);
            label.AutoSize = true;
            label.Text = "Kurz\\Zwei";
            Assert.Equal(2, label.LineCount);
            Assert.Equal(label.LineHeight, label.Height);
            Assert.Equal(StringTools.MeasureStringPixelLength("Zwei", label.Font), label.Width);
        }

        [Fact]
        public void ListScrollsWhenDraggedAndGlidesAfterASwipe()
        {
            var list = new TelverenList { Size = new Size(300, 200) };
            var form = Host(list);
            Ui.Run(() => form.ShowDialog(),
                () =>
                {
                    // Thirty rows overflow the 200 px list, so the scroll bar line must show.
                    for (int i = 0; i < 30; i++)
                        list.AddLabel("Zeile " + i, false);
                    Assert.True(list.barLine.Visible);
                    // Dragging up 30 px in 10 px steps must move the content up by exactly 30
                    // while the button is held.
                    Drag(list.Content, () => Assert.Equal(-30, list.Content.Location.Y), 150, 140, 130, 120);
                },
                () =>
                {
                    // A fast swipe of 60 px per step leaves the GuiTimer running, so the content
                    // keeps gliding after release.
                    Drag(list.Content, 180, 120, 60);
                    Assert.True(list.GuiTimer.Enabled);
                },
                () =>
                {
                    // By the next step, the glide has carried the content more than 150 px up.
                    Assert.True(list.Content.Location.Y < -150);
                    list.ScrollToPosition(0);
                    var row = (TelverenControl)list.Content.Controls[20];
                    // With offset 0, row 20's top lands at the list's top, so the content offset
                    // equals the row's negated Y.
                    list.ScrollToControl(row, 0, false);
                    Assert.Equal(-row.Location.Y, list.Content.Location.Y);
                    form.Close();
                });
            // Stops any glide still ticking after the dialog has returned.
            list.GuiTimer.Stop();
        }

        [Fact]
        public void TorusScrollsAndReportsCompletion()
        {
            var torus = new TelverenTorus { Size = new Size(200, 200) };
            var form = Host(torus);
            var completed = new List<object>();
            // Records the ClosestObject of every completed scroll.
            torus.ScrollCompleted += (s, e) => completed.Add(e.ClosestObject);
            Ui.Run(() => form.ShowDialog(),
                () =>
                {
                    for (int i = 0; i < 20; i++)
                        torus.CreateLabel(i);
                    torus.ScrollElementToPosition = 0;
                    // Cleared here, so the later checks see only completions caused by the drag.
                    completed.Clear();
                    int start = torus.Content.Location.Y;
                    Drag(torus, 150, 120, 90);
                    Assert.NotEqual(start, torus.Content.Location.Y);
                },
                () =>
                {
                    // Waits up to 100 × 50 ms = 5 s for the motion after the drag to stop.
                    for (int wait = 0; torus.GuiTimer.Enabled && wait < 100; wait++)
                        Ui.Pump(50);
                    Assert.False(torus.GuiTimer.Enabled);
                    Assert.NotEmpty(completed);
                    // The reported object is the int that was passed to CreateLabel.
                    Assert.IsType<int>(completed.Last());
                    torus.ScrollToElement(7, 0);
                    // Scrolling element 7 to offset 0 makes it the closest control at that
                    // position.
                    Assert.Equal(7, torus.GetObject(torus.GetClosestControl(0)));
                    torus.Clear();
                    for (int i = 0; i < 20; i++)
                        torus.CreateLabel(i);
                    // A longer, faster drag on the refilled wheel, checked after it settles in the
                    // next step.
                    Drag(torus, 150, 60, 0);
                },
                () =>
                {
                    for (int wait = 0; torus.GuiTimer.Enabled && wait < 100; wait++)
                        Ui.Pump(50);
                    // the refilled wheel wraps: no blank row in its height
                    Assert.DoesNotContain(Enumerable.Range(0, torus.Height), y => !torus.Content.Controls.Cast<Control>().Any(c => c.Top + torus.Content.Top <= y && y < c.Bottom + torus.Content.Top));
                    // a removed row can be added again
                    var row = new TelverenListLabel(new TelverenList(), "x", false);
                    // Adding, removing and re-adding the same row must end with 21 rows: the 20
                    // labels plus this one.
                    torus.AddItem(row);
                    torus.RemoveItem(row);
                    torus.AddItem(row);
                    Assert.Equal(21, torus.Content.Controls.Count);
                    form.Close();
                });
            // Stops any motion still running after the dialog has returned.
            torus.GuiTimer.Stop();
        }
    }
}
