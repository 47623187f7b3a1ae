using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    /// A PlotUI element that can be used within PlotComposition  to test the features of the
    /// coordinate transformation features of PlotLayout; render a rectangle in a plot coordinate, given
    /// the rectangle's location and size, and a constraint padding around, measured relatively to the
    /// rectangle size. This is primarily used for testing, and later maybe as an annotation element,
    /// or as an arbitrary UI element constrained to the plot area.
    public partial class TestConstraintElementVM : PlotPanelVM<IPanel>
    {
        internal DrawCanvas drawCanvas;

        /// Local attribute. Rectangle in the plot coordinate system. PlotUI element renders a constraint
        /// for each dimension at a relative position of this rectangle, and if the constraint with padding
        /// here, it is added to the corresponding PlotLayout.
        internal Range2D propRect = Range2D.Empty;

        /// Local attribute. An extra space outside the rectangle. The top/bottom/left/right constraint padding
        /// corresponds to the top/bottom/left/right border of the rectangle, respectively.
        internal Padding constrThickness = Padding.empty;

        /// Local attribute
        internal ARGB color = ARGB.SolidBlack;

        /// Local attribute
        internal double conProp = 0.0;

        /// <summary>
        /// Every property setter calls this, so any change makes the constraints and the drawing be
        /// recomputed on the next layout.
        /// </summary>
        public void ValueSet()
        {
            InvalidatePlotCompositionLayout();
        }

        public Range2D PropRect
        {
            get { return propRect; }
            set
            {
                propRect = value;
                ValueSet();
            }
        }

        /// Affects the size of PlotUIElement if its dimension is not stretched.
        public Padding ConstrThickness
        {
            get { return constrThickness; }
            set
            {
                constrThickness = value;
                ValueSet();
            }
        }

        public ARGB Color
        {
            get { return color; }
            set
            {
                color = value;
                ValueSet();
            }
        }

        public double ConProp
        {
            get { return conProp; }
            set
            {
                conProp = value;
                ValueSet();
            }
        }

        public override bool MeasureOverride(ref Area availableSize)
        {
            EnsureComposition();

            render(plotComposition.plotLayout);

            // An unbounded size in either dimension returns zero. The render above has already run
            // by then.
            if (!(availableSize.du < double.PositiveInfinity && availableSize.dv < double.PositiveInfinity))
                availableSize = default(Area);  // Must return zero to ScrollView

            return false;
        }

        public override void MeasurePlot(PlotElementPlacement myPlacement, int mySlotIndex)
        {
            base.MeasurePlot(myPlacement, mySlotIndex);

            var pl = plotComposition.plotLayout;

            var mpl = constrThickness;

            var r = propRect;

            // Top and left constraints sit at the rectangle's minimum with negated padding. Bottom
            // and right constraints sit at its maximum with positive padding. A zero or negative
            // thickness adds no constraint.
            if (mpl.Top > 0.0)
                pl.vertConss.Add(new PlotAreaConstraint(r.RangeY.minValue, -mpl.Top));
            if (mpl.Bottom > 0.0)
                pl.vertConss.Add(new PlotAreaConstraint(r.RangeY.maxValue, mpl.Bottom));

            if (mpl.Left > 0.0)
                pl.horizConss.Add(new PlotAreaConstraint(r.RangeX.minValue, -mpl.Left));
            if (mpl.Right > 0.0)
                pl.horizConss.Add(new PlotAreaConstraint(r.RangeX.maxValue, mpl.Right));
        }

        internal void render(PlotLayout pl)
        {
            var r = pl.centralScreenRect;
            // While the central screen rect is empty, nothing is cleared or drawn, so the previous
            // drawing stays on the canvas.
            if (!r.IsEmpty)
            {
                // The drawCanvas is assumed to fit the screen rectangle pl.plotCentralScreenRect.
                var spr = pl.plotCentralScreenRect;

                // The rectangle propRect is compounded of relative values for the plot rectangle.
                var p = spr.RangeX.minValue + propRect.RangeX.minValue * spr.RangeX.Duration;
                // Relative values are scaled to the screen rect. For example, with screen X
                // 100..500 (duration 400) and propRect X 0.25..0.5, p = 100 + 0.25*400 = 200 and
                // the width is 0.25*400 = 100.
                var y = spr.RangeY.minValue + propRect.RangeY.minValue * spr.RangeY.Duration;

                var rScr = Range2D.FromRect(
                               p,
                               y,
                               propRect.RangeX.Duration * spr.RangeX.Duration,
                               propRect.RangeY.Duration * spr.RangeY.Duration
                           );

                // Clears first, so each render replaces the previous drawing instead of adding to
                // it.
                drawCanvas.Clear();
                var drawBrush = drawCanvas.GetSolidBrush(color);

                // Rectangle
                drawCanvas.AddRectangle(
                    Range2D.FromRect(
                        rScr.RangeX.minValue,
                        rScr.RangeY.minValue,
                        rScr.RangeX.Duration,
                        rScr.RangeY.Duration
                    ),
                    null,
                    drawBrush
                );

                // Constraints

                var mpl = constrThickness;

                // Each marker is a 2-px bar whose length equals its padding, drawn outside the
                // matching border. Top and bottom bars sit at the conProp fraction of the width;
                // for example, 0.5 of a 100-px width puts them 50 px from the left edge.
                if (mpl.Top > 0.0)
                {
                    drawCanvas.AddRectangle(
                        Range2D.FromRect(
                            rScr.RangeX.minValue + conProp * rScr.RangeX.Duration,
                            rScr.RangeY.minValue - mpl.Top,
                            2.0,
                            mpl.Top
                        ),
                        drawBrush,
                        null
                    );
                }

                if (mpl.Bottom > 0.0)
                {
                    drawCanvas.AddRectangle(
                        Range2D.FromRect(
                            rScr.RangeX.minValue + conProp * rScr.RangeX.Duration,
                            rScr.RangeY.maxValue,
                            2.0,
                            mpl.Bottom
                        ),
                        drawBrush,
                        null
                    );
                }

                // Left and right bars sit at the conProp fraction of the rectangle's height.
                if (mpl.Left > 0.0)
                {
                    drawCanvas.AddRectangle(
                        Range2D.FromRect(
                            rScr.RangeX.minValue - mpl.Left,
                            rScr.RangeY.minValue + conProp * rScr.RangeY.Duration,
                            mpl.Left,
                            2.0
                        ),
                        drawBrush,
                        null
                    );
                }

                if (mpl.Right > 0.0)
                {
                    drawCanvas.AddRectangle(
                        Range2D.FromRect(
                            rScr.RangeX.maxValue,
                            rScr.RangeY.minValue + conProp * rScr.RangeY.Duration,
                            mpl.Right,
                            2.0
                        ),
                        drawBrush,
                        null
                    );
                }
            }
        }
    }
}
