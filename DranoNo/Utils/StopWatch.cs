using UnityEngine;

namespace DranoNo.Utils
{
    /// <summary>
    /// Records the time spent while recording, adding Time.deltaTime in Update.
    /// </summary>
    public class StopWatch : MonoBehaviour
    {
        /// <summary>
        /// Recorded time in seconds
        /// </summary>
        float recordedTime;

        bool recording;

        void Update()
        {
            if (recording) recordedTime += Time.deltaTime;
        }

        public void StartRecording()
        {
            recording = true;
        }

        public void StopRecording()
        {
            recording = false;
        }

        public void ResetRecording()
        {
            recordedTime = 0f;
        }

        /// <summary>
        /// Recorded time as "mm:ss", in whole seconds elapsed.
        /// </summary>
        public string GetRecordedTimeString()
        {
            return FormatTime(Mathf.FloorToInt(recordedTime));
        }

        /// <summary>
        /// Whole seconds as "mm:ss", e.g. 65 gives "01:05".
        /// </summary>
        internal static string FormatTime(int seconds)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
