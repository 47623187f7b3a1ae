using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A doubly linked list of value segments (linked through their next/previous fields).
    /// </summary>
    [Serializable]
    public class AppendableList<T> where T : ValueSegment
    {
        internal T first;
        internal T last;

        /// <summary>
        /// Links seg after the last segment; its StartValueIndex continues the running count.
        /// </summary>
        internal void Append(T seg)
        {
            seg.next = null;
            seg.previous = last;
            if (last != null)
            {
                seg.startValueIndex = last.startValueIndex + last.CountValues(seg.startTimeIndex);
                last.next = seg;
            }
            else
            {
                seg.startValueIndex = 0;
                first = seg;
            }
            last = seg;
        }

        public void RemoveFirst()
        {
            if (first == null) return;
            T second = (T)first.next;
            first.next = null;
            first = second;
            if (first != null) first.previous = null;
            else last = null;
        }
    }
}
