/*
 * Drives the on-screen keyboard form from xUnit tests by pressing its layout buttons and reading
 * its private fields through Reflect. Each test opens KeyboardForm.GetValue inside Ui.Run with a
 * result callback and a steps action that types with Key and Type. The test then compares the
 * string the callback received with the expected input. Note is a small persistent row type used
 * only by the last test, which binds map controls of a TelverenList to a SQLite row and checks
 * that values typed on the keyboard reach both the object and the table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telveren;
using Telveren.Core.Data;
using Telveren.Gui.Controls;
using Telveren.Gui.Controls.Keyboard;
using Telveren.Gui.Forms.Input;
using Telveren.Gui.Forms.Popup;
using Xunit;

namespace Telveren.Tests
{
    /// <summary>
    /// Maps to table "note", whose columns the last test creates with the same names; Id is a
    /// generated key, so the database assigns it on insert.
    /// </summary>
    [DbTable(Name = "note")]
    public class Note : PersistentObject
    {
        [DbColumn(IsPrimaryKey = true, IsGeneratedKey = true)]
        public long Id { get; set; }

        [DbColumn]
        public string Text { get; set; }

        [DbColumn]
        public DateTime? Due { get; set; }

        [DbColumn]
        public bool Done { get; set; }

        [DbColumn]
        public string Color { get; set; }
    }

    public class KeyboardTests
    {
        private static KeyboardForm Form()
        {
            return Ui.Open<KeyboardForm>();
        }

        /// <summary>
        /// Finds the first button of the current layout whose Value equals key, or, for a
        /// sub-keyboard button (Value starting with "{subKeyboard("), whose visible Text equals
        /// key, and raises mouse-down then mouse-up on it. A holdMs above zero pumps messages
        /// between the two events to make a long press, as LongPressTypesTheSubKey does with 1100
        /// ms. First throws InvalidOperationException when no button matches.
        /// </summary>
        public static void Key(string key, int holdMs = 0)
        {
            // The form and its layout field are read again on every press, because an earlier key
            // such as a layout change may have replaced the layout.
            Layout layout = Reflect.Get<Layout>(Form(), "layout");
            SmoothButton button = layout.Buttons.First(b => b.Value == key || (b.Value.StartsWith("{subKeyboard(") && b.Text == key));
            Ui.Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            if (holdMs > 0)
                Ui.Pump(holdMs);
            Ui.Raise(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
        }

        /// <summary>
        /// Presses one key per character and switches to "QWERTZ" before an upper-case letter only
        /// while the current layout class is LowerQwertz. In TypesWithShiftAndSpaceAndConfirms the
        /// form opens on UpperQwertz, so the first capital needs no switch, while the capital after
        /// the space does, since the layout is back on LowerQwertz by then.
        /// </summary>
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                string name = Reflect.Get<Layout>(Form(), "layout").GetType().Name;
                if (char.IsUpper(c) && name == "LowerQwertz")
                    Key("{changeLayout(QWERTZ)}");
                Key(c.ToString());
            }
        }

        /// <summary>
        /// Returns whatever the callback received while steps ran; the "untouched" start value
        /// tells a callback that never ran apart from one that reported null.
        /// </summary>
        private static string Enter(string title, string value, Action steps, string layout = null, IMask mask = null, List<string> dictionary = null)
        {
            string result = "untouched";
            Ui.Run(() => KeyboardForm.GetValue(s => result = s, title, value, layout, mask, dictionary), steps);
            return result;
        }

        /// <summary>
        /// With no layout given, the form opens on UpperQwertz; the label shows the typed text, and
        /// {enter} passes it to the callback.
        /// </summary>
        [Fact]
        public void TypesWithShiftAndSpaceAndConfirms()
        {
            Assert.Equal("Hallo Welt", Enter("Name", null, () =>
            {
                Assert.IsType<UpperQwertz>(Reflect.Get<Layout>(Form(), "layout"));
                Type("Hallo Welt");
                Assert.IsType<LowerQwertz>(Reflect.Get<Layout>(Form(), "layout"));
                Assert.Equal("Hallo Welt", Reflect.Get<TelverenLabel>(Form(), "textLabel").Text);
                Key("{enter}");
            }));
        }

        /// <summary>
        /// Holding "a" for 1100 ms on the "qwertz" layout appends its sub key to the start value
        /// "x", and afterwards the sub layout is closed again.
        /// </summary>
        [Fact]
        public void LongPressTypesTheSubKey()
        {
            Assert.Equal("xä", Enter("Umlaut", "x", () =>
            {
                Key("a", 1100);
                Assert.Null(Reflect.Get<Layout>(Form(), "subLayout"));
                Key("{enter}");
            }, "qwertz"));
        }

        /// <summary>
        /// "abc" loses its last character to {backspace}, and the special layout adds "1", giving
        /// "ab1"; layout names are accepted here in lower case and elsewhere in upper case.
        /// </summary>
        [Fact]
        public void BackspaceAndLayoutChanges()
        {
            Assert.Equal("ab1", Enter("Code", "abc", () =>
            {
                Key("{backspace}");
                Key("{changeLayout(special)}");
                Assert.IsType<LowerSpecial>(Reflect.Get<Layout>(Form(), "layout"));
                Key("1");
                Key("{changeLayout(qwertz)}");
                Assert.IsType<LowerQwertz>(Reflect.Get<Layout>(Form(), "layout"));
                Key("{enter}");
            }, "qwertz"));
        }

        [Fact]
        public void HideGivesNoInput()
        {
            // {hide} closes without confirming, so the callback gets null instead of the start
            // value "alt".
            Assert.Null(Enter("Name", "alt", () => Key("{hide}")));
        }

        /// <summary>
        /// Accepts a value only when every character is a digit; an empty string also matches,
        /// because All is true for no elements.
        /// </summary>
        private class DigitsOnly : IMask
        {
            public bool Match(string value) { return value.All(char.IsDigit); }
        }

        /// <summary>
        /// Typing "we" lists the dictionary words with that prefix in list order and leaves out
        /// "Lager", so the match ignores case; clicking the first suggestion takes "Werkstatt". In
        /// the second part, "1x" fails the mask: {enter} does not close the form and the label
        /// turns red, and after a backspace and "2", the value "12" passes.
        /// </summary>
        [Fact]
        public void TakesAWordFromTheDictionaryAndKeepsToTheMask()
        {
            Assert.Equal("Werkstatt", Enter("Ort", null, () =>
            {
                Type("we");
                TelverenPanel suggestions = Reflect.Get<TelverenPanel>(Form(), "suggestionPanel");
                Assert.Equal(new[] { "Werkstatt", "Wetter" }, suggestions.Controls.OfType<TelverenButton>().Select(b => b.Text));
                Ui.Pump(50);
                suggestions.Controls.OfType<TelverenButton>().First().TriggerClick(EventArgs.Empty);
                Key("{enter}");
            }, "qwertz", null, new List<string> { "Werkstatt", "Lager", "Wetter" }));

            Assert.Equal("12", Enter("Zahl", "1", () =>
            {
                Key("x");
                Key("{enter}");
                Assert.Equal(System.Drawing.Color.Red, Reflect.Get<TelverenLabel>(Form(), "textLabel").ForeColor);
                Key("{backspace}");
                Key("2");
                Key("{enter}");
            }, "qwertz", new DigitsOnly()));
        }

        /// <summary>
        /// The extra true argument makes {enter} end a line instead of confirming. The label then
        /// shows only the line being typed, and the OK button returns all lines joined with
        /// Environment.NewLine. The unknown layout name "unbekannt" falls back to UpperQwertz.
        /// </summary>
        [Fact]
        public void ShowsTheLineBeingTypedAndFallsBackToTheDefaultLayout()
        {
            string result = null;
            Ui.Run(() => KeyboardForm.GetValue(s => result = s, "Notiz", "Zeile eins", "unbekannt", null, null, true), () =>
            {
                Assert.IsType<UpperQwertz>(Reflect.Get<Layout>(Form(), "layout"));
                Key("{enter}");
                Type("Zwei");
                Assert.Equal("Zwei", Reflect.Get<TelverenLabel>(Form(), "textLabel").Text);
                Reflect.Get<TelverenButton>(Form(), "okButton").TriggerClick(EventArgs.Empty);
            });
            Assert.Equal("Zeile eins" + System.Environment.NewLine + "Zwei", result);
        }

        /// <summary>
        /// Loads a Note row with Text 'alt' and binds a text box and a date field to it. The nested
        /// Ui.Run steps run in order inside the modal host: each click opens a keyboard whose own
        /// steps type a value. The invalid day entered third raises the information popup, whose OK
        /// is pressed, and the date keeps the value typed before. ValueChanged fires once, and Save
        /// writes the new text to the table.
        /// </summary>
        [Fact]
        public void MapItemsTakeTypedValues()
        {
            SqliteDatabase db = PersistenceTests.CreateDatabase("CREATE TABLE note (Id INTEGER PRIMARY KEY AUTOINCREMENT, Text VARCHAR(100), Due DATETIME, Done BOOLEAN, Color VARCHAR(20)); INSERT INTO note (Text, Done) VALUES ('alt', 0)");
            Globals.DataManager = new DataManager(db);
            // The popup is created here if nothing has set it yet, so the invalid-date step can
            // read its BodyText and press its OK button.
            if (InformationPopup.infoFormStatic == null)
                InformationPopup.infoFormStatic = new InformationPopup();
            Note note = db.Query<Note>(PersistentObject.createSelectStatement(db, typeof(Note))).Single();
            var list = new TelverenList { Size = new System.Drawing.Size(600, 300) };
            var host = new Form { ClientSize = new System.Drawing.Size(600, 300) };
            host.Controls.Add(list);
            list.PersistentObject = note;
            TelverenMapTextBox text = list.MapTextBox("Text", "Text", null, true, "qwertz");
            TelverenMapDateTime due = list.MapDateTime("Due", "Fällig");
            int changes = 0;
            text.ValueChanged += (s, e) => changes++;

            Ui.Run(() => host.ShowDialog(),
                () => Ui.Run(() => Ui.Raise(text, "OnClick", EventArgs.Empty), () => { Type("neu"); Key("{enter}"); }),
                () => Ui.Run(() => Ui.Raise(due, "OnClick", EventArgs.Empty), () => { Key("{changeLayout(SPECIAL)}"); Type("24.12.2026"); Key("{enter}"); }),
                () => Ui.Run(() => Ui.Raise(due, "OnClick", EventArgs.Empty),
                    () => { Key("{changeLayout(SPECIAL)}"); Type("31.02.2026"); Key("{enter}"); },
                    () =>
                    {
                        Assert.Equal("Die Eingabe weist kein gültiges Format auf.", InformationPopup.infoFormStatic.BodyText);
                        Reflect.Get<TelverenButton>(InformationPopup.infoFormStatic, "okButton").TriggerClick(EventArgs.Empty);
                    }),
                () =>
                {
                    list.Save();
                    host.Close();
                });
            Assert.Equal("neu", note.Text);
            Assert.Equal(1, changes);
            Assert.Equal(new DateTime(2026, 12, 24), note.Due);
            Assert.Equal("neu", db.GetValueByQuery("SELECT Text FROM note"));
            db.Disconnect();
        }
    }
}
