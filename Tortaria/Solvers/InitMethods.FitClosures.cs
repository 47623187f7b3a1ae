/*
 * Supplies small F# function objects for use inside InitMethods. Most are string sinks: each one
 * takes a string, writes it as one line to the diagnostics debug output and returns F# unit. The
 * two adapters wrap other F# functions: ArrayInvokeAdapter forwards an array call unchanged, and
 * DoubleCurryAdapter applies a curried function to a double and wraps the resulting array function
 * in an ArrayInvokeAdapter.
 */
using System;
using Microsoft.FSharp.Core;

using Microsoft.FSharp.Collections;
using static Tortaria.Common.Utils;



namespace Tortaria.Solvers {
  public static partial class InitMethods {
    /// <summary>
    /// Has no fields, so one instance can be reused by any number of callers and serialising it
    /// carries no state.
    /// </summary>
    [Serializable]
    internal class DebugPrinter : FSharpFunc<string, Unit> {
      internal DebugPrinter() {
      }
      public override Unit Invoke(string s) {
        // Debug.WriteLine is marked Conditional("DEBUG"), so when this assembly is built without
        // that symbol the call is dropped and Invoke only returns.
        System.Diagnostics.Debug.WriteLine(s);
        // Null is how F# represents the Unit value, so this is the normal result and not a missing
        // one.
        return null;
      }
    }

    [Serializable]
    internal class DebugLogger : FSharpFunc<string, Unit> {
      /// <summary>
      /// The constructor is internal, so only code in this assembly can create these sinks.
      /// </summary>
      internal DebugLogger() {
      }
      public override Unit Invoke(string s) {
        // The line goes to whatever debug listeners are attached; with none attached it is simply
        // discarded.
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Behaves exactly as DebugPrinter: one debug line per call, unit returned.
    /// </summary>
    [Serializable]
    internal class DebugEchoer : FSharpFunc<string, Unit> {
      internal DebugEchoer() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugTracer : FSharpFunc<string, Unit> {
      internal DebugTracer() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugWriter : FSharpFunc<string, Unit> {
      internal DebugWriter() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugEmitter : FSharpFunc<string, Unit> {
      internal DebugEmitter() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugReporter : FSharpFunc<string, Unit> {
      internal DebugReporter() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Calls pass straight through to Inner, so the same array object reaches it and any changes
    /// Inner makes to the array are seen by the caller.
    /// </summary>
    [Serializable]
    internal class ArrayInvokeAdapter : FSharpFunc<double[], Unit> {
      /// <summary>
      /// Inner is a public mutable field: replacing it redirects later calls, and a null Inner
      /// makes Invoke throw NullReferenceException.
      /// </summary>
      public FSharpFunc<double[], Unit> Inner;
      internal ArrayInvokeAdapter(FSharpFunc<double[], Unit> inner) {
        this.Inner = inner;
      }
      public override Unit Invoke(double[] values) {
        return Inner.Invoke(values);
      }
    }

    /// <summary>
    /// Adapts a curried two-argument function taking a double and then an array, so callers apply
    /// it one argument at a time.
    /// </summary>
    [Serializable]
    internal class DoubleCurryAdapter : FSharpFunc<double, FSharpFunc<double[], Unit>> {
      public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;
      internal DoubleCurryAdapter(FSharpFunc<double, FSharpFunc<double[], Unit>> inner) {
        this.Inner = inner;
      }
      public override FSharpFunc<double[], Unit> Invoke(double value) {
        // The first stage of Inner runs on every Invoke, even for a repeated value, so its side
        // effects happen once per call.
        FSharpFunc<double[], Unit> next = Inner.Invoke(value);
        // A new adapter is allocated per call; Invoke(0.5).Invoke(arr) gives the same result as
        // Inner.Invoke(0.5).Invoke(arr).
        return new ArrayInvokeAdapter(next);
      }
    }

    /// <summary>
    /// Another stateless string sink; it keeps no count or history of the messages passed to it.
    /// </summary>
    [Serializable]
    internal class DebugNotifier : FSharpFunc<string, Unit> {
      internal DebugNotifier() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugDumper : FSharpFunc<string, Unit> {
      internal DebugDumper() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugOutputter : FSharpFunc<string, Unit> {
      internal DebugOutputter() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Same debug-line behaviour as the other sinks; swapping one sink type for another changes
    /// nothing observable.
    /// </summary>
    [Serializable]
    internal class DebugAnnouncer : FSharpFunc<string, Unit> {
      internal DebugAnnouncer() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugStringSink : FSharpFunc<string, Unit> {
      internal DebugStringSink() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugMessenger : FSharpFunc<string, Unit> {
      internal DebugMessenger() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugRelay : FSharpFunc<string, Unit> {
      internal DebugRelay() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Writes only to the debug output, never to a file or the console directly.
    /// </summary>
    [Serializable]
    internal class DebugBroadcaster : FSharpFunc<string, Unit> {
      internal DebugBroadcaster() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugForwarder : FSharpFunc<string, Unit> {
      internal DebugForwarder() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugCollector : FSharpFunc<string, Unit> {
      internal DebugCollector() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugSignaler : FSharpFunc<string, Unit> {
      internal DebugSignaler() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Nothing is thrown or caught here, so any exception from a listener propagates to the caller
    /// of Invoke.
    /// </summary>
    [Serializable]
    internal class DebugHandler : FSharpFunc<string, Unit> {
      internal DebugHandler() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugProbe : FSharpFunc<string, Unit> {
      internal DebugProbe() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugMarker : FSharpFunc<string, Unit> {
      internal DebugMarker() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [Serializable]
    internal class DebugStamper : FSharpFunc<string, Unit> {
      internal DebugStamper() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Despite its name, this sink performs no explicit flush; it writes the line exactly as the
    /// others do.
    /// </summary>
    [Serializable]
    internal class DebugFlusher : FSharpFunc<string, Unit> {
      internal DebugFlusher() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Last of the string sinks; like the rest it returns null as F# unit after writing.
    /// </summary>
    [Serializable]
    internal class DebugInformer : FSharpFunc<string, Unit> {
      internal DebugInformer() {
      }
      public override Unit Invoke(string s) {
        System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }
  }
}
