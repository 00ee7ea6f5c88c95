/*
 * Implements an on-screen keyboard panel that owns a list of SmoothButton keys, sizes itself
 * around them and turns mouse input into Keyboard events. Subclasses fill Buttons and then call
 * Draw, which adds the keys as child controls and wires the mouse and timer handlers. Press, drag
 * and release resolve to the key nearest in screen distance, so a touch just outside a key still
 * hits it. While a SubLayout is assigned, this layout is greyed and passes every mouse event to
 * it, and the sub-layout does the hit-testing and raises its own event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Telveren.Gui.Controls.Keyboard
{
    public class Layout : TelverenPanel
    {
        public static Color Normal1 = Color.FromArgb(185, 188, 188);
        public static Color Normal2 = Color.FromArgb(185, 188, 188);
        public static Color Greyed1 = Color.FromArgb(153, 156, 156);
        public static Color Greyed2 = Color.FromArgb(153, 156, 156);

        /// <summary>
        /// Assigning a non-null sub-layout greys this layout and its buttons, and assigning null
        /// restores the normal colors. While one is set, the mouse handlers forward to it instead
        /// of pressing keys here.
        /// </summary>
        public Layout SubLayout
        {
            get { return _SubLayout; }
            set
            {
                _SubLayout = value;
                Greyed = value != null;
            }
        }
        public List<SmoothButton> Buttons { get; set; }
        public static int DefaultExecutionTimer { get; set; }

        public string ChangeToLayoutAfterFirstPrint { get; set; }

        static Layout()
        {
            DefaultExecutionTimer = 750;
        }

        private Layout _SubLayout = null;
        private bool _Greyed = false;

        public Layout()
            : base()
        {
            Buttons = new List<SmoothButton>();

            SuspendLayout();
           
            Angle = 270;
            BackColor = Normal1;
            BackColor2 = Normal2;
            Transparent = false;
            Pressed = false;
            ChangeToLayoutAfterFirstPrint = null;

            ResumeLayout(false);
        }

        /// <summary>
        /// Call this only after Buttons is filled. It clears the child controls, re-adds each
        /// button and subscribes the handlers on the panel and on every button, so a press anywhere
        /// on the panel runs the same logic.
        /// </summary>
        public void Draw()
        {
            int x = int.MaxValue, y = int.MaxValue, x2 = 0, y2 = 0;
            Controls.Clear();
            MouseDown += new MouseEventHandler(b_MouseDown);
            MouseMove += new MouseEventHandler(b_MouseMove);
            MouseUp += new MouseEventHandler(b_MouseUp);

            foreach (SmoothButton b in Buttons)
            {
                x = Math.Min(b.Location.X, x);
                y = Math.Min(b.Location.Y, y);
                x2 = Math.Max(b.Location.X + b.Width, x2);
                y2 = Math.Max(b.Location.Y + b.Height, y2);
                b.MouseDown += new MouseEventHandler(b_MouseDown);
                b.MouseMove += new MouseEventHandler(b_MouseMove);
                b.MouseUp += new MouseEventHandler(b_MouseUp);
                b.ExecuteTimer += new System.EventHandler(b_ExecuteTimer);

                Controls.Add(b);
            }

            // x and y are the smallest left and top, so the right and bottom margins equal the
            // left and top ones. LowerQwertz keys span 4..796 by 4..324, which gives 800 by 328.
            // With an empty Buttons list, x and y stay int.MaxValue and these sums wrap around.
            Size = new Size(x2 + x, y2 + y);
        }

        public bool Greyed
        {
            get { return _Greyed; }
            set
            {
                _Greyed = value;
                BackColor = value ? Greyed1 : Normal1;
                BackColor2 = value ? Greyed2 : Normal2;
                foreach (SmoothButton b in Buttons)
                    b.Greyed = value;
            }
        }

        #region KeyboardEvent

        public event EventHandler<KeyboardEvent> Keyboard
        {
            add { _Keyboard += value; }
            remove { _Keyboard -= value; }
        }

        /// <summary>
        /// Both raisers copy this into a local before invoking it, so a handler removed between the
        /// null check and the call cannot leave a null delegate.
        /// </summary>
        private EventHandler<KeyboardEvent> _Keyboard = null;

        public class KeyboardEvent : EventArgs
        {
            public KeyboardEvent()
            {
                ByKeyDown = false;
                ByTimer = false;
                Button = null;
                CursorPosition = Point.Empty;

            }

            public bool ByKeyDown { get; set; }
            public bool ByTimer { get; set; }
            public SmoothButton Button { get; set; }
            public Point CursorPosition { get; set; }

        }
        #endregion

        #region Processing

        void b_ExecuteTimer(object sender, EventArgs e)
        {
            SmoothButton button = (SmoothButton)sender;
            KeyboardEvent ae = new KeyboardEvent();
            ae.ByTimer = true;
            ae.Button = button;
            EventHandler<KeyboardEvent> eh = _Keyboard;
            if (eh != null) eh(this, ae);
        }

        /// <summary>
        /// True from a mouse-down on this layout until the next mouse-up. Mouse moves re-highlight
        /// keys only while it is set, so dragging slides the highlight from key to key.
        /// </summary>
        bool Pressed { get; set; }
        public void b_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (SubLayout == null)
                {
                    if (Pressed)
                        PressButton(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
                }
                else
                {
                    SubLayout.b_MouseMove(sender, e);
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        public void b_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (SubLayout == null)
                {
                    Pressed = true;
                    PressButton(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
                }
                else
                {
                    SubLayout.b_MouseDown(sender, e);
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }

        public void b_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // This is cleared before delegating, so a release while a sub-layout is open also
                // drops the pressed state of this layout's own keys.
                Pressed = false;
                foreach (SmoothButton b in Buttons)
                {
                    b.Pressed = false;
                }
                if (SubLayout == null)
                {
                    if (sender != null)
                    {
                        // The key reported is the one nearest the release point, not the key
                        // pressed at mouse-down. Button is null only when Buttons is empty.
                        SmoothButton button = GetNearbyButton(((Control)sender).PointToScreen(new Point(e.X, e.Y)));
                        KeyboardEvent ae = new KeyboardEvent();
                        ae.ByKeyDown = true;
                        ae.Button = button;
                        ae.CursorPosition = new Point(e.X, e.Y);
                        EventHandler<KeyboardEvent> eh = _Keyboard;
                        if (eh != null) eh(this, ae);
                    }
                }
                else
                {
                    SubLayout.b_MouseUp(sender, e);
                }
            }
            catch (Exception ex)
            {
                Globals.Logger.LogException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the key with the smallest squared distance from screen point p to that key's
        /// screen rectangle, which is zero when p is inside or on the edge. Example: p = (100, 50)
        /// and a key spanning (120, 40) to (192, 96) gives (100 - 120)^2 = 400. On a tie the
        /// earlier key wins, because the comparison is strict.
        /// </summary>
        private SmoothButton GetNearbyButton(Point p)
        {
            Point upperLeft, lowerRight;
            SmoothButton ret = null;
            double minDistance = double.MaxValue;
            double d;
            foreach (SmoothButton b in Buttons)
            {
                upperLeft = b.PointToScreen(new Point(0, 0));
                lowerRight = b.PointToScreen(new Point(b.Width, b.Height));
                d = 0.0;
                d += p.X < upperLeft.X ? Math.Pow(p.X - upperLeft.X, 2.0) : 0.0;
                d += p.Y < upperLeft.Y ? Math.Pow(p.Y - upperLeft.Y, 2.0) : 0.0;
                d += p.X > lowerRight.X ? Math.Pow(p.X - lowerRight.X, 2.0) : 0.0;
                d += p.Y > lowerRight.Y ? Math.Pow(p.Y - lowerRight.Y, 2.0) : 0.0;
                if (d < minDistance)
                {
                    ret = b;
                    // No key can beat a containing key, so the search stops at the first one.
                    if (d == 0.0) break;
                    minDistance = d;
                }
            }
            return ret;
        }

        private void PressButton(Point p)
        {
            SmoothButton ret = GetNearbyButton(p);
            foreach (SmoothButton b in Buttons)
            {
                // This compares Value rather than identity, so every key that shares the nearest
                // key's Value lights up together. All keys are released when nothing is found.
                b.Pressed = ret != null && ret.Value == b.Value;
            }
        }
    }
}
