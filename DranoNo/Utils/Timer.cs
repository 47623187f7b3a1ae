using UnityEngine;
using UnityEngine.Events;

namespace DranoNo.Utils
{
    /// <summary>
    /// Countdown timer. It counts down by itself in Update while counting, and when it reaches
    /// zero it stops and raises expiredEvent once.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        /// <summary>
        /// Raised once when the countdown reaches zero. Listeners may set and start the timer again.
        /// </summary>
        public UnityEvent expiredEvent = new UnityEvent();

        /// <summary>
        /// Remaining time in seconds, never below zero.
        /// </summary>
        float remainingTime;

        bool counting;

        void Update()
        {
            if (!counting) return;

            remainingTime -= Time.deltaTime;
            if (remainingTime <= 0f)
            {
                remainingTime = 0f;
                // Cleared before invoking, because a listener may start the timer again.
                counting = false;
                expiredEvent.Invoke();
            }
        }

        /// <summary>
        /// Reset and set new time
        /// </summary>
        public void SetTime(int minutes, int seconds)
        {
            remainingTime = System.Math.Max(0, minutes * 60 + seconds);
        }

        public void StartCounting()
        {
            counting = true;
        }

        public void StopCounting()
        {
            counting = false;
        }

        /// <summary>
        /// Remaining time as "mm:ss", rounded up to a whole second so that "00:00" shows only at
        /// expiry.
        /// </summary>
        public string GetRemainingTimeString()
        {
            return StopWatch.FormatTime((int)System.Math.Ceiling(remainingTime));
        }
    }
}
