using System;

namespace Tortaria.Common
{
    /// <summary>
    /// A closed interval [minValue, maxValue] of doubles, mutable in place. An inverted range
    /// (minValue &gt; maxValue), as built by new Range(+inf, -inf), is empty and acts as the
    /// identity of Union.
    /// </summary>
    [Serializable]
    public struct Range : IEquatable<Range>
    {
        public double minValue;
        public double maxValue;

        public Range(double minValue, double maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public double MinValue { get { return minValue; } set { minValue = value; } }
        public double MaxValue { get { return maxValue; } set { maxValue = value; } }

        /// <summary>maxValue - minValue; negative for an empty range.</summary>
        public double Duration { get { return maxValue - minValue; } }

        /// <summary>True when inverted; NaN bounds also count as empty.</summary>
        public bool IsEmpty { get { return !(minValue <= maxValue); } }

        public void Shift(double d)
        {
            minValue += d;
            maxValue += d;
        }

        /// <summary>Widens this range to cover r; an empty r changes nothing, an empty this becomes r.</summary>
        public void Union(Range r)
        {
            if (r.IsEmpty) return;
            if (IsEmpty) { this = r; return; }
            if (r.minValue < minValue) minValue = r.minValue;
            if (r.maxValue > maxValue) maxValue = r.maxValue;
        }

        public bool Contains(double v)
        {
            return minValue <= v && v <= maxValue;
        }

        /// <summary>True when r lies inside this range; an empty r lies inside any range.</summary>
        public bool Contains(Range r)
        {
            return r.IsEmpty || (minValue <= r.minValue && r.maxValue <= maxValue);
        }

        /// <summary>
        /// Both bounds agree within absEps plus relEps times the larger duration.
        /// </summary>
        public bool IsEqualWithEpsilon(Range other, double relEps, double absEps)
        {
            double eps = absEps + relEps * Math.Max(Math.Abs(Duration), Math.Abs(other.Duration));
            return Math.Abs(minValue - other.minValue) <= eps && Math.Abs(maxValue - other.maxValue) <= eps;
        }

        /// <summary>The overlap of a and b; inverted (empty) when they do not overlap.</summary>
        public static Range Intersection(Range a, Range b)
        {
            return new Range(Math.Max(a.minValue, b.minValue), Math.Min(a.maxValue, b.maxValue));
        }

        public bool Equals(Range other)
        {
            return minValue.Equals(other.minValue) && maxValue.Equals(other.maxValue);
        }

        public override bool Equals(object obj)
        {
            return obj is Range && Equals((Range)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(minValue, maxValue);
        }

        public override string ToString()
        {
            return "[" + minValue + ", " + maxValue + "]";
        }
    }
}
