/*
 * Brings a DAE system to a consistent state at an event and records its outputs afterwards.
 * updateDiscreteSystem first evaluates and stores relations, then repeats FunDAE and the change
 * checks, storing pre-values and relations after each changed pass, until a pass reports no change
 * or the iteration limit is exceeded. updateContinuousSystem evaluates outputs and stores
 * pre-values. Both set evaluation flags on the system for the duration and clear them in finally
 * blocks.
 */
using System;

namespace Tortaria.Solvers {
  public static class SimulationFun {
    /// <summary>
    /// The counter rises before the check, so the exception is thrown on the 101st changed pass.
    /// </summary>
    public const int iterationMax = 100;

    public static void updateDiscreteSystem(DAESystem ds) {
      // Log.Last is set to the ODE step log before each of its messages is considered.
      Tortaria.Common.Utils.Log.Last = SolverUtils.LogODEStep;
      if (SolverUtils.LogODEStep.isActive) {
        var fmt = new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, double>("Update discrete system at time=%.16g");

        SolverUtils.LogODEStep.msgIf<Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>(SolverUtils.LogODEStep.isActive, "Info", fmt).Invoke(ds.currentTime);
      }

      // Both flags stay set while the system is evaluated and are cleared in finally, even when an
      // evaluation throws or the iteration limit is hit.
      ds.isSolutionEvaluation = true;
      ds.isDiscreteEvaluation = true;

      try {
        // Relations are evaluated and stored before the loop, so the first CheckRelations compares
        // against these values.
        ds.FunUpdateRelations();
        ds.storeRelations();
        ds.UpdateHysteresis();

        int iter_cnt = 0;
        bool isRelationChanged = false;
        bool isDAEChanged = false;
        bool hasDiscreteChanges = false;

        while (true) {
          isDAEChanged = ds.FunDAE();
          // Short-circuit order: CheckRelations runs only when FunDAE reported no change, and
          // CheckForDiscreteChanges only when neither did.
          bool daeOrRelationChanged = isDAEChanged ? true : (isRelationChanged = ds.CheckRelations());
          bool anyChanged = daeOrRelationChanged ? true : (hasDiscreteChanges = ds.CheckForDiscreteChanges());

          if (!anyChanged) {
            break;
          }

          iter_cnt = iter_cnt + 1;

          Tortaria.Common.Utils.Log.Last = SolverUtils.LogODEStep;

          if (SolverUtils.LogODEStep.isActive) {
            var fmt = new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, Tuple<int, double>>("Needed next iteration (%d) of discrete system at time=%.16g");

            Microsoft.FSharp.Core.FSharpFunc<int, double>.InvokeFast<Microsoft.FSharp.Core.Unit>(SolverUtils.LogODEStep.msgIf<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>>(SolverUtils.LogODEStep.isActive, "Info", fmt), iter_cnt, ds.currentTime);
          }

          // Storing pre-values and relations here makes the next pass compare against this pass's
          // results.
          ds.StorePreValues();
          ds.storeRelations();
          ds.UpdateHysteresis();

          if (iter_cnt > iterationMax) {
            throw new Exception("ERROR: Too many Iterations in updateDAESystem function. System is not consistent!");
          }
        }

        // One more hysteresis update after the system has settled.
        ds.UpdateHysteresis();
      } finally {
        ds.isSolutionEvaluation = false;
        ds.isDiscreteEvaluation = false;
      }

      Tortaria.Common.Utils.Log.Last = SolverUtils.LogODEStep;

      if (SolverUtils.LogODEStep.isActive) {

        var fmt = new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, double>("End of Update discrete system at time=%.16g");

        SolverUtils.LogODEStep.msgIf<Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>(SolverUtils.LogODEStep.isActive, "Info", fmt).Invoke(ds.currentTime);
      }

      return;
    }

    /// <summary>
    /// Evaluates outputs before storing pre-values, so outputs see the previous pre-values;
    /// isSolutionEvaluation is cleared even if either call throws.
    /// </summary>
    public static void updateContinuousSystem(DAESystem ds) {
      ds.isSolutionEvaluation = true;

      try {
        ds.OutputFun();
        ds.StorePreValues();
      } finally {
        ds.isSolutionEvaluation = false;
      }
    }

  }
}
