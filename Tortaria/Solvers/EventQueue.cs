using System;

namespace Tortaria.Solvers
{
    public partial class EventQueue
    {
        /// <summary>
        /// A queue for the items 0..length-1, empty: every link is -1.
        /// </summary>
        public EventQueue(int length)
        {
            this.length = length;
            queue = new int[length + 1];
            for (int i = 0; i < queue.Length; i++) queue[i] = -1;
            first = -1;
            last = -1;
        }
    }

    public partial class SampleHeap
    {
        /// <summary>
        /// Room for sampleTypesCount samples, filled by the model's FunSampleInit; no sample is due
        /// until then.
        /// </summary>
        public SampleHeap(int sampleTypesCount)
        {
            sampleArray = new OneSample[sampleTypesCount];
            nextTime = double.PositiveInfinity;
        }
    }
}
