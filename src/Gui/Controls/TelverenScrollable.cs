/*
 * Implements a touch-style scroll panel whose children live on an inner Content panel. Dragging on
 * the panel, on Content or on any added child moves Content's Location instead of using scroll
 * bars. Mouse down records a start point in screen coordinates, and each move shifts Content by
 * the pointer delta through the ScrollPosition setter, which clamps movement per enabled axis.
 * Mouse up starts a 16 ms timer that, over five ticks, slides Content so the child nearest
 * ScrollElementToPosition lands on that point. A nested Regression class fits timestamped points
 * by least squares and extrapolates an offset from their slope.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace Telveren.Gui.Controls
{
    [Obsolete]
    public class TelverenScrollable : TelverenPanel
    {

        #region Content
        private TelverenPanel _Content { get; set; }

        private TelverenPanel Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        #endregion



        /// <summary>
        /// The target chosen on the first tick of a snap animation. difToPosition is its offset
        /// from ScrollElementToPosition, and lastPosition is the part of that offset already
        /// applied.
        /// </summary>
        private ITelverenScrollable nextControl;

        /// <summary>
        /// Tick counter of the snap animation; the tick handler disables the timer when the counter
        /// reaches Steps.
        /// </summary>
        private int step = 0;

        private const int Steps = 5;

        private Point difToPosition = Point.Empty;

        private Point lastPosition = Point.Empty;

        public Dictionary<ITelverenScrollable, EventHandlerList> MouseDownEvents; 



        #region GuiTimer

        private Timer _GuiTimer { get; set; }

        public Timer GuiTimer
        {
            get { return _GuiTimer; }
            set { _GuiTimer = value; }
        }
        #endregion

        #region ScrollElementToPosition

        private Point? _ScrollElementToPosition { get; set; }

        /// <summary>
        /// Point in this panel's coordinates where the snap animation puts the nearest child's
        /// top-left corner. While it is null no snap happens, but ticks still count up.
        /// </summary>
        public Point? ScrollElementToPosition
        {
            get { return _ScrollElementToPosition; }
            set { _ScrollElementToPosition = value; }
        }
        #endregion

        #region ScrollVertical

        private bool _ScrollVertical { get; set; }

        /// <summary>
        /// When false, the setter ignores this axis entirely. Both axes start disabled, so nothing
        /// scrolls until a caller enables one.
        /// </summary>
        public bool ScrollVertical
        {
            get { return _ScrollVertical; }
            set { _ScrollVertical = value; }
        }
        #endregion

        #region ScrollHorizontal

        private bool _ScrollHorizontal { get; set; }

        public bool ScrollHorizontal
        {
            get { return _ScrollHorizontal; }
            set { _ScrollHorizontal = value; }
        }
        #endregion

        #region TorusVertical

        private bool _TorusVertical { get; set; }

        /// <summary>
        /// When set, movement past the clamp on this axis is applied anyway instead of being
        /// dropped.
        /// </summary>
        public bool TorusVertical
        {
            get { return _TorusVertical; }
            set { _TorusVertical = value; }
        }
        #endregion

        #region TorusHorizontal

        private bool _TorusHorizontal { get; set; }

        public bool TorusHorizontal
        {
            get { return _TorusHorizontal; }
            set { _TorusHorizontal = value; }
        }
        #endregion

        /// <summary>
        /// DateTime ticks divided by this give whole seconds, so every Moment timestamp and the
        /// Regression start value are in seconds.
        /// </summary>
        public const long TicksPerMs = TimeSpan.TicksPerSecond;

        /// <summary>
        /// Least-squares fit of points against time, with times measured from construction or from
        /// the last Reset.
        /// </summary>
        public class Regression
        {

            #region Referenzzeipunkt für den die Differenz (Timestamp) für allen gelten soll
            /// <summary>
            /// Referenzzeipunkt für den die Differenz (Timestamp) für allen gelten soll
            /// </summary>
            private long start;
            #endregion

            public Regression()
            {
                start = DateTime.Now.Ticks / TicksPerMs;
                Entries = new Queue<Moment>();
            }

            /// <summary>
            /// Moves the time origin to now and drops all moments, so later fits use only points
            /// added after this call.
            /// </summary>
            public void Reset()
            {
                start = DateTime.Now.Ticks / TicksPerMs;

                Entries.Clear();
            }


            #region Entries
            /// <summary>
            /// Warteschlange mit allen Momenten
            /// </summary>
            private Queue<Moment> _Entries { get; set; }

            /// <summary>
            /// Warteschlange mit allen Momenten
            /// </summary>
            public Queue<Moment> Entries
            {
                get { return _Entries; }
                set { _Entries = value; }
            }
            #endregion

            /// <summary>
            /// The point is stamped with the current time when it is enqueued.
            /// </summary>
            public void Add(Point point)
            {
                Entries.Enqueue(new Moment(point));
            }

            /// <summary>
            /// Fits x and y separately as straight lines over the entries that pass func, and
            /// returns minus each slope times timestamp. Example: moments at t = 1, x = 10 and t =
            /// 2, x = 30 give n = 2, tsum = 3, ts2sum = 5, xsum = 40 and txsum = 70. The
            /// denominator is 2·5 − 9 = 1, so slopeX = (140 − 120) / 1 = 20, and a timestamp of 3
            /// yields x = −60.
            /// </summary>
            public Point CalculatePoint(long timestamp, Func<Moment, bool> func)
            {
                Point result = Point.Empty;
                long ti;
                long tsum = 0;
                long ts2sum = 0;
                long xsum = 0;
                long ysum = 0;
                long txsum = 0;
                long tysum = 0;
                float tavg = 0;
                float xavg = 0;
                float yavg = 0;
                int n = 0;


                foreach (Moment current in Entries.Where(func))
                {
                    ti = current.Timestamp - start;
                    n++;

                    tsum += ti;
                    ts2sum += ti * ti;
                    xsum += current.Point.X;
                    ysum += current.Point.Y;
                    txsum += ti * current.Point.X;
                    tysum += ti * current.Point.Y;
                }
                // With fewer than two points, equal times (zero denominator) or a zero average
                // time, no slope is computed and Point.Empty is returned.
                if (n >= 2)
                {
                    // These are integer divisions stored into floats, so times 1 and 2 give tavg =
                    // 1, not 1.5. A time sum below n truncates to 0 and skips the fit.
                    tavg = tsum / n;
                    xavg = xsum / n;
                    yavg = ysum / n;

                    if ((n * ts2sum - tsum * tsum) != 0)
                    {
                        if (tavg != 0)
                        {

                            float slopeX;
                            float slopeY;

                            // Least-squares slope (n·Σtx − Σt·Σx) / (n·Σt² − (Σt)²); the cast
                            // keeps the division in floating point.
                            slopeX = ((float)(n * txsum - tsum * xsum)) / (n * ts2sum - tsum * tsum);
                            slopeY = ((float)(n * tysum - tsum * ysum)) / (n * ts2sum - tsum * tsum);


                            // Convert.ToInt32 rounds to the nearest integer and throws
                            // OverflowException when the product is outside the int range.
                            result = new Point(-Convert.ToInt32(timestamp * slopeX), -Convert.ToInt32(timestamp * slopeY));
                        }
                    }
                }


                return result;
            }

            public class Moment
            {
                #region Point
                /// <summary>
                /// Koordinaten des Moments.
                /// </summary>
                private Point _Point { get; set; }

                /// <summary>
                /// Koordinaten des Moments.
                /// </summary>
                public Point Point
                {
                    get { return _Point; }
                    set { _Point = value; }
                }
                #endregion

                #region Timestamp
                /// <summary>
                /// Zeitstempel des Moments.
                /// </summary>
                private long _Timestamp { get; set; }

                /// <summary>
                /// Zeitstempel des Moments.
                /// </summary>
                public long Timestamp
                {
                    get { return _Timestamp; }
                    set { _Timestamp = value; }
                }
                #endregion

                /// <summary>
                /// The timestamp uses the same seconds scale as Regression's start, which
                /// CalculatePoint subtracts from it.
                /// </summary>
                public Moment(Point point)
                {
                    Point = point;
                    Timestamp = DateTime.Now.Ticks / TicksPerMs;
                }

                /// <summary>
                /// Konstruiert einen neuen Moment
                /// </summary>
                /// <param name="point">Koordination.</param>
                /// <param name="timestamp">Zeitstempel</param>
                public Moment(Point point, long timestamp)
                    : this(point)
                {
                    // The chained constructor has already stamped the current time; this
                    // overwrites it with the caller's value.
                    Timestamp = timestamp;
                }
            }
        }

        public TelverenScrollable()
            : base()
        {
            // The timer fires about every 16 ms once enabled. The constructor enables it at its
            // end through StartGuiTimer.
            GuiTimer = new Timer();
            GuiTimer.Interval = 16;
            GuiTimer.Tick += new EventHandler(HandleScrollTick);
            GuiTimer.Enabled = false;

            // Content starts empty at the origin and grows through OnResize as children are added.
            // Its Location is the scroll offset.
            Content = new TelverenPanel();
            Content.Location = new Point(0, 0);
            Content.Size = new Size(0, 0);
            Content.Transparent = true;
            Content.Parent = this;

            // Es wird lediglich das Element 'Content' von der Klasse TelverenPanel verwendet.
            // Der Scroll-Mechanismus und das Roll-Feeling kommt von den Helfermethoden des TelverenScrollables her.
            Controls.Add(Content);


            // The same handlers go on the panel, on Content and, in Add, on every child, so a drag
            // works wherever it starts.
            MouseDown += new MouseEventHandler(HandleMouseDown);
            MouseMove += new MouseEventHandler(HandleMouseMove);
            MouseUp += new MouseEventHandler(HandleMouseUp);

            Content.MouseDown += new MouseEventHandler(HandleMouseDown);
            Content.MouseMove += new MouseEventHandler(HandleMouseMove);
            Content.MouseUp += new MouseEventHandler(HandleMouseUp);


            TorusVertical = false;
            TorusHorizontal = false;

            ScrollHorizontal = false;
            ScrollVertical = false;

            StartGuiTimer();
        }
        #region ITelverenScrollable

        /// <summary>
        /// Parents the control to Content, grows Content to fit it and wires the drag and layout
        /// events. A later resize or move of the child re-runs OnResize.
        /// </summary>
        public virtual void Add(ITelverenScrollable control)
        {
            control.Parent = Content;

            // Füge Control dem Content hinzu, dass auf die tatsächliche Größe der Controls angepasst wird
            Content.Controls.Add((Control)control);

            OnResize();

            control.MouseDown += HandleMouseDown;
            control.MouseMove += HandleMouseMove;
            control.MouseUp += HandleMouseUp;

            control.Resize += ResizeControl;
            control.Reposition += RepositionControl;

            RemoveEvent((Control)control, "EventClick");

            this.Refresh();
        }

        private void RemoveEvent(Control control, string EventName)
        {
            FieldInfo field;
            FieldInfo[] fields = control.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

            foreach (FieldInfo current in fields)
            {
                field = current;
            }

            EventInfo eventInfo = control.GetType().GetEvent("Click", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }


        private void ResizeControl(object sender, EventArgs e)
        {
            OnResize();
        }

        private void RepositionControl(object sender, EventArgs e)
        {
            OnResize();
        }


        /// <summary>
        /// Computes the farthest right and bottom edges of Content's children. If either exceeds
        /// Content's size, both dimensions are set to these extents: children ending at (300, 500)
        /// on a 200 × 600 Content give 300 × 500. If neither exceeds it, Content is left unchanged.
        /// </summary>
        public void OnResize()
        {
            Size max = Size.Empty;

            foreach (Control c in Content.Controls)
            {
                if (max.Height < c.Location.Y + c.Height)
                {
                    max.Height = c.Location.Y + c.Height;
                }

                if (max.Width < c.Location.X + c.Width)
                {
                    max.Width = c.Location.X + c.Width;
                }
            }
            if (max.Height > Content.Height ||
                max.Width > Content.Width)
            {
                Content.Size = max;
            }
        }
        #endregion

        #region Automatic Scroll to Element
        /// <summary>
        /// Resets the snap state so that the next tick with ScrollElementToPosition set picks a
        /// fresh target. It is called on construction and on every mouse up.
        /// </summary>
        public void StartGuiTimer()
        {
            GuiTimer.Enabled = true;

            step = 0;
            nextControl = null;
            difToPosition = Point.Empty;
            lastPosition = new Point(0, 0);
        }

        /// <summary>
        /// Returns the child whose top-left corner, shifted by Content's offset into this panel's
        /// coordinates, has the smallest squared distance to point. The first of equal distances
        /// wins, and an empty Content gives null. The foreach casts every child to
        /// ITelverenScrollable.
        /// </summary>
        public ITelverenScrollable GetClosestControl(Point point)
        {
            ITelverenScrollable closest = null;

            int dist = 0;
            int min = int.MaxValue;

            foreach (ITelverenScrollable control in Content.Controls)
            {
                dist =
                    Convert.ToInt32(
                        Math.Pow(control.Location.X + Content.Location.X - point.X, 2) +
                        Math.Pow(control.Location.Y + Content.Location.Y - point.Y, 2));

                if (min > dist)
                {
                    min = dist;
                    closest = control;
                }
            }
            return closest;
        }


        /// <summary>
        /// Animates a snap over Steps ticks. The first tick records the target's offset; each tick
        /// then computes the cumulative share (200, 400 … 1000 thousandths) and applies only the
        /// increment since the last tick. For an offset of (0, 100), each of the five ticks scrolls
        /// by 20.
        /// </summary>
        public void HandleScrollTick(object sender, EventArgs e)
        {
            if (ScrollElementToPosition != null)
            {

                if (step == 0)
                {
                    nextControl = GetClosestControl(ScrollElementToPosition.Value);
                    if (nextControl != null)
                    {
                        difToPosition = new Point(
                            nextControl.Location.X + Content.Location.X - ScrollElementToPosition.Value.X,
                            nextControl.Location.Y + Content.Location.Y - ScrollElementToPosition.Value.Y
                        );

                    }
                }

                // An empty offset means either no target or a target already in place, so no
                // scroll is issued.
                if (difToPosition != Point.Empty)
                {
                    int x = (step + 1) * 1000 / Steps;

                    Point offset = new Point(difToPosition.X * x / 1000,
                            difToPosition.Y * x / 1000);


                    // The setter negates its argument, so a positive offset moves Content up or
                    // left and carries the target toward the position. Clamping can shorten any
                    // increment.
                    ScrollPosition = new Point(offset.X - lastPosition.X, offset.Y - lastPosition.Y);
                    lastPosition = offset;
                }
            }

            // The counter advances even when no position is set, so an idle timer still stops
            // after five ticks.
            step++;
            if (step == Steps)
            {
                GuiTimer.Enabled = false;
            }
        }
        #endregion

        #region MouseEvents

        private bool IsPressed { get; set; }

        private bool InterpretNextMouseUpAsClick { get; set; }

        /// <summary>
        /// Stops any snap in progress and begins a press. The click flag stays set only until the
        /// next mouse move.
        /// </summary>
        public void HandleMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                GuiTimer.Enabled = false;

                if (sender is ITelverenScrollable)
                {
                    LastCaller = sender as ITelverenScrollable;
                }

                IsPressed = true;
                InterpretNextMouseUpAsClick = true;

                // Screen coordinates make this start point comparable with later events raised by
                // a different control.
                PreviousPosition = ((Control)sender).PointToScreen(new Point(e.X, e.Y));

            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        public void HandleMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Any move, pressed or not, cancels the click interpretation.
                InterpretNextMouseUpAsClick = false;
                if (IsPressed)
                {
                    Scroll(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Restarts the snap animation, then applies the final drag delta unless the press counts
        /// as a click with a known scrollable caller.
        /// </summary>
        public void HandleMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                StartGuiTimer();

                if (InterpretNextMouseUpAsClick && LastCaller != null)
                {
                }
                else
                {
                    Scroll(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
                }

                IsPressed = false;

            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        ITelverenScrollable LastCaller;

        private Point PreviousPosition = Point.Empty;

        /// <summary>
        /// Turns the pointer delta since the last event into the scroll amount. Dragging 10 pixels
        /// down gives dif.Y = −10, which the setter negates, so Content moves down with the
        /// pointer.
        /// </summary>
        private void Scroll(Point current)
        {
            Point dif = Point.Empty;

            dif.X = (PreviousPosition.X - current.X);
            dif.Y = (PreviousPosition.Y - current.Y);

            // PreviousPosition is updated before scrolling, so each delta is counted once even if
            // the setter clamps it.
            PreviousPosition = current;

            if (dif != Point.Empty)
            {
                ScrollPosition = dif;
            }
        }
        #endregion

        //Menge der Punkte, die zur Regression verwendet werden.
        private Regression regression = new Regression();

        /// <summary>
        /// The getter returns Content's offset. The setter takes a scroll amount and negates it
        /// into a Content move. It clamps each enabled axis so Content stays between 0 and the end
        /// limit, and applies any clipped excess only on axes whose torus flag is set.
        /// </summary>
        public Point ScrollPosition
        {
            get
            {
                return Content.Location;
            }
            set
            {
                value.X = -value.X;
                value.Y = -value.Y;

                Point result = new Point(0, 0);
                Point spareResult = new Point(0, 0); //Wenn return freiwillig deaktiviert wird (TorusVertical/TorusHorizontal)
                int limit;

                if (ScrollVertical)
                {
                    // positive Wert wird angenommen => nach unten scrollen, deshalb muss der Content nach oben verschoben werden
                    if (value.Y < 0)
                    {
                        // eine Differenz zwischen Content und Parent wird berechnet&begrenzt auf 0
                        limit = -(Content.Height - Height);
                        // Example: Content 500 high in a 300-high panel gives limit −200. At
                        // Content.Y = −150, a move of −80 would reach −230, so only −50 is applied
                        // and −30 goes to spareResult. Content shorter than the panel gives limit
                        // 0 and no upward movement.
                        limit = limit < 0 ? limit : 0;

                        // scrollt Content im negetiven Bereich (das wird nur gemacht wenn das Ende nicht erreicht wird) bis limit+note
                        if (Content.Location.Y + value.Y > limit)
                        {
                            result.Y = value.Y;
                        }
                        else
                        {

                            //sonst wird bis entweder zum Ende (mit Overflow) oder bis zum limit normal scrollen
                            result.Y = limit - Content.Location.Y;
                        }
                    }
                    else // negativ scrolliert, muss Content nach unten verschoben werden
                    {
                        // Moving down, the limit is 0, so a move of +50 from −30 is cut to +30.
                        limit = 0;

                        if (Content.Location.Y + value.Y < limit)
                        {
                            result.Y = value.Y;
                        }
                        else
                        {

                            result.Y = limit - Content.Location.Y;
                        }
                    }

                    // The clipped remainder, which is zero when the whole move fitted.
                    spareResult.Y = value.Y - result.Y;
                }
                if (ScrollHorizontal)
                {

                    // positive Wert wird angenommen => nach rechts scrollen, deshalb muss der Content nach links verschoben werden
                    if (value.X < 0)
                    {
                        // eine Differenz zwischen Content und Parent wird berechnet&begrenzt auf 0
                        limit = -(Content.Width - Width);
                        limit = limit < 0 ? limit : 0;

                        // scrollt Content im negetiven Bereich (das wird nur gemacht wenn das Ende nicht erreicht wird) bis limit+note
                        if (Content.Location.X + value.X > limit)
                        {
                            result.X = value.X;
                        }
                        else
                        {

                            //sonst wird bis entweder zum Ende (mit Overflow) oder bis zum limit normal scrollen
                            result.X = limit - Content.Location.X;
                        }
                    }
                    else // negativ scrolliert, muss Content nach rechts verschoben werden
                    {
                        limit = 0;

                        if (Content.Location.X + value.X < limit)
                        {
                            result.X = value.X;
                        }
                        else
                        {

                            result.X = limit - Content.Location.X;
                        }
                    }

                    spareResult.X = value.X - result.X;
                }

                //Ist return aktiv, sportet der Content wieder bis zur obersten Seite, sonst wird die naechste Regel zugeschlagen
                spareResult.X = TorusHorizontal ? spareResult.X : 0;
                // Without the torus flag the excess is discarded, so the clamp holds.
                spareResult.Y = TorusVertical ? spareResult.Y : 0;

                if (result.Y != 0 || result.X != 0 || spareResult.Y != 0 || spareResult.X != 0)
                {
                    Content.Location = new Point(Content.Location.X + result.X + spareResult.X, Content.Location.Y + result.Y + spareResult.Y);
                }
                // The panel repaints even when nothing moved.
                this.Refresh();
            }
        }

    }
}
