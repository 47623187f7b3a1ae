using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
  /// <summary>
  /// Helpers for the nonlinear and DAE solvers: boolean combination stepping, extrapolation
  /// bookkeeping, x scaling and F# function objects.
  /// </summary>
  internal static class SolverHelpers
  {
  /// <summary>
  /// Scans b downward from ip for the first true followed by a false and returns its index with the
  /// adjusted count nr1. Returns ip below zero when no such pair exists. Needs ip + 1 &lt;
  /// b.Length.
  /// </summary>
  internal static Tuple<int, int> FindLastTransition(bool[] b, int ip, int nr1)
  {
    bool g = true;
    while (true)
      if (ip < 0)
        return new Tuple<int, int>(ip, nr1);
      else if (b[ip] == g && !b[ip + 1])
        return new Tuple<int, int>(ip, nr1 + 1);
      else if (b[ip])
      {
        bool[] yvdx = b;
        int yvdx1 = ip - 1;
        int yvdx2 = nr1 + 1;
        int yvdx3 = yvdx1;
        nr1 = yvdx2;
        ip = yvdx3;
        b = yvdx;
      }
      else
      {
        bool[] yvdx4 = b;
        int yvdx5 = ip - 1;
        int yvdx6 = nr1;
        int yvdx7 = yvdx5;
        nr1 = yvdx6;
        ip = yvdx7;
        b = yvdx4;
      }
  }

  /// <summary>
  /// Advances b in place and always returns true. n is the number of flags used and n1 the count
  /// used when starting over.
  /// </summary>
  internal static bool NextBoolCombination(bool[] b, int n, int n1, Unit unitVar)
  {
    bool[] copyOfIndexBuf = b;
    Tuple<int, int> patternInput = FindLastTransition(b, n - 2, 1);
    int yjjj = patternInput.Item2;
    int yv = patternInput.Item1;
    // A true/false pair was found: clear it, set the following yjjj flags and clear the rest up to
    // n - 1.
    if (yv >= 0)
    {
      int tmp = yv + yjjj;
      b[yv] = false;
      int b_i = yv + 1;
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
      // No pair left: restart with the first n1 + 1 flags set and the remainder cleared.
      int b_i2 = n1 + 1;
      int n_i = 0;
      int end_i2 = b_i2 - 1;
      if (end_i2 >= n_i)
        for (;;)
        {
          // n below 2 is treated as an error here, not as an empty range.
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

  [Serializable]
  internal sealed class ResidualInvoker
  {
    public readonly DAESystem DaeSystem;
    public ResidualInvoker(DAESystem x)
    {
      this.DaeSystem = x;
    }
    internal RecoverableRetValue Invoke(Tuple<double, double[], double[], double[], bool> a)
    {
      return this.DaeSystem.FunResidual(a.Item1, a.Item2, a.Item3, a.Item4, a.Item5);
    }
  }

  [Serializable]
  internal sealed class ZeroCrossingInvoker
  {
    public readonly DAESystem DaeSystem;
    public ZeroCrossingInvoker(DAESystem x)
    {
      this.DaeSystem = x;
    }
    internal void Invoke(Tuple<double, double[], double[], double[]> a)
    {
      this.DaeSystem.FunZeroCrossing(a.Item1, a.Item2, a.Item3, a.Item4);
    }
  }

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
    internal IntUnitAdapter(FSharpFunc<int, Unit> clo2)
    {
      this.Inner = clo2;
    }
    public override Unit Invoke(int arg20)
    {
      return this.Inner.Invoke(arg20);
    }
  }

  [Serializable]
  internal class CurriedIntUnitAdapter : FSharpFunc<int, FSharpFunc<int, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
    internal CurriedIntUnitAdapter(FSharpFunc<int, FSharpFunc<int, Unit>> clo1)
    {
      this.Inner = clo1;
    }
    public override FSharpFunc<int, Unit> Invoke(int arg10)
    {
      FSharpFunc<int, Unit> clo2 = this.Inner.Invoke(arg10);
      return new IntUnitAdapter(clo2);
    }
  }

  /// <summary>
  /// Never returns a function; every call throws with the message.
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
    internal IntUnitDelegate(FSharpFunc<int, Unit> clo2)
    {
      this.Inner = clo2;
    }
    public override Unit Invoke(int arg20)
    {
      return this.Inner.Invoke(arg20);
    }
  }

  [Serializable]
  internal class CurriedIntUnitDelegate : FSharpFunc<int, FSharpFunc<int, Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FSharpFunc<int, FSharpFunc<int, Unit>> Inner;
    internal CurriedIntUnitDelegate(FSharpFunc<int, FSharpFunc<int, Unit>> clo1)
    {
      this.Inner = clo1;
    }
    public override FSharpFunc<int, Unit> Invoke(int arg10)
    {
      FSharpFunc<int, Unit> clo2 = this.Inner.Invoke(arg10);
      return new IntUnitDelegate(clo2);
    }
  }

  /// <summary>
  /// Linear blend: extF 0 gives src1[i] and 1 gives src2[i]. For example, 2 and 4 with extF 0.5
  /// give 3.
  /// </summary>
  internal static double Interpolate(double extF, double[] src1, double[] src2, int i)
  {
    double a = src1[i];
    double b = src2[i];
    return a + extF * (b - a);
  }

  /// <summary>
  /// The nominal value is a floor for the scale. For example, x = -0.01 with nominal 1 gives 1, and
  /// x = -5 gives 5.
  /// </summary>
  internal static double MaxAbsWithNominal(double[] xx, double[] src2, int i)
  {
    double a = xx[i];
    double b = src2[i];
    return Math.Max(Math.Abs(a), b);
  }

  internal static void ApplyXScaling(NLSystem @this, double[] xx)
  {
    // With scaling off, the factors are left as they are.
    if (@this.useXScaling)
    {
      double[] dst = @this.nls_xScaleFactors;
      double[] src2 = @this.nls_nominals;
      int n1 = dst.Length;
        for (int i = 0; i < n1; i++)
          dst[i] = SolverHelpers.MaxAbsWithNominal(xx, src2, i);
    }
  }

  /// <summary>
  /// Extrapolation is never used on the first call, even if data exist.
  /// </summary>
  internal static bool CanExtrapolate(NLSystem @this, bool isFirstCalled, Unit unitVar0)
  {
    if (!isFirstCalled)
      return @this.extrList.Count > 0;
    else
      return false;
  }

  internal static double[] GetExtrapolationSolution(NLSystem @this, Unit unitVar0)
  {
    // When the newest entry is not a converged solution, the next older one at index 1 is used.
    // That needs two entries; with fewer, the debugger breaks and the indexer throws.
    if (@this.isLastExtraDataNonSolution)
    {
      bool cond = @this.extrList.Count >= 2;
      if (!cond)
        Debugger.Break();
      return @this.extrList[1].xs;
    }
    else
      return @this.extrList[0].xs;
  }

  /// <summary>
  /// Takes a tenth of a step along src2. For example, 1 and 2 give 1.2.
  /// </summary>
  internal static double PredictStep(double[] src1, double[] src2, int i)
  {
    double a = src1[i];
    double b = src2[i];
    return a + 0.1 * b;
  }

  /// <summary>
  /// While the list holds at most two entries and the index has reached its end, a cloned copy of
  /// nls_x is inserted so later solves cannot change it. Otherwise an existing entry is moved to
  /// index and its buffer is overwritten, so no new array is allocated.
  /// </summary>
  internal static void UpdateExtrapolationData(NLSystem @this, double time, int index, bool mayRotate)
  {
    if (mayRotate && @this.extrList.Count <= 2 && @this.actualExtrapolationIndex + 1 >= @this.extrList.Count)
    {
      List<ExtrapolationData> collection = @this.extrList;
      int index2 = index;
      double timeValue = time;
      double[] array = @this.nls_x;
      collection.Insert(index2, new ExtrapolationData(timeValue, (double[])array.Clone()));
      @this.actualExtrapolationIndex++;
    }
    else
    {
      if (mayRotate)
      {
        // Caps the rotation index at 2, so at most three entries are recycled.
        if (@this.actualExtrapolationIndex < 2)
          @this.actualExtrapolationIndex++;
        ExtrapolationData X = @this.extrList[@this.actualExtrapolationIndex];
        @this.extrList.RemoveAt(@this.actualExtrapolationIndex);
        @this.extrList.Insert(index, X);
      }
      @this.extrList[index].timeValue = time;
      double[] array2 = @this.extrList[index].xs;
      double[] array3 = @this.nls_x;
      // BlockCopy counts bytes, hence Length * sizeof(double). The target xs must be at least as
      // long as nls_x.
      System.Buffer.BlockCopy(array3, 0, array2, 0, array3.Length * sizeof(double));
    }
  }

  /// <summary>
  /// Each key packs the variable type in its low 4 bits and the array index above them. For
  /// example, key 0x25 is type 5, index 2.
  /// </summary>
  internal static void FillSimVarArrays<T>(DAESystem @this, Dictionary<int, T> svs)
  {
    DAESystem X = @this;
    SimVarType value1 = (SimVarType)(-1);
    T[] valueNotNull = null;
    Dictionary<int, T>.Enumerator enumerator = svs.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        KeyValuePair<int, T> kvp = enumerator.Current;
        SimVarType value2 = (SimVarType)(kvp.Key & 15);
        // The target array is fetched again only when the type changes, so keys grouped by type
        // need fewer lookups. T must match the element type of that array, or the cast throws.
        if (value2 != value1)
        {
          value1 = value2;
          valueNotNull = (T[])(object)X.sourceArrayFromVarType(value2);
        }
        valueNotNull[kvp.Key >> 4] = kvp.Value;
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
      double ba = a;
      if (double.IsNaN(ba))
        return true;
      return double.IsInfinity(ba);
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
  /// True only for values that are neither NaN nor infinite.
  /// </summary>
  [Serializable]
  internal class IsFinite : FSharpFunc<double, bool>
  {
    internal IsFinite()
    {
    }
    public override bool Invoke(double n)
    {
      double ba = n;
      bool a;
      if (double.IsInfinity(ba))
        a = true;
      else
        a = double.IsNaN(ba);
      return !a;
    }
  }
}
}
