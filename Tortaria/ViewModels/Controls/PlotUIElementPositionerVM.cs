/*
 * Places a single UI element at a data point within the plot. A point source supplies the point
 * and its visibility, and each change sets the view's visibility. When the point is visible, the
 * view maps it from the plot rectangle into the central screen rectangle and applies it as
 * translate offsets. Loading subscribes and registers with the composition, which reads the point
 * as a zero-size data bound, and unloading undoes both.
 */
using System;
using System.Diagnostics;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    public partial class PlotUIElementPositionerVM : PlotPanelVM<IPlotUIElementPositionerView>, IPlotRectAwareElement
    {
        internal PointSource pointSource;

        internal void UpdatePointPosition(PointSourceChangeType chType)
        {
            if (pointSource == null)
                Debugger.Break();

            // Hiding also covers a point out of range, so no offsets are computed then.
            View.SetUIElementVisibility(pointSource.IsVisible);

            // Visbility also controls out-of-range condition.
            if (pointSource.IsVisible)
            {
                var point = pointSource.Point;
                // Reports the moved point so the composition can include it in its data bounds.
                plotComposition.ChildDataBoundsUpdated(this);
                // From VectorGraphVM, to be refactored
                var pc = plotComposition;
                var rOut = pc.plotRect;
                var rIn = pc.plotLayout.plotCentralScreenRect;

                // Avoid div by zero
                if (!rOut.IsEmpty && (rOut.RangeX.Duration > 0.0) && (rOut.RangeY.Duration > 0.0)
                    && !rIn.IsEmpty)
                {
                    // Linear map from plot to screen: plot x 0..10 onto screen 0..200 gives scaleX
                    // 20, and point.X 5 lands at 100. Y is measured down from the screen maximum,
                    // so a larger data y moves the element up.
                    var scaleX = rIn.RangeX.Duration / rOut.RangeX.Duration;
                    var scaleY = rIn.RangeY.Duration / rOut.RangeY.Duration;

                    View.SetTranslateOffsets(
                        rIn.RangeX.minValue + (point.X - rOut.RangeX.minValue) * scaleX,
                        rIn.RangeY.maxValue - (point.Y - rOut.RangeY.minValue) * scaleY
                    );
                }
            }
        }

        // Subscribe to the changes in all VM elements involved in drawing.

        internal IDisposable pointSourceD;

        internal void SubscribePointSource()
        {
            if (ControlUtils.LogCompLoading.IsActive)
                Utils.Log.Last.Info(new PrintfFormat<FSharpFunc<string, FSharpFunc<PointSource, Unit>>, Unit, string, Unit>("SubscribePointSource %s / %A"))
                    .Invoke(ControlUtils.feNameType(this))
                    .Invoke(pointSource);
            // Releases any earlier subscription before subscribing again.
            unsubscribePointSource();
            if (plotComposition != null && pointSource != null)
            {
                // Every later point change repositions the element.
                pointSourceD = CommonExtensions.SubscribeToObservable(pointSource.PointChanged, FuncConvert.ToFSharpFunc<PointSourceChangeType>(chType => UpdatePointPosition(chType)));
                // The subscription may happen later than in the OnLoaded phase, so the point
                // is updated on each subscription.
                UpdatePointPosition(PointSourceChangeType.PointChanged);
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            SubscribePointSource();
            // Register for the default ordering if the order is changed in the layout:
            var comp = plotComposition;
            IPlotRectAwareElement iThis = this;
            comp.plotRectAwareElements.Add(iThis);
            comp.ChildDataBoundsUpdated(iThis);
        }

        public override void OnUnloaded()
        {
            // The composition is read before base.OnUnloaded so the same instance is unregistered
            // afterwards.
            var comp = plotComposition;
            base.OnUnloaded();
            unsubscribePointSource();
            comp.UnregisterPlotRectAwareElement(this);
        }

        public override void PreMeasurePlot()
        {
            base.PreMeasurePlot();
            var comp = plotComposition;
            // Reserves padding equal to the element's own thickness so it fits at the plot edge.
            comp.plotLayout.RequirePlotAreaPadding(View.UIElementThickness);
        }

        public override bool ArrangeOverride(ref Area finalSize)
        {
            // Clips to this panel's own bounds.
            MyPanel.SetClip(new Range2D(0.0, finalSize.du, 0.0, finalSize.dv));
            UpdateTransform();

            // Even slider (positioner) doesn't have a layout with our PlotLayout.
            return true;
        }

        Range2D IPlotRectAwareElement.DataBounds
        {
            get
            {
                if (pointSource != null)
                {
                    var p = pointSource.Point;
                    // Zero-size rectangle at the point, so the composition's bounds include
                    // exactly that point.
                    return Range2D.FromRect(p.X, p.Y, 0.0, 0.0);
                }
                else
                {
                    // Without a point source the element adds nothing to the bounds.
                    return Range2D.Empty;
                }
            }
        }
    }
}
