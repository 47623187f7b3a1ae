using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Adapters;
using Tortaria.Common;
using Tortaria.Solvers;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels
{
    /// <summary>
    /// Time data with a visibility switch and an own change event that subclasses trigger.
    /// </summary>
    [Serializable]
    [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class TimePointsDataTraitWithVisibility : TimePointsData
    {
        internal FSharpEvent<TimeDataChangeType> dataChangedEvent;
        internal bool isVisible;

        protected TimePointsDataTraitWithVisibility()
        {
            dataChangedEvent = new FSharpEvent<TimeDataChangeType>();
            isVisible = true;
        }

        /// <summary>
        /// Setting a different visibility raises WholeDataReset, so views redraw or hide the curve.
        /// </summary>
        public override bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (value != isVisible)
                {
                    isVisible = value;
                    dataChangedEvent.Trigger(TimeDataChangeType.WholeDataReset);
                }
            }
        }

        public override IObservable<TimeDataChangeType> DataChanged
        {
            get { return dataChangedEvent.Publish; }
        }

        /// <summary>The bounding box of the points read for timeRange.</summary>
        public override Range2D MeasureBounds(Range timeRange)
        {
            return ReadPoints(timeRange).BoundingRange2D();
        }

        internal static readonly Range EmptyRange = new Range(double.PositiveInfinity, double.NegativeInfinity);
    }

    //------------------------------------------------------------------

    /// <summary>
    /// A point source whose inner source can be swapped and whose point can be mapped; it
    /// forwards the inner source's changes and raises PointChanged on every swap.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ReplaceablePointSource : PointSourceTraitWithVisibility
    {
        internal PointSource pointSource;
        internal FSharpFunc<SimPoint, SimPoint> mapping;
        internal IDisposable innerD;

        internal FSharpEvent<PointSourceChangeType> changedEvent { get { return changed; } }

        /// <summary>Null until set; then Point reads from it.</summary>
        public PointSource PointSource
        {
            get { return pointSource; }
            set
            {
                innerD?.Dispose();
                innerD = null;
                pointSource = value;
                if (value != null)
                    innerD = CommonExtensions.SubscribeToObservable(value.PointChanged, new ObservableAdapters.PointSourceChangeTrigger(this));
                changed.Trigger(PointSourceChangeType.PointChanged);
            }
        }

        public void SetMapping(FSharpFunc<SimPoint, SimPoint> mapping)
        {
            this.mapping = mapping;
            changed.Trigger(PointSourceChangeType.PointChanged);
        }

        public void UnsetMapping()
        {
            SetMapping(null);
        }

        /// <summary>The inner point, mapped; the zero point while no source is set.</summary>
        public override SimPoint Point
        {
            get
            {
                if (pointSource == null) return default(SimPoint);
                SimPoint p = pointSource.Point;
                return mapping == null ? p : mapping.Invoke(p);
            }
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// Time data whose inner data can be swapped and whose points can be mapped. Without inner
    /// data it reads empty.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ReplaceableTimePointsData : TimePointsDataTraitWithVisibility
    {
        internal TimePointsData timePointsData;
        internal FSharpFunc<PointArray, PointArray> mapping;
        internal bool mappedIsTimeOnX;
        internal IDisposable innerD;

        public TimePointsData TimePointsData
        {
            get { return timePointsData; }
            set
            {
                innerD?.Dispose();
                innerD = null;
                timePointsData = value;
                if (value != null)
                    innerD = CommonExtensions.SubscribeToObservable(value.DataChanged, new ObservableAdapters.DataChangedTrigger(this));
                dataChangedEvent.Trigger(TimeDataChangeType.WholeDataReset);
            }
        }

        /// <summary>
        /// Maps every array read; isTimeOnX tells whether x is still the time in the mapped points
        /// (false for a swap of x and y).
        /// </summary>
        public void SetMapping(FSharpFunc<PointArray, PointArray> mapping, bool isTimeOnX)
        {
            this.mapping = mapping;
            this.mappedIsTimeOnX = isTimeOnX;
            dataChangedEvent.Trigger(TimeDataChangeType.WholeDataReset);
        }

        public void UnsetMapping()
        {
            this.mapping = null;
            dataChangedEvent.Trigger(TimeDataChangeType.WholeDataReset);
        }

        public override PointArray ReadPoints(Range timeRange)
        {
            if (timePointsData == null) return PointArray.Empty;
            PointArray pa = timePointsData.ReadPoints(timeRange);
            return mapping == null ? pa : mapping.Invoke(pa);
        }

        public override bool IsTimeOnX
        {
            get { return mapping != null ? mappedIsTimeOnX : timePointsData != null && timePointsData.IsTimeOnX; }
        }

        public override Range TimeRange
        {
            get { return timePointsData == null ? EmptyRange : timePointsData.TimeRange; }
        }

        public override Range2D MeasureBounds(Range timeRange)
        {
            if (timePointsData == null) return Range2D.Empty;
            return mapping == null ? timePointsData.MeasureBounds(timeRange) : base.MeasureBounds(timeRange);
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// The point (x, y) of a simulation's current values. Point reads the value cursors when
    /// polled; PointChanged fires as the simulation's time cursor moves and the point changes.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class SimulationPointSource : PointSourceTraitWithVisibility
    {
        internal SimStore sim;
        internal ValueCursor cursorX;
        internal ValueCursor cursorY;
        internal SimPoint point;
        internal IObservable<PointSourceChangeType> pointChanged;

        public SimulationPointSource(SimStore sim, SimVarInfo sviX, SimVarInfo sviY)
        {
            this.sim = sim;
            cursorX = sim.GetValueCursor(sviX);
            cursorY = sim.GetValueCursor(sviY);
            point = new SimPoint(cursorX.Value, cursorY.Value);
            pointChanged = ObservableModule.Merge(changed.Publish,
                ObservableModule.Map(new ObservableAdapters.PointChangedMapper(),
                    ObservableModule.Filter(new ObservableAdapters.SimulationPointUpdater(this), sim.TimeCursor.TimeEvent)));
        }

        /// <summary>Refreshes the cached point; true when it changed.</summary>
        internal bool updatePoint(TimePointer tp)
        {
            SimPoint p = new SimPoint(cursorX.Value, cursorY.Value);
            bool isChanged = p.X != point.X || p.Y != point.Y;
            point = p;
            return isChanged;
        }

        public override SimPoint Point
        {
            get
            {
                point = new SimPoint(cursorX.Value, cursorY.Value);
                return point;
            }
        }

        public override IObservable<PointSourceChangeType> PointChanged
        {
            get { return pointChanged; }
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// The recorded curve y against x of a simulation. It reads empty until the simulation has
    /// recorded points.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class SimulationTimePointsData : TimePointsDataTraitWithVisibility
    {
        internal SimStore sim;
        internal SimValueHeader headerX;
        internal SimValueHeader headerY;
        internal double lastEndTime;
        internal IObservable<TimeDataChangeType> dataChanged;

        public SimulationTimePointsData(SimStore sim, SimVarInfo sviX, SimVarInfo sviY)
        {
            this.sim = sim;
            headerX = sim.GetValueHeader(sviX);
            headerY = sim.GetValueHeader(sviY);
            lastEndTime = double.NegativeInfinity;
            dataChanged = ObservableModule.Merge(dataChangedEvent.Publish,
                ObservableModule.Map(new ObservableAdapters.SimulationTimeUpdater(this), sim.TimeCursor.TimeEvent));
        }

        public override IObservable<TimeDataChangeType> DataChanged
        {
            get { return dataChanged; }
        }

        /// <summary>True when x is the simulation time.</summary>
        public override bool IsTimeOnX
        {
            get { return object.ReferenceEquals(headerX, sim.TimeSimValueHeader); }
        }

        /// <summary>From the first to the last recorded time; empty before any record.</summary>
        public override Range TimeRange
        {
            get
            {
                TimeLine tl = sim.TimeLine;
                if (tl.SimulationTimePointer == null) return EmptyRange;
                return new Range(tl.StartTimePointer.Time, tl.SimulationTimePointer.Time);
            }
        }

        /// <summary>A fresh array holding exactly the points recorded in timeRange.</summary>
        public override PointArray ReadPoints(Range timeRange)
        {
            if (timeRange.IsEmpty || sim.TimeLine.SimulationTimePointer == null) return PointArray.Empty;
            Tuple<SimPoint[], int> r = sim.ReadPoints(headerX, headerY, timeRange.minValue, timeRange.maxValue);
            SimPoint[] pts = new SimPoint[r.Item2];
            Array.Copy(r.Item1, pts, r.Item2);
            return new PointArray(pts, r.Item2);
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// The point (x, y) of a system's values, read when polled; the system is expected to stay
    /// still (a paused simulation's), so no change is raised.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class MutablePointSource : PointSourceTraitWithVisibility
    {
        internal DAESystem system;
        internal SimVarInfo sviX;
        internal SimVarInfo sviY;

        public MutablePointSource(DAESystem system, SimVarInfo sviX, SimVarInfo sviY)
        {
            this.system = system;
            this.sviX = sviX;
            this.sviY = sviY;
        }

        public override SimPoint Point
        {
            get { return new SimPoint(system[sviX], system[sviY]); }
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// Points held by an IList; when the list is observable, an Add raises EndTimeExpanded and any
    /// other change WholeDataReset. With time on x the points are read by x, otherwise all are.
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class CollectionTimePointsData : TimePointsDataTraitWithVisibility
    {
        internal IList<SimPoint> points;
        internal bool isTimeOnX;
        internal IDisposable collectionD;

        public CollectionTimePointsData()
        {
            points = new SimPoint[0];
        }

        public void SetCollection(IList<SimPoint> points, bool isTimeOnX)
        {
            collectionD?.Dispose();
            collectionD = null;
            this.points = points;
            this.isTimeOnX = isTimeOnX;
            INotifyCollectionChanged obsColl = points as INotifyCollectionChanged;
            if (obsColl != null)
            {
                IObservable<NotifyCollectionChangedEventArgs> ev =
                    Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                        new ObservableAdapters.CollectionChangedSubscriber(obsColl),
                        new ObservableAdapters.CollectionChangedUnsubscriber(obsColl),
                        new ObservableAdapters.CollectionChangedHandlerFactory());
                collectionD = CommonExtensions.SubscribeToObservable(ev, new ObservableAdapters.CollectionTimeChangeNotifier(this));
            }
            dataChangedEvent.Trigger(TimeDataChangeType.WholeDataReset);
        }

        public override bool IsTimeOnX
        {
            get { return isTimeOnX; }
        }

        /// <summary>With time on x, from the first to the last x; otherwise the indexes.</summary>
        public override Range TimeRange
        {
            get
            {
                int n = points.Count;
                if (n == 0) return EmptyRange;
                return isTimeOnX ? new Range(points[0].X, points[n - 1].X) : new Range(0.0, n - 1);
            }
        }

        public override PointArray ReadPoints(Range timeRange)
        {
            List<SimPoint> res = new List<SimPoint>(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                SimPoint p = points[i];
                if (timeRange.Contains(isTimeOnX ? p.X : i))
                    res.Add(p);
            }
            return new PointArray(res.ToArray(), res.Count);
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// The last windowWidth of time of another time data: [startTime, end of the source].
    /// </summary>
    [Serializable]
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class TimeWindowPointsData : TimePointsDataTraitWithVisibility
    {
        internal TimePointsData srcTimePointsData;
        internal double windowWidth;
        internal double startTime;
        internal IObservable<TimeDataChangeType> dataChanged;

        public TimeWindowPointsData(TimePointsData src, double windowWidth)
        {
            srcTimePointsData = src;
            this.windowWidth = windowWidth;
            startTime = double.NegativeInfinity;
            updateStartTime(src.TimeRange.minValue);
            dataChanged = ObservableModule.Merge(dataChangedEvent.Publish,
                ObservableModule.Map(new ObservableAdapters.TimeWindowUpdater(this), src.DataChanged));
        }

        /// <summary>
        /// Moves the start to the later of minStart and (source end - windowWidth); true when it
        /// moved.
        /// </summary>
        internal bool updateStartTime(double minStart)
        {
            double newStart = Math.Max(minStart, srcTimePointsData.TimeRange.maxValue - windowWidth);
            if (newStart == startTime) return false;
            startTime = newStart;
            return true;
        }

        public override IObservable<TimeDataChangeType> DataChanged
        {
            get { return dataChanged; }
        }

        public override bool IsTimeOnX
        {
            get { return srcTimePointsData.IsTimeOnX; }
        }

        public override Range TimeRange
        {
            get { return Range.Intersection(srcTimePointsData.TimeRange, new Range(startTime, double.PositiveInfinity)); }
        }

        public override PointArray ReadPoints(Range timeRange)
        {
            return srcTimePointsData.ReadPoints(Range.Intersection(timeRange, TimeRange));
        }
    }

    //------------------------------------------------------------------

    /// <summary>
    /// A list of points that tells listeners of changes only when its owner calls
    /// TriggerCollectionChanged; edits through Points raise nothing.
    /// </summary>
    [Serializable]
    public class ObservablePointsAdapter : List<SimPoint>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IList<SimPoint> Points
        {
            get { return this; }
        }

        public void TriggerCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }
    }
}
