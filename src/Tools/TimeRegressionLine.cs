using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Telveren.Tools
{
    /// <summary>
    /// Points of (elapsed milliseconds of Watch, y) and the slope of their least-squares line.
    /// </summary>
    public class TimeRegressionLine
    {
        private readonly List<Point> points = new List<Point>();

        public Stopwatch Watch { get; private set; }

        public TimeRegressionLine()
        {
            Watch = Stopwatch.StartNew();
        }

        public void Reset()
        {
            points.Clear();
            Watch.Reset();
            Watch.Start();
        }

        public void Add(int y)
        {
            points.Add(new Point((int)Watch.ElapsedMilliseconds, y));
        }

        /// <summary>
        /// Slope in y per millisecond of the points that the filter keeps, 0 with fewer than two.
        /// </summary>
        public double CalculatePitch(Func<Point, bool> filter)
        {
            List<Point> used = points.FindAll(p => filter(p));
            if (used.Count < 2)
                return 0;
            double meanX = 0, meanY = 0;
            foreach (Point p in used)
            {
                meanX += p.X;
                meanY += p.Y;
            }
            meanX /= used.Count;
            meanY /= used.Count;
            double sxy = 0, sxx = 0;
            foreach (Point p in used)
            {
                sxy += (p.X - meanX) * (p.Y - meanY);
                sxx += (p.X - meanX) * (p.X - meanX);
            }
            return sxx == 0 ? 0 : sxy / sxx;
        }
    }
}
