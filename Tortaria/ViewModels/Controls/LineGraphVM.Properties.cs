using System;
using Tortaria.Common;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// A curve of time-point data drawn on its own canvas over the central area.
    /// </summary>
    public partial class LineGraphVM
    {
        public LineGraphVM(IPanel view, DrawCanvas drawCanvas)
        {
            this.view = view;
            this.drawCanvas = drawCanvas;
            this.sCurve = new CurveImpl.SplicedCurve(drawCanvas);
            resetBoundsMeasure();
        }

        public TimePointsData TimePointsData
        {
            get { return timePointsData; }
            set
            {
                timePointsData = value;
                SubscribeDataSource();
            }
        }

        public DrawBrush Stroke { set { sCurve.StrokeBrush = value; } }

        /// <summary>The stroke also pads the plot area, so the layout is redone.</summary>
        public double StrokeThickness
        {
            set
            {
                sCurve.StrokeThickness = value;
                InvalidatePlotCompositionLayout();
            }
        }

        public double SplineTension { set { sCurve.SplineTension = value; InvalidateIfRenderNeeded(true); } }

        public double SweepWidth { set { sCurve.SweepWidth = value; InvalidateIfRenderNeeded(true); } }

        Range2D IPlotRectAwareElement.DataBounds { get { return bounds; } }

        internal void unsubscribeDataChange()
        {
            if (dataChangeD != null)
            {
                dataChangeD.Dispose();
                dataChangeD = null;
            }
        }

        internal void resetCurve()
        {
            sCurve.Clear();
        }

        internal void resetBoundsMeasure()
        {
            bounds = Range2D.Empty;
            measuredEndTime = double.NegativeInfinity;
        }

        /// <summary>
        /// A render is needed when the measured data reaches into the plot rectangle.
        /// </summary>
        internal bool checkRenderNeeded(PlotComposition comp)
        {
            if (comp == null || timePointsData == null || !timePointsData.IsVisible)
                return false;
            return !Range2D.IntersectionIn2D(bounds, comp.plotRect).IsEmptyInADimension;
        }

        /// <summary>Panning or zooming redraws the curve.</summary>
        public override void OnPlotRectChanged()
        {
            InvalidateIfRenderNeeded(true);
        }
    }
}
