using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A playback position on a time line; moving it raises TimeEvent, which drives the value
    /// cursors reading through it.
    /// </summary>
    [Serializable]
    public class TimeCursor
    {
        internal TimeLine timeLine;
        internal FSharpOption<TimePointer> timePointerOpt;
        internal FSharpEvent<TimePointer> timeEvent = new FSharpEvent<TimePointer>();

        public TimeCursor(TimeLine timeLine)
        {
            this.timeLine = timeLine;
        }

        public IObservable<TimePointer> TimeEvent
        {
            get { return timeEvent.Publish; }
        }

        internal void MoveTo(TimePointer timePointer)
        {
            timePointerOpt = FSharpOption<TimePointer>.Some(timePointer);
            timeEvent.Trigger(timePointer);
        }
    }
}
