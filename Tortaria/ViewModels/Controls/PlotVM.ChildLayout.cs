using System;
using System.Collections.Generic;
using System.Linq;
using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// The children of a plot panel are plot panels themselves, each at a placement (the central
    /// area or a border slot) that the concrete panel gives.
    /// </summary>
    public abstract partial class PlotVM
    {
        internal IEnumerable<object> plotChildren()
        {
            return Children == null ? Enumerable.Empty<object>() : Children.Cast<object>().Where(c => c is PlotPanelVM);
        }

        /// <summary>Top and bottom first: left and right axes size themselves from the height those leave.</summary>
        internal int measureOrder(object child)
        {
            var p = GetPlacement(child);
            return p == PlotElementPlacement.Top || p == PlotElementPlacement.Bottom ? 0
                 : p == PlotElementPlacement.Left || p == PlotElementPlacement.Right ? 1 : 2;
        }

        public override void PreMeasurePlot()
        {
            base.PreMeasurePlot();
            foreach (var c in plotChildren())
                ((PlotPanelVM)c).PreMeasurePlot();
        }

        public override void MeasurePlot(PlotElementPlacement myPlacement, int mySlotIndex)
        {
            base.MeasurePlot(myPlacement, mySlotIndex);
            foreach (var c in plotChildren().OrderBy(measureOrder).ToList())
                ((PlotPanelVM)c).MeasurePlot(GetPlacement(c), GetSlotIndex(c));
        }

        /// <summary>
        /// Measures each child in the size of its rectangle: the central area, or its slot across
        /// the whole panel. The top level ends the layout pass: the layout is valid again (asks
        /// to invalidate it during the pass did nothing), and the group's alignment is checked.
        /// </summary>
        public void MeasureThisLevel(Area availableSize, bool isTopLevel)
        {
            var pl = plotComposition.plotLayout;
            foreach (var c in plotChildren())
            {
                var r = isTopLevel ? pl.SlotRect(GetPlacement(c), GetSlotIndex(c), availableSize)
                                   : new Range2D(0.0, availableSize.du, 0.0, availableSize.dv);
                MeasureChild(c, r.IsEmptyInADimension ? default(Area) : new Area(r.RangeX.Duration, r.RangeY.Duration));
            }
            if (isTopLevel)
                pl.isValid = true;
            var alX = AlignGroupX;
            if (isTopLevel && alX != null && isAligningLayoutX && !alX.isCheckedLayoutArrange)
            {
                alX.isCheckedLayoutArrange = true;
                alX.CheckLayoutAlignment();
                // A move of this composition by the check is measured now: the top panel asking
                // to be measured again while it measures would be dropped.
                if (!pl.isValid)
                    TopLevelMeasure(availableSize);
            }
        }

        /// <summary>Places each child at the rectangle it was measured for.</summary>
        public override bool ArrangeOverride(ref Area finalSize)
        {
            if (plotComposition == null)
                return true;
            var pl = plotComposition.plotLayout;
            bool top = IsTopPlotPanel;
            foreach (var c in plotChildren())
            {
                var r = top ? pl.SlotRect(GetPlacement(c), GetSlotIndex(c), finalSize)
                            : new Range2D(0.0, finalSize.du, 0.0, finalSize.dv);
                if (!r.IsEmptyInADimension)
                    ArrangeChild(c, r);
            }
            return false;
        }
    }
}
