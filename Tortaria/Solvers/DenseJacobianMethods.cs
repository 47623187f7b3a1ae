/*
 * Builds a dense Jacobian column by column from forward difference quotients of the residual
 * function. DiffQuotJacobianColumn perturbs one component of y and yp at a time, calls ida.res
 * into rtemp, and writes (rtemp - rr)/inc into the column-major data of jacFun.Jac, restoring the
 * perturbed components before moving on. A recoverable residual result stops the sweep early, and
 * an exception from res becomes a SolverFailure raised through DenseJacobianFailure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers {
  internal static class DenseJacobianMethods {
    /// <summary>
    /// Fills columns j through neq-1 in one call and returns Success after the last, so a call with
    /// j = 0 builds the whole matrix; rr must already hold the residual at the unperturbed point
    /// for the quotients to be derivatives.
    /// </summary>
    internal static Tortaria.Solvers.RecoverableRetValue DiffQuotJacobianColumn(Tortaria.Solvers.IDADenseNumJacFun jacFun, double[] yp, double[] y, double[] rtemp, double[] rr, Tortaria.Solvers.IDA ida, double tt, double c_j, int j) {
      Tortaria.Solvers.RecoverableRetValue result;

      while (true) {
        double ySaved = y[j];
        double ypSaved = yp[j];
        List<double> steps = new List<double>();

        // The step is the larger of about sqrt(machine epsilon) times the larger of |y| and
        // |hh*yp|, and 1/ewt[j]. Example: y=100, hh*yp=2, 1/ewt=1e-6 gives 1.49e-6.
        steps.Add(1.4901161193847656E-08 * Math.Max(Math.Abs(ySaved), Math.Abs(ida.hh * ypSaved)));
        steps.Add(1.0 / ida.ewt[j]);

        double step = steps.Max();

        // The step takes the sign of hh*yp.
        if (ida.hh * ypSaved < 0) {
          step = -step;
        }

        // Recomputing inc as (ySaved + step) - ySaved gives the increment actually representable
        // in floating point, so the quotient divides by the change y really underwent.
        double inc = (ySaved + step) - ySaved;
        FSharpOption<Tortaria.Solvers.ZeroConstraint[]> constraintsOpt = ida.constraints;

        if (constraintsOpt != null) {
          int tag = constraintsOpt.Value[j].Tag;
          // Tag 0 maps to 0 and no check; tag 1 asks for y > 0, tag 2 for y >= 0, tag 4 for y <= 0
          // and any other tag for y < 0. Example: tag 2, y = 1e-7, inc = -1.49e-6 makes y + inc
          // negative, so inc flips to +1.49e-6.
          double sign = tag == 0 ? 0.0 : (tag == 1 ? 2.0 : (tag == 2 ? 1.0 : ((tag == 4) ? -1.0 : -2.0)));

          if (Math.Abs(sign) == 1.0) {
            if ((ySaved + inc) * sign < 0.0) {
              inc = -inc;
            }
          } else {
            if (Math.Abs(sign) == 2.0) {
              if ((ySaved + inc) * sign <= 0.0) {
                inc = -inc;
              }
            }
          }
        }

        y[j] = y[j] + inc;
        // Moving yp by c_j*inc lets one residual call approximate dF/dy + c_j*dF/dy' for this
        // column.
        yp[j] = yp[j] + c_j * inc;
        jacFun.nreD.contents = jacFun.nreD.contents + 1;

        Tortaria.Solvers.RecoverableRetValue resRet;

        try {
          resRet = ida.res.Invoke(new Tuple<double, double[], double[], double[], bool>(tt, y, yp, rtemp, true));
        } catch (Exception e) {
          Exception ex = e is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException : e;
          Tortaria.Solvers.SolverFailType slvFailType = Tortaria.Solvers.SolverFailType.Res_fail;

          resRet = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue, FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>>(new DenseJacobianFailure(slvFailType), new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>, Unit, string, Tortaria.Solvers.RecoverableRetValue, string>("The Jacobian routine failed in an unrecoverable manner, the res function throwed exception with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(ex));
        }

        // A recoverable residual result returns CanRecover at once, leaving the remaining columns
        // unfilled.
        if (resRet.Tag == 1) {    // Recoverable
          result = Tortaria.Solvers.RecoverableRetValue.CanRecover;
          break;
        } else {
          inc = 1.0 / inc;
          double[] bv = jacFun.Jac.data;
          // Column j starts at neq*j; with neq = 3 and j = 1 it occupies entries 3 to 5.
          int bj = jacFun.neq * j;

          for (int i = 0; i < jacFun.neq; i++) {
            bv[bj + i] = inc * (rtemp[i] - rr[i]);
          }

          y[j] = ySaved;
          yp[j] = ypSaved;

          int next = j + 1;

          if (next >= jacFun.neq) {
            result = Tortaria.Solvers.RecoverableRetValue.Success;
            break;
          } else {
            j = next;
          }
        }
      }    // end while

      return result;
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
