/*
 * Shared constants for the axis code: the formats "G0" through "G18", built once from
 * axesImpl.GeneratedLabelSequence; log10(2); and 1 − log10(9), which equals log10(10/9).
 */
namespace Tortaria.Adapters
{
    using Tortaria.ViewModels.Controls;
    using Microsoft.FSharp.Collections;
    using System;
    using System.Diagnostics;

    internal static class AxisConstants
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string[] GSpecFormats = SeqModule.ToArray<string>(new axesImpl.GeneratedLabelSequence(0, null, 0, null));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly double Log10Of2 = Math.Log10(2.0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly double Log10Of10To9 = (1.0 - Math.Log10(9.0));
    }
}
