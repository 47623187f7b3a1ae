using System;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Models.Acidbase.Scr1BasicPH;
using Tortaria.Solvers;
using Tortaria.ViewModels;
using Tortaria.ViewModels.Controls;

namespace Tortaria.Presentation.Acidbase
{
    /// <summary>
    /// Water auto-ionisation page: the beaker run (BasicpH) restarted on every slider drop, and the
    /// curves against pH (Graphs) rerun when the ion product Kw changes with the temperature.
    /// </summary>
    public partial class Page01ViewModel
    {
        /// <summary>
        /// Stop time of a beaker run, in s. The slowest approach to equilibrium is near neutral pH,
        /// where the time constant 1/(k(H+OH)) = 1/(1e7 * 2e-7) = 0.5 s; four of them leave 2 % of
        /// the disturbance.
        /// </summary>
        const double ReactionStopTime = 2.0;

        /// <summary>Beaker size the page opens with: select option "1", the same as SetH1/SetOH1.</summary>
        const double DefaultBeakerSize = 1.0E-6;

        /// <summary>Ion product of water at 37 °C, the other temperature (Temp37).</summary>
        const double Kw37 = 2.5E-14;

        /// <summary>Reaction speed (dH/dt, mol/s) shown as the full scale of the Speed output.</summary>
        const double SpeedScale = 1.0E-6;

        public Page01ViewModel()
        {
            // The beaker run indexes its systems with these infos, so both must come from the
            // models' own metadata.
            this.sysM = BasicpH.SystemMetadata;
            this.sysGrM = Graphs.SystemMetadata;

            this.svi_AbH = sysM.SimVarInfo("H");
            this.svi_AbOH = sysM.SimVarInfo("OH");
            this.svi_AbLogH = sysM.SimVarInfo("logH");
            this.svi_AbLogOH = sysM.SimVarInfo("logOH");
            this.svi_AbpH = sysM.SimVarInfo("pH");
            this.svi_AbpOH = sysM.SimVarInfo("pOH");
            this.svi_derH = sysM.SimVarInfo("derH");
            this.svi_AbHs = sysM.SimVarInfo("Hs");
            this.svi_AbOHs = sysM.SimVarInfo("OHs");
            this.svi_AbKwT = sysM.SimVarInfo("Kw");
            this.svi_finH = sysM.SimVarInfo("finalH");
            this.svi_finOH = sysM.SimVarInfo("finalOH");
            this.svi_finpH = sysM.SimVarInfo("finalpH");

            this.svi_GrH = sysGrM.SimVarInfo("H");
            this.svi_GrOH = sysGrM.SimVarInfo("OH");
            this.svi_GrLogH = sysGrM.SimVarInfo("logH");
            this.svi_GrLogOH = sysGrM.SimVarInfo("logOH");
            this.svi_GrpH = sysGrM.SimVarInfo("pH");
            this.svi_GrpOH = sysGrM.SimVarInfo("pOH");
            this.svi_GrXaxis = sysGrM.SimVarInfo("axisX");
            this.svi_KwT = sysGrM.SimVarInfo("Kw");

            this.outputs = new SimVarInfo[] { svi_AbH, svi_AbOH, svi_AbLogH, svi_AbLogOH, svi_AbpH, svi_AbpOH, svi_derH, svi_finH, svi_finOH, svi_finpH };
            this.stopTime = ReactionStopTime;

            // The first run starts from the model's own start amounts and ion product.
            DAESystem defaults = sysM.NewSystem();
            this.lastValH = defaults[svi_AbHs];
            this.lastValOH = defaults[svi_AbOHs];
            this.bnd_KwT = new BindingInputVariable(defaults[svi_AbKwT], defaults[svi_AbKwT], Kw37);

            this.bnd_AbH = ViewModelUtils.detachedBindingOutputVarNorm(lastValH, 0.0, DefaultBeakerSize);
            this.bnd_AbOH = ViewModelUtils.detachedBindingOutputVarNorm(lastValOH, 0.0, DefaultBeakerSize);
            this.bnd_AbpH = ViewModelUtils.detachedBindingOutputVarNorm(-Math.Log10(lastValH), 0.0, 14.0);
            // No lower limits before the first run has ended (the sliders are locked until then).
            this.bnd_lowerH = ViewModelUtils.detachedBindingOutputVarNorm(0.0, 0.0, DefaultBeakerSize);
            this.bnd_lowerOH = ViewModelUtils.detachedBindingOutputVarNorm(0.0, 0.0, DefaultBeakerSize);
            this.bnd_time = ViewModelUtils.detachedBindingOutputVarNorm(0.0, 0.0, stopTime);
            this.bnd_speed = ViewModelUtils.detachedBindingOutputVarNorm(0.0, -SpeedScale, SpeedScale);

            this.bnd_sliH = new BindingInputVariable(lastValH, 0.0, DefaultBeakerSize);
            this.bnd_sliOH = new BindingInputVariable(lastValOH, 0.0, DefaultBeakerSize);

            this.tgg_Dilution = new ToggleVariable(false);
            // The first run starts at once, so the sliders stay locked until it ends.
            this.tgg_EnableSliders = new ToggleVariable(false);
            this.bnd_show_h = new ToggleVariable(false);

            this.pointH = new ReplaceablePointSource();
            this.pointOH = new ReplaceablePointSource();
            this.pointLogH = new ReplaceablePointSource();
            this.pointLogOH = new ReplaceablePointSource();
            this.pointpH = new ReplaceablePointSource();
            this.pointpOH = new ReplaceablePointSource();
            this.pointfH = new ReplaceablePointSource();
            this.pointfOH = new ReplaceablePointSource();

            this.graphH = new ReplaceableTimePointsData();
            this.graphOH = new ReplaceableTimePointsData();
            this.graphLogH = new ReplaceableTimePointsData();
            this.graphLogOH = new ReplaceableTimePointsData();
            this.graphpH = new ReplaceableTimePointsData();
            this.graphpOH = new ReplaceableTimePointsData();
            this.graphOldOH = new ReplaceableTimePointsData();

            // The curves are rerun whenever the ion product changes (Temp25/Temp37). Their first run
            // goes on in the background while the beaker run is set up.
            ViewModelUtils.manipulateDAESimulation(
                FSharpFunc<Unit, DAESimulation>.FromConverter(_ => simFactory()),
                FSharpFunc<DAESimulation, IDisposable>.FromConverter(sim => recreateGraphicsAfterSim(sim)),
                new BindingInputVariable[] { bnd_KwT });

            // The final markers get their only source here; the live markers are replaced by the
            // run started next.
            InitPoints(lastValH, lastValOH);

            this.triggerNewSimulation = ViewModelUtils.manipulateDAESimulationImmediateChangeManual(
                FSharpFunc<Unit, DAESimulation>.FromConverter(_ => beakerSimFactory()),
                FSharpFunc<DAESimulation, IDisposable>.FromConverter(createGraphicsBeforeStart));
        }

        /// <summary>
        /// A marker fixed at (x, y) read from the given (paused) system.
        /// </summary>
        internal MutablePointSource createMutablePointSource(Tuple<DAESystem, SimVarInfo, SimVarInfo> t)
        {
            return new MutablePointSource(t.Item1, t.Item2, t.Item3);
        }

        /// <summary>
        /// Only the pause at the stop time ends a run; a pause for a restart does not.
        /// </summary>
        internal bool isStopTimeReached(SimulationPausedReason reason)
        {
            return reason.IsStopTimeReached;
        }

        /// <summary>
        /// A plot controller that shows rect once its composition is resolved.
        /// </summary>
        internal IPlotCompositionController createPlotComposition(Range2D rect)
        {
            SetupPlotCompositionController c = new SetupPlotCompositionController();
            c.setup = FSharpFunc<PlotComposition, Unit>.FromConverter(pc =>
            {
                pc.DefaultPlotRectangle = rect;
                pc.Rescale();
                return null;
            });
            return c;
        }
    }
}
