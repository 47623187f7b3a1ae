/*
 * Helpers for solver code: they step a bool flag array to its next combination, wrap calls as
 * FSharpFunc objects, do per-index arithmetic on parallel arrays, keep an NLSystem's list of saved
 * solutions, and copy packed-key values into a DAESystem's typed arrays. The extrapolation helpers
 * share state on NLSystem through extrList, actualExtrapolationIndex and nls_x.
 * NextBoolCombination drives FindLastTransition. The FSharpFunc subclasses let these objects be
 * passed where F# functions are expected.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
  internal static class SolverHelpers
  {
  /// <summary>
  /// Scans backward from ip for the last index whose flag is true and whose successor is false, and
  /// returns that index with a count. Each true passed on the way whose successor is also true adds
  /// one to nr1, and the pair itself adds one more. Example: b=[T,F,T,T], ip=2, nr1=1 gives nr1=2
  /// at index 2, skips index 1, and returns (0,3). If no pair is found it returns ip below zero
  /// with nr1 unchanged.
  /// </summary>
  internal static Tuple<int, int> FindLastTransition(bool[] b, int ip, int nr1)
  {
    while (true)
      if (ip < 0)
        return new Tuple<int, int>(ip, nr1);
      else if (b[ip] && !b[ip + 1])
        return new Tuple<int, int>(ip, nr1 + 1);
      else if (b[ip])
      {
        nr1 = nr1 + 1;
        ip = ip - 1;
      }
      else
      {
        ip = ip - 1;
      }
  }

  /// <summary>
  /// Rewrites b in place and reports true on both branches. Example from the scan above: (0,3)
  /// clears b[0], sets b[1..3] and clears nothing beyond n-1, so [T,F,T,T] becomes [F,T,T,T].
  /// </summary>
  internal static bool NextBoolCombination(bool[] b, int n, int n1, Unit unitVar)
  {
    Tuple<int, int> transition = FindLastTransition(b, n - 2, 1);
    int trueCount = transition.Item2;
    int pairIndex = transition.Item1;
    // A true/false pair was found: clear it, set the following trueCount flags and clear the rest
    // up to n - 1.
    if (pairIndex >= 0)
    {
      int tmp = pairIndex + trueCount;
      b[pairIndex] = false;
      int b_i = pairIndex + 1;
      int end_i = tmp;
      if (end_i >= b_i)
        for (;;)
        {
          b[b_i] = true;
          if (b_i == end_i)
            break;
          else
            ++b_i;
        }
      int tmp1 = tmp + 1;
      int end_i1 = n - 1;
      if (end_i1 >= tmp1)
        for (;;)
        {
          b[tmp1] = false;
          if (tmp1 == end_i1)
            break;
          else
            ++tmp1;
        }
      return true;
    }
    else
    {
      int b_i2 = n1 + 1;
      int n_i = 0;
      int end_i2 = b_i2 - 1;
      if (end_i2 >= n_i)
        for (;;)
        {
          if (1 >= n)
            throw new Exception("index out of array while finding next bool combination. Some problem in code.");
          else
            b[n_i] = true;
          if (n_i == end_i2)
            break;
          else
            ++n_i;
        }
      int b_i1 = b_i2;
      int end_i3 = n - 1;
      if (end_i3 >= b_i1)
        for (;;)
        {
          b[b_i1] = false;
          if (b_i1 == end_i3)
            break;
          else
            ++b_i1;
        }
      return true;
    }
  }

  /// <summary>
  /// Unpacks a tuple argument into the five parameters of FunResidual, so the call can be passed as
  /// one object.
  /// </summary>
  [Serializable]
  internal sealed class ResidualInvoker
  {
    public readonly DAESystem DaeSystem;
    public ResidualInvoker(DAESystem daeSystem)
    {
      this.DaeSystem = daeSystem;
    }
    internal RecoverableRetValue Invoke(Tuple<double, double[], double[], double[], bool> a)
    {
      return this.DaeSystem.FunResidual(a.Item1, a.Item2, a.Item3, a.Item4, a.Item5);
    }
  }

  /// <summary>
  /// Unpacks a four-item tuple into FunZeroCrossing and discards any result.
  /// </summary>
  [Serializable]
  internal sealed class ZeroCrossingInvoker
  {
    public readonly DAESystem DaeSystem;
    public ZeroCrossingInvoker(DAESystem daeSystem)
    {
      this.DaeSystem = daeSystem;
    }
    internal void Invoke(Tuple<double, double[], double[], double[]> a)
    {
      this.DaeSystem.FunZeroCrossing(a.Item1, a.Item2, a.Item3, a.Item4);
    }
  }

  /// <summary>
  /// A predicate that keeps a SimVarInfo only when its Name is in the set. Matching follows the
  /// set's own comparer.
  /// </summary>
  [Serializable]
  internal class NameSetFilter : FSharpFunc<SimVarInfo, bool>
  {
    public readonly HashSet<string> namesSet;
    internal NameSetFilter(HashSet<string> namesSet)
    {
      this.namesSet = namesSet;
    }
    public override bool Invoke(SimVarInfo vi)
    {
      return namesSet.Contains(vi.Name);
    }
  }

  /// <summary>
  /// Never returns: every call throws an Exception carrying the given message.
  /// </summary>
  [Serializable]
  internal class ErrorThrower : FSharpFunc<string, Unit>
  {
    internal ErrorThrower()
    {
    }
    public override Unit Invoke(string message)
    {
      throw new Exception(message);
    }
  }

  [Serializable]
  internal class IntUnitAdapter : FSharpFunc<int, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, Unit> Inner;
    internal IntUnitAdapter(FSharpFunc<int, Unit> inner)
    {
      this.Inner = inner;
    }
    public override Unit Invoke(int value)
    {
      return this.Inner.Invoke(value);
    }
  }

  /// <summary>
  /// Calls the inner curried function with the first int and wraps the function it returns in an
  /// IntUnitAdapter.
  /// </summary>
  [Serializable]
  internal class CurriedIntUnitAdapter : FSharpFunc<int, FSharpFunc<int, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
    internal CurriedIntUnitAdapter(FSharpFunc<int, FSharpFunc<int, Unit>> inner)
    {
      this.Inner = inner;
    }
    public override FSharpFunc<int, Unit> Invoke(int value)
    {
      FSharpFunc<int, Unit> next = this.Inner.Invoke(value);
      return new IntUnitAdapter(next);
    }
  }

  /// <summary>
  /// Throws on the first argument, so no second int is ever taken.
  /// </summary>
  [Serializable]
  internal class CurriedErrorThrower : FSharpFunc<string, FSharpFunc<int, Unit>>
  {
    internal CurriedErrorThrower()
    {
    }
    public override FSharpFunc<int, Unit> Invoke(string message)
    {
      throw new Exception(message);
    }
  }

  [Serializable]
  internal class IntUnitDelegate : FSharpFunc<int, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, Unit> Inner;
    internal IntUnitDelegate(FSharpFunc<int, Unit> inner)
    {
      this.Inner = inner;
    }
    public override Unit Invoke(int value)
    {
      return this.Inner.Invoke(value);
    }
  }

  [Serializable]
  internal class CurriedIntUnitDelegate : FSharpFunc<int, FSharpFunc<int, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
    internal CurriedIntUnitDelegate(FSharpFunc<int, FSharpFunc<int, Unit>> inner)
    {
      this.Inner = inner;
    }
    public override FSharpFunc<int, Unit> Invoke(int value)
    {
      FSharpFunc<int, Unit> next = this.Inner.Invoke(value);
      return new IntUnitDelegate(next);
    }
  }

  /// <summary>
  /// Linear blend between src1[i] and src2[i]: extF 0.5 with 2 and 4 gives 3, and extF 2 gives 6.
  /// </summary>
  internal static double Interpolate(double extF, double[] src1, double[] src2, int i)
  {
    double a = src1[i];
    double b = src2[i];
    return a + extF * (b - a);
  }

  /// <summary>
  /// Example: x -0.01 with nominal 1 gives 1, and x -50 gives 50.
  /// </summary>
  internal static double MaxAbsWithNominal(double[] xx, double[] nominals, int i)
  {
    return Math.Max(Math.Abs(xx[i]), nominals[i]);
  }

  /// <summary>
  /// Does nothing unless useXScaling is set. The loop length comes from nls_xScaleFactors, so xx
  /// and nls_nominals must be at least that long.
  /// </summary>
  internal static void ApplyXScaling(NLSystem nls, double[] xx)
  {
    if (nls.useXScaling)
    {
      double[] dst = nls.nls_xScaleFactors;
      double[] nominals = nls.nls_nominals;
      int n1 = dst.Length;
        for (int i = 0; i < n1; i++)
          dst[i] = SolverHelpers.MaxAbsWithNominal(xx, nominals, i);
    }
  }

  /// <summary>
  /// Always false on the first call. After that it is true once any extrapolation entry exists.
  /// </summary>
  internal static bool CanExtrapolate(NLSystem nls, bool isFirstCalled, Unit unitVar0)
  {
    if (!isFirstCalled)
      return nls.extrList.Count > 0;
    else
      return false;
  }

  /// <summary>
  /// Takes entry 1 when the last stored data is marked as not being a solution, and entry 0
  /// otherwise. With fewer than two entries the first case breaks into an attached debugger.
  /// </summary>
  internal static double[] GetExtrapolationSolution(NLSystem nls, Unit unitVar0)
  {
    if (nls.isLastExtraDataNonSolution)
    {
      if (nls.extrList.Count < 2)
        Debugger.Break();
      return nls.extrList[1].xs;
    }
    else
      return nls.extrList[0].xs;
  }

  /// <summary>
  /// Example: 1 plus 0.1 times 5 gives 1.5.
  /// </summary>
  internal static double PredictStep(double[] src1, double[] src2, int i)
  {
    return src1[i] + 0.1 * src2[i];
  }

  /// <summary>
  /// Saves nls_x as the entry at index, labelled with time. Entries are added only while the list
  /// has at most two, so this method leaves at most three.
  /// </summary>
  internal static void UpdateExtrapolationData(NLSystem nls, double time, int index, bool mayRotate)
  {
    if (mayRotate && nls.extrList.Count <= 2 && nls.actualExtrapolationIndex + 1 >= nls.extrList.Count)
    {
      // Cloning keeps the stored values apart from later changes to nls_x.
      nls.extrList.Insert(index, new ExtrapolationData(time, (double[])nls.nls_x.Clone()));
      nls.actualExtrapolationIndex++;
    }
    else
    {
      // Raises actualExtrapolationIndex to at most 2, then moves that entry to index so its array
      // is reused. Example: three entries with actualExtrapolationIndex 2 and index 0 move the
      // oldest entry to the front.
      if (mayRotate)
      {
        if (nls.actualExtrapolationIndex < 2)
          nls.actualExtrapolationIndex++;
        ExtrapolationData recycled = nls.extrList[nls.actualExtrapolationIndex];
        nls.extrList.RemoveAt(nls.actualExtrapolationIndex);
        nls.extrList.Insert(index, recycled);
      }
      nls.extrList[index].timeValue = time;
      double[] xs = nls.extrList[index].xs;
      double[] x = nls.nls_x;
      // BlockCopy counts bytes, so the length is scaled by sizeof(double). The stored xs must hold
      // at least x.Length values.
      System.Buffer.BlockCopy(x, 0, xs, 0, x.Length * sizeof(double));
    }
  }

  /// <summary>
  /// Each key packs a SimVarType in its low four bits and an array index above them. Example: key
  /// 53 is type 5, index 3.
  /// </summary>
  internal static void FillSimVarArrays<T>(DAESystem system, Dictionary<int, T> svs)
  {
    // -1 matches no real type, so the first entry always fetches its array.
    SimVarType lastType = (SimVarType)(-1);
    T[] target = null;
    Dictionary<int, T>.Enumerator enumerator = svs.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        KeyValuePair<int, T> kvp = enumerator.Current;
        SimVarType varType = (SimVarType)(kvp.Key & 15);
        // The target array is fetched again only when the type differs from the previous entry's
        // type.
        if (varType != lastType)
        {
          lastType = varType;
          target = (T[])system.sourceArrayFromVarType(varType);
        }
        target[kvp.Key >> 4] = kvp.Value;
      }
    }
    finally
    {
      enumerator.Dispose();
    }
  }

  [Serializable]
  internal class IsNaNOrInfinite : FSharpFunc<double, bool>
  {
    internal IsNaNOrInfinite()
    {
    }
    public override bool Invoke(double a)
    {
      if (double.IsNaN(a))
        return true;
      return double.IsInfinity(a);
    }
  }

  [Serializable]
  internal class DoubleErrorThrower : FSharpFunc<string, double>
  {
    internal DoubleErrorThrower()
    {
    }
    public override double Invoke(string message)
    {
      throw new Exception(message);
    }
  }

  /// <summary>
  /// True only for values that are neither infinite nor NaN, the opposite of IsNaNOrInfinite.
  /// </summary>
  [Serializable]
  internal class IsFinite : FSharpFunc<double, bool>
  {
    internal IsFinite()
    {
    }
    public override bool Invoke(double n)
    {
      bool a;
      if (double.IsInfinity(n))
        a = true;
      else
        a = double.IsNaN(n);
      return !a;
    }
  }
}
}
