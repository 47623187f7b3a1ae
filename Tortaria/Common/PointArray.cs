using System;

namespace Tortaria.Common
{
    /// <summary>
    /// The first count points of an array. Points hands out the backing array itself (it may be
    /// null and longer than count), so writes through it change this PointArray.
    /// </summary>
    [Serializable]
    public class PointArray
    {
        internal SimPoint[] points;
        public int count;

        static readonly PointArray empty = new PointArray(new SimPoint[0], 0);

        public PointArray(SimPoint[] points, int count)
        {
            this.points = points;
            this.count = count;
        }

        public static PointArray Empty { get { return empty; } }

        public SimPoint[] Points { get { return points; } }

        public SimPoint[] pointsNotNull { get { return points ?? new SimPoint[0]; } }

        public int Count { get { return count; } }

        /// <summary>The range of y over the first count points, NaN skipped; empty when none.</summary>
        public Range BoundingRangeY()
        {
            return BoundingRange2D().RangeY;
        }

        /// <summary>The bounding box of the first count points; a NaN coordinate is skipped.</summary>
        public Range2D BoundingRange2D()
        {
            Range2D r = Range2D.Empty;
            SimPoint[] pts = pointsNotNull;
            int n = Math.Min(count, pts.Length);
            for (int i = 0; i < n; i++)
            {
                double x = pts[i].x, y = pts[i].y;
                if (!double.IsNaN(x))
                {
                    if (x < r.RangeX.minValue) r.RangeX.minValue = x;
                    if (x > r.RangeX.maxValue) r.RangeX.maxValue = x;
                }
                if (!double.IsNaN(y))
                {
                    if (y < r.RangeY.minValue) r.RangeY.minValue = y;
                    if (y > r.RangeY.maxValue) r.RangeY.maxValue = y;
                }
            }
            return r;
        }
    }
}
