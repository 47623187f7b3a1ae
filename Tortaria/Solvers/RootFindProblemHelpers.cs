/*
 * Static helpers supply hashing and three kinds of equality for RootFindProblem, and a static
 * constructor sets up two shared logs. ComputeHash folds every field into one int through a
 * comparer. EqualsWithComparer compares the same fields with plain double equality. EqualsApprox
 * and StructurallyEquals instead treat NaN as equal to NaN. StructurallyEquals checks the arrays
 * and bounds itself and hands the remaining tolerances and flags to EqualsApprox.
 */
using System;

using System.Diagnostics;

using System.Collections;

using Microsoft.FSharp.Core;

using static Tortaria.Common.Utils;




namespace Tortaria.Solvers

{

internal static class RootFindProblemHelpers

{



  /// <summary>
  /// Readonly, so it can only be assigned in the static constructor, which takes it from
  /// IDAModule.LogIDA after that log's isActive has been cleared.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static readonly Log SolverLog;



  /// <summary>
  /// Not readonly, so other code may replace it; the static constructor creates it with the name
  /// "StrngNLS".
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static Log StringNlsLog;



  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static int InstanceCount;



  /// <summary>
  /// Folds each field into hash as -1640531527 + h + (hash &lt;&lt; 6) + (hash &gt;&gt; 2), wrapping
  /// on overflow, so field order changes the result. With zeroAtStart true, the first step gives
  /// -1640531527 + 1 + 0 = -1640531526.
  /// </summary>
  internal static int ComputeHash(IEqualityComparer comp, RootFindProblem @this, Unit unitVar)

  {

    // Starting from 0 makes both shift terms vanish in the first step, so only the constant and
    // the zeroAtStart bit count there.
    int hash = 0;

    hash = -1640531527 + ((@this.zeroAtStart ? 1 : 0) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (@this.nroots.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (@this.nge.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + ((@this.irfnd ? 1 : 0) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.ttol) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.trout) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.thi) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.tlo) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.grout) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.ghi) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.glo) + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, @this.iroots) + ((hash << 6) + (hash >> 2)));

    // nrtfn is an int and is added as it stands, without going through comp.
    hash = -1640531527 + (@this.nrtfn + ((hash << 6) + (hash >> 2)));

    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FunZeroCrossingDelegate>(comp, @this.gfun) + ((hash << 6) + (hash >> 2)));

    return hash;

  }



  /// <summary>
  /// Plain == on doubles makes a NaN in tlo to ttol compare unequal even to NaN on the other side.
  /// Arrays, nrtfn and gfun are compared last, the arrays and gfun through comp, as ComputeHash folds them.
  /// </summary>
  internal static bool EqualsWithComparer(RootFindProblem @this, RootFindProblem that, IEqualityComparer comp, Unit unitVar)

  {

    // Each test must pass before the next one runs, so the cheap scalar comparisons exit before
    // any comparer call. Because this is plain ==, tlo = NaN on both sides still gives false here.
    if (@this.tlo == that.tlo)

    {

      if (@this.thi == that.thi)

  {

        if (@this.trout == that.trout)

        {

          if (@this.ttol == that.ttol)

          {

            if (@this.irfnd == that.irfnd)

            {

              if (@this.nge.Equals(that.nge, comp))

              {

                if (@this.nroots.Equals(that.nroots, comp))

                {

                  // zeroAtStart and nrtfn are plain value checks, placed first so the
                  // comparer-based delegate and array comparisons run only when they match.
                  return @this.zeroAtStart == that.zeroAtStart && @this.nrtfn == that.nrtfn && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.gfun, that.gfun)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.iroots, that.iroots) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.glo, that.glo)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.ghi, that.ghi) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.grout, that.grout);

                }

                return false;

              }

              return false;

            }

            return false;

          }

          return false;

        }

        return false;

      }

      return false;

    }

    return false;

  }



  /// <summary>
  /// Compares only trout, ttol, irfnd, zeroAtStart and the n members of nge and nroots. It ignores
  /// tlo, thi, the arrays, nrtfn and gfun, so two problems with different bounds can still count as
  /// equal here.
  /// </summary>
  internal static bool EqualsApprox(RootFindProblem @this, RootFindProblem obj, Unit unitVar)

  {

    double a = @this.trout;

    double b = obj.trout;

    // a != a is true only for NaN. With trout NaN on both sides, the left conjunct holds, so the
    // pair counts as equal. With 1.0 and NaN, both parts are false and the method returns false.
    if (a != a && b != b || a == b)

    {

      a = @this.ttol;

      b = obj.ttol;

      if (a != a && b != b || a == b)

      {

        if (@this.irfnd == obj.irfnd)

        {

          // Only the n members of nge and nroots are compared, not the whole objects.
          if (@this.nge.n == obj.nge.n)

          {

            if (@this.nroots.n == obj.nroots.n)

            {

              return @this.zeroAtStart == obj.zeroAtStart;

            }

            return false;

          }

          return false;

        }

        return false;

      }

      return false;

    }

    return false;

  }



  /// <summary>
  /// The arrays are compared first with F#'s equivalence-relation equality. Then tlo and thi are
  /// checked with the same NaN-equals-NaN rule as EqualsApprox, and the rest goes through
  /// EqualsApprox.
  /// </summary>
  internal static bool StructurallyEquals(RootFindProblem @this, RootFindProblem obj, Unit unitVar)

  {

    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(@this.iroots, obj.iroots))

    {

      if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.glo, obj.glo))

      {

        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.ghi, obj.ghi))

        {

          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.grout, obj.grout))

          {

            double a = @this.tlo;

            double b = obj.tlo;

            // Same NaN rule as in EqualsApprox, so tlo = NaN on both sides passes, unlike in
            // EqualsWithComparer.
            if (a != a && b != b || a == b)

            {

              a = @this.thi;

              b = obj.thi;

              if (a != a && b != b || a == b)

              {

                // The remaining tolerances and flags are left to EqualsApprox; nrtfn and gfun, which
                // the hash also folds, are compared here.
                return RootFindProblemHelpers.EqualsApprox(@this, obj, null) && @this.nrtfn == obj.nrtfn && Equals(@this.gfun, obj.gfun);

              }

              return false;

            }

            return false;

          }

          return false;

        }

        return false;

      }

      return false;

    }

    return false;

  }



  static RootFindProblemHelpers()

  {

    RootFindProblemHelpers.StringNlsLog = new Log("StrngNLS");

    // This is cleared before the log is stored in SolverLog, so SolverLog starts out with the IDA
    // log already inactive.
    IDAModule.LogIDA.isActive = false;

    RootFindProblemHelpers.SolverLog = IDAModule.LogIDA;

  }

}

}
