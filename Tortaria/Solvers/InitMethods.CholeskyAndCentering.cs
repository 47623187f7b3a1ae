using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    public static partial class InitMethods
    {
        /// <summary>
        /// Inverts the symmetric positive semi-definite n x n matrix a, given and returned (in c,
        /// which may be a itself) in packed lower-triangular form, through its Cholesky factor
        /// (algorithm AS 7). A singular a gives a generalized inverse. w is workspace of n values.
        /// Returns (nullity, ifault, rmax): ifault 0 ok, 1 n &lt; 1, 2 a not positive semi-definite.
        /// </summary>
        internal static Tuple<int, int, double> syminv(double[] a, int n, double[] c, double[] w)
        {
            if (n <= 0)
            {
                return new Tuple<int, int, double>(0, 1, 0.0);
            }
            return CholeskyInverse(a, n, c, w, null);
        }

        /// <summary>
        /// Cholesky factorization U * U' = a of a symmetric positive semi-definite matrix in packed
        /// lower-triangular form (algorithm AS 6); u may be a itself. r receives bounds on the
        /// relative accuracy of the diagonal of u. Returns (nullity, ifault, rmax): ifault 0 ok,
        /// 1 n &lt; 1, 2 a not positive semi-definite; rmax is the largest relative accuracy bound.
        /// </summary>
        internal static Tuple<int, int, double> chola(double[] a, int n, double[] u, double[] r)
        {
            if (n <= 0)
            {
                return new Tuple<int, int, double>(0, 1, 0.0);
            }
            // eta is the machine epsilon, as in RegressionSweep
            const double eta = Constants.UNIT_ROUNDOFF;
            FSharpRef<int> iFault = new FSharpRef<int>(2);
            FSharpRef<int> nullty = new FSharpRef<int>(0);
            FSharpRef<double> rMax = new FSharpRef<double>(eta);
            r[0] = eta;
            FSharpRef<int> j = new FSharpRef<int>(1);
            FSharpRef<int> k = new FSharpRef<int>(0);
            ProcessCholeskyColumn(a, n, u, r, new FSharpRef<double>(0.0), iFault, nullty, rMax, j, k, new FSharpRef<int>(0), new FSharpRef<double>(0.0), 1);
            return new Tuple<int, int, double>(nullty.contents, iFault.contents, rMax.contents);
        }

        /// <summary>
        /// Factors column iCol (1-based) and, through AddColumnToRegression, the columns after it.
        /// Past the last column the factorization is complete and iFault is cleared.
        /// </summary>
        internal static void ProcessCholeskyColumn(double[] A, int n, double[] u, double[] r, FSharpRef<double> rsq, FSharpRef<int> iFault, FSharpRef<int> nullty, FSharpRef<double> rMax, FSharpRef<int> j, FSharpRef<int> k, FSharpRef<int> i, FSharpRef<double> w, int iCol)
        {
            if (iCol > n)
            {
                iFault.contents = 0;
                return;
            }
            // l walks the packed row being formed; it starts before the first element of each column
            FSharpRef<int> l = new FSharpRef<int>(0);
            RegressionSweep(A, n, u, r, rsq, iFault, nullty, rMax, j, k, i, w, iCol, l, 1);
        }

        /// <summary>
        /// Nelder-Mead search over the nop + 1 vertices in simplex (vertex x at offset + x * nop)
        /// for the minimum of f(lambda, vertex) while lambda is raised from lambdaIn to 1 in steps
        /// of lambdaStep, each time the best value has fallen below acc. Stops when the best value
        /// is below acc at lambda 1 or after maxIt iterations. Returns the index of the best vertex
        /// and its value.
        /// </summary>
        internal static Tuple<int, double> initialCenteringOptimum(double[] res, double lambdaStep, double acc, int maxIt, FSharpFunc<double, FSharpFunc<double[], FSharpFunc<int, double>>> f, int nop, double[] simplex, int offset, double lambdaIn)
        {
            int N = nop;
            double[] fvalues = new double[N + 1];
            double[] xbar = new double[N];
            double[] xr = new double[N];
            double[] xe = new double[N];
            double lambda = lambdaIn;
            int xb = 0;
            int iteration = 0;
            while (true)
            {
                for (int x = 0; x <= N; x++)
                {
                    fvalues[x] = FSharpFunc<double, double[]>.InvokeFast(f, lambda, simplex, offset + x * N);
                }

                // best vertex xb; worst xs and second worst xz
                xb = 0;
                for (int x = 1; x <= N; x++)
                {
                    if (fvalues[x] < fvalues[xb]) xb = x;
                }
                int xs = fvalues[0] >= fvalues[1] ? 0 : 1;
                int xz = 1 - xs;
                for (int x = 2; x <= N; x++)
                {
                    Tuple<int, int> worst = RankVertexIndices(fvalues, x, xs, xz, fvalues[x]);
                    xs = worst.Item1;
                    xz = worst.Item2;
                }

                if (fvalues[xb] < acc)
                {
                    if (lambda >= 1.0 || lambdaStep <= 0.0) break;
                    lambda = Math.Min(1.0, lambda + lambdaStep);
                    continue;
                }
                iteration++;
                if (iteration > maxIt) break;

                // centroid of all vertices but the worst
                for (int i = 0; i < N; i++)
                {
                    double sum = 0.0;
                    for (int x = 0; x <= N; x++)
                    {
                        if (x != xs) sum += simplex[x * N + i];
                    }
                    xbar[i] = sum / N;
                }

                // reflect the worst vertex through the centroid
                for (int i = 0; i < N; i++) xr[i] = ReflectVertex(N, simplex, xs, xbar, i);
                double fxr = FSharpFunc<double, double[]>.InvokeFast(f, lambda, xr, 0);
                if (fxr < fvalues[xb])
                {
                    // better than the best: try the expansion
                    for (int i = 0; i < N; i++) xe[i] = ExpandVertex(xbar, xr, i);
                    double fxe = FSharpFunc<double, double[]>.InvokeFast(f, lambda, xe, 0);
                    CopyVertexToSimplex(N, simplex, xs, fxe < fxr ? xe : xr);
                }
                else if (fxr <= fvalues[xz])
                {
                    CopyVertexToSimplex(N, simplex, xs, xr);
                }
                else
                {
                    TryContractOrShrinkSimplex(f, N, simplex, lambda, fvalues, xb, xz, xs, xbar, xr, fxr, null);
                }
            }
            return new Tuple<int, double>(xb, fvalues[xb]);
        }
    }
}
