/*
 * Shows a modal pick-one dialog over a list of values and hands the chosen value back to the
 * caller. The static entry points fill a form, set the empty-entry, translation and property
 * options, then assign Items, whose setter computes the page count and builds the first page
 * through RefreshPage. RefreshPage rebuilds the visible rows from the current page offset, and the
 * page buttons and keys only move that offset and call it again. After ShowDialog returns OK, the
 * result is read from the list's selected item; GetValue and GetValueWithFeedback share one static
 * form, while GetValueObject builds a new form per call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Telveren.Gui.Controls;

namespace Telveren.Gui.Forms.Input
{
    public partial class TelverenComboBoxOptionsForm : Telveren.Gui.Forms.ControlForm
    {
        /// <summary>
        /// Shared by GetValue and GetValueWithFeedback, so every such call must clear the list and
        /// reset all options before showing it again.
        /// </summary>
        private static TelverenComboBoxOptionsForm Instance = new TelverenComboBoxOptionsForm();
        /// <summary>
        /// Created on the first call and kept for all later calls; results compare the selected row
        /// to it by reference, which works because RefreshPage inserts this same instance.
        /// </summary>
        public static TelverenListItem NullItem = null;

        /// <summary>
        /// Returns the chosen value cast to T, default(T) when the empty entry was confirmed, and
        /// the passed selected value when the dialog is cancelled or nothing is selected.
        /// </summary>
        public static T GetValue<T>(string title, IEnumerable<T> enumerable, T selected, bool allowNull = false, bool autoTranslate = false, string property = null)
        {
            // Held true while the list is filled and cleared before the dialog is shown.
            Globals.Loading = true;
            TelverenComboBoxOptionsForm form = Instance;
            List<object> tempList = new List<object>();

            T returnValue = selected;

            form.radioList.Clear();
            form.Text = title;

            if (NullItem == null)
            {
                NullItem = new TelverenListLabel(form.radioList, "(leer)", true, null, 16, true);
            }

            // Enumerated once into a List<object>, because Items pages by position over plain
            // objects.
            foreach (T obj in enumerable)
            {
                tempList.Add(obj);
            }

            if (selected != null)
            {
                form.radioList.SelectedObject = selected;
            }
            
            form.AllowNull = allowNull;
            form.AutoTranslate = autoTranslate;
            form.Property = property;
            // Assigning Items builds the first page at once, so the three options above must be
            // set first or that page would use the previous call's settings.
            form.Items = tempList;

            Globals.Loading = false;

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.radioList.SelectedItem == NullItem)
                {
                    returnValue = default(T);
                }
                else if (form.radioList.SelectedItem != null)
                {
                    returnValue = (T)form.radioList.SelectedItem.Object;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same flow as GetValue, except that a cancel also yields default(T), so a cancel and a
        /// confirmed empty entry give the same result.
        /// </summary>
        public static T GetValueWithFeedback<T>(string title, IEnumerable<T> enumerable, T selected, bool allowNull = false, bool autoTranslate = false, string property = null)
        {
            Globals.Loading = true;
            TelverenComboBoxOptionsForm form = Instance;
            List<object> tempList = new List<object>();

            T returnValue = selected;

            form.radioList.Clear();
            form.Text = title;

            if (NullItem == null)
            {
                NullItem = new TelverenListLabel(form.radioList, "(leer)", true, null, 16, true);
            }

            foreach (T obj in enumerable)
            {
                tempList.Add(obj);
            }

            if (selected != null)
            {
                form.radioList.SelectedObject = selected;
            }

            form.AllowNull = allowNull;
            form.AutoTranslate = autoTranslate;
            form.Property = property;
            form.Items = tempList;

            Globals.Loading = false;

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.radioList.SelectedItem == NullItem)
                {
                    returnValue = default(T);
                }
                else if (form.radioList.SelectedItem != null)
                {
                    returnValue = (T)form.radioList.SelectedItem.Object;
                }
            }
            else returnValue = default(T);

            return returnValue;
        }
        /// <summary>
        /// Unlike the generic methods, returns NullItem itself for the empty entry, the passed
        /// selected object on cancel, and otherwise the item of the selected row.
        /// </summary>
        public static object GetValueObject(string title, TelverenList liste, TelverenListObject<object> selected, bool allowNull = false, bool autoTranslate = false, string property = null)
        {
            Globals.Loading = true;
            TelverenComboBoxOptionsForm form = new TelverenComboBoxOptionsForm();

            List<object> tempList = new List<object>();

            object returnValue = selected;
            // Replaces a missing or disposed list and empties a filled one; any exception here is
            // logged and setup goes on.
            try {
                if (form.radioList == null) form.radioList = new TelverenList();
                if (form.radioList.IsDisposed) form.radioList = new TelverenList();
                if (form.radioList.Items.Count > 0) form.radioList.Clear();
            }
            catch (Exception e) { Globals.Logger.LogException(e); }
            form.Text = title;

            if (NullItem == null)
            {
                NullItem = new TelverenListLabel(form.radioList, "(leer)", true, null, 16, true);
            }

            foreach (object obj in liste.Items)
            {
                tempList.Add(obj);
            }

            if (selected != null)
            {
                form.radioList.SelectedObject = selected;
                TelverenListItem temp = new TelverenListItem(form.radioList, selected);
                form.radioList.SelectedItem = temp;
            }

            form.AllowNull = allowNull;
            form.AutoTranslate = autoTranslate;
            form.Property = property;
            form.Items = tempList;

            Globals.Loading = false;

            // Index 1 is used because index 0 is always the leading spacer from RefreshPage, so
            // this picks the empty entry when AllowNull is set, otherwise the first value.
            if (form.radioList.SelectedItem == null && form.radioList.Items.Count > 1) form.radioList.SelectedItem = form.radioList.Items[1];

            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.radioList.SelectedItem == NullItem)
                {
                    returnValue = NullItem;
                }
                else if (form.radioList.SelectedItem != null)
                {
                    returnValue = form.radioList.SelectedItem.Value;
                }
            }

            return returnValue;
        }

        public bool AllowNull { get; set; }
        public bool AutoTranslate { get; set; }

        public string Property { get; set; }
        public List<object> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                
                // Ceiling division: with ItemsPerPage 8, 17 items give 1 + 16/8 = 3 pages, 16
                // items give 1 + 15/8 = 2, and an empty list gives 1 + (-1)/8 = 1 because integer
                // division truncates toward zero.
                PageCount = 1 + (value.Count - 1) / Globals.ItemsPerPage;
                // Every new item set starts on page 1; PageOffset is 1-based.
                PageOffset = 1;

                prevButton.Visible = PageCount > 1;
                nextButton.Visible = PageCount > 1;
                pageLabel.Visible = PageCount > 1;

                RefreshPage();
            }
        }

        private List<object> _items;

        /// <summary>
        /// Builds the rows from scratch: a 5-pixel spacer without a line, then the empty entry and
        /// a spacer if AllowNull, then each item of the page followed by a spacer.
        /// </summary>
        public void RefreshPage()
        {
            List<TelverenListItem> temp = new List<TelverenListItem>();

            int counter = 0;
            int from = (PageOffset - 1) * Globals.ItemsPerPage;
            // Inclusive bounds: page 2 with 8 per page gives from = 8 and to = 15.
            int to = from + Globals.ItemsPerPage - 1;

            TelverenListSpacer spacer = new TelverenListSpacer(radioList, Color.Black);
            spacer.Height = 5; spacer.DrawLine = false;
            temp.Add(spacer);

            if (AllowNull)
            {
                temp.Add(NullItem);
                temp.Add(new TelverenListSpacer(radioList, Color.Black));
            }

            // Walks the whole list on every refresh and keeps only indices in from..to.
            foreach (object item in Items)
            {
                if (counter >= from && counter <= to)
                {
                    temp.Add(new TelverenListObject<object>(radioList, item, null, false, AutoTranslate, Property));
                    temp.Add(new TelverenListSpacer(radioList, Color.Black));
                }
                counter++;
            }

            // At the first or last page the matching button is disabled; with one page both are.
            prevButton.Enabled = PageOffset > 1;
            nextButton.Enabled = PageOffset < PageCount;

            pageLabel.Text = Globals.Translator.Translate("Seite ") + PageOffset + Globals.Translator.Translate(" von ") + PageCount;

            // The rows are built first and swapped in together with Clear then AddRange.
            radioList.Clear();
            radioList.AddRange(temp);
        }

        TelverenList tempRadioList = new TelverenList();
        /// <summary>
        /// PageOffset stays within 1..PageCount through the clamps in the page handlers.
        /// </summary>
        int PageOffset = 1; public int PageCount = 0;

        public TelverenComboBoxOptionsForm()
        {
            InitializeComponent();
            // KeyPreview lets the form receive key presses before the focused list, so the key
            // handler works whatever has focus.
            KeyPreview = true;
            KeyPress += new KeyPressEventHandler(TelverenComboBoxOptionsForm_KeyPress);
        }

        /// <summary>
        /// Exceptions are logged instead of thrown, so a failing tap leaves the dialog open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                OK();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Setting DialogResult before Close makes ShowDialog return OK to the waiting static
        /// method.
        /// </summary>
        public void OK()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Clamped to the last page, so extra presses there only redraw the same page.
                PageOffset++;
                if (PageOffset > PageCount)
                {
                    PageOffset = PageCount;
                }
                RefreshPage();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void prevButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Clamped to page 1 in the same way.
                PageOffset--;
                if (PageOffset < 1)
                {
                    PageOffset = 1;
                }
                RefreshPage();
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void TelverenComboBoxOptionsForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Copies the battery text and image from the current main form each time the
                // dialog loads.
                UpdateBattery(TelverenForm.Current.GetBatteryLabel(), TelverenForm.Current.GetBatteryImage());
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void radioList_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // A selection on the shown form confirms at once only if SelectedObject is set and
                // the pointer's x offset from the form's left edge reaches NonClickAreaPercent of
                // its width; with 20 and width 800, taps at x >= 160 confirm and taps further left
                // only select. Key-driven changes are tested against the last pointer position too.
                if (Visible && radioList.SelectedObject != null && Control.MousePosition.X - this.Location.X >= Globals.NonClickAreaPercent * this.Width / 100)
                {
                    OK();
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        void TelverenComboBoxOptionsForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Return, line feed and code 19 confirm only with a row selected; code 14 or 'n' pages
            // forward, code 16, 'v' or 'p' pages back, Escape cancels.
            if (e.KeyChar == '\r' || e.KeyChar == '\n' || e.KeyChar == (char)19)
            {
                if (radioList.SelectedItem != null)
                {
                    okButton_Click(sender, e);
                }
            }
            else if (e.KeyChar == (char)14 || e.KeyChar == 'n')
            {
                nextButton_Click(sender, e);
            }
            else if (e.KeyChar == (char)16 || e.KeyChar == 'v' || e.KeyChar == 'p')
            {
                prevButton_Click(sender, e);
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                backButton_Click(sender, e);
            }
            // Set for every key, including unmatched ones, so no typed character reaches the list.
            e.Handled = true;
        }
    }
}
