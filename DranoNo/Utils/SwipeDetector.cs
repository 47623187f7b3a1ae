using UnityEngine;

using DranoNo.Utils.Events;

namespace DranoNo.Utils
{
    /// <summary>
    /// Directions a swipe can have.
    /// </summary>
    public static class SwipeDirection
    {
        public enum direction { none, left, right, up, down }
    }

    /// <summary>
    /// Detects swipes from a press and release of the primary mouse button (a touch in Unity
    /// arrives as mouse button 0). The direction is the one the finger moved: right-to-left is
    /// left, left-to-right is right.
    /// </summary>
    public class SwipeDetector : MonoBehaviour
    {
        /// <summary>
        /// Shortest travel, in pixels, that counts as a swipe.
        /// </summary>
        const float MIN_SWIPE_DISTANCE = 50f;

        /// <summary>
        /// Raised with the direction of each detected swipe.
        /// </summary>
        public SwipeDetectedEvent swipeEvent = new SwipeDetectedEvent();

        Vector3 startPosition;
        bool pressed;

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPosition = Input.mousePosition;
                pressed = true;
            }

            if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed = false;
                SwipeDirection.direction d = GetDirection(Input.mousePosition.x - startPosition.x, Input.mousePosition.y - startPosition.y);
                if (d != SwipeDirection.direction.none) swipeEvent.Invoke(d);
            }
        }

        /// <summary>
        /// The dominant axis of the travel gives the direction; a travel shorter than
        /// MIN_SWIPE_DISTANCE on that axis is no swipe.
        /// </summary>
        static SwipeDirection.direction GetDirection(float dx, float dy)
        {
            if (Mathf.Abs(dx) > Mathf.Abs(dy))
            {
                if (Mathf.Abs(dx) < MIN_SWIPE_DISTANCE) return SwipeDirection.direction.none;
                return dx < 0 ? SwipeDirection.direction.left : SwipeDirection.direction.right;
            }

            if (Mathf.Abs(dy) < MIN_SWIPE_DISTANCE) return SwipeDirection.direction.none;
            return dy < 0 ? SwipeDirection.direction.down : SwipeDirection.direction.up;
        }
    }
}
