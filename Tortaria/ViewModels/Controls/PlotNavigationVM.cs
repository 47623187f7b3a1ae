/*
 * Three navigation panels route input from their view to the shared plot composition. Manipulation
 * deltas go to a manipulate method and double taps go to an auto method: for both axes, for the y
 * axis and for the x axis respectively. Each panel bundles its two subscriptions into one
 * disposable and passes it to Subscribe once base loading is done.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    public class PlotCentralNavigationVM : PlotNavigationBaseVM
    {
        public override void OnLoaded()
        {
            base.OnLoaded();

            var comp = plotComposition;
            // Both subscriptions are combined into one disposable, so they are handed over
            // together.
            Subscribe(Reactive.disposableSeq(new IDisposable[] {
                CommonExtensions.SubscribeToObservable(ControlUtils.panelManipulation(View), FuncConvert.ToFSharpFunc<IManipulationDelta>(comp.ManipulateBoth)),
                CommonExtensions.SubscribeToObservable(ControlUtils.doubleTap(View), FuncConvert.ToFSharpFunc<SimPoint>(comp.AutoBoth)) }));
        }
    }

    public class PlotVericalNavigationVM : PlotNavigationBaseVM
    {
        public override void OnLoaded()
        {
            base.OnLoaded();

            var comp = plotComposition;
            // Same wiring as the central panel, limited to the y axis.
            Subscribe(Reactive.disposableSeq(new IDisposable[] {
                CommonExtensions.SubscribeToObservable(ControlUtils.panelManipulation(View), FuncConvert.ToFSharpFunc<IManipulationDelta>(comp.ManipulateY)),
                CommonExtensions.SubscribeToObservable(ControlUtils.doubleTap(View), FuncConvert.ToFSharpFunc<SimPoint>(comp.AutoY)) }));
        }
    }

    public class PlotHorizontalNavigationVM : PlotNavigationBaseVM
    {
        public override void OnLoaded()
        {
            base.OnLoaded();

            var comp = plotComposition;
            // Same wiring as the central panel, limited to the x axis.
            Subscribe(Reactive.disposableSeq(new IDisposable[] {
                CommonExtensions.SubscribeToObservable(ControlUtils.panelManipulation(View), FuncConvert.ToFSharpFunc<IManipulationDelta>(comp.ManipulateX)),
                CommonExtensions.SubscribeToObservable(ControlUtils.doubleTap(View), FuncConvert.ToFSharpFunc<SimPoint>(comp.AutoX)) }));
        }
    }
}
