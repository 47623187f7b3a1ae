using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Common
{
    public static partial class Utils
    {
        /// <summary>
        /// Writes a line to the debug output.
        /// </summary>
        public static void dbg(string msg)
        {
            System.Diagnostics.Debug.WriteLine(msg);
        }

        /// <summary>
        /// printf to the debug output; the line is written once every argument is supplied.
        /// </summary>
        public static T dbgf<T>(PrintfFormat<T, Unit, string, Unit> fmt)
        {
            return DebugFormat(fmt);
        }

        /// <summary>
        /// Equal up to a few units of rounding relative to the magnitudes (plus 10, so values near 0
        /// compare absolutely).
        /// </summary>
        public static bool doubleAreClose(double a, double b)
        {
            if (a == b) return true;
            double eps = (Math.Abs(a) + Math.Abs(b) + 10.0) * DoubleEpsilon;
            double delta = a - b;
            return -eps < delta && eps > delta;
        }

        // 2^-52, the gap between 1.0 and the next double
        private const double DoubleEpsilon = 2.2204460492503131e-16;
    }
}
