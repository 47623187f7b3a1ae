/*
 * Checks the view-model layer. It starts with value types (Range, Range2D, PointArray), the
 * normalised binding of an input variable, and a point source that can be swapped and remapped,
 * then drives the same pieces with live simulations. The rule tests involve no simulation. The
 * simulation tests start runs through ViewModelUtils, advance them by firing the static rendering
 * tick by hand, and observe outputs, point sources and pause reports through list observers. The
 * last test installs a context that runs posted completions inline, so the worker that finishes a
 * run also signals the test.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Threading;
using Tortaria.Common;
using Tortaria.Controls.ViewAbstraction;
using Tortaria.Models.Acidbase.Scr1BasicPH;
using Tortaria.Solvers;
using Tortaria.ViewModels;
using Xunit;
using Range = Tortaria.Common.Range;

namespace Tests
{
    public class ViewModelRuleTests
    {
        /// <summary>
        /// Empty has minimum +infinity and maximum -infinity, so a union with any real range takes
        /// that range's bounds.
        /// </summary>
        static readonly Range Empty = new Range(double.PositiveInfinity, double.NegativeInfinity);

        [Fact]
        public void RangeUnionIntersectionAndEmptiness()
        {
            Range r = Empty;
            Assert.True(r.IsEmpty);
            // Union changes r itself, and the asserts compare ranges by value.
            r.Union(new Range(2, 3));
            Assert.Equal(new Range(2, 3), r);
            r.Union(Empty);
            r.Union(new Range(5, 4));          // inverted: empty, changes nothing
            Assert.Equal(new Range(2, 3), r);
            // Union keeps the smaller minimum and the larger maximum: (2,3) with (-1,2.5) gives
            // (-1,3).
            r.Union(new Range(-1, 2.5));
            Assert.Equal(new Range(-1, 3), r);

            Assert.Equal(new Range(1, 2), Range.Intersection(new Range(0, 2), new Range(1, 5)));
            // Disjoint ranges intersect to an empty range.
            Assert.True(Range.Intersection(new Range(0, 1), new Range(2, 3)).IsEmpty);
            // Ends within 0.1 count as equal, so ends 0.05 apart pass and ends 0.2 apart fail.
            Assert.True(new Range(0, 1).IsEqualWithEpsilon(new Range(0.05, 1.05), 0.1, 0.0));
            Assert.False(new Range(0, 1).IsEqualWithEpsilon(new Range(0.2, 1.2), 0.1, 0.0));

            // a rectangle empty in one dimension covers no area but is not Empty
            Range2D half = new Range2D(new Range(0, 1), Empty);
            Assert.False(half.IsEmpty);
            Assert.True(half.IsEmptyInADimension);
            // The x ranges 1–4 and 5–6 do not overlap, so the intersection is empty in x even
            // though y overlaps over 2–6.
            Assert.True(Range2D.IntersectionIn2D(new Range2D(1, 4, 2, 6), new Range2D(5, 6, 0, 10)).IsEmptyInADimension);
        }

        [Fact]
        public void PointArrayBoundsCoverCountAndSkipNaN()
        {
            var pts = new[] { new SimPoint(1, 5), new SimPoint(double.NaN, -2), new SimPoint(3, double.NaN), new SimPoint(100, 100) };
            // Only the first 3 points count, so (100,100) lies outside the bounds. NaN coordinates
            // are skipped per axis, so x spans 1–3 and y spans -2–5.
            var pa = new PointArray(pts, 3);
            Assert.Equal(new Range2D(1, 3, -2, 5), pa.BoundingRange2D());
            Assert.Equal(new Range(-2, 5), pa.BoundingRangeY());
            // An empty PointArray gives the empty rectangle.
            Assert.True(PointArray.Empty.BoundingRange2D().IsEmpty);
        }

        [Fact]
        public void NormValueClampsOnlyWhenStrict()
        {
            // The arguments act as value 25, minimum 10 and maximum 20, so the norm is (25-10)/10
            // = 1.5, clamped to 1.
            var v = new BindingInputVariable(25, 10, 20);
            Assert.Equal(1.0, v.NormValue);                       // strict by default
            // A value of 5 maps to -0.5, and the strict norm clamps it to 0 until negatives are
            // allowed.
            v.Value = 5;
            Assert.Equal(0.0, v.NormValue);
            v.AllowNegativeNorm = true;
            Assert.Equal(-0.5, v.NormValue);
            // A value of -100 maps to (-100-10)/10 = -11. The strict norm clamps this to -1, and
            // turning strictness off gives -11.
            v.Value = -100;
            Assert.Equal(-1.0, v.NormValue);
            v.StrictNorm = false;
            Assert.Equal(-11.0, v.NormValue);

            v.NormValue = 0.5;                                    // inverse mapping
            Assert.Equal(15.0, v.Value);
        }

        /// <summary>
        /// A point source whose point and change events the test sets directly.
        /// </summary>
        class FixedPoint : PointSource
        {
            public SimPoint P;
            public FSharpEvent<PointSourceChangeType> Ev = new FSharpEvent<PointSourceChangeType>();
            public override SimPoint Point => P;
            public override bool IsVisible { get; set; }
            public override IObservable<PointSourceChangeType> PointChanged => Ev.Publish;
        }

        [Fact]
        public void ReplaceablePointSourceMapsSwapsAndForwards()
        {
            var rps = new ReplaceablePointSource();
            var changes = new List<PointSourceChangeType>();
            // Subscribing before any inner source is set records every forwarded change.
            rps.PointChanged.Subscribe(Observer(changes));
            var inner = new FixedPoint { P = new SimPoint(7, 1e-7) };
            rps.PointSource = inner;
            Assert.Equal(new SimPoint(7, 1e-7), rps.Point);
            rps.SetMapping(FSharpFunc<SimPoint, SimPoint>.FromConverter(p => new SimPoint(p.Y, p.X)));
            Assert.Equal(new SimPoint(1e-7, 7), rps.Point);
            rps.UnsetMapping();
            inner.Ev.Trigger(PointSourceChangeType.PointChanged);
            rps.PointSource = new FixedPoint();                   // the old inner is no longer forwarded
            inner.Ev.Trigger(PointSourceChangeType.PointChanged);
            rps.IsVisible = false;
            // The five PointChanged reports match the source being set twice, the mapping being
            // set and unset, and the one inner trigger that was forwarded.
            Assert.Equal(5, changes.FindAll(c => c.IsPointChanged).Count);
            // Only the IsVisible assignment raises a visibility change.
            Assert.Single(changes, c => c.IsVisibilityChanged);
        }

        internal static IObserver<T> Observer<T>(List<T> into)
        {
            return new ListObserver<T>(into);
        }

        class ListObserver<T> : IObserver<T>
        {
            readonly List<T> into;
            public ListObserver(List<T> into) { this.into = into; }
            public void OnNext(T value) { into.Add(value); }
            /// <summary>
            /// Errors are rethrown so that a faulting observable fails the test.
            /// </summary>
            public void OnError(Exception error) { throw error; }
            public void OnCompleted() { }
        }
    }

    /// <summary>
    /// The view models over running simulations of the Page01 models (BasicpH beaker, Graphs
    /// curves), driven as the front end drives them: UnityTickProvider ticks through
    /// UnityViewServiceImpl.
    /// </summary>
    public class ViewModelSimulationTests
    {
        static readonly DAESystemMetadata AbM = BasicpH.SystemMetadata;
        static readonly DAESystemMetadata GrM = Graphs.SystemMetadata;

        static DAESimulation Beaker(double stopTime)
        {
            var outputs = new[] { AbM.SimVarInfo("H"), AbM.SimVarInfo("OH"), AbM.SimVarInfo("pH") };
            // The system comes from the metadata's NewSystem, and the run is created through the
            // view-model helper with outputs H, OH and pH.
            return ViewModelUtils.createSimulationWithStart(AbM.NewSystem(), 0.0, stopTime, 0.01, 1e-9, outputs);
        }

        static void Tick()
        {
            // The sleep gives each tick real elapsed time to turn into virtual time.
            Thread.Sleep(10);
            UnityTickProvider.ProvideTick(null);
        }

        [Fact]
        public void TicksMoveAttachedOutputsAndPointSourcesUntilStopTime()
        {
            // The tests fire the rendering tick of the static ViewService.Instance, which must be
            // set up first.
            UnityViewServiceImpl.EnsureServiceInstance();
            Assert.IsType<UnityViewServiceImpl>(ViewService.Instance);
            SimVarInfo sviH = AbM.SimVarInfo("H"), svipH = AbM.SimVarInfo("pH");
            DAESimulation sim = Beaker(2.5);
            sim.VirtualTimeSpeed = 2.0;                           // a tick (>= 10 ms) is >= 2 output steps, well inside the transient
            // Value holds raw H, as the final check against finalH shows.
            var bH = ViewModelUtils.attachedBindingOutputVarNorm(sim, sviH, 0.0, 0.0, 1e-6);
            // The inner source reads (pH, H) from the simulation, and the wrapper lets the test
            // observe its PointChanged reports.
            var point = new ReplaceablePointSource { PointSource = new SimulationPointSource(sim, svipH, sviH) };
            var pointChanges = new List<PointSourceChangeType>();
            point.PointChanged.Subscribe(ViewModelRuleTests.Observer(pointChanges));
            var paused = new List<SimulationPausedReason>();
            sim.PausedEvent.Subscribe(ViewModelRuleTests.Observer(paused));

            // As in the solver tests, the first tick after Simulate only starts the clock, so each
            // tick in the loop advances time.
            sim.Simulate(ViewService.Instance.RenderingTick);
            Tick();
            var seen = new List<double>();
            for (int i = 0; i < 5; i++)
            {
                Tick();
                seen.Add(bH.Value);
                Assert.Equal(sim.System[svipH], point.Point.X, 12);     // polled between ticks: the current (pH, H)
                Assert.Equal(sim.System[sviH], point.Point.Y, 1e-20);
            }
            // H starts above equilibrium, so it falls strictly each tick, from 1e-6 toward about
            // 9.11e-7.
            for (int i = 1; i < seen.Count; i++)
                Assert.True(seen[i] < seen[i - 1]);                     // excess H reacts away, tick by tick
            // At least one change was reported for each polled tick.
            Assert.True(pointChanges.Count >= 5);

            sim.Pause();                                                // as Page03 on slider catch
            // While paused, a tick leaves the bound value unchanged.
            double heldAt = bH.Value;
            Tick();
            Assert.Equal(heldAt, bH.Value);
            // resimulate resumes the paused run. A speed of 100 lets it reach 2.5 in a few ticks,
            // and the 200-tick cap keeps a stuck run from looping forever.
            ViewModelUtils.resimulate(sim);
            sim.VirtualTimeSpeed = 100.0;
            for (int i = 0; i < 200 && paused.Count < 2; i++) Tick();
            // The pause is reported once for the request and once at the stop time, in that order.
            Assert.Equal(new[] { SimulationPausedReason.PauseRequested, SimulationPausedReason.StopTimeReached }, paused);
            // The end state is the equilibrium H*OH = Kw from H = 1e-6, OH = 1e-7.
            double d = 1e-6 - 1e-7, finalH = d / 2 + Math.Sqrt(d * d + 4e-14) / 2;
            // With d = 9e-7, finalH ≈ 9.10977e-7.
            Assert.Equal(finalH, bH.Value, 1e-10);
        }

        [Fact]
        public void ThrowawaySimulationGivesStartValues()
        {
            DAESimulation sim = Beaker(0.001);
            // The run starts without a tick source, so after the immediate Pause the system still
            // holds its start values.
            ViewModelUtils.startWithoutTicks(sim);
            sim.Pause();
            // The marker reads (pH, H) straight from the system: pH 6 and H 1e-6.
            var marker = new MutablePointSource(sim.System, AbM.SimVarInfo("pH"), AbM.SimVarInfo("H"));
            Assert.Equal(6.0, marker.Point.X, 9);
            Assert.Equal(1e-6, marker.Point.Y, 15);
            Assert.Equal(1e-6, sim.GetValueCursor(AbM.SimVarInfo("H")).Value, 15);
        }

        [Fact]
        public void UserInputRestartsCurveRunAndReplacesRecordedCurve()
        {
            var completions = new InlineContext();                      // completions run on the worker
            // Completions posted by the run reach InlineContext.Post, which runs each one and then
            // releases Done.
            SynchronizationContext.SetSynchronizationContext(completions);
            SimVarInfo x = GrM.SimVarInfo("axisX"), oh = GrM.SimVarInfo("OH"), kw = GrM.SimVarInfo("Kw");
            var bKw = new BindingInputVariable(1e-14, 1e-14, 2.5e-14);
            var graph = new ReplaceableTimePointsData();
            // Before a source is attached, the replaceable data yields no points.
            Assert.Equal(0, graph.ReadPoints(graph.TimeRange).Count); // nothing before the run ends
            // The first function builds a fresh system with Kw taken from bKw and a 0 to 4 run
            // that records axisX and OH. The second hands each new run to the graph. The array
            // lists the inputs whose change triggers a new run.
            ViewModelUtils.manipulateDAESimulation(
                FSharpFunc<Unit, DAESimulation>.FromConverter(_ =>
                {
                    DAESystem sys = GrM.NewSystem();
                    ViewModelUtils.initInputVarsBeforeStart(sys, new[] { Tuple.Create(bKw, kw) });
                    return ViewModelUtils.createSimulationWithStart(sys, 0.0, 4.0, 0.01, 1e-6, new[] { x, oh });
                }),
                FSharpFunc<DAESimulation, IDisposable>.FromConverter(sim =>
                {
                    graph.TimePointsData = new SimulationTimePointsData(sim, x, oh);
                    return Reactive.emptyDisposable;
                }),
                new[] { bKw });
            // Waits up to 30 s for the first run's completion.
            Assert.True(completions.Done.Wait(30000));
            PointArray curve = graph.ReadPoints(graph.TimeRange);
            Assert.Equal(new Range(0, 4), graph.TimeRange);
            // Steps of 0.01 over 0 to 4 give 401 points, and Count equals the array length here.
            Assert.Equal(401, curve.Count);
            Assert.Equal(curve.Count, curve.Points.Length);
            Assert.Equal(7.0, curve.Points[200].X, 9);                // x = pH from 5 to 9
            Assert.Equal(1e-7, curve.Points[200].Y, 15);              // OH = Kw/H

            bKw.Value = 2.5e-14;                                       // the user picks 37 degrees
            // Changing bKw builds and runs a new simulation, and Done is released again when that
            // run completes.
            Assert.True(completions.Done.Wait(30000));
            curve = graph.ReadPoints(graph.TimeRange);
            // At pH 7, H = 1e-7, so OH = 2.5e-14 / 1e-7 = 2.5e-7.
            Assert.Equal(2.5e-7, curve.Points[200].Y, 15);
        }

        /// <summary>
        /// Runs a posted completion at once, on the worker, and tells its end: the first run's
        /// completion subscribes to the inputs only after it has handed the graphics on.
        /// </summary>
        sealed class InlineContext : SynchronizationContext
        {
            /// <summary>
            /// Starting at zero means each Wait consumes exactly one finished completion, so the
            /// second Wait waits for the new run rather than the first one.
            /// </summary>
            public readonly SemaphoreSlim Done = new SemaphoreSlim(0);
            public override void Post(SendOrPostCallback d, object state) { d(state); Done.Release(); }
        }
    }
}
