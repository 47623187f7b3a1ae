/*
 * Holds the data rectangle shown by one plot, the elements drawn in it and the panels laid out
 * with it. Every change of that rectangle goes through setPlotRect, which widens zero-size axes,
 * raises plotRectChangedEvent, calls each element's OnPlotRectChanged and passes a changed X range
 * to the X align group. Pan and Zoom turn screen distances into data distances with the layout's
 * central plot size; the Rescale methods and adjustDataBounds derive the rectangle from the
 * elements' data bounds. Touch manipulations and auto-scale requests from panels arrive through
 * manipulate and the Auto methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using Tortaria.Common;
using Range = Tortaria.Common.Range;
using Tortaria.Adapters;

namespace Tortaria.ViewModels.Controls
{
    [Serializable]
    [AllowNullLiteral()]
    public class PlotComposition
    {
        internal IPlotCompositionProvider owner;
        internal PlotPanelVM topLevelPlotPanel;

        internal DateTime testIDDate;
        internal Area emptyPlotSize;

        /// <summary>
        /// The first default also becomes the visible rectangle while that is empty; later values
        /// only change what Rescale falls back to.
        /// </summary>
        public Range2D DefaultPlotRectangle
        {
            set
            {
                if (this.plotRect.IsEmpty)
                    this.plotRect = value;

                this.defaultPlotRectangle = value;
            }
        }

        internal bool autoAdjustX;
        internal bool autoKeepXTimeWindow;
        internal double xTimeWindowStepRatio;
        internal bool autoAdjustY;
        internal bool keepMaxBoundsWhenAutoAdjust;

        internal Range2D plotRect;
        internal FSharpEvent<Range2D> plotRectChangedEvent;
        internal List<IPlotRectAwareElement> plotRectAwareElements;

        internal PlotLayout plotLayout;
        internal List<PlotPanelVM> layoutUIElements;

        internal AlignGroupBase alignGroupX;
        internal AlignGroupBase alignGroupY;
        internal bool isAlignXSource;
        internal bool isAligningDataX;
        internal bool isAligningLayoutX;

        /// <summary>
        /// Invalidate Layout for all PlotPanels in this PlotComposition
        /// </summary>
        public void InvalidateLayout()
        {
            // Panels are only invalidated on the valid-to-invalid change, so repeated calls cost
            // nothing until the layout is marked valid again.
            if (this.plotLayout.isValid)
            {
                this.plotLayout.isValid = false;

                foreach (PlotPanelVM ppvm in this.layoutUIElements)
                    ppvm.InvalidateMeasure();
            }
        }

        internal bool rescaleToDataBounds;
        internal Range2D defaultPlotRectangle;

        public void ChildDataBoundsUpdated(IPlotRectAwareElement prael)
        {
            if (this.autoAdjustX || this.autoAdjustY)
            {
                // The element's bounds are merged into the current rectangle, so this path only
                // ever grows the view; a rectangle that already contains them causes no update.
                var newDataBoundsPossibility = this.plotRect;
                newDataBoundsPossibility.Union(prael.DataBounds);

                if (!newDataBoundsPossibility.Equals(this.plotRect))
                {
                    this.adjustDataBounds(newDataBoundsPossibility);
                }
            }
        }

        public void Pan(double dx, double dy)
        {
            if (!this.plotRect.IsEmpty)
            {
                Area centralScreenSize = this.plotLayout.plotCentralScreenSize;

                Range2D newPlotRect = this.plotRect;

                if( this.plotRect.RangeX.minValue <= this.plotRect.RangeX.maxValue && centralScreenSize.du > 0)
                {
                    // Screen pixels become data units by the ratio of data width to pixel width:
                    // with X 0..10 over 200 pixels, dx = 20 shifts by 1.
                    newPlotRect.RangeX.Shift( dx / centralScreenSize.du * (this.plotRect.RangeX.maxValue - this.plotRect.RangeX.minValue));
                }

                if( this.plotRect.RangeY.minValue <= this.plotRect.RangeY.maxValue && centralScreenSize.dv > 0)
                {
                    // Y uses -dy because the screen v axis runs opposite to data Y, as the 1 -
                    // point.Y / dv in Zoom also assumes.
                    newPlotRect.RangeY.Shift( -dy / centralScreenSize.dv * (this.plotRect.RangeY.maxValue - this.plotRect.RangeY.minValue));
                }

                this.setPlotRect( newPlotRect );
            }
        }
        public void Zoom(SimPoint point, double fx, double fy)
        {
            if (!this.plotRect.IsEmpty)
            {
                Area centralScreenSize = this.plotLayout.plotCentralScreenSize;

                Range2D newPlotRect = this.plotRect;

                if (this.plotRect.RangeX.minValue <= this.plotRect.RangeX.maxValue && centralScreenSize.du > 0)
                {
                    // o is (1 - fx) times the data value under the point, which keeps that value
                    // fixed: X 0..10 over 100 pixels, point.X = 25 gives anchor 2.5, and fx = 0.5
                    // gives o = 1.25 and range 1.25..6.25, where 2.5 still lies a quarter across.
                    double o = (1 - fx) * ( this.plotRect.RangeX.minValue + point.X / centralScreenSize.du * (this.plotRect.RangeX.maxValue - this.plotRect.RangeX.minValue) );
                    newPlotRect.RangeX = new Range( fx * this.plotRect.RangeX.minValue + o , fx * this.plotRect.RangeX.maxValue + o );
                }

                if( this.plotRect.RangeY.minValue <= this.plotRect.RangeY.maxValue && centralScreenSize.dv > 0  )
                {
                    double o = (1 - fy) * ( this.plotRect.RangeY.minValue + (1- point.Y / centralScreenSize.dv)* (this.plotRect.RangeY.maxValue - this.plotRect.RangeY.minValue) );
                    newPlotRect.RangeY = new Range( fy * this.plotRect.RangeY.minValue + o, fy * this.plotRect.RangeY.maxValue + o );
                }

                // An axis with factor 1 is exempt; if either zoomed axis is rejected, neither axis
                // changes.
                if ((fx == 1 || PlotAreaSolver.IsRangeSignificant(newPlotRect.RangeX)) &&
                    (fy == 1 || PlotAreaSolver.IsRangeSignificant(newPlotRect.RangeY)))
                // Do not zoom X or Y to extreme zoom-in values.
                {
                    this.setPlotRect( newPlotRect );
                }
            }
        }

        /// <summary>
        /// Rescale entire plot rectangle.
        /// </summary>
        public void Rescale()
        {
            Range2D dataBounds = this.evalDataBounds();
            // Data bounds are used when asked for or when the default has an empty axis; a kept
            // time window takes the default X width ending at the data's X max, so default 0..60
            // with data 100..250 gives 190..250.
            Range2D newPlotRect = (this.rescaleToDataBounds || this.defaultPlotRectangle.IsEmptyInADimension) ? dataBounds :
            (this.autoAdjustX && this.autoKeepXTimeWindow && (dataBounds.RangeX.minValue <= dataBounds.RangeX.maxValue)) ?
            new Range2D(new Range(dataBounds.RangeX.maxValue - (this.defaultPlotRectangle.RangeX.maxValue - this.defaultPlotRectangle.RangeX.minValue), dataBounds.RangeX.maxValue),
                this.defaultPlotRectangle.RangeY) :
            this.defaultPlotRectangle;

            if (!newPlotRect.IsEmpty)
            {
                this.setPlotRect( newPlotRect );
            }
        }

        /// <summary>
        /// Rescale X axis of plot rect.
        /// </summary>
        public void RescaleX()
        {
            Range2D dataBounds = this.evalDataBounds();
            if (dataBounds.RangeX.minValue <= dataBounds.RangeX.maxValue)
            {
                this.setPlotRect(new Range2D(dataBounds.RangeX, this.plotRect.RangeY));
            }
            else
            {
                // Without X data of its own, the composition asks its group to rescale X from all
                // members' data.
                if (this.alignGroupX != null)
                {
                    this.alignGroupX.RescaleGroupOnX();
                }
            }
        }

        /// <summary>
        /// Rescale Y axis of plot rect.
        /// </summary>
        public void RescaleY()
        {
            Range2D dataBounds = this.evalDataBounds();
            if (dataBounds.RangeY.minValue <= dataBounds.RangeY.maxValue)
            {
                this.setPlotRect(new Range2D(this.plotRect.RangeX, dataBounds.RangeY));
            }
        }

        internal void setPlotRect(Range2D newPlotRect)
        {
                    if (!newPlotRect.Equals(this.plotRect))
                {
                    // A zero-height range is widened around its min value: Y 5..5 with the default
                    // size 1 becomes 4.5..5.5.
                    if (newPlotRect.RangeY.maxValue - newPlotRect.RangeY.minValue == 0)
                    {
                        newPlotRect.RangeY = new Range(newPlotRect.RangeY.minValue - this.emptyPlotSize.dv / 2, newPlotRect.RangeY.minValue + this.emptyPlotSize.dv / 2);
                    }
                    if (newPlotRect.RangeX.maxValue - newPlotRect.RangeX.minValue == 0)
                    {
                        newPlotRect.RangeX = new Range(newPlotRect.RangeX.minValue - this.emptyPlotSize.du / 2, newPlotRect.RangeX.minValue + this.emptyPlotSize.du / 2);
                    }

                    // The flag stays set from here through the change events and AlignOnX, so any
                    // nested call that tries to change this rectangle during that time throws.
                    if (this.isAlignXSource)
                    {
                        throw new InvalidOperationException("Unexpected reccurence in setPlotRect while aligningX.");
                    }
                    // Only a real X change in a grouped composition makes it the source; Y-only
                    // changes stay local.
                    this.isAlignXSource = this.alignGroupX != null && !newPlotRect.RangeX.Equals(this.plotRect.RangeX);

                    this.plotRect = newPlotRect;
                    this.plotRectChangedEvent.Trigger(newPlotRect);
                    foreach (var ael in this.plotRectAwareElements)
                    {
                        ael.OnPlotRectChanged();
                    }

                    // The group is aligned after this composition has stored its rectangle, so
                    // AlignOnX's call back on this member finds it equal and returns.
                    if (this.isAlignXSource)
                    {
                        this.alignGroupX.AlignOnX(newPlotRect.RangeX);
                        this.isAlignXSource = false;
                    }
                }
        }

        internal void adjustDataBounds(Range2D newDataBounds)
        {
            if (!newDataBounds.IsEmpty)
            {
                Range2D newPlotRect = this.plotRect;
                // An empty rectangle takes the data bounds whole, whatever the auto-adjust flags.
                if (newPlotRect.IsEmpty)
                    newPlotRect = newDataBounds;
                else
                {
                    if (this.autoAdjustX)
                    {
                        if (this.autoKeepXTimeWindow)
                        {
                            double oldMaxX = this.plotRect.RangeX.maxValue;
                            double deltaX = newDataBounds.RangeX.maxValue - oldMaxX;
                            if (deltaX > 0)
                            {
                                // The window advances in whole steps of width times
                                // xTimeWindowStepRatio: width 60 and ratio 0.25 give a step of 15,
                                // so data max 20 past the old max shifts by 30.
                                double width = (this.plotRect.RangeX.maxValue - this.plotRect.RangeX.minValue) * this.xTimeWindowStepRatio;
                                if (width > 0)
                                {
                                    newPlotRect.RangeX.Shift(Math.Ceiling(deltaX / width) * width);
                                }
                                else
                                {
                                    newPlotRect.RangeX.Shift(deltaX);
                                }
                            }
                        }
                        else
                        {
                            // Without a kept window X follows the data range directly; from
                            // ChildDataBoundsUpdated this is the merged range, so it does not
                            // shrink.
                            newPlotRect.RangeX = newDataBounds.RangeX;
                        }
                    }
                    if (this.autoAdjustY)
                    {
                        if (this.keepMaxBoundsWhenAutoAdjust)
                        {
                            // Keeping max bounds lets Y only grow; otherwise Y takes the given
                            // range.
                            newPlotRect.RangeY.Union(newDataBounds.RangeY);
                        }
                        else
                        {
                            newPlotRect.RangeY = newDataBounds.RangeY;
                        }
                    }
                }

                this.setPlotRect(newPlotRect);
            }
        }

        internal Range2D evalDataBounds()
        {
            // With no elements, or none with data, the result stays empty and callers skip their
            // update.
            Range2D result = Range2D.Empty;
            foreach (var prae in this.plotRectAwareElements)
            {
                result.Union(prae.DataBounds);
            }
            return result;
        }

        /// <summary>
        /// The size a zero-width axis is widened to (setPlotRect), in data units.
        /// </summary>
        internal static readonly Area DefaultEmptyPlotSize = new Area(1.0, 1.0);

        public PlotComposition(IPlotCompositionProvider owner)
        {
            this.owner = owner;
            this.testIDDate = DateTime.Now;
            this.emptyPlotSize = DefaultEmptyPlotSize;
            // A ratio of 1 makes the kept time window jump by its full width.
            this.xTimeWindowStepRatio = 1.0;
            // Data X alignment is on by default, so a composition follows its group's X range once
            // it joins one.
            this.isAligningDataX = true;
            this.plotRect = Range2D.Empty;
            this.defaultPlotRectangle = Range2D.Empty;
            this.plotRectChangedEvent = new FSharpEvent<Range2D>();
            this.plotRectAwareElements = new List<IPlotRectAwareElement>();
            this.plotLayout = new PlotLayout();
            this.layoutUIElements = new List<PlotPanelVM>();
        }

        public Range2D PlotRect { get { return this.plotRect; } }

        public PlotLayout PlotLayout { get { return this.plotLayout; } }

        /// <summary>
        /// Moving to another group leaves the old one first; joining a group with an X range takes
        /// that range.
        /// </summary>
        public AlignGroupBase AlignGroupX
        {
            get { return this.alignGroupX; }
            set
            {
                // Setting the same group again does nothing, so Register never sees this
                // composition twice from here.
                if (object.ReferenceEquals(this.alignGroupX, value))
                    return;
                if (this.alignGroupX != null)
                    this.alignGroupX.Unregister(this);
                this.alignGroupX = value;
                if (value != null)
                    value.Register(this);
            }
        }

        public void UnregisterPlotRectAwareElement(IPlotRectAwareElement element)
        {
            this.plotRectAwareElements.Remove(element);
        }

        /// <summary>
        /// Dragging moves the data with the pointer; a scale above 1 zooms in around the
        /// manipulation's position. The central navigation panel lies over the central area; the
        /// axis navigation panels lie in border slots, which span the whole panel (panel
        /// coordinates).
        /// </summary>
        internal void manipulate(IManipulationDelta d, bool onX, bool onY, bool overCentralArea)
        {
            SimPoint t = d.Translation;
            // The translation is negated before Pan so the data follows the pointer instead of
            // moving against it.
            if ((onX && t.X != 0.0) || (onY && t.Y != 0.0))
                this.Pan(onX ? -t.X : 0.0, onY ? -t.Y : 0.0);
            double scale = d.Scale;
            // A non-positive scale is ignored; Zoom gets 1 / scale, so a scale of 2 halves the
            // visible range.
            if (scale > 0.0 && scale != 1.0)
            {
                SimPoint p = d.Position;
                var pa = this.plotLayout.plotCentralScreenRect;
                var ca = this.plotLayout.centralScreenRect;
                // Zoom expects the point relative to the central plot area; when that area is
                // empty in a dimension the position goes unchanged.
                if (!pa.IsEmptyInADimension)
                    p = overCentralArea
                        ? new SimPoint(p.X - pa.RangeX.minValue, p.Y - pa.RangeY.minValue)
                        : new SimPoint(p.X - ca.RangeX.minValue - pa.RangeX.minValue, p.Y - ca.RangeY.minValue - pa.RangeY.minValue);
                this.Zoom(p, onX ? 1.0 / scale : 1.0, onY ? 1.0 / scale : 1.0);
            }
        }

        /// <summary>
        /// Each entry point picks the axes it moves; only ManipulateBoth reports a position over
        /// the central area.
        /// </summary>
        public void ManipulateBoth(IManipulationDelta d) { this.manipulate(d, true, true, true); }
        public void ManipulateX(IManipulationDelta d) { this.manipulate(d, true, false, false); }
        public void ManipulateY(IManipulationDelta d) { this.manipulate(d, false, true, false); }

        /// <summary>
        /// The point is not used; each call rescales from data or defaults.
        /// </summary>
        public void AutoBoth(SimPoint p) { this.Rescale(); }
        public void AutoX(SimPoint p) { this.RescaleX(); }
        public void AutoY(SimPoint p) { this.RescaleY(); }
    }
}
