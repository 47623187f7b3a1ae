/*
 * Broadcasts values of type T: Trigger fires a shared static F# event, and CommunicationEvent
 * exposes that event for subscribing.
 */
namespace Tortaria.Presentation.Acidbase
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Control;
    [Serializable()]
    public class CommunicationArbeiter<T>
    {
        /// <summary>
        /// Each closed type T gets its own static event, so each payload type has separate
        /// subscribers.
        /// </summary>
        internal static FSharpEvent<T> @event = new FSharpEvent<T>();
        public static void Trigger(T o)
        {
            @event.Trigger(o);
        }
        public static IEvent<FSharpHandler<T>, T> CommunicationEvent
        {
            get
            {
                return @event.Publish;
            }
        }
    }
}
