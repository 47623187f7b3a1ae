using System;
using Tortaria.Common;
using Tortaria.Solvers;

namespace Tortaria.ViewModels.Controls;
public abstract class PlotAxisBaseVM : PlotPanelVM<IPlotAxisBase>, IPlotRectAwareElement
{
    public override void OnLoaded()
    {
        base.OnLoaded();
        var c = plotComposition;
        //register for plot rect updates and do an initial reset
        c.plotRectAwareElements.Add(this);
        c.ChildDataBoundsUpdated(this);
    }
    public override void OnUnloaded()
    {
        // The composition reference is read before base.OnUnloaded runs, so unregistration still
        // reaches the composition this axis was added to on load.
        var c = plotComposition; // save reference for unregistration
        base.OnUnloaded();
        c.UnregisterPlotRectAwareElement(this);
    }

    /// <summary>A log axis shows decades of the (log10) plot range; the view holds the switch.</summary>
    public bool IsLog { get { return view.IsLog; } set { view.IsLog = value; InvalidatePlotCompositionLayout(); } }

    /// <summary>An axis shows the plot range and brings no data of its own.</summary>
    Range2D IPlotRectAwareElement.DataBounds { get { return Range2D.Empty; } }

    /// <summary>New ranges mean new labels.</summary>
    public override void OnPlotRectChanged()
    {
        InvalidatePlotCompositionLayout();
    }
}
/// <summary>
/// Horizontal axis: its layout height is kept in myHeight and offered as the slot size when the
/// axis sits outside the central area.
/// </summary>
public class PlotAxisXVM : PlotAxisBaseVM
{
    internal DrawCanvas drawCanvas = default!;
    internal double myHeight; //remember current desired layout height
    internal DrawPath drawPath = default!;

    /// <summary>The labels hang half a line below the axis line: 1.5 text lines high.</summary>
    public PlotAxisXVM(IPlotAxisBase view, DrawCanvas drawCanvas)
    {
        this.view = view;
        this.drawCanvas = drawCanvas;
        this.drawPath = drawCanvas.AddPath();
        this.myHeight = Math.Ceiling(1.5 * drawCanvas.ZeroHeight);
    }
    public override void MeasurePlot(PlotElementPlacement myPlacement, int mySlotIndex)
    {
        base.MeasurePlot(myPlacement, mySlotIndex);
        // An axis in the central area takes no border slot, so only edge placements reserve space
        // in the layout.
        if (myPlacement != PlotElementPlacement.InCentralArea)
            plotComposition.plotLayout.PlaceInSlot(myPlacement, mySlotIndex, myHeight);
    }
    public override bool MeasureOverride(ref Area availableSize)
    {
        EnsureComposition();
        var pc = plotComposition;
        var layout = pc.plotLayout;
        var centralWidth = layout.plotCentralScreenSize.du;
        var plotRange = pc.plotRect;
        var plotRangeX = plotRange.RangeX;
        var plotRangeSizeX = plotRangeX.maxValue - plotRangeX.minValue;
        // An unconstrained measure, a zero central width or an empty or inverted X range yields an
        // empty size and skips rendering, so the renderer never divides by a zero span.
        if (availableSize.du < double.PositiveInfinity // constrained measure
            && centralWidth > 0.0
            && plotRangeSizeX > 0.0)
        {
            if (IsLog)
                axesImpl.renderAxisLog(drawPath, pc, centralWidth, plotRangeSizeX, true, 0.0, false);
            else
                axesImpl.renderAxisX(drawPath, pc, centralWidth, plotRangeSizeX);
            // The width is passed through unchanged; only the height is set here.
            availableSize = new Area(availableSize.du, myHeight); // request exactly this height, it gets averaged out with other desired heights later
            drawCanvas.MeasureCanvas();
        }
        else
            availableSize = new Area();
        // Returning false keeps the computed size even when it is smaller than a predefined
        // minimum.
        return false; // do not ensure predefined MinWidth/MinHeight
    }
}
/// <summary>
/// Vertical axis: the slot width comes from the widest tick label plus fixed padding, computed
/// first during slot placement and then again during measure.
/// </summary>
public class PlotAxisYVM : PlotAxisBaseVM
{
    internal DrawCanvas drawCanvas = default!;
    internal DrawPath drawPath = default!;
    internal double mySlotWidth;

    public PlotAxisYVM(IPlotAxisBase view, DrawCanvas drawCanvas)
    {
        this.view = view;
        this.drawCanvas = drawCanvas;
        this.drawPath = drawCanvas.AddPath();
    }

    public override void MeasurePlot(PlotElementPlacement myPlacement, int mySlotIndex)
    {
        base.MeasurePlot(myPlacement, mySlotIndex);
        if (myPlacement != PlotElementPlacement.InCentralArea)
        {
            var pc = plotComposition;
            var layout = pc.plotLayout;
            double top = layout.TopBottomHeightSoFar();
            // The central height is implied: whatever the top and bottom slots placed so far leave
            // of the available height. This is why top and bottom elements have to be placed
            // before this axis.
            var centralHeight = layout.availableScreenSize.dv - top; //implicit central height
            var plotRange = pc.plotRect;
            var plotRangeY = plotRange.RangeY;
            var plotRangeSizeY = plotRangeY.maxValue - plotRangeY.minValue;
            double maxLabelWidth = 0.0;
            // As in MeasureOverride: no labels for an empty plot range or no height (the step
            // search would not end).
            if (!(centralHeight > 0.0 && plotRangeSizeY > 0.0))
                maxLabelWidth = 0.0;
            else if (IsLog)
            {
                maxLabelWidth = axesImpl.renderAxisLog(drawPath, pc, centralHeight, plotRangeSizeY, false, 0.0, true);
            }
            else
            {
                double actualDeltaY = 0.0;
                plotRange = pc.plotRect;
                // Only the label width matters at this point; actualDeltaY is discarded.
                axesImpl.findIdealDeltaY(plotRange.RangeY.minValue, plotRangeSizeY, centralHeight
                    , ref actualDeltaY, ref maxLabelWidth, drawCanvas.ZeroWidth, drawCanvas.ZeroHeight);
            }
            // Three 5-unit gaps are added to the label width, so a 30-unit label gives a 45-unit
            // slot.
            mySlotWidth = maxLabelWidth + 5.0 + 5.0 + 5.0;
            layout.PlaceInSlot(myPlacement, mySlotIndex, mySlotWidth);
        }
    }
    public override bool MeasureOverride(ref Area availableSize)
    {
        EnsureComposition();
        var pc = plotComposition;
        var layout = pc.plotLayout;
        var centralHeight = layout.plotCentralScreenSize.dv; //explicit total height
        var plotRange = pc.plotRect;
        var plotRangeY = plotRange.RangeY;
        var plotRangeSizeY = plotRangeY.maxValue - plotRangeY.minValue;
        if ( availableSize.dv < double.PositiveInfinity // constrained measure
            && centralHeight > 0.0
            && plotRangeSizeY > 0.0)
        {
            // The previous slot width goes into rendering, and the label width that comes back
            // replaces it, using the same 15-unit padding as MeasurePlot.
            double currentWidth = IsLog
                ? axesImpl.renderAxisLog(drawPath, pc, centralHeight, plotRangeSizeY, false, mySlotWidth, false)
                : axesImpl.renderAxisY(drawPath, pc, centralHeight, plotRangeSizeY, mySlotWidth);
            mySlotWidth = currentWidth + 5.0 + 5.0 + 5.0;
            availableSize = new Area(mySlotWidth, availableSize.dv); // request exactly this width, it gets averaged out with other desired widths later
            drawCanvas.MeasureCanvas();
        }
        else
            availableSize = new Area();
        return false; // do not ensure predefined MinWidth/MinHeight
    }
}
