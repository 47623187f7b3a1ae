using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Creates simulations that integrate a DAESystem with IDA from startTime to stopTime, with an
    /// output point every outputStep and the relative tolerance relTol.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class IDASimulationFactory : ISimulationFactory
    {
        internal readonly double startTime;
        internal readonly double stopTime;
        internal readonly double outputStep;
        internal readonly double relTol;

        public IDASimulationFactory(double startTime, double stopTime, double outputStep, double relTol)
        {
            this.startTime = startTime;
            this.stopTime = stopTime;
            this.outputStep = outputStep;
            this.relTol = relTol;
        }

        /// <summary>
        /// Initialises the model at startTime, creates its integrator with a consistent initial
        /// condition and calls emit for the initial point.
        /// </summary>
        public ISimulation CreateInitializedSimulation(DAESystem daeSystem, FSharpFunc<Unit, Unit> emit)
        {
            var sim = new IDASimulation(this, daeSystem, emit);
            sim.Initialize();
            return sim;
        }
    }

    /// <summary>
    /// The bridge between a DAESystem and IDA. IDA integrates the states as the ODE
    /// x' = f(t, x) given by the system's residual; the algebraics, outputs and discrete
    /// variables are evaluated by the model functions at the output points and at events.
    /// </summary>
    [Serializable]
    internal sealed class IDASimulation : ISimulation
    {
        internal readonly IDASimulationFactory f;
        internal readonly DAESystem sys;
        internal readonly FSharpFunc<Unit, Unit> emit;
        internal IDA ida;
        internal double[] y, yp;
        /// <summary>Index k of the last output point startTime + k*outputStep.</summary>
        internal long k;
        /// <summary>The time at which the integrator was last (re)started.</summary>
        internal double t0;

        internal IDASimulation(IDASimulationFactory f, DAESystem sys, FSharpFunc<Unit, Unit> emit)
        {
            this.f = f;
            this.sys = sys;
            this.emit = emit;
        }

        internal void Initialize()
        {
            sys.Time = f.startTime;
            sys.UpdateBoundParameters();
            sys.UpdateBoundStartValues();
            sys.InputFun();
            sys.SetZeroCrossingHysteresisTolerances(f.relTol, f.relTol);
            if (sys.UseSymbolicInitialization) sys.FunInitialEquations();
            sys.StorePreValues();
            EvaluateDiscrete();

            y = (double[])sys.States.Clone();
            yp = (double[])sys.StatesDerivatives.Clone();
            var efun = IDAModule.ewt_sv(f.relTol, AbsTol(f.relTol));
            ida = IDAModule.create(sys.FunResidualDelegate, f.startTime, y, yp, efun, new IDADense());
            int ng = sys.Metadata.ZeroCrossingsCount;
            if (ng > 0) IDAModule.root_init(ida, ng, sys.FunZeroCrossingDelegate);
            k = 0;
            Restart();
            emit.Invoke(null);
        }

        /// <summary>
        /// Absolute tolerances: relTol times the state's nominal value, or its start value when
        /// that is smaller and not zero (concentrations such as 1e-7 mol would otherwise be lost
        /// in a nominal of 1).
        /// </summary>
        internal double[] AbsTol(double relTol)
        {
            double[] x = sys.States;
            VarData[][] vd = sys.Metadata.varData;
            VarData[] sv = vd != null && vd.Length > (int)SimVarType.State ? vd[(int)SimVarType.State] : null;
            var atol = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                double nominal = sv != null && i < sv.Length && sv[i] != null && sv[i].attributes != null ? Math.Abs(sv[i].attributes.nominal) : 1.0;
                if (nominal == 0.0) nominal = 1.0;
                double scale = x[i] != 0.0 ? Math.Min(nominal, Math.Abs(x[i])) : nominal;
                atol[i] = relTol * scale;
            }
            return atol;
        }

        /// <summary>
        /// Event iteration at the current time (discrete update until nothing changes), then the
        /// algebraics and outputs of the new state.
        /// </summary>
        internal void EvaluateDiscrete()
        {
            SimulationFun.updateDiscreteSystem(sys);
            sys.FunODE();
            sys.FunAlgebraics();
            SimulationFun.updateContinuousSystem(sys);
        }

        /// <summary>The algebraics and outputs at the current time and states.</summary>
        internal void EvaluateContinuous()
        {
            sys.FunODE();
            sys.FunAlgebraics();
            SimulationFun.updateContinuousSystem(sys);
        }

        /// <summary>
        /// Restarts IDA at the system's time and states, with y' = f(t, y) made consistent by the
        /// initial condition calculation, and stopping at stopTime.
        /// </summary>
        internal void Restart()
        {
            t0 = sys.Time;
            Array.Copy(sys.States, y, y.Length);
            Array.Copy(sys.StatesDerivatives, yp, yp.Length);
            IDAModule.reinit(ida, t0, y, yp);
            if (!double.IsInfinity(f.stopTime)) IDAModule.set_tstop(ida, f.stopTime);
            double tout1 = NextOutputTime();
            if (!TooClose(t0, tout1))
            {
                IDAInitCond.calculate(ida, InitCondOpt.YA_YDP_Init, tout1);
                IDAModule.get_consistent_ic(ida, y, yp);
                Array.Copy(yp, sys.StatesDerivatives, yp.Length);
            }
        }

        internal double NextOutputTime()
        {
            double tout = f.startTime + (k + 1) * f.outputStep;
            return tout >= f.stopTime - 1e-9 * f.outputStep ? f.stopTime : tout;
        }

        /// <summary>tout cannot be integrated to from t (IDA's own test, with some margin).</summary>
        internal static bool TooClose(double t, double tout)
        {
            return Math.Abs(tout - t) <= 10.0 * Constants.UNIT_ROUNDOFF * (Math.Abs(t) + Math.Abs(tout));
        }

        public void Step()
        {
            if (sys.Time >= f.stopTime) return;
            double tout = NextOutputTime();
            while (true)
            {
                double tret = t0;
                // Just restarted at tout (an event there): the system is already at tout.
                bool atTout = TooClose(t0, tout) && ida.nst.n == 0;
                int flag = atTout ? IDAModule.SUCCESS : IDAModule.solve(ida, tout, out tret, y, yp);
                if (flag != IDAModule.ROOT_RETURN)
                {
                    if (!atTout) Array.Copy(y, sys.States, y.Length);
                    sys.Time = tout;
                    // All derivatives zero: the model can no longer change, its division checks may
                    // refuse the algebraics, and the run ends at the stop time with the states reached.
                    try { EvaluateContinuous(); }
                    catch (DivideByZeroException) when (Array.TrueForAll(sys.StatesDerivatives, d => d == 0.0)) { sys.Time = f.stopTime; }
                    break;
                }
                // A zero crossing: the states at the crossing, event iteration, emit, restart.
                Array.Copy(y, sys.States, y.Length);
                sys.Time = tret;
                EvaluateContinuous();
                sys.LastEventTime = tret;
                EvaluateDiscrete();
                emit.Invoke(null);
                Restart();
            }
            k++;
            emit.Invoke(null);
        }

        public void ReInit()
        {
            sys.UpdateBoundParameters();
            EvaluateDiscrete();
            double steps = (sys.Time - f.startTime) / f.outputStep;
            k = (long)Math.Floor(steps + 1e-9);
            Restart();
        }
    }
}
