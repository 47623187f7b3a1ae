/*
 * Provides helpers for chart controls: in-place scaling and thinning of point arrays, HSV-to-ARGB
 * conversion, rounding of layout ranges, and observables built from a panel's mouse events. A
 * mouse drag becomes a stream of per-move offsets, the wheel becomes scale deltas, and left-button
 * presses become double-click positions. panelManipulation merges the wheel stream with either the
 * panel's own manipulation stream or the drag stream. Each Subscribe creates its own state, such
 * as the last drag point or the first click time, so observers do not share it.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels.Controls
{
    public static partial class ControlUtils
    {
        public static Tortaria.Common.Utils.Log LogCompLoading
        {
            get { return Tortaria.Adapters.ControlLogSettings.CompLoadingLog; }
        }


        /// <summary>
        /// Gives the name, a colon and the ToString text; a null element gets a fixed marker
        /// instead of an exception.
        /// </summary>
        public static string feNameType(IName fe)
        {
            if (fe == null)
                return "(*null:notype*)";
            return fe.Name + ":" + fe.ToString();
        }


        /// <summary>
        /// Multiplies X by xf and Y by yf for the first count points, in place. The full-array
        /// branch gives the same result as the general loop, and a count above the length throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static void scalePoints(SimPoint[] points, int count, double xf, double yf)
        {
            if (count == points.Length)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    SimPoint p = points[i];
                    points[i] = new SimPoint(p.X * xf, p.Y * yf);
                }
                return;
            }

            for (int i = 0; i < count; i++)
            {
                SimPoint p = points[i];
                points[i] = new SimPoint(p.X * xf, p.Y * yf);
            }
        }


        /// <summary>
        /// Recursively thins the points strictly between first and last, writes the kept ones to
        /// points[newIdx] and advances newIdx. If every interior point lies in a band 0.8 wide,
        /// centred on the segment and reaching 0.4 past each end, all of them are dropped.
        /// Otherwise the range splits at its middle index, each half is handled the same way, and
        /// the middle point is kept between the two halves.
        /// </summary>
        internal static void SimplifySegment(SimPoint[] points, FSharpRef<int> newIdx, int first, int last)
        {
            SimPoint p = points[first];
            SimPoint q = points[last];
            double dirx0 = q.X - p.X;
            double diry0 = q.Y - p.Y;
            double len = System.Math.Sqrt(dirx0 * dirx0 + diry0 * diry0);
            // A segment shorter than 0.01 falls back to the X axis as its direction, so it never
            // divides by a near-zero length.
            double dirx = len > 0.01 ? dirx0 / len : 1.0;
            double diry = len > 0.01 ? diry0 / len : 0.0;
            double bandLen = len + 0.8;
            // Moves the band origin 0.4 back along the direction and 0.4 across it, so both tests
            // below can use ranges that start at 0.
            double px = p.X - 0.4 * (dirx - diry);
            double py = p.Y - 0.4 * (dirx + diry);

            int i = first + 1;
            while (i < last)
            {
                SimPoint a = points[i];
                double dotx = a.X - px;
                double doty = a.Y - py;

                // This is the distance across the segment from the shifted origin; 0 to 0.8 means
                // within 0.4 of the line.
                double cross = doty * dirx - dotx * diry;
                bool outside = cross < 0.0 || cross > 0.8;
                if (!outside)
                {
                    // This is the distance along the segment, checked against the segment length
                    // plus 0.4 at each end.
                    double along = dotx * dirx + doty * diry;
                    outside = along < 0.0 || along > bandLen;
                }

                if (outside)
                {
                    // The split is made by index, not at the point that fell outside. Example:
                    // first 0 and last 4 give medium 2; the code recurses into 0..2, keeps
                    // points[2], then recurses into 2..4.
                    int medium = (first + last) / 2;
                    if (medium - first > 1)
                        SimplifySegment(points, newIdx, first, medium);

                    // Kept points are written in index order and the write index starts at 1, so
                    // it never passes the index being read and no untested point is overwritten.
                    points[newIdx.contents] = points[medium];
                    newIdx.contents = newIdx.contents + 1;

                    if (last - medium > 1)
                        SimplifySegment(points, newIdx, medium, last);

                    i = last; // exit
                }
                else
                {
                    i = i + 1;
                }
            }
        }


        /// <summary>
        /// Thins the points in place and returns the new count. points[0] stays put and the last
        /// point moves to just after the kept interior points. Example: five points on a straight
        /// line keep no interior point, so points[1] takes the old points[4] and 2 is returned; two
        /// or fewer points are returned unchanged.
        /// </summary>
        public static int filterPoints(SimPoint[] points, int count)
        {
            if (count <= 2)
                return count;

            FSharpRef<int> newIdx = new FSharpRef<int>(1);
            SimplifySegment(points, newIdx, 0, count - 1);
            points[newIdx.contents] = points[count - 1];
            return newIdx.contents + 1;
        }


        /// <summary>
        /// Converts HSV to ARGB, with hue in degrees and alpha, saturation and brightness taken as
        /// 0..1, since each channel is scaled by 255 and rounded to a byte. Example: hue 90,
        /// saturation 1 and brightness 1 give sector 1.5, so red is 0.5, green 1 and blue 0, which
        /// round to 128, 255 and 0.
        /// </summary>
        internal static ARGB HsvToArgb(double alpha, double hue, double saturation, double brightness, Unit unitVar)
        {
            double red, green, blue;
            // The remainder keeps the sign of hue, so a negative hue gives a negative sector that
            // no case matches, and the default branch throws. A hue of 360 wraps to sector 0.
            double sector = (hue % 360.0) / 60.0;
            int hueInt = (int)System.Math.Floor(sector);
            double percent = sector - hueInt;
            double low = brightness * (1.0 - saturation);
            double highFalling = brightness * (1.0 - saturation * percent);
            double highRising = brightness * (1.0 - saturation * (1.0 - percent));

            switch (hueInt)
            {
                case 0:
                    red = brightness; green = highRising; blue = low;
                    break;
                case 1:
                    red = highFalling; green = brightness; blue = low;
                    break;
                case 2:
                    red = low; green = brightness; blue = highRising;
                    break;
                case 3:
                    red = low; green = highFalling; blue = brightness;
                    break;
                case 4:
                    red = highRising; green = low; blue = brightness;
                    break;
                case 5:
                    red = brightness; green = low; blue = highFalling;
                    break;
                default:
                    throw new InvalidOperationException("Unexpected HueInt");
            }

            return new ARGB(
                (byte)System.Math.Round(alpha * 255.0),
                (byte)System.Math.Round(red * 255.0),
                (byte)System.Math.Round(green * 255.0),
                (byte)System.Math.Round(blue * 255.0));
        }


        internal static IObservable<SimPoint> mouseDrag(IUIElement myPanel)
        {
            return new MouseDragObservable(myPanel);
        }


        /// <summary>
        /// Wraps a MouseDragSubscriptionFactory for the panel in MyAnonymousObservable, typed so
        /// that subscribers see MouseDragSubscription.
        /// </summary>
        public static Reactive.MyAnonymousObservable<SimPoint, MouseDragSubscription> mouseDrag2(IUIElement myPanel)
        {
            return new Reactive.MyAnonymousObservable<SimPoint, MouseDragSubscription>(new MouseDragSubscriptionFactory(myPanel));
        }


        public static IObservable<IManipulationDelta> panelManipulation(IUIElement myPanel)
        {
            IObservable<IManipulationDelta> fromMouseWheel =
                ObservableModule.Map<MouseWheelEventArgsVM, IManipulationDelta>(new MouseWheelToDelta(myPanel), myPanel.MouseWheel);

            // A non-null result from TryManipulation replaces the drag stream entirely; the wheel
            // stream is merged in either way.
            IObservable<IManipulationDelta> manipulation = myPanel.TryManipulation(myPanel);
            IObservable<IManipulationDelta> fromMouseDrag;
            if (manipulation != null)
                fromMouseDrag = manipulation;
            else
                fromMouseDrag = ObservableModule.Map<SimPoint, IManipulationDelta>(new PointToTranslationMapper(), mouseDrag(myPanel));

            return ObservableModule.Merge<IManipulationDelta>(fromMouseWheel, fromMouseDrag);
        }


        public static TimeSpan doubleClickMaxTime
        {
            get { return Tortaria.Adapters.ControlLogSettings.DoubleClickTimeout; }
        }


        internal static IObservable<SimPoint> mouseDoubleClick(IUIElement myPanel)
        {
            return new MouseDoubleClickObservable(myPanel);
        }


        /// <summary>
        /// Rounds both ends with Math.Round, which sends halves to the even neighbour (2.5 gives 2,
        /// 3.5 gives 4). A range whose minimum is above its maximum is returned as is.
        /// </summary>
        public static Range roundLayoutRange(Range range)
        {
            if (range.minValue > range.maxValue)
                return range;
            return new Range(System.Math.Round(range.minValue), System.Math.Round(range.maxValue));
        }

        public static Range2D roundLayoutRect(Range2D range2d)
        {
            return new Range2D(roundLayoutRange(range2d.RangeX), roundLayoutRange(range2d.RangeY));
        }


        [Serializable]
        public partial class MouseDragSubscription : Reactive.BasicDisposable
        {
            /// <summary>
            /// Holds the previous pointer position during a drag and is null otherwise; the start,
            /// move, release and clear handlers all share it.
            /// </summary>
            internal FSharpOption<SimPoint> lastPoint;

            internal IDisposable Subscription;

            public override IDisposable DispValue
            {
                get { return Subscription; }
            }
        }


        [Serializable]
        internal partial class MouseDragStartHandler : FSharpFunc<MouseEventArgsVM, Unit>
        {
            public MouseDragSubscription subscription;
            public IUIElement myPanel;

            /// <summary>
            /// A drag starts only if mouse capture succeeds, so moves after a failed capture emit
            /// nothing.
            /// </summary>
            public override Unit Invoke(MouseEventArgsVM margs)
            {
                if (myPanel.CaptureMouse(margs))
                    this.subscription.lastPoint = FSharpOption<SimPoint>.Some(margs.GetPosition(myPanel));
                return null;
            }
        }


        [Serializable]
        internal partial class MouseDragMoveHandler : FSharpFunc<MouseEventArgsVM, Unit>
        {
            public MouseDragSubscription subscription;
            public IUIElement myPanel;
            public IObserver<SimPoint> observer;

            /// <summary>
            /// Emits the offset from the previous move, not from the drag start, then stores the
            /// new position. Example: a start at (10,10) and a move to (13,8) emit (3,-2); a move
            /// to (15,8) then emits (2,0).
            /// </summary>
            public override Unit Invoke(MouseEventArgsVM margs)
            {
                FSharpOption<SimPoint> last = this.subscription.lastPoint;
                if (last == null)
                    return null;

                SimPoint point = last.Value;
                SimPoint p = margs.GetPosition(myPanel);
                observer.OnNext(new SimPoint(p.X - point.X, p.Y - point.Y));
                this.subscription.lastPoint = FSharpOption<SimPoint>.Some(p);
                return null;
            }
        }


        [Serializable]
        internal partial class MouseDragReleaseHandler : FSharpFunc<MouseEventArgsVM, Unit>
        {
            public MouseDragSubscription subscription;
            public IUIElement myPanel;

            public override Unit Invoke(MouseEventArgsVM margs)
            {
                this.subscription.lastPoint = null;
                myPanel.ReleaseMouseCapture();
                return null;
            }
        }


        [Serializable]
        internal partial class MouseDragClearHandler : FSharpFunc<MouseEventArgsVM, Unit>
        {
            public MouseDragSubscription subscription;

            /// <summary>
            /// Ends the drag without releasing mouse capture.
            /// </summary>
            public override Unit Invoke(MouseEventArgsVM margs)
            {
                this.subscription.lastPoint = null;
                return null;
            }
        }


        [Serializable]
        internal sealed partial class MouseDragObservable : IObservable<SimPoint>
        {
            public IUIElement myPanel;

            /// <summary>
            /// Each subscriber gets its own MouseDragSubscription, so two observers never share a
            /// last point.
            /// </summary>
            IDisposable IObservable<SimPoint>.Subscribe(IObserver<SimPoint> observer)
            {
                return new MouseDragSubscription(myPanel, observer);
            }
        }


        [Serializable]
        internal partial class MouseDragSubscriptionFactory : FSharpFunc<IObserver<SimPoint>, MouseDragSubscription>
        {
            public IUIElement myPanel;

            internal MouseDragSubscriptionFactory(IUIElement myPanel)
            {
                this.myPanel = myPanel;
            }
        }


        [Serializable]
        internal sealed partial class WheelManipulationDelta : IManipulationDelta
        {
            /// <summary>
            /// The wheel position serves as the zoom centre and the scale as the zoom ratio, with
            /// zero translation and rotation.
            /// </summary>
            public SimPoint pos;
            public double scale;

            // position of the center point
            SimPoint IManipulationDelta.Position
            {
                get { return pos; }
            }

            // no shift is performed
            SimPoint IManipulationDelta.Translation
            {
                get { return default(SimPoint); }
            }

            double IManipulationDelta.Scale
            {
                get { return scale; }
            }

            // no rotation is performed
            double IManipulationDelta.Rotation
            {
                get { return 0.0; }
            }
        }


        [Serializable]
        internal class MouseWheelToDelta : FSharpFunc<MouseWheelEventArgsVM, IManipulationDelta>
        {
            public IUIElement myPanel;

            internal MouseWheelToDelta(IUIElement myPanel)
            {
                this.myPanel = myPanel;
            }

            /// <summary>
            /// Marks the event handled, then turns the wheel delta into a ratio of 1.2 per 120
            /// units. Example: delta 120 gives 1.2, and delta -240 gives 1/1.44, about 0.694.
            /// </summary>
            public override IManipulationDelta Invoke(MouseWheelEventArgsVM margs)
            {
                margs.Handled = true;

                int delta = 0;
                SimPoint center = margs.GetPositionAndDelta(myPanel, ref delta);

                double changeRatio = System.Math.Pow(1.2, delta / 120.0);

                return new WheelManipulationDelta(center, changeRatio);
            }
        }


        [Serializable]
        internal sealed partial class TranslationManipulationDelta : IManipulationDelta
        {
            /// <summary>
            /// Carries a drag offset as a pure translation, with scale 1, rotation 0 and a default
            /// position.
            /// </summary>
            public SimPoint Offset;

            SimPoint IManipulationDelta.Position
            {
                get { return default(SimPoint); }
            }

            // new translation point
            SimPoint IManipulationDelta.Translation
            {
                get { return Offset; }
            }

            // no resizing is performed
            double IManipulationDelta.Scale
            {
                get { return 1.0; }
            }

            // no rotation is performed
            double IManipulationDelta.Rotation
            {
                get { return 0.0; }
            }
        }


        [Serializable]
        internal class PointToTranslationMapper : FSharpFunc<SimPoint, IManipulationDelta>
        {
            internal PointToTranslationMapper()
            {
            }

            public override IManipulationDelta Invoke(SimPoint pt)
            {
                return new TranslationManipulationDelta(pt);
            }
        }


        /// <summary>
        /// A press counts as the second click when it comes no more than doubleClickMaxTime after
        /// the stored first press. It then emits the position and clears the store, so a third
        /// press starts a new pair. Example: presses at 0 ms and 250 ms emit once, and a press at
        /// 600 ms is stored as a new first press.
        /// </summary>
        [Serializable]
        internal class DoubleClickDetector : FSharpFunc<MouseEventArgsVM, Unit>
        {
            public IUIElement myPanel;
            public IObserver<SimPoint> observer;
            public FSharpRef<FSharpOption<DateTime>> firstTime;

            internal DoubleClickDetector(IUIElement myPanel, IObserver<SimPoint> observer, FSharpRef<FSharpOption<DateTime>> firstTime)
            {
                this.myPanel = myPanel;
                this.observer = observer;
                this.firstTime = firstTime;
            }

            public override Unit Invoke(MouseEventArgsVM margs)
            {
                DateTime currTime = DateTime.Now;
                FSharpOption<DateTime> previous = firstTime.contents;
                if (previous != null && currTime - previous.Value <= ControlUtils.doubleClickMaxTime)
                {
                    observer.OnNext(margs.GetPosition(myPanel));
                    firstTime.contents = null;
                    return null;
                }

                firstTime.contents = FSharpOption<DateTime>.Some(currTime);
                return null;
            }
        }


        [Serializable]
        internal sealed partial class MouseDoubleClickObservable : IObservable<SimPoint>
        {
            public IUIElement myPanel;

            IDisposable IObservable<SimPoint>.Subscribe(IObserver<SimPoint> observer)
            {
                // The first-press cell belongs to this subscription only and is shared with its
                // detector alone.
                FSharpRef<FSharpOption<DateTime>> firstTime = new FSharpRef<FSharpOption<DateTime>>(null);
                FSharpFunc<MouseEventArgsVM, Unit> handler = new DoubleClickDetector(myPanel, observer, firstTime);
                return CommonExtensions.SubscribeToObservable<MouseEventArgsVM>(myPanel.MouseLeftButtonDown, handler);
            }
        }


        [Serializable]
        internal partial class ElementPositionMapper : FSharpFunc<MouseEventArgsVM, SimPoint>
        {
            public IUIElement elem;

            internal ElementPositionMapper(IUIElement elem)
            {
                this.elem = elem;
            }
        }
    }
}
