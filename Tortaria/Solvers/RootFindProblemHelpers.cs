using System;

using System.Diagnostics;

using System.Collections;

using Microsoft.FSharp.Core;

using static Tortaria.Common.Utils;




namespace Tortaria.Solvers

{

internal static class RootFindProblemHelpers

{



  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static readonly Log SolverLog;



  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static Log StringNlsLog;



  [DebuggerBrowsable(DebuggerBrowsableState.Never)]

  internal static int InstanceCount;



  /// <summary>
  /// Folds each field into num as -1640531527 + h + (num &lt;&lt; 6) + (num &gt;&gt; 2), wrapping
  /// on overflow, so field order changes the result. With qy true, the first step gives -1640531527
  /// + 1 + 0 = -1640531526.
  /// </summary>
  internal static int ComputeHash(IEqualityComparer comp, RootFindProblem @this, Unit unitVar)

  {

    int num = 0;

    num = -1640531527 + ((@this.qy ? 1 : 0) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (@this.qx.GetHashCode(comp) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (@this.qw.GetHashCode(comp) + ((num << 6) + (num >> 2)));

    num = -1640531527 + ((@this.qv ? 1 : 0) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.qu) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.qt) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.qs) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.qr) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.qq) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.qp) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[]>(comp, @this.qo) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, @this.qn) + ((num << 6) + (num >> 2)));

    num = -1640531527 + (@this.qm + ((num << 6) + (num >> 2)));

    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FunZeroCrossingDelegate>(comp, @this.ql) + ((num << 6) + (num >> 2)));

    return num;

  }



  /// <summary>
  /// Plain == on doubles makes a NaN in qr to qu compare unequal even to NaN on the other side.
  /// Arrays, qm and ql are compared last, the arrays and ql through comp, as ComputeHash folds them.
  /// </summary>
  internal static bool EqualsWithComparer(RootFindProblem @this, RootFindProblem that, IEqualityComparer comp, Unit unitVar)

  {

    if (@this.qr == that.qr)

    {

      if (@this.qs == that.qs)

  {

        if (@this.qt == that.qt)

        {

          if (@this.qu == that.qu)

          {

            if (@this.qv == that.qv)

            {

              if (@this.qw.Equals(that.qw, comp))

              {

                if (@this.qx.Equals(that.qx, comp))

                {

                  return @this.qy == that.qy && @this.qm == that.qm && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.ql, that.ql)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.qn, that.qn) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.qo, that.qo)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.qp, that.qp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.qq, that.qq);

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



  internal static bool EqualsApprox(RootFindProblem @this, RootFindProblem obj, Unit unitVar)

  {

    double num = @this.qt;

    double num2 = obj.qt;

    // x != x holds only for NaN, so two NaN tolerances count as equal here, while NaN against a
    // number does not.
    bool flag = num != num && num2 != num2 || num == num2;

    if (flag)

    {

      num = @this.qu;

      num2 = obj.qu;

      bool flag2 = num != num && num2 != num2 || num == num2;

      if (flag2)

      {

        if (@this.qv == obj.qv)

        {

          // Only the n members of qw and qx are compared, not the whole objects.
          if (@this.qw.n == obj.qw.n)

          {

            if (@this.qx.n == obj.qx.n)

            {

              return @this.qy == obj.qy;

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



  internal static bool StructurallyEquals(RootFindProblem @this, RootFindProblem obj, Unit unitVar)

  {

    // ER comparison walks the arrays element by element and treats NaN as equal to NaN.
    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(@this.qn, obj.qn))

    {

      if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.qo, obj.qo))

      {

        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.qp, obj.qp))

        {

          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[]>(@this.qq, obj.qq))

          {

            double num = @this.qr;

            double num2 = obj.qr;

            bool flag = num != num && num2 != num2 || num == num2;

            if (flag)

            {

              num = @this.qs;

              num2 = obj.qs;

              bool flag2 = num != num && num2 != num2 || num == num2;

              if (flag2)

              {

                // The remaining tolerances and flags are left to EqualsApprox; qm and ql, which
                // the hash also folds, are compared here.
                return RootFindProblemHelpers.EqualsApprox(@this, obj, null) && @this.qm == obj.qm && Equals(@this.ql, obj.ql);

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
  /// Runs once, before the first use of any member of this class, so the solver's log is switched
  /// off as soon as these helpers are touched.
  /// </summary>
  static RootFindProblemHelpers()

  {

    RootFindProblemHelpers.StringNlsLog = new Log("StrngNLS");

    IDAModule.abl.isActive = false;

    RootFindProblemHelpers.SolverLog = IDAModule.abl;

  }

}

}
