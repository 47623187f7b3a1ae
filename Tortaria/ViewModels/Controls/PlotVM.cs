using System;
using System.Collections.Generic;
using System.Diagnostics;

using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// Abstract plot panel. When it is the top plot panel, its X alignment settings are also copied
    /// into plotComposition, so the two copies must stay equal.
    /// </summary>
    public abstract partial class PlotVM : PlotPanelVM<IPanel>
    {
        internal List<int> measuredSlotIdxs;

        internal AlignGroupBase alignGroupX;

        /// Local attribute. If IsAligningX is changed, it must be also changed in the PlotComposition.
        internal bool isAligningDataX;

        /// Local attribute. If Is*Aligning* is changed, it must be also changed in the PlotComposition.
        internal bool isAligningLayoutX;

        public abstract PlotElementPlacement GetPlacement(object child);
        public abstract int GetSlotIndex(object child);

        public bool IsAligningLayoutX
        {
            set
            {
                isAligningLayoutX = value;
                // The local value is always stored. Only the top plot panel pushes it into the
                // composition and invalidates the composition layout.
                if (IsTopPlotPanel)
                {
                    var comp = plotComposition;
                    comp.isAligningLayoutX = value;
                    comp.InvalidateLayout();
                }
            }
        }

        public AlignGroupBase AlignGroupX
        {
            get { return alignGroupX; }
            set
            {
                alignGroupX = value;
                if (IsTopPlotPanel)
                    plotComposition.AlignGroupX = value;
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            if (IsTopPlotPanel)
                plotComposition.AlignGroupX = AlignGroupX;
            // Assigns the stored value back through the setter, so that the top panel copies it
            // into the composition once loaded.
            IsAligningLayoutX = isAligningLayoutX;
        }

        public override void OnUnloaded()
        {
            // We need to clean this before unloading plotComposition
            if (IsTopPlotPanel)
                plotComposition.AlignGroupX = null;
            base.OnUnloaded();
        }

        public void TopLevelMeasure(Area availableSize)
        {
            InvalidatePlotCompositionLayout();
            var pc = plotComposition;
            var pl = pc.plotLayout;
            // Order matters. A new measure is started, then PreMeasurePlot and MeasurePlot collect
            // padding and constraints, and only then is the plot rect solved from them.
            pl.StartNewMeasure(availableSize);
            PreMeasurePlot();
            MeasurePlot(PlotElementPlacement.Center, -1);
            var alX = AlignGroupX;
            // With an align group and layout alignment on, the plot rect is solved against the
            // group's offset and width. Otherwise -1.0 is passed for both.
            if (alX != null && isAligningLayoutX)
            {
                alX.isCheckedLayoutArrange = false;
                pl.SolvePlotRect(alX.maxPlotAreaOffsetX, alX.minPlotAreaWidth);
            }
            else
            {
                pl.SolvePlotRect(-1.0, -1.0);
            }
            MeasureThisLevel(availableSize, true);
        }

        public override bool MeasureOverride(ref Area availableSize)
        {
            EnsureComposition();

            if (IsTopPlotPanel)
            {
                TopLevelMeasure(availableSize);
                var pl = plotComposition.plotLayout;

                // An unbounded width becomes the sum of the side slots. For example, left 40 and
                // right 10 give 50. Height uses the top and bottom slots in the same way.
                var w =
                    availableSize.du == double.PositiveInfinity
                        ? pl.leftSlotSum + pl.rightSlotSum
                        : availableSize.du;

                var h =
                    availableSize.dv == double.PositiveInfinity
                        ? pl.topSlotSum + pl.bottomSlotSum
                        : availableSize.dv;

                // Make really sure that the debugger will be alerted if infinity or NaN is returned.
                if (Double.IsNaN(w + h) || Double.IsInfinity(w + h))
                    Debugger.Break();
                availableSize = new Area(w, h);
            }
            else
            {
                // Any dimension that is infinite or NaN makes this false.
                var isNotInfinite =
                    !(Double.IsInfinity(availableSize.du) || Double.IsNaN(availableSize.du)) &&
                    !(Double.IsInfinity(availableSize.dv) || Double.IsNaN(availableSize.dv));

                if (measureFromUplevel)
                    MeasureThisLevel(availableSize, false);
                else
                    InvalidatePlotCompositionLayout();

                if (!isNotInfinite)
                    availableSize = default(Area);  // Must return zero to ScrollView
            }

            // Always returns false.
            return false;
        }

        // Called whenever the size of the PlotVM is inferred (not set directly) - in particular
        // inside ScrollView. Must update clip, because PlotVM doesn't render its children, so standard
        // method of clipping the vizualization - clipping the content - fails. We need avoid clipping
        // of AxisLine and axis labels.

        public void UpdateClip(Area finalSize)
        {
            // Clips to the rectangle (0..width, 0..height) of the final size.
            MyPanel.SetClip(new Range2D(0.0, finalSize.du, 0.0, finalSize.dv));
        }
    }
}
