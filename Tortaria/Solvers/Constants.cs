/*
 * Supplies named double literals for solver code: small whole numbers, halves and other simple
 * fractions, decimal tolerances from 0.1 down to 0.0001, and the double-precision rounding unit
 * with its square root. Each is a const that also carries the F# literal attribute, so both C# and
 * F# callers get the value fixed at build time, and nothing here holds state.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;
namespace Tortaria.Solvers
{
    /// <summary>
    /// The module mapping lets F# code open this static class as a module and use the names
    /// unqualified.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Constants
    {
        /// <summary>
        /// Every member uses this pattern: LiteralAttribute lets F# use the value where a constant
        /// is required, such as a match pattern, and DebuggerBrowsable Never hides it from debugger
        /// variable windows. Because const values are copied into callers when they are built,
        /// changing one has no effect on an assembly that uses it until that assembly is rebuilt.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double ZERO = 0;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double HALF = 0.5;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double QUARTER = 0.25;

        /// <summary>
        /// Holds 0.667, a three-decimal rounding rather than 2.0 / 3.0, so 3.0 * TWOTHIRDS gives
        /// 2.001, not 2.0, and results built on it differ from exact two-thirds by about 3.3E-4 per
        /// unit.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TWOTHIRDS = 0.667;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double ONE = 1;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double ONEPT5 = 1.5;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TWO = 2;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TWOPT5 = 2.5;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double FOUR = 4;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double FIVE = 5;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TEN = 10;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TWELVE = 12;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double TWENTY = 20;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double HUNDRED = 100;

        /// <summary>
        /// PT9 through PT0001 are decimal fractions that no binary double represents exactly, so
        /// each stored value is the nearest double; 0.1, for instance, is stored slightly above one
        /// tenth.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT9 = 0.9;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT99 = 0.99;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT1 = 0.1;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT01 = 0.01;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT001 = 0.001;

        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double PT0001 = 0.0001;

        /// <summary>
        /// Equals 2^-52, the gap between 1.0 and the next larger double. It is not Double.Epsilon,
        /// which is the smallest positive subnormal, about 4.9E-324.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double UNIT_ROUNDOFF = 2.2204460492503131E-16;

        /// <summary>
        /// Equals 2^-26, the exact square root of UNIT_ROUNDOFF, so squaring it gives UNIT_ROUNDOFF
        /// with no rounding error. A relative step of this size is the usual choice for
        /// forward-difference derivative estimates.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const double SQRT_UNIT_ROUNDOFF = 1.4901161193847656E-08;
    }
}
