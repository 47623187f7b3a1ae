/*
 * Concrete UnityEvent subclasses per argument type, because the generic UnityEvent<T> is abstract
 * and cannot be created directly.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DranoNo.Utils.Events
{
    public class SelectChangedEvent : UnityEvent<int> { }

    public class LinkClickedEvent : UnityEvent<string> { }

    public class SwipeDetectedEvent : UnityEvent<SwipeDirection.direction> { }

    public class ScreenOrientationChangedEvent : UnityEvent<ScreenOrientation> { }
}
