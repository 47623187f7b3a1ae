using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A simulation run of a DAE system from startTime to stopTime, recording the outputs at every
    /// output step in the store it is. Simulate runs it on a tick, VirtualTimeSpeed simulated
    /// seconds per real second; ManualSimulateAsync runs it to the end in the background.
    /// </summary>
    [Serializable]
    public class DAESimulation : SimStore
    {
        // A run of at least this many equal values is stored as one SameValue.
        internal const int defaultMinSegmentLength = 4;

        internal DAESystem system;
        internal double startTime;
        internal double stopTime;
        internal double outputStep;
        internal double tolerance;
        internal ISimulation simulation;
        internal double virtualTimeSpeed = 1.0;
        internal AnimationMode animationMode = AnimationMode.Simulation;
        internal FSharpEvent<SimulationPausedReason> pausedEvent = new FSharpEvent<SimulationPausedReason>();
        internal Dictionary<int, InputValue> inputValues = new Dictionary<int, InputValue>();
        internal readonly object stepLock = new object();
        internal IDisposable tickSubscription;
        internal Stopwatch stopwatch;
        internal double lastTickSeconds;
        internal double targetTime;
        internal volatile bool isManualRunning;
        internal volatile bool isPauseRequested;

        /// <summary>
        /// Builds the store for the outputs (every recordable variable when outputs is null) and
        /// the initialised integrator, which records the start point.
        /// </summary>
        public DAESimulation(DAESystem system, double startTime, double stopTime, double outputStep, double tolerance,
                             IEnumerable<SimVarInfo> outputs)
        {
            this.system = system;
            this.startTime = startTime;
            this.stopTime = stopTime;
            this.outputStep = outputStep;
            this.tolerance = tolerance;
            metaData = system.Metadata;
            minSegmentLength = defaultMinSegmentLength;
            maxStoredTimePoints = 0;
            isFullDataRecorded = outputs == null;
            int[] indexes = isFullDataRecorded
                ? metaData.GetAllRecordedVarIndexes()
                : outputs.Select(svi => { svi.EnsureSameMetaData(metaData); return svi.varIndex; }).ToArray();
            SetupStore(indexes);
            system.simStore = this;
            FSharpFunc<Unit, Unit> emit = FSharpFunc<Unit, Unit>.FromConverter(_ => { SaveValues(this.system.Time); return null; });
            simulation = new IDASimulationFactory(startTime, stopTime, outputStep, tolerance).CreateInitializedSimulation(system, emit);
            if (timeLine.SimulationTimePointer != null)
                primaryTimeCursor.MoveTo(timeLine.SimulationTimePointer);
        }

        /// <summary>
        /// recordedValues[kind] holds the recorded variables of that kind sorted by var index; an
        /// alias is recorded through its variable.
        /// </summary>
        void SetupStore(int[] indexes)
        {
            var isAlias = new TimeSeriesSearch.IsAliasKind();
            int[] aliases = indexes.Where(isAlias.Invoke).Distinct().OrderBy(i => i).ToArray();
            IEnumerable<int> recorded = indexes.Where(i => !isAlias.Invoke(i))
                .Concat(aliases.Select(new TimeSeriesSearch.AbsoluteAliasIndex(metaData).Invoke))
                .Where(i => (i & 15) < (int)SimVarType.RecordedTypesCnt)
                .Distinct();
            recordedValues = new RecordedValues[(int)SimVarType.NonAliasTypesCnt][];
            for (int k = 0; k < recordedValues.Length; k++) recordedValues[k] = new RecordedValues[0];
            var groups = SeqModule.Map(new TimeSeriesSearch.GroupRecordedValues(this),
                                       SeqModule.GroupBy(new TimeSeriesSearch.VarIndexBucket(), recorded));
            foreach (Tuple<int, RecordedValues[]> g in groups)
                recordedValues[g.Item1] = g.Item2;
            storedAliasedIndexes = aliases;
            timeLine = new TimeLine(this);
            timeLineSimValueHeader = new SimValueHeader(timeLine);
            primaryTimeCursor = new TimeCursor(timeLine);
        }

        public DAESystem System { get { return system; } }

        public double StopTime { get { return stopTime; } }

        /// <summary>
        /// Simulated seconds per real second while Simulate runs.
        /// </summary>
        public double VirtualTimeSpeed
        {
            get { return virtualTimeSpeed; }
            set { virtualTimeSpeed = value; }
        }

        public AnimationMode AnimationMode
        {
            get { return animationMode; }
            set { animationMode = value; }
        }

        public IObservable<SimulationPausedReason> PausedEvent
        {
            get { return pausedEvent.Publish; }
        }

        internal bool IsStopTimeReached
        {
            // The last output lands on the stop time up to rounding of the output grid.
            get { return system.Time >= stopTime - 1e-9 * outputStep; }
        }

        public override void SaveValuesOverride(int timeIndex)
        {
            foreach (RecordedValues[] rvs in recordedValues)
                foreach (RecordedValues rv in rvs)
                    rv.AppendValue(timeIndex, system[rv.varIndex]);
        }

        public override InputValue GetInputValue(int varIndex)
        {
            InputValue iv;
            if (!inputValues.TryGetValue(varIndex, out iv))
            {
                iv = new DAEInputValue(this, varIndex);
                inputValues[varIndex] = iv;
            }
            return iv;
        }

        /// <summary>
        /// Runs the simulation on the ticks: each tick after the first advances the target time by
        /// the real time since the last tick times VirtualTimeSpeed, steps up to it and moves the
        /// time cursor to the newest point. At the stop time it pauses and raises
        /// PausedEvent(StopTimeReached).
        /// </summary>
        public void Simulate(IObservable<Unit> tick)
        {
            if (tickSubscription != null) tickSubscription.Dispose();
            isPauseRequested = false;
            targetTime = system.Time;
            stopwatch = Stopwatch.StartNew();
            lastTickSeconds = 0.0;
            bool isFirstTick = true;
            tickSubscription = CommonExtensions.SubscribeToObservable(tick, FSharpFunc<Unit, Unit>.FromConverter(_ =>
            {
                OnTick(isFirstTick);
                isFirstTick = false;
                return null;
            }));
        }

        void OnTick(bool isFirstTick)
        {
            double now = stopwatch.Elapsed.TotalSeconds;
            // The simulated time starts running at the first tick.
            if (isFirstTick) lastTickSeconds = now;
            targetTime = Math.Min(stopTime, targetTime + (now - lastTickSeconds) * virtualTimeSpeed);
            lastTickSeconds = now;
            lock (stepLock)
            {
                while (system.Time < targetTime && !IsStopTimeReached)
                    simulation.Step();
            }
            TimePointer end = timeLine.SimulationTimePointer;
            FSharpOption<TimePointer> at = primaryTimeCursor.timePointerOpt;
            if (end != null && (isFirstTick || at == null || at.Value.timeIndex != end.timeIndex))
                primaryTimeCursor.MoveTo(end);
            if (IsStopTimeReached && tickSubscription != null)
            {
                tickSubscription.Dispose();
                tickSubscription = null;
                pausedEvent.Trigger(SimulationPausedReason.StopTimeReached);
            }
        }

        /// <summary>
        /// Runs to the stop time in the background, then moves the time cursor to the end and calls
        /// onFinished(false) (on the caller's synchronization context when it has one); a Pause or a
        /// solver failure on the way ends it with onFinished(true).
        /// </summary>
        public void ManualSimulateAsync(FSharpFunc<bool, Unit> onFinished)
        {
            isPauseRequested = false;
            isManualRunning = true;
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                try
                {
                    lock (stepLock)
                    {
                        while (!isPauseRequested && !IsStopTimeReached)
                            simulation.Step();
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Simulation of " + ModelName + " failed at time " + system.Time + ": " + e);
                }
                isManualRunning = false;
                bool endedPaused = !IsStopTimeReached;
                SendOrPostCallback finish = _ =>
                {
                    if (!endedPaused)
                    {
                        primaryTimeCursor.MoveTo(timeLine.SimulationTimePointer);
                        pausedEvent.Trigger(SimulationPausedReason.StopTimeReached);
                    }
                    onFinished.Invoke(endedPaused);
                };
                if (context != null) context.Post(finish, null);
                else finish(null);
            });
        }

        /// <summary>
        /// Stops a running simulation (tick or background run) and raises
        /// PausedEvent(PauseRequested); does nothing when it is not running.
        /// </summary>
        public void Pause()
        {
            bool wasRunning = tickSubscription != null || isManualRunning;
            isPauseRequested = true;
            if (tickSubscription != null)
            {
                tickSubscription.Dispose();
                tickSubscription = null;
            }
            if (wasRunning)
                pausedEvent.Trigger(SimulationPausedReason.PauseRequested);
        }

        /// <summary>
        /// A writable variable of the running system: a new value is written into the system and the
        /// integrator restarts from it.
        /// </summary>
        [Serializable]
        internal sealed class DAEInputValue : InputValue
        {
            internal DAESimulation sim;

            internal DAEInputValue(DAESimulation sim, int varIndex)
            {
                this.sim = sim;
                this.varIndex = varIndex;
                this.value = sim.system[varIndex];
                this.valueEvent = new FSharpEvent<double>();
            }

            internal override double ReadValue()
            {
                value = sim.system[varIndex];
                return value;
            }

            public override void SetValue(double v)
            {
                value = v;
                lock (sim.stepLock)
                {
                    sim.system[varIndex] = v;
                    sim.simulation.ReInit();
                }
                valueEvent.Trigger(v);
            }
        }
    }
}
