/*
 * Extends DAESystem with a relation-change test, a lookup from a variable kind to the array that
 * holds its values, and a retry driver around the hybrd nonlinear solver. CheckRelations compares
 * the relations array with the preRelations snapshot, so its answer depends on when that snapshot
 * was last taken. SolveNonlinearSystem calls hybrd in a loop. When hybrd reports slow progress,
 * each pass changes one thing: first the step factor, then the starting point, then a restart from
 * the old values. Once every option is used, it reports an error through LogNLS. Clone throws on
 * every call.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using static Tortaria.Common.Utils;

using PFS = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>>>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, System.Tuple<int, string, string>>;
using PFSi = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>>;
using PFSiss = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>>>;
using PFSiidFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, System.Tuple<int, int, double>>;
using PFSidd = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>>;
using PFSiddFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, System.Tuple<int, double, double>>;
using PFSid = Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>;
using PFSidFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit, string, Microsoft.FSharp.Core.Unit, System.Tuple<int, double>>;

namespace Tortaria.Solvers
{
    public partial class DAESystem
    {
        /// Confirm that the boolean vector arg is different from the previous call to 
        /// check the relations.
        public bool CheckRelations()
        {
            // Walks both arrays in step and stops at the first index where they differ.
            // preRelations sets the length, so relations must be at least as long. Example:
            // preRelations {true,false} and relations {true,true} stop at i = 1, and 1 < 2 gives
            // true. If both are equal, or preRelations is empty, i reaches s.Length and the result
            // is false.
            bool[] s = this.preRelations;
            bool[] ss = this.relations;
            int i = 0;
            while (i < s.Length && s[i] == ss[i]) i++;
            return (i < s.Length);
        }

        /// Returns an arry object from given SimVarType.
        /// It raises an exception SimVarType is Time of an alias.
        internal Array sourceArrayFromVarType(SimVarType varTyp)
        {
            // Returns the field itself, not a copy, so writes through the result change the
            // system's values. For State it is whatever array the states field points to at that
            // moment, and FunResidual and FunZeroCrossing swap that array during their calls.
            // Alias, Time and any other value fall to the default branch and throw.
            switch (varTyp)
            {
                case SimVarType.State:
                    return this.states;
                case SimVarType.StateDeriv:
                    return this.statesDerivatives;
                case SimVarType.Algebraic:
                    return this.algebraics;
                case SimVarType.Parameter:
                    return this.parameters;
                case SimVarType.AlgebraicInt:
                    return this.algebraicsInt;
                case SimVarType.ParameterInt:
                    return this.parametersInt;
                case SimVarType.AlgebraicBool:
                    return this.algebraicsBool;
                case SimVarType.ParameterBool:
                    return this.parametersBool;
                case SimVarType.AlgebraicString:
                    return this.algebraicsString;
                case SimVarType.ParameterString:
                    return this.parametersString;
                default:
                    throw new ArgumentException("Only non-alias and non-Time types has a source array.", "varTyp");
            }
        }

        /// <summary>
        ///  Clone of the system (not supported).
        /// </summary>
        public virtual DAESystem Clone()
        {
            throw new Exception("doesn't work now");
        }

        /// Solves the nonlinear system given by residual starting from nls_x; nls_xold holds the values used for a restart.
        [Obsolete]
        public void SolveNonlinearSystem(
            NonlinsysResidualDelegate residual, double[] nls_x, double[] nls_xold, int id)
        {
            // n is taken from nls_x, and every work array below is sized from it. wa3 holds
            // n(n+1)/2 entries, 6 for n = 3, and its length is passed to hybrd along with it.
            int n = nls_x.Length;
            double[] wa1 = new double[n];
            double[] wa2 = new double[n];
            double[] wa3 = new double[n * (n + 1) / 2]; /* length((n * (n + 1)) / 2) */
            double[] wa4 = new double[n];
            double[] qtf = new double[n];
            double[] wa = new double[n];
            double[] fjac = new double[n];
            double[] fvec = new double[n];
            // factor for start step
            double factor = 0.1e+3;
            double[,] diag = new double[n, n];
            bool finished = false;
            int attempt = 0;
            int sol_attempt = 0;
            while (!finished)
            {
                // Each pass sets finished to true, and only a retry branch clears it again. Any
                // info value not handled below, such as 1, therefore ends the loop after one call.
                finished = true;
                // test for NaN
                if (Array.Exists(nls_x, a => Double.IsNaN(a)))
                {   // not a number
                    // This check runs before every hybrd call, retries included, so a NaN in
                    // nls_x, or in nls_xold after a restart, stops the solve here.
                    throw new InvalidOperationException("a not a number in x");
                }

                // Only the first item of hybrd's result, the status code info, is used to choose
                // the next step.
                var res = SimulationStrongComponent.hybrd(residual, n, nls_x, fvec, 1e-12, 8000, n - 1, n -1, 1e-12, wa2, 1, factor, 0, diag, n, wa3, wa3.Length, wa4, qtf, wa, fjac, wa1);
                int info = res.Item1;

                // Status 0 goes straight to an error report through LogNLS with the system id and
                // two fixed strings as format arguments. finished stays true.
                if (0 == info) //  "improper input parameters (entry is not positive).")
                {
                    FSharpFunc<int, string>.InvokeFast(
                        SolverUtils.LogNLS.msgAndThrow<PFSiss, Unit>("Error", new PFS("improper input parameters to nonlinear eq. syst id=%d  %s:%s.")),
                        id, "SimulationRuntime.fs", "1182");
                }
                else if (4 == info || 5 == info)
                { // the iteration is not making good progress
                    // Slow progress (info 4 or 5) is retried in stages. The first six failures
                    // each divide factor by 10, so from its start of 100 it goes to 10, 1, 0.1,
                    // 0.01, 0.001 and finally 0.0001.
                    if (attempt < 6)
                    {
                        attempt++;
                        finished = false;
                        factor = factor / 10.0;
                        // Log.Last is set first. The info message is built only when LogNLS is
                        // active.
                        Tortaria.Common.Utils.Log.Last = SolverUtils.LogNLS;
                        if (SolverUtils.LogNLS.isActive)
                            FSharpFunc<int, double>.InvokeFast(
                                SolverUtils.LogNLS.msgIf<PFSidd>(SolverUtils.LogNLS.isActive, "Info", new PFSiddFormat("Solving nonlinear system id=%d at time=%f: iteration not making progress, trying to decrease factor to %f")),
                                id, Time, factor);
                    }
                    else
                    {
                        // Attempts 6 and 7 keep factor at its last reduced value and add 0.1 to
                        // every component of nls_x, so two such passes shift the start by 0.2 in
                        // total.
                        if (attempt < 8)
                        {
                            for (int i = 0; i < nls_x.Length; i++)
                                nls_x[i] = nls_x[i] + 0.1;
                            attempt++;
                            finished = false;
                            Tortaria.Common.Utils.Log.Last = SolverUtils.LogNLS;
                            if (SolverUtils.LogNLS.isActive)
                                FSharpFunc<int, double>.InvokeFast(
                                    SolverUtils.LogNLS.msgIf<PFSid>(SolverUtils.LogNLS.isActive, "Info", new PFSidFormat("Solving nonlinear system id=%d at time=%f: iteration not making progress, trying with different starting points (+0.1)")),
                                    id, Time);
                        }
                        else
                        {
                            // After eight failed attempts, the whole sequence runs once more from
                            // nls_xold with attempt and factor reset. hybrd is thus called at most
                            // 18 times before the final error: 9 calls per round, two rounds.
                            if (sol_attempt < 1)
                            {
                                attempt = 0;
                                sol_attempt++;
                                finished = false;
                                factor = 0.1e+3;
                                // Copies element by element into the caller's nls_x, so nls_xold
                                // must be at least n long. nls_xold itself is left unchanged.
                                for (int i = 0; i < nls_x.Length; i++)
                                    nls_x[i] = nls_xold[i];
                                Tortaria.Common.Utils.Log.Last = SolverUtils.LogNLS;
                                if (SolverUtils.LogNLS.isActive)
                                    FSharpFunc<int, double>.InvokeFast(
                                        SolverUtils.LogNLS.msgIf<PFSid>(SolverUtils.LogNLS.isActive, "Info", new PFSidFormat("Solving nonlinear system id=%d at time=%f: iteration not making progress, trying with old starting values")),
                                        id, Time);
                            }
                            else
                            {
                                // if we didn't converge after all attempts, throw an exception
                                FSharpFunc<int, int>.InvokeFast(
                                    SolverUtils.LogNLS.msgAndThrow<PFSi, Unit>("Error", new PFSiidFormat("error solving nonlinear system id=%d (info=%d) at time %f\n")),
                                    id, info, this.currentTime);
                            }
                        }
                    }
                }
                else if (info >= 2 && info <= 5)
                {
                    // Only info 2 and 3 reach this branch, because 4 and 5 are caught above. When
                    // LogNLS is active, every residual and x value is logged before the error is
                    // reported.
                    Tortaria.Common.Utils.Log.Last = SolverUtils.LogNLS;
                    if (SolverUtils.LogNLS.isActive)
                        for (int i = 0; i < nls_x.Length; i++)
                        {
                            // The logger is read back from Log.Last, which was just set to LogNLS.
                            Log log = Tortaria.Common.Utils.Log.Last;
                            FSharpFunc<int, double>.InvokeFast(
                                log.msgIf<PFSid>(log.isActive, "Info", new PFSidFormat(" residual[%d] = %f")),
                                i, fvec[i]);
                            log = Tortaria.Common.Utils.Log.Last;
                            FSharpFunc<int, double>.InvokeFast(
                                log.msgIf<PFSid>(log.isActive, "Info", new PFSidFormat(" x[%d] = %f")),
                                i, nls_x[i]);
                        }
                    // The error report runs whether or not logging is active. finished stays true,
                    // so if this call returns, the loop ends.
                    FSharpFunc<int, int>.InvokeFast(
                        SolverUtils.LogNLS.msgAndThrow<PFSi, Unit>("Error", new PFSiidFormat("error solving nonlinear system id=%d (info=%d) at time %f\n")),
                        id, info, this.currentTime);
                }
            }
        }
    }
}
