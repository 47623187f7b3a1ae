using System;

namespace Tortaria.Common
{
    /// <summary>
    /// A rectangle as a pair of ranges. RangeX and RangeY are fields so that callers can mutate
    /// them in place (rect.RangeX.Shift(d)).
    /// </summary>
    [Serializable]
    public struct Range2D : IEquatable<Range2D>
    {
        public Range RangeX;
        public Range RangeY;

        public Range2D(Range rangeX, Range rangeY)
        {
            RangeX = rangeX;
            RangeY = rangeY;
        }

        public Range2D(double minX, double maxX, double minY, double maxY)
        {
            RangeX = new Range(minX, maxX);
            RangeY = new Range(minY, maxY);
        }

        /// <summary>Both ranges inverted: the identity of Union.</summary>
        public static Range2D Empty
        {
            get { return new Range2D(double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity); }
        }

        public static Range2D Full
        {
            get { return new Range2D(double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity); }
        }

        /// <summary>x from left to left+width, y from bottom to bottom+height.</summary>
        public static Range2D FromRect(double left, double bottom, double width, double height)
        {
            return new Range2D(left, left + width, bottom, bottom + height);
        }

        public double Width { get { return RangeX.Duration; } }
        public double Height { get { return RangeY.Duration; } }

        /// <summary>Empty in both dimensions, as Empty and the union of nothing are.</summary>
        public bool IsEmpty { get { return RangeX.IsEmpty && RangeY.IsEmpty; } }

        /// <summary>Empty in at least one dimension: it covers no area.</summary>
        public bool IsEmptyInADimension { get { return RangeX.IsEmpty || RangeY.IsEmpty; } }

        public void Union(Range2D r)
        {
            RangeX.Union(r.RangeX);
            RangeY.Union(r.RangeY);
        }

        public static Range2D IntersectionIn2D(Range2D a, Range2D b)
        {
            return new Range2D(Range.Intersection(a.RangeX, b.RangeX), Range.Intersection(a.RangeY, b.RangeY));
        }

        /// <summary>True when r lies inside this rectangle in both dimensions.</summary>
        public bool Contains(Range2D r)
        {
            return RangeX.Contains(r.RangeX) && RangeY.Contains(r.RangeY);
        }

        public bool Equals(Range2D other)
        {
            return RangeX.Equals(other.RangeX) && RangeY.Equals(other.RangeY);
        }

        public override bool Equals(object obj)
        {
            return obj is Range2D && Equals((Range2D)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(RangeX, RangeY);
        }

        public override string ToString()
        {
            return RangeX + " x " + RangeY;
        }
    }
}
