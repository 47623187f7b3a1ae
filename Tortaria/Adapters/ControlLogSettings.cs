/*
 * Holds two shared settings, both created once in the static constructor: the component-loading
 * log and a 300 ms double-click timeout.
 */
using System;

namespace Tortaria.Adapters {
    static class ControlLogSettings
    {
        internal static readonly Tortaria.Common.Utils.Log CompLoadingLog;

        internal static readonly TimeSpan DoubleClickTimeout;

        static ControlLogSettings()
        {
            CompLoadingLog = Tortaria.Common.Utils.Log.Create("CompLoading");
            DoubleClickTimeout = TimeSpan.FromMilliseconds(300.0);
        }
    }
}
