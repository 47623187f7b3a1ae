/*
 * Gathers small function objects that link view-model time and point data to events. Some fire a
 * data object's change event, some add or remove a collection-changed handler, and some turn a
 * solver time pointer or a collection change into a change type. Each keeps its target in a field
 * set by its constructor, acts only when Invoke is called, and returns null as the F# unit value
 * when the result is unit. ApplyTraceOffsets stands apart: it shifts the X values of blocks of
 * points in place.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Tortaria.Adapters {
    static class ObservableAdapters
    {
        /// <summary>
        /// Shifts X values in place in up to three stages: the first startCnt points by
        /// trStartOffset, then each following block of fullCnt points by dataLen times its block
        /// number, then the rest up to ptsLen by trEndOffset. Example: dataLen 10, trStartIndex 2,
        /// trEndIndex 4, startCnt 3, fullCnt 5 and ptsLen 15 shift arr[3..7] by 30 and arr[8..14]
        /// by trEndOffset. Y is never changed.
        /// </summary>
        static internal void ApplyTraceOffsets(double dataLen, double trStartIndex, double trStartOffset, double trEndIndex, double trEndOffset, int startCnt, int fullCnt, int ptsLen, Tortaria.Common.SimPoint[] arr, Microsoft.FSharp.Core.Unit unitVar)
        {
            int i, j;
            // The leading block is shifted only for a positive offset, but the index below skips
            // past it either way.
            if (trStartOffset > 0.0)
            {
                j = 0;
                i = startCnt - 1;
                if (i >= j)
                {
                    do
                    {
                        Tortaria.Common.SimPoint simPoint = arr[j];
                        arr[j] = new Tortaria.Common.SimPoint(simPoint.X + trStartOffset, simPoint.Y);
                        j = j + 1;
                    }
                    while (j != i + 1) ;
                }
            }

            i = startCnt;

            // Middle blocks are numbered from trStartIndex + 1 up to but not including trEndIndex,
            // so none run when the two differ by one or less.
            double trStartIndex2 = trStartIndex + 1.0;

            while (trStartIndex2 < trEndIndex)
            {
                double trStartIndexS = dataLen * trStartIndex2;
                int k = i;
                // This is the inclusive end of the block; when fullCnt is zero or less, j falls
                // below k and the do-while is skipped.
                j = i + fullCnt - 1;
                if (j >= k)
                {
                    do
                    {
                        Tortaria.Common.SimPoint simPoint = arr[k];
                        arr[k] = new Tortaria.Common.SimPoint(simPoint.X + trStartIndexS, simPoint.Y);
                        k = k + 1;
                    }
                    while (k != j + 1) ;
                }
                trStartIndex2 = trStartIndex2 + 1.0;

                i = i + fullCnt;
            }
            
            // The tail is shifted only when trStartIndex is below trEndIndex; otherwise only the
            // leading block is touched.
            if (trStartIndex < trEndIndex)
            {
                int k = i;
                j = ptsLen - 1;
                if (j >= k)
                {
                    do
                    {
                        Tortaria.Common.SimPoint simPoint = arr[k];
                        arr[k] = new Tortaria.Common.SimPoint(simPoint.X + trEndOffset, simPoint.Y);
                        k = k + 1;
                    }
                    while (k != j + 1) ;
                }
            }
        }

        /// <summary>
        /// When invoked, fires dataChangedEvent on the stored ReplaceableTimePointsData and passes
        /// the change type through unchanged.
        /// </summary>
        [Serializable]
        internal class DataChangedTrigger : FSharpFunc<Tortaria.ViewModels.TimeDataChangeType, Unit>
        {
            public Tortaria.ViewModels.ReplaceableTimePointsData TimePointsData;
            internal DataChangedTrigger
            (Tortaria.ViewModels.ReplaceableTimePointsData x) : base()
            {
                this.TimePointsData = x;
            }
            public override Unit Invoke(Tortaria.ViewModels.TimeDataChangeType changeType)
            {
                TimePointsData.dataChangedEvent.Trigger(changeType);
                return null;
            }
        }

        /// <summary>
        /// Adds the handler given to Invoke to the stored collection's CollectionChanged event.
        /// </summary>
        [Serializable]
        internal class CollectionChangedSubscriber : FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Unit>
        {
            public System.Collections.Specialized.INotifyCollectionChanged obsColl;
            internal CollectionChangedSubscriber
            (System.Collections.Specialized.INotifyCollectionChanged obsColl) : base()
            {
                this.obsColl = obsColl;
            }
            public override Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate)
            {
                this.obsColl.CollectionChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from CollectionChanged. .NET removes only a delegate equal to an added
        /// one, so it needs the handler the subscriber added or one with the same target and
        /// method.
        /// </summary>
        [Serializable]
        internal class CollectionChangedUnsubscriber : FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Unit>
        {
            public System.Collections.Specialized.INotifyCollectionChanged obsColl;
            internal CollectionChangedUnsubscriber
            (System.Collections.Specialized.INotifyCollectionChanged obsColl) : base()
            {
                this.obsColl = obsColl;
            }
            public override Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate)
            {
                this.obsColl.CollectionChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Fits a curried F# callback, which takes a sender and then event args, to the
        /// two-argument NotifyCollectionChangedEventHandler; InvokeFast applies both arguments in
        /// one call.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CollectionChangedForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public readonly FSharpFunc<object, FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Unit>> callback;
            public CollectionChangedForwarder
            (FSharpFunc<object, FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Unit>> callback) : base()
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                FSharpFunc<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Every call creates a new forwarder, so two handlers built from the same callback have
        /// different targets. To remove one later, keep the exact handler that is returned.
        /// </summary>
        [Serializable]
        internal class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Unit>>, System.Collections.Specialized.NotifyCollectionChangedEventHandler>
        {
            internal CollectionChangedHandlerFactory()
                : base()
            {
            }
            public override System.Collections.Specialized.NotifyCollectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Unit>> callback)
            {
                return new System.Collections.Specialized.NotifyCollectionChangedEventHandler(new ObservableAdapters.CollectionChangedForwarder(callback).Invoke);
            }
        }


        /// <summary>
        /// An Add action becomes EndTimeExpanded and any other action, such as Remove, Replace,
        /// Move or Reset, becomes WholeDataReset; the result is fired on the stored
        /// CollectionTimePointsData.
        /// </summary>
        [Serializable]
        internal class CollectionTimeChangeNotifier : FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Unit>
        {
            public Tortaria.ViewModels.CollectionTimePointsData CollectionData;
            internal CollectionTimeChangeNotifier
            (Tortaria.ViewModels.CollectionTimePointsData x) : base()
            {
                this.CollectionData = x;
            }
            public override Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeArgs)
            {
                CollectionData.dataChangedEvent.Trigger(changeArgs.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add ? Tortaria.ViewModels.TimeDataChangeType.EndTimeExpanded : Tortaria.ViewModels.TimeDataChangeType.WholeDataReset);
                return null;
            }
        }

        /// <summary>
        /// Stores the pointer's time as lastEndTime and compares it with the value it replaces.
        /// Example: 5 to 7, or 5 to 5, gives EndTimeExpanded; 7 to 3 gives TimeRangeChanged.
        /// </summary>
        [Serializable]
        internal class SimulationTimeUpdater : FSharpFunc<Tortaria.Solvers.TimePointer, Tortaria.ViewModels.TimeDataChangeType>
        {
            public Tortaria.ViewModels.SimulationTimePointsData SimulationData;
            internal SimulationTimeUpdater
            (Tortaria.ViewModels.SimulationTimePointsData x) : base() {
                this.SimulationData = x;
            }
            public override Tortaria.ViewModels.TimeDataChangeType Invoke(Tortaria.Solvers.TimePointer tp)
            {
                // The old end time has to be read before the field is overwritten; otherwise the
                // comparison would always see equal values.
                double previousEndTime = SimulationData.lastEndTime;
                SimulationData.lastEndTime = tp.Time;
                return previousEndTime <= tp.Time ? Tortaria.ViewModels.TimeDataChangeType.EndTimeExpanded : Tortaria.ViewModels.TimeDataChangeType.TimeRangeChanged;
            }
        }

        [Serializable]
        internal class TimeWindowUpdater : FSharpFunc<Tortaria.ViewModels.TimeDataChangeType, Tortaria.ViewModels.TimeDataChangeType>
        {
            public Tortaria.ViewModels.TimeWindowPointsData WindowData;
            internal TimeWindowUpdater
            (Tortaria.ViewModels.TimeWindowPointsData x) : base()
            {
                this.WindowData = x;
            }
            public override Tortaria.ViewModels.TimeDataChangeType Invoke(Tortaria.ViewModels.TimeDataChangeType chType)
            {
                // On EndTimeExpanded, the window's current start time is handed back to
                // updateStartTime. If that returns true, the change widens to TimeRangeChanged.
                if (chType.Tag == Tortaria.ViewModels.TimeDataChangeType.Tags.EndTimeExpanded) {
                    bool startMoved = WindowData.updateStartTime(WindowData.startTime);
                    return startMoved ? Tortaria.ViewModels.TimeDataChangeType.TimeRangeChanged : chType;
                } else {
                    // Any other change resets the start to the minimum of the source's time range
                    // and is returned unchanged, whatever updateStartTime returns.
                    return WindowData.updateStartTime(WindowData.srcTimePointsData.TimeRange.minValue) ? chType : chType;
                }
            }
        }

        /// <summary>
        /// Fires changedEvent on the stored point source with the change type given to Invoke.
        /// </summary>
        [Serializable]
        internal class PointSourceChangeTrigger : FSharpFunc<Tortaria.ViewModels.PointSourceChangeType, Unit>
        {
            public Tortaria.ViewModels.ReplaceablePointSource PointSource;
            internal PointSourceChangeTrigger
            (Tortaria.ViewModels.ReplaceablePointSource x) : base()
            {
                this.PointSource = x;
            }
            public override Unit Invoke(Tortaria.ViewModels.PointSourceChangeType chType)
            {
                PointSource.changedEvent.Trigger(chType);
                return null;
            }
        }


        /// <summary>
        /// Ignores the time pointer and always yields PointChanged, so each solver time step is
        /// reported as a point change.
        /// </summary>
        [Serializable]
        internal class PointChangedMapper : FSharpFunc<Tortaria.Solvers.TimePointer, Tortaria.ViewModels.PointSourceChangeType>
        {
            internal PointChangedMapper()
                : base() {
            }
            public override Tortaria.ViewModels.PointSourceChangeType Invoke(Tortaria.Solvers.TimePointer _arg1)
            {
                return Tortaria.ViewModels.PointSourceChangeType.PointChanged;
            }
        }


        /// <summary>
        /// Passes the time pointer to the stored source's updatePoint and returns that call's bool
        /// unchanged.
        /// </summary>
        [Serializable]
        internal class SimulationPointUpdater : FSharpFunc<Tortaria.Solvers.TimePointer, bool>
        {
            public Tortaria.ViewModels.SimulationPointSource SourceData;
            internal SimulationPointUpdater
            (Tortaria.ViewModels.SimulationPointSource x) : base() {
                this.SourceData = x;
            }
            public override bool Invoke(Tortaria.Solvers.TimePointer tp)
            {
                return SourceData.updatePoint(tp);
            }
        }
    }
}
