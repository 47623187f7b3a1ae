/*
 * Keeps a set of plot compositions on one shared X data range and one shared plot-area position on
 * screen. Register gives a joining member the group's range, or takes the member's range when the
 * group has none yet. When a member's setPlotRect changes its X range, the member calls AlignOnX,
 * which copies that range to every member with isAligningDataX set. CheckLayoutAlignment finds the
 * largest left offset and smallest plot width over laid-out members and invalidates
 * layout-aligning members that do not match.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using Tortaria.Common;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels.Controls
{
    [Serializable]
	[AllowNullLiteral()]
	public class AlignGroupBase
	{
        internal bool isAligningX;

        /// <summary>
        /// Members in registration order; the PlotComposition.AlignGroupX setter adds and removes
        /// entries through Register and Unregister.
        /// </summary>
        internal List<PlotComposition> plotCompositions;

        public AlignGroupBase()
        {
            this.plotCompositions = new List<PlotComposition>();
            // Min above max marks the range as empty, which Register and AlignOnX test with
            // minValue <= maxValue.
            this.plotRectRangeX = new Range(double.PositiveInfinity, double.NegativeInfinity);
            // No alignment (PlotLayout.SolvePlotRect) until CheckLayoutAlignment has seen a layout.
            this.maxPlotAreaOffsetX = -1.0;
            this.minPlotAreaWidth = -1.0;
        }

        /// <summary>
        /// The group keeps its X range while members remain; the last one leaving empties it.
        /// </summary>
        public void Unregister(PlotComposition pc)
        {
            this.plotCompositions.Remove(pc);
            if (this.plotCompositions.Count == 0)
                this.plotRectRangeX = new Range(double.PositiveInfinity, double.NegativeInfinity);
        }

		public void Register(PlotComposition pc)
        {
            if (this.plotCompositions.Contains(pc))
            {
                System.Diagnostics.Debugger.Break();
            }
            this.plotCompositions.Add(pc);

            // A valid group range overrides the newcomer's own X range; the newcomer's range only
            // seeds an empty group.
            if (this.plotRectRangeX.minValue <= this.plotRectRangeX.maxValue)
            {
                if (pc.isAligningDataX)
                    pc.setPlotRect(new Range2D(this.plotRectRangeX, pc.plotRect.RangeY));
            }
            else
                plotRectRangeX = pc.plotRect.RangeX;
        }

        internal bool isCheckedLayoutArrange;
        internal double maxPlotAreaOffsetX;
        internal double minPlotAreaWidth;
        internal Range plotRectRangeX;

		public void AlignOnX(Range srcPlotRectRangeX)
        {
            Range newRange = srcPlotRectRangeX;
            // An empty source range, such as RescaleGroupOnX gives when no member has data,
            // changes nothing.
            if (newRange.minValue <= newRange.maxValue)
            {
                this.plotRectRangeX = srcPlotRectRangeX;

                // A member whose X range changes becomes the source in its own setPlotRect and
                // calls AlignOnX again; members whose rectangle already equals the new one return
                // from setPlotRect at once.
                foreach (var pc in this.plotCompositions)
                {
                    if (pc.isAligningDataX)
                        pc.setPlotRect(new Range2D(srcPlotRectRangeX, pc.plotRect.RangeY));
                }
            }
        }

        public void RescaleGroupOnX()
        {
            Range2D groupBounds = Range2D.Empty;

            foreach (var plotComposition in this.plotCompositions)
            {
                var dataBounds = plotComposition.evalDataBounds();
                groupBounds.Union(dataBounds);
            }

            this.AlignOnX(groupBounds.RangeX);
        }

        /// <summary>
        /// Example: laid-out members with offsets 40 and 55 and widths 300 and 280 give 55 and 280,
        /// so a layout-aligning member at offset 40 is invalidated.
        /// </summary>
        public void CheckLayoutAlignment()
        {
            // With no laid-out member the stored results are 0 and positive infinity.
            double maxOffsetX = 0;
            double minWidth = double.PositiveInfinity;

            foreach (var pc in this.plotCompositions)
            {
                // A composition not laid out yet has no plot area to align to.
                if (pc.plotLayout.centralScreenRect.IsEmpty)
                    continue;
                maxOffsetX = Math.Max(pc.plotLayout.plotAreaOffsetX, maxOffsetX);
                minWidth = Math.Min(pc.plotLayout.plotAreaWidth, minWidth);
            }

            this.maxPlotAreaOffsetX = maxOffsetX;
            this.minPlotAreaWidth = minWidth;

            foreach (var pc in this.plotCompositions)
            {
                PlotLayout layout = pc.plotLayout;
                if (pc.isAligningLayoutX &&
                    (!Utils.doubleAreClose(maxOffsetX, layout.centralScreenRect.RangeX.minValue + layout.plotCentralScreenRect.RangeX.minValue) ||
                     !Utils.doubleAreClose(minWidth, layout.plotCentralScreenRect.RangeX.maxValue - layout.plotCentralScreenRect.RangeX.minValue)))
                {
                    pc.InvalidateLayout();
                }
            }
        }
    }
}
