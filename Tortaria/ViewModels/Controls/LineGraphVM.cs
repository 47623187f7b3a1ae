/*
 * Renders a time-series curve inside a plot composition by handing data and a screen transform to
 * a spliced curve that draws onto a draw canvas. Loading subscribes to the data source's change
 * stream and registers the element with the composition, and unloading disposes that subscription
 * and unregisters it. Each data change is passed with its change type to
 * PlotEventHandlers.OnTimeDataChanged. Measure requests go through InvalidateIfRenderNeeded, which
 * sets a flag that the next MeasureOverride clears. Each render grows the data bounds only over
 * time not yet measured, then either clears the curve or updates it with scale and offsets taken
 * from the plot rectangle.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Common;
using Range = Tortaria.Common.Range;
using Tortaria.Adapters;

namespace Tortaria.ViewModels.Controls
{
    public partial class LineGraphVM : PlotPanelVM<IPanel>, IPlotRectAwareElement
    {
        internal DrawCanvas drawCanvas;
        internal CurveImpl.SplicedCurve sCurve;
        internal TimePointsData timePointsData;
        internal Range2D bounds;
        /// <summary>
        /// Upper end of the time range already merged into bounds, so updateBounds measures only
        /// from here to the data's current end.
        /// </summary>
        internal double measuredEndTime;
        /// <summary>
        /// When true, updateBounds measures again even if the end time equals measuredEndTime, and
        /// the flag is passed on to sCurve.Update; render resets it after every pass that has data.
        /// </summary>
        internal bool isEndTimeExpandedAndNotRendered;
        /// <summary>
        /// True from a requested measure until the next MeasureOverride, so
        /// InvalidateIfRenderNeeded does not invalidate twice.
        /// </summary>
        internal bool isInvalidated;
        /// <summary>
        /// Holds the current data change subscription.
        /// </summary>
        internal IDisposable dataChangeD;

        internal void SubscribeDataSource()
        {
            if (ControlUtils.LogCompLoading.IsActive)
                Utils.Log.Last.Info(new PrintfFormat<FSharpFunc<string, FSharpFunc<TimePointsData, Unit>>, Unit, string, Unit>("SubscribeDataSource %s / %A"))
                    .Invoke(ControlUtils.feNameType(this))
                    .Invoke(timePointsData);
            // Releases the previous subscription before a new one is made.
            unsubscribeDataChange();
            if (plotComposition != null)
            {
                if (timePointsData != null)
                {
                    Action<TimeDataChangeType> chI = chType => PlotControls.PlotEventHandlers.OnTimeDataChanged(this, chType);
                    dataChangeD = CommonExtensions.SubscribeToObservable(timePointsData.DataChanged, FuncConvert.ToFSharpFunc(chI));
                    // A whole-data reset runs at once so the curve reflects data that existed
                    // before subscribing.
                    chI(TimeDataChangeType.WholeDataReset);
                }
                else
                {
                    // Without a data source the curve is reset and a render check still runs.
                    resetCurve();
                    InvalidateIfRenderNeeded(false);
                }
            }
        }

        /// Invalidates measure if render is needed.
        public void InvalidateIfRenderNeeded(bool force)
        {
            // Skipped while a measure is already pending.
            if (!isInvalidated)
            {
                var isNeeded =
                    force
                        ? true
                        : checkRenderNeeded(plotComposition);

                if (isNeeded)
                {
                    MyPanel.InvalidateMeasure();
                    isInvalidated = true;
                }
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            SubscribeDataSource();
            // Register for the right ordering if the order is changed in the layout:
            var comp = plotComposition;
            IPlotRectAwareElement iThis = this;
            // Adds this element to the composition's list and reports its data bounds to it.
            comp.plotRectAwareElements.Add(iThis);
            comp.ChildDataBoundsUpdated(iThis);
        }

        public override void OnUnloaded()
        {
            // The composition is read before base.OnUnloaded so the same instance is unregistered
            // afterwards.
            var comp = plotComposition;
            base.OnUnloaded();
            unsubscribeDataChange();
            comp.UnregisterPlotRectAwareElement(this);
        }

        public override void PreMeasurePlot()
        {
            base.PreMeasurePlot();
            var comp = plotComposition;
            // Reserves half the stroke plus one pixel on every side; a stroke of 3 gives a padding
            // of 2.5.
            comp.plotLayout.RequirePlotAreaPadding(new Padding(sCurve.strokeThickness / 2.0 + 1.0));
        }

        public override bool MeasureOverride(ref Area availableSize)
        {
            EnsureComposition();
            // Clearing the flag here lets later data changes request another measure.
            isInvalidated = false;

            // An unbounded size in either dimension reports zero and skips rendering.
            if (!(availableSize.du < double.PositiveInfinity && availableSize.dv < double.PositiveInfinity))
            {
                availableSize = default(Area);  // Must return zero to ScrollView
            }
            else
            {
                render(plotComposition);

                drawCanvas.MeasureCanvas();
            }

            return false;
        }

        internal void updateBounds()
        {
            if (timePointsData == null)
            {
                // Without data the measured bounds are reset.
                resetBoundsMeasure();
            }
            else
            {
                if (timePointsData.IsVisible)
                {
                    double endTime;
                    var timeRange = timePointsData.TimeRange;
                    endTime = timeRange.maxValue;

                    // First expand, then test whether the visible samples are different, so that we avoid
                    // skipping of the curve when the visible period passes the center.
                    if (measuredEndTime < endTime || isEndTimeExpandedAndNotRendered && measuredEndTime == endTime)
                    {
                        // Measures only the new slice: with 10 already measured and an end of 12,
                        // only 10 to 12 is measured and unioned into the accumulated bounds.
                        var dataBoundsD = timePointsData.MeasureBounds(new Range(measuredEndTime, endTime));
                        bounds.Union(dataBoundsD);
                        measuredEndTime = endTime;
                    }
                }
            }
        }

        /// Adds further curve piece from measuredEndTime to measureEndTime to plotComposition.
        internal void render(PlotComposition comp)
        {
            if (timePointsData == null)
            {
                resetCurve();
            }
            else
            {
                var sCurve = this.sCurve;

                // The curve scrolls horizontally only with a positive sweep width and time on the
                // x axis; the composition then keeps an x time window with a step ratio of 1.
                var hScrolls =
                    (sCurve.sweepWidth > 0.0) && timePointsData.IsTimeOnX;

                if (hScrolls)
                {
                    comp.autoKeepXTimeWindow = true;
                    comp.xTimeWindowStepRatio = 1.0;
                }

                var pl = comp.plotLayout;

                var pr = comp.plotRect;

                // Bounds are to be updated even if range is too narrow:

                updateBounds();

                // Screen size of the central plot area, which sets the scale factors.
                var drawA = pl.plotCentralScreenRect;
                var xCoeff0 = drawA.RangeX.Duration;
                var yCoeff0 = drawA.RangeY.Duration;

                // The curve is cleared if the data bounds, the plot range or the display range is too narrow.
                if (bounds.IsEmptyInADimension || (pr.RangeX.Duration <= 0.0) || (pr.RangeY.Duration <= 0.0)
                    || xCoeff0 <= 0.1 || yCoeff0 <= 0.1)   // Display range must be at least 0.1 px
                {
                    // Clearing avoids dividing by a zero plot range and drawing into a sub-pixel
                    // area.
                    sCurve.Clear();
                }
                else
                {
                    // Clips drawing to the padded central area, so the stroke stays within the
                    // padding reserved in PreMeasurePlot.
                    drawCanvas.Clip = pl.plotCentralScreenRectWithPadding;

                    // Proportions for rendering.

                    // New ... compensate rounding error:
                    var xCoeff = xCoeff0 / pr.RangeX.Duration;
                    var yCoeff = yCoeff0 / pr.RangeY.Duration;
                    // Keeps the curve's current scale when the new one differs by less than 1e-5
                    // relative, so rounding noise does not change it between passes.
                    if (Math.Abs(1.0 - sCurve.xfScale / xCoeff) < 1e-5) xCoeff = sCurve.xfScale;
                    if (Math.Abs(1.0 - sCurve.yfScale / yCoeff) < 1e-5) yCoeff = sCurve.yfScale;

                    // The origin in scaled units is rounded to whole pixels; minValue 2.5 with
                    // xCoeff 40 gives 100.
                    var xOrig = Math.Round(pr.RangeX.minValue * xCoeff);
                    var yOrig = Math.Round(pr.RangeY.minValue * yCoeff);

                    // Compose:
                    var rangeScr =
                        Range2D.FromRect(xOrig, yOrig, xCoeff0, yCoeff0);

                    // Shifts scaled x values so the plot minimum lands on the left edge of the
                    // drawing area.
                    var xOffset =
                        xOrig - drawA.RangeX.minValue;

                    // Includes the full screen height yCoeff0, putting the y offset at the bottom
                    // edge of the drawing area.
                    var yOffset =
                        yOrig + yCoeff0 + drawA.RangeY.minValue;

                    sCurve.Update(timePointsData, isEndTimeExpandedAndNotRendered, rangeScr, xOffset, yOffset, xCoeff, yCoeff);
                }

                // Reset whether the curve was updated or cleared.
                isEndTimeExpandedAndNotRendered = false;
            }
        }
    }
}
