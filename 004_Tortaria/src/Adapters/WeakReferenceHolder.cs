using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Adapters {
    /// <summary>
    /// Holds one shared weak reference whose target is null from the start.
    /// </summary>
    static class WeakReferenceHolder
    {
        internal static readonly WeakReference EmptyWeakReference;

        static WeakReferenceHolder()
        {
            EmptyWeakReference = new WeakReference(null);
        }
    }
}
