using System;

namespace Tortaria.Solvers
{
    public partial class DAESystem
    {
        /// <summary>
        /// Stub function for backward compatibility with generated code.
        /// </summary>
        public static double Sample(double time, double start, double interval)
        {
            // Always throws, so generated code that still calls this fails at run time.
            throw new Exception("Sample zero-crossing function shouldn't be used now");
        }

        /// <summary>
        /// Stub function for backward compatibility with generated code.
        /// </summary>
        public bool sample<d, e>(d start, e interval)
        {
            throw new Exception("dummy sample function with 2 arguments for compatibility with old generated code");
        }

        /// <summary>
        ///  Checks whether there is a sample with the given index to be activated.
        /// </summary>
        public bool sample<b, c>(b start, c interval, int hIndex)
        {
            // start and interval are ignored; only whether hIndex is queued in eventQueue decides
            // the result.
            return eventQueue.IsInQueue(hIndex);
        }
    }
}
