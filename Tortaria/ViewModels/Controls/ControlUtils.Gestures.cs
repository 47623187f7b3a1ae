/*
 * Builds pointer observables for a UI element that report positions relative to that element. A
 * double tap uses the element's own gesture and falls back to mouse double clicks. A drag builds
 * one subscription per observer, and that subscription's four mouse handlers share it as their
 * common state.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Common;

namespace Tortaria.ViewModels.Controls
{
    public static partial class ControlUtils
    {
        /// <summary>
        /// Double taps at their position relative to the element: the element's own gesture when
        /// it has one, else two quick left-button presses.
        /// </summary>
        public static IObservable<SimPoint> doubleTap(IUIElement elem)
        {
            // A null TryDoubleTap is the test that selects the fallback below.
            IObservable<MouseEventArgsVM> tap = elem.TryDoubleTap;
            if (tap != null)
                return ObservableModule.Map<MouseEventArgsVM, SimPoint>(new ElementPositionMapper(elem), tap);
            // Without a tap gesture of its own, the element's left-button double clicks stand in.
            return mouseDoubleClick(elem);
        }

        public partial class MouseDragSubscription
        {
            /// <summary>
            /// Press captures and starts, move emits the step, release and lost capture end the
            /// drag; disposing drops all four handlers.
            /// </summary>
            public MouseDragSubscription(IUIElement myPanel, IObserver<SimPoint> observer)
            {
                // Each handler is handed this object, so press, move, release and capture loss all
                // act on the same drag. Only the move handler holds the observer, so only moves
                // produce values for it.
                Subscription = Reactive.disposableSeq(new IDisposable[] {
                    CommonExtensions.SubscribeToObservable(myPanel.MouseLeftButtonDown, new MouseDragStartHandler { subscription = this, myPanel = myPanel }),
                    CommonExtensions.SubscribeToObservable(myPanel.MouseMove, new MouseDragMoveHandler { subscription = this, myPanel = myPanel, observer = observer }),
                    CommonExtensions.SubscribeToObservable(myPanel.MouseLeftButtonUp, new MouseDragReleaseHandler { subscription = this, myPanel = myPanel }),
                    CommonExtensions.SubscribeToObservable(myPanel.LostMouseCapture, new MouseDragClearHandler { subscription = this }) });
            }
        }

        internal sealed partial class MouseDragObservable
        {
            internal MouseDragObservable(IUIElement myPanel) { this.myPanel = myPanel; }
        }

        internal sealed partial class MouseDoubleClickObservable
        {
            internal MouseDoubleClickObservable(IUIElement myPanel) { this.myPanel = myPanel; }
        }

        internal partial class MouseDragSubscriptionFactory
        {
            /// <summary>
            /// Each observer gets its own MouseDragSubscription, so two subscribers on the same
            /// panel keep separate handlers and separate drag state.
            /// </summary>
            public override MouseDragSubscription Invoke(IObserver<SimPoint> observer)
            {
                return new MouseDragSubscription(myPanel, observer);
            }
        }

        internal sealed partial class WheelManipulationDelta
        {
            internal WheelManipulationDelta(SimPoint pos, double scale) { this.pos = pos; this.scale = scale; }
        }

        internal sealed partial class TranslationManipulationDelta
        {
            internal TranslationManipulationDelta(SimPoint offset) { this.Offset = offset; }
        }

        internal partial class ElementPositionMapper
        {
            public override SimPoint Invoke(MouseEventArgsVM m)
            {
                // The position is taken relative to elem, the element this mapper was built with,
                // so taps report element coordinates.
                return m.GetPosition(elem);
            }
        }
    }
}
