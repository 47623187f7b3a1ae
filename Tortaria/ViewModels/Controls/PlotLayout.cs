using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// A position in the plot area plus a screen padding that must stay inside the central area.
    /// The position is relative to the plot area (0 = left or top edge, 1 = right or bottom edge),
    /// as TestConstraintElementVM draws it; a negative padding reaches left or up from it, a
    /// positive one right or down.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct PlotAreaConstraint
    {
        public double dataValue;
        public double screenPadding;

        public PlotAreaConstraint(double dataValue, double screenPadding)
        {
            this.dataValue = dataValue;
            this.screenPadding = screenPadding;
        }
    }

    /// <summary>
    /// The layout of one composition. A measure pass runs StartNewMeasure, then the panels'
    /// PreMeasurePlot (plot-area padding) and MeasurePlot (border slots and constraints), then
    /// SolvePlotRect, which fixes the central area (what the slots leave) and the plot area inside
    /// it. Screen coordinates grow right and down.
    /// </summary>
    [Serializable]
    [AllowNullLiteral]
    public class PlotLayout
    {
        internal bool isValid;
        internal Area availableScreenSize;
        internal Area plotCentralScreenSize;

        /// <summary>The central area, in panel coordinates.</summary>
        internal Range2D centralScreenRect = Range2D.Empty;
        /// <summary>The plot area, relative to centralScreenRect.</summary>
        internal Range2D plotCentralScreenRect = Range2D.Empty;
        /// <summary>The plot area grown by the required padding (the curve clip).</summary>
        internal Range2D plotCentralScreenRectWithPadding = Range2D.Empty;

        /// <summary>Left edge (panel coordinates) and width of the plot area before alignment.</summary>
        internal double plotAreaOffsetX;
        internal double plotAreaWidth;

        internal double leftSlotSum;
        internal double rightSlotSum;
        internal double topSlotSum;
        internal double bottomSlotSum;

        internal List<PlotAreaConstraint> vertConss = new List<PlotAreaConstraint>();
        internal List<PlotAreaConstraint> horizConss = new List<PlotAreaConstraint>();

        internal Padding plotAreaPadding = Padding.empty;

        /// <summary>Slot sizes per border placement; index 0 lies next to the central area.</summary>
        internal List<double>[] slots = { null, new List<double>(), new List<double>(), new List<double>(), new List<double>() };

        public Area PlotCentralScreenSize { get { return plotCentralScreenSize; } }

        public void StartNewMeasure(Area availableScreenSize)
        {
            this.availableScreenSize = availableScreenSize;
            foreach (var s in slots)
                s?.Clear();
            leftSlotSum = rightSlotSum = topSlotSum = bottomSlotSum = 0.0;
            vertConss.Clear();
            horizConss.Clear();
            plotAreaPadding = Padding.empty;
        }

        /// <summary>Each side keeps the largest padding asked for.</summary>
        public void RequirePlotAreaPadding(Padding p)
        {
            plotAreaPadding = new Padding(
                Math.Max(plotAreaPadding.Left, p.Left), Math.Max(plotAreaPadding.Top, p.Top),
                Math.Max(plotAreaPadding.Right, p.Right), Math.Max(plotAreaPadding.Bottom, p.Bottom));
        }

        /// <summary>
        /// A slot is as wide (or high) as the largest element placed in it. A negative index means
        /// the innermost slot.
        /// </summary>
        public void PlaceInSlot(PlotElementPlacement placement, int slotIndex, double size)
        {
            var list = slots[(int)placement];
            if (list == null)
                return;
            int i = Math.Max(slotIndex, 0);
            while (list.Count <= i)
                list.Add(0.0);
            if (size > list[i])
                list[i] = size;
            double sum = 0.0;
            foreach (var s in list)
                sum += s;
            switch (placement)
            {
                case PlotElementPlacement.Left: leftSlotSum = sum; break;
                case PlotElementPlacement.Right: rightSlotSum = sum; break;
                case PlotElementPlacement.Top: topSlotSum = sum; break;
                default: bottomSlotSum = sum; break;
            }
        }

        public double TopBottomHeightSoFar()
        {
            return topSlotSum + bottomSlotSum;
        }

        /// <summary>
        /// Fixes the central and plot rectangles. With alignOffsetX and alignWidth not negative the
        /// plot area takes that left edge (panel coordinates) and width, as its align group asks;
        /// -1 means no alignment.
        /// </summary>
        public void SolvePlotRect(double alignOffsetX, double alignWidth)
        {
            double cw = centralExtent(availableScreenSize.du, leftSlotSum, rightSlotSum);
            double ch = centralExtent(availableScreenSize.dv, topSlotSum, bottomSlotSum);
            centralScreenRect = ControlUtils.roundLayoutRect(new Range2D(leftSlotSum, leftSlotSum + cw, topSlotSum, topSlotSum + ch));

            double ax, w, ay, h;
            PlotAreaSolver.SolveAxis(cw, plotAreaPadding.Left, plotAreaPadding.Right, horizConss, out ax, out w);
            PlotAreaSolver.SolveAxis(ch, plotAreaPadding.Top, plotAreaPadding.Bottom, vertConss, out ay, out h);

            // As the plot rectangle is rounded, so that the group's check compares like with like.
            var unaligned = ControlUtils.roundLayoutRange(new Range(ax, ax + w));
            plotAreaOffsetX = centralScreenRect.RangeX.minValue + unaligned.minValue;
            plotAreaWidth = unaligned.maxValue - unaligned.minValue;
            if (alignOffsetX >= 0.0 && alignWidth >= 0.0)
            {
                ax = alignOffsetX - centralScreenRect.RangeX.minValue;
                w = alignWidth;
            }

            plotCentralScreenRect = ControlUtils.roundLayoutRect(new Range2D(ax, ax + w, ay, ay + h));
            plotCentralScreenSize = new Area(plotCentralScreenRect.RangeX.Duration, plotCentralScreenRect.RangeY.Duration);
            var p = plotAreaPadding;
            plotCentralScreenRectWithPadding = new Range2D(
                plotCentralScreenRect.RangeX.minValue - p.Left, plotCentralScreenRect.RangeX.maxValue + p.Right,
                plotCentralScreenRect.RangeY.minValue - p.Top, plotCentralScreenRect.RangeY.maxValue + p.Bottom);
        }

        /// <summary>What the slots leave of a finite size; an unbounded size leaves nothing.</summary>
        internal static double centralExtent(double available, double before, double after)
        {
            if (double.IsInfinity(available) || double.IsNaN(available))
                return 0.0;
            return Math.Max(available - before - after, 0.0);
        }

        /// <summary>
        /// The rectangle (panel coordinates) of an element for a panel of the given size: the
        /// central area for Center, else its slot, which spans the whole panel along the border.
        /// </summary>
        internal Range2D SlotRect(PlotElementPlacement placement, int slotIndex, Area size)
        {
            var list = slots[(int)placement];
            int i = Math.Max(slotIndex, 0);
            if (list == null || i >= list.Count)
                return placement == PlotElementPlacement.Center ? centralScreenRect : Range2D.Empty;
            double inner = 0.0;
            for (int k = 0; k < i; k++)
                inner += list[k];
            double s = list[i];
            switch (placement)
            {
                case PlotElementPlacement.Left:
                    return new Range2D(leftSlotSum - inner - s, leftSlotSum - inner, 0.0, size.dv);
                case PlotElementPlacement.Right:
                    double r = size.du - rightSlotSum + inner;
                    return new Range2D(r, r + s, 0.0, size.dv);
                case PlotElementPlacement.Top:
                    return new Range2D(0.0, size.du, topSlotSum - inner - s, topSlotSum - inner);
                default:
                    double b = size.dv - bottomSlotSum + inner;
                    return new Range2D(0.0, size.du, b, b + s);
            }
        }
    }
}
