using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Solvers;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase
{
    /// <summary>
    /// The functions the buffers page (Page02ViewModel) hands to the framework.
    /// </summary>
    internal static class Closures
    {
        /// <summary>Puts every beaker back to the amounts it started with.</summary>
        [Serializable]
        internal sealed class ResetGraphs<T> : FSharpFunc<T, Unit>
        {
            internal Page02ViewModel page;

            internal ResetGraphs(Page02ViewModel page) { this.page = page; }

            public override Unit Invoke(T _arg)
            {
                page.resetAll();
                return null;
            }
        }

        /// <summary>Swaps x and y of every point (the titration curve with pH on x).</summary>
        [Serializable]
        internal sealed class InvertPointArray : FSharpFunc<PointArray, PointArray>
        {
            static readonly FSharpFunc<double, FSharpFunc<double, SimPoint>> swap =
                FSharpFunc<double, FSharpFunc<double, SimPoint>>.FromConverter(x => FSharpFunc<double, SimPoint>.FromConverter(y => new SimPoint(y, x)));

            public override PointArray Invoke(PointArray points)
            {
                return ViewModelUtils.pointArrayMapping(swap, points);
            }
        }

        [Serializable]
        internal sealed class InvertSimPoint : FSharpFunc<SimPoint, SimPoint>
        {
            public override SimPoint Invoke(SimPoint p)
            {
                return new SimPoint(p.Y, p.X);
            }
        }

        /// <summary>
        /// Titration pH range of every curve: the models' own start (startTime 2) to pH 12, a point
        /// every 0.01 pH.
        /// </summary>
        internal const double TitrationStartPH = 2.0;
        internal const double TitrationEndPH = 12.0;
        internal const double TitrationStepPH = 0.01;

        /// <summary>
        /// Builds the titration run of a buffer (Ka1 = k, total At = at; for water, whose model has
        /// neither, the two infos are default) and keeps the slope indicator angle at the point bou:
        /// the buffer capacity beta read from the finished run at the point's pH.
        /// </summary>
        [Serializable]
        internal sealed class BufferSimulationCreator : FSharpFunc<Unit, DAESimulation>
        {
            internal Page02ViewModel page;
            internal double k, at;
            internal ReplaceablePointSource bou;
            internal BindingOutputVariable angle;
            internal DAESystemMetadata titc;
            internal SimVarInfo pHn, cB, beta, startTime, ka1, At;

            internal BufferSimulationCreator(Page02ViewModel page, double k, double at, ReplaceablePointSource bou, BindingOutputVariable angle,
                                             DAESystemMetadata titc, SimVarInfo pHn, SimVarInfo cB, SimVarInfo beta, SimVarInfo startTime, SimVarInfo ka1, SimVarInfo At)
            {
                this.page = page; this.k = k; this.at = at; this.bou = bou; this.angle = angle; this.titc = titc;
                this.pHn = pHn; this.cB = cB; this.beta = beta; this.startTime = startTime; this.ka1 = ka1; this.At = At;
            }

            public override DAESimulation Invoke(Unit _arg)
            {
                DAESystem sys = titc.NewSystem();
                if (ka1.metadata != null) sys[ka1] = k;
                if (At.metadata != null) sys[At] = at;
                sys[startTime] = TitrationStartPH;
                DAESimulation sim = ViewModelUtils.createSimulation(sys, TitrationEndPH - TitrationStartPH, TitrationStepPH, 1e-6, new SimVarInfo[] { pHn, cB, beta });
                SimPoint[] curve = null;
                // On the point's changes, at the end of the run and on every change of the plot rectangle.
                Unit update()
                {
                    if (curve == null)
                    {
                        // The curve is read once its run has finished in the background.
                        if (sim.isManualRunning || !sim.IsStopTimeReached) return null;
                        Tuple<SimPoint[], int> r = sim.ReadPoints(sim.GetValueHeader(pHn), sim.GetValueHeader(beta), 0.0, sim.StopTime);
                        curve = new SimPoint[r.Item2];
                        Array.Copy(r.Item1, curve, r.Item2);
                    }
                    SimPoint p = bou.Point;
                    double pH = page.axisPhOhToggle.IsChecked ? p.X : p.Y;
                    int i = (int)Math.Round((pH - TitrationStartPH) / TitrationStepPH);
                    if (i >= 0 && i < curve.Length)
                        angle.SetValue(page.betaAngle(curve[i].Y));
                    return null;
                }
                CommonExtensions.AddToObservable(bou.PointChanged, FSharpFunc<PointSourceChangeType, Unit>.FromConverter(_ => update()));
                CommonExtensions.AddToObservable(sim.PausedEvent, FSharpFunc<SimulationPausedReason, Unit>.FromConverter(_ => update()));
                CommonExtensions.AddToObservable(page.plotRectChanged.Publish, FSharpFunc<Range2D, Unit>.FromConverter(_ => update()));
                return sim;
            }
        }

        /// <summary>Shows the finished titration run as the curve cB (x) against pH (y).</summary>
        [Serializable]
        internal sealed class BufferSimulationDisposer : FSharpFunc<DAESimulation, IDisposable>
        {
            internal ReplaceableTimePointsData gr;
            internal SimVarInfo pHn, cB;

            internal BufferSimulationDisposer(ReplaceableTimePointsData gr, SimVarInfo pHn, SimVarInfo cB)
            {
                this.gr = gr; this.pHn = pHn; this.cB = cB;
            }

            public override IDisposable Invoke(DAESimulation sim)
            {
                gr.TimePointsData = new SimulationTimePointsData(sim, cB, pHn);
                return Reactive.emptyDisposable;
            }
        }

        /// <summary>Writes the value back into the running simulation, which goes on from it.</summary>
        [Serializable]
        internal sealed class RestoreInitialValue : FSharpFunc<Tuple<DAESimulation, SimVarInfo, double>, Unit>
        {
            public override Unit Invoke(Tuple<DAESimulation, SimVarInfo, double> t)
            {
                t.Item1.GetInputValue(t.Item2).Value = t.Item3;
                return null;
            }
        }

        [Serializable]
        internal sealed class PointSourceVisibility : FSharpFunc<PointSourceTraitWithVisibility, Unit>
        {
            internal bool visible;

            internal PointSourceVisibility(bool visible) { this.visible = visible; }

            public override Unit Invoke(PointSourceTraitWithVisibility p)
            {
                p.IsVisible = visible;
                return null;
            }
        }

        [Serializable]
        internal sealed class PrintSimulationState : FSharpFunc<DAESimulation, Unit>
        {
            internal Page02ViewModel page;

            internal PrintSimulationState(Page02ViewModel page) { this.page = page; }

            public override Unit Invoke(DAESimulation sim)
            {
                DAESystem sys = sim.System;
                Utils.dbg(sim.ModelName + " t=" + sys.Time + " pH=" + sys.get_ValueByName("pH")
                          + " H3O.n=" + sys.get_ValueByName("H3O.n") + " OH.n=" + sys.get_ValueByName("OH.n"));
                return null;
            }
        }

        /// <summary>
        /// Adds val moles to the amount varName of a running simulation, which goes on from the new
        /// amount.
        /// </summary>
        [Serializable]
        internal class AddAcidImpulse : FSharpFunc<DAESimulation, Unit>
        {
            internal string varName;
            internal double val;

            internal AddAcidImpulse(string varName, double val) { this.varName = varName; this.val = val; }

            public override Unit Invoke(DAESimulation sim)
            {
                InputValue amount = sim.GetInputValue(varName);
                amount.Value = amount.Value + val;
                return null;
            }
        }

        [Serializable]
        internal sealed class AddBaseImpulse : AddAcidImpulse
        {
            internal AddBaseImpulse(string varName, double val) : base(varName, val) { }
        }
    }
}
