/*
 * Draws a long time series on a canvas as a chain of path pieces, and re-reads and redraws only
 * the pieces whose part of the view changed. SplicedCurve.Update turns the visible rectangle into
 * a wider cut rectangle and a time range to read. It then trims, extends or splits the linked list
 * of CurveSplice objects at both ends. Each splice then reads and scales its points
 * (ReadAndMeasure), draws them clipped through LineCutter (Render) and shifts its path to the
 * canvas position (MovePath). A splice is redrawn only when its CoverRect no longer contains the
 * visible rectangle, and Invalidate marks it to be read again on the next Update. An optional
 * sweep splice repeats the tail of the previous page beside the newest data after the view jumps
 * forward by one page.
 */
namespace Tortaria.ViewModels.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Tortaria.Common;
    using Range = Tortaria.Common.Range;
    using Microsoft.FSharp.Core;

    internal static partial class CurveImpl
    {
        internal const bool debugShowCutRect = false;

        internal const bool doClip = true;

        /// <summary>
        /// Point count above which a splice counts as full: Update then adds a new splice at an end
        /// instead of stretching this one, and it splits a splice on trimming only above twice this
        /// count.
        /// </summary>
        internal const int maxCurveSpliceLoad = 80;

        /// <summary>
        /// Fraction of the visible width and height added on each side to form the cut rectangle;
        /// visible X [0,800] gives a margin of 200 and cut X [-200,1000], one and a half view
        /// widths.
        /// </summary>
        internal const double cutOutCoef = 0.25;

        /// <summary>
        /// Region bits returned by OutCode, one for each side, so a point beyond a corner carries
        /// two bits, e.g. LeftC|TopC = 9.
        /// </summary>
        internal const int LeftC = 1;

        internal const int RightC = 2;

        internal const int BottomC = 4;

        internal const int TopC = 8;

        /// <summary>
        /// Code for a point inside the clip rectangle or on its edge, since OutCode compares
        /// strictly.
        /// </summary>
        internal const int InsideC = 0;

        /// <summary>
        /// Marks a point that cannot be placed (a NaN coordinate, or both coordinates infinite).
        /// Being negative, it fails every "code &gt; 0" test in Render, and ANDed with a positive
        /// code it leaves that code unchanged, so a segment touching such a point never takes the
        /// crossing branch.
        /// </summary>
        internal const int NanC = -1;

        /// <summary>
        /// Returns WeakReferenceHolder.EmptyWeakReference on every call.
        /// </summary>
        internal static WeakReference weakHelperPoints
        {
            get
            {
                return Tortaria.Adapters.WeakReferenceHolder.EmptyWeakReference;
            }
        }

        /// <summary>
        /// Runs once before CurveImpl is first used and resets WeakReferenceHolder.AccessCount to
        /// zero.
        /// </summary>
        static CurveImpl()
        {
            Tortaria.Adapters.WeakReferenceHolder.AccessCount = 0;
        }

        /// <summary>
        /// Reusable growable buffer in which Render gathers the screen points of one figure; nexti
        /// is the number of points in use, and Points2 may be longer than that.
        /// </summary>
        [Serializable]
        internal class HelperPoints
        {
            internal int nexti;

            internal SimPoint[] Points2;

            /// <summary>
            /// Appends a point at index nexti, growing the array by half its length when it is
            /// full, e.g. 8 slots become 12.
            /// </summary>
            internal void AddPoint(double x, double y)
            {
                if (this.nexti < this.Points2.Length)
                {
                    this.Points2[this.nexti] = new SimPoint(x, y);
                }
                else
                {
                    // Array.Resize copies the existing points into the larger array, so the points
                    // already gathered for the figure are kept.
                    Array.Resize(ref this.Points2, (int)(this.Points2.Length * 1.5));
                    this.Points2[this.nexti] = new SimPoint(x, y);
                }

                this.nexti = this.nexti + 1;
            }
        }

        /// <summary>
        /// Axis-aligned clip rectangle that gives region codes and cuts segments at its edges;
        /// equality, hashing and ordering all use its four limits.
        /// </summary>
        [Serializable]
        internal struct LineCutter : IEquatable<LineCutter>, IStructuralEquatable, IComparable<LineCutter>, IComparable, IStructuralComparable
        {
            internal double ClipMinX;

            internal double ClipMaxX;

            internal double ClipMinY;

            internal double ClipMaxY;

            internal double XMin
            {
                get
                {
                    return this.ClipMinX;
                }
            }

            internal double XMax
            {
                get
                {
                    return this.ClipMaxX;
                }
            }

            internal double YMin
            {
                get
                {
                    return this.ClipMinY;
                }
            }

            internal double YMax
            {
                get
                {
                    return this.ClipMaxY;
                }
            }

            /// <summary>
            /// Orders two doubles by ordinary comparison. Only when none of &lt;, &gt; and ==
            /// holds, which happens when either value is NaN, does the comparer-based FSharp.Core
            /// comparison decide.
            /// </summary>
            private static int CompareValues(IComparer comparer, double x, double y)
            {
                if (x < y)
                {
                    return -1;
                }

                if (x > y)
                {
                    return 1;
                }

                if (x == y)
                {
                    return 0;
                }

                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, x, y);
            }

            /// <summary>
            /// Lexicographic order: ClipMinX first, then ClipMaxX, ClipMinY and ClipMaxY, returning
            /// at the first limit that differs.
            /// </summary>
            private int CompareWith(LineCutter other, IComparer comparer)
            {
                int result = CompareValues(comparer, this.ClipMinX, other.ClipMinX);
                if (result != 0)
                {
                    return result;
                }

                result = CompareValues(comparer, this.ClipMaxX, other.ClipMaxX);
                if (result != 0)
                {
                    return result;
                }

                result = CompareValues(comparer, this.ClipMinY, other.ClipMinY);
                if (result != 0)
                {
                    return result;
                }

                return CompareValues(comparer, this.ClipMaxY, other.ClipMaxY);
            }

            public int CompareTo(LineCutter obj)
            {
                return this.CompareWith(obj, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// obj must be a boxed LineCutter; the unboxing cast throws for null or for any other
            /// type.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((LineCutter)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return this.CompareWith((LineCutter)obj, comp);
            }

            /// <summary>
            /// Folds the four limits into one hash, ClipMaxY first and ClipMinX last; each step
            /// adds the field's hash and the shifted previous hash to a fixed constant.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ClipMaxY) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ClipMinY) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ClipMaxX) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ClipMinX) + ((hash << 6) + (hash >> 2)));

                return hash;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the limits with ==, so NaN limits never match here, unlike the typed
            /// Equals; comp is not consulted.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is LineCutter))
                {
                    return false;
                }

                var other = (LineCutter)obj;
                return this.ClipMinX == other.ClipMinX
                    && this.ClipMaxX == other.ClipMaxX
                    && this.ClipMinY == other.ClipMinY
                    && this.ClipMaxY == other.ClipMaxY;
            }

            /// <summary>
            /// Copies the X and Y ranges of cutRect as they are, with no check that the minimum is
            /// at most the maximum.
            /// </summary>
            public LineCutter(Range2D cutRect)
            {
                this.ClipMinX = cutRect.RangeX.minValue;
                this.ClipMaxX = cutRect.RangeX.maxValue;
                this.ClipMinY = cutRect.RangeY.minValue;
                this.ClipMaxY = cutRect.RangeY.maxValue;
            }

            /// <summary>
            /// Region code of a point: a horizontal bit (LeftC or RightC) ORed with a vertical bit
            /// (BottomC or TopC), or InsideC when the point is within the rectangle or on its
            /// edges. For clip [0,10]×[0,10], (-5,20) gives 9 and (5,5) gives 0.
            /// </summary>
            internal int OutCode(double x, double y)
            {
                int code = InsideC;
                if (x < this.ClipMinX)
                {
                    code = LeftC;
                }
                else if (x > this.ClipMaxX)
                {
                    code = RightC;
                }
                else if (double.IsNaN(x))
                {
                    code = NanC;
                }

                if (y < this.ClipMinY)
                {
                    code = code | BottomC;
                }
                else if (y > this.ClipMaxY)
                {
                    code = code | TopC;
                }
                else if (double.IsNaN(y))
                {
                    code = NanC;
                }

                // A point infinite in both coordinates cannot be cut to an edge, because the
                // interpolation in CutInsideOut would divide infinity by infinity, so it is
                // treated like NaN.
                if (double.IsInfinity(x) && double.IsInfinity(y))
                {
                    code = NanC;
                }

                return code;
            }

            /// <summary>
            /// Moves p1, whose outside code is p1c, along the segment toward p0 until it lies on an
            /// edge. Render passes a p0 that is inside, or one outside in a region sharing no bit
            /// with p1. The horizontal edge is cut first and the new x re-coded, then a vertical
            /// edge is cut if x is still outside. For clip [0,10]², p0 (5,5) and p1 (20,20) with
            /// code 10, the top cut gives x = 5 + 15·5/15 = 10 and y = 10, so the result is
            /// (10,10).
            /// </summary>
            internal SimPoint CutInsideOut(SimPoint p0, SimPoint p1, int p1c)
            {
                double x = p1.X;
                double y = p1.Y;
                int code = p1c;

                if ((code & TopC) != 0)
                {
                    x = p0.X + (x - p0.X) * (this.ClipMaxY - p0.Y) / (y - p0.Y);
                    y = this.ClipMaxY;
                    // After this cut y sits on the edge, so only x needs a code; any left or right
                    // bit from p1c is recomputed here.
                    if (x < this.ClipMinX)
                    {
                        code = LeftC;
                    }
                    else if (x > this.ClipMaxX)
                    {
                        code = RightC;
                    }
                    else
                    {
                        code = InsideC;
                    }
                }
                else if ((code & BottomC) != 0)
                {
                    x = p0.X + (x - p0.X) * (this.ClipMinY - p0.Y) / (y - p0.Y);
                    y = this.ClipMinY;
                    if (x < this.ClipMinX)
                    {
                        code = LeftC;
                    }
                    else if (x > this.ClipMaxX)
                    {
                        code = RightC;
                    }
                    else
                    {
                        code = InsideC;
                    }
                }

                // Reached when p1c had only a side bit, or when the first cut landed beyond a
                // side; for p0 (5,5) and p1 (15,5) with RightC, y stays 5 and x becomes 10.
                if ((code & RightC) != 0)
                {
                    y = p0.Y + (y - p0.Y) * (this.ClipMaxX - p0.X) / (x - p0.X);
                    x = this.ClipMaxX;
                }
                else if ((code & LeftC) != 0)
                {
                    y = p0.Y + (y - p0.Y) * (this.ClipMinX - p0.X) / (x - p0.X);
                    x = this.ClipMinX;
                }

                return new SimPoint(x, y);
            }

            /// <summary>
            /// Treats two NaNs as equal, which == alone does not.
            /// </summary>
            private static bool SameValue(double x, double y)
            {
                return (double.IsNaN(x) && double.IsNaN(y)) || x == y;
            }

            public bool Equals(LineCutter obj)
            {
                return SameValue(this.ClipMinX, obj.ClipMinX)
                    && SameValue(this.ClipMaxX, obj.ClipMaxX)
                    && SameValue(this.ClipMinY, obj.ClipMinY)
                    && SameValue(this.ClipMaxY, obj.ClipMaxY);
            }

            /// <summary>
            /// Null and objects that are not a LineCutter are unequal; otherwise this defers to the
            /// NaN-aware typed Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is LineCutter))
                {
                    return false;
                }
                else
                {
                    return this.Equals((LineCutter)obj);
                }
            }
        }

        /// <summary>
        /// One piece of the curve, covering times fromTime to toTime: its scaled points, their
        /// bounds, the rectangle it was last drawn for and the path holding that drawing.
        /// </summary>
        [Serializable]
        [AllowNullLiteral]
        internal class CurveSplice
        {
            /// <summary>
            /// Scaled points read by ReadAndMeasure; Invalidate replaces them with
            /// PointArray.Empty.
            /// </summary>
            internal PointArray points;
            /// <summary>
            /// Created by GetOrCreatePath on the first figure drawn; null before that and after
            /// RemovePath.
            /// </summary>
            internal DrawPath drawnPath;
            internal double fromTime;
            internal double toTime;
            /// <summary>
            /// Rectangle the path was drawn for. Path coordinates are relative to its left and top
            /// edges, and it is Empty when nothing is drawn.
            /// </summary>
            internal Range2D viewPortRect;
            internal Range2D bounds;

            /// <summary>
            /// False for new splices and after Invalidate, which tells Update to call
            /// ReadAndMeasure before drawing.
            /// </summary>
            internal bool isReadAndMeasured;

            internal PointArray Points
            {
                get
                {
                    return this.points;
                }
            }

            internal DrawPath Path
            {
                get
                {
                    return this.drawnPath;
                }

                set
                {
                    this.drawnPath = value;
                }
            }

            internal double FromTime
            {
                get
                {
                    return this.fromTime;
                }

                set
                {
                    this.fromTime = value;
                }
            }

            internal double ToTime
            {
                get
                {
                    return this.toTime;
                }

                set
                {
                    this.toTime = value;
                }
            }

            internal Range2D ViewPortRect
            {
                get
                {
                    return this.viewPortRect;
                }

                set
                {
                    this.viewPortRect = value;
                }
            }

            internal Range2D Bounds
            {
                get
                {
                    return this.bounds;
                }

                set
                {
                    this.bounds = value;
                }
            }

            /// <summary>
            /// Places the path's local origin, the viewport's top-left corner, relative to the
            /// canvas. A viewport with left 100 and top 500 and a canvas corner at (40,520) give an
            /// offset of (60,20). The Y difference is reversed because Render flips Y as top − y.
            /// </summary>
            internal void MovePath(double canvasLeftX, double canvasTopY)
            {
                if (this.drawnPath != null)
                {
                    this.drawnPath.SetOffset(this.viewPortRect.RangeX.minValue - canvasLeftX, canvasTopY - this.viewPortRect.RangeY.maxValue);
                }
            }

            /// <summary>
            /// Drops points, bounds and viewport so that the next Update reads the splice again for
            /// its possibly changed time range. The path's figures are cleared, but the path object
            /// stays for reuse by GetOrCreatePath.
            /// </summary>
            internal void Invalidate()
            {
                this.IsReadAndMeasured = false;
                this.points = PointArray.Empty;
                this.bounds = Range2D.Empty;
                this.viewPortRect = Range2D.Empty;
                if (this.drawnPath != null)
                {
                    this.drawnPath.Clear();
                }
            }

            /// <summary>
            /// The set of visible rectangles the current drawing already serves. On each side the
            /// limit is the viewport edge, or infinite when the viewport already reaches past the
            /// data on that side. Data X [0,50] and viewport X [-10,40] give X (−∞, 40]. Update
            /// redraws when this set does not contain the visible rectangle.
            /// </summary>
            internal Range2D CoverRect
            {
                get
                {
                    // Bounds are unknown before ReadAndMeasure, so a call made earlier triggers
                    // Debugger.Break.
                    if (!this.IsReadAndMeasured)
                    {
                        Debugger.Break();
                    }

                    // No data in some dimension means nothing to draw, so every view counts as
                    // covered.
                    if (this.bounds.IsEmptyInADimension)
                    {
                        return new Range2D(double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity);
                    }

                    // Nothing drawn, or the drawing was dropped by Update: the empty rectangle
                    // contains no visible rectangle, which forces a render.
                    if (this.viewPortRect.IsEmptyInADimension)
                    {
                        return Range2D.Empty;
                    }

                    double minX;
                    if (this.viewPortRect.RangeX.minValue <= this.bounds.RangeX.minValue)
                    {
                        minX = double.NegativeInfinity;
                    }
                    else
                    {
                        minX = this.viewPortRect.RangeX.minValue;
                    }

                    double maxX;
                    if (this.bounds.RangeX.maxValue <= this.viewPortRect.RangeX.maxValue)
                    {
                        maxX = double.PositiveInfinity;
                    }
                    else
                    {
                        maxX = this.viewPortRect.RangeX.maxValue;
                    }

                    double minY;
                    if (this.viewPortRect.RangeY.minValue <= this.bounds.RangeY.minValue)
                    {
                        minY = double.NegativeInfinity;
                    }
                    else
                    {
                        minY = this.viewPortRect.RangeY.minValue;
                    }

                    double maxY;
                    if (this.bounds.RangeY.maxValue <= this.viewPortRect.RangeY.maxValue)
                    {
                        maxY = double.PositiveInfinity;
                    }
                    else
                    {
                        maxY = this.viewPortRect.RangeY.maxValue;
                    }

                    return new Range2D(minX, maxX, minY, maxY);
                }
            }

            /// <summary>
            /// Takes the path off the canvas and forgets it, while Invalidate only clears it; a
            /// later render creates a new path through GetOrCreatePath.
            /// </summary>
            internal void RemovePath()
            {
                if (this.drawnPath != null)
                {
                    this.drawnPath.Remove();
                    this.drawnPath = null;
                }
            }

            internal bool IsFull
            {
                get
                {
                    return this.points.count > CurveImpl.maxCurveSpliceLoad;
                }
            }

            internal bool IsFullDouble
            {
                get
                {
                    return this.points.count > CurveImpl.maxCurveSpliceLoad * 2;
                }
            }

            internal bool IsReadAndMeasured
            {
                get
                {
                    return this.isReadAndMeasured;
                }

                set
                {
                    this.isReadAndMeasured = value;
                }
            }

            /// <summary>
            /// Reads the points in [fromTime, toTime] from tpd, passes them with xf and yf to
            /// ControlUtils.scalePoints, and sets bounds. When time runs along X, the X bounds are
            /// the time limits multiplied by xf rather than the points' extent, so a sparse or
            /// empty slice still claims its whole time span; Y comes from the points in both cases.
            /// </summary>
            internal void ReadAndMeasure(TimePointsData tpd, double xf, double yf)
            {
                this.isReadAndMeasured = true;
                this.points = tpd.ReadPoints(new Range(this.fromTime, this.toTime));

                ControlUtils.scalePoints(
                    this.points.pointsNotNull, this.points.count, xf, yf);

                if (tpd.IsTimeOnX)
                {
                    this.bounds = new Range2D(
                        new Range(this.fromTime * xf, this.toTime * xf),
                        this.points.BoundingRangeY());
                }
                else
                {
                    this.bounds = this.points.BoundingRange2D();
                }
            }

            /// <summary>
            /// Redraws the splice into its path relative to viewPortRect's top-left corner, with Y
            /// flipped, clipping against cutRect; viewPortRect must be set first. It walks the
            /// points once and gathers each run of inside points, plus its entry and exit points on
            /// the edges, in the helper buffer. Each run becomes one figure when it ends, and a
            /// segment that only passes through the rectangle becomes a two-point figure.
            /// </summary>
            internal void Render(SplicedCurve owner, Range2D cutRect)
            {
                if (this.drawnPath != null)
                {
                    // Old figures are cleared but the path is kept, so only the new figures
                    // remain.
                    this.drawnPath.Clear();
                }

                double left = this.viewPortRect.RangeX.minValue;
                double top = this.viewPortRect.RangeY.maxValue;

                Range2D clipRect;
                // With non-zero tension clipping uses Range2D.Full instead of cutRect, so spline
                // figures are not cut at the cut rectangle's edges.
                if (owner.SplineTension != 0)
                {
                    clipRect = Range2D.Full;
                }
                else
                {
                    clipRect = cutRect;
                }

                var cutter = new LineCutter(clipRect);
                SimPoint[] source = this.points.pointsNotNull;
                int count = this.points.count;

                var previous = new SimPoint();
                // Starting at NanC means the first point adds no entry point from the default
                // previous point.
                int previousCode = NanC;

                HelperPoints helper = getHelperPoints();
                helper.nexti = 0;

                var current = new SimPoint();
                int code = NanC;
                int index = 0;

                // The loop runs one step past the last point. That step has code NanC and closes
                // any figure still open; current keeps the last point and is not read.
                while (index <= count)
                {
                    if (index < count)
                    {
                        current = source[index];
                        code = cutter.OutCode(current.X, current.Y);
                    }
                    else
                    {
                        code = NanC;
                    }

                    // Inside point: if the previous point was outside (positive code), first add
                    // the entry point where the segment crosses into the rectangle.
                    if (code == InsideC)
                    {
                        if (previousCode > 0)
                        {
                            SimPoint entry = cutter.CutInsideOut(current, previous, previousCode);
                            helper.AddPoint(entry.X - left, top - entry.Y);
                        }

                        helper.AddPoint(current.X - left, top - current.Y);
                    }
                    else if (previousCode == InsideC)
                    {
                        if (code > 0)
                        {
                            SimPoint exit = cutter.CutInsideOut(previous, current, code);
                            helper.AddPoint(exit.X - left, top - exit.Y);
                        }

                        SimPoint[] figure = helper.Points2;
                        // The returned count is used as the figure's length; one point or none
                        // draws nothing.
                        int figureLength = ControlUtils.filterPoints(figure, helper.nexti);
                        if (figureLength > 1)
                        {
                            DrawPath path = CurveImpl.GetOrCreatePath(this, owner, null);
                            // Splines need at least three points, so two-point figures and zero
                            // tension get a straight polyline from figure[0].
                            if (figureLength > 2 && owner.SplineTension != 0)
                            {
                                CurveImpl.DrawSplineFigure(owner, figure, figureLength, path, null);
                            }
                            else
                            {
                                path.StartFigure(figure[0].X, figure[0].Y);
                                path.AddPolyLineSegmentToFigure(figure, 1, figureLength - 1);
                            }
                        }

                        helper.nexti = 0;
                    }
                    else if ((previousCode & code) == 0)
                    {
                        SimPoint entry = cutter.CutInsideOut(current, previous, previousCode);
                        if (cutter.OutCode(entry.X, entry.Y) == InsideC)
                        {
                            SimPoint exit = cutter.CutInsideOut(entry, current, code);

                            DrawPath path = CurveImpl.GetOrCreatePath(this, owner, null);

                            path.StartFigure(entry.X - left, top - entry.Y);

                            path.AddLineSegmentToFigure(exit.X - left, top - exit.Y);
                        }
                    }

                    previous = current;
                    previousCode = code;

                    index++;
                }
            }
        }

        /// <summary>
        /// Returns the splice's path. On the first call it creates the path through owner.AddPath
        /// with bitmap caching turned on, so a splice that draws nothing adds no path to the
        /// canvas.
        /// </summary>
        internal static DrawPath GetOrCreatePath(CurveSplice me, SplicedCurve owner, Unit unitVar0)
        {
            if (me.drawnPath == null)
            {
                me.drawnPath = owner.AddPath();
                me.drawnPath.TurnOnBitmapChaching();
            }

            return me.drawnPath;
        }

        /// <summary>
        /// Draws pts[0..len) as len−1 cubic Bézier segments through every point; len must be at
        /// least 2. Each point's tangent is tension/3 times the vector from its previous point to
        /// its next point, with the point itself standing in at either end. For (0,0), (3,0), (6,3)
        /// and tension 1, the segments have controls (1,0),(1,−1) ending at (3,0), then (5,1),(5,2)
        /// ending at (6,3).
        /// </summary>
        internal static void DrawSplineFigure(SplicedCurve owner, SimPoint[] pts, int len, DrawPath path, Unit unitVar)
        {
            SimPoint start = pts[0];
            path.StartFigure(start.X, start.Y);
            SimPoint end = pts[1];
            double factor = owner.SplineTension / 3.0;
            var startTangent = new SimPoint((end.X - start.X) * factor, (end.Y - start.Y) * factor);
            int index = 1;
            while (index < len)
            {
                // index now names the point after end; on the last segment it equals len and next
                // falls back to end.
                index = index + 1;
                SimPoint next;
                if (index < len)
                {
                    next = pts[index];
                }
                else
                {
                    next = end;
                }

                var endTangent = new SimPoint((next.X - start.X) * factor, (next.Y - start.Y) * factor);
                path.AddBezierSegmentToFigure(
                    start.X + startTangent.X,
                    start.Y + startTangent.Y,
                    end.X - endTangent.X,
                    end.Y - endTangent.Y,
                    end.X,
                    end.Y);
                // Slides the window one point forward; after the last segment index equals len and
                // the loop stops.
                if (index < len)
                {
                    start = end;
                    end = next;
                    startTangent = endTangent;
                }
            }
        }

        /// <summary>
        /// The whole curve on one canvas: a time-ordered list of splices covering adjacent time
        /// slices, the stroke shared by their paths, and the state of the optional sweep splice.
        /// </summary>
        [Serializable]
        internal class SplicedCurve
        {
            internal DrawCanvas drawCanvas;
            internal DrawBrush strokeBrush;
            internal double strokeThickness;
            /// <summary>
            /// Update adds earlier slices with AddFirst and later ones with AddLast, and each new
            /// or split splice starts exactly where its neighbour ends.
            /// </summary>
            internal LinkedList<CurveSplice> splices;
            internal double splineTension;
            internal double sweepWidth;
            /// <summary>
            /// Extra splice, not in splices, that draws the previous page's tail during a sweep;
            /// null when no sweep is shown.
            /// </summary>
            internal CurveSplice sweepSplice;
            /// <summary>
            /// Visible time range of the previous Update, used to detect a one-page jump; it starts
            /// empty (+∞ to −∞).
            /// </summary>
            internal Range prevVisibleTimeRange;
            /// <summary>
            /// Visible time range at which the current sweep began; reset to empty when the sweep
            /// ends.
            /// </summary>
            internal Range sweepTimeRange;

            /// <summary>Thickness of a curve whose stroke was never set.</summary>
            internal const double DefaultStrokeThickness = 1.0;

            internal SplicedCurve(DrawCanvas drawCanvas)
            {
                this.drawCanvas = drawCanvas;
                this.strokeThickness = DefaultStrokeThickness;
                this.splices = new LinkedList<CurveSplice>();
                this.prevVisibleTimeRange = new Range(double.PositiveInfinity, double.NegativeInfinity);
                this.sweepTimeRange = new Range(double.PositiveInfinity, double.NegativeInfinity);
            }

            /// <summary>A new path on the canvas, in this curve's stroke.</summary>
            internal DrawPath AddPath()
            {
                DrawPath path = this.drawCanvas.AddPath();
                path.Stroke = this.strokeBrush;
                path.StrokeThickness = this.strokeThickness;
                return path;
            }

            /// <summary>
            /// Scale of the stored points; Update compares the incoming scales with these to decide
            /// whether to clear.
            /// </summary>
            internal double xfScale;
            internal double RenderedXf
            {
                get
                {
                    return this.xfScale;
                }

                set
                {
                    this.xfScale = value;
                }
            }

            internal double yfScale;
            internal double RenderedYf
            {
                get
                {
                    return this.yfScale;
                }

                set
                {
                    this.yfScale = value;
                }
            }

            /// <summary>
            /// Stores the brush for paths made later by AddPath and applies it to every existing
            /// splice path.
            /// </summary>
            internal DrawBrush StrokeBrush
            {
                set
                {
                    this.strokeBrush = value;
                    this.forEachPath(new StrokeBrushSetter(value));
                }
            }

            internal double StrokeThickness
            {
                set
                {
                    this.strokeThickness = value;
                    this.forEachPath(new StrokeThicknessSetter(value));
                }
            }

            /// <summary>
            /// NaN or infinity is stored as 0, which draws straight lines. Every assignment clears
            /// all splices, even when the value is unchanged, because both the drawing and the read
            /// range depend on the tension.
            /// </summary>
            internal double SplineTension
            {
                get
                {
                    return this.splineTension;
                }

                set
                {
                    if (double.IsInfinity(value) || double.IsNaN(value))
                    {
                        this.splineTension = 0;
                    }
                    else
                    {
                        this.splineTension = value;
                    }

                    this.Clear();
                }
            }

            /// <summary>
            /// Width in scaled X units, divided by xf in Update to get time; NaN or infinity
            /// becomes 0, which turns the sweep off.
            /// </summary>
            internal double SweepWidth
            {
                set
                {
                    if (double.IsInfinity(value) || double.IsNaN(value))
                    {
                        this.sweepWidth = 0;
                    }
                    else
                    {
                        this.sweepWidth = value;
                    }
                }
            }

            /// <summary>
            /// Removes every splice path from the canvas and empties the list, so the next Update
            /// rebuilds from scratch. The sweep splice is only invalidated; its emptied viewport
            /// forces a re-render if the sweep continues.
            /// </summary>
            internal void Clear()
            {
                LinkedList<CurveSplice>.Enumerator enumerator = this.splices.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        enumerator.Current.RemovePath();
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }

                this.splices.Clear();
                if (this.sweepSplice != null)
                {
                    this.sweepSplice.Invalidate();
                }
            }

            /// <summary>
            /// Brings the drawing in line with a new view in four stages. It derives the cut
            /// rectangle and the time ranges, adjusts the splice list at its front and back, then
            /// reads, draws or moves each splice from the first kept one onward. Finally it sets up
            /// or drops the sweep splice. Only splices whose time range changed are read again, and
            /// only those whose CoverRect misses the view are redrawn.
            /// </summary>
            internal void Update(
                TimePointsData tpd,
                bool isEndTimeExpandedAndNotRendered,
                Range2D visibleRect,
                double canvasLeftX,
                double canvasTopY,
                double xf,
                double yf)
            {
                // Scales must be positive; otherwise Debugger.Break is called and processing goes
                // on.
                if (!(xf > 0 && yf > 0))
                {
                    Debugger.Break();
                }

                // Stored points and paths are in the old scale, so any change of xf or yf rebuilds
                // everything.
                if (this.splices.First != null && (xf != this.xfScale || yf != this.yfScale))
                {
                    this.Clear();
                }

                this.xfScale = xf;
                this.yfScale = yf;

                if (visibleRect.IsEmptyInADimension)
                {
                    Debugger.Break();
                }

                // Margins are rounded to whole units; visible X [0,800] gives marginX 200 and cut
                // X [-200,1000].
                double marginX = Math.Round((visibleRect.RangeX.maxValue - visibleRect.RangeX.minValue) * CurveImpl.cutOutCoef);
                double marginY = Math.Round((visibleRect.RangeY.maxValue - visibleRect.RangeY.minValue) * CurveImpl.cutOutCoef);

                Range2D cutRect = new Range2D(
                    visibleRect.RangeX.minValue - marginX,
                    visibleRect.RangeX.maxValue + marginX,
                    visibleRect.RangeY.minValue - marginY,
                    visibleRect.RangeY.maxValue + marginY);

                Range timeRange = tpd.TimeRange;

                // The whole time range is read when time is not on X, where X bounds come from the
                // points, or when splines are drawn, where Render does not clip to cutRect.
                bool wholeTime = !tpd.IsTimeOnX || this.splineTension != 0;

                Range readRange;
                if (wholeTime)
                {
                    readRange = timeRange;
                }
                else
                {
                    // Cut X converted to time by dividing by xf: with xf 2, cut X [-200,1000]
                    // becomes [-100,500], which is then intersected with the data's time range.
                    readRange = Range.Intersection(
                        timeRange,
                        new Range(cutRect.RangeX.minValue / xf, cutRect.RangeX.maxValue / xf));
                }

                Range visibleTimeRange;
                if (wholeTime)
                {
                    visibleTimeRange = timeRange;
                }
                else
                {
                    visibleTimeRange = new Range(visibleRect.RangeX.minValue / xf, visibleRect.RangeX.maxValue / xf);
                }

                LinkedListNode<CurveSplice> first = this.splices.First;

                // Splices that end before the read range are dropped from the front.
                while (first != null && first.Value.toTime < readRange.minValue)
                {
                    first.Value.RemovePath();
                    this.splices.RemoveFirst();
                    first = this.splices.First;
                }

                if (first != null)
                {
                    // The read range starts before the first splice. It grows only if the view
                    // also starts before that splice: a full splice gets a new neighbour for the
                    // gap, and a smaller one is invalidated and stretched back.
                    if (readRange.minValue < first.Value.fromTime)
                    {
                        if (visibleTimeRange.minValue < first.Value.fromTime)
                        {
                            if (first.Value.points.count > maxCurveSpliceLoad)
                            {
                                first = this.splices.AddFirst(
                                    new CurveSplice { fromTime = readRange.minValue, toTime = first.Value.fromTime });
                            }
                            else
                            {
                                first.Value.Invalidate();
                                first.Value.fromTime = readRange.minValue;
                            }
                        }
                    }
                    else if (first.Value.fromTime < readRange.minValue && visibleTimeRange.minValue < readRange.minValue)
                    {
                        double from = readRange.minValue;
                        // The count is taken before Invalidate empties the points.
                        int count = first.Value.points.count;
                        first.Value.Invalidate();
                        // A splice of more than 160 points whose new start lies in its first half
                        // is split at the middle of what remains. [0,100] with 200 points and
                        // start 30 becomes [65,100] plus a new front splice [30,65], and both are
                        // read again.
                        if (count > maxCurveSpliceLoad * 2
                            && from < (first.Value.fromTime + first.Value.toTime) * 0.5)
                        {
                            double middle = (from + first.Value.toTime) * 0.5;

                            first.Value.fromTime = middle;
                            first = this.splices.AddFirst(
                                new CurveSplice { fromTime = from, toTime = middle });
                        }
                        else
                        {
                            first.Value.fromTime = from;
                        }
                    }

                    LinkedListNode<CurveSplice> last = this.splices.Last;
                    // Splices that start after the read range are dropped from the back, which may
                    // empty the list.
                    while (last != null && readRange.maxValue < last.Value.fromTime)
                    {
                        last.Value.RemovePath();
                        this.splices.RemoveLast();
                        last = this.splices.Last;
                    }

                    if (last == null)
                    {
                        // The read range ends before every splice, so none is left to extend or draw.
                        first = null;
                    }
                    else
                    {
                        // Extend when the read range ends after the last splice. With
                        // isEndTimeExpandedAndNotRendered, also extend when it ends exactly at the
                        // splice's end, so the last slice is read again.
                        bool extendEnd;
                        if (last.Value.toTime < readRange.maxValue)
                        {
                            extendEnd = true;
                        }
                        else if (isEndTimeExpandedAndNotRendered)
                        {
                            extendEnd = last.Value.toTime == readRange.maxValue;
                        }
                        else
                        {
                            extendEnd = false;
                        }

                        if (extendEnd)
                        {
                            // Extend only while the last splice ends at or before the visible end.
                            if (last.Value.toTime <= visibleTimeRange.maxValue)
                            {
                                // Same rule as at the front: a full splice gets a new splice
                                // [last.toTime, readRange.maxValue], and a smaller one is
                                // invalidated and stretched.
                                if (last.Value.points.count > maxCurveSpliceLoad)
                                {
                                    last = this.splices.AddLast(
                                        new CurveSplice { fromTime = last.Value.toTime, toTime = readRange.maxValue });
                                }
                                else
                                {
                                    last.Value.Invalidate();
                                    last.Value.toTime = readRange.maxValue;
                                }
                            }
                        }
                        else if (readRange.maxValue < last.Value.toTime && readRange.maxValue < visibleTimeRange.maxValue)
                        {
                            // Trims the back when the read range ends inside the last splice and
                            // before the visible end. With more than 160 points and the new end in
                            // the second half, [0,100] ending at 70 becomes [0,35] plus a new
                            // splice [35,70].
                            double to = readRange.maxValue;
                            int count = last.Value.points.count;
                            last.Value.Invalidate();
                            if (count > maxCurveSpliceLoad * 2
                                && to > (last.Value.fromTime + last.Value.toTime) * 0.5)
                            {
                                double middle = (last.Value.fromTime + to) * 0.5;

                                last.Value.toTime = middle;
                                last = this.splices.AddLast(new CurveSplice { fromTime = middle, toTime = to });
                            }
                            else
                            {
                                last.Value.toTime = to;
                            }
                        }
                    }
                }
                else
                {
                    // Empty list: one splice covers the whole read range, created only if the read
                    // range overlaps the visible time range.
                    Range overlap = Range.Intersection(readRange, visibleTimeRange);
                    if (!(overlap.minValue > overlap.maxValue))
                    {
                        first = this.splices.AddFirst(new CurveSplice { fromTime = readRange.minValue, toTime = readRange.maxValue });
                    }
                }

                // Walks from the first kept splice to the end of the list, which includes any
                // splice just added at either end.
                while (first != null)
                {
                    CurveSplice splice = first.Value;
                    // New or invalidated splices are read before their bounds are used.
                    if (!splice.isReadAndMeasured)
                    {
                        splice.ReadAndMeasure(tpd, xf, yf);
                    }

                    Range2D cutBounds = Range2D.IntersectionIn2D(splice.bounds, cutRect);
                    Range2D visibleBounds = Range2D.IntersectionIn2D(splice.bounds, visibleRect);
                    // No part of the splice is visible. If it is outside the cut rectangle as
                    // well, its path is removed and its viewport emptied, so it is redrawn when it
                    // comes back. If it lies only in the margin, an existing drawing is kept and
                    // moved.
                    if (visibleBounds.IsEmptyInADimension)
                    {
                        if (cutBounds.IsEmptyInADimension)
                        {
                            splice.viewPortRect = Range2D.Empty;
                            splice.RemovePath();
                        }
                        else if (!splice.viewPortRect.IsEmptyInADimension)
                        {
                            splice.MovePath(canvasLeftX, canvasTopY);
                        }
                    }
                    else
                    {
                        // A redraw covers the whole cut rectangle, so scrolls that stay within the
                        // margins only move the path.
                        if (!splice.CoverRect.Contains(visibleRect))
                        {
                            splice.viewPortRect = cutRect;
                            // Clipping uses cutBounds, the splice bounds inside the cut rectangle,
                            // while coordinates stay relative to the cut rectangle.
                            splice.Render(this, cutBounds);
                        }

                        splice.MovePath(canvasLeftX, canvasTopY);
                    }

                    first = first.Next;
                }

                bool removeSweep = true;

                // Sweep display: after the view jumps a full page forward, the older page's data
                // is drawn again to the right of the newest data, past a gap of sweepWidth.
                if (this.sweepWidth > 0 && tpd.IsTimeOnX)
                {
                    // A width of 50 with xf 1 is 50 time units.
                    double sweepTime = this.sweepWidth / xf;
                    double sweepEnd = timeRange.maxValue + sweepTime;
                    double visibleSpan = visibleTimeRange.maxValue - visibleTimeRange.minValue;

                    bool useSweep;
                    // The sweep applies only while the gap's end is in view and data exists before
                    // the view starts.
                    if (visibleTimeRange.Contains(sweepEnd) && timeRange.minValue < visibleTimeRange.minValue)
                    {
                        // Still on the page where the sweep began, compared with a tolerance
                        // argument of half sweepTime/visibleSpan.
                        if (this.sweepTimeRange.IsEqualWithEpsilon(visibleTimeRange, sweepTime / visibleSpan * 0.5, 0.0))
                        {
                            useSweep = true;
                        }
                        else
                        {
                            // Otherwise a sweep starts only if the view moved forward by one span
                            // since the last Update, e.g. from [0,1000] to [1000,2000].
                            Range shifted = visibleTimeRange;
                            shifted.Shift(-visibleSpan);
                            if (this.prevVisibleTimeRange.IsEqualWithEpsilon(shifted, sweepTime / visibleSpan, 0.0))
                            {
                                this.sweepTimeRange = visibleTimeRange;
                                useSweep = true;
                            }
                            else
                            {
                                useSweep = false;
                            }
                        }
                    }
                    else
                    {
                        useSweep = false;
                    }

                    if (useSweep)
                    {
                        // The sweep covers the old page from the gap's end shifted back one span
                        // up to the view start. With data [0,1300], view [1000,2000] and sweepTime
                        // 50, that is [350,1000], which appears at times 1350 to 2000 once
                        // shifted.
                        double sweepFrom = Math.Max(sweepEnd - visibleSpan, timeRange.minValue);
                        double sweepTo = visibleTimeRange.minValue;

                        Range2D sweepRect = new Range2D(
                            new Range(sweepFrom * xf, sweepTo * xf),
                            cutRect.RangeY);

                        bool rerender;
                        if (this.sweepSplice == null)
                        {
                            rerender = true;
                        }
                        else
                        {
                            // Re-render when the sweep's viewport no longer covers the sweep
                            // rectangle at the visible height; as data grows, sweepFrom moves
                            // right and stays covered.
                            rerender = !this.sweepSplice.viewPortRect.Contains(
                                new Range2D(sweepRect.RangeX, visibleRect.RangeY));
                        }

                        if (rerender)
                        {
                            if (this.sweepSplice == null)
                            {
                                this.sweepSplice = new CurveSplice { fromTime = sweepFrom, toTime = sweepTo };
                            }
                            else
                            {
                                this.sweepSplice.fromTime = sweepFrom;
                                this.sweepSplice.toTime = sweepTo;
                            }

                            this.sweepSplice.ReadAndMeasure(tpd, xf, yf);

                            this.sweepSplice.viewPortRect = sweepRect;
                            this.sweepSplice.Render(this, sweepRect);
                        }

                        // Subtracting the view width shifts the path one view width right, onto
                        // the current page.
                        this.sweepSplice.MovePath(
                            canvasLeftX - (visibleRect.RangeX.maxValue - visibleRect.RangeX.minValue),
                            canvasTopY);

                        Range2D viewPort = this.sweepSplice.viewPortRect;

                        DrawPath sweepPath = this.sweepSplice.drawnPath;

                        if (sweepPath != null)
                        {
                            // The clip is in path coordinates. It starts at the current sweepFrom
                            // relative to where the drawing began, hiding old data the newest data
                            // has caught up with, and it spans the viewport's full height.
                            double clipLeft = sweepRect.RangeX.minValue - viewPort.RangeX.minValue;
                            Range clipX = new Range(clipLeft, viewPort.RangeX.maxValue - viewPort.RangeX.minValue);
                            sweepPath.Clip = new Range2D(clipX, new Range(0.0, viewPort.RangeY.maxValue - viewPort.RangeY.minValue));
                        }

                        removeSweep = false;
                    }
                }

                // Leaving the sweep drops its path and resets sweepTimeRange, so a new sweep needs
                // another page jump.
                if (removeSweep && this.sweepSplice != null)
                {
                    this.sweepSplice.RemovePath();
                    this.sweepSplice = null;
                    this.sweepTimeRange = new Range(double.PositiveInfinity, double.NegativeInfinity);
                }

                // Kept for the next call's page-jump test.
                this.prevVisibleTimeRange = visibleTimeRange;
            }

            /// <summary>
            /// Calls f on each splice path that exists; splices without a path are skipped.
            /// </summary>
            internal void forEachPath(FSharpFunc<DrawPath, Unit> f)
            {
                LinkedList<CurveSplice>.Enumerator enumerator = this.splices.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        CurveSplice splice = enumerator.Current;
                        if (splice.drawnPath != null)
                        {
                            f.Invoke(splice.drawnPath);
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
        }

        /// <summary>
        /// Function object for forEachPath that assigns a fixed brush; it returns null, the value
        /// FSharp.Core uses for unit.
        /// </summary>
        [Serializable]
        internal class StrokeBrushSetter : FSharpFunc<DrawPath, Unit>
        {
            public DrawBrush Brush;

            internal StrokeBrushSetter(DrawBrush v)
            {
                this.Brush = v;
            }

            public override Unit Invoke(DrawPath path)
            {
                path.Stroke = this.Brush;
                return null;
            }
        }

        /// <summary>
        /// Function object for forEachPath that assigns a fixed stroke thickness, returning null as
        /// unit.
        /// </summary>
        [Serializable]
        internal class StrokeThicknessSetter : FSharpFunc<DrawPath, Unit>
        {
            public double Thickness;

            internal StrokeThicknessSetter(double v)
            {
                this.Thickness = v;
            }

            public override Unit Invoke(DrawPath path)
            {
                path.StrokeThickness = this.Thickness;
                return null;
            }
        }
    }
}
