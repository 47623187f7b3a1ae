/*
 * Checks the solver kernels against inputs with known answers. Linear systems are built as b = A x
 * from random A and x, so the band and dense LU paths can be compared with each other and with x.
 * A singular matrix must be reported without touching b. hybrd is driven through one helper with
 * fixed tolerances, on a tridiagonal system and on bad inputs, and NLSystem is checked for the
 * start guess it hands the residual. The remaining tests compare a buffer model's initial
 * equations, Nelder–Mead minimisers, NVector sums and norms, and syminv's generalized inverse with
 * closed-form values.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Tortaria.Models.Acidbase.Scr2Buffers;
using Tortaria.Solvers;
using Xunit;

namespace Tests
{
    public class LinalgNonlinearTests
    {
        /// b = A x for a column-major n x n A.
        static double[] Times(double[] A, double[] x, int n)
        {
            // Column-major: entry (i, j) sits at A[j * n + i], so with n = 2, A = {1, 2, 3, 4} and
            // x = {1, 1} the sums give b = {1 + 3, 2 + 4} = {4, 6}.
            var b = new double[n];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++) b[i] += A[j * n + i] * x[j];
            return b;
        }

        [Fact]
        public void BandAndDenseLuAgreeAndSolve()
        {
            // SolveLinearSystem throws unless the band and the dense solutions are bit-identical.
            var rnd = new Random(7);
            // Sizes cycle through 1 to 7, so each size is tried about 43 times with fresh random
            // entries, and the seed 7 makes the run repeatable.
            for (int t = 0; t < 300; t++)
            {
                int n = 1 + t % 7;
                var A = Enumerable.Range(0, n * n).Select(_ => rnd.NextDouble() * 2 - 1).ToArray();
                // Skipped for n = 1, where a zero entry would make the one-by-one matrix singular.
                if (n > 1) A[0] = 0.0; // forces a row swap at the first step
                var x = Enumerable.Range(0, n).Select(_ => rnd.NextDouble() * 10 - 5).ToArray();
                var b = Times(A, x, n);
                // Each solver gets its own copy of A and b, so neither sees what the other may
                // have written into its arguments.
                var b2 = (double[])b.Clone();
                // The mixed variant returns a status instead of throwing: 0 here, while the
                // singular matrix below gives 2.
                Assert.Equal(0, DAESystem.SolveLinearSystemMixed((double[])A.Clone(), b2, n, 1));
                DAESystem.SolveLinearSystem(A, b, n, 1);
                // Assert.Equal on arrays compares element by element with exact equality, so the
                // two solutions must match to the last bit.
                Assert.Equal(b, b2);
                // The solution must match the x used to build b to 8 decimal places.
                for (int i = 0; i < n; i++) Assert.Equal(x[i], b[i], 8);
            }
        }

        [Fact]
        public void SingularMatrixIsReportedAndLeavesB()
        {
            // column 2 = 2 * column 1: the second pivot is exactly zero
            var b = new[] { 1.0, 1.0 };
            // ThrowsAny accepts any exception type; the checks after it require the message to
            // name the singular case and b to be unchanged.
            var e = Assert.ThrowsAny<Exception>(() => DAESystem.SolveLinearSystem(new[] { 1.0, 2.0, 2.0, 4.0 }, b, 2, 5));
            Assert.Contains("singular", e.Message);
            Assert.Equal(new[] { 1.0, 1.0 }, b);
            // The same matrix through the mixed variant gives the status 2 instead of an
            // exception, again leaving b as it was.
            Assert.Equal(2, DAESystem.SolveLinearSystemMixed(new[] { 1.0, 2.0, 2.0, 4.0 }, b, 2, 5));
            Assert.Equal(new[] { 1.0, 1.0 }, b);
        }

        /// <summary>
        /// Item1 is the status the tests check: 1 for a solved system, 0 for improper input, and a
        /// negative value returned by the residual comes back as is.
        /// </summary>
        static Tuple<int, int> Hybrd(NonlinsysResidualDelegate f, double[] x, double[] fvec, int ml, int mu, int lr)
        {
            int n = x.Length;
            // Tolerances are 1e-12, the limit is 8000, and the work arrays are fresh and sized
            // from n; lr is the length of the packed array r, which must hold n(n+1)/2 values.
            return SimulationStrongComponent.hybrd(f, n, x, fvec, 1e-12, 8000, ml, mu, 1e-12, new double[n], 1, 100.0, 0,
                new double[n, n], n, new double[lr], lr, new double[n], new double[n], new double[n], new double[n], new double[n]);
        }

        [Theory]
        [InlineData(1, 1)] // banded forward-difference Jacobian
        [InlineData(5, 5)] // full Jacobian
        public void HybrdSolvesBroydenTridiagonalSystem(int ml, int mu)
        {
            NonlinsysResidualDelegate f = (n, x, r, iflag) =>
            {
                for (int i = 0; i < n; i++)
                    r[i] = (3 - 2 * x[i]) * x[i] - (i > 0 ? x[i - 1] : 0) - 2 * (i < n - 1 ? x[i + 1] : 0) + 1;
                return 0;
            };
            var x0 = Enumerable.Repeat(-1.0, 6).ToArray();
            var fvec = new double[6];
            // 21 = 6 * 7 / 2, the packed size needed for n = 6.
            var res = Hybrd(f, x0, fvec, ml, mu, 21);
            Assert.Equal(1, res.Item1);
            Assert.True(fvec.Max(Math.Abs) < 1e-10);
            var check = new double[6];
            // x0 was updated in place with the solution, so evaluating f on it again checks the
            // returned point independently of fvec.
            f(6, x0, check, 1);
            Assert.True(check.Max(Math.Abs) < 1e-10);
        }

        [Fact]
        public void HybrdReportsImproperInputAndUserStop()
        {
            NonlinsysResidualDelegate f = (n, x, r, iflag) => { r[0] = x[0] * x[0] - 2; r[1] = x[1]; return 0; };
            Assert.Equal(0, Hybrd(f, new[] { 1.0, 1.0 }, new double[2], 1, 1, 2).Item1); // r shorter than n(n+1)/2
            NonlinsysResidualDelegate stop = (n, x, r, iflag) => -3;
            // The residual stops on its first call with -3, and hybrd returns that value as its
            // status.
            Assert.Equal(-3, Hybrd(stop, new[] { 1.0, 1.0 }, new double[2], 1, 1, 3).Item1);
        }

        [Fact]
        public void BuffersInitialisesThroughItsNonlinearSystem()
        {
            var m = new Buffers();
            m.UpdateBoundParameters();
            m.UpdateBoundStartValues();
            m.FunInitialEquations();
            double[] alg = m.Algebraics, par = m.Parameters;
            double hbuff = alg[16], buff = alg[13], h3o = alg[22];
            // Ka = H3O.c * Buff.c / HBuff.c and Buff.c + HBuff.c = TotalBuff
            Assert.Equal(par[3], h3o * buff / hbuff, 1e-6 * par[3]);
            // Mass balance is held to a relative 1e-9, tighter than the 1e-6 allowed for the
            // equilibrium constant.
            Assert.Equal(par[6], buff + hbuff, 1e-9 * par[6]);
            Assert.True(buff > 0 && hbuff > 0);
        }

        [Fact]
        public void NLSystemStartsFromExtrapolatedPastSolutions()
        {
            var sys = new Buffers();
            double target = 0;
            bool noRoot = false;
            double? first = null;
            // Records the first x the solver passes on each Solve, that is, the start guess; solve
            // resets it before each call.
            NonlinsysResidualDelegate res = (n, x, r, iflag) =>
            {
                if (first == null) first = x[0];
                // Normally the root is the cube root of target; with noRoot set, x² + 1 has no
                // real root, so that solve must fail.
                r[0] = noRoot ? x[0] * x[0] + 1 : x[0] * x[0] * x[0] - target;
                return 0;
            };
            var nls = new NLSystem(sys, res, 1, 1);
            // Each solve is tagged with sys.Time, the time against which past solutions are
            // extrapolated.
            Action<double, double> solve = (t, tg) => { sys.Time = t; target = tg; first = null; nls.Solve(); };

            nls.X[0] = 5;
            solve(0, 1);
            Assert.Equal(5, first.Value, 12);      // the first call starts from X
            Assert.Equal(1, nls.X[0], 9);
            solve(1, 8);
            Assert.Equal(1, first.Value, 12);      // one past solution: start from it
            Assert.Equal(2, nls.X[0], 9);
            solve(2, 27);
            // Solutions 1 at t = 0 and 2 at t = 1 extrapolate linearly to 3 at t = 2, which is
            // also the cube root of 27.
            Assert.Equal(3, first.Value, 9);       // two: linear extrapolation in time
            Assert.Equal(3, nls.X[0], 9);

            noRoot = true;
            Assert.ThrowsAny<Exception>(() => solve(3, 0));
            noRoot = false;
            // The last good solutions, 2 at t = 1 and 3 at t = 2, extrapolate to 4 at t = 3, the
            // cube root of 64.
            solve(3, 64);
            Assert.Equal(4, first.Value, 9);       // the failed iterate is not used
            Assert.Equal(4, nls.X[0], 9);
        }

        [Theory]
        [InlineData(false)] // Rosenbrock's valley from (-1.2, 1); minimum 0 at (1, 1)
        [InlineData(true)]  // exp(x^2 + y^2) from its minimum 1 at the origin
        public void NelderMeadMinimises(bool bowl)
        {
            // FromConverter wraps the C# lambda as an F# function value, the form NELMEAD takes.
            var f = FSharpFunc<double[], double>.FromConverter(p => bowl
                ? Math.Exp(p[0] * p[0] + p[1] * p[1])
                : Math.Pow(p[0] - 1, 2) + 100 * Math.Pow(p[1] - p[0] * p[0], 2));
            var r = InitMethods.NELMEAD(bowl ? new[] { 0.0, 0.0 } : new[] { -1.2, 1.0 }, new[] { 0.5, 0.5 }, 2, 1000, -1, 1e-12, 5, 1, 1e-6, f);
            Assert.Equal(0, r.Item4); // 0: converged and the fitted quadratic surface is positive definite
            Assert.Equal(bowl ? 0 : 1, r.Item1[0], 3);
            Assert.Equal(bowl ? 0 : 1, r.Item1[1], 3);
            Assert.Equal(bowl ? 1 : 0, r.Item2, 8);
            // var: the diagonal of the inverse Hessian at the minimum, from the fitted quadratic surface
            Assert.Equal(0.5, r.Item3[0], 0.05);
            // At Rosenbrock's minimum the Hessian is [[802, -400], [-400, 200]] with determinant
            // 400, so the inverse has diagonal 200/400 = 0.5 and 802/400 = 2.005; the bowl's
            // Hessian is 2I, giving 0.5 for both.
            Assert.Equal(bowl ? 0.5 : 2.005, r.Item3[1], 0.05);
        }

        [Fact]
        public void NVectorSumsOverThreeArraysAndMaskedNormsAgree()
        {
            var f = FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, int>>>.FromConverter(x => FSharpFunc<int, FSharpFunc<int, int>>.FromConverter(y => FSharpFunc<int, int>.FromConverter(z => x * y * z)));
            // 1·3·5 + 2·4·6 = 15 + 48 = 63: the function is applied to the elements at each index
            // of the three arrays, and the results are summed.
            Assert.Equal(1 * 3 * 5 + 2 * 4 * 6, NVector.sumBy3(f, new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5, 6 }));
            double[] v = { 3, -4, 7 }, w = { 2, 1, 5 }, id = { 1, 1, 0 };
            // The mask keeps the first two entries, whose weighted values are 3·2 = 6 and -4·1 =
            // -4; their squares 36 + 16 are divided by the full length 3, not by the 2 entries
            // kept.
            Assert.Equal(Math.Sqrt((36 + 16) / 3.0), NVector.wrms_norm_mask_agg(v, w, id), 12);
            Assert.Equal(NVector.wrms_norm_mask(v, w, id), NVector.wrms_norm_mask_agg(v, w, id), 12);
        }

        [Fact]
        public void SyminvGivesGeneralizedInverseOfSemidefiniteMatrix()
        {
            // [[1,2,3],[2,4,6],[3,6,10]] packed lower: column 2 = 2 * column 1, so rank 2 with the
            // zero pivot before the last column
            double[] a = { 1, 2, 4, 3, 6, 10 };
            var c = new double[6];
            var r = InitMethods.syminv((double[])a.Clone(), 3, c, new double[3]);
            Assert.Equal(1, r.Item1); // nullity
            Assert.Equal(0, r.Item2); // ifault
            // Reads entry (i, j) of a lower triangle packed row by row at i(i+1)/2 + j, mirroring
            // j > i by symmetry; row 2 of the example starts at index 3.
            Func<double[], int, int, double> at = (m, i, j) => i >= j ? m[i * (i + 1) / 2 + j] : m[j * (j + 1) / 2 + i];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    // Checks the defining property of a generalized inverse, A C A = A, at each of
                    // the 9 entries, since a rank-2 matrix has no ordinary inverse.
                    double aca = 0; // (A C A)(i,j) = A(i,j)
                    for (int k = 0; k < 3; k++)
                        for (int l = 0; l < 3; l++) aca += at(a, i, k) * at(c, k, l) * at(a, l, j);
                    Assert.Equal(at(a, i, j), aca, 9);
                }
        }

        [Fact]
        public void NelderMeadOptimizationFollowsLambdaToOne()
        {
            // at lambda 0 any x1 is optimal; only lambda 1 pins x1 = x0 = 3
            var z = FSharpFunc<double, FSharpFunc<double[], FSharpFunc<int, double>>>.FromConverter(lambda =>
                FSharpFunc<double[], FSharpFunc<int, double>>.FromConverter(v =>
                    FSharpFunc<int, double>.FromConverter(o => Math.Pow(v[o] - 3, 2) + lambda * Math.Pow(v[o + 1] - v[o], 2))));
            var r = InitMethods.nelderMeadOptimization(new[] { 0.0, 0.0 }, new[] { 1.0, 1.0 }, new double[2], 0.25, 1e-10, 5000, 0.0, z);
            Assert.True(r.Item1 < 1e-9, "final residual " + r.Item1);
            Assert.True(r.Item2 < 1e-9);
        }
    }
}
