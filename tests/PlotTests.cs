/*
 * Exercises plot layout and axis drawing through small test doubles instead of a UI toolkit. View
 * stands in for a panel: View.Layout repeatedly measures the first view marked dirty, roots before
 * their children, and then arranges each root, so plots in an align group can settle on a shared
 * plot area. RecordingCanvas and RecordingPath give every character a fixed 7 px width and record
 * each text and the length of each line, which lets tests assert widths, tick counts and labels.
 * AlignedPlot wires a Plot with X and Y axes and a line graph whose default rectangle comes from
 * an F# setup function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.ViewModels;
using Tortaria.ViewModels.Controls;
using Xunit;
using Range = Tortaria.Common.Range;

namespace Tests
{
    public class PlotLayoutTests
    {
        [Fact]
        public void LayoutPlacesPlotAreaInsideSlotsPaddingAndConstraints()
        {
            var pl = new PlotLayout();
            // The area is 500 x 300 px, with slots left 40 (the wider of 30 and 40), right 10 and
            // bottom 20, and a padding of 2 on every side of the plot area.
            pl.StartNewMeasure(new Area(500, 300));
            pl.PlaceInSlot(PlotElementPlacement.Left, 0, 30);
            pl.PlaceInSlot(PlotElementPlacement.Left, 0, 40);   // a slot is as wide as its widest element
            pl.PlaceInSlot(PlotElementPlacement.Right, 0, 10);
            pl.PlaceInSlot(PlotElementPlacement.Bottom, 0, 20);
            Assert.Equal(20, pl.TopBottomHeightSoFar());
            pl.RequirePlotAreaPadding(new Padding(2));
            pl.RequirePlotAreaPadding(new Padding(1));            // the larger padding stays
            pl.SolvePlotRect(-1, -1);

            // The central area runs x from 40 to 500 - 10 = 490 and y from 0 to 300 - 20 = 280;
            // the plot inside it spans 0..450 with padding and 2..448 without, so it is 446 px
            // wide.
            Assert.Equal(new Range2D(40, 490, 0, 280), pl.centralScreenRect);
            Assert.Equal(new Range2D(2, 448, 2, 278), pl.plotCentralScreenRect);
            Assert.Equal(new Range2D(0, 450, 0, 280), pl.plotCentralScreenRectWithPadding);
            Assert.Equal(446, pl.PlotCentralScreenSize.Width);

            // The right edge of the plot plus 30 px must stay inside the central area; a point at
            // the middle reaching 250 px left can only fit by shrinking and moving right.
            pl.StartNewMeasure(new Area(500, 300));
            pl.PlaceInSlot(PlotElementPlacement.Left, 0, 40);
            pl.PlaceInSlot(PlotElementPlacement.Right, 0, 10);
            // Each constraint pairs a fraction of the plot's width with a pixel offset from that
            // point, and the point plus the offset must lie within the central area's 0..450.
            pl.horizConss.Add(new PlotAreaConstraint(1.0, 30));
            pl.horizConss.Add(new PlotAreaConstraint(0.5, -250));
            pl.SolvePlotRect(-1, -1);
            var plot = pl.plotCentralScreenRect.RangeX;
            Assert.Equal(new Range(80, 420), plot);                 // 80 + 0.5*340 - 250 = 0, 420 + 30 = 450
            // In panel coordinates: the central area's left edge 40 plus the plot's left edge 80.
            Assert.Equal(40 + 80, pl.plotAreaOffsetX);

            // An align group imposes its left edge (panel coordinates) and width.
            pl.SolvePlotRect(100, 300);
            // The left edge 100 in panel coordinates minus the central area's 40 gives 60, and the
            // imposed width 300 ends the plot at 360.
            Assert.Equal(new Range(60, 360), pl.plotCentralScreenRect.RangeX);
            Assert.Equal(120, pl.plotAreaOffsetX); // the unaligned edge, for the group's check
        }

        [Fact]
        public void ZoomKeepsThePointUnderTheCursorAndStopsAtInsignificantRanges()
        {
            var pc = new PlotComposition(null);
            pc.DefaultPlotRectangle = new Range2D(0, 1, 0, 1);
            // A 100 x 100 area with no slots maps 0..1 onto the full 100 px on each axis.
            pc.PlotLayout.StartNewMeasure(new Area(100, 100));
            pc.PlotLayout.SolvePlotRect(-1, -1);
            // The factor 0.5 halves the x range around the cursor's 0.5 (at 50 px) to 0.25..0.75,
            // while the factor 1 leaves y at 0..1.
            pc.Zoom(new SimPoint(50, 50), 0.5, 1);
            Assert.Equal(new Range2D(0.25, 0.75, 0, 1), pc.PlotRect);
            pc.Zoom(new SimPoint(50, 50), 1e-12, 1);              // too narrow to label: ignored
            Assert.Equal(new Range2D(0.25, 0.75, 0, 1), pc.PlotRect);
        }

        [Fact]
        public void LinearXAxisStepsGrowUntilLabelsFit()
        {
            // 0..10 over 500 px with 7 px characters: 0.1, 0.2 and 0.5 steps are too narrow for
            // their labels, a step of 1 (50 px) fits "10" with its padding.
            double rd = 0.0;
            // rd returns the rounding step the labels use, here the same as the chosen step.
            double delta = axesImpl.findIdealDeltaX(0.0, 10.0, 500.0, ref rd, 7.0);
            Assert.Equal(1.0, delta, 12);
            Assert.Equal(1.0, rd, 12);

            // Labels are multiples of the rounding step without binary noise or a negative zero.
            Assert.Equal("0.7", axesImpl.numStrRound(0.7, 0.1));
            // -0.04 rounds to the multiple 0 of 0.1 and prints without a sign.
            Assert.Equal("0", axesImpl.numStrRound(-0.04, 0.1));
        }

        [Fact]
        public void LogAxisLabelsDecadesAndThinsThemWhenDense()
        {
            var canvas = new RecordingCanvas();
            var path = (RecordingPath)canvas.AddPath();
            var pc = new PlotComposition(null);
            // The Y values are base-10 exponents: 4 decades over 400 px.
            pc.DefaultPlotRectangle = new Range2D(0, 1, -9, -5);    // 1e-9 .. 1e-5 on a log10 Y axis
            pc.PlotLayout.StartNewMeasure(new Area(400, 400));
            pc.PlotLayout.SolvePlotRect(-1, -1);

            // 100 px a decade: every decade, 2 and 5 labelled, short ticks at 2..9.
            double width = axesImpl.renderAxisLog(path, pc, 400.0, 4.0, false, 60.0, false);
            // RecordingPath keeps each tick's length, so ticks are counted by length: 5 long ones
            // (length 5) at the decades -9 to -5, and 8 short ones (length 2) in each of the 4
            // decades.
            Assert.Equal(5, path.Lines.Count(l => l == 5.0));
            Assert.Equal(4 * 8, path.Lines.Count(l => l == 2.0));
            Assert.Contains("2×10", canvas.Texts);
            // The exponents are drawn as texts of their own, separate from mantissa texts such as
            // "2×10".
            Assert.Equal(new[] { "-9", "-8", "-7", "-6", "-5" }, canvas.Texts.Where(t => t.StartsWith("-")).Distinct());
            Assert.Equal(6 * RecordingCanvas.CharWidth, width);      // "2×10" and "-9"

            // 40 decades in 400 px: labels every second decade, no short ticks.
            pc.setPlotRect(new Range2D(0, 1, -20, 20));
            axesImpl.renderAxisLog(path, pc, 400.0, 40.0, false, 60.0, false);
            Assert.Equal(21, path.Lines.Count);                     // -20, -18, ..., 20
            Assert.DoesNotContain(2.0, path.Lines);
            Assert.Contains("-20", canvas.Texts);
            Assert.DoesNotContain("-19", canvas.Texts);
        }

        [Theory]
        [InlineData(1.0)]   // the default line: a 1.5 px padding
        [InlineData(2.0)]   // a 2 px padding
        public void AlignedPlotsShareThePlotAreaFromTheFirstLayoutAndFollowAPan(double lineWidth)
        {
            var group = new AlignGroupBase();
            var (a, aLabels) = AlignedPlot(group, 10, 1, lineWidth);
            // b's Y axis runs to 100000, so its labels are wider and its left slot is wider than
            // a's.
            var (b, bLabels) = AlignedPlot(group, 20, 100000, lineWidth);   // wider Y labels
            // Both join the group before the first layout, as when a view raises Loaded first.
            a.Vm.EnsureComposition();
            b.Vm.EnsureComposition();
            View.Layout(new Area(300, 200), a, b);
            PlotLayout la = a.Vm.PlotComposition.PlotLayout, lb = b.Vm.PlotComposition.PlotLayout;
            Assert.True(la.PlotCentralScreenSize.Width > 100);
            // Both plots' left edges (central left plus plot left, in panel coordinates) equal the
            // larger of their unaligned offsets, so the plot with narrower labels moves right to
            // match.
            Assert.Equal(Math.Max(la.plotAreaOffsetX, lb.plotAreaOffsetX), la.centralScreenRect.RangeX.minValue + la.plotCentralScreenRect.RangeX.minValue);
            Assert.Equal(la.centralScreenRect.RangeX.minValue + la.plotCentralScreenRect.RangeX.minValue,
                         lb.centralScreenRect.RangeX.minValue + lb.plotCentralScreenRect.RangeX.minValue);
            Assert.Equal(la.PlotCentralScreenSize.Width, lb.PlotCentralScreenSize.Width);
            Assert.Equal("0", bLabels.Texts[0]);
            Assert.Equal("20", bLabels.Texts.Last());

            a.Vm.PlotComposition.Pan(la.PlotCentralScreenSize.Width / 5, 0);   // a fifth of 0..10
            View.Layout(new Area(300, 200), a, b);
            Assert.Equal("2", aLabels.Texts[0]);
            // After the second layout, b's X labels are the same list as a's, starting at 2 after
            // a's pan.
            Assert.Equal(aLabels.Texts, bLabels.Texts);
        }

        [Fact]
        public void LineGraphPannedPastTheStartOfItsDataAndBackDrawsItAgain()
        {
            var (root, _) = AlignedPlot(new AlignGroupBase(), 10, 10, 1.0);
            // children holds the child view models in placement order: X axis, Y axis, then the
            // line graph.
            var line = (LineGraphVM)root.children[2];
            var data = new CollectionTimePointsData();
            // 11 points zigzag between 0 and 10, with x from 0 to 10.
            data.SetCollection(Enumerable.Range(0, 11).Select(i => new SimPoint(i, i % 2 * 10)).ToArray(), true);
            line.TimePointsData = data;
            View.Layout(new Area(300, 200), root);
            var pc = root.Vm.PlotComposition;
            double width = pc.PlotLayout.PlotCentralScreenSize.Width;
            pc.Pan(-3 * width, 0);   // x -30..-20: the read range ends before the data
            View.Layout(new Area(300, 200), root);
            // Segments is static and shared by every path, so it is zeroed just before the pan
            // back, and only a polyline drawn after that counts.
            RecordingPath.Segments = 0;
            pc.Pan(3 * width, 0);
            View.Layout(new Area(300, 200), root);
            // 10 segments connect all 11 points, so the data is read again in full after the pan
            // back.
            Assert.Equal(10, RecordingPath.Segments);   // the zigzag through all 11 points
        }

        /// <summary>A plot over x 0..xMax, y 0..yMax with an X axis below, a Y axis left and a line graph.</summary>
        static (View, RecordingCanvas) AlignedPlot(AlignGroupBase group, double xMax, double yMax, double lineWidth)
        {
            // The root View carries the Plot, each child View carries its axis or graph view
            // model, and Place registers that model with the plot's panel.
            var plot = new Plot();
            var root = new View(null) { Vm = plot };
            plot.View = root;
            var xLabels = new RecordingCanvas();
            View x = new View(root), y = new View(root), line = new View(root);
            plot.Place(x.Vm = new PlotAxisXVM(x, xLabels), PlotElementPlacement.Bottom);
            plot.Place(y.Vm = new PlotAxisYVM(y, new RecordingCanvas()), PlotElementPlacement.Left);
            plot.Place(line.Vm = new LineGraphVM(line, new RecordingCanvas()) { StrokeThickness = lineWidth }, PlotElementPlacement.Center);
            plot.AlignGroupX = group;
            plot.IsAligningLayoutX = true;
            // The setup function gives the plot's composition its default rectangle and returns
            // null as its Unit result.
            plot.PlotCompositionController = new SetupPlotCompositionController
            {
                setup = FSharpFunc<PlotComposition, Unit>.FromConverter(pc => { pc.DefaultPlotRectangle = new Range2D(0, xMax, 0, yMax); return null; })
            };
            return (root, xLabels);
        }

        /// <summary>
        /// GetSlotIndex always gives 0, so each element shares the first slot of its placement;
        /// GetPlacement throws for a child that was never placed, as a Dictionary indexer does.
        /// </summary>
        sealed class Plot : PlotVM
        {
            readonly Dictionary<object, PlotElementPlacement> placements = new Dictionary<object, PlotElementPlacement>();
            public void Place(PlotPanelVM child, PlotElementPlacement placement)
            {
                // MyPanel is the root View, so the model joins that view's children, where Layout
                // and Of find it.
                placements[child] = placement;
                ((View)MyPanel).children.Add(child);
            }
            public override PlotElementPlacement GetPlacement(object child) => placements[child];
            public override int GetSlotIndex(object child) => 0;
        }

        /// <summary>
        /// A view layer's panel, laid out as WPF does: a measure asked for while the panel measures
        /// itself is dropped, the topmost panel asking is measured first, and a new desired size
        /// asks the parent again. A plot panel's view provides its composition to the children.
        /// </summary>
        sealed class View : IPlotAxisBase, IPlotCompositionProvider
        {
            public PlotPanelVM Vm;
            readonly View parent;
            public readonly List<object> children = new List<object>();
            bool dirty = true, measuring;
            Area size, desired;

            public View(View parent) { this.parent = parent; }

            static View Of(object child) => (View)((PlotPanelVM)child).MyPanel;

            public static void Layout(Area size, params View[] roots)
            {
                // Up to 100 passes each measure only the first dirty view found among the roots
                // and their direct children, roots first; the cap ends the loop if measures keep
                // marking views dirty.
                for (int i = 0; i < 100; i++)
                {
                    View next = roots.SelectMany(r => new[] { r }.Concat(r.children.Select(Of))).FirstOrDefault(v => v.dirty);
                    if (next == null) break;
                    // A root is measured with the full size, and a child with the size its parent
                    // last gave it.
                    next.Measure(next.parent == null ? size : next.size);
                }
                // Once no view is dirty, or the cap is reached, every root is arranged with the
                // full size.
                foreach (View r in roots) { Area s = size; r.Vm.ArrangeOverride(ref s); }
            }

            void Measure(Area available)
            {
                // While measuring is set, InvalidateMeasure on this view is dropped, and children
                // finishing their own measure do not mark it dirty again.
                measuring = true;
                Area s = available;
                Vm.MeasureOverride(ref s);
                measuring = false;
                dirty = false;
                size = available;
                // A changed desired size marks the parent dirty only when the parent is not
                // measuring itself, because a measuring parent reads the new size right after this
                // call.
                if (!s.Equals(desired) && parent != null && !parent.measuring) parent.dirty = true;
                desired = s;
            }

            public void InvalidateMeasure() { if (!measuring) dirty = true; }
            public void MeasureChild(object child, Area availableScreenSize) => Of(child).Measure(availableScreenSize);
            public Area DesiredSizeOfChild(object child) => Of(child).desired;
            public void ArrangeChild(object child, Range2D finalRect) { }
            public IEnumerable Children => children;
            public IUIElement ParentVisual => parent;
            /// <summary>
            /// Only the root passes on its plot's composition; child views provide null.
            /// </summary>
            PlotComposition IPlotCompositionProvider.PlotComposition => parent == null ? ((IPlotCompositionProvider)Vm).PlotComposition : null;
            public string Name => "plot";
            public bool IsLog { get; set; }
            public IObservable<Unit> Loaded => null;
            public IObservable<Unit> Unloaded => null;
            public IObservable<MouseEventArgsVM> MouseLeftButtonDown => null;
            public IObservable<MouseEventArgsVM> MouseLeftButtonUp => null;
            public IObservable<MouseEventArgsVM> MouseMove => null;
            public IObservable<MouseWheelEventArgsVM> MouseWheel => null;
            public IObservable<MouseEventArgsVM> LostMouseCapture => null;
            public IObservable<MouseEventArgsVM> TryDoubleTap => null;
            public bool CaptureMouse(MouseEventArgsVM args) => false;
            public void ReleaseMouseCapture() { }
            public IObservable<IManipulationDelta> TryManipulation(IUIElement reference) => null;
            public void SetClip(Range2D clip) { }
        }

        sealed class RecordingCanvas : DrawCanvas
        {
            /// <summary>
            /// Fixed character metrics make widths predictable: a text of k characters is 7k px
            /// wide, and the zero character measures 7 x 12.
            /// </summary>
            public const double CharWidth = 7, CharHeight = 12;
            public readonly List<string> Texts = new List<string>();
            public override Range2D Clip { get; set; }
            public override DrawPath AddPath() => new RecordingPath(this);
            public override void AddRectangle(Range2D rect, DrawBrush fill, DrawBrush stroke) { }
            public override object AddText(string text) { Texts.Add(text); return text; }
            public override double TextWidth(object txt) => ((string)txt).Length * CharWidth;
            public override double TextHeight(object txt) => CharHeight;
            public override void MoveTextTo(object txt, double left, double top) { }
            public override void SetTextFontSize(object txt, double size) { }
            /// <summary>
            /// Clear empties Texts, so texts recorded before a clear are gone.
            /// </summary>
            public override void Clear() => Texts.Clear();
            public override DrawBrush GetSolidBrush(ARGB argb) => null;
            public override double ZeroWidth => CharWidth;
            public override double ZeroHeight => CharHeight;
            public override void MeasureCanvas() { }
        }

        sealed class RecordingPath : DrawPath
        {
            readonly DrawCanvas canvas;
            /// <summary>Length of each line added.</summary>
            public readonly List<double> Lines = new List<double>();
            public RecordingPath(DrawCanvas canvas) { this.canvas = canvas; }
            public override DrawCanvas Canvas => canvas;
            public override DrawBrush Stroke { get; set; }
            public override double StrokeThickness { get; set; }
            public override double OffsetX { get; set; }
            public override double OffsetY { get; set; }
            public override void SetOffset(double x, double y) { }
            public override void Remove() { }
            public override void StartFigure(double x, double y) { }
            public override void AddLineSegmentToFigure(double x, double y) { }
            /// <summary>Segments of the last polyline added.</summary>
            public static int Segments;
            /// <summary>
            /// Records only the count, overwriting the value from any earlier polyline on any path.
            /// </summary>
            public override void AddPolyLineSegmentToFigure(SimPoint[] points, int startIndex, int count) => Segments = count;
            public override void AddBezierSegmentToFigure(double a, double b, double c, double d, double e, double f) { }
            /// <summary>
            /// Records |dx| + |dy|, which for a horizontal or vertical tick is its length.
            /// </summary>
            public override void AddLine(double x0, double y0, double x1, double y1) =>
                Lines.Add(Math.Abs(x1 - x0) + Math.Abs(y1 - y0));
            public override Range2D Clip { get; set; }
            /// <summary>
            /// Clear also drops the recorded lengths.
            /// </summary>
            public override void Clear() => Lines.Clear();
            public override void TakeBitmapSnapshotAndClear() { }
            public override void TurnOnBitmapChaching() { }
        }
    }
}
