using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// One run of a variable's recorded values, from StartTimeIndex for count time steps; segments
    /// are linked in time order. StartValueIndex is the running count of points the earlier
    /// segments give.
    /// </summary>
    [Serializable]
    public abstract class ValueSegment
    {
        internal ValueSegment next;
        internal ValueSegment previous;
        internal int startTimeIndex;
        internal int startValueIndex;
        /// <summary>
        /// Time steps covered so far; 0 for a constant run whose end is not known.
        /// </summary>
        internal int count;

        protected ValueSegment(int startTimeIndex, ValueSegment previous)
        {
            this.startTimeIndex = startTimeIndex;
            this.previous = previous;
        }

        public int StartTimeIndex { get { return startTimeIndex; } }

        public int StartValueIndex { get { return startValueIndex; } }

        /// <summary>
        /// Time steps of this segment before afterTI (bounded by its end when known).
        /// </summary>
        internal int StepsBefore(int afterTI)
        {
            int n = afterTI - startTimeIndex;
            if (count > 0 && count < n) n = count;
            return n < 0 ? 0 : n;
        }

        /// <summary>
        /// Points this segment gives for its time steps before afterTI.
        /// </summary>
        public abstract int CountValues(int afterTI);

        /// <summary>
        /// The first time index after this segment; an open segment runs up to currentTI.
        /// </summary>
        public int NextTimeIndex(int currentTI)
        {
            return count > 0 ? startTimeIndex + count : currentTI + 1;
        }
    }

    public partial class SameValue
    {
        public SameValue(int startTimeIndex, ValueSegment previous, double value) : base(startTimeIndex, previous)
        {
            this.value = value;
        }

        public double Value { get { return value; } }

        /// <summary>
        /// A constant run is drawn by its first and last point: one point for a single step, else
        /// two.
        /// </summary>
        public override int CountValues(int afterTI)
        {
            int n = StepsBefore(afterTI);
            return n > 2 ? 2 : n;
        }
    }

    public partial class TimeAlignedValues
    {
        /// <summary>
        /// Values of consecutive time steps from startTimeIndex, held in valueArray from
        /// startArrayIndex on.
        /// </summary>
        public TimeAlignedValues(int startTimeIndex, ValueSegment previous, double[] valueArray, int startArrayIndex)
            : base(startTimeIndex, previous)
        {
            this.valueArray = valueArray;
            this.startArrayIndex = startArrayIndex;
        }

        public double[] ValueArray { get { return valueArray; } }

        public int StartArrayIndex { get { return startArrayIndex; } }

        public override int CountValues(int afterTI)
        {
            return StepsBefore(afterTI);
        }

        /// <summary>
        /// Adds the value of the next time step, growing the array when it is full.
        /// </summary>
        internal void AppendValue(double v)
        {
            int pos = startArrayIndex + count;
            if (pos == valueArray.Length)
                Array.Resize(ref valueArray, Math.Max(8, 2 * valueArray.Length));
            valueArray[pos] = v;
            count++;
        }
    }
}
