/*
 * Declares two abstract bases for plotted data. PointSourceTraitWithVisibility adds to PointSource
 * a visibility flag and one F# event. That event is published as PointChanged and fires when
 * visibility actually changes. TimePointsData leaves everything abstract: visibility, reading
 * points and measuring bounds over a time Range, the full time range, axis orientation and a
 * data-change stream.
 */
using Tortaria.Common;
using Range = Tortaria.Common.Range;
using Microsoft.FSharp.Core;

using System;
using Microsoft.FSharp.Linq.RuntimeHelpers;

using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels


{
    [Serializable()]
    [Microsoft.FSharp.Core.AbstractClassAttribute()]
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public abstract class PointSourceTraitWithVisibility : PointSource
    {
        /// <summary>
        /// Subclasses can call Trigger on this field to report changes other than visibility
        /// through the same PointChanged stream.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<PointSourceChangeType> changed;

        /// <summary>
        /// The backing store for IsVisible, set to true by the constructor.
        /// </summary>
        internal bool isVisible;

        protected PointSourceTraitWithVisibility()
        {
            changed = new Microsoft.FSharp.Control.FSharpEvent<PointSourceChangeType>();
            isVisible = true;
        }

        /// <summary>
        /// Setting a different visibility raises VisibilityChanged.
        /// </summary>
        public override bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // Assigning the current value again is a no-op, so subscribers see only real
                // toggles.
                if (value != isVisible)
                {
                    isVisible = value;
                    // The field is updated before Trigger, so handlers that read IsVisible see the
                    // new value.
                    changed.Trigger(PointSourceChangeType.VisibilityChanged);
                }
            }
        }

        public override IObservable<PointSourceChangeType> PointChanged
        {
            // Every call returns the event's published view; all subscribers share the one
            // underlying event.
            get { return changed.Publish; }
        }
    }

    [Serializable()]
    [Microsoft.FSharp.Core.AbstractClassAttribute()]
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public abstract class TimePointsData
    {
        public abstract bool IsVisible { get; set; }

        /// <summary>
        /// Only the points inside timeRange are requested, rather than the whole series.
        /// </summary>
        public abstract PointArray ReadPoints(Range timeRange);

        public abstract bool IsTimeOnX { get; }

        public abstract Range TimeRange { get; }

        public abstract IObservable<TimeDataChangeType> DataChanged { get; }

        /// <summary>
        /// Gives the 2D extent of the data over a time range, so that range need not be read as
        /// points first.
        /// </summary>
        public abstract Range2D MeasureBounds(Range timeRange);
    }

}
