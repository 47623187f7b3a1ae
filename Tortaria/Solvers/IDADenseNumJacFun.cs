using System;
using Microsoft.FSharp.Core;
using Tortaria.Common.Linalg;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Dense Jacobian dF/dy + cj*dF/dy' of the residual by forward difference quotients, one
    /// column per component (IDADenseDQJac).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class IDADenseNumJacFun : IDADenseJacFun
    {
        /// <summary>Residual evaluations spent on difference quotients.</summary>
        internal FSharpRef<int> nreD;
        /// <summary>The Jacobian, column-major.</summary>
        internal DenseMat Jac;
        internal int neq;

        public IDADenseNumJacFun(DenseMat jac, int neq, FSharpRef<int> nreD)
        {
            this.Jac = jac;
            this.neq = neq;
            this.nreD = nreD;
        }

        /// <summary>
        /// Fills Jac at (ida.tn, y, yp) with rr the residual there; tmp1 receives the perturbed
        /// residuals.
        /// </summary>
        public override RecoverableRetValue Evaluate(IDA ida, double[] y, double[] yp, double[] rr, double[] tmp1, double[] tmp2, double[] tmp3)
        {
            return DenseJacobianMethods.DiffQuotJacobianColumn(this, yp, y, tmp1, rr, ida, ida.tn, ida.cj, 0);
        }
    }
}
