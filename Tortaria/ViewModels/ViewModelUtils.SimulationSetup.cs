using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Solvers;

namespace Tortaria.ViewModels
{
    public static partial class ViewModelUtils
    {
        /// <summary>
        /// A simulation of sys from startTime to stopTime, output every outputStep, recording the
        /// given variables.
        /// </summary>
        public static DAESimulation createSimulationWithStart(DAESystem sys, double startTime, double stopTime, double outputStep, double tolerance, IEnumerable<SimVarInfo> recorded)
        {
            return new DAESimulation(sys, startTime, stopTime, outputStep, tolerance, recorded);
        }

        /// <summary>The same, starting at time 0.</summary>
        public static DAESimulation createSimulation(DAESystem sys, double stopTime, double outputStep, double tolerance, IEnumerable<SimVarInfo> recorded)
        {
            return createSimulationWithStart(sys, 0.0, stopTime, outputStep, tolerance, recorded);
        }

        /// <summary>Writes each input variable's value into the system before it starts.</summary>
        public static void initInputVarsBeforeStart(DAESystem sys, IEnumerable<Tuple<BindingInputVariable, SimVarInfo>> inputs)
        {
            foreach (Tuple<BindingInputVariable, SimVarInfo> t in inputs)
                sys[t.Item2] = t.Item1.Value;
        }

        /// <summary>An output variable driven by the simulation's value of svi.</summary>
        public static BindingOutputVariable attachedBindingOutputVarNorm(SimStore sim, SimVarInfo svi, double initVal, double minNorm, double maxNorm)
        {
            var v = new BindingOutputVariable(initVal, minNorm, maxNorm);
            v.AttachSource(sim.GetValueCursor(svi).ValueEvent, initVal);
            return v;
        }

        /// <summary>
        /// Starts the simulation on a tick that never fires, so it stays at the start point its
        /// constructor initialised and recorded (the time cursor points there): cursors and the
        /// system read defined start values. The caller pauses it next.
        /// </summary>
        public static void startWithoutTicks(DAESimulation sim)
        {
            sim.Simulate(Reactive.emptyObservable<Unit>());
        }

        /// <summary>Runs a paused simulation again from its current state on the rendering tick.</summary>
        public static void resimulate(DAESimulation sim)
        {
            sim.Simulate(ViewService.Instance.RenderingTick);
        }

        /// <summary>An output variable set only by code.</summary>
        public static BindingOutputVariable detachedBindingOutputVarNorm(double value, double minNorm, double maxNorm)
        {
            return new BindingOutputVariable(value, minNorm, maxNorm);
        }
    }
}
