/*
 * Records simulation values against a shared time line and reads them back as point arrays, live
 * cursors or observable streams. Each SaveValues call asks the time line for a new time index and
 * has the subclass write its values there. It then seals the time pointer and, when a limit is
 * set, drops the oldest time line segment. Variable indexes carry a kind in their low four bits,
 * and that kind decides whether a header reads recorded values, an alias or the time line. The
 * file also holds an array-linked event queue, a periodic sample scheduler and 1-based array views
 * over flat storage.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Common;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Base store; subclasses supply the per-step writing of values and writable inputs, while this
    /// class owns the time line, trimming and lookups.
    /// </summary>
    [Serializable]
    public abstract class SimStore
    {
        internal SystemMetadata metaData;
        internal int minSegmentLength;
        /// <summary>
        /// Zero or less turns trimming off; CutOverstoredTimePoints only acts when this is
        /// positive.
        /// </summary>
        internal int maxStoredTimePoints;
        /// <summary>
        /// Outer entries may be null or empty; trimming skips them.
        /// </summary>
        internal RecordedValues[][] recordedValues;
        internal int[] storedAliasedIndexes;
        /// <summary>
        /// Chooses whether GetStoredVarIndexes asks the metadata for all recorded indexes or
        /// computes the stored subset.
        /// </summary>
        internal bool isFullDataRecorded;
        internal TimeLine timeLine;
        internal SimValueHeader timeLineSimValueHeader;
        /// <summary>
        /// Default cursor used by the one-argument GetValueCursor overload.
        /// </summary>
        internal TimeCursor primaryTimeCursor;

        /// <summary>
        /// Called from SaveValues after the new time index is prepared and before it is sealed, so
        /// implementations write into an index that is not yet sealed.
        /// </summary>
        public abstract void SaveValuesOverride(int timeIndex);
        public abstract InputValue GetInputValue(int varIndex);

        public SimValueHeader TimeSimValueHeader
        {
            get { return timeLineSimValueHeader; }
        }

        public bool IsFullDataRecorded
        {
            get { return isFullDataRecorded; }
        }

        public int[] GetStoredVarIndexes()
        {
            if (isFullDataRecorded)
                return SystemMetadata.GetAllRecordedVarIndexes();
            else
                return SimStoreImpl.getStoredVarIndexes(this);
        }

        public RecordedValues[][] RecordedValues
        {
            get { return recordedValues; }
        }

        /// <summary>
        /// Trims at most one time line segment per call. Example: first segment starting at index 0
        /// with 100 values gives a boundary of 100; with a limit of 500 and the current index at
        /// 600, 600 - 100 &gt;= 500, so it trims. At 599 nothing changes.
        /// </summary>
        internal void CutOverstoredTimePoints()
        {
            if (MaxStoredTimePoints > 0)
            {
                TimeAlignedValues firstStoredTimePoint = (TimeAlignedValues)TimeLine.first;
                // Despite the variable name, this is the index just past the first segment, not
                // the first stored index.
                int firstStoredTimePointTimeIndex = firstStoredTimePoint.StartTimeIndex + firstStoredTimePoint.ValueArray.Length;
                int currentTimePointTimeIndex = TimeLine.SimulationTimePointer.TimeIndex;
                if (currentTimePointTimeIndex - firstStoredTimePointTimeIndex >= MaxStoredTimePoints)
                {
                    foreach (RecordedValues[] rvss in recordedValues)
                    {
                        if (rvss != null && rvss.Length > 0)
                        {
                            foreach (RecordedValues rvs in rvss)
                            {
                                // This drops leading value segments until the first one still
                                // reaches past the first time line segment. After that, no
                                // recorded value lies wholly in time points that are about to go.
                                while (rvs.first != null && rvs.first.NextTimeIndex(currentTimePointTimeIndex) <= firstStoredTimePointTimeIndex)
                                    rvs.RemoveFirst();
                            }
                        }
                    }
                    // The time line segment goes only after the recorded values that ended within
                    // it are dropped.
                    TimeLine.RemoveFirst();
                }
            }
        }

        /// Save all values at given time
        public void SaveValues(double newTime)
        {
            // The order matters: values are written at the prepared index, the pointer is sealed,
            // and only then is the old data trimmed, so the limit counts the point just saved.
            int timeIndex = TimeLine.PrepareNewTimeIndex(newTime);
            SaveValuesOverride(timeIndex);
            TimeLine.SealNewTimePointer();
            CutOverstoredTimePoints();
        }

        /// Information about the model
        public SystemMetadata SystemMetadata
        {
            get { return metaData; }
        }

        /// Time line with recorded time values
        public TimeLine TimeLine
        {
            get { return timeLine; }
        }

        internal int MinSegmentLength
        {
            get { return minSegmentLength; }
        }

        /// Maximal count of stored time points
        public int MaxStoredTimePoints
        {
            get { return maxStoredTimePoints; }
            set { maxStoredTimePoints = value; }
        }

        /// Primary time cursor.
        public TimeCursor TimeCursor
        {
            get { return primaryTimeCursor; }
        }

        /// Returns input (writable) value of given input value.
        public InputValue GetInputValue(SimVarInfo svi)
        {
            svi.EnsureSameMetaData(metaData);
            return GetInputValue(svi.varIndex);
        }

        public InputValue GetInputValue(string valueName)
        {
            return GetInputValue(SystemMetadata.allVarDictionary[valueName]);
        }

        public string ModelName
        {
            get { return metaData.modelName; }
        }

        public SimValueHeader GetValueHeader(int varIndex)
        {
            // The low four bits select the kind, and for aliases the remaining bits index
            // aliasVarData. Example: 0x3B has kind 11 and alias slot 3; 0x25 has kind 5 and is
            // looked up as recorded values.
            int kind = varIndex & 0xf;
            if (kind < 11)
            {
                RecordedValues rv = TimeSeriesSearch.FindRecordedValues(this, varIndex);
                return new SimValueHeader(rv);
            }
            if (kind == 11)
            {
                // A negative alias target means the alias reads the target's values negated;
                // Math.Abs recovers the real variable index.
                var alias = metaData.aliasVarData[varIndex >> 4];
                RecordedValues rv = TimeSeriesSearch.FindRecordedValues(this, Math.Abs(alias.target));
                return new AliasValueHeader(rv, varIndex, alias.target < 0);
            }
            // A kind above 12 only breaks into an attached debugger and then, like kind 12, gets
            // the time line header.
            if (kind != 12)
                System.Diagnostics.Debugger.Break();
            return timeLineSimValueHeader;
        }

        public SimValueHeader GetValueHeader(SimVarInfo svi)
        {
            svi.EnsureSameMetaData(metaData);
            return GetValueHeader(svi.varIndex);
        }

        public SimValueHeader GetValueHeader(string name)
        {
            return GetValueHeader(SystemMetadata.allVarDictionary[name]);
        }

        public Tuple<SimPoint[], int> ReadAllPoints(SimValueHeader h)
        {
            return SimStoreImpl.readAllPoints(h, this);
        }

        /// <summary>
        /// Uses the time line header as the x series, so the result pairs time with the value of h.
        /// </summary>
        public Tuple<SimPoint[], int> ReadPoints(SimValueHeader h, double fromTime, double toTime)
        {
            return ReadPoints(timeLineSimValueHeader, h, fromTime, toTime);
        }

        public Tuple<SimPoint[], int> ReadPoints(SimValueHeader hx, SimValueHeader hy, double fromTime, double toTime)
        {
            // Both headers must come from this store. A mismatch only triggers a debugger break,
            // and the read goes on regardless.
            if (!(object.ReferenceEquals(hx.recordedValues.SimStore, this) && object.ReferenceEquals(hy.recordedValues.SimStore, this)))
                System.Diagnostics.Debugger.Break();
            return SimStoreImpl.readPointsByTime(this, hx, hy, fromTime, toTime);
        }

        public ValueCursor GetValueCursor(SimVarInfo simVarInfo)
        {
            return GetValueCursor(simVarInfo, primaryTimeCursor);
        }

        public ValueCursor GetValueCursor(SimVarInfo simVarInfo, TimeCursor timeCursor)
        {
            simVarInfo.EnsureSameMetaData(metaData);
            if (!object.ReferenceEquals(timeCursor.timeLine, timeLine))
                System.Diagnostics.Debugger.Break();
            simVarInfo.EnsureSameMetaData(metaData);
            // A cached time index of -1 means nothing is cached, so the first Value read does a
            // real lookup.
            return new ValueCursor { valueHeader = GetValueHeader(simVarInfo.varIndex), timeCursor = timeCursor, valueTimeIndex = -1 };
        }
    }

    [Serializable]
    public partial class SimValueHeader
    {
        /// <summary>
        /// Source of values for this header. Alias headers share the target's recorded values and
        /// flip the sign on read.
        /// </summary>
        internal RecordedValues recordedValues;

        /// <summary>
        /// The result is only written through outVal on success, and negation is applied after the
        /// lookup. On failure the caller's value is left as the lookup left it.
        /// </summary>
        public bool TryGetValueAtTimePointer(TimePointer timePointer, ref double outVal)
        {
            if (recordedValues.TryGetValueAtTimePointer(timePointer, ref outVal))
            {
                if (IsNegated) outVal = -outVal;
                return true;
            }
            else return false;
        }
    }

    /// <summary>
    /// Reads one variable at the position of a time cursor, caching the last value it read.
    /// </summary>
    [Serializable]
    public class ValueCursor
    {
        internal TimeCursor timeCursor;
        internal SimValueHeader valueHeader;
        /// <summary>
        /// Holds the last value read; Value and ValueEvent both return this field.
        /// </summary>
        internal double value;
        internal int valueTimeIndex;

        public double Value
        {
            get
            {
                // A null option is F#'s None, which means the cursor has no time point yet.
                // Without one, the model's start value is used and the cache is reset. When a
                // lookup fails, the previous value is returned unchanged.
                FSharpOption<TimePointer> timePointerOpt = timeCursor.timePointerOpt;
                if (timePointerOpt != null)
                    tryGetValue(timePointerOpt.Value);
                else
                {
                    value = valueHeader.recordedValues.SimStore.metaData.GetStartValue(valueHeader.VarIndex);
                    valueTimeIndex = -1;
                }
                return value;
            }
        }

        public SimValueHeader SimValueHeader
        {
            get { return valueHeader; }
        }

        public TimeCursor TimeCursor
        {
            get { return timeCursor; }
        }

        /// <summary>
        /// The value is cached per time index, so repeated reads at the same point skip the lookup.
        /// valueTimeIndex is only updated on a successful read, and cleared when the start value is read.
        /// </summary>
        internal bool tryGetValue(TimePointer tp)
        {
            if (tp.TimeIndex == valueTimeIndex) return true;
            else
            {
                if (valueHeader.TryGetValueAtTimePointer(tp, ref value))
                {
                    valueTimeIndex = tp.TimeIndex;
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Each published time event first runs tryGetValue as a filter, which refreshes the cached
        /// value as a side effect. The map then emits that field, so events where the lookup fails
        /// are dropped and the map sees the refreshed value.
        /// </summary>
        public IObservable<double> ValueEvent
        {
            get
            {
                IObservable<TimePointer> timeEvents = timeCursor.timeEvent.Publish;
                return ObservableModule.Map(
                    FSharpFunc<TimePointer, double>.FromConverter(_ => value),
                    ObservableModule.Filter(FSharpFunc<TimePointer, bool>.FromConverter(tryGetValue), timeEvents));
            }
        }
    }

    [Serializable]
    public partial class EventQueue
    {
        /// <summary>
        /// Singly linked FIFO of item numbers kept in an array. Item i lives in slot i + 1, and
        /// each slot holds the next slot or -1. The array therefore needs at least max item + 2
        /// entries, and first and last are -1 when empty.
        /// </summary>
        internal int length;
        /// <summary>
        /// The tail slot keeps -1, which is why membership tests also compare against last.
        /// </summary>
        internal int[] queue;
        internal int first;
        internal int last;

        public void PushBack(int i)
        {
            int ii = i + 1;
            // A duplicate push is ignored: the item is either the tail or already linked to a
            // successor.
            if (ii != last && queue[ii] < 0)
            {
                if (last >= 0)
                    queue[last] = ii;
                else
                    first = ii;
                last = ii;
            }
        }

        public void PushFront(int i)
        {
            int ii = i + 1;
            if (ii != last && queue[ii] < 0)
            {
                // On a non-empty queue the new slot links to the old head. On an empty one it
                // becomes both head and tail.
                if (last >= 0)
                    queue[ii] = first;
                else
                    last = ii;
                first = ii;
            }
        }

        /// <summary>
        /// Returns the following item; the tail and unqueued items give -2.
        /// </summary>
        public int GetNext(int i) { return queue[i + 1] - 1; }

        /// <summary>
        /// Returns the removed item, or -2 when the queue is empty. A lone element needs no
        /// unlinking because its slot already holds -1.
        /// </summary>
        public int PopFront()
        {
            int first = this.first;
            if (first >= 0)
            {
                this.first = queue[first];
                if (this.first >= 0)
                    queue[first] = -1;
                else
                    last = -1;
            }
            return first - 1;
        }

        public bool IsInQueue(int i)
        {
            int ii = i + 1;
            return ii == last || queue[ii] >= 0;
        }

        /// <summary>
        /// Walks the links from the head and resets each slot to -1, so later pushes see every slot
        /// as free.
        /// </summary>
        public void Clear()
        {
            int prev_ = first;
            while (first >= 0)
            {
                first = queue[first];
                queue[prev_] = -1;
                prev_ = first;
            }
            last = -1;
        }
    }

    /// <summary>
    /// One periodic sample: the next time it fires and its repeat period.
    /// </summary>
    [Serializable]
    public struct OneSample
    {
        public double time;
        internal double periodValue;

        public double period
        {
            get { return periodValue; }
        }

        public OneSample(double start, double period)
        {
            time = start;
            periodValue = period;
        }
    }

    [Serializable]
    public partial class SampleHeap
    {
        /// <summary>
        /// Per-sample schedules; nextTime caches the earliest of them. With an empty array both
        /// update methods leave nextTime untouched.
        /// </summary>
        internal OneSample[] sampleArray;
        internal double nextTime;

        public OneSample[] Samples
        {
            get { return sampleArray; }
        }

        public double NextSampleTime
        {
            get { return nextTime; }
            set { nextTime = value; }
        }

        public double SampleTime(int i) { return sampleArray[i].time; }

        /// <summary>
        /// Moves each sample before startTime forward by whole periods to its first time at or
        /// after startTime. Example: time 0.3, period 1, start 2 gives a difference of 1.7, rounded
        /// up to 2 steps, so the new time is 2.3.
        /// </summary>
        public void InitToBehindOrAtTime(double startTime)
        {
            if (sampleArray.Length > 0)
            {
                double nextSampleT = double.PositiveInfinity;
                for (int i = 0; i <= sampleArray.Length - 1; i++)
                {
                    if (sampleArray[i].time < startTime)
                    {
                        double dif = startTime - sampleArray[i].time;
                        double steps = Math.Ceiling(dif / sampleArray[i].periodValue);
                        sampleArray[i].time = sampleArray[i].time + sampleArray[i].periodValue * steps;
                    }
                    if (sampleArray[i].time < nextSampleT)
                        nextSampleT = sampleArray[i].time;
                }
                nextTime = nextSampleT;
            }
        }

        /// <summary>
        /// Uses exact equality, so only samples whose time is exactly currentTime advance one
        /// period. Example: times 1.0 and 1.5 with periods 1 and 0.5 at currentTime 1.0 become 2.0
        /// and 1.5, and nextTime becomes 1.5.
        /// </summary>
        public void MoveToNextSample(double currentTime)
        {
            if (sampleArray.Length > 0)
            {
                double nextSampleT = double.PositiveInfinity;
                for (int i = 0; i <= sampleArray.Length - 1; i++)
                {
                    if (sampleArray[i].time == currentTime)
                        sampleArray[i].time = currentTime + sampleArray[i].periodValue;
                    if (sampleArray[i].time < nextSampleT)
                        nextSampleT = sampleArray[i].time;
                }
                nextTime = nextSampleT;
            }
        }
    }

    /// <summary>
    /// 1-based view over a flat array. baseOffset is the slot just before element 1, so the
    /// parameterless-offset constructor uses -1.
    /// </summary>
    [Serializable]
    public struct SimArray1<T>
    {
        internal T[] elements;
        internal int baseOffset;
        internal int extent1;

        /// <summary>
        /// Shares the given array. Example: offset 4 puts element 1 at elements[5].
        /// </summary>
        public SimArray1(int size1, int offset, T[] a) { extent1 = size1; baseOffset = offset; elements = a; }
        public SimArray1(int size1) { extent1 = size1; baseOffset = -1; elements = new T[size1]; }

        public int size1 { get { return extent1; } }
        internal int offset { get { return baseOffset; } }
        internal T[] Data { get { return elements; } }
        public T[] Storage { get { return elements; } }

        public T this[int i]
        {
            get { return elements[baseOffset + i]; }
            set { elements[baseOffset + i] = value; }
        }

        /// <summary>
        /// Dimensions are numbered from 1; any other number throws.
        /// </summary>
        public int size(int dim)
        {
            switch (dim - 1)
            {
                case 0: return extent1;
                default: throw new ArgumentException("Bad dimension.", "dim");
            }
        }

        /// <summary>
        /// Copies the extent1 elements starting just after baseOffset into a fresh array.
        /// </summary>
        public T[] ToArray()
        {
            T[] tmp = new T[extent1];
            Array.Copy(elements, baseOffset + 1, tmp, 0, extent1);
            return tmp;
        }
    }

    /// <summary>
    /// 1-based row-major 2D view over a flat array, where the second index varies fastest.
    /// </summary>
    [Serializable]
    public struct SimArray2<T>
    {
        internal T[] elements;
        internal int baseOffset;
        internal int extent1;
        internal int extent2;

        public SimArray2(int size1, int size2, int offset, T[] a)
        {
            // The view needs size1 * size2 elements after offset + 1. A shortfall only breaks into
            // the debugger and is still accepted.
            if (!(size1 * size2 <= a.Length - (offset + 1))) System.Diagnostics.Debugger.Break();
            extent1 = size1; extent2 = size2; baseOffset = offset; elements = a;
        }
        public SimArray2(int size1, int size2) { extent1 = size1; extent2 = size2; baseOffset = -1; elements = new T[size1 * size2]; }

        public int size1 { get { return extent1; } }
        public int size2 { get { return extent2; } }
        internal int offset { get { return baseOffset; } }
        internal T[] Data { get { return elements; } }
        public T[] Storage { get { return elements; } }

        public T this[int i1, int i2]
        {
            // Example: extent2 4, baseOffset -1, and index [2,3] gives -1 + 3 + 1 * 4 = 6.
            get { return elements[baseOffset + i2 + (i1 - 1) * extent2]; }
            set { elements[baseOffset + i2 + (i1 - 1) * extent2] = value; }
        }

        public int size(int dim)
        {
            switch (dim - 1)
            {
                case 0: return extent1;
                case 1: return extent2;
                default: throw new ArgumentException("Bad dimension.", "dim");
            }
        }

        /// <summary>
        /// Writes src, ordered row-major over the selected cells, into chosen rows and columns. A
        /// null spec selects the whole dimension. Spec entries are added to the zero-based start
        /// directly, so they are 0-based, unlike the indexer. Length mismatches only trigger a
        /// debugger break.
        /// </summary>
        public void AssignSpec(int[] spec1, int[] spec2, T[] src)
        {
            T[] dest = elements;
            int destoffs = 1 + baseOffset;
            if (spec1 == null)
            {
                if (spec2 == null)
                {
                    int c = extent1 * extent2;
                    if (src.Length != c) System.Diagnostics.Debugger.Break();
                    Array.Copy(src, 0, dest, destoffs, c);
                }
                else
                {
                    if (src.Length != extent1 * spec2.Length) System.Diagnostics.Debugger.Break();
                    // Columns only: each pass places one source row into the listed columns, then
                    // steps one full row. Example: extent2 4 and spec2 {0,2} fill cells 0, 2, 4, 6
                    // and so on.
                    int si = 0;
                    int di = destoffs;
                    while (si < src.Length)
                    {
                        for (int i2i = 0; i2i <= spec2.Length - 1; i2i++)
                        {
                            int i2 = spec2[i2i];
                            dest[di + i2] = src[si];
                            si = si + 1;
                        }
                        di = di + extent2;
                    }
                }
            }
            else
            {
                if (spec2 == null)
                {
                    if (src.Length != spec1.Length * extent2) System.Diagnostics.Debugger.Break();
                    int si = 0;
                    for (int i1i = 0; i1i <= spec1.Length - 1; i1i++)
                    {
                        int i1 = spec1[i1i];
                        // Rows only: copies a whole row of extent2 values into row i1.
                        Array.Copy(src, si, dest, destoffs + i1 * extent2, extent2);
                        si = si + extent2;
                    }
                }
                else
                {
                    if (src.Length != spec1.Length * spec2.Length) System.Diagnostics.Debugger.Break();
                    int si = 0;
                    for (int i1i = 0; i1i <= spec1.Length - 1; i1i++)
                    {
                        int i1 = spec1[i1i];
                        int di = destoffs + i1 * extent2;
                        for (int i2i = 0; i2i <= spec2.Length - 1; i2i++)
                        {
                            int i2 = spec2[i2i];
                            dest[di + i2] = src[si];
                            si = si + 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 1-based row-major 3D view. Example: extents 2, 3, 4 and baseOffset -1 put [1,1,1] at 0 and
    /// [2,3,4] at 23, the last of 24 elements.
    /// </summary>
    [Serializable]
    public struct SimArray3<T>
    {
        internal T[] elements;
        internal int baseOffset;
        internal int extent1;
        internal int extent2;
        internal int extent3;

        public SimArray3(int size1, int size2, int size3, int offset, T[] a) { extent1 = size1; extent2 = size2; extent3 = size3; baseOffset = offset; elements = a; }
        public SimArray3(int size1, int size2, int size3) { extent1 = size1; extent2 = size2; extent3 = size3; baseOffset = -1; elements = new T[size1 * size2 * size3]; }

        public int size1 { get { return extent1; } }
        public int size2 { get { return extent2; } }
        public int size3 { get { return extent3; } }
        internal int offset { get { return baseOffset; } }
        internal T[] Data { get { return elements; } }
        public T[] Storage { get { return elements; } }

        public T this[int i1, int i2, int i3]
        {
            // The first two indexes form a row number, which is scaled by extent3, and i3 is added
            // to baseOffset.
            get { return elements[baseOffset + i3 + ((i1 - 1) * extent2 + (i2 - 1)) * extent3]; }
            set { elements[baseOffset + i3 + ((i1 - 1) * extent2 + (i2 - 1)) * extent3] = value; }
        }

        public int size(int dim)
        {
            switch (dim - 1)
            {
                case 0: return extent1;
                case 1: return extent2;
                case 2: return extent3;
                default: throw new ArgumentException("Bad dimension.", "dim");
            }
        }
    }

    /// <summary>
    /// 1-based row-major 4D view. [1,1,1,1] maps to baseOffset + 1, and the last index varies
    /// fastest.
    /// </summary>
    [Serializable]
    public struct SimArray4<T>
    {
        internal T[] elements;
        internal int baseOffset;
        internal int extent1;
        internal int extent2;
        internal int extent3;
        internal int extent4;

        public SimArray4(int size1, int size2, int size3, int size4, int offset, T[] a) { extent1 = size1; extent2 = size2; extent3 = size3; extent4 = size4; baseOffset = offset; elements = a; }
        public SimArray4(int size1, int size2, int size3, int size4) { extent1 = size1; extent2 = size2; extent3 = size3; extent4 = size4; baseOffset = -1; elements = new T[size1 * size2 * size3 * size4]; }

        public int size1 { get { return extent1; } }
        public int size2 { get { return extent2; } }
        public int size3 { get { return extent3; } }
        public int size4 { get { return extent4; } }
        internal int offset { get { return baseOffset; } }
        public T[] Storage { get { return elements; } }
        internal T[] Data { get { return elements; } }

        public T this[int i1, int i2, int i3, int i4]
        {
            // The first three indexes are folded into a row number as in SimArray3, then scaled by
            // extent4.
            get { return elements[baseOffset + i4 + (((i1 - 1) * extent2 + (i2 - 1)) * extent3 + (i3 - 1)) * extent4]; }
            set { elements[baseOffset + i4 + (((i1 - 1) * extent2 + (i2 - 1)) * extent3 + (i3 - 1)) * extent4] = value; }
        }

        public int size(int dim)
        {
            switch (dim - 1)
            {
                case 0: return extent1;
                case 1: return extent2;
                case 2: return extent3;
                case 3: return extent4;
                default: throw new ArgumentException("Bad dimension.", "dim");
            }
        }
    }
}
