/*
 * A vertically scrolling list that wraps around endlessly: items stacked inside an inner Content
 * panel are dragged with the mouse, and when the drag runs past either end, controls are moved
 * from one end of the stack to the other. AddToContent places each control below the last one and
 * records it in SortedGuiControls, which always holds the stack in top-to-bottom order. Mouse
 * handlers turn drag distance into deltas for the ScrollPosition setter, which clamps them,
 * rotates controls through TorusPosition and shifts Content. On mouse-up a timer runs the scroll
 * effects in list order, first momentum and then snapping to a target position, and raises
 * ScrollCompleted when the last one is done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telveren.Tools;
using Telveren.Gui;

namespace Telveren.Gui.Controls
{
    public class TelverenTorus : TelverenPanel
    {
        /// <summary>
        /// Top-to-bottom order of the stacked controls. MinGuiControl and MaxGuiControl read its
        /// ends, and TorusPosition rotates it, so it must mirror Content's layout at all times.
        /// </summary>
        private LinkedList<TelverenControl> SortedGuiControls;

        /// <summary>
        /// Maps each added control, including any wrapper container created by AddToContent, back
        /// to the object it represents. GetObject, ScrollToElement and the ScrollCompleted result
        /// all look controls up here.
        /// </summary>
        Dictionary<TelverenControl, object> objectMapper = new Dictionary<TelverenControl,object>();
        private int? scrollElementToPosition = null;
        /// <summary>
        /// Setting a value turns the snap effect on and restarts the timer chain. Setting null only
        /// turns the snap effect off, so a scroll already running is not stopped.
        /// </summary>
        public int? ScrollElementToPosition { get { return scrollElementToPosition; } set { scrollElementToPosition = value; scrollToElementEffect.Active = value.HasValue; if (value.HasValue) StartScrollTick(); } }

        private TelverenDataPanel content;
        public TelverenDataPanel Content
        {
            get { return content; }
            set { content = value; }
        }

        private List<TelverenListItem> items;
        public List<TelverenListItem> Items
        {
            get { return items; }
            private set { items = value; }
        }

        private int margin;
        public int Margin
        {
            get { return margin; }
            set { margin = value; }
        }

        private bool scroll;
        public bool Scroll
        {
            get { return scroll; }
            set { scroll = value; }
        }

        private bool seperator;
        public bool Seperator
        {
            get { return seperator; }
            set { seperator = value; }
        }

        private Color seperatorColor;
        public Color SeperatorColor
        {
            get { return seperatorColor; }
            set { seperatorColor = value; }
        }

        private Timer guiTimer;
        public Timer GuiTimer
        {
            get { return guiTimer; }
            set { guiTimer = value; }
        }

        int scrolledDelta;
        /// <summary>
        /// Sum of the absolute pixel distances moved since the last mouse-down. It is reset to zero
        /// on every press.
        /// </summary>
        public int ScrolledDelta
        {
            get { return scrolledDelta; }
            set { scrolledDelta = value; }
        }

        bool selectableItems;
        [DefaultValue(false)]
        public bool SelectableItems
        {
            get { return selectableItems; }
            set { selectableItems = value; }
        }

        TelverenLine barLine = new TelverenLine();

        bool scrollbar = true;
        /// <summary>
        /// Constant true. Because of this, Scrollbar and SoftBorder always read false and the
        /// wrap-around branches in ScrollPosition are always taken.
        /// </summary>
        public bool Torus { get { return true; } }

        public bool DelayScroll { get { return delayScrollEffect.Active; } set { delayScrollEffect.Active = value; } }

        private DelayScrollEffect delayScrollEffect = null;
        private ScrollToElementEffect scrollToElementEffect = null;

        private IScrollEffect currentEffect = null;
        /// <summary>
        /// The order matters. HandleScrollTick runs the effects in this order, so momentum always
        /// finishes before snapping to an element.
        /// </summary>
        private List<IScrollEffect> ScrollEffects = new List<IScrollEffect>();

        /// <summary>
        /// Collects pointer Y samples during a drag. DelayScrollEffect later derives its starting
        /// speed from these samples.
        /// </summary>
        private TimeRegressionLine Regression = new TimeRegressionLine();

        public static int MaxPixelOnPress = 10;
        public static int MaxTimeOnPress = 500;
        bool softBorder = false;

        ScrollCompletedHandler scrollCompleted = null;
        long _lastMouseDown = 0;
        /// <summary>
        /// Screen Y of the last pointer sample. Each move scrolls by the difference from this
        /// value.
        /// </summary>
        int previous = 0;

        bool adaptWidth;
        public bool AdaptWidth
        {
            get { return adaptWidth; }
            set { adaptWidth = value; }
        }

        int minWidth;
        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        public delegate void ScrollCompletedHandler(object source, ScrollCompletedEventArgs e);

        public class ScrollCompletedEventArgs : EventArgs
        {
            public object ClosestObject = null;
            public ScrollCompletedEventArgs(object closestObject) { ClosestObject = closestObject; }
        }

        public TelverenTorus()
        {
            barLine.Size = new Size(5, Height);
            barLine.BackColor = Color.FromArgb(40, 165, 206);
            this.Controls.Add(barLine);

            // Ticks drive HandleScrollTick. Its interval is changed to half of ScrollRefreshTime
            // whenever a scroll chain starts.
            GuiTimer = new Timer();
            GuiTimer.Interval = 50;
            GuiTimer.Tick += new EventHandler(HandleScrollTick);
            GuiTimer.Enabled = false;

            // Default Content
            Content = new TelverenDataPanel();
            // Content sits far above the panel, while the first item is placed at 16383 inside it,
            // so the item shows at the top edge. This leaves room to move controls above the first
            // one without reaching negative coordinates.
            Content.Location = new Point(0, -16383);
            Content.Transparent = true;
            Content.Parent = this;
            this.SortedGuiControls = new LinkedList<TelverenControl>();
            this.Items = new List<TelverenListItem>();
            this.Controls.Add(Content);
            // Must come after Content exists, so that it is hooked as a child of this panel. Only
            // TelverenControl children present at this moment are hooked.
            HookEvents(this);
            // The effects must exist before the setters below run, because DelayScroll and
            // ScrollElementToPosition dereference them.
            this.delayScrollEffect = new DelayScrollEffect(this);
            this.scrollToElementEffect = new ScrollToElementEffect(this);
            ScrollEffects.Add(this.delayScrollEffect);
            ScrollEffects.Add(this.scrollToElementEffect);

            // Default Settings
            Scroll = true;
            ScrollElementToPosition = null;
            GuiTimer.Enabled = true;
            DelayScroll = true;
            Scrollbar = true;
            Seperator = false;
            SeperatorColor = Color.LightGray;
            Visible = true;
            SelectableItems = false;
        }

        #region Methods
        /// <summary>
        /// Empties all four bookkeeping collections together, so that no mapping or sort entry
        /// outlives its control. Content's offset is left unchanged.
        /// </summary>
        public void Clear()
        {
            this.Items.Clear();
            this.Content.Controls.Clear();
            this.SortedGuiControls.Clear();
            this.objectMapper.Clear();
        }

        public TelverenLabel GenerateLabel(string s, bool autoTranslate)
        {
            TelverenLabel label = new TelverenLabel();
            label.AutoTranslate = autoTranslate;
            label.Text = s;
            label.Transparent = true;
            label.Font = new Font("Open Sans", 16, FontStyle.Regular);
            label.ForeColor = Color.Black;
            label.ControlAlign = TelverenHorizontalAlign.Left;
            // Height is 30 plus Margin, so Margin adds vertical spacing per label. Width fits the
            // text, using WidthToFont.
            label.Size = new Size(label.WidthToFont(), 30 + Margin);
            label.VerticalAlign = TelverenTextVerticalAlign.Middle;
            return label;
        }

        public TelverenLabel CreateLabel(object o, TelverenHorizontalAlign align = TelverenHorizontalAlign.Left, bool autoTranslate = false, EventHandler onClick = null)
        {
            // This overload always sets ControlAlign to Center, overriding GenerateLabel's Left,
            // so AddToContent centers the label in its wrapper. A null onClick adds no handler.
            TelverenLabel label = GenerateLabel(o.ToString(), autoTranslate);
            label.HorizontalAlign = align;
            label.ControlAlign = TelverenHorizontalAlign.Center;
            label.Click += onClick;
            AddToContent(label, o);

            return label;
        }

        public TelverenLabel CreateLabel(object o, TelverenHorizontalAlign labelAlign, TelverenHorizontalAlign controlAlign, bool autoTranslate = false, EventHandler onClick = null)
        {
            TelverenLabel label = GenerateLabel(o.ToString(), autoTranslate);
            label.HorizontalAlign = labelAlign;
            label.ControlAlign = controlAlign;
            label.Click += onClick;
            AddToContent(label, o);

            return label;
        }

        public void AddItem(TelverenListItem item)
        {
            // Items only tracks list items. Positioning and mapping are handled by AddToContent.
            AddToContent(item, item.Object);
            this.Items.Add(item);
        }

        public TelverenControl AddControl(object o, TelverenControl control)
        {
            AddToContent(control, o );
            return control;
        }

        public void RemoveItem(TelverenListItem item)
        {
            // Removes the item from the same four collections that AddToContent and AddItem fill.
            this.Items.Remove(item);
            this.Content.Controls.Remove(item);
            this.SortedGuiControls.Remove(item);
            this.objectMapper.Remove(item);
        }

        public void Save()
        {
            Content.Save();
        }
        #endregion

        #region Layout
        /// <summary>
        /// Wraps plain controls in a full-width panel, then stacks panels and list items at the
        /// bottom of Content. It also appends them to SortedGuiControls, refits Content and resizes
        /// the bar.
        /// </summary>
        public void AddToContent(TelverenControl control, object o)
        {
            // Dictionary.Add throws on a duplicate key, so adding the same control twice fails
            // here before anything is laid out.
            objectMapper.Add(control, o);

            // A wrapped control and its container both map to o. Only the container enters
            // SortedGuiControls; the inner control is found later through its Parent chain.
            if (!(control is TelverenListItem) && !(control is TelverenPanel))
            {
                TelverenPanel container = new TelverenPanel();
                container.Transparent = control.Transparent;
                container.Parent = this.Content;
                container.Width = this.Content.Width;
                container.Height = control.Height;

                if (control.ControlAlign == TelverenHorizontalAlign.Center)
                {
                    // Horizontal centering within the full-width container. For example, a
                    // container 400 wide and a control 120 wide give X = 140.
                    control.Location = new Point((container.Width - control.Width) / 2, container.Location.Y);
                }

                control.Parent = container;

                container.BackColor = control.BackColor;
                container.Controls.Add(control);

                // The container is a TelverenPanel, so this recursive call takes the stacking path
                // below and returns.
                AddToContent(container, o);
                return;
            }

            if (Seperator)
            {
                // _itemCount is static, so the even/odd alternation is shared by all instances and
                // continues across Clear.
                control.BackColor = _itemCount++ % 2 == 0 ? BackColor : SeperatorColor;
            }

            HookEvents(control);
            control.Parent = Content;
            // A control goes directly below the current last sorted control. When Content holds at
            // most one control it goes to 16383, which lines it up with the visible top.
            control.Location = new Point(control.Location.X, Content.Controls.Count > 1 ? MaxContentPosition() : 16383);
            Content.Controls.Add(control);
            this.SortedGuiControls.AddLast(control);
            Content.AutoFit();

            // The bar height is the panel height scaled by the visible fraction. For example,
            // Height 300 and content height 600 give 150, and content shorter than the panel gives
            // the full height.
            barLine.Height = Content.Controls.Count > 0 ? Convert.ToInt32(Height * Math.Min(1, (double)Height / (double)ContentHeight())) : Height;
            barLine.Visible = Scrollbar && Height > barLine.Height;
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            if (!Torus)
            {
                Content.ReLocate();
            }
        }

        /// <summary>
        /// The indexer throws for a control that was never passed to AddToContent.
        /// </summary>
        public object GetObject(TelverenControl control)
        {
            return objectMapper[control];
        }

        /// <summary>
        /// Aligns the right edge with TelverenForm.Width, using the widest content control but
        /// never less than MinWidth. Only Location changes.
        /// </summary>
        public void AdaptSelf()
        {
            int width = MinWidth;

            foreach (TelverenControl control in Content.Controls)
                width = Math.Max(control.Width, width);

            Location = new Point(TelverenForm.Width - width, Location.Y);
        }

        /// <summary>
        /// Hides the base property rather than overriding it, so Content refitting and the bar move
        /// happen only when set through a TelverenTorus reference.
        /// </summary>
        new public int Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
                Content.AutoFit();
                barLine.Location = new Point(base.Width - barLine.Width, barLine.Location.Y);
            }
        }

        new public int Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                Content.AutoFit();
                // Same bar-height rule as in AddToContent, recomputed for the new Height.
                barLine.Height = Content.Controls.Count > 0 ? Convert.ToInt32(Height * Math.Min(1, (double)Height / (double)ContentHeight())) : Height;
                barLine.Visible = Scrollbar && Height > barLine.Height;
            }
        }

        new public Size Size
        {
            get { return base.Size; }
            set
            {
                // Routes through the hiding Width and Height setters so their side effects run.
                Width = value.Width;
                Height = value.Height;
            }
        }

       

        #endregion

        #region Events

        /// <summary>
        /// Clearing currentEffect makes the next tick restart the chain at the first effect with a
        /// fresh Reset. A refresh time of 1 gives 0 and is raised to 1 ms, since the interval must
        /// be positive.
        /// </summary>
        private void StartScrollTick()
        {
            currentEffect = null;
            GuiTimer.Interval = ScrollRefreshTime / 2 <= 0 ? 1 : ScrollRefreshTime / 2;
            GuiTimer.Enabled = true;
        }

        public static int ScrollRefreshTime = 50;

        /// <summary>
        /// Compares each control's top edge in panel coordinates (its Y plus Content's Y) with
        /// position. It returns the nearest one, keeps the earlier control on ties, and returns
        /// null when Content is empty.
        /// </summary>
        public TelverenControl GetClosestControl(int position)
        {
            TelverenControl c = null;
            int currentPixels = 0;
            int bestPixels = int.MaxValue;
            foreach (TelverenControl control in Content.Controls)
            {
                currentPixels = Math.Abs(position - (control.Location.Y + Content.Location.Y));
                if (bestPixels > currentPixels)
                {
                    bestPixels = currentPixels;
                    c = control;
                }
            }

            return c;
        }

        public void ScrollToElement(object o, int position)
        {
            // Matching is by ToString equality, not by reference, so distinct objects with the
            // same text are interchangeable here. No match gives a null control, which
            // ScrollToControl ignores.
            var entry = this.objectMapper.Where(e => e.Value.ToString() == o.ToString());
            var control = entry.Select(a => a.Key).FirstOrDefault();
            ScrollToControl(control, position);
        }

        public void ScrollToControl(TelverenControl control, int position)
        {
            TelverenControl match = null;

            if (control != null)
            {
                // Climbs parents until it reaches an entry in SortedGuiControls. This way a label
                // inside its wrapper resolves to the wrapper that is actually stacked.
                do
                {
                    match = this.SortedGuiControls.FirstOrDefault(v => v == control);
                    if (control.Parent != null && control.Parent is TelverenControl)
                    {
                        control = (TelverenControl)control.Parent;
                    }
                    else
                    {
                        control = null;
                    }
                } while (control != null && match == null);

                // Passes the distance from the control's current visible top to position as a
                // delta. Unclamped, this puts the control's top at position.
                ScrollPosition = match.Location.Y + Content.Location.Y - position;
            }
        }

        private void OnMouseDownEvent(object sender, MouseEventArgs e)
        {
            try
            {
                Focus();
                // Stopping the timer halts any running momentum or snap as soon as the user
                // presses.
                GuiTimer.Enabled = false;
                Regression.Reset();

                isPressed = true;
                // Screen coordinates give one frame of reference, because sender can be any hooked
                // descendant with its own origin.
                int y = ((TelverenControl)sender).PointToScreen(new Point(e.X, e.Y)).Y;
                previous = y;
                Regression.Add(y);
                ScrolledDelta = 0;
                _lastMouseDown = DateTools.UnixTimestampMillis;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void OnMouseMoveEvent(object sender, MouseEventArgs e)
        {
            try
            {
                ScrollPositionAbsolute(((TelverenControl)sender).PointToScreen(new Point(e.X, e.Y)).Y);
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        private void OnMouseUpEvent(object sender, MouseEventArgs e)
        {
            try
            {
                // Started before the final move, so the last sample still reaches Regression while
                // isPressed is true. The momentum effect reads that sample when the next tick
                // calls Reset.
                StartScrollTick();
                ScrollPositionAbsolute(((TelverenControl)sender).PointToScreen(new Point(e.X, e.Y)).Y);
                isPressed = false;
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Each tick takes one delta from the current effect. When that effect returns null, the
        /// next effect in ScrollEffects is reset and asked, and inactive effects return null right
        /// away and are skipped. Once the last effect is exhausted, the timer stops and
        /// ScrollCompleted fires.
        /// </summary>
        private void HandleScrollTick(object sender, EventArgs e)
        {
            try
            {
                int? v = null;
                bool activeFound = false;
                bool foundNew = false;
                do
                {
                    v = currentEffect != null ? currentEffect.GetNextDelta() : null;
                    if (!v.HasValue)
                    {
                        // First tick after StartScrollTick: begin with the first effect.
                        if (currentEffect == null && ScrollEffects.Count > 0)
                        {
                            currentEffect = this.ScrollEffects.First();
                            currentEffect.Reset();
                        }
                        else
                        {
                            // Find the effect after the current one. activeFound becomes true on
                            // the current effect, so the loop picks up its successor.
                            activeFound = false;
                            foundNew = false;
                            foreach (IScrollEffect effect in this.ScrollEffects)
                            {
                                if (activeFound)
                                {
                                    currentEffect = effect;
                                    currentEffect.Reset();
                                    foundNew = true;
                                    break;
                                }
                                else
                                {
                                    activeFound = effect == currentEffect;
                                }
                            }

                            // No successor exists. Clearing the effect and breaking leaves v null,
                            // which ends the chain below.
                            if (!foundNew)
                            {
                                currentEffect = null;
                                break;
                            }
                        }
                    }
                } while (!v.HasValue);

                if (v.HasValue)
                {
                    ScrollPosition = v.Value;
                }
                else
                {
                    GuiTimer.Enabled = false;
                    // Reports the object of the control closest to the snap target when one is
                    // set, and null otherwise.
                    OnScrollCompleted(new ScrollCompletedEventArgs( scrollElementToPosition.HasValue ? this.objectMapper[GetClosestControl( scrollElementToPosition.Value )] : null ));
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        public event ScrollCompletedHandler ScrollCompleted
        {
            add { scrollCompleted += value; }
            remove { scrollCompleted -= value; }
        }

        public virtual void OnScrollCompleted(ScrollCompletedEventArgs e)
        {

            // The local copy keeps a handler removed on another thread from nulling the delegate
            // between the check and the call.
            ScrollCompletedHandler scrollDone = scrollCompleted;

            if (scrollDone != null) scrollDone(this, e);
        }

        /// <summary>
        /// GetNextDelta returns the next scroll delta, in the sign convention of the ScrollPosition
        /// setter, or null when finished. Reset prepares a new run.
        /// </summary>
        public interface IScrollEffect
        {
            bool Active { get; set; }

            int? GetNextDelta();
            void Reset();
        }

        /// <summary>
        /// Momentum after release. It starts at the recent drag speed and decays to zero over twice
        /// that many ticks.
        /// </summary>
        public class DelayScrollEffect : IScrollEffect
        {
            public int Step, Steps, CurrentValue;

            private bool _active = false;
            public bool Active { get { return _active; } set { _active = value; } }

            public TelverenTorus Parent = null;

            public DelayScrollEffect(TelverenTorus parent)
            {
                Parent = parent;
            }

            public int? GetNextDelta()
            {
                int? value = null;

                // The sign of the current value, so each step adds one pixel in the direction of
                // travel.
                int pixel = CurrentValue > 0 ? 1 : -1;

                if (Active && Step < Steps && Math.Abs(CurrentValue) >= 1)
                {
                    Step += 1;
                    double diff = 1 - (double)Step / (double)Steps;
                    // Convert.ToInt32 rounds halves to even. For example, CurrentValue 2 and Steps
                    // 4 give deltas 3, 3, 2 and 1 (diff 0.75, 0.5, 0.25 and 0), then null once
                    // Step reaches Steps.
                    CurrentValue = Convert.ToInt32(CurrentValue * diff) + pixel;
                    value = CurrentValue;
                }

                return value;
            }

            public void Reset()
            {
                Step = 0;
                Steps = 0;
                CurrentValue = 0;

                if (Active)
                {
                    // Uses only samples whose X lies within the last 300 ms of the regression's
                    // Watch. The pitch from those samples times the timer interval gives a
                    // per-tick distance, negated to match the previous-minus-current convention of
                    // dragging.
                    CurrentValue = -Convert.ToInt32(Parent.Regression.CalculatePitch(p => p.X > Parent.Regression.Watch.ElapsedMilliseconds - 300) * Parent.GuiTimer.Interval);
                    // The decay length grows with speed. A start value of 0 gives Steps 0, so the
                    // effect yields nothing.
                    Steps = Math.Abs(CurrentValue * 2);
                }
            }
        }

        /// <summary>
        /// Moves the control nearest ScrollElementToPosition onto that position in at most Steps
        /// ticks. It returns the increments of a rounded linear path whose total equals the full
        /// distance.
        /// </summary>
        public class ScrollToElementEffect : IScrollEffect
        {
            public int Step, LastValue, CurrentValue;

            private bool _active = false;
            public bool Active { get { return _active; } set { _active = value; } }
            
            public TelverenTorus Parent = null;

            public int Steps = 10;

            public ScrollToElementEffect(TelverenTorus parent)
            {
                Parent = parent;
            }

            public int? GetNextDelta()
            {
                int? value = null;

                if (Active && Step < Steps)
                {
                    double x = 0.0f;
                    int current = 0;

                    // Steps past ticks where rounding would not move. Rounding away from zero,
                    // with Ceiling when positive and Floor when negative, makes the last step
                    // reach CurrentValue exactly.
                    do
                    {
                        x = (double)(++Step) / (double)(Steps);
                        // For example, CurrentValue 25 gives cumulative values 3, 5, 8, 10, 13,
                        // 15, 18, 20, 23 and 25, so the deltas are 3, 2, 3, 2, and so on.
                        current = Convert.ToInt32(CurrentValue > 0 ? Math.Ceiling(CurrentValue * x) : Math.Floor(CurrentValue * x));
                    } while (current == LastValue && Step < Steps);

                    value = current - LastValue;

                    // Stop condition
                    if (current == LastValue)
                    {
                        // No change even at the last step (a zero distance), so one zero delta is
                        // returned and the next call gives null.
                        Step = Steps;
                    }

                    LastValue = current;
                }

                return value;
            }

            public void Reset()
            {
                if (Active)
                {
                    Step = 0;
                    CurrentValue = 0;
                    LastValue = 0;
                    Steps = 0;

                    // Reset reads ScrollElementToPosition.Value, so it depends on Active having
                    // been set only together with a value, as the property setter does.
                    var control = Parent.GetClosestControl( Parent.ScrollElementToPosition.Value) ;

                    if (control != null)
                    {
                        Steps = 10;
                        // The distance from the closest control's visible top to the target. A
                        // positive value means the control is below the target and the content
                        // moves up.
                        CurrentValue = (control.Location.Y + Parent.Content.Location.Y) - Parent.ScrollElementToPosition.Value ;
                    }
                }
            }
        }

        #endregion

        #region Layout Calculations
        /// <summary>
        /// Hooks the whole TelverenControl subtree, so a drag that starts on any nested child still
        /// scrolls. Children added to a control later are not hooked.
        /// </summary>
        private void HookEvents(TelverenControl control)
        {
            control.MouseDown += OnMouseDownEvent;
            control.MouseMove += OnMouseMoveEvent;
            control.MouseUp += OnMouseUpEvent;
            foreach (TelverenControl child in control.Controls.OfType<TelverenControl>())
                HookEvents(child);
        }

        #endregion

        #region ScrollCalculations

        private static int _itemCount = 0;
        public void ScrollToPosition(int position)
        {
            // The delta moves Content to position - 16383 when not clamped, which shows the
            // control at offset 16383 at screen Y position.
            previous = ScrollPosition = ScrollPosition + 16383 - position;
        }

        private void ScrollPositionAbsolute(int current)
        {
            if (isPressed)
            {
                // Adds the distance in both directions, so dragging back and forth still increases
                // the total.
                ScrolledDelta += Math.Abs(previous - current);
                Regression.Add(current);
                ScrollPosition = previous - current;
                previous = current;
            }
        }

        bool isPressed = false;

        /// <summary>
        /// The getter returns Content's absolute Y, but the setter takes a relative delta in drag
        /// convention: positive moves content up. The setter negates it into a content offset.
        /// </summary>
        private int ScrollPosition
        {
            get
            {
                return Content.Location.Y;
            }
            set
            {
                value = -value;
                int relativeValue = 0;
                int torusValue = 0;

                TelverenControl min = MinGuiControl();
                TelverenControl max = MaxGuiControl();
                // With no controls there is nothing to move, so the delta is dropped.
                if (min != null && max != null)
                {

                    if (Scroll)
                    {
                        if (SoftBorder)
                        {
                            relativeValue = value;
                        }
                        else
                        {

                            if (value < 0)
                            {
                                // The distance by which the last control's bottom lies below the
                                // viewport bottom, negated. Content may move up only that far
                                // before wrap-around takes over.
                                int valueLimit = -(max.Location.Y + max.Height - (Height - Content.Location.Y));
                                valueLimit = valueLimit < 0 ? valueLimit : 0;
                                relativeValue = Math.Max(value, valueLimit);
                            }

                            if (value > 0)
                            {
                                // The first control's visible top. Moving down is allowed only
                                // until that top reaches zero.
                                int valueLimit = (min.Location.Y + Content.Location.Y);
                                relativeValue = Math.Min(value, -valueLimit);
                            }

                            // Whatever the clamp refused becomes the wrap-around amount, which
                            // TorusPosition consumes one control at a time.
                            torusValue = value - relativeValue;
                        }
                    }
                    int currentTorusValue = 0;
                    while (Torus && torusValue != currentTorusValue)
                    {
                        // Each call moves at most one control's height. For example, -30 with
                        // 20-pixel controls takes two rotations, -20 and then -10.
                        currentTorusValue += TorusPosition(torusValue - currentTorusValue);
                    }

                    if (relativeValue != 0 || (torusValue != 0 && Torus))
                    {
                        Content.Location = new Point(Content.Location.X, Content.Location.Y + relativeValue + (Torus ? torusValue : 0));
                        // Rebases when the visible range nears short.MaxValue or the top goes
                        // negative, so offsets stay in a bounded range.
                        if (-Content.Location.Y + Height >= short.MaxValue) Normalize();
                        if (-Content.Location.Y < 0) Normalize();

                        barLine.Location = new Point(barLine.Location.X, Convert.ToInt32((-Content.Location.Y - MinContentPosition()) * ((double)(Height - barLine.Height) / (double)(MaxContentPosition() - MinContentPosition() - Height))));
                        barLine.Visible = Scrollbar && Height > barLine.Height;
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Moves the first control below the last one when value is negative, or the last above the
        /// first when value is positive, and rotates SortedGuiControls to match. It returns how
        /// much of value that single move covers, which is capped by the moved control's height.
        /// </summary>
        private int TorusPosition(int value)
        {
            int resultValue = value;
            TelverenControl min = MinGuiControl();
            TelverenControl max = MaxGuiControl();

            if (value < 0)
            {
                min.Location = new Point(min.Location.X, MaxContentPosition());
                SortedGuiControls.RemoveFirst();
                SortedGuiControls.AddLast(min);
                resultValue = Math.Max(value, -min.Height);
                Content.AutoFit();
            }
            if (value > 0)
            {
                max.Location = new Point(max.Location.X, MinContentPosition() - max.Height);
                SortedGuiControls.RemoveLast();
                SortedGuiControls.AddFirst(max);
                resultValue = Math.Min(value, max.Height);
            }

            return resultValue;
        }

        private void Normalize()
        {
            // Shifts every control so the first sorted one sits at 16383 again. Content moves the
            // opposite way by the same amount, so nothing moves on screen.
            int backUpValue = 16383 - MinContentPosition();
            foreach (TelverenControl control in Content.Controls)
            {
                control.Location = new Point(control.Location.X, control.Location.Y + backUpValue);
            }
            Content.Location = new Point(Content.Location.X, -(-Content.Location.Y + backUpValue));
        }

        private TelverenControl MinGuiControl()
        {
            return SortedGuiControls.First == null ? null : SortedGuiControls.First.Value;
        }

        private TelverenControl MaxGuiControl()
        {
            return SortedGuiControls.Last == null ? null : SortedGuiControls.Last.Value;
        }

        private int MaxContentPosition()
        {
            TelverenControl control = MaxGuiControl();
            return control != null ? control.Location.Y + control.Height : 0;
        }

        private int MinContentPosition()
        {
            TelverenControl control = MinGuiControl();
            return control != null ? control.Location.Y : 0;
        }

        /// <summary>
        /// The span from the first control's top to the last control's bottom, or 0 when empty.
        /// </summary>
        public int ContentHeight()
        {
            return MaxContentPosition() - MinContentPosition();
        }
        #endregion

        public bool Scrollbar
        {
            get
            {
                // Torus is always true, so this always reads false and the bar stays hidden
                // whatever was assigned.
                return scrollbar && !Torus;
            }
            set
            {
                scrollbar = value;
                barLine.Visible = !Torus && Height > barLine.Height ? value : false;

                Refresh();
            }
        }


        public bool SoftBorder
        {
            get { return softBorder && !Torus; }
            // Always stored as false while Torus is true, so ScrollPosition always uses the hard
            // clamp together with wrap-around.
            set { softBorder = Torus ? false : value; }
        }
    }
}
