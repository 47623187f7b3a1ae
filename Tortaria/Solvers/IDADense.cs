using System;
using Microsoft.FSharp.Core;
using Tortaria.Common.Linalg;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Dense direct linear solver of the Newton systems: Setup evaluates the Jacobian
    /// J = dF/dy + cj*dF/dy' (difference quotients unless a Jacobian function is given) and
    /// factors it by LU; Solve back-substitutes and scales by 2/(1+cjratio), which corrects for a
    /// cj that has changed since the factorisation.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class IDADense : IIDALinearSolver
    {
        internal readonly FSharpOption<IDADenseJacFun> userJac;
        internal IDADenseJacFun jacFun;
        internal DenseMat JJ;
        internal int[] pivots;
        internal readonly FSharpRef<int> nreD = new FSharpRef<int>(0);
        internal int nje;
        internal int njeTotal;
        internal int nreDTotal;

        /// <summary>A dense solver with an analytic Jacobian, or difference quotients when None.</summary>
        public IDADense(FSharpOption<IDADenseJacFun> jac)
        {
            userJac = jac;
        }

        public IDADense() : this(null)
        {
        }

        public void Init(IDA ida)
        {
            int n = ida.phi[0].Length;
            if (JJ == null || JJ.data.Length != n * n)
            {
                JJ = new DenseMat(new double[n * n], n);
                pivots = new int[n];
            }
            jacFun = userJac != null ? userJac.Value : new IDADenseNumJacFun(JJ, n, nreD);
            njeTotal += nje;
            nreDTotal += nreD.contents;
            nje = 0;
            nreD.contents = 0;
        }

        public RecoverableRetValue Setup(IDA ida, double[] yyp, double[] ypp, double[] rrp, double[] tmp1, double[] tmp2, double[] tmp3)
        {
            nje++;
            Array.Clear(JJ.data, 0, JJ.data.Length);
            RecoverableRetValue r = jacFun.Evaluate(ida, yyp, ypp, rrp, tmp1, tmp2, tmp3);
            if (r.Tag != 0) return r;
            // A singular matrix is recoverable: the step is retried with a smaller h.
            return DenseMatModule.GETRF(JJ, pivots) == 0 ? RecoverableRetValue.Success : RecoverableRetValue.CanRecover;
        }

        public bool SetupNontrivial => true;

        public RecoverableRetValue Solve(IDA ida, double[] b, double[] weight, double[] ycur, double[] ypcur, double[] rrcur)
        {
            DenseMatModule.GETRS(JJ, pivots, b);
            double cjratio = ida.cjratio;
            if (cjratio != 1.0) NVector.inplace_scale(2.0 / (1.0 + cjratio), b);
            return RecoverableRetValue.Success;
        }

        public FSharpOption<FSharpFunc<IDA, FSharpFunc<int, Unit>>> Perf => null;

        public int NumJacEvals => nje;

        public int NumResEvals => nreD.contents;

        public int TotalNumJacEvals => njeTotal + nje;

        public int TotalNumResEvals => nreDTotal + nreD.contents;
    }
}
