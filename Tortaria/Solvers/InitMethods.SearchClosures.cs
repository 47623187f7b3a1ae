/*
 * F# closure objects written out as C# classes, so F# code can hold them as function values. One
 * two-argument predicate captures an array and two integers and defers to IsWorstVertex. Many
 * stateless string sinks send text to the debug output. Several forwarding chains take a curried
 * function one argument at a time: each Invoke applies the argument to the wrapped closure and
 * wraps the result in the next stage. The last stage passes the final argument through and returns
 * its unit result.
 */
using System;
using Microsoft.FSharp.Core;


namespace Tortaria.Solvers
{
  public static partial class InitMethods
  {
    /// <summary>
    /// Two-argument predicate over an index and a value. It derives from the optimized closure
    /// base, so an F# caller that supplies both arguments at once reaches Invoke(int, double)
    /// directly, without building a partial closure first. The base class supplies the one-argument
    /// curried path.
    /// </summary>
    [global::System.Serializable]
    internal class HighPointTest : OptimizedClosures.FSharpFunc<int, double, bool>
    {
      /// <summary>
      /// Holds the caller's array reference rather than a copy, so writes made to that array after
      /// construction are seen by every later Invoke.
      /// </summary>
      public double[] HValues;

      /// <summary>
      /// Set from the constructor parameter np1 and passed unchanged as the second argument of
      /// IsWorstVertex.
      /// </summary>
      public int PointCount;

      /// <summary>
      /// Fixed at construction like the other two fields; only i and hStar vary from one call to
      /// the next.
      /// </summary>
      public int imax;

      internal HighPointTest(double[] h, int np1, int imax)
      {
        this.HValues = h;
        this.PointCount = np1;
        this.imax = imax;
      }

      /// <summary>
      /// Returns exactly what IsWorstVertex gives for the three captured fields followed by this
      /// call's i and hStar. Nothing here checks i against the array length.
      /// </summary>
      public override bool Invoke(int i, double hStar)
      {
        return InitMethods.IsWorstVertex(this.HValues, this.PointCount, this.imax, i, hStar);
      }
    }

    /// <summary>
    /// Stateless string sink whose Invoke sends its argument to System.Diagnostics.Debug.WriteLine.
    /// Every DebugLoggerNN class in this file has this same shape, but each is a separate type, so
    /// a change to one does not reach the others.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger01 : FSharpFunc<string, Unit>
    {
      internal DebugLogger01()
      {
      }

      public override Unit Invoke(string s)
      {
        // Debug.WriteLine is marked Conditional("DEBUG"), so this call is compiled in only when
        // DEBUG is defined. In other builds Invoke does nothing but return.
        global::System.Diagnostics.Debug.WriteLine(s);
        // F# represents the unit value as null in compiled code, so null here is the ordinary unit
        // result and not a failure signal.
        return null;
      }
    }

    /// <summary>
    /// Behaves like DebugLogger01. It has no fields, so any instance can stand in for any other.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger02 : FSharpFunc<string, Unit>
    {
      internal DebugLogger02()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger03 : FSharpFunc<string, Unit>
    {
      internal DebugLogger03()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger04 : FSharpFunc<string, Unit>
    {
      internal DebugLogger04()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Last stage of the chain started by DoubleCurriedInvoker. It holds the closure left after the
    /// first double was applied and forwards the second double to it.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleUnitWrapper : FSharpFunc<double, Unit>
    {
      /// <summary>
      /// Must be non-null before Invoke runs, because the constructor stores whatever it is given
      /// without a check.
      /// </summary>
      public FSharpFunc<double, Unit> Inner;

      internal DoubleUnitWrapper(FSharpFunc<double, Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double value)
      {
        // Returns the inner result as it is. Whatever the inner closure does on its last argument
        // happens only now, at the final application.
        return this.Inner.Invoke(value);
      }
    }

    /// <summary>
    /// Wraps a curried two-double consumer. For an inner function f, Invoke(1.5) calls
    /// f.Invoke(1.5) at once, gets g, and returns DoubleUnitWrapper(g). Calling that result with
    /// 2.0 then runs g.Invoke(2.0).
    /// </summary>
    [global::System.Serializable]
    internal class DoubleCurriedInvoker : FSharpFunc<double, FSharpFunc<double, Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double, Unit>> Inner;

      internal DoubleCurriedInvoker(FSharpFunc<double, FSharpFunc<double, Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, Unit> Invoke(double value)
      {
        // The first argument is applied to Inner immediately, not deferred. Any work f does on
        // partial application therefore happens during this call, before the second argument is
        // known.
        FSharpFunc<double, Unit> clo = this.Inner.Invoke(value);
        // Allocates a new wrapper on every call, even when the same value is passed again.
        return new InitMethods.DoubleUnitWrapper(clo);
      }
    }

    /// <summary>
    /// Another copy of the debug sink. It does no formatting, so callers must build the full
    /// message text themselves.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger05 : FSharpFunc<string, Unit>
    {
      internal DebugLogger05()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger06 : FSharpFunc<string, Unit>
    {
      internal DebugLogger06()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Final forwarding stage of the three-argument chain rooted at IntToDoubleCurry. The inner
    /// closure receives the caller's array itself, not a copy.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleArrayWrapper : FSharpFunc<double[], Unit>
    {
      public FSharpFunc<double[], Unit> Inner;

      internal DoubleArrayWrapper(FSharpFunc<double[], Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double[] values)
      {
        return this.Inner.Invoke(values);
      }
    }

    /// <summary>
    /// Middle stage of the IntToDoubleCurry chain. It turns the closure that is waiting for a
    /// double into one that is waiting for the array.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleToArrayCurry : FSharpFunc<double, FSharpFunc<double[], Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

      internal DoubleToArrayCurry(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double[], Unit> Invoke(double value)
      {
        // Applies the double to Inner right away, then wraps the returned array consumer in
        // DoubleArrayWrapper.
        FSharpFunc<double[], Unit> clo = this.Inner.Invoke(value);
        return new InitMethods.DoubleArrayWrapper(clo);
      }
    }

    /// <summary>
    /// Root of a curried int, double, array consumer. For inner f, Invoke(3) returns
    /// DoubleToArrayCurry(f.Invoke(3)). Its Invoke(0.5) returns DoubleArrayWrapper(g.Invoke(0.5)),
    /// and Invoke(arr) on that runs h.Invoke(arr). Three arguments cost three inner calls and two
    /// wrapper allocations.
    /// </summary>
    [global::System.Serializable]
    internal class IntToDoubleCurry : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
    {
      public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

      internal IntToDoubleCurry(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
      {
        // The index reaches Inner unchanged. This stage neither range-checks nor transforms it.
        FSharpFunc<double, FSharpFunc<double[], Unit>> clo = this.Inner.Invoke(index);
        return new InitMethods.DoubleToArrayCurry(clo);
      }
    }

    /// <summary>
    /// Same debug sink again; the Serializable attribute lets it be serialized along with anything
    /// that captures it.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger07 : FSharpFunc<string, Unit>
    {
      internal DebugLogger07()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Forwards exactly as DoubleUnitWrapper does, but only DoubleCurryPartial creates it. The two
    /// classes are separate, so an edit must be made in each.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleUnitForwarder : FSharpFunc<double, Unit>
    {
      public FSharpFunc<double, Unit> Inner;

      internal DoubleUnitForwarder(FSharpFunc<double, Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double value)
      {
        return this.Inner.Invoke(value);
      }
    }

    /// <summary>
    /// Same two-stage shape as DoubleCurriedInvoker, ending in DoubleUnitForwarder instead of
    /// DoubleUnitWrapper.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleCurryPartial : FSharpFunc<double, FSharpFunc<double, Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double, Unit>> Inner;

      internal DoubleCurryPartial(FSharpFunc<double, FSharpFunc<double, Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, Unit> Invoke(double value)
      {
        // The partial application happens here, eagerly, just as it does in the other curried
        // stages.
        FSharpFunc<double, Unit> clo = this.Inner.Invoke(value);
        return new InitMethods.DoubleUnitForwarder(clo);
      }
    }

    [global::System.Serializable]
    internal class DebugLogger08 : FSharpFunc<string, Unit>
    {
      internal DebugLogger08()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Debug sink with no fields. Construction allocates nothing beyond the object itself.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger09 : FSharpFunc<string, Unit>
    {
      internal DebugLogger09()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Final stage of the chain rooted at IntCurryArray, forwarding the array to the closure built
    /// by the two earlier stages.
    /// </summary>
    [global::System.Serializable]
    internal class ArrayUnitForwarder2 : FSharpFunc<double[], Unit>
    {
      public FSharpFunc<double[], Unit> Inner;

      internal ArrayUnitForwarder2(FSharpFunc<double[], Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double[] values)
      {
        return this.Inner.Invoke(values);
      }
    }

    /// <summary>
    /// Middle stage for IntCurryArray. It applies the double, then hands the rest to
    /// ArrayUnitForwarder2.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleArrayCurryB : FSharpFunc<double, FSharpFunc<double[], Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

      internal DoubleArrayCurryB(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double[], Unit> Invoke(double value)
      {
        FSharpFunc<double[], Unit> clo = this.Inner.Invoke(value);
        return new InitMethods.ArrayUnitForwarder2(clo);
      }
    }

    /// <summary>
    /// A second copy of the int, double, array chain. Its stages are IntCurryArray, then
    /// DoubleArrayCurryB, then ArrayUnitForwarder2, each applying one argument to the inner closure
    /// as soon as it arrives.
    /// </summary>
    [global::System.Serializable]
    internal class IntCurryArray : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
    {
      public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

      internal IntCurryArray(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
      {
        FSharpFunc<double, FSharpFunc<double[], Unit>> clo = this.Inner.Invoke(index);
        return new InitMethods.DoubleArrayCurryB(clo);
      }
    }

    /// <summary>
    /// Debug sink; as with the others, its output goes only to listeners attached to
    /// System.Diagnostics.Debug.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger10 : FSharpFunc<string, Unit>
    {
      internal DebugLogger10()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger11 : FSharpFunc<string, Unit>
    {
      internal DebugLogger11()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger12 : FSharpFunc<string, Unit>
    {
      internal DebugLogger12()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger13 : FSharpFunc<string, Unit>
    {
      internal DebugLogger13()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Same string-to-debug-output forwarding. Its Invoke never inspects or changes the message.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger14 : FSharpFunc<string, Unit>
    {
      internal DebugLogger14()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger15 : FSharpFunc<string, Unit>
    {
      internal DebugLogger15()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger16 : FSharpFunc<string, Unit>
    {
      internal DebugLogger16()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger17 : FSharpFunc<string, Unit>
    {
      internal DebugLogger17()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger18 : FSharpFunc<string, Unit>
    {
      internal DebugLogger18()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Debug sink whose return value carries no information, since it is always the unit null.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger19 : FSharpFunc<string, Unit>
    {
      internal DebugLogger19()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// End of the third copy of the three-argument chain, reached through IntCurryArrayB and
    /// DoubleArrayCurryC.
    /// </summary>
    [global::System.Serializable]
    internal class ArrayUnitForwarder3 : FSharpFunc<double[], Unit>
    {
      public FSharpFunc<double[], Unit> Inner;

      internal ArrayUnitForwarder3(FSharpFunc<double[], Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double[] values)
      {
        return this.Inner.Invoke(values);
      }
    }

    /// <summary>
    /// Applies the double to the inner closure and wraps the array consumer it returns in
    /// ArrayUnitForwarder3.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleArrayCurryC : FSharpFunc<double, FSharpFunc<double[], Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

      internal DoubleArrayCurryC(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double[], Unit> Invoke(double value)
      {
        FSharpFunc<double[], Unit> clo = this.Inner.Invoke(value);
        return new InitMethods.ArrayUnitForwarder3(clo);
      }
    }

    /// <summary>
    /// Third root of the int, double, array chain. It has the same behavior as IntToDoubleCurry but
    /// ends in different wrapper classes.
    /// </summary>
    [global::System.Serializable]
    internal class IntCurryArrayB : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
    {
      public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

      internal IntCurryArrayB(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
      {
        // The index is applied immediately, so the inner function's first-stage effects happen on
        // this call.
        FSharpFunc<double, FSharpFunc<double[], Unit>> clo = this.Inner.Invoke(index);
        return new InitMethods.DoubleArrayCurryC(clo);
      }
    }

    /// <summary>
    /// Debug sink; when DEBUG is not defined, calls to it still allocate nothing and only return.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger20 : FSharpFunc<string, Unit>
    {
      internal DebugLogger20()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger21 : FSharpFunc<string, Unit>
    {
      internal DebugLogger21()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger22 : FSharpFunc<string, Unit>
    {
      internal DebugLogger22()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger23 : FSharpFunc<string, Unit>
    {
      internal DebugLogger23()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Another independent copy of the debug sink, sharing no state with the others.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger24 : FSharpFunc<string, Unit>
    {
      internal DebugLogger24()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger25 : FSharpFunc<string, Unit>
    {
      internal DebugLogger25()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger26 : FSharpFunc<string, Unit>
    {
      internal DebugLogger26()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger27 : FSharpFunc<string, Unit>
    {
      internal DebugLogger27()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger28 : FSharpFunc<string, Unit>
    {
      internal DebugLogger28()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Debug sink; the order of lines in the debug output follows the order of calls.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger29 : FSharpFunc<string, Unit>
    {
      internal DebugLogger29()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger30 : FSharpFunc<string, Unit>
    {
      internal DebugLogger30()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger31 : FSharpFunc<string, Unit>
    {
      internal DebugLogger31()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger32 : FSharpFunc<string, Unit>
    {
      internal DebugLogger32()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger33 : FSharpFunc<string, Unit>
    {
      internal DebugLogger33()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Same one-line forwarding to Debug.WriteLine as every other DebugLoggerNN.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger34 : FSharpFunc<string, Unit>
    {
      internal DebugLogger34()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger35 : FSharpFunc<string, Unit>
    {
      internal DebugLogger35()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger36 : FSharpFunc<string, Unit>
    {
      internal DebugLogger36()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger37 : FSharpFunc<string, Unit>
    {
      internal DebugLogger37()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger38 : FSharpFunc<string, Unit>
    {
      internal DebugLogger38()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Debug sink; a message that must appear on a single output line has to avoid embedded line
    /// breaks, because WriteLine adds its own line terminator.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger39 : FSharpFunc<string, Unit>
    {
      internal DebugLogger39()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    [global::System.Serializable]
    internal class DebugLogger40 : FSharpFunc<string, Unit>
    {
      internal DebugLogger40()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }

    /// <summary>
    /// Final stage of the fourth chain, rooted at EvalStateDumpMinInvoker; it passes the array
    /// straight to the stored closure.
    /// </summary>
    [global::System.Serializable]
    internal class ArrayUnitForwarder4 : FSharpFunc<double[], Unit>
    {
      public FSharpFunc<double[], Unit> Inner;

      internal ArrayUnitForwarder4(FSharpFunc<double[], Unit> inner)
      {
        this.Inner = inner;
      }

      public override Unit Invoke(double[] values)
      {
        return this.Inner.Invoke(values);
      }
    }

    /// <summary>
    /// Middle stage of the fourth chain. It applies the double, then wraps what remains in
    /// ArrayUnitForwarder4.
    /// </summary>
    [global::System.Serializable]
    internal class DoubleArrayCurryD : FSharpFunc<double, FSharpFunc<double[], Unit>>
    {
      public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

      internal DoubleArrayCurryD(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double[], Unit> Invoke(double value)
      {
        FSharpFunc<double[], Unit> clo = this.Inner.Invoke(value);
        return new InitMethods.ArrayUnitForwarder4(clo);
      }
    }

    /// <summary>
    /// Root of the fourth int, double, array chain. Invoke(index) applies the index to Inner and
    /// returns DoubleArrayCurryD around the result, so the full call f index value array runs the
    /// inner function through three single-argument steps.
    /// </summary>
    [global::System.Serializable]
    internal class EvalStateDumpMinInvoker : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
    {
      public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

      internal EvalStateDumpMinInvoker(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
      {
        FSharpFunc<double, FSharpFunc<double[], Unit>> clo = this.Inner.Invoke(index);
        // A new middle stage is allocated per index, so stages built for different indices never
        // share state.
        return new InitMethods.DoubleArrayCurryD(clo);
      }
    }

    /// <summary>
    /// Last debug sink in the file, behaving like DebugLogger01: it writes the string and returns
    /// the unit null.
    /// </summary>
    [global::System.Serializable]
    internal class DebugLogger41 : FSharpFunc<string, Unit>
    {
      internal DebugLogger41()
      {
      }

      public override Unit Invoke(string s)
      {
        global::System.Diagnostics.Debug.WriteLine(s);
        return null;
      }
    }
  }
}
