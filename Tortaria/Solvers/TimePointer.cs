using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A position on the time line: a time index and the time line chunk holding it.
    /// </summary>
    [Serializable]
    public class TimePointer
    {
        internal int timeIndex;
        internal TimeAlignedValues segment;

        public TimePointer(int timeIndex, TimeAlignedValues segment)
        {
            this.timeIndex = timeIndex;
            this.segment = segment;
        }

        public int TimeIndex { get { return timeIndex; } }

        public double Time
        {
            get { return segment.valueArray[segment.startArrayIndex + timeIndex - segment.startTimeIndex]; }
        }
    }
}
