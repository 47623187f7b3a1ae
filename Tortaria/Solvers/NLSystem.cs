using System;
using System.Collections.Generic;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A nonlinear algebraic loop of a model: n unknowns X with the residual function res, solved by
    /// Solve(). The start point is extrapolated from the solutions of earlier calls, the unknowns
    /// are scaled by max(|x|, nominal), and the scaled system is solved by hybrd through the retry
    /// ladder of DAESystem.SolveNonlinearSystem.
    /// </summary>
    [Serializable]
    public class NLSystem
    {
        internal DAESystem system;
        internal NonlinsysResidualDelegate residual;
        internal int size;
        internal int id;
        internal bool useXScaling = true;
        internal double[] nls_x;
        internal double[] nls_xold;
        internal double[] nls_nominals;
        internal double[] nls_xScaleFactors;
        /// <summary>Past solutions, newest first (at most three, recycled).</summary>
        internal List<ExtrapolationData> extrList = new List<ExtrapolationData>();
        /// <summary>True when extrList[0] holds the last iterate of a failed solve, not a solution.</summary>
        internal bool isLastExtraDataNonSolution;
        internal int actualExtrapolationIndex = -1;
        internal bool isFirstCalled = true;

        public NLSystem(DAESystem sys, NonlinsysResidualDelegate res, int n, int id)
        {
            this.system = sys;
            this.residual = res;
            this.size = n;
            this.id = id;
            this.nls_x = new double[n];
            this.nls_xold = new double[n];
            this.nls_nominals = new double[n];
            this.nls_xScaleFactors = new double[n];
            for (int i = 0; i < n; i++)
            {
                nls_nominals[i] = 1.0;
                nls_xScaleFactors[i] = 1.0;
            }
        }

        /// <summary>The unknowns: the start point before Solve, the solution after it.</summary>
        public double[] X
        {
            get { return nls_x; }
        }

        /// <summary>The nominal magnitudes of the unknowns (default 1), the floor of their scaling.</summary>
        public double[] Nominals
        {
            get { return nls_nominals; }
        }

        /// <summary>
        /// Solves res(X) = 0 at the system's current time, leaving the solution in X. Throws when the
        /// nonlinear solver does not converge after all its retries.
        /// </summary>
        public void Solve()
        {
            int n = size;
            double time = system.Time;
            if (SolverHelpers.CanExtrapolate(this, isFirstCalled, null))
            {
                double[] last = SolverHelpers.GetExtrapolationSolution(this, null);
                int iLast = isLastExtraDataNonSolution ? 1 : 0;
                ExtrapolationData newer = extrList[iLast];
                // Extrapolate linearly forward in time from the last two solutions; otherwise
                // start from the last one.
                if (extrList.Count > iLast + 1 && time > newer.Time && newer.Time > extrList[iLast + 1].Time)
                {
                    ExtrapolationData older = extrList[iLast + 1];
                    double extF = (time - older.Time) / (newer.Time - older.Time);
                    for (int i = 0; i < n; i++)
                        nls_x[i] = SolverHelpers.Interpolate(extF, older.xs, newer.xs, i);
                }
                else
                {
                    Array.Copy(last, nls_x, n);
                }
            }
            isFirstCalled = false;
            Array.Copy(nls_x, nls_xold, n);

            // solve for z = x / scale
            SolverHelpers.ApplyXScaling(this, nls_x);
            double[] scale = nls_xScaleFactors;
            double[] z = new double[n];
            double[] zold = new double[n];
            double[] xs = new double[n];
            for (int i = 0; i < n; i++)
            {
                z[i] = nls_x[i] / scale[i];
                zold[i] = nls_xold[i] / scale[i];
            }
            NonlinsysResidualDelegate scaledResidual = (nn, zz, f, iflag) =>
            {
                for (int i = 0; i < nn; i++) xs[i] = zz[i] * scale[i];
                return residual(nn, xs, f, iflag);
            };
            try
            {
                system.SolveNonlinearSystem(scaledResidual, z, zold, id);
            }
            catch
            {
                // keep the failed iterate as the newest entry; the next call starts from the last solution
                for (int i = 0; i < n; i++) nls_x[i] = z[i] * scale[i];
                if (extrList.Count > 0)
                {
                    SolverHelpers.UpdateExtrapolationData(this, time, 0, !isLastExtraDataNonSolution);
                    isLastExtraDataNonSolution = true;
                }
                throw;
            }
            for (int i = 0; i < n; i++) nls_x[i] = z[i] * scale[i];
            // a new time adds an entry; a repeated time or a failed iterate is overwritten
            bool mayRotate = !isLastExtraDataNonSolution && (extrList.Count == 0 || extrList[0].Time != time);
            SolverHelpers.UpdateExtrapolationData(this, time, 0, mayRotate);
            isLastExtraDataNonSolution = false;
        }
    }
}
