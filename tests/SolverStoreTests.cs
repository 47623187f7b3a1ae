/*
 * Tests a differential-algebraic simulation from run to readout. Each test builds a model system,
 * runs it either to its end or on hand-fired ticks, then reads back the live system, the value
 * cursors and the recorded point store. RunToEnd blocks the test thread until the asynchronous run
 * reports its end, so the assertions see a finished state. The store tests then check sampling
 * every 0.01 of time, the merging of constant runs and time-window lookup. Smaller tests cover
 * input values, the text form of a trace, and variable lookup by info and by name.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Models.Acidbase.Scr1BasicPH;
using Tortaria.Solvers;
using Xunit;

namespace Tests
{
    public class SolverStoreTests
    {
        /// <summary>
        /// SimVarInfo looks up a variable by name; for an unknown name it throws
        /// KeyNotFoundException, as the last test shows.
        /// </summary>
        static readonly SystemMetadata BasicM = BasicpH.SystemMetadata;
        static readonly SystemMetadata GraphsM = Graphs.SystemMetadata;

        /// <summary>
        /// Runs from time 0 to stopTime, recording every 0.01 of time (a 0 to 4 run yields 401
        /// points), and records only the named outputs.
        /// </summary>
        static DAESimulation Basic(double stopTime, params string[] outputs)
        {
            return new DAESimulation(new BasicpH(), 0.0, stopTime, 0.01, 1e-9, outputs.Select(BasicM.SimVarInfo).ToArray());
        }

        /// Runs ManualSimulateAsync with no synchronization context and waits for its report.
        static bool RunToEnd(DAESimulation sim)
        {
            // Without a context, the end report is not posted back through a context that belongs
            // to this thread, which blocks on done below.
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                // The callback's argument tells whether the run ended paused. It stays null until
                // the report arrives, and .Value is read only after the wait has succeeded.
                bool? endedPaused = null;
                var done = new ManualResetEventSlim();
                // FromConverter wraps the lambda as an F# function, and returning null gives the
                // F# unit value.
                sim.ManualSimulateAsync(FSharpFunc<bool, Unit>.FromConverter(p => { endedPaused = p; done.Set(); return null; }));
                // The 60-second cap makes a run that never reports fail an assertion instead of
                // hanging the test.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "ManualSimulateAsync did not report its end");
                return endedPaused.Value;
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        [Fact]
        public void BasicpHRunsToItsAnalyticEndState()
        {
            var sim = Basic(2.0, "H", "OH", "finalH", "finalOH", "pH", "finalpH");
            // False means the run reached its stop time instead of ending paused.
            Assert.False(RunToEnd(sim));
            Assert.Equal(2.0, sim.System.Time, 9);
            DAESystem sys = sim.System;
            double finalH = sys.get_Value(BasicM.SimVarInfo("finalH"));
            double finalOH = sys.get_Value(BasicM.SimVarInfo("finalOH"));
            // Hs 1e-6, OHs 1e-7, Kw 1e-14: finalH = (Hs-OHs)/2 + sqrt((Hs-OHs)^2+4Kw)/2
            Assert.Equal(9.10977e-7, finalH, 1e-11);
            // Because H*OH = Kw, finalOH = 1e-14 / 9.10977e-7 ≈ 1.0977e-8.
            Assert.Equal(1e-14 / finalH, finalOH, 1e-20);
            double h = sys.get_Value(BasicM.SimVarInfo("H")), oh = sys.get_Value(BasicM.SimVarInfo("OH"));
            // The integrated state only approaches the equilibrium, so H and OH are compared with
            // relative tolerances of 1e-4 and 1e-3.
            Assert.Equal(finalH, h, finalH * 1e-4);
            Assert.Equal(finalOH, oh, finalOH * 1e-3);
            // the cursor stands at the end and reads the recorded end values
            Assert.Equal(h, sim.GetValueCursor(BasicM.SimVarInfo("H")).Value, 1e-20);
            Assert.Equal(oh, sim.GetValueCursor(BasicM.SimVarInfo("OH")).Value, 1e-20);
            Assert.Equal(sys.get_Value(BasicM.SimVarInfo("finalpH")), sim.GetValueCursor(BasicM.SimVarInfo("pH")).Value, 1e-3);
            // Lookup by name returns exactly the value read through the info object.
            Assert.Equal(h, sys.get_ValueByName("H"));
        }

        [Fact]
        public void GraphsRecordsPH5To9WithHAsTenToMinusPH()
        {
            var outputs = new[] { "H", "pH", "axisX", "logH" }.Select(GraphsM.SimVarInfo).ToArray();
            var sim = new DAESimulation(new Graphs(), 0.0, 4.0, 0.01, 1e-6, outputs);
            Assert.False(RunToEnd(sim));
            // Item1 is the point array and Item2 the count of valid points. For axisX, the Y
            // values run from 5 at the start to 9 at the end.
            var pts = sim.ReadAllPoints(sim.GetValueHeader("axisX"));
            // Steps of 0.01 from 0 to 4 give 400 intervals, so 401 points means none were merged.
            Assert.Equal(401, pts.Item2);
            Assert.Equal(5.0, pts.Item1[0].Y, 9);
            Assert.Equal(9.0, pts.Item1[400].Y, 9);
            // With two headers, each point takes X from pH and Y from H within the time window.
            // The loop checks H = 10^-pH for every point, for example pH 7 gives H 1e-7, with a
            // relative tolerance of 1e-9.
            var hs = sim.ReadPoints(sim.GetValueHeader("pH"), sim.GetValueHeader("H"), 0.0, 4.0);
            Assert.True(hs.Item2 >= 401);
            for (int i = 0; i < hs.Item2; i++)
                Assert.Equal(Math.Pow(10, -hs.Item1[i].X), hs.Item1[i].Y, hs.Item1[i].Y * 1e-9);
            // logH is the negated alias of pH, in the store and in the system
            var logH = sim.ReadAllPoints(sim.GetValueHeader("logH"));
            // Index 123 is an arbitrary sample, and the alias holds exactly the negated stored
            // value there.
            Assert.Equal(-pts.Item1[123].Y, logH.Item1[123].Y);
            // At the end the cursor stands at pH 9, so logH reads -9.
            Assert.Equal(-9.0, sim.GetValueCursor(GraphsM.SimVarInfo("logH")).Value, 9);
            Assert.Equal(-sim.System.get_Value(GraphsM.SimVarInfo("pH")), sim.System.get_ValueByName("logH"));
        }

        [Fact]
        public void InputValueChangesTheStateTheRunContinuesFrom()
        {
            var sim = Basic(2.0, "H", "OH");
            // The input starts at the model's initial H of 1e-6, and writing its Value sets the
            // state the run starts from.
            InputValue h = sim.GetInputValue(BasicM.SimVarInfo("H"));
            Assert.Equal(1e-6, h.Value);
            h.Value = 2e-6;                      // an acid impulse into the beaker
            Assert.False(RunToEnd(sim));
            // The same equilibrium formula with H raised: d = 1.9e-6 and sqrt(3.61e-12 + 4e-14) ≈
            // 1.9105e-6, so H ends near 1.9052e-6.
            double d = 2e-6 - 1e-7, expected = d / 2 + Math.Sqrt(d * d + 4e-14) / 2;
            Assert.Equal(expected, sim.System.get_Value(BasicM.SimVarInfo("H")), expected * 1e-4);
            // After the run the input reads the system's current H, not the 2e-6 that was written.
            Assert.Equal(sim.System.get_Value(BasicM.SimVarInfo("H")), h.Value);
        }

        [Fact]
        public void SimulateOnTicksPausesAtStopTimeReached()
        {
            // A speed of 1e6 turns the 20 ms sleep below into far more virtual time than the 0.05
            // run needs, so the second tick reaches the stop time.
            var sim = Basic(0.05, "H", "OH");
            sim.VirtualTimeSpeed = 1e6;
            // The test fires ticks by hand through this event.
            var tick = new FSharpEvent<Unit>();
            var reasons = new System.Collections.Generic.List<SimulationPausedReason>();
            var hs = new System.Collections.Generic.List<double>();
            // Both handlers record into lists so that the order and number of pause reports and
            // cursor updates can be asserted.
            CommonExtensions.AddToObservable(sim.PausedEvent, FSharpFunc<SimulationPausedReason, Unit>.FromConverter(r => { reasons.Add(r); return null; }));
            CommonExtensions.AddToObservable(sim.GetValueCursor(BasicM.SimVarInfo("H")).ValueEvent, FSharpFunc<double, Unit>.FromConverter(v => { hs.Add(v); return null; }));
            sim.Simulate(tick.Publish);
            tick.Trigger(null);                  // the first tick starts the clock
            Assert.Equal(0.0, sim.System.Time);
            Assert.Empty(reasons);
            // The sleep lets wall time pass so that the next tick has elapsed time to convert into
            // virtual time.
            Thread.Sleep(20);
            tick.Trigger(null);
            Assert.Equal(0.05, sim.System.Time, 12);
            Assert.Equal(new[] { SimulationPausedReason.StopTimeReached }, reasons);
            // The cursor event fired twice: once with the start value 1e-6 and once with the end
            // value.
            Assert.Equal(new[] { 1e-6, sim.System.get_Value(BasicM.SimVarInfo("H")) }, hs);
            tick.Trigger(null);                  // paused: the tick no longer reaches it
            Assert.Single(reasons);
            sim.Pause();                         // already paused: no second report
            Assert.Single(reasons);
        }

        [Fact]
        public void EqualRunsAreCompressedToTheirEnds()
        {
            // Kw is constant in the model, so the test writes it by hand and saves one sample at
            // each of nine times.
            var sim = Basic(1.0, "Kw");
            var kwInfo = BasicM.SimVarInfo("Kw");
            // t=0 is recorded at creation; the store records whatever the system holds
            double[] kws = { 1e-14, 1e-14, 1e-14, 1e-14, 1e-14, 2e-14, 2e-14, 2e-14, 3e-14 };
            for (int i = 0; i < kws.Length; i++)
            {
                // Each pass sets Kw and saves a sample at 0.01*(i+1), giving samples at 0.01 to
                // 0.09 after the record at t=0.
                sim.System.set_Value(kwInfo, kws[i]);
                sim.SaveValues(0.01 * (i + 1));
            }
            var pts = sim.ReadAllPoints(sim.GetValueHeader("Kw"));
            // 6 equal values: a constant run, its first and last point; 3 equal values (below the
            // run length) stay point by point; the last value is the open tail
            var expected = new[] { (0.0, 1e-14), (0.05, 1e-14), (0.06, 2e-14), (0.07, 2e-14), (0.08, 2e-14), (0.09, 3e-14) };
            // Times 0 to 0.05 hold six 1e-14 values, kept as 0.0 and 0.05. Times 0.06 to 0.08 hold
            // 2e-14, all three kept. Time 0.09 holds 3e-14. That makes six points.
            Assert.Equal(expected.Length, pts.Item2);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].Item1, pts.Item1[i].X, 12);
                Assert.Equal(expected[i].Item2, pts.Item1[i].Y);
            }
            // a window inside the constant run gives its bracketing points once each
            var part = sim.ReadPoints(sim.GetValueHeader("Kw"), 0.02, 0.03);
            // The window 0.02 to 0.03 lies inside the merged run, so the read returns its two
            // stored ends, both 1e-14.
            Assert.Equal(2, part.Item2);
            Assert.All(part.Item1.Take(2), p => Assert.Equal(1e-14, p.Y));
        }

        [Fact]
        public void TimeLineIntervalBracketsTheRequestedSpan()
        {
            var sim = Basic(1.0, "H");
            RunToEnd(sim);
            TimeLine tl = sim.TimeLine;
            // The interval widens to recorded times: 0.255 goes down to 0.25 and 0.505 goes up to
            // 0.51.
            var iv = tl.FindTimeInterval(0.255, 0.505).Value;
            Assert.Equal(0.25, iv.Item1.Time, 9);
            Assert.Equal(0.51, iv.Item2.Time, 9);
            // A run to 1.0 in steps of 0.01 ends at index 100, the 101st recorded time.
            Assert.Equal(100, tl.SimulationTimePointer.TimeIndex);
            // Spans wholly after the end or before the start give None rather than a clamped
            // interval.
            Assert.True(FSharpOption<Tuple<TimePointer, TimePointer>>.get_IsNone(tl.FindTimeInterval(1.5, 2.0)));
            Assert.True(FSharpOption<Tuple<TimePointer, TimePointer>>.get_IsNone(tl.FindTimeInterval(-2.0, -1.0)));
            var pts = sim.ReadPoints(sim.GetValueHeader("H"), 0.255, 0.505);
            // Reading the same window returns the points between the bracketing indices inclusive:
            // 51 - 25 + 1 = 27.
            Assert.Equal(iv.Item2.TimeIndex - iv.Item1.TimeIndex + 1, pts.Item2);
        }

        [Fact]
        public void TraceWritesNullsAmongItsValues()
        {
            var trace = new Tortaria.Common.Utils.Trace();
            // TraceAll is static, so the finally block resets it for later tests.
            Tortaria.Common.Utils.Trace.TraceAll = true;
            try
            {
                trace.Add<object>(null);
                trace.Add(Tuple.Create(0.5, (object)null));
                trace.Add(new object[] { null, 1.5 });
            }
            finally { Tortaria.Common.Utils.Trace.TraceAll = false; }
            var sb = new System.Text.StringBuilder();
            trace.AppendPreciseString(sb);
            // Each null prints as <null>. The tuple's second item goes on its own indented line,
            // and the trailing newline leaves an empty last element after Split.
            Assert.Equal(new[] { "<null>", "(0.5", "  ,<null>)", "[| <null>, 1.5 |]", "" }, sb.ToString().Split(Environment.NewLine));
        }

        [Fact]
        public void VariablesByInfoAndByNameBelongToOneModel()
        {
            var sys = new BasicpH();
            var hs = BasicM.SimVarInfo("Hs");
            // Setting through the info object is seen by the name lookup and by position 2 of
            // Parameters alike.
            sys.set_Value(hs, 2e-6);
            Assert.Equal(2e-6, sys.get_ValueByName("Hs"));
            Assert.Equal(2e-6, sys.Parameters[2]);
            // A BasicpH system rejects an info from the Graphs metadata, even though both models
            // have a Kw.
            Assert.Throws<ArgumentException>(() => sys.get_Value(GraphsM.SimVarInfo("Kw")));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => BasicM.SimVarInfo("noSuchVar"));
            // setting a negated alias stores the negated value in its variable
            sys.set_Value(BasicM.SimVarInfo("pH"), 6.5);
            // Setting pH to 6.5 leaves logH holding -6.5.
            Assert.Equal(-6.5, sys.get_ValueByName("logH"));
        }
    }
}
