/*
 * xUnit tests that drive Telveren controls and forms: list items bound to a stored record, list
 * layout and selection, text entry through the keyboard form, dragging a scrollable list,
 * background painting, button and check box behaviour, and resource lookup. Paint renders only a
 * control's background into a bitmap, and Host puts controls on a 600x300 form. Tests that show a
 * dialog pass Ui.Run the call that shows it, followed by steps that run while it is open. A nested
 * Ui.Run starts an action that opens a popup and then works on that popup. Global settings changed
 * by a test are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telveren;
using Telveren.Core.Data;
using Telveren.Gui.Controls;
using Telveren.Gui.Forms;
using Telveren.Gui.Forms.Input;
using Telveren.Gui.Forms.Popup;
using Xunit;

namespace Telveren.Tests
{
    public class ControlJobTests
    {
        /// <summary>
        /// Calls the protected OnPaintBackground into a bitmap the size of the control, so pixel
        /// asserts see colours, gradients, borders and images without showing the control.
        /// </summary>
        private static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                Ui.Raise(control, "OnPaintBackground", new PaintEventArgs(g, new Rectangle(0, 0, control.Width, control.Height)));
            return bitmap;
        }

        private static Form Host(params Control[] controls)
        {
            var form = new Form { ClientSize = new Size(600, 300) };
            form.Controls.AddRange(controls);
            return form;
        }

        [Fact]
        public void MapItemsEditAndSaveARecord()
        {
            // The single row starts with Text 'alt', Done false and Color 'rot'; Id comes from
            // AUTOINCREMENT and Due stays null.
            SqliteDatabase db = PersistenceTests.CreateDatabase("CREATE TABLE note (Id INTEGER PRIMARY KEY AUTOINCREMENT, Text VARCHAR(100), Due DATETIME, Done BOOLEAN, Color VARCHAR(20)); INSERT INTO note (Text, Done, Color) VALUES ('alt', 0, 'rot')");
            // Points the global data manager at this test database before the record is bound and
            // saved.
            Globals.DataManager = new DataManager(db);
            Note note = db.Query<Note>(PersistentObject.createSelectStatement(db, typeof(Note))).Single();
            var list = new TelverenList { Size = new Size(600, 300) };
            Form host = Host(list);
            // The Map calls below take only a property name, so the record must be set on the list
            // first.
            list.PersistentObject = note;
            TelverenMapCheckBox done = list.MapCheckBox("Done", "Erledigt");
            TelverenMapComboBox<string> color = list.MapComboBox("Color", "Farbe", new List<string> { "rot", "grün", "blau" });
            TelverenMapTextArea area = list.MapTextArea("Text", "Notiz");
            // AddComboBox names its object and property explicitly, and here it binds to the same
            // Color property as the mapped combo box.
            TelverenListComboBox<string> choice = list.AddComboBox("Auswahl", note, "Color", new List<string> { "rot", "grün" });
            var events = new List<object>();
            done.ValueChanged += (s, e) => events.Add("done");
            color.ValueChanged += (s, e) => events.Add("color");
            // Records the list's value at each change, so the final sequence also shows the order
            // in which the items fired.
            list.SelectedItemsValueChanged += (s, e) => events.Add(list.SelectedItemsValue);

            Ui.Run(() => host.ShowDialog(),
                () =>
                {
                    Assert.False(done.Checked);
                    // A left mouse-up on the inner check box toggles it and writes through to
                    // note.Done at once.
                    Ui.Raise(done.CheckBox, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
                    Assert.True(note.Done);
                    Assert.Equal("rot", Reflect.Get<TelverenLabel>(color, "ValueLabel").Text);
                },
                () => Ui.Run(() => Ui.Raise(color, "OnClick", EventArgs.Empty), () =>
                {
                    // The options form keeps its list in a private field named radioList, read
                    // through reflection.
                    TelverenList options = Reflect.Get<TelverenList>(Ui.Open<TelverenComboBoxOptionsForm>(), "radioList");
                    options.SelectedItem = options.Items.First(i => "blau".Equals(i.Object));
                    // OK is pressed only if the options form is still open after the selection, so
                    // the step works either way.
                    if (Application.OpenForms.OfType<TelverenComboBoxOptionsForm>().Any())
                        Ui.Open<TelverenComboBoxOptionsForm>().OK();
                }),
                () => Ui.Run(() => Ui.Raise(area, "OnClick", EventArgs.Empty), () =>
                {
                    // Backspace removes the t of 'alt', Enter adds a line break and x follows,
                    // giving "al" + NewLine + "x" as asserted below.
                    KeyboardTests.Key("{backspace}");
                    KeyboardTests.Key("{enter}");
                    KeyboardTests.Type("x");
                    // The keyboard form's private okButton confirms the typed text back into the
                    // text area.
                    Reflect.Get<TelverenButton>(Ui.Open<KeyboardForm>(), "okButton").TriggerClick(EventArgs.Empty);
                }),
                () => Ui.Run(() => choice.Clicked(null, EventArgs.Empty), () =>
                {
                    TelverenList options = Reflect.Get<TelverenList>(Ui.Open<TelverenComboBoxOptionsForm>(), "radioList");
                    options.SelectedItem = options.Items.First(i => "grün".Equals(i.Object));
                    if (Application.OpenForms.OfType<TelverenComboBoxOptionsForm>().Any())
                        Ui.Open<TelverenComboBoxOptionsForm>().OK();
                }),
                () =>
                {
                    Assert.Equal("grün", choice.ValueLabel.Text);
                    Assert.Equal("blau", Reflect.Get<TelverenLabel>(color, "ValueLabel").Text);
                    // The edits are held on the object only, so it stays dirty until Save.
                    Assert.True(note.IsDirty);
                    list.Save();
                    host.Close();
                });

            // Expected order: the check box fires "done" before the list's true, the mapped combo
            // fires "color" before "blau", and the text area and the unmapped combo show only as
            // list values.
            Assert.Equal(new object[] { "done", true, "color", "blau", "al" + System.Environment.NewLine + "x", "grün" }, events);
            Assert.False(note.IsDirty);
            // Reads the row back with plain SQL to confirm that Save reached the database, not
            // only the object.
            var row = db.GetDataTable("SELECT Text, Done, Color FROM note").Rows[0];
            Assert.Equal("al" + System.Environment.NewLine + "x", row["Text"]);
            Assert.Equal(true, row["Done"]);
            Assert.Equal("grün", row["Color"]);
            db.Disconnect();
        }

        [Fact]
        public void ListItemsSelectRemoveAndClear()
        {
            // SelectableItems lets the list hold a selected item; the fixed font keeps the wrapped
            // label's height dependent on its text alone.
            var list = new TelverenList { Size = new Size(600, 300), SelectableItems = true, Font = new Font("Microsoft Sans Serif", 10F) };
            // The list sits 40 pixels down inside a form placed at y 200, so its screen
            // coordinates differ from its client ones when GetClosestControl is tested.
            Form host = Host(new Panel { Location = new Point(0, 40), Size = new Size(600, 260), Controls = { list } });
            host.StartPosition = FormStartPosition.Manual;
            host.Location = new Point(0, 200);
            int selections = 0;
            list.SelectedItemChanged += (s, e) => selections++;
            Ui.Run(() => host.ShowDialog(), () =>
            {
                list.AddTopSpacer();
                list.AddLabel("Titel");
                list.AddLabelFitted("Ein langer Text, der auf mehrere Zeilen umbrochen werden muss, weil er so lang ist");
                TelverenListLabel entry = list.AddLabelwithEntry("Eintrag");
                list.AddBtecLabelwithEntry("Btec", false, 16, true, null, true, BtecState.btecStateUploaded, null);
                list.AddObject(42);
                list.AddObjectFitted(43);
                TelverenListGridLabels grid = list.AddGridLabels("A", "B", "C");
                list.AddSpacer();
                TelverenListCheckbox check = list.AddCheckbox("Haken", false, false);
                list.AddThreeState("Drei", false);
                list.AddThreeStateFitted("Vier", false, false);
                list.AddTextBox("Link", "Wert", (s, e) => { });
                list.AddControl("frei", new TelverenLabel("frei"));
                list.AddRange(new TelverenListItem[] { new TelverenListLabel(list, "a", false), new TelverenListLabel(list, "b", false) });

                TelverenListItem[] content = list.Content.Controls.OfType<TelverenListItem>().ToArray();
                // Sixteen children: one for each of the fourteen single Add calls and two from
                // AddRange.
                Assert.Equal(16, list.Content.Controls.Count);
                // Pairs each row with the next and checks that no row reaches below the top of the
                // one after it.
                Assert.True(content.Zip(content.Skip(1), (a, b) => a.Location.Y + a.Height <= b.Location.Y).All(x => x));
                Assert.True(content[2].Height > content[1].Height);
                // Grid labels span the list width less 20 pixels, 580 for this 600-wide list.
                Assert.Equal(list.Width - 20, grid.Width);

                // Although 42 was added with AddObject, selecting it by object leaves SelectedItem
                // null.
                list.SelectedObject = 42;
                Assert.Null(list.SelectedItem);
                list.SelectedItem = entry;
                Assert.True(entry.Selected);
                // An entry row's selected object is its text.
                Assert.Equal("Eintrag", list.SelectedObject);
                list.SelectedItem = check;
                Assert.False(entry.Selected);
                // Two changes are counted, entry and then check; setting SelectedObject to 42
                // raised none.
                Assert.Equal(2, selections);
                // GetClosestControl takes a screen Y, so the point halfway down check is converted
                // with PointToScreen first.
                Assert.Same(check, list.GetClosestControl(check.PointToScreen(new Point(0, check.Height / 2)).Y));

                // Removing a row moves the row that followed it up into its place.
                int top = entry.Top;
                Control below = list.Content.Controls[list.Content.Controls.GetChildIndex(entry) + 1];
                list.RemoveItem(entry);
                Assert.Equal(top, below.Top);
                Assert.DoesNotContain(entry, list.Items);
                Assert.False(list.Content.Controls.Contains(entry));
                list.AddItem(entry);
                Assert.Contains(entry, list.Items);

                // Clear empties both the item list and the child controls, and the list accepts
                // new rows afterwards.
                list.Clear();
                Assert.Empty(list.Items);
                Assert.Empty(list.Content.Controls);
                list.AddLabelwithEntry("neu");
                Assert.Single(list.Items);
                // a short list does not scroll
                list.ScrollToControl(list.AddLabelwithEntry("zwei"), 0, false);
                // Two rows fit in the 300-pixel list, so Content stays at y 0.
                Assert.Equal(0, list.Content.Location.Y);
                host.Close();
            });
        }

        [Fact]
        public void TextBoxTakesTheTextTypedOnTheKeyboardOnce()
        {
            // TelverenDefaultForm holds its content in a private mainPanel, reached through
            // reflection.
            var form = new TelverenDefaultForm();
            var box = new TelverenTextBox { Location = new Point(10, 10), Size = new Size(200, 36), DisplayName = "Titel" };
            Reflect.Get<TelverenPanel>(form, "mainPanel").Controls.Add(box);
            Ui.Run(() => form.ShowDialog(),
                () => Ui.Run(() => box.Focus(), () =>
                {
                    KeyboardTests.Type("X");
                    Reflect.Get<TelverenButton>(Ui.Open<KeyboardForm>(), "okButton").TriggerClick(EventArgs.Empty);
                }),
                () =>
                {
                    // After OK no keyboard form stays open and the text arrives once, so the box
                    // reads "X" and not "XX".
                    Assert.Empty(Application.OpenForms.OfType<KeyboardForm>());
                    Assert.Equal("X", box.Text);
                    form.Close();
                });
        }

        [Fact]
        public void ScrollableListLaysOutRowsAndScrollsWhenDragged()
        {
            // Seperator puts a TelverenLine between rows, which is checked below.
            var scrollable = new TelverenScrollableList { Size = new Size(300, 200), Seperator = true, ScrollVertical = true };
            Form host = Host(scrollable);
            Ui.Run(() => host.ShowDialog(), () =>
            {
                for (int i = 0; i < 10; i++)
                {
                    var left = new TelverenLabel("L" + i) { Size = new Size(60, 30) };
                    var right = new TelverenLabel("R" + i) { Size = new Size(60, 30), ControlAlign = TelverenHorizontalAlign.Right };
                    // Each Add call makes one row holding a left-aligned and a right-aligned
                    // label.
                    scrollable.Add(new List<TelverenControl> { left, right });
                }
                var first = Ui.Find<TelverenLabel>(scrollable, l => l.Text == "L0");
                var firstRight = Ui.Find<TelverenLabel>(scrollable, l => l.Text == "R0");
                var second = Ui.Find<TelverenLabel>(scrollable, l => l.Text == "L1");
                Assert.Equal(10, first.Location.Y);
                // A right-aligned 60-wide label ends 10 pixels short of the 300-wide edge: 300 -
                // 60 - 10 = 230.
                Assert.Equal(300 - 70, firstRight.Location.X);
                // The second row starts at 60, 50 pixels below the first row's top at 10.
                Assert.Equal(10 + 30 + 10 + 10, second.Location.Y);
                Assert.NotNull(Ui.Find<TelverenLine>(scrollable, l => true));

                int before = first.PointToScreen(Point.Empty).Y;
                // An upward drag from y 100 to y 60 in the first label's coordinates scrolls the
                // content, so the label's screen Y must drop.
                scrollable.HandleMouseDown(first, new MouseEventArgs(MouseButtons.Left, 1, 5, 100, 0));
                scrollable.HandleMouseMove(first, new MouseEventArgs(MouseButtons.Left, 0, 5, 60, 0));
                scrollable.HandleMouseUp(first, new MouseEventArgs(MouseButtons.Left, 1, 5, 60, 0));
                Assert.True(first.PointToScreen(Point.Empty).Y < before);
                host.Close();
            });
        }

        [Fact]
        public void ControlsPaintColoursGradientsBordersAndImages()
        {
            var plain = new TelverenPanel { Size = new Size(40, 20), BackColor = Color.Red };
            Assert.Equal(Color.Red.ToArgb(), Paint(plain).GetPixel(5, 5).ToArgb());

            // With Angle 0 the asserted gradient runs from black at the left to white at the
            // right, so red grows towards x 90.
            var gradient = new TelverenPanel { Size = new Size(100, 20), BackColor = Color.Black, BackColor2 = Color.White, Angle = 0 };
            Bitmap g = Paint(gradient);
            Assert.True(g.GetPixel(90, 10).R > g.GetPixel(10, 10).R);

            var bordered = new TelverenPanel { Size = new Size(40, 40), BackColor = Color.White, Border = true, BorderWidth = 3, BorderColor = Color.Blue };
            Bitmap b = Paint(bordered);
            // Pixel (1,1) lies inside the 3-pixel border, (20,20) in the white interior.
            Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), b.GetPixel(20, 20).ToArgb());

            var parent = new TelverenPanel { Size = new Size(100, 100), BackColor = Color.Green };
            // A transparent panel shows its parent's green in its own background.
            var glass = new TelverenPanel { Size = new Size(20, 20), Location = new Point(10, 10), Transparent = true };
            parent.Controls.Add(glass);
            Assert.Equal(Color.Green.ToArgb(), Paint(glass).GetPixel(5, 5).ToArgb());

            var missing = new TelverenButtonBig { Size = new Size(80, 40), ImagePath = "Resources.Buttons.nothing.png" };
            // A missing image path paints a placeholder coloured 188, 0, 147 at its centre.
            Assert.Equal(Color.FromArgb(188, 0, 147).ToArgb(), Paint(missing).GetPixel(40, 20).ToArgb());
            missing.Enabled = false;
            // Disabling turns the background image grey at 127, 127, 127 and sets the fore colour
            // to Gray.
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), missing.BackgroundImage.GetPixelOf(40, 20));
            Assert.Equal(Color.Gray, missing.ForeColor);
        }

        [Fact]
        public void ButtonsCheckBoxesImagesAndPanels()
        {
            var button = new TelverenButton { ImagePath = "Resources.Buttons.ok.png", Size = new Size(80, 40) };
            // The pressed path adds Pressed before the extension, and a name that already ends in
            // Pressed is not doubled.
            Assert.Equal("Resources.Buttons.okPressed.png", button.PressedImagePath);
            Ui.Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Assert.Equal("Resources.Buttons.okPressed.png", button.ImagePath);
            Assert.Equal("Resources.Buttons.ok.png", button.UnpressedImagePath);
            Ui.Raise(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Assert.Equal("Resources.Buttons.ok.png", button.ImagePath);
            Assert.Equal("okPressed.png", new TelverenButton { ImagePath = "ok.png" }.PressedImagePath);
            Assert.Equal("okPressed.png", new TelverenButton { ImagePath = "okPressed.png" }.PressedImagePath);

            var split = new TelverenButtonSplit();
            int resized = 0;
            split.Resize += (s, e) => resized++;
            split.Size = new Size(90, 60);
            Assert.Equal(1, resized);

            int clicks = 0;
            var other = new TelverenButtonSmall();
            button.Click += (s, e) => clicks++;
            other.Click += (s, e) => clicks++;
            // Joined by AddSharedBlock, a second click right after the first is dropped, so two
            // TriggerClick calls count one click.
            button.AddSharedBlock(other);
            Ui.Pump(40);
            button.TriggerClick(EventArgs.Empty);
            button.TriggerClick(EventArgs.Empty);
            Assert.Equal(1, clicks);

            var box = new TelverenCheckBox();
            var states = new List<bool>();
            box.StateChanged += (s, e) => states.Add(e.State);
            Ui.Raise(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Ui.Raise(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            // The first mouse-up reports false and the second true.
            Assert.Equal(new[] { false, true }, states);
            Assert.Equal("Resources.CheckBoxes.checkBoxOnToggle.png", box.ImagePath);

            var image = new TelverenImage(new Bitmap(30, 10));
            // AdaptImageSize sizes the control to its 30x10 image, and ScaleImage later stretches
            // the image to the new 60x20 size.
            image.AdaptImageSize();
            Assert.Equal(new Size(30, 10), image.Size);
            image.Size = new Size(60, 20);
            image.ScaleImage();
            Assert.Equal(new Size(60, 20), image.Image.Size);
            // Only checks that painting an image control with no image set does not throw.
            Paint(new TelverenImage { PaintAsBackground = true, Size = new Size(20, 20) });

            // a double-buffered control and a label repaint the area they grew by
            Globals.DoubleBuffering = true;
            // DoubleBuffering is global, so finally resets it to keep it from leaking into other
            // tests.
            try
            {
                var grown = new TelverenControl { Size = new Size(10, 10), BackColor = Color.Red };
                Paint(grown);
                grown.Size = new Size(40, 20);
                // Pixel (30,15) lies only in the grown area, so red there shows the new part was
                // painted.
                Assert.Equal(Color.Red.ToArgb(), Paint(grown).GetPixel(30, 15).ToArgb());
            }
            finally
            {
                Globals.DoubleBuffering = false;
            }
            var label = new TelverenLabel("a") { Size = new Size(10, 10), BackColor = Color.Red };
            var canvas = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                Ui.Raise(label, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 10, 10)));
                label.Size = new Size(40, 20);
                Ui.Raise(label, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 40, 20)));
            }
            // As with the double-buffered control, red at (30,15) shows the label painted the area
            // it grew by.
            Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(30, 15).ToArgb());

            // Minimum and Maximum bound the size that ReLocate computes from the children.
            var panel = new TelverenPanel { Size = new Size(10, 10), Minimum = new Size(50, 20), Maximum = new Size(200, 100) };
            var host = new TelverenPanel { Size = new Size(40, 10) };
            host.Controls.Add(panel);
            panel.Controls.Add(new TelverenLabel("a") { Location = new Point(0, 5), Size = new Size(30, 30) });
            panel.Controls.Add(new TelverenLabel("b") { Location = new Point(0, 90), Size = new Size(300, 30) });
            panel.ReLocate();
            // ReLocate moved b from y 90 to 35, directly below a (5 + 30).
            Assert.Equal(35, panel.Controls[1].Location.Y);
            // b's width of 300 is capped at Maximum 200; the height of 35 + 30 = 65 lies between
            // 20 and 100.
            Assert.Equal(new Size(200, 65), panel.Size);

            var line = new TelverenLine();
            // A new line is one pixel high.
            Assert.Equal(1, line.Height);
            var link = new TelverenLink { Text = "mehr" };
            Assert.Equal("mehr", link.Text);
        }

        [Fact]
        public void ResourcesFindLanguageVariantsCacheAndFallBack()
        {
            // A unique temporary tree: the working directory is three levels below root, and the
            // resources sit in root/ST755.App/Resources.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string work = Path.Combine(root, "a", "b", "c");
            string resources = Path.Combine(root, "ST755.App", "Resources");
            Directory.CreateDirectory(work);
            Directory.CreateDirectory(resources);
            new Bitmap(3, 3).Save(Path.Combine(resources, "plain.png"));
            new Bitmap(7, 7).Save(Path.Combine(resources, "CHK_both.png"));
            new Bitmap(5, 5).Save(Path.Combine(resources, "both.png"));
            string old = System.Environment.CurrentDirectory;
            System.Environment.CurrentDirectory = work;
            // Both the flag and the working directory are global, so both are restored in finally.
            Globals.SimulateCeNotWorkingAtPC = true;
            try
            {
                Image plain = Resources.GetImage("plain.png", "Resources");
                Assert.Equal(3, plain.Width);
                // A second request returns the same cached instance.
                Assert.Same(plain, Resources.GetImage("plain.png", "Resources"));
                // With both CHK_both.png and both.png present, the 7-pixel CHK_ variant is
                // returned.
                Assert.Equal(7, Resources.GetImage("both.png", "Resources").Width);
                // An unknown name yields an 80-pixel-wide placeholder rather than an error.
                Assert.Equal(80, Resources.GetImage("nothing.png", "Resources").Width);
            }
            finally
            {
                System.Environment.CurrentDirectory = old;
                Globals.SimulateCeNotWorkingAtPC = false;
            }

            var own = new Bitmap(2, 2);
            Resources.AddImage("own", own);
            Assert.True(Resources.ContainImage("own"));
            Assert.Same(own, Resources.GetImage("own"));
            // A duplicate name throws ArgumentException; removing an unknown name throws exactly
            // Exception, since Assert.Throws checks the exact type.
            Assert.Throws<ArgumentException>(() => Resources.AddImage("own", own));
            Resources.RemoveImage("own");
            Assert.False(Resources.ContainImage("own"));
            Assert.Throws<Exception>(() => Resources.RemoveImage("own"));
            // The built-in style.css contains an oem= entry.
            Assert.Contains("oem=", Resources.LoadFile("style.css", "Resources"));
            Assert.Throws<Exception>(() => Resources.LoadFile("missing.css", "Resources"));
        }
    }

    public static class ImageExtensions
    {
        /// <summary>
        /// Copies the image into a new Bitmap so any Image can be sampled, and returns the pixel as
        /// an ARGB integer.
        /// </summary>
        public static int GetPixelOf(this Image image, int x, int y)
        {
            return new Bitmap(image).GetPixel(x, y).ToArgb();
        }
    }
}
