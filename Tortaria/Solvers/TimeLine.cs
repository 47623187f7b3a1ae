using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Tortaria.Solvers
{
    /// <summary>
    /// The recorded times (var index 12): a chain of fixed-length TimeAlignedValues chunks, the
    /// last one partly filled. A new point is written by PrepareNewTimeIndex and becomes visible
    /// with SealNewTimePointer.
    /// </summary>
    [Serializable]
    public class TimeLine : RecordedValues
    {
        // time points per chunk
        internal const int chunkLength = 256;

        internal TimePointer startTimePointer;
        internal TimePointer simulationTimePointer;
        internal int newTimeIndex = -1;
        internal FSharpEvent<double> newEndTimeEvent = new FSharpEvent<double>();

        public TimeLine(SimStore simStore) : base(simStore, (int)SimVarType.Time) { }

        /// <summary>
        /// The first stored time point (null before the first point).
        /// </summary>
        public TimePointer StartTimePointer { get { return startTimePointer; } }

        /// <summary>
        /// The last sealed time point: the simulated end (null before the first point).
        /// </summary>
        public TimePointer SimulationTimePointer { get { return simulationTimePointer; } }

        /// <summary>
        /// Raised with the time of every newly sealed point.
        /// </summary>
        public IObservable<double> NewEndTimeEvent { get { return newEndTimeEvent.Publish; } }

        public int PrepareNewTimeIndex(double time)
        {
            int ti = simulationTimePointer == null ? 0 : simulationTimePointer.timeIndex + 1;
            TimeAlignedValues chunk = (TimeAlignedValues)last;
            if (chunk == null || chunk.count == chunk.valueArray.Length)
            {
                chunk = new TimeAlignedValues(ti, null, new double[chunkLength], 0);
                Append(chunk);
            }
            chunk.valueArray[ti - chunk.startTimeIndex] = time;
            newTimeIndex = ti;
            return ti;
        }

        public void SealNewTimePointer()
        {
            TimeAlignedValues chunk = (TimeAlignedValues)last;
            chunk.count = newTimeIndex - chunk.startTimeIndex + 1;
            simulationTimePointer = new TimePointer(newTimeIndex, chunk);
            if (startTimePointer == null) startTimePointer = simulationTimePointer;
            newEndTimeEvent.Trigger(simulationTimePointer.Time);
        }

        /// <summary>
        /// Drops the oldest chunk; the start pointer moves to the next one.
        /// </summary>
        public new void RemoveFirst()
        {
            base.RemoveFirst();
            TimeAlignedValues chunk = (TimeAlignedValues)first;
            startTimePointer = chunk == null ? null : new TimePointer(chunk.startTimeIndex, chunk);
        }

        /// <summary>
        /// The stored points around fromTime..toTime: from the last point at or before fromTime to
        /// the first point at or after toTime (one more on either side where the searches give
        /// it). None when nothing is stored in that span.
        /// </summary>
        public FSharpOption<Tuple<TimePointer, TimePointer>> FindTimeInterval(double fromTime, double toTime)
        {
            TimePointer end = simulationTimePointer;
            if (end == null || first == null || toTime < fromTime
                || toTime < startTimePointer.Time || fromTime > end.Time)
                return null;
            TimePointer fromTp = TimeSeriesSearch.LocatePointerBackward(fromTime, end.timeIndex, (TimeAlignedValues)last);
            TimePointer toTp = TimeSeriesSearch.LocatePointerForward(toTime, end.timeIndex, fromTp.segment);
            return FSharpOption<Tuple<TimePointer, TimePointer>>.Some(new Tuple<TimePointer, TimePointer>(fromTp, toTp));
        }
    }
}
