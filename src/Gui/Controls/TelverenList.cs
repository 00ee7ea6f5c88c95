/*
 * A vertically scrolling, touch-style list: child controls are stacked inside a Content panel, and
 * the list scrolls by moving that panel's Y position. Mouse down, move and up handlers on the
 * list, on Content and on every added child drag the panel and feed pointer positions to a
 * time-based regression. On release the regression's slope sets a fling speed, and a timer keeps
 * scrolling at a shrinking step. Refresh re-lays out Content and sizes the thin bar line as a
 * scroll indicator. Clicks go to the child whose vertical center is nearest the pointer, and
 * DisabledRefresh lets callers batch many additions into one layout pass.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Telveren.Core.Data;
using System;
using System.Linq;
using System.Drawing;
using Telveren.Tools;
using System.Diagnostics;
using System.ComponentModel;

namespace Telveren.Gui.Controls 
{
    /// <summary>
    /// Each added control is tracked in up to four places: Content.Controls for display,
    /// SortedGuiControls for extent, objectMapper for the bound object, and Items for selection.
    /// RemoveItem and Clear must keep these in step.
    /// </summary>
    public class TelverenList : TelverenPanel
    {
        /// <summary>
        /// Maps each added control to the object it was added for. Dictionary.Add throws on a
        /// duplicate key, so adding the same control twice fails at AddToContent or AddRange.
        /// </summary>
        private Dictionary<TelverenControl, object> objectMapper = new Dictionary<TelverenControl, object>();

        /// <summary>
        /// Controls in insertion order. Its first and last nodes give MinContentPosition and
        /// MaxContentPosition, so order here decides ContentHeight, not screen position.
        /// </summary>
        private LinkedList<TelverenControl> SortedGuiControls = new LinkedList<TelverenControl>();
        /// <summary>
        /// Scroll indicator on the right edge. Refresh sets its height, offset and visibility, and
        /// the drag and fling logic only runs while it is visible.
        /// </summary>
        public TelverenLine barLine = new TelverenLine();

        private const int WM_SETREDRAW = 0x000B;
        private const int WM_PAINT = 0x000F;
        private const int WM_CREATE = 0x0001;

        /// <summary>
        /// True between mouse down and mouse up, so move events scroll only while a button is held.
        /// </summary>
        private bool _scrolling = false;
        private int _deltaY = 0;

        private bool _performClickEvent;


        /// <summary>
        /// Raises the global Globals.Loading flag and blocks Refresh until ResumeDrawing. Pass the
        /// same setLoading value to both calls so the global flag is restored.
        /// </summary>
        public void SuspendDrawing(bool setLoading = true)
        {
            if(setLoading) 
                Globals.Loading = true;
            DisabledRefresh = true;
        }

        /// <summary>
        /// Clears the flags, then runs one Refresh, so everything added meanwhile is laid out in a
        /// single pass.
        /// </summary>
        public void ResumeDrawing(bool setLoading = true)
        {
            if (setLoading)
                Globals.Loading = false;
            DisabledRefresh = false;
            Refresh();
        }

        TelverenListItem _selectedItem;

        object _selectedItemsValue;

        private int _lastMouseY;
        private int _lastRefreshY;

        /// <summary>
        /// Measures how long the current press has lasted. A press longer than 1000 ms no longer
        /// counts as a click in OnMouseMoveEvent.
        /// </summary>
        Stopwatch _startTS = new Stopwatch();
        /// <summary>
        /// Collects pointer Y values during a drag. Its fitted slope over the last second becomes
        /// the scroll and fling speed.
        /// </summary>
        Telveren.Tools.TimeRegressionLine Regression = new Telveren.Tools.TimeRegressionLine();

        private TelverenDataPanel _content;
        private List<TelverenListItem> _items;

        private int _margin;
        private int _scrolledDelta;
        private bool _scrollable = true;
        private bool _selectableItems=false;

        private Timer _guiTimer;

        private bool _softBorder;
        private int _minWidth;

        public TelverenDataPanel Content
        {
            get { return _content; }
            set { _content = value; }
        }
        public List<TelverenListItem> Items
        {
            get { return _items; }
            private set { _items = value; }
        }
        public int Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }
        private int ScrolledDelta
        {
            get { return _scrolledDelta; }
            set { _scrolledDelta = value; }
        }
        public bool Scrollable
        {
            get { return _scrollable; }
            set { _scrollable = value; }
        }

        /// <summary>
        /// Set true on every mouse down. Mouse move clears it once the pointer moves fast or the
        /// press lasts too long. Mouse up flings only when it is false.
        /// </summary>
        public bool PerformClickEvent
        {
            get { return _performClickEvent; }
            set { _performClickEvent = value; }
        }


        [DefaultValue(false)]
        public bool SelectableItems
        {
            get { return _selectableItems; }
            set { _selectableItems = value; }
        }

        /// <summary>
        /// Both the tick interval in milliseconds and a scale factor for speed. The timer reads it
        /// once in the constructor, so later changes alter speed and decay but not the interval.
        /// </summary>
        public static int ScrollTime = 50;

        public Timer GuiTimer
        {
            get { return _guiTimer; }
            private set { _guiTimer = value; }
        }


        public bool SoftBorder
        {
            get { return _softBorder; }
            set { _softBorder = value; }
        }

        public int MinWidth
        {
            get { return _minWidth; }
            set { _minWidth = value; }
        }

        public TelverenList()
        {
            // Height here is the size at construction. Refresh recomputes the bar's height from
            // the content, so this value only lasts until the first refresh.
            barLine.Size = new Size(5, Height);
            barLine.BackColor = Color.FromArgb(40, 165, 206);
            barLine.Visible = false;
            barLine.Click += barLine_Click;

            Controls.Add(barLine);

            // A Windows Forms timer, so ticks run on the UI thread and can move Content directly.
            // It stays disabled until a fling starts.
            GuiTimer = new Timer();
            GuiTimer.Interval = ScrollTime;
            GuiTimer.Tick += HandleScrollTick;
            GuiTimer.Enabled = false;

            Content = new TelverenDataPanel();

            Content.Transparent = true;
            Content.Parent = this;
            Controls.Add(Content);
            BackColor = Color.FromArgb(236, 236, 236);

            HookEvents(this);

            Scrollable = true;
            Visible = true;
            SelectableItems = false;
            DisabledRefresh = false;
            PerformClickEvent = true;

            _scrolling = false;

            _items = new List<TelverenListItem>();

            // Stores the handlers as delegate instances once, so HookEvents and UnHookEvents add
            // and remove the very same delegates on every child.
            downEventHandler = OnMouseDownEvent;
            moveEventHandler = OnMouseMoveEvent;
            upEventHandler = OnMouseUpEvent;

            // Hooked on both Content and the list itself, so drags that start on empty space, or
            // below the last item, still scroll.
            Content.MouseDown += downEventHandler;
            Content.MouseMove += moveEventHandler;
            Content.MouseUp += upEventHandler;

            base.MouseDown += downEventHandler;
            base.MouseMove += moveEventHandler;
            base.MouseUp += upEventHandler;
            Content.Click += Content_Click;
        }

        /// <summary>
        /// Setting a new object passes it to Content and refreshes only the TelverenMapItem
        /// entries, which display properties of that object. Other items keep their own bound
        /// objects.
        /// </summary>
        public Telveren.Core.Data.IPersistent PersistentObject
        {
            get { return Content.PersistentObject; }
            set 
            {
                Content.PersistentObject = value;
                foreach (var item in Items)
                {
                    if (item is TelverenMapItem)
                    {
                        item.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Selection only works when SelectableItems is true. Otherwise the getter returns null,
        /// and the setter does nothing and raises no event.
        /// </summary>
        public TelverenListItem SelectedItem
        {
            get
            {
                return SelectableItems ? _selectedItem : null;
            }
            set
            {
                if(SelectableItems)
                {
                    // Deselects the previous item only when it differs from the new one, so
                    // setting the same item again leaves it selected.
                    if (_selectedItem != null && _selectedItem != value)
                    {
                        _selectedItem.Selected = false;
                    }
                    _selectedItem = value;
                    if (value != null)
                    {
                        value.Selected = true;
                    }
                    // Raised on every set while selectable, even when the item did not change.
                    // Clear sets null, so it fires there too.
                    if (_selectedItemChanged != null)
                    {
                        _selectedItemChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first entry in Items whose Object is the given value and selects it. No match
        /// leaves the selection as it is.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                return SelectedItem == null ? null : SelectedItem.Object;
            }
            set
            {
                foreach (TelverenListItem b in Items)
                {
                    // == on object compares references unless the static types overload it, so an
                    // equal but separate instance is not found.
                    if (b.Object == value)
                    {
                        SelectedItem = b;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same as SelectedObject, but searches the list items actually placed in Content. That
        /// also finds labels from AddLabel or AddObject, which never enter Items.
        /// </summary>
        public object SelectedObject2
        {
            get
            {
                return SelectedItem == null ? null : SelectedItem.Object;
            }
            set
            {
                foreach (TelverenListItem b in Content.Controls.OfType<TelverenListItem>())
                {
                    if (b.Object == value)
                    {
                        SelectedItem = b;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Only stores a value and raises SelectedItemsValueChanged on every set, including a
        /// repeated one. It is not tied to SelectedItem.
        /// </summary>
        public object SelectedItemsValue
        {
            get
            {
                return _selectedItemsValue;
            }
            set
            {
                _selectedItemsValue = value;
                if (_selectedItemsValueChanged != null)
                {
                    _selectedItemsValueChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Hides the base Width so a resize also refits Content and keeps the bar on the right
        /// edge. For example, Width 300 with a 5 px bar puts the bar at X 295.
        /// </summary>
        public new int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                Content.AutoFit();
                barLine.Location = new Point(base.Width - barLine.Width, barLine.Location.Y);
            }
        }

        /// <summary>
        /// Like Width, this hides the base property so a height change refits Content and refreshes
        /// the bar.
        /// </summary>
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                Content.AutoFit();
                Refresh();
            }
        }

        /// <summary>
        /// Sets base.Size first, then goes through the hiding Width and Height setters so their
        /// refit and bar updates run. Assigning base.Size alone would skip them.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }

        /// <summary>
        /// The distance from the top of the first added control to the bottom of the last. For
        /// example, first at Y 0 and last at Y 300 with height 50 gives 350. Empty lists give 0.
        /// </summary>
        public int ContentHeight
        {
            get
            {
                return MaxContentPosition - MinContentPosition;
            }
        }

        private bool _disabledRefresh = false;
        /// <summary>
        /// While true, Refresh does nothing at all, not even Content.ReLocate or base.Refresh.
        /// Reading sizes and positions in that time can give stale values.
        /// </summary>
        public bool DisabledRefresh
        {
            get { return _disabledRefresh; }
            set { _disabledRefresh = value; }
        }

        /// <summary>
        /// Lays out Content again, then derives the scroll bar from the visible children's total
        /// height, the view height and the current Content offset.
        /// </summary>
        public override void Refresh()
        {
            if (!DisabledRefresh)
            {
                Content.ReLocate();

                int fullContentHeight = 0;
                // The cast assumes every child of Content is a TelverenControl. Invisible ones do
                // not count toward the bar's proportion.
                foreach (var ctrl in Content.Controls)
                {
                    var telverenControl = (TelverenControl)ctrl;
                    if (telverenControl.IsVisible)
                        fullContentHeight += telverenControl.Height;
                }
                // The bar's share of the view is view height over content height, capped at 1. For
                // example, Height 400 over 1000 of content gives a bar 160 high.
                barLine.Height = Content.Controls.Count > 0 ? (int)(Math.Min(1.0, (double)Height / fullContentHeight) * Height) : Height;
                // Maps the scrolled distance onto the bar's free track. For example, Content at Y
                // −300 with Content.Height 1000 and Height 400 puts the bar at 300 × 240/600 =
                // 120.
                barLine.Location = new Point(barLine.Location.X, (int)((-Content.Location.Y) * ((double)(Height - barLine.Height) / (Content.Height - Height))));
                // Shown only when scrolling is enabled and the content overflows. A hidden bar
                // also turns off drag scrolling in the mouse handlers.
                barLine.Visible = Scrollable ? Height > barLine.Height : false;
                base.Refresh();
                _lastRefreshY = Content.Location.Y;
            }
        }

        /// <summary>
        /// Returns the content to the top, then refreshes so the bar follows.
        /// </summary>
        public void ResetYPosition()
        {
            Content.Location = new Point(Location.X, 0);
            Refresh();
        }

        /// <summary>
        /// The Map* helpers build an editor bound to propertyName, passing this list as owner, and
        /// register it through AddItem. Pass doRefresh false when adding many, then call
        /// FullRefresh once.
        /// </summary>
        public TelverenMapTextBox MapTextBox(string propertyName, string label, List<string> dictionary = null, bool clearInput = false, string keyboardLayout = null, IMask mask = null, bool doRefresh = true,int? textlength = null)
        {
            TelverenMapTextBox item;
            item = new TelverenMapTextBox(this, propertyName, label, dictionary, clearInput, keyboardLayout, mask,textlength);

            AddItem(item,doRefresh);
            return item;
        }

        public TelverenMapCheckBox MapCheckBox(string propertyName, string label, bool doRefresh = true)
        {
            TelverenMapCheckBox item;
            item = new TelverenMapCheckBox(this, propertyName, label);

            AddItem(item,doRefresh);
            return item;
        }



        public TelverenMapTextArea MapTextArea(string propertyName, string label,bool doRefresh = true,bool enabled=true)
        {
            TelverenMapTextArea item = new TelverenMapTextArea(this, propertyName, label,enabled);
            AddItem(item,doRefresh);
            return item;
        }

        public TelverenMapDateTime MapDateTime(string propertyName, string label, bool doRefresh = true)
        {
            TelverenMapDateTime item = new TelverenMapDateTime(this, propertyName, label);
            AddItem(item,doRefresh);
            return item;
        }


        public TelverenMapComboBox<T> MapComboBox<T>(string propertyName, string label, List<T> dictionary = null, bool doRefresh = true, bool autoTranslate = false)
        {
            TelverenMapComboBox<T> item;
            item = new TelverenMapComboBox<T>(this, propertyName, label, dictionary, autoTranslate);

            AddItem(item,doRefresh);
            return item;
        }

        /// <summary>
        /// Places the item in Content first, then appends it to Items, so it also takes part in
        /// selection.
        /// </summary>
        public void AddItem(TelverenListItem item,bool doRefresh = true)
        {
            AddToContent(item, item.Object,doRefresh);
            Items.Add(item);
        }

        /// <summary>
        /// Like AddLabel, but the label also enters Items, so SelectedObject can find it.
        /// </summary>
        public TelverenListLabel AddLabelwithEntry(string text, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null,bool doRefresh = true)
        {
            var item = new TelverenListLabel(this, text, autoTranslate, clickEvent, fontSize, wordWrap);
            AddToContent(item, item.Object,doRefresh);

            Items.Add(item);
            return item;
        }

        public TelverenListLabel AddBtecLabelwithEntry(string text, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null, bool doRefresh = true, BtecState btecState = BtecState.btecStateUnknown, EventHandler btecEvent = null)
        {
            var item = new TelverenListLabel(this, btecState, btecEvent, text, autoTranslate, clickEvent, fontSize, wordWrap);
            // Assigned again after construction even though the constructor also receives
            // btecState.
            item.btecState = btecState;
            AddToContent(item, item.Object, doRefresh);

            Items.Add(item);
            return item;
        }




        /// <summary>
        /// The label goes into Content and objectMapper only, not Items. Selection by
        /// SelectedObject will not see it.
        /// </summary>
        public TelverenListLabel AddLabel(string text, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null, bool doRefresh = true)
        {
            var item = new TelverenListLabel(this, text, autoTranslate, clickEvent, fontSize, wordWrap);
            AddToContent(item, item.Object,doRefresh);
            return item;
        }

        public TelverenListLabel AddLabelFitted(string text, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null, bool doRefresh = true)
        {
            // Passes the list's current Size to the label. A later resize of the list does not
            // change the label.
            var item = new TelverenListLabel(this, text, autoTranslate, Size, clickEvent, fontSize, wordWrap);
            AddToContent(item, item.Object,doRefresh);
            return item;
        }

        /// <summary>
        /// When text is null, the label shows obj.ToString(), so obj must not be null in that case.
        /// The object is stored as the label's Object and in objectMapper.
        /// </summary>
        public TelverenListLabel AddObject(object obj, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null, string text = null, bool doRefresh = true)
        {
            var label = new TelverenListLabel(this, text == null ? obj.ToString() : text, autoTranslate, clickEvent, fontSize, wordWrap);
            label.Object = obj;
            AddToContent(label, label.Object,doRefresh);
            return label;
        }

        public TelverenListLabel AddObjectFitted(object obj, bool autoTranslate = true, int fontSize = 16, bool wordWrap = true, EventHandler clickEvent = null, bool doRefresh = true)
        {
            TelverenListLabel label;
            // 20 px narrower than the list, leaving room on the right.
            label = new TelverenListLabel(this, obj.ToString(), autoTranslate, new Size(Size.Width - 20, Size.Height), clickEvent, fontSize, wordWrap);

            label.Object = obj;
            AddToContent(label, label.Object,doRefresh);
            return label;
        }

        public TelverenListLink AddTextBox(string label, string property, EventHandler clickEvent)
        {
            TelverenListLink item;
            item = new TelverenListLink(this, label, property, clickEvent);

            AddItem(item);
            return item;
        }

        public TelverenListSpacer AddSpacer(Color color, bool doRefresh = true)
        {
            TelverenListSpacer Spacer = new TelverenListSpacer(this, color);
            AddItem(Spacer,doRefresh);
            return Spacer;
        }
        /// <summary>
        /// Black spacer with a line. AddTopSpacer instead makes a 5 px spacer with no line.
        /// </summary>
        public TelverenListSpacer AddSpacer(bool doRefresh = true)
        {
            return AddSpacer(Color.Black, doRefresh);
        }
        public TelverenListSpacer AddTopSpacer(bool doRefresh = true)
        {
            TelverenListSpacer Spacer = new TelverenListSpacer(this, Color.Black);

            Spacer.Height = 5;
            Spacer.DrawLine = false;
            AddItem(Spacer,doRefresh);

            return Spacer;
        }

        public TelverenListComboBox<T> AddComboBox<T>(string title, object obj, string propertyName, IEnumerable<T> valueList, bool autoTranslate = false, bool clickable = true)
        {
            TelverenListComboBox<T> item;
            item = new TelverenListComboBox<T>(this, title, obj, propertyName, valueList, autoTranslate, clickable);

            AddItem(item);
            return item;
        }

        public TelverenListCheckbox AddCheckbox(object o,bool autoTranslate,bool isChecked = true,TelverenCheckBox.TelverenCheckBoxHandler onChange = null, bool doRefresh = true)
        {
            TelverenListCheckbox item;
            item = new TelverenListCheckbox(this, o, autoTranslate, isChecked,onChange);

            AddItem(item,doRefresh);
            return item;
        }

        public TelverenListThreeState AddThreeState(object o, bool autoTranslate)
        {
            TelverenListThreeState item;
            item = new TelverenListThreeState(this, o, autoTranslate, false);

            AddItem(item);
            return item;
        }

        public TelverenListThreeState AddThreeStateFitted(object o, bool autoTranslate, bool isReview, bool doRefresh = true)
        {
            TelverenListThreeState item;
            item = new TelverenListThreeState(this, o, new Size(Size.Width - 20, Size.Height), autoTranslate, isReview);

            AddItem(item,doRefresh);
            return item;
        }

        public TelverenListGridLabels AddGridLabels(params object[] objects)
        {
            TelverenListGridLabels item;
            item = new TelverenListGridLabels(this, objects );

            AddItem(item);
            return item;
        }

        public TelverenListGridLabels AddGridLabels(Color backColor,params object[] objects)
        {
            TelverenListGridLabels item;
            item = new TelverenListGridLabels(this,backColor,objects);

            AddItem(item);
            return item;
        }

        /// <summary>
        /// Adds an arbitrary control with its mapped object and an immediate refresh. It does not
        /// enter Items.
        /// </summary>
        public TelverenControl AddControl(object o, TelverenControl control)
        {
            AddToContent(control, o);
            return control;
        }

        /// <summary>
        /// Undoes every registration AddItem and AddToContent made and unhooks the scroll handlers
        /// recursively. It does not dispose the item, and it re-lays out at once.
        /// </summary>
        public void RemoveItem(TelverenListItem item)
        {
            Items.Remove(item);
            Content.Controls.Remove(item);

            SortedGuiControls.Remove(item);
            objectMapper.Remove(item);
            UnHookEvents(item);
            FullRefresh();
        }

        public void Save()
        {
            Content.Save();
        }

        /// <summary>
        /// A batch form of AddToContent that maps each item to null and relays out only once, after
        /// the loop.
        /// </summary>
        public void AddRange(IEnumerable<TelverenListItem> items)
        {
            foreach (var item in items)
            {
                objectMapper.Add(item, null);
                HookEvents(item);
                item.Parent = Content;
                // Starts each item at the current ContentHeight once Content holds more than one
                // control, else at the top. Refresh then calls Content.ReLocate.
                item.Location = new Point(item.Location.X, Content.Controls.Count > 1 ? ContentHeight : 0);
                Content.Controls.Add(item);

                SortedGuiControls.AddLast(item);
                Items.Add(item);
            }

            Content.AutoFit();

            Refresh();
        }

        /// <summary>
        /// Registers a control under its object, hooks the drag handlers on it and its children,
        /// then adds it to Content and to the end of SortedGuiControls.
        /// </summary>
        public void AddToContent(TelverenControl control, object o,bool doRefresh = true)
        {
            // Runs first, so a duplicate control throws before anything else changes.
            objectMapper.Add(control, o);
            HookEvents(control);
            control.Parent = Content;
            // The same starting rule as in AddRange. The Count check runs before this control is
            // added.
            control.Location = new Point(control.Location.X, Content.Controls.Count > 1 ? ContentHeight : 0);
            Content.Controls.Add(control);

            SortedGuiControls.AddLast(control);

            // With doRefresh false, nothing is laid out until FullRefresh or another refreshing
            // call.
            if(doRefresh)
            {
                  Content.AutoFit();
                  Refresh();
            }
        }

        /// <summary>
        /// Refits Content to its children, then recomputes layout and the bar. Use it after adding
        /// with doRefresh false.
        /// </summary>
        public void FullRefresh()
        {
            Content.AutoFit();
            Refresh();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a control never added here or already
        /// removed. Controls from AddRange return null.
        /// </summary>
        public object GetObject(TelverenControl control)
        {
            return objectMapper[control];
        }

        /// <summary>
        /// Walks nested TelverenControls so a drag that starts on any inner part still scrolls the
        /// list.
        /// </summary>
        private void HookEvents(TelverenControl control)
        {
            control.MouseDown += downEventHandler;
            control.MouseMove += moveEventHandler;
            control.MouseUp += upEventHandler;
            foreach (var item in control.Controls.OfType<TelverenControl>())
                HookEvents(item);
        }

        private void UnHookEvents(TelverenControl control)
        {
            control.MouseDown -= downEventHandler;
            control.MouseMove -= moveEventHandler;
            control.MouseUp -= upEventHandler;
            foreach (var item in control.Controls.OfType<TelverenControl>())
                UnHookEvents(item);
        }

        /// <summary>
        /// Empties all tracking structures, unhooks and detaches every child of Content, resets the
        /// selection and scrolls back to the top.
        /// </summary>
        public void Clear()
        {
            var oldItems = Items;

            SortedGuiControls.Clear();
            Items.Clear();

            var toDispose = new List<Control>();

            try
            {
                Content.Controls.Cast<Control>().Where(c => !c.IsDisposed).ToList();
            }
            catch (Exception e)
            {
                Globals.Logger.LogException(e);
            }

            // Copies the controls into a list first, because setting Parent to null removes each
            // control from Content.Controls during the loop.
            foreach (TelverenControl c in Content.Controls.Cast<Control>().ToList())
            {
                Telveren.Tools.MemoryTools.AddObjectToLeakTest(c, null);
                UnHookEvents(c);
                c.Parent = null;
            }
            Content.Controls.Clear();

            objectMapper.Clear();

            // Goes through the SelectedItem setter, so it only clears and notifies when
            // SelectableItems is true.
            SelectedItem = null;

            foreach (var item in oldItems)
            {
                item.Owner = null;
                item.Object = null;
            }

            foreach (var d in toDispose)
            {
                FullDispose(d);
            }

            // Keeps X and sets Y to 0, so the cleared list starts unscrolled.
            Content.Location = new Point(Content.Location.X,0);
        }


        /// <summary>
        /// Recursively detaches and disposes a control and its descendants, children before their
        /// parent.
        /// </summary>
        public void FullDispose(Control control)
        {
            foreach (Control c in control.Controls)
             {
                 FullDispose(c);
             }
            control.Parent = null;
            control.Dispose();
        }


        /// <summary>
        /// Screen coordinates let positions from different senders be compared, and they stay
        /// stable while Content moves under the pointer during a drag.
        /// </summary>
        private int GetY(object sender, MouseEventArgs e)
        {
            return ((Control)sender).PointToScreen(new Point(0, e.Y)).Y;
        }

        /// <summary>
        /// Clicks on Content and on the bar both go to OnClick, which finds the target item by
        /// pointer position. Exceptions are logged rather than rethrown.
        /// </summary>
        void Content_Click(object sender, EventArgs e) {
            try {
                 OnClick(e);
             } catch (Exception ex) {
                 Globals.Logger.LogException(ex);
             }
        }

        void barLine_Click(object sender, EventArgs e) {
            try {
                OnClick(e);
            } catch (Exception ex) {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Forwards the click to the child nearest the pointer. A disabled nearest child swallows
        /// the click completely, because the return also skips base.OnClick.
        /// </summary>
        protected override void OnClick(EventArgs e) {
            try {
                var control = GetClosestControl(Control.MousePosition.Y);
                if (control != null)
                {
                    if (!control.Enabled) return;
                    control.TriggerClick(e);
                }

                base.OnClick(e);
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }

        }

        /// <summary>
        /// Returns the Content child whose vertical center is closest to a screen Y, or null when
        /// Content is empty.
        /// </summary>
        public TelverenControl GetClosestControl(int ypos)
        {
            int min = int.MaxValue;
            TelverenControl check = null;
            // Turns the screen Y into Content's coordinates, which already include the scroll
            // offset.
            ypos = Content.PointToClient(new Point(0, ypos)).Y;

            foreach (var item in Content.Controls.OfType<TelverenControl>())
            {
                // Ties keep the earlier child because the comparison is strict. For example,
                // centers 20 and 70 with ypos 50 give distances 30 and 20, so the second child
                // wins.
                if (Math.Abs((item.Location.Y + item.Height / 2) - ypos) < min)
                {
                    min = Math.Abs((item.Location.Y + item.Height / 2) - ypos);
                    check = item;
                }
            }
            return check;
        }

        /// <summary>
        /// Backing delegates for the two events below. The SelectedItem and SelectedItemsValue
        /// setters invoke them directly when not null.
        /// </summary>
        EventHandler _selectedItemChanged, _selectedItemsValueChanged;

        public event EventHandler SelectedItemChanged
        {
            add
            {
                // Explicit implementation of add accessor
                EventHandler a = _selectedItemChanged;
                EventHandler b, c;
                do
                {
                    c = a;

                    // Combine c with value
                    b = (System.EventHandler)System.Delegate.Combine(c, value);

                    // Store result in a with check to be sure that
                    // storage variable used in combine was not stale
                    a = System.Threading.Interlocked.CompareExchange(
                        // Pass address of storage variable
                        ref _selectedItemChanged,
                        // Check for stale and store in handler if not
                        b,
                        // Value to check for stale
                        c);

                    // If c was stale, re-combine and check all over again
                } while (a != c);
            }
            remove
            {
                // Explicit implementation of remove accessor
                EventHandler a = _selectedItemChanged;
                EventHandler b, c;
                do
                {
                    c = a;

                    // Remove value from c
                    b = (System.EventHandler)System.Delegate.Remove(c, value);

                    // Store result in a, check to be sure that
                    // storage variable used in remove was not stale
                    a = System.Threading.Interlocked.CompareExchange(
                        // Pass address of storage variable
                        ref _selectedItemChanged,
                        // Check for stale and store in handler if not
                        b,
                        // Value to check for stale
                        c);

                    // If c was stale, re-remove and check again
                } while (a != c);
            }
        }

        public event EventHandler SelectedItemsValueChanged
        {
            add
            {
                // Explicit implementation of add accessor
                EventHandler a = _selectedItemsValueChanged;
                EventHandler b, c;
                do
                {
                    c = a;

                    // Combine c with value
                    b = (System.EventHandler)System.Delegate.Combine(c, value);

                    // Store result in a with check to be sure that
                    // storage variable used in combine was not stale
                    a = System.Threading.Interlocked.CompareExchange(
                        // Pass address of storage variable
                        ref _selectedItemsValueChanged,
                        // Check for stale and store in handler if not
                        b,
                        // Value to check for stale
                        c);

                    // If c was stale, re-combine and check all over again
                } while (a != c);
            }
            remove
            {
                // Explicit implementation 
                // of remove accessor
                EventHandler a = _selectedItemsValueChanged;
                EventHandler b, c;
                do
                {
                    c = a;

                    // Remove value from c
                    b = (System.EventHandler)System.Delegate.Remove(c, value);

                    // Store result in a, check to be sure that
                    // storage variable used in remove was not stale
                    a = System.Threading.Interlocked.CompareExchange(
                        // Pass address of storage variable
                        ref _selectedItemsValueChanged,
                        // Check for stale and store in handler if not
                        b,
                        // Value to check for stale
                        c);

                    // If c was stale, re-remove and check again
                } while (a != c);
            }
        }

        /// <summary>
        /// Assigned once in the constructor and shared by every hooked control.
        /// </summary>
        MouseEventHandler downEventHandler;
        MouseEventHandler moveEventHandler;
        MouseEventHandler upEventHandler;

        /// <summary>
        /// Starts a new gesture. It resets the press timer and the regression, and stops any fling
        /// already running.
        /// </summary>
        private void OnMouseDownEvent(object sender, MouseEventArgs e)
        {
            try
            {
                _scrolling = true;
                _deltaY = 0;
                _startTS.Stop();
                _startTS.Reset();
                _startTS.Start();
                // Clears old samples so the speed only reflects this gesture.
                Regression.Reset();
                _lastMouseY = GetY(sender, e);
                // Samples are only recorded when the content overflows. With no samples, the fling
                // speed on release depends on the empty regression.
                if (barLine.Visible)
                {
                    Regression.Add(GetY(sender, e));
                }
                PerformClickEvent = true;
                GuiTimer.Enabled = false;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// While held and scrollable, moves the content by the pointer's change since the last
        /// sample and decides whether the gesture still counts as a click.
        /// </summary>
        private void OnMouseMoveEvent(object sender, MouseEventArgs e)
        {
            try
            {
                int currentY = GetY(sender, e);
                int deltaY = _lastMouseY - currentY;
                _deltaY += Math.Abs(deltaY);
                // _lastMouseY only advances inside this branch, so motion with no button held does
                // not build up a delta.
                if (_scrolling && barLine.Visible)
                {
                    Regression.Add(currentY);
                    ScrollY(deltaY);
                    _lastMouseY = currentY;
                    // Slope of the last second of samples, scaled by ScrollTime and negated to
                    // match ScrollY's sign, where moving the pointer up gives a positive delta.
                    double speed = -Regression.CalculatePitch((p) => p.X > Regression.Watch.ElapsedMilliseconds - 1000) * ScrollTime;
                    // Stays a click only while the speed is under 2 px per tick and the press is
                    // younger than one second.
                    PerformClickEvent = Math.Abs(speed) < 2 && _startTS.ElapsedMilliseconds < 1000;
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Ends the drag. If the gesture was not a click and the last second's speed rounds to a
        /// nonzero integer, it starts a fling at that speed.
        /// </summary>
        private void OnMouseUpEvent(object sender, MouseEventArgs e)
        {
            try
            {
                _scrolling = false;
                if (barLine.Visible)
                {
                    Regression.Add(GetY(sender, e));
                }
                double startSpeed = -Regression.CalculatePitch((p) => p.X > Regression.Watch.ElapsedMilliseconds - 1000) * ScrollTime;
                if (!PerformClickEvent && (int)startSpeed != 0)
                {
                    ScrollY((int)startSpeed, true);
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Moves the view by delta pixels, clamped to the content. With swipe, it hands the
        /// remaining motion to the timer instead of refreshing.
        /// </summary>
        private void ScrollY(int delta, bool swipe = false)
        {
            ScrolledDelta = delta;
            if (delta != 0)
            {
                // newY is the scrolled distance from the top. For example, Content at −100 and
                // delta 30 give 130.
                int newY = -Content.Location.Y + delta;

                // Hitting either end zeroes ScrolledDelta, so a fling stops at the edge.
                if (newY < 0)
                {
                    newY = 0;
                    ScrolledDelta = 0;
                }
                else if (newY > ContentHeight - Height)
                {
                    // Max with 0 keeps content shorter than the view at the top. For example,
                    // ContentHeight 500 and Height 400 clamp 130 down to 100.
                    newY = Math.Max(0, ContentHeight - Height);
                    ScrolledDelta = 0;
                }

                Content.Location = new Point(Content.Location.X, -newY);
                // A clamped swipe leaves ScrolledDelta at 0, so it refreshes instead of starting
                // the timer.
                if (swipe && ScrolledDelta != 0)
                {
                    GuiTimer.Enabled = true;
                }
                else
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Finds the Content child that IsPartOf reports for the target control and scrolls so its
        /// top sits position pixels below the view's top. For example, an item at 600 with Content
        /// at −100 and position 50 gives delta 450.
        /// </summary>
        public void ScrollToControl(TelverenControl control, int position, bool swipe = true)
        {
            foreach (var item in Content.Controls.OfType<TelverenControl>())
            {
                if (item.IsPartOf(control))
                {
                    ScrollY(item.Location.Y + Content.Location.Y - position,swipe);
                    Refresh();
                    break;
                }
            }
        }
        /// <summary>
        /// Sets Content's Y directly, without clamping. A negative value scrolls down: −200 shows
        /// content from 200 px.
        /// </summary>
        public void ScrollToPosition(int position)
        {
            Content.Location = new Point(Content.Location.X, position);
            Refresh();
        }

        /// <summary>
        /// One fling step: caps the speed, shrinks it toward zero by a fixed step, and stops the
        /// timer once it reaches zero.
        /// </summary>
        private void HandleScrollTick(object sender, EventArgs e)
        {
            // With ScrollTime 50 the step is 2, so a speed of 40 takes 20 ticks to stop. Integer
            // division makes the step 0 when ScrollTime is under 50.
            int delta = 2 * (ScrollTime / 50); 

            // retain the top speed
            int maxVal = 40;
            // The cap of 40 px per tick limits how fast a fling can move.
            if (ScrolledDelta < -maxVal)
            {
                ScrolledDelta = -maxVal;
            }
            else if (ScrolledDelta > maxVal)
            {
                ScrolledDelta = maxVal;
            }

            // Steps toward zero from either side and never overshoots past 0.
            if (ScrolledDelta < 0)
            {
                ScrolledDelta += delta;
                ScrolledDelta = ScrolledDelta > 0 ? 0 : ScrolledDelta;
            }
            else
                if (ScrolledDelta > 0)
                {
                    ScrolledDelta -= delta;
                    ScrolledDelta = ScrolledDelta < 0 ? 0 : ScrolledDelta;
                }

            // ScrollY without swipe refreshes on each tick. If it hits an edge it zeroes
            // ScrolledDelta, and the next tick stops the timer.
            if (ScrolledDelta == 0)
            {
                GuiTimer.Enabled = false;
            }
            else
            {
                ScrollY(ScrolledDelta);
            }
        }

        /// <summary>
        /// The last control by insertion order, used as the bottom of the content.
        /// </summary>
        TelverenControl MaxControl { get { return SortedGuiControls.Last == null ? null : SortedGuiControls.Last.Value; } }
        /// <summary>
        /// The bottom edge of that control, or 0 when the list is empty.
        /// </summary>
        int MaxContentPosition { get { return MaxControl == null ? 0 : MaxControl.Location.Y + MaxControl.Height; } }

        /// <summary>
        /// The first added control, whose top defines where the content starts.
        /// </summary>
        TelverenControl MinControl { get { return SortedGuiControls.First == null ? null : SortedGuiControls.First.Value; } }
        int MinContentPosition { get { return MinControl == null ? 0 : MinControl.Location.Y; } }
    }
}
