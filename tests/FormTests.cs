/*
 * Shows the application's forms and popups for real and reaches their private controls through
 * Reflect.Get. Modal forms go through Ui.Run with follow-up steps that inspect them and then close
 * them. Popups with their own thread are found through static fields and driven with Invoke on
 * that thread; the test checks they end by joining the thread within 3 s. Several expectations
 * assume an 800×480 screen, and the popup tests share one static InformationPopup created by the
 * test class constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Telveren;
using Telveren.Core.Data;
using Telveren.Core.Logging;
using Telveren.Gui.Controls;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Input;
using Telveren.Gui.Forms.Popup;
using Xunit;

namespace Telveren.Tests
{
    /// <summary>
    /// Reads a field or property by name, walking up the base types, because GetField and
    /// GetProperty do not return private members declared on a base class. Passing a Type reads a
    /// static member with a null target, and passing an instance reads from that instance. A field
    /// wins over a property of the same name on the same type. A name found nowhere throws
    /// MissingMemberException, and a wrong T fails the cast.
    /// </summary>
    public static class Reflect
    {
        public static T Get<T>(object obj, string name)
        {
            Type type = obj as Type ?? obj.GetType();
            object target = obj is Type ? null : obj;
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(target);
                PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (property != null)
                    return (T)property.GetValue(target, null);
            }
            throw new MissingMemberException(name);
        }
    }

    public class FormTests
    {
        [Fact]
        public void DefaultFormShowsVersionDeviceAndARunningClock()
        {
            // Version "1.2.3" with 4 is expected to display as 1.2.3.4.
            Globals.Version = new Telveren.Version("1.2.3", 4);
            var form = new TelverenDefaultForm();
            // The clock is read in the first step and again after 1.1 s of pumping, so a clock
            // that ticks every second must have changed.
            string firstTime = null;
            Ui.Run(() => form.ShowDialog(),
                () => firstTime = Reflect.Get<TelverenLabel>(form, "timeLabel").Text,
                () => Ui.Pump(1100),
                () =>
                {
                    Assert.Same(form, TelverenForm.Current);
                    Assert.Same(form, Globals.ActiveForm);
                    Assert.Equal("Version: 1.2.3.4", Reflect.Get<TelverenLabel>(form, "versionLabel").Text);
                    Assert.Equal("Telveren", Reflect.Get<TelverenLabel>(form, "labelOem").Text);
                    Assert.Equal(DateTime.Now.ToString("dd.MM.yyyy"), Reflect.Get<TelverenLabel>(form, "dateLabel").Text);
                    Assert.Matches(@"^\d\d:\d\d:\d\d$", firstTime);
                    Assert.NotEqual(firstTime, Reflect.Get<TelverenLabel>(form, "timeLabel").Text);
                    form.Close();
                });
        }

        [Fact]
        public void MenuFormShowsItsButtonsAndControlFormItsFooter()
        {
            var menu = new TelverenMenuForm();
            menu.AddButton("Messen");
            menu.AddButton("Drucken");
            Ui.Run(() => menu.ShowDialog(), () =>
            {
                TelverenPanel footer = Reflect.Get<TelverenPanel>(menu, "footerPanel");
                TelverenButton[] buttons = footer.Controls.OfType<TelverenButton>().ToArray();
                Assert.Equal(new[] { "Messen", "Drucken" }, buttons.Select(b => b.Text));
                // Both footer buttons are 120×44 at y 6, at x 32 and x 184, which leaves a 32 px
                // gap after the first one ends at 152.
                Assert.Equal(new[] { new Rectangle(32, 6, 120, 44), new Rectangle(184, 6, 120, 44) }, buttons.Select(b => b.Bounds));
                menu.Close();
            });

            var control = new ControlForm();
            Ui.Run(() => control.ShowDialog(), () =>
            {
                Assert.True(Reflect.Get<TelverenButtonSmall>(control, "okButton").Visible);
                // The back button text starts with a space.
                Assert.Equal(" Zurück", Reflect.Get<TelverenButtonSmallDark>(control, "backButton").Text);
                control.Close();
            });
        }

        /// <summary>
        /// Created counts constructor runs across all instances, and Inits counts Init calls per
        /// instance.
        /// </summary>
        public class CountingForm : TelverenForm
        {
            public static int Created;
            public int Inits;
            public CountingForm() { Created++; }
            public override void Init() { Inits++; }
        }

        [Fact]
        public void LazyFormCreatesItsFormOnceOnFirstUse()
        {
            // Registering under "counting" must not build the form; the first Form access builds
            // it once and calls Init once. Created is static, so the 0 check needs no CountingForm
            // built earlier in the run.
            var lazy = new LazyForm(typeof(CountingForm), "counting");
            Assert.Same(lazy, TelverenForm.RegisteredForms["counting"]);
            Assert.Equal(0, CountingForm.Created);
            var form = (CountingForm)lazy.Form;
            Assert.Same(form, lazy.Form);
            Assert.Equal(1, CountingForm.Created);
            Assert.Equal(1, form.Inits);
        }

        [Fact]
        public void CurrentGoesBackToTheFormBelowWhenAFormCloses()
        {
            var below = new TelverenDefaultForm();
            var above = new ControlForm();
            Ui.Run(() => below.ShowDialog(),
                () => Ui.Run(() => above.ShowDialog(), () =>
                {
                    Assert.Same(above, TelverenForm.Current);
                    above.Close();
                }),
                () =>
                {
                    Assert.Same(below, TelverenForm.Current);
                    Assert.Same(below, Globals.ActiveForm);
                    // A non-modal form that opens and closes must leave Current on the form below.
                    var other = new ControlForm();
                    other.Show();
                    other.Close();
                    Assert.Same(below, TelverenForm.Current);
                    below.Close();
                });
        }

        [Fact]
        public void ErrorFormShowsMessageAndStackTrace()
        {
            Exception error;
            // Thrown and caught, so the exception has a stack trace naming this test method.
            try { throw new InvalidOperationException("kaputt", new ArgumentException("innen")); }
            catch (Exception e) { error = e; }
            // A message-only error first, which the step just closes.
            Ui.Run(() => ErrorForm.ShowError("Fehler", "zuerst"), () => Ui.Open<ErrorForm>().Close());
            Ui.Run(() => ErrorForm.ShowError("Fehler", error), () =>
            {
                ErrorForm form = Ui.Open<ErrorForm>();
                // The form must fit within the 480 px screen height.
                Assert.True(form.Bottom <= 480);
                Assert.Equal("kaputt", Reflect.Get<Control>(form, "detailsLabel").Text);
                string trace = Reflect.Get<TextBox>(form, "stacktraceTextBox").Text;
                Assert.Contains("ErrorFormShowsMessageAndStackTrace", trace);
                // The inner message follows "Caused by" in the trace text.
                Assert.Contains("Caused by innen", trace);
                form.Close();
            });
        }
    }

    public class PopupTests
    {
        /// <summary>
        /// All popup tests read this one static instance, so it is created only if no earlier test
        /// made it.
        /// </summary>
        public PopupTests()
        {
            if (InformationPopup.infoFormStatic == null)
                InformationPopup.infoFormStatic = new InformationPopup();
        }

        private static void PressOk(Form popup)
        {
            Reflect.Get<TelverenButton>(popup, "okButton").TriggerClick(EventArgs.Empty);
        }

        private static void AssertCentred(Form popup)
        {
            // Centred on an 800×480 screen.
            Assert.Equal(new Point((800 - popup.Width) / 2, (480 - popup.Height) / 2), popup.Location);
        }

        [Fact]
        public void InformationPopupShowsAndClosesOnOk()
        {
            Ui.Run(() => InformationPopup.Show("Titel", "Alles gut"), () =>
            {
                InformationPopup popup = InformationPopup.infoFormStatic;
                Assert.True(popup.Visible);
                AssertCentred(popup);
                Assert.Equal("Titel", popup.HeaderText);
                Assert.Equal("Alles gut", popup.BodyText);
                PressOk(popup);
            });
            // The close is pumped before the visibility check.
            Ui.Pump(200);
            Assert.False(InformationPopup.infoFormStatic.Visible);

            Ui.Run(() => InformationPopup.ShowError("Defekt"), () =>
            {
                Assert.Equal("Fehler", InformationPopup.infoFormStatic.HeaderText);
                AssertCentred(InformationPopup.infoFormStatic);
                PressOk(InformationPopup.infoFormStatic);
            });

            // the calling program's form runs the message loop that closes the non-modal popup
            var main = new TelverenDefaultForm();
            Ui.Run(() => main.ShowDialog(),
                () => InformationPopup.ShowSave("Gespeichert", "Daten gespeichert"),
                () =>
                {
                    Assert.True(InformationPopup.infoFormStatic.Visible);
                    PressOk(InformationPopup.infoFormStatic);
                    // The popup reports itself closed immediately after OK.
                    Assert.True(InformationPopup.infoFormStatic.IsClosed);
                },
                () => Ui.Run(() => InformationPopup.Show("Danach"), () =>
                {
                    Assert.True(InformationPopup.infoFormStatic.Visible);
                    PressOk(InformationPopup.infoFormStatic);
                }),
                () => main.Close());
        }

        [Fact]
        public void AsyncInformationPopupsCloseByCode()
        {
            // The popup runs on its own thread; 500 ms of pumping gives it time to appear before
            // its static thread and popup fields are read.
            InformationPopup.ShowInformationAsync("Info", "Bitte warten");
            Ui.Pump(500);
            Thread thread = Reflect.Get<Thread>(typeof(InformationPopup), "thread");
            InformationPopup popup = Reflect.Get<InformationPopup>(typeof(InformationPopup), "popup");
            Assert.Equal("Info", popup.HeaderText);
            // Invoke runs the click on the popup's own thread, which owns its window.
            popup.Invoke(new Action(() => PressOk(popup)));
            Assert.True(thread.Join(3000));

            InformationPopup.ShowInformationAsync("Info", "Noch einmal");
            Ui.Pump(500);
            thread = Reflect.Get<Thread>(typeof(InformationPopup), "thread");
            popup = Reflect.Get<InformationPopup>(typeof(InformationPopup), "popup");
            Assert.Equal("Noch einmal", popup.BodyText);
            // ClosePopup ends the popup from outside, which must let its thread finish.
            InformationPopup.ClosePopup();
            Assert.True(thread.Join(3000));

            InformationPopup.ShowFuerDaniel("Daniel", "Hinweis");
            // Read without pumping, so this variant must have its popup in place when it returns.
            popup = Reflect.Get<InformationPopup>(typeof(InformationPopup), "popup");
            Assert.Equal("Daniel", popup.HeaderText);
            thread = Reflect.Get<Thread>(typeof(InformationPopup), "thread");
            InformationPopup.ClosePopup();
            Assert.True(thread.Join(3000));
        }

        [Fact]
        public void WaitPopupsModalAndAsync()
        {
            Ui.Run(() => WaitPopup.ShowDialog("Lade"), () =>
            {
                Assert.Equal("Lade", Ui.Open<WaitPopup>().BodyText);
                // The modal wait popup is closed from the step by the static CloseDialog.
                WaitPopup.CloseDialog();
            });

            // Opens the async wait popup; after 300 ms the screen is captured to check that the
            // bar is drawn.
            Globals.ShowWait("Bitte warten");
            Ui.Pump(300);
            Assert.False(WaitPopup.IsAsyncClosed);
            WaitPopup shown = Reflect.Get<WaitPopup>(typeof(WaitPopup), "AsyncForm");
            using (var screen = new Bitmap(800, 480))
            {
                using (Graphics g = Graphics.FromImage(screen))
                    g.CopyFromScreen(0, 0, 0, 0, screen.Size);
                // the white track of the bar
                Assert.Equal(Color.White.ToArgb(), screen.GetPixel(shown.Left + 60, shown.Bottom - 60).ToArgb());
            }
            Assert.True(Globals.IsWaitActive);
            // Closing must flip both the popup's closed flag and IsWaitActive.
            Globals.CloseWait();
            Assert.True(WaitPopup.IsAsyncClosed);
            Assert.False(Globals.IsWaitActive);

            Ui.Run(() => WaitPopupCancel.ShowDialog("Abbrechbar"), () =>
            {
                WaitPopupCancel popup = Ui.Open<WaitPopupCancel>();
                Reflect.Get<TelverenButton>(popup, "actionButton").TriggerClick(EventArgs.Empty);
            });
            // closed is a static flag that the action button sets.
            Assert.True(WaitPopupCancel.closed);

            Globals.ShowWaitCancel("Async");
            Ui.Pump(300);
            Assert.False(WaitPopupCancel.IsAsyncClosed);
            WaitPopupCancel async = Reflect.Get<WaitPopupCancel>(typeof(WaitPopupCancel), "AsyncForm");
            // The cancel button is clicked on the popup's thread, which must then end within 3 s.
            async.Invoke(new Action(() => Reflect.Get<TelverenButton>(async, "actionButton").TriggerClick(EventArgs.Empty)));
            Assert.True(WaitPopupCancel.AsyncPopupThread.Join(3000));
            Assert.True(WaitPopupCancel.IsAsyncClosed);
        }

        [Fact]
        public void LoadingLocksTheActiveForm()
        {
            var form = new TelverenDefaultForm();
            Ui.Run(() => form.ShowDialog(), () =>
            {
                // Setting Loading disables the active form and opens the async wait popup;
                // clearing it re-enables the form and closes the popup.
                Globals.Loading = true;
                Assert.False(form.Enabled);
                Assert.False(WaitPopup.IsAsyncClosed);
                Globals.Loading = false;
                Assert.True(form.Enabled);
                Assert.True(WaitPopup.IsAsyncClosed);
                form.Close();
            });
        }

        [Fact]
        public void StopTestPopupRaisesStopClickAndCloses()
        {
            int stops = 0;
            EventHandler handler = (s, e) => stops++;
            // StopClick is static, so the handler is removed in finally to keep it from counting
            // in later tests.
            StopTestPopup.StopClick += handler;
            try
            {
                StopTestPopup.Show("Test", "Läuft");
                StopTestPopup popup = Reflect.Get<StopTestPopup>(typeof(StopTestPopup), "popup");
                Ui.Pump(300);
                // The stop button is clicked on the popup's own thread and must raise StopClick
                // exactly once.
                popup.Invoke(new Action(() => Reflect.Get<TelverenButton>(popup, "stopTelverenButton").TriggerClick(EventArgs.Empty)));
                Assert.Equal(1, stops);
                StopTestPopup.close();
                Assert.True(Reflect.Get<Thread>(typeof(StopTestPopup), "thread").Join(3000));
                // a second Show returns once its own popup stands
                StopTestPopup.Show("Test", "Noch einmal");
                // The new popup replaces the field's previous instance.
                Assert.NotSame(popup, Reflect.Get<StopTestPopup>(typeof(StopTestPopup), "popup"));
                Ui.Pump(300);
                StopTestPopup.close();
                Assert.True(Reflect.Get<Thread>(typeof(StopTestPopup), "thread").Join(3000));
            }
            finally
            {
                StopTestPopup.StopClick -= handler;
            }
        }

        [Fact]
        public void HandleExceptionShowsTheFittingMessage()
        {
            // A database error caused by the open failure gets the SD-card hint, any other
            // database error gets the general database text, and any other exception gets an
            // unknown-error text.
            var cases = new Dictionary<Exception, string>
            {
                { new TelverenDatabaseException("x", new Exception("unable to open database file")), "Fehler bei Datenbankabfrage! Bitte SD-Karte einstecken." },
                { new TelverenDatabaseException("x", new Exception("syntax")), "Fehler bei Datenbankabfrage!" },
                { new Exception("Sichtbar"), "Unbekannter Fehler!" },
            };
            foreach (var c in cases)
            {
                Ui.Run(() => Globals.HandleException(c.Key), () =>
                {
                    Assert.Equal(c.Value, InformationPopup.infoFormStatic.BodyText);
                    PressOk(InformationPopup.infoFormStatic);
                });
            }
            // an exception nothing caught keeps its type
            var unhandled = new UnhandledExceptionEventArgs(new TelverenDatabaseException("x", new Exception("syntax")), false);
            // The handler is private static, so it is invoked by reflection with a null sender.
            Ui.Run(() => typeof(Globals).GetMethod("UnhandledExceptionHandler", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, unhandled }), () =>
            {
                Assert.Equal("Fehler bei Datenbankabfrage!", InformationPopup.infoFormStatic.BodyText);
                PressOk(InformationPopup.infoFormStatic);
            });
            // With the second argument true, the exception's own message is shown.
            Ui.Run(() => Globals.HandleException(new Exception("Sichtbar"), true), () =>
            {
                Assert.Equal("Sichtbar", InformationPopup.infoFormStatic.BodyText);
                PressOk(InformationPopup.infoFormStatic);
            });
        }
    }

    public class ComboBoxOptionsTests
    {
        private static List<string> Values(int count)
        {
            // Values "Wert 1" to "Wert n", in order.
            return Enumerable.Range(1, count).Select(i => "Wert " + i).ToList();
        }

        private static TelverenComboBoxOptionsForm Form()
        {
            return Ui.Open<TelverenComboBoxOptionsForm>();
        }

        private static TelverenList List()
        {
            return Reflect.Get<TelverenList>(Form(), "radioList");
        }

        private static void Click(string name)
        {
            Reflect.Get<TelverenButton>(Form(), name).TriggerClick(EventArgs.Empty);
        }

        private static string Page()
        {
            return Reflect.Get<TelverenLabel>(Form(), "pageLabel").Text;
        }

        [Fact]
        public void PagesAndReturnsTheChosenValue()
        {
            string result = null;
            // Thirty values fill two pages, and "Wert 1" is preselected.
            Ui.Run(() => result = TelverenComboBoxOptionsForm.GetValue("Wahl", Values(30), "Wert 1"),
                () =>
                {
                    Assert.Equal("Seite 1 von 2", Page());
                    Click("nextButton");
                    Assert.Equal("Seite 2 von 2", Page());
                    Assert.Contains(List().Items.OfType<TelverenListItem>(), i => "Wert 30".Equals(i.Object));
                    Click("prevButton");
                    Assert.Equal("Seite 1 von 2", Page());
                    // The n key turns to the next page and the p key to the previous one.
                    Ui.Raise(Form(), "OnKeyPress", new KeyPressEventArgs('n'));
                    Assert.Equal("Seite 2 von 2", Page());
                    Ui.Raise(Form(), "OnKeyPress", new KeyPressEventArgs('p'));
                },
                () =>
                {
                    // Selecting "Wert 3" may already close the form, so Enter is sent only while
                    // the form is still open.
                    List().SelectedItem = List().Items.OfType<TelverenListItem>().First(i => "Wert 3".Equals(i.Object));
                    if (Application.OpenForms.OfType<TelverenComboBoxOptionsForm>().Any())
                        Ui.Raise(Form(), "OnKeyPress", new KeyPressEventArgs('\r'));
                });
            Assert.Equal("Wert 3", result);

            // Back returns the preselected value.
            Ui.Run(() => result = TelverenComboBoxOptionsForm.GetValue("Wahl", Values(3), "Wert 2"), () => Click("backButton"));
            Assert.Equal("Wert 2", result);

            // The feedback variant returns null on back.
            Ui.Run(() => result = TelverenComboBoxOptionsForm.GetValueWithFeedback("Wahl", Values(3), "Wert 2"), () => Click("backButton"));
            Assert.Null(result);
        }

        [Fact]
        public void GetValueObjectReturnsTheItemOfTheTappedRow()
        {
            var liste = new TelverenList();
            // Eight rows, each carrying an Object; the filter below skips rows without one.
            TelverenListItem[] items = Enumerable.Range(1, 8).Select(i => (TelverenListItem)new TelverenListLabel(liste, "Zeile " + i, false)).ToArray();
            liste.AddRange(items);
            object result = null;
            Ui.Run(() => result = TelverenComboBoxOptionsForm.GetValueObject("Wahl", liste, null), () =>
            {
                // The passed list is expected to appear exactly once on the main panel.
                Assert.Single(Reflect.Get<Control>(Ui.Open<TelverenComboBoxOptionsForm>(), "mainPanel").Controls.OfType<TelverenList>());
                TelverenListItem row = List().Items.Where(i => i.Object != null).ElementAt(6);
                Cursor.Position = new Point(700, 300);
                List().SelectedItem = row;
            });
            // The result is the very item passed in: the seventh row, which is index 6.
            Assert.Same(items[6], result);
        }
    }
}
