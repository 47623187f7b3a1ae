using System;
using Microsoft.FSharp.Core;
using static Tortaria.Common.Utils;

namespace Tortaria.Solvers
{
    /// <summary>
    /// The IDA integrator for F(t, y, y') = 0: creation and set-up of the integrator memory (this
    /// file), the variable-order variable-step BDF step and the solve loop (IDAModule.Step.cs) and
    /// the location of zero crossings of root functions (IDAModule.RootFinding.cs). Failures are thrown as
    /// SolverFailure.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class IDAModule
    {
        /// <summary>The solver log.</summary>
        public static readonly Log LogIDA = new Log("IDA");

        /// <summary>solve reached tout.</summary>
        public const int SUCCESS = 0;
        /// <summary>solve stopped at tstop.</summary>
        public const int TSTOP_RETURN = 1;
        /// <summary>solve stopped at a zero crossing of a root function.</summary>
        public const int ROOT_RETURN = 2;

        // Defaults of the integrator (as in SUNDIALS IDA).
        internal const int MAXORD_DEFAULT = 5;
        internal const int MXSTEP_DEFAULT = 500;
        internal const int MAXCOR = 4;
        internal const int MAXNCF = 10;
        internal const int MAXNEF = 10;
        internal const double EPCON = 0.33;
        // Defaults of the initial condition calculation.
        internal const int MAXNH = 5;
        internal const int MAXNJ = 4;
        internal const int MAXNIT = 10;
        internal const double EPICFAC = 0.01;

        internal static void fail(SolverFailType t, string where, string msg)
        {
            throw new SolverFailure(msg, t, where);
        }

        /// <summary>
        /// Creates the integrator for res at (t0, y0, yp0), with the error weights of efun and the
        /// linear solver lsolver. All components are differential (id = 1), no constraints.
        /// </summary>
        public static IDA create(FunResidualDelegate res, double t0, double[] y0, double[] yp0,
                                 FSharpFunc<double[], FSharpFunc<double[], Unit>> efun, IIDALinearSolver lsolver)
        {
            if (res == null || efun == null || lsolver == null)
                fail(SolverFailType.Ill_input, "IDAModule.create", "res, efun and the linear solver must be given.");
            if (y0.Length != yp0.Length)
                fail(SolverFailType.Ill_input, "IDAModule.create", "y0 and yp0 differ in length.");
            int n = y0.Length;
            var ida = new IDA
            {
                res = res, efun = efun, lsolver = lsolver, constraints = null, suppressalg = false,
                maxord = MAXORD_DEFAULT, mxstep = MXSTEP_DEFAULT, maxcor = MAXCOR, maxncf = MAXNCF, maxnef = MAXNEF, epcon = EPCON, hmax_inv = 0.0, hin = 0.0,
                maxnh = MAXNH, maxnj = MAXNJ, maxnit = MAXNIT, epiccon = EPICFAC * EPCON, steptol = Math.Pow(Constants.UNIT_ROUNDOFF, 2.0 / 3.0), lsoff = false,
                icopt = InitCondOpt.YA_YDP_Init,
            };
            int m = ida.maxord + 1;
            ida.phi = new double[m][];
            for (int j = 0; j < m; j++) ida.phi[j] = new double[n];
            ida.psi = new double[m];
            ida.alpha = new double[m];
            ida.beta = new double[m];
            ida.sigma = new double[m];
            ida.gamma = new double[m];
            ida.ewt = new double[n];
            ida.yy = new double[n];
            ida.yp = new double[n];
            ida.delta = new double[n];
            ida.id = new double[n];
            NVector.inplace_const(1.0, ida.id);
            ida.savres = new double[n];
            ida.ee = new double[n];
            ida.tempv1 = new double[n];
            ida.tempv2 = new double[n];
            ida.ynew = new double[n];
            ida.ypnew = new double[n];
            ida.delnew = new double[n];
            ida.dtemp = new double[n];
            ida.yy0 = new double[n];
            ida.yp0 = new double[n];
            reinit(ida, t0, y0, yp0);
            return ida;
        }

        /// <summary>
        /// Restarts the integration at (t0, y0, yp0): step history, counters and tstop are cleared,
        /// the next solve starts with order 1 and a new initial step.
        /// </summary>
        public static void reinit(IDA ida, double t0, double[] y0, double[] yp0)
        {
            ida.tn = t0;
            ida.tretlast = t0;
            Array.Copy(y0, ida.phi[0], y0.Length);
            Array.Copy(yp0, ida.phi[1], yp0.Length);
            ida.nst = default; ida.nre = default; ida.ncfn = default; ida.netf = default; ida.nni = default; ida.nsetups = default;
            ida.kused = 0;
            ida.hused = 0.0;
            ida.nbacktr = 0;
            ida.tstopset = false;
            if (ida.rootProblem != null)
            {
                ida.rootProblem.irfnd = false;
                ida.rootProblem.nge = default;
            }
        }

        /// <summary>The integration stops at tstop and does not step past it.</summary>
        public static void set_tstop(IDA ida, double tstop)
        {
            ida.tstop = tstop;
            ida.tstopset = true;
        }

        /// <summary>Sets nrtfn root functions g, whose zero crossings solve locates and stops at.</summary>
        public static void root_init(IDA ida, int nrtfn, FunZeroCrossingDelegate g)
        {
            ida.rootProblem = nrtfn > 0 ? new RootFindProblem(g, nrtfn) : null;
        }

        /// <summary>
        /// The initial y and y' the integration starts from, e.g. as corrected by
        /// IDAInitCond.calculate (IDAGetConsistentIC); valid before the first step.
        /// </summary>
        public static void get_consistent_ic(IDA ida, double[] yy0, double[] yp0)
        {
            if (ida.nst.n != 0)
                fail(SolverFailType.Ill_input, "IDAModule.get_consistent_ic", "The integration has already started.");
            Array.Copy(ida.phi[0], yy0, yy0.Length);
            Array.Copy(ida.phi[1], yp0, yp0.Length);
        }

        /// <summary>
        /// Checks the input before the first step (IDAInitialSetup): the error weights of y0, the
        /// constraints on y0, and initialises the linear solver.
        /// </summary>
        public static void initial_setup(IDA ida)
        {
            const string where = "IDAModule.initial_setup";
            if (ida.suppressalg && ida.id == null)
                fail(SolverFailType.Ill_input, where, "id must be set when the algebraic components are suppressed.");
            try
            {
                FSharpFunc<double[], double[]>.InvokeFast<Unit>(ida.efun, ida.phi[0], ida.ewt);
            }
            catch (Exception e)
            {
                fail(SolverFailType.Ill_input, where, "Some initial ewt component = 0.0 illegal:\n " + SolverUtils.get_exn_message(e));
            }
            if (ida.constraints != null && !NVector.assign_constraint_mask(ida.constraints.Value, ida.phi[0], ida.tempv2))
                fail(SolverFailType.Ill_input, where, "y0 fails to satisfy constraints.");
            if (ida.lsolver == null)
                fail(SolverFailType.Ill_input, where, "No linear solver.");
            ida.lsolver.Init(ida);
        }

        /// <summary>
        /// Weighted root-mean-square norm of v with weights w; with mask the algebraic components
        /// (id = 0) are left out (IDAWrmsNorm).
        /// </summary>
        public static double wrms_norm_idmask(IDA ida, double[] v, double[] w, bool mask)
        {
            return mask ? NVector.wrms_norm_mask(v, w, ida.id) : NVector.wrms_norm(v, w);
        }

        /// <summary>
        /// Error weights ewt[i] = 1 / (rtol*|y[i]| + atol[i]), the weights of the norms in the
        /// error and convergence tests.
        /// </summary>
        public static FSharpFunc<double[], FSharpFunc<double[], Unit>> ewt_sv(double rtol, double[] atol)
        {
            if (rtol < 0.0 || Array.Exists(atol, a => a < 0.0))
                fail(SolverFailType.Ill_input, "IDAModule.ewt_sv", "rtol and atol must not be negative.");
            return new EwtSet(rtol, atol);
        }

        [Serializable]
        internal sealed class EwtSet : OptimizedClosures.FSharpFunc<double[], double[], Unit>
        {
            internal readonly double rtol;
            internal readonly double[] atol;

            internal EwtSet(double rtol, double[] atol)
            {
                this.rtol = rtol;
                this.atol = atol;
            }

            public override Unit Invoke(double[] ycur, double[] ewt)
            {
                for (int i = 0; i < ycur.Length; i++)
                {
                    double tmp = rtol * Math.Abs(ycur[i]) + atol[i];
                    if (!(tmp > 0.0))
                        fail(SolverFailType.Ill_input, "IDAModule.ewt", "ewt component " + i + " is not positive.");
                    ewt[i] = 1.0 / tmp;
                }
                return null;
            }
        }
    }
}
