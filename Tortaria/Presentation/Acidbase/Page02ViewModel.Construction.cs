using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Models.Acidbase.Scr2Buffers;
using Tortaria.Solvers;
using Tortaria.ViewModels;
using Tortaria.ViewModels.Controls;

namespace Tortaria.Presentation.Acidbase
{
   /// <summary>
   /// Buffers page: a beaker of water (Water) and four buffer beakers (Buffers) run side by side,
   /// each with its titration curve (WaterTitc, BuffersTitc); an added acid or base goes into every
   /// beaker at once.
   /// </summary>
   public partial class Page02ViewModel
   {
      /// <summary>Histidine (imidazole group): pKa 6.0. Lactic acid: pKa 3.86.</summary>
      const double HistidineKa = 1.0E-6;
      const double LactateKa = 1.38E-4;
      /// <summary>Total buffer of the beakers "1" and "2", in mol/L (1 and 2 mM).</summary>
      const double Total1 = 1.0E-3;
      const double Total2 = 2.0E-3;

      /// <summary>Curves shown at once; showing one more hides the one shown longest.</summary>
      const int ShownCurvesCount = 3;

      /// <summary>The plot's rectangle, when the plot is handed in and on every change: the slope indicators follow it.</summary>
      internal readonly FSharpEvent<Range2D> plotRectChanged = new FSharpEvent<Range2D>();

      /// <summary>Simulated seconds per real second of the beaker runs.</summary>
      const double SimulationSpeed = 1.0;

      /// <summary>
      /// The rectangle of a curve: cB from -2e-4 mol/L to the total buffer + 2e-4, the pH from the
      /// titration start to its end.
      /// </summary>
      const double CurveMarginCB = 2.0E-4;

      /// <summary>The add dialog's amounts are in µmol; the beakers count mol.</summary>
      const double DialogAmountUnit = 1.0E-6;

      public Page02ViewModel()
      {
         axisPhOhToggle = new ToggleVariable(false);
         shownCurves = new CircularQueue(ShownCurvesCount);
         simulationSpeed = SimulationSpeed;

         SetupPlotCompositionController pcc = new SetupPlotCompositionController();
         pcc.setup = FSharpFunc<PlotComposition, Unit>.FromConverter(pc =>
         {
            myPcp = pc;
            CommonExtensions.AddToObservable(pc.plotRectChangedEvent.Publish, FSharpFunc<Range2D, Unit>.FromConverter(r => { plotRectChanged.Trigger(r); return null; }));
            setPlotComposition(axisPhOhToggle.IsChecked);
            plotRectChanged.Trigger(pc.PlotRect);
            return null;
         });
         plotCompositionController = pcc;

         DAESystemMetadata waterM = Water.SystemMetadata;
         svi_watph = waterM.SimVarInfo("pH");
         svi_wath = waterM.SimVarInfo("H3O.c");
         svi_watoh = waterM.SimVarInfo("OH.c");
         svi_wath2ospeed = waterM.SimVarInfo("H2O.rNet");
         SimVarInfo svi_watcb = waterM.SimVarInfo("cB");

         systemBufM = Buffers.SystemMetadata;
         svi_ph = systemBufM.SimVarInfo("pH");
         svi_phb = systemBufM.SimVarInfo("pHBound");
         svi_cb = systemBufM.SimVarInfo("cB");
         svi_cBb = systemBufM.SimVarInfo("cBbound");
         svi_acid = systemBufM.SimVarInfo("H3O.c");
         svi_base = systemBufM.SimVarInfo("OH.c");
         svi_hbuff = systemBufM.SimVarInfo("HBuff.c");
         svi_buff = systemBufM.SimVarInfo("Buff.c");
         svi_tbuff = systemBufM.SimVarInfo("tBuff");
         svi_x = systemBufM.SimVarInfo("rx");
         svi_y = systemBufM.SimVarInfo("ry");
         svi_hspeed = systemBufM.SimVarInfo("H3O.rNet");
         svi_ohspeed = systemBufM.SimVarInfo("OH.rNet");
         svi_h2ospeed = systemBufM.SimVarInfo("H2O.rNet");
         svi_Ka = systemBufM.SimVarInfo("Ka");

         // The amount the page's own inputs give: slider value 1..10 times the decade order 0..5
         // above 1e-8 mol (totalSubstAmount).
         bnd_acidValue = new BindingInputVariable(1.0, 1.0, 10.0);
         bnd_acidOrder = new BindingInputVariable(1.0, 0.0, 5.0);
         bnd_acidAmount = new BindingInputVariable(totalSubstAmount(1.0, 1.0), 0.0, totalSubstAmount(10.0, 5.0));
         bnd_baseValue = new BindingInputVariable(1.0, 1.0, 10.0);
         bnd_baseOrder = new BindingInputVariable(1.0, 0.0, 5.0);
         bnd_baseAmount = new BindingInputVariable(totalSubstAmount(1.0, 1.0), 0.0, totalSubstAmount(10.0, 5.0));
         FSharpFunc<double, Unit> acidAmount = FSharpFunc<double, Unit>.FromConverter(_ => { bnd_acidAmount.SetValue(totalSubstAmount(bnd_acidValue.Value, bnd_acidOrder.Value)); return null; });
         FSharpFunc<double, Unit> baseAmount = FSharpFunc<double, Unit>.FromConverter(_ => { bnd_baseAmount.SetValue(totalSubstAmount(bnd_baseValue.Value, bnd_baseOrder.Value)); return null; });
         CommonExtensions.AddToObservable(bnd_acidValue.UserValueChanged, acidAmount);
         CommonExtensions.AddToObservable(bnd_acidOrder.UserValueChanged, acidAmount);
         CommonExtensions.AddToObservable(bnd_baseValue.UserValueChanged, baseAmount);
         CommonExtensions.AddToObservable(bnd_baseOrder.UserValueChanged, baseAmount);

         // Water: the beaker, its point on the plot and its titration curve.
         DAESimulation wsim = ViewModelUtils.createSimulation(waterM.NewSystem(), double.PositiveInfinity, 0.01d, 1e-06,
            new SimVarInfo[] { svi_watph, svi_wath, svi_watoh, svi_wath2ospeed, svi_watcb });
         wsim.VirtualTimeSpeed = simulationSpeed;
         grWater = new ReplaceableTimePointsData();
         pointWat1 = RepPointSrcFromSim(wsim, svi_watcb, svi_watph);
         CommonExtensions.AddToObservable(axisPhOhToggle.UserValueChanged, FSharpFunc<bool, Unit>.FromConverter(invert =>
         {
            invertReplTimePointsData(grWater, invert);
            invertReplPointSource(pointWat1, invert);
            return null;
         }));
         watBeta = ViewModelUtils.detachedBindingOutputVarNorm(0.0d, -180.0d, 180.0d);
         DAESystemMetadata waterTitcM = WaterTitc.SystemMetadata;
         SimVarInfo svi_wtpHn = waterTitcM.SimVarInfo("pHn");
         SimVarInfo svi_wtcB = waterTitcM.SimVarInfo("cB");
         // Water has no buffer: its titration model has no Ka1 and At to set.
         ViewModelUtils.manipulateDAESimulation(
            new Closures.BufferSimulationCreator(this, 0.0, 0.0, pointWat1, watBeta, waterTitcM, svi_wtpHn, svi_wtcB,
                                                 waterTitcM.SimVarInfo("beta"), waterTitcM.SimVarInfo("startTime"), default(SimVarInfo), default(SimVarInfo)),
            new Closures.BufferSimulationDisposer(grWater, svi_wtpHn, svi_wtcB),
            new BindingInputVariable[0]);
         watSimulationProperties = waterBindingVarsBuilder(wsim);

         var his1 = BufferSimulationBuilder(HistidineKa, Total1);
         var his2 = BufferSimulationBuilder(HistidineKa, Total2);
         var lac1 = BufferSimulationBuilder(LactateKa, Total1);
         var lac2 = BufferSimulationBuilder(LactateKa, Total2);
         grHis1 = his1.Item2; pointHis1ph = his1.Item3; pointHis1Bou = his1.Item4; his1beta = his1.Item5;
         grHis2 = his2.Item2; pointHis2ph = his2.Item3; pointHis2Bou = his2.Item4; his2beta = his2.Item5;
         grLac1 = lac1.Item2; pointLac1ph = lac1.Item3; pointLac1Bou = lac1.Item4; lac1beta = lac1.Item5;
         grLac2 = lac2.Item2; pointLac2ph = lac2.Item3; pointLac2Bou = lac2.Item4; lac2beta = lac2.Item5;
         his1SimulationProperties = bindingVarsBuilder(his1.Item1);
         his2SimulationProperties = bindingVarsBuilder(his2.Item1);
         lac1SimulationProperties = bindingVarsBuilder(lac1.Item1);
         lac2SimulationProperties = bindingVarsBuilder(lac2.Item1);

         allSimulations = new DAESimulation[] { wsim, his1.Item1, his2.Item1, lac1.Item1, lac2.Item1 };

         // The amounts the acid and base impulses change (Buff.n follows them), as they start.
         initialValuesWat = new[] { createTuple(wsim, waterM.SimVarInfo("H3O.n")), createTuple(wsim, waterM.SimVarInfo("OH.n")) };
         SimVarInfo[] bufferAmounts = { systemBufM.SimVarInfo("H3O.n"), systemBufM.SimVarInfo("OH.n"), systemBufM.SimVarInfo("Buff.n") };
         initialValuesBuff = new Tuple<DAESimulation, SimVarInfo, double>[4, bufferAmounts.Length];
         for (int i = 0; i < 4; i++)
            for (int j = 0; j < bufferAmounts.Length; j++)
               initialValuesBuff[i, j] = createTuple(allSimulations[i + 1], bufferAmounts[j]);

         double phMin = Closures.TitrationStartPH, phMax = Closures.TitrationEndPH;
         cirElWat = new CircularElement(new ToggleVariable(true) { Name = "Water" }, new Range2D(-CurveMarginCB, CurveMarginCB, phMin, phMax));
         cirElHis1 = new CircularElement(new ToggleVariable(true) { Name = "His1" }, new Range2D(-CurveMarginCB, Total1 + CurveMarginCB, phMin, phMax));
         cirElHis2 = new CircularElement(new ToggleVariable(false) { Name = "His2" }, new Range2D(-CurveMarginCB, Total2 + CurveMarginCB, phMin, phMax));
         cirElLac1 = new CircularElement(new ToggleVariable(false) { Name = "Lac1" }, new Range2D(-CurveMarginCB, Total1 + CurveMarginCB, phMin, phMax));
         cirElLac2 = new CircularElement(new ToggleVariable(false) { Name = "Lac2" }, new Range2D(-CurveMarginCB, Total2 + CurveMarginCB, phMin, phMax));
         showCurve(cirElWat, grWater, pointWat1);
         showCurve(cirElHis1, grHis1, pointHis1ph, pointHis1Bou);
         showCurve(cirElHis2, grHis2, pointHis2ph, pointHis2Bou);
         showCurve(cirElLac1, grLac1, pointLac1ph, pointLac1Bou);
         showCurve(cirElLac2, grLac2, pointLac2ph, pointLac2Bou);
         CurrentDefaultPlotRect = shownCurves.GetPlotRect();

         bnd_beta = new ToggleVariable(false);
         bnd_time = ViewModelUtils.detachedBindingOutputVarNorm(0.0, 0.0, 1.0);
         bnd_time.AttachSource(wsim.TimeLine.NewEndTimeEvent);
         // The histidine beaker holds the total buffer of His1, against the larger of the two.
         bnd_his1Bw = ViewModelUtils.detachedBindingOutputVarNorm(Total1, 0.0, Total2);
         addAcidBaseScreenVisible = new ToggleVariable(false);

         timer = new Timer(timerFun<object>, null, Timeout.Infinite, Timeout.Infinite);
         // The add dialog answers through the channel: the amount goes into every beaker.
         CommonExtensions.AddToObservable(CommunicationArbeiter<AcidBaseReturnType>.CommunicationEvent, FSharpFunc<AcidBaseReturnType, Unit>.FromConverter(r =>
         {
            addAcidBaseScreenVisible.IsChecked = false;
            if (r.IsAcid) addAcidfun(((AcidBaseReturnType.Acid)r).Item * DialogAmountUnit);
            else if (r.IsBase) addBasefun(((AcidBaseReturnType.Base)r).Item * DialogAmountUnit);
            return null;
         }));

         foreach (DAESimulation sim in allSimulations)
            sim.Simulate(ViewService.Instance.RenderingTick);
      }

      /// <summary>
      /// Shows or hides the curve and its points with the toggle of its element, as now and on
      /// every change.
      /// </summary>
      internal void showCurve(CircularElement ce, ReplaceableTimePointsData gr, params PointSourceTraitWithVisibility[] points)
      {
         CommonExtensions.AddToObservable(ce.Toggle.UserValueChanged, FSharpFunc<bool, Unit>.FromConverter(v => { turnGraphOn(ce, gr, points, v); return null; }));
         turnGraphOn(ce, gr, points, ce.Toggle.IsChecked);
      }
   }
}
