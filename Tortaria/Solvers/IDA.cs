using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Integrator memory of the variable-order variable-step BDF method for F(t, y, y') = 0
    /// (the IDAMem record of SUNDIALS IDA). The fields keep the record's order and names.
    /// IDAModule creates and steps it, IDAInitCond corrects its initial condition.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public class IDA
    {
        /// <summary>Residual function res(t, y, y', delta, isCallFromJacobian).</summary>
        internal FunResidualDelegate res;
        /// <summary>Error weight function efun(ycur, ewt).</summary>
        internal FSharpFunc<double[], FSharpFunc<double[], Unit>> efun;
        /// <summary>Inequality constraints on y (None: no constraints).</summary>
        internal FSharpOption<ZeroConstraint[]> constraints;
        /// <summary>Leave the algebraic components out of the error tests.</summary>
        internal bool suppressalg;
        /// <summary>The modified divided differences, phi[0] = y, phi[1] = h*y' (maxord+2 vectors).</summary>
        internal double[][] phi;
        /// <summary>The past step sums.</summary>
        internal double[] psi;
        /// <summary>alpha coefficients.</summary>
        internal double[] alpha;
        /// <summary>beta coefficients.</summary>
        internal double[] beta;
        /// <summary>sigma coefficients.</summary>
        internal double[] sigma;
        /// <summary>gamma coefficients.</summary>
        internal double[] gamma;
        /// <summary>Error weights.</summary>
        internal double[] ewt;
        /// <summary>The predicted, then corrected y.</summary>
        internal double[] yy;
        /// <summary>The predicted, then corrected y'.</summary>
        internal double[] yp;
        /// <summary>The residual, then the Newton correction.</summary>
        internal double[] delta;
        /// <summary>1 for a differential, 0 for an algebraic component.</summary>
        internal double[] id;
        /// <summary>The residual saved before the linear solve.</summary>
        internal double[] savres;
        /// <summary>Accumulated corrections (local error estimate).</summary>
        internal double[] ee;
        internal double[] tempv1;
        internal double[] tempv2;
        /// <summary>ynew (initial condition calculation).</summary>
        internal double[] ynew;
        /// <summary>ypnew (initial condition calculation).</summary>
        internal double[] ypnew;
        /// <summary>delnew (initial condition calculation).</summary>
        internal double[] delnew;
        /// <summary>dtemp (initial condition calculation).</summary>
        internal double[] dtemp;
        /// <summary>The time the initial condition calculation works at.</summary>
        internal double t0;
        /// <summary>y in the initial condition calculation.</summary>
        internal double[] yy0;
        /// <summary>y' in the initial condition calculation.</summary>
        internal double[] yp0;
        internal InitCondOpt icopt;
        /// <summary>Line search off.</summary>
        internal bool lsoff;
        /// <summary>Number of step reductions tried in the initial condition calculation.</summary>
        internal int maxnh;
        /// <summary>Number of Jacobian setups tried in the initial condition calculation.</summary>
        internal int maxnj;
        /// <summary>Newton iterations per setup in the initial condition calculation.</summary>
        internal int maxnit;
        /// <summary>Line search backtracks.</summary>
        internal int nbacktr;
        internal int sysindex;
        /// <summary>Newton tolerance factor of the initial condition calculation.</summary>
        internal double epiccon;
        /// <summary>Smallest Newton step of the line search.</summary>
        internal double steptol;
        internal double tscale;
        internal bool tstopset;
        internal double tstop;
        /// <summary>Order of the next step.</summary>
        internal int kk;
        /// <summary>Order of the last step.</summary>
        internal int kused;
        /// <summary>Order suggested by the error test.</summary>
        internal int knew;
        /// <summary>0 while the order is raised and the step doubled at start, then 1.</summary>
        internal int phase;
        /// <summary>Number of steps taken with the same step size and order.</summary>
        internal int ns;
        /// <summary>The initial step asked by the user (0: estimated).</summary>
        internal double hin;
        /// <summary>The initial step taken.</summary>
        internal double h0u;
        /// <summary>The tout of the current solve call (root search interval end).</summary>
        internal double toutc;
        /// <summary>The step size to try.</summary>
        internal double hh;
        /// <summary>The last step size taken.</summary>
        internal double hused;
        /// <summary>Ratio of the new to the old step size.</summary>
        internal double rr;
        /// <summary>The current internal time.</summary>
        internal double tn;
        /// <summary>The last time returned to the caller.</summary>
        internal double tretlast;
        /// <summary>The leading coefficient, d(y')/dy of the BDF formula.</summary>
        internal double cj;
        internal double cjlast;
        /// <summary>Cj of the last Jacobian.</summary>
        internal double cjold;
        /// <summary>cjratio = cj / cjold.</summary>
        internal double cjratio;
        /// <summary>The Newton convergence rate factor.</summary>
        internal double ss;
        /// <summary>Newton convergence tolerance.</summary>
        internal double epsNewt;
        /// <summary>Newton tolerance factor.</summary>
        internal double epcon;
        /// <summary>Tolerance for a first Newton correction to count as converged.</summary>
        internal double toldel;
        /// <summary>Convergence failures allowed in one step.</summary>
        internal int maxncf;
        /// <summary>Newton iterations per step.</summary>
        internal int maxcor;
        /// <summary>Error test failures allowed in one step.</summary>
        internal int maxnef;
        /// <summary>The largest order.</summary>
        internal int maxord;
        /// <summary>Steps allowed in one solve call.</summary>
        internal int mxstep;
        /// <summary>1 / the largest step size (0: unbounded).</summary>
        internal double hmax_inv;
        /// <summary>Steps taken.</summary>
        internal Counter nst;
        /// <summary>Residual evaluations.</summary>
        internal Counter nre;
        /// <summary>Convergence failures.</summary>
        internal Counter ncfn;
        /// <summary>Error test failures.</summary>
        internal Counter netf;
        /// <summary>Newton iterations.</summary>
        internal Counter nni;
        /// <summary>Linear solver setups.</summary>
        internal Counter nsetups;
        /// <summary>The linear solver.</summary>
        internal IIDALinearSolver lsolver;
        /// <summary>Root finding data; null when no root functions are set.</summary>
        internal RootFindProblem rootProblem;
    }
}
