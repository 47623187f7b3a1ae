using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Integrator memory of the variable-order variable-step BDF method for F(t, y, y') = 0
    /// (the IDAMem record of SUNDIALS IDA). The fields keep the record's order; the comment on
    /// each names its meaning. IDAModule creates and steps it, IDAInitCond corrects its initial
    /// condition.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public class IDA
    {
        /// <summary>Residual function res(t, y, y', delta, isCallFromJacobian).</summary>
        internal FunResidualDelegate ra;
        /// <summary>Error weight function efun(ycur, ewt).</summary>
        internal FSharpFunc<double[], FSharpFunc<double[], Unit>> rc;
        /// <summary>Inequality constraints on y (None: no constraints).</summary>
        internal FSharpOption<ZeroConstraint[]> rd;
        /// <summary>suppressalg: leave the algebraic components out of the error tests.</summary>
        internal bool re;
        /// <summary>phi: the modified divided differences, rf[0] = y, rf[1] = h*y' (maxord+2 vectors).</summary>
        internal double[][] rf;
        /// <summary>psi: the past step sums.</summary>
        internal double[] rg;
        /// <summary>alpha coefficients.</summary>
        internal double[] rh;
        /// <summary>beta coefficients.</summary>
        internal double[] ri;
        /// <summary>sigma coefficients.</summary>
        internal double[] rj;
        /// <summary>gamma coefficients.</summary>
        internal double[] rk;
        /// <summary>ewt: error weights.</summary>
        internal double[] rm;
        /// <summary>yy: the predicted, then corrected y.</summary>
        internal double[] rn;
        /// <summary>yp: the predicted, then corrected y'.</summary>
        internal double[] ro;
        /// <summary>delta: the residual, then the Newton correction.</summary>
        internal double[] rp;
        /// <summary>id: 1 for a differential, 0 for an algebraic component.</summary>
        internal double[] rq;
        /// <summary>savres: the residual saved before the linear solve.</summary>
        internal double[] rs;
        /// <summary>ee: accumulated corrections (local error estimate).</summary>
        internal double[] rt;
        /// <summary>tempv1.</summary>
        internal double[] rv;
        /// <summary>tempv2.</summary>
        internal double[] rw;
        /// <summary>ynew (initial condition calculation).</summary>
        internal double[] rx;
        /// <summary>ypnew (initial condition calculation).</summary>
        internal double[] ry;
        /// <summary>delnew (initial condition calculation).</summary>
        internal double[] rz;
        /// <summary>dtemp (initial condition calculation).</summary>
        internal double[] sa;
        /// <summary>t0: the time the initial condition calculation works at.</summary>
        internal double sc;
        /// <summary>yy0: y in the initial condition calculation.</summary>
        internal double[] sd;
        /// <summary>yp0: y' in the initial condition calculation.</summary>
        internal double[] se;
        /// <summary>icopt.</summary>
        internal InitCondOpt sf;
        /// <summary>lsoff: line search off.</summary>
        internal bool sg;
        /// <summary>maxnh: number of step reductions tried in the initial condition calculation.</summary>
        internal int sh;
        /// <summary>maxnj: number of Jacobian setups tried in the initial condition calculation.</summary>
        internal int si;
        /// <summary>maxnit: Newton iterations per setup in the initial condition calculation.</summary>
        internal int sj;
        /// <summary>nbacktr: line search backtracks.</summary>
        internal int sk;
        /// <summary>sysindex.</summary>
        internal int sl;
        /// <summary>epiccon: Newton tolerance factor of the initial condition calculation.</summary>
        internal double sm;
        /// <summary>steptol: smallest Newton step of the line search.</summary>
        internal double sn;
        /// <summary>tscale.</summary>
        internal double so;
        /// <summary>tstopset.</summary>
        internal bool sp;
        /// <summary>tstop.</summary>
        internal double sq;
        /// <summary>kk: order of the next step.</summary>
        internal int sr;
        /// <summary>kused: order of the last step.</summary>
        internal int ss;
        /// <summary>knew: order suggested by the error test.</summary>
        internal int st;
        /// <summary>phase: 0 while the order is raised and the step doubled at start, then 1.</summary>
        internal int su;
        /// <summary>ns: number of steps taken with the same step size and order.</summary>
        internal int sv;
        /// <summary>hin: the initial step asked by the user (0: estimated).</summary>
        internal double sw;
        /// <summary>h0u: the initial step taken.</summary>
        internal double sx;
        /// <summary>toutc: the tout of the current solve call (root search interval end).</summary>
        internal double sy;
        /// <summary>hh: the step size to try.</summary>
        internal double td;
        /// <summary>hused: the last step size taken.</summary>
        internal double te;
        /// <summary>rr: ratio of the new to the old step size.</summary>
        internal double tf;
        /// <summary>tn: the current internal time.</summary>
        internal double tg;
        /// <summary>tretlast: the last time returned to the caller.</summary>
        internal double th;
        /// <summary>cj: the leading coefficient, d(y')/dy of the BDF formula.</summary>
        internal double tj;
        /// <summary>cjlast.</summary>
        internal double tk;
        /// <summary>cjold: cj of the last Jacobian.</summary>
        internal double tl;
        /// <summary>cjratio = cj / cjold.</summary>
        internal double tm;
        /// <summary>ss: the Newton convergence rate factor.</summary>
        internal double tn;
        /// <summary>epsNewt: Newton convergence tolerance.</summary>
        internal double tq;
        /// <summary>epcon: Newton tolerance factor.</summary>
        internal double tr;
        /// <summary>toldel: tolerance for a first Newton correction to count as converged.</summary>
        internal double ts;
        /// <summary>maxncf: convergence failures allowed in one step.</summary>
        internal int tt;
        /// <summary>maxcor: Newton iterations per step.</summary>
        internal int tu;
        /// <summary>maxnef: error test failures allowed in one step.</summary>
        internal int tv;
        /// <summary>maxord: the largest order.</summary>
        internal int tw;
        /// <summary>mxstep: steps allowed in one solve call.</summary>
        internal int tx;
        /// <summary>hmax_inv: 1 / the largest step size (0: unbounded).</summary>
        internal double ty;
        /// <summary>nst: steps taken.</summary>
        internal Counter ud;
        /// <summary>nre: residual evaluations.</summary>
        internal Counter ue;
        /// <summary>ncfn: convergence failures.</summary>
        internal Counter uf;
        /// <summary>netf: error test failures.</summary>
        internal Counter ug;
        /// <summary>nni: Newton iterations.</summary>
        internal Counter uh;
        /// <summary>nsetups: linear solver setups.</summary>
        internal Counter ui;
        /// <summary>The linear solver.</summary>
        internal IIDALinearSolver ur;
        /// <summary>Root finding data; null when no root functions are set.</summary>
        internal RootFindProblem us;

        public double t0 { get => sc; set => sc = value; }
        public InitCondOpt icopt { get => sf; set => sf = value; }
        public int nbacktr { get => sk; set => sk = value; }
        public int sysindex { get => sl; set => sl = value; }
        public double tscale { get => so; set => so = value; }
        public double hh { get => td; set => td = value; }
        public double hused { get => te; set => te = value; }
        public double cj { get => tj; set => tj = value; }
        public double cjratio { get => tm; set => tm = value; }
        public double epsNewt { get => tq; set => tq = value; }
        /// <summary>Number of steps taken.</summary>
        public int nst => ud.n;
    }
}
