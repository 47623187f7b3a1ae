using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers {
  /// <summary>
  /// Builds dense Jacobian columns by forward difference quotients.
  /// </summary>
  internal static class DenseJacobianMethods {
    /// <summary>
    /// Fills columns j through neq-1 in place and restores y[j] and yp[j] after each column; stops
    /// early with CanRecover if the residual reports a recoverable failure.
    /// </summary>
    internal static Tortaria.Solvers.RecoverableRetValue DiffQuotJacobianColumn(Tortaria.Solvers.IDADenseNumJacFun x, double[] yp, double[] y, double[] rtemp, double[] rr, Tortaria.Solvers.IDA ida, double tt, double c_j, int j) {
      Tortaria.Solvers.RecoverableRetValue pat_1;

      while (true) {
        double save_1_1 = y[j];
        double save_2_1 = yp[j];
        List<double> inc1 = new List<double>();

        // The step is the larger of about sqrt(machine epsilon) times the larger of |y| and
        // |hh*yp|, and 1/ewt[j]. Example: y=100, hh*yp=2, 1/ewt=1e-6 gives 1.49e-6.
        inc1.Add(1.4901161193847656E-08 * Math.Max(Math.Abs(save_1_1), Math.Abs(ida.hh * save_2_1)));
        inc1.Add(1.0 / ida.ewt[j]);

        double inc1_2 = inc1.Max();

        // The step takes the sign of hh*yp.
        if (ida.hh * save_2_1 < 0) {
          inc1_2 = -inc1_2;
        }

        // Adding then subtracting y gives the step actually representable at y's magnitude, so the
        // quotient divides by the true change.
        double inc = (save_1_1 + inc1_2) - save_1_1;
        FSharpOption<Tortaria.Solvers.ZeroConstraint[]> arg90_3 = ida.constraints;

        if (arg90_3 != null) {
          FSharpOption<Tortaria.Solvers.ZeroConstraint[]> arg90_4 = arg90_3;
          int pat_1_1 = arg90_4.Value[j].Tag;
          // Constraint tags map to 0 (none), ±1 (non-strict sign), ±2 (strict sign).
          double pat_2_1 = pat_1_1 == 0 ? 0.0 : (pat_1_1 == 1 ? 2.0 : (pat_1_1 == 2 ? 1.0 : ((pat_1_1 == 4) ? -1.0 : -2.0)));

          // For ±1 the perturbed value may reach zero; for ±2 it must stay strictly on the
          // required side, otherwise the step is reversed.
          if (Math.Abs(pat_2_1) == 1.0) {
            if ((save_1_1 + inc) * pat_2_1 < 0.0) {
              inc = -inc;
            }
          } else {
            if (Math.Abs(pat_2_1) == 2.0) {
              if ((save_1_1 + inc) * pat_2_1 <= 0.0) {
                inc = -inc;
              }
            }
          }
        }

        y[j] = y[j] + inc;
        // yp moves by c_j times the y step, so each column includes c_j's contribution to the
        // derivative.
        yp[j] = yp[j] + c_j * inc;
        // Counts residual evaluations made for the Jacobian.
        x.nreD.contents = x.nreD.contents + 1;

        Tortaria.Solvers.RecoverableRetValue arg20_4;

        try {
          // The residual is written into rtemp; rr holds the unperturbed residual.
          arg20_4 = ida.res.Invoke(new Tuple<double, double[], double[], double[], bool>(tt, y, yp, rtemp, true));
        } catch (Exception objectArg) {
          // Non-Exception throws arrive as RuntimeWrappedException; the wrapped object is
          // unwrapped to read its message.
          Exception objectArg_4 = objectArg is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)objectArg).WrappedException : (Exception)objectArg;
          Exception ex = objectArg_4;
          Tortaria.Solvers.SolverFailType slvFailType = Tortaria.Solvers.SolverFailType.Res_fail;

          // DenseJacobianFailure always throws, so an exception from the residual becomes a
          // SolverFailure of type Res_fail.
          arg20_4 = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue, FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>>(new DenseJacobianFailure(slvFailType), new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>, Unit, string, Tortaria.Solvers.RecoverableRetValue, string>("The Jacobian routine failed in an unrecoverable manner, the res function throwed exception with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(ex));
        }

        if (arg20_4.Tag == 1) {    // Recoverable
          pat_1 = Tortaria.Solvers.RecoverableRetValue.CanRecover;
          break;
        } else {
          // The reciprocal is taken once and used to scale every entry of the column.
          inc = 1.0 / inc;
          double[] bv = x.Jac.data;
          // Column j starts at offset neq*j in the column-major storage.
          int bj = x.neq * j;

          for (int _i = 0, _to = x.neq - 1; _i <= _to; _i++) {
            int i = _i;
            bv[bj + i] = inc * (rtemp[i] - rr[i]);
          }

          // The original values are restored before the next column is perturbed.
          y[j] = save_1_1;
          yp[j] = save_2_1;

          int arg10_3 = j + 1;

          if (arg10_3 >= x.neq) {
            pat_1 = Tortaria.Solvers.RecoverableRetValue.Success;
            break;
          } else {
            j = arg10_3;
          }
        }
      }    // end while

      return pat_1;
    }

    // Inner classes below

    [Serializable()]
    internal class DenseJacobianFailure : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue> {
      public Tortaria.Solvers.SolverFailType slvFailType;
      internal DenseJacobianFailure(Tortaria.Solvers.SolverFailType slvFailType) {
        this.slvFailType = slvFailType;
      }
      public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg) {
        throw new Tortaria.Solvers.SolverFailure(msg, slvFailType, "IDADense.diff_quot_jac");
      }
    }  // End of class DenseJacobianFailure
  }    // End of class static module.
}      // End of namespace
