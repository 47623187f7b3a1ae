using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Adapters {
    /// <summary>
    /// Holds one shared weak reference whose target is null from the start.
    /// </summary>
    static class WeakReferenceHolder
    {
        internal static readonly WeakReference EmptyWeakReference;

        /// <summary>How often the shared helper buffer was fetched.</summary>
        internal static int AccessCount;

        static WeakReferenceHolder()
        {
            EmptyWeakReference = new WeakReference(null);
        }
    }
}
