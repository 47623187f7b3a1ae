using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// The stored history of one variable: sealed segments, then the constant tail (the latest run
    /// of equal values, not yet sealed). A run of at least MinSegmentLength equal values is sealed
    /// as one SameValue; shorter runs go value by value into a TimeAlignedValues.
    /// </summary>
    [Serializable]
    public class RecordedValues : AppendableList<ValueSegment>
    {
        internal SimStore simStore;
        internal int varIndex;
        internal int tailStartTI = -1;
        internal int tailCount;
        internal double tailValue;

        public RecordedValues(SimStore simStore, int varIndex)
        {
            this.simStore = simStore;
            this.varIndex = varIndex;
        }

        public int VarIndex { get { return varIndex; } }

        public SimStore SimStore { get { return simStore; } }

        /// <summary>
        /// Records v at timeIndex, the step after the last one recorded.
        /// </summary>
        internal void AppendValue(int timeIndex, double v)
        {
            if (tailStartTI >= 0 && v.Equals(tailValue))
            {
                tailCount++;
                return;
            }
            if (tailStartTI >= 0) SealTail();
            tailStartTI = timeIndex;
            tailCount = 1;
            tailValue = v;
        }

        void SealTail()
        {
            if (tailCount >= simStore.MinSegmentLength)
            {
                Append(new SameValue(tailStartTI, null, tailValue) { count = tailCount });
                return;
            }
            TimeAlignedValues tav = last as TimeAlignedValues;
            // Arrays stay at most a time line chunk long, so trimming old points frees them.
            if (tav == null || tav.startTimeIndex + tav.count != tailStartTI || tav.count >= TimeLine.chunkLength)
            {
                tav = new TimeAlignedValues(tailStartTI, null, new double[16], 0);
                Append(tav);
            }
            for (int i = 0; i < tailCount; i++) tav.AppendValue(tailValue);
        }

        /// <summary>
        /// The start time index of the constant tail and its value, or -1 when nothing is recorded.
        /// </summary>
        public int TryReadTailSameValue(ref double v)
        {
            if (tailStartTI >= 0) v = tailValue;
            return tailStartTI;
        }

        public bool TryGetValueAtTimePointer(TimePointer timePointer, ref double outVal)
        {
            int ti = timePointer.TimeIndex;
            if (ti < 0) return false;
            if (tailStartTI >= 0 && ti >= tailStartTI)
            {
                if (ti >= tailStartTI + tailCount) return false;
                outVal = tailValue;
                return true;
            }
            ValueSegment seg = last;
            while (seg != null && seg.startTimeIndex > ti) seg = seg.previous;
            if (seg == null || ti >= seg.startTimeIndex + seg.count) return false;
            TimeAlignedValues tav = seg as TimeAlignedValues;
            outVal = tav != null ? tav.valueArray[tav.startArrayIndex + ti - tav.startTimeIndex] : ((SameValue)seg).value;
            return true;
        }
    }
}
