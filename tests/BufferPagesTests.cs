using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Controls.ViewAbstraction;
using Tortaria.Presentation.Acidbase;
using Tortaria.Solvers;
using Tortaria.ViewModels;
using Tortaria.ViewModels.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The buffers page (Page02), the bicarbonate page (Page03) and the add acid/base dialog, driven
    /// through their public members as a view drives them, on the Unity rendering tick.
    /// </summary>
    [Collection("Unity scene")]
    public class BufferPagesTests : IDisposable
    {
        const double Kw = 1e-14;
        // The page's buffers: histidine (Ka 1e-6) at 1 and 2 mM.
        const double HisKa = 1e-6, Total1 = 1e-3, Total2 = 2e-3;
        // and lactate (Ka 1.38e-4).
        const double LacKa = 1.38e-4;

        readonly List<DAESimulation> started = new List<DAESimulation>();

        public BufferPagesTests()
        {
            UnityViewServiceImpl.EnsureServiceInstance();
            SynchronizationContext.SetSynchronizationContext(null);   // titration runs finish on their worker
        }

        /// <summary>The pages' runs never end by themselves: stop them so later ticks do not drive them.</summary>
        public void Dispose()
        {
            foreach (DAESimulation sim in started) sim.Pause();
        }

        Page02ViewModel NewPage02()
        {
            var vm = new Page02ViewModel();
            started.AddRange(vm.allSimulations);
            return vm;
        }

        static void Run(double seconds)
        {
            var sw = Stopwatch.StartNew();
            do { Thread.Sleep(10); UnityTickProvider.ProvideTick(null); } while (sw.Elapsed.TotalSeconds < seconds);
        }

        static void WaitFor(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < 30) Thread.Sleep(20);
            Assert.True(done());
        }

        /// <summary>
        /// The pH of a beaker of buffer (ka, total at; water: at = 0) that started at pH 7 after a
        /// net acid (mol/L) was added: H - Kw/H + HBuff(H) is conserved by every reaction.
        /// </summary>
        static double EquilibriumPH(double ka, double at, double acid)
        {
            Func<double, double> protons = h => h - Kw / h + (at == 0 ? 0 : at * h / (ka + h));
            double target = protons(1e-7) + acid, lo = 0, hi = 14;
            for (int i = 0; i < 100; i++)
            {
                double mid = (lo + hi) / 2;
                if (protons(Math.Pow(10, -mid)) > target) lo = mid; else hi = mid;
            }
            return lo;
        }

        [Fact]
        public void BufferBeakerHoldsItsPHAndAnAddedAcidMovesItLessThanWater()
        {
            var vm = NewPage02();
            Run(0.3);
            Assert.Equal(7.0, vm.His1SimulationProperties.pH.Value, 4);     // at rest the beaker stays
            Assert.Equal(7.0, vm.WatSimulationProperties.pH.Value, 4);

            vm.AddAcidBaseScreenVisible.IsChecked = true;
            CommunicationArbeiter<AcidBaseReturnType>.Trigger(AcidBaseReturnType.NewAcid(10.0));   // 10 µmol into each litre
            Assert.False(vm.AddAcidBaseScreenVisible.IsChecked);
            Run(1.0);
            Assert.Equal(EquilibriumPH(0, 0, 1e-5), vm.WatSimulationProperties.pH.Value, 2);     // about 5
            Assert.Equal(EquilibriumPH(HisKa, Total1, 1e-5), vm.His1SimulationProperties.pH.Value, 3);  // about 6.95
            Assert.Equal(EquilibriumPH(HisKa, Total2, 1e-5), vm.His2SimulationProperties.pH.Value, 3);
            Assert.True(vm.His2SimulationProperties.pH.Value > vm.His1SimulationProperties.pH.Value);
            Assert.True(vm.His1SimulationProperties.HBuff.Value > 1e-3 * 1e-7 / (HisKa + 1e-7)); // the buffer took up the acid

            CommunicationArbeiter<AcidBaseReturnType>.Trigger(AcidBaseReturnType.NewBase(10.0));    // the same amount of base undoes it
            Run(3.0);                                                        // OH meets little HBuff: slower
            Assert.Equal(7.0, vm.His1SimulationProperties.pH.Value, 2);
            Assert.Equal(7.0, vm.WatSimulationProperties.pH.Value, 2);
        }

        [Fact]
        public void ResetPutsEveryBeakerBackToItsStart()
        {
            var vm = NewPage02();
            CommunicationArbeiter<AcidBaseReturnType>.Trigger(AcidBaseReturnType.NewAcid(100.0));
            Run(0.5);
            Assert.True(vm.WatSimulationProperties.pH.Value < 4.1);
            vm.Reset<Unit>().Invoke(null);
            Run(0.5);
            Assert.Equal(7.0, vm.WatSimulationProperties.pH.Value, 3);
            Assert.Equal(7.0, vm.Lac2SimulationProperties.pH.Value, 3);
        }

        [Fact]
        public void PageOwnAmountInputsGiveValueTimesTheirDecade()
        {
            var vm = NewPage02();
            vm.AcidVal.Value = 2;
            vm.AcidOrder.Value = 3;
            Assert.Equal(2e-5, vm.AcidAmount.Value, 1e-18);                 // 2 x 10^(-8+3)
            vm.BaseOrder.Value = 0;
            Assert.Equal(1e-8, vm.BaseAmount.Value, 1e-20);
        }

        [Fact]
        public void TitrationCurvesAreBaseAgainstPHAndSwapWithTheAxes()
        {
            var vm = NewPage02();
            WaitFor(() => vm.GraphHis1.ReadPoints(vm.GraphHis1.TimeRange).Count == 1001 && vm.GraphWat.ReadPoints(vm.GraphWat.TimeRange).Count == 1001);
            PointArray his = vm.GraphHis1.ReadPoints(vm.GraphHis1.TimeRange);
            // pH 2..12 a point every 0.01; at pH 6 = pKa half the histidine is in the base form.
            Assert.Equal(2.0, his.Points[0].Y, 9);
            Assert.Equal(6.0, his.Points[400].Y, 9);
            double h = 1e-6;
            Assert.Equal(Total1 - (h - Kw / h + h * Total1 / (HisKa + h)), his.Points[400].X, 1e-9);
            PointArray wat = vm.GraphWat.ReadPoints(vm.GraphWat.TimeRange);
            Assert.Equal(Kw / 1e-4 - 1e-4, wat.Points[200].X, 1e-10);           // water at pH 4: only free H

            SimPoint beaker = vm.PointHis1pH.Point;
            vm.SetAxisPhOh();
            Assert.Equal(6.0, vm.GraphHis1.ReadPoints(vm.GraphHis1.TimeRange).Points[400].X, 9);
            Assert.Equal(beaker.Y, vm.PointHis1pH.Point.X, 9);
            vm.SetAxisOhPh();
            Assert.Equal(6.0, vm.GraphHis1.ReadPoints(vm.GraphHis1.TimeRange).Points[400].Y, 9);
        }

        [Fact]
        public void ShowingOneCurveTooManyHidesTheOldestAndThePlotFitsTheShownOnes()
        {
            var vm = NewPage02();
            PlotComposition pc = PlotFor(vm);
            Assert.True(vm.CbWat.IsChecked && vm.CbHis1.IsChecked && vm.GraphWat.IsVisible && !vm.GraphLac1.IsVisible && !vm.PointLac1Bou.IsVisible);
            Assert.Equal(new Range2D(-2e-4, Total1 + 2e-4, 2, 12), pc.PlotRect);

            vm.CbHis2.IsChecked = true;
            vm.CbLac1.IsChecked = true;                                      // three at most: water, shown first, goes
            Assert.False(vm.CbWat.IsChecked);
            Assert.False(vm.GraphWat.IsVisible || vm.PointWat1.IsVisible);
            Assert.True(vm.GraphLac1.IsVisible && vm.PointLac1pH.IsVisible && vm.PointLac1Bou.IsVisible);
            Assert.Equal(new Range2D(-2e-4, Total2 + 2e-4, 2, 12), pc.PlotRect);
            vm.SetAxisPhOh();
            Assert.Equal(new Range2D(2, 12, -2e-4, Total2 + 2e-4), pc.PlotRect);
        }

        [Fact]
        public void SlopeIndicatorFollowsTheBufferCapacityAtTheBufferPoint()
        {
            var vm = NewPage02();
            PlotComposition pc = PlotFor(vm);
            WaitFor(() => vm.GraphHis1.ReadPoints(vm.GraphHis1.TimeRange).Count == 1001);
            Run(0.1);
            // Van Slyke: beta = ln10 (H + OH + At Ka H/(Ka+H)^2), at the buffer point, pH 7.
            double h = 1e-7, beta = Math.Log(10) * (h + Kw / h + Total1 * HisKa * h / Math.Pow(HisKa + h, 2));
            vm.SetAxisPhOh();                                                // pH on x: the slope is beta
            double perPixel = (pc.PlotRect.Height / pc.PlotLayout.PlotCentralScreenSize.Height) / (pc.PlotRect.Width / pc.PlotLayout.PlotCentralScreenSize.Width);
            Assert.Equal(-90 + Math.Atan(1 / beta * perPixel) * (180 / 3.14), vm.His1Beta.Value, 2);
            vm.SetAxisOhPh();                                                // pH on y: the slope is 1/beta
            perPixel = (pc.PlotRect.Height / pc.PlotLayout.PlotCentralScreenSize.Height) / (pc.PlotRect.Width / pc.PlotLayout.PlotCentralScreenSize.Width);
            Assert.Equal(-90 + Math.Atan(beta * perPixel) * (180 / 3.14), vm.His1Beta.Value, 2);
        }

        [Fact]
        public void SlopeIndicatorsShowOnceTheCurvesAreReadyAndFollowThePlotRectangle()
        {
            var vm = NewPage02();
            PlotComposition pc = PlotFor(vm);
            WaitFor(() => vm.GraphLac2.ReadPoints(vm.GraphLac2.TimeRange).Count == 1001 && vm.GraphWat.ReadPoints(vm.GraphWat.TimeRange).Count == 1001);
            Run(0.1);
            // Every beaker rests at pH 7; pH on y: the slope is 1/beta (Van Slyke, as above).
            double h = 1e-7;
            Func<double, double, double> angle = (ka, at) =>
            {
                double beta = Math.Log(10) * (h + Kw / h + (at == 0 ? 0 : at * ka * h / Math.Pow(ka + h, 2)));
                double perPixel = (pc.PlotRect.Height / pc.PlotLayout.PlotCentralScreenSize.Height) / (pc.PlotRect.Width / pc.PlotLayout.PlotCentralScreenSize.Width);
                return -90 + Math.Atan(beta * perPixel) * (180 / 3.14);
            };
            Assert.Equal(angle(0, 0), vm.WatBeta.Value, 2);
            Assert.Equal(angle(HisKa, Total2), vm.His2Beta.Value, 2);
            Assert.Equal(angle(LacKa, Total1), vm.Lac1Beta.Value, 2);
            Range2D before = pc.PlotRect;
            vm.CbLac2.IsChecked = true;                                      // the plot widens to the 2 mM total
            Assert.NotEqual(before, pc.PlotRect);
            Assert.Equal(angle(HisKa, Total1), vm.His1Beta.Value, 2);
            Assert.Equal(angle(LacKa, Total2), vm.Lac2Beta.Value, 2);
        }

        /// <summary>A 400 x 300 plot, laid out, handed to the page as its view hands it.</summary>
        static PlotComposition PlotFor(Page02ViewModel vm)
        {
            var pc = new PlotComposition(null);
            pc.PlotLayout.StartNewMeasure(new Area(400, 300));
            pc.PlotLayout.SolvePlotRect(-1, -1);
            ((IPlotCompositionController)vm.BuffersPlotPcc).OnCompositionResolved(new Provider(pc));
            return pc;
        }

        sealed class Provider : IPlotCompositionProvider
        {
            readonly PlotComposition pc;
            public Provider(PlotComposition pc) { this.pc = pc; }
            public PlotComposition PlotComposition => pc;
            public string Name => "buffers";
        }

        [Fact]
        public void BicarbonateSitsAtPH74AtPCO2Of40AndFollowsTheCO2Slider()
        {
            var vm = new Page03ViewModel();
            started.Add(vm.simCont);
            Run(0.3);
            Assert.Equal(40.0, vm.SliderCO2.Value);
            Assert.Equal(7.40, vm.pH.Value, 2);                              // 6.1 + log10(24 mM / 1.2 mM)
            Assert.Equal(1.2e-3, vm.CO2.Value, 1e-6);                         // 0.03 mM/mmHg x 40 mmHg
            Assert.Equal(0.024, vm.HCO3.Value, 1e-5);

            vm.get_SliderCatch();                                            // held: the beaker waits
            vm.SliderCO2.Value = 80.0;
            double held = vm.pH.Value;
            Run(0.2);
            Assert.Equal(held, vm.pH.Value);
            vm.get_SliderReleased();
            Run(6.0);                                                        // CO2 dissolves with a 1 s time constant
            Assert.Equal(6.1 + Math.Log10(0.024 / 2.4e-3), vm.pH.Value, 2);
            Assert.Equal(2.4e-3, vm.CO2.Value, 2e-5);
        }

        [Fact]
        public void AddDialogRadiosAreExclusiveAndScaleTheSliderAmount()
        {
            var d = new AddAcidBaseViewModel(AcidBaseAddType.Base);
            Assert.Equal("Add base", d.Heading.Value);
            Assert.True(d.Radio1.IsChecked);
            d.SliderValue.Value = 2.5;
            Assert.Equal(2.5, d.GetValue(), 12);
            double width1 = d.BeakerWidth.Value;

            d.Radio100.IsChecked = true;
            Assert.Equal(new[] { false, true, false, false, false }, new[] { d.Radio1000.IsChecked, d.Radio100.IsChecked, d.Radio10.IsChecked, d.Radio1.IsChecked, d.Radio01.IsChecked });
            Assert.Equal(250, d.GetValue(), 9);
            Assert.True(d.BeakerWidth.Value > width1);
            d.Radio01.IsChecked = true;
            Assert.False(d.Radio100.IsChecked);
            Assert.Equal(0.25, d.GetValue(), 12);
            Assert.Equal(0.0, d.BeakerWidth.Value);
        }
    }
}
