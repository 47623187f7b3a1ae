/*
 * Provides the numeric pieces of a derivative-free minimiser, in which smaller values are better.
 * One part is Nelder–Mead moves over a flat simplex array of N+1 rows of N coordinates. Another is
 * a packed lower-triangular Cholesky decomposition with an in-place inverse. A third is setup,
 * reflection and reporting for a second simplex held in a 21-stride array g, with its values in h.
 * Helpers share state through arrays and FSharpRef cells that they update in place, so the order
 * of calls decides which rows, counters and minima are current.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Tortaria.Solvers
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class InitMethods
    {
        /// <summary>
        /// Overwrites row vertI of the row-major simplex (row r spans indices r*N to r*N+N-1) with
        /// xnew; e.g. N=2, vertI=1 writes indices 2 and 3.
        /// </summary>
        internal static void CopyVertexToSimplex(int N, double[] simplex, int vertI, double[] xnew)
        {
            for (int j = 0; j <= N - 1; j++)
            {
                simplex[vertI * N + j] = xnew[j];
            }
        }

        /// <summary>
        /// Updates the pair (worst xs, second worst xz) for vertex x with the given value. Above
        /// fvalues[xs], x becomes worst and xs drops to second. Between fvalues[xz] and
        /// fvalues[xs], x replaces xz. Otherwise the pair is unchanged. Example: fvalues[xs]=9,
        /// fvalues[xz]=5, value 7 gives (xs, x); a value equal to a threshold does not rank above
        /// it.
        /// </summary>
        internal static Tuple<int, int> RankVertexIndices(double[] fvalues, int x, int xs, int xz, double value)
        {
            if (value > fvalues[xs])
            {
                return new Tuple<int, int>(x, xs);
            }

            if (value > fvalues[xz])
            {
                return new Tuple<int, int>(xs, x);
            }

            return new Tuple<int, int>(xs, xz);
        }

        /// <summary>
        /// Reflection of vertex xs through centroid xbar with coefficient 1, i.e. 2*xbar[i] -
        /// vertex; xbar 1 and vertex 3 give -1.
        /// </summary>
        internal static double ReflectVertex(int N, double[] simplex, int xs, double[] xbar, int i)
        {
            return xbar[i] + 1.0 * (xbar[i] - simplex[xs * N + i]);
        }

        /// <summary>
        /// Moves twice as far from the centroid as the reflected point; xbar 1 and xr -1 give -3.
        /// </summary>
        internal static double ExpandVertex(double[] xbar, double[] xr, int i)
        {
            return xbar[i] + 2.0 * (xr[i] - xbar[i]);
        }

        /// <summary>
        /// Halfway contraction: if the reflected value beats the worst vertex it heads from xbar
        /// toward xr, otherwise toward the worst vertex xs itself.
        /// </summary>
        internal static double ContractVertex(int N, double[] simplex, double[] fvalues, int xs, double[] xbar, double[] xr, double fxr, int i)
        {
            if (fxr < fvalues[xs])
            {
                return xbar[i] + 0.5 * (xr[i] - xbar[i]);
            }

            return xbar[i] + 0.5 * (simplex[xs * N + i] - xbar[i]);
        }

        internal static void TryContractOrShrinkSimplex(FSharpFunc<double, FSharpFunc<double[], FSharpFunc<int, double>>> setZLeastSquare, int N, double[] simplex, double lambda, double[] fvalues, int xb, int xz, int xs, double[] xbar, double[] xr, double fxr, Unit unitVar)
        {
            // Callers must only use this when the reflected value exceeds fvalues[xz]; any other
            // case reaches the exception below.
            if (fvalues[xz] < fxr)
            {
                var xnew = new double[N];

                for (var i = 0; i <= N - 1; i++)
                {
                    xnew[i] = ContractVertex(N, simplex, fvalues, xs, xbar, xr, fxr, i);
                }

                // The evaluator gets lambda, the vector and the start offset of the vertex in it;
                // 0 here because xnew holds a single vertex.
                var fnew = FSharpFunc<double, double[]>.InvokeFast(setZLeastSquare, lambda, xnew, 0);
                // The contraction is kept only if it strictly beats the worst vertex; updating
                // fvalues is left to the caller.
                if (fnew < fvalues[xs])
                {
                    CopyVertexToSimplex(N, simplex, xs, xnew);
                    return;
                }

                // Shrink every one of the N+1 rows halfway toward row xb. Row xb averages with
                // itself and stays put, so rows after it still read the same best point. fvalues
                // is not recomputed here.
                for (var j = 0; j <= N; j++)
                {
                    for (var i = 0; i <= N - 1; i++)
                    {
                        simplex[j * N + i] = (simplex[j * N + i] + simplex[xb * N + i]) / 2.0;
                    }
                }

                return;
            }

            throw new Exception("this code should be unreachable");
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<double, double> nelderMeadOptimization(double[] var, double[] nominal, double[] initialResiduals, double lambda_step, double acc, int maxIt, double lambdaIn, FSharpFunc<double, FSharpFunc<double[], FSharpFunc<int, double>>> setZLeastSquare) {
            // Each variable is divided by its nominal value, so the search works in units near 1.
            int nop = var.Length;
            double[] simplex = ArrayModule.ZeroCreate<double>((nop + 1) * nop);

            // Rows 0..nop-1 are the scaled start plus 1 in their own coordinate, and row nop is
            // the scaled start. Example: var=[2,3], nominal=[1,3] gives rows [3,1], [2,2], [2,1].
            for (int j = 0; j <= nop; j++)
            {
                for (int i = 0; i <= nop - 1; i++)
                {
                    simplex[j * nop + i] = var[i] / nominal[i] + ((j == i) ? 1.0 : 0.0);
                }
            }

            Tuple<int, double> centering = initialCenteringOptimum(initialResiduals, lambda_step, acc, maxIt, setZLeastSquare, nop, simplex, 0, lambdaIn);
            double fvalue = centering.Item2;
            int xs = centering.Item1;

            // Re-evaluates the chosen row at offset xs*nop with lambda fixed at 1.0; the result
            // pairs this value with the centering value.
            double zres = FSharpFunc<double, double[]>.InvokeFast(setZLeastSquare, 1.0, simplex, xs * nop); // final Z
            return new Tuple<double, double>(zres, fvalue);
        }

        /// <summary>
        /// Finishes the diagonal of column iCol. rsq, a sum of squared rounding terms, becomes a
        /// tolerance via its square root, and the pivot w is tested against it. j then advances by
        /// iCol, the length of this column in packed storage, before ProcessCholeskyColumn is
        /// called for column iCol+1.
        /// </summary>
        internal static void AddColumnToRegression(double[] A, int n, double[] u, double[] r, FSharpRef<double> rsq, FSharpRef<int> iFault, FSharpRef<int> nullty, FSharpRef<double> rMax, FSharpRef<int> j, FSharpRef<int> k, FSharpRef<int> i, FSharpRef<double> w, int iCol, Unit unitVar0)
        {
            rsq.contents = rsq.contents > 0.0 ? Math.Sqrt(rsq.contents) : 0.0;
            // A pivot within five times the tolerance counts as zero: its entry is zeroed, nullty
            // counts it, and the column is skipped.
            if (Math.Abs(w.contents) <= (5.0 * rsq.contents))
            {
                u[k.contents - 1] = 0.0;
                nullty.contents = nullty.contents + 1;
                j.contents = j.contents + iCol;
                ProcessCholeskyColumn(A, n, u, r, rsq, iFault, nullty, rMax, j, k, i, w, iCol + 1);
                return;
            }
            else
            {
                // A pivot clearly below zero ends the decomposition here, with later columns and
                // iFault untouched.
                if (w.contents < 0.0)
                {
                    return;
                }

                u[k.contents - 1] = w.contents > 0.0 ? Math.Sqrt(w.contents) : 0.0;
                // i equals iCol after accumulation, so r stores this column's tolerance relative
                // to its pivot. It feeds later rsq sums and the rMax bound.
                r[i.contents - 1] = rsq.contents / w.contents;
                if (r[i.contents - 1] > rMax.contents)
                {
                    rMax.contents = r[i.contents - 1];
                }

                j.contents = j.contents + iCol;
                ProcessCholeskyColumn(A, n, u, r, rsq, iFault, nullty, rMax, j, k, i, w, iCol + 1);
                return;
            }
        }

        /// <summary>
        /// Subtracts from w the products of row iRow's computed entries (walked by l) with column
        /// entries starting at m, for i = 1..iRow-1. On the last pass l advances once more, so it
        /// ends on row iRow's diagonal with i equal to iRow. For diagonal entries each term
        /// u[l]^2*r[i] is squared into rsq.
        /// </summary>
        internal static void AccumulateRowProducts(double[] u, double[] r, FSharpRef<double> rsq, FSharpRef<int> i, FSharpRef<double> w, int iCol, FSharpRef<int> l, int iRow, int m)
        {
            while (true)
            {
                // Reached only when iRow is below 1, leaving l unchanged.
                if (i.contents > iRow)
                {
                    break;
                }

                l.contents = l.contents + 1;
                if (i.contents == iRow)
                {
                    break;
                }

                w.contents = w.contents - u[l.contents - 1] * u[m - 1];
                if (iRow == iCol)
                {
                    double term = u[l.contents - 1] * u[l.contents - 1] * r[i.contents - 1];
                    rsq.contents = rsq.contents + term * term;
                }

                i.contents = i.contents + 1;
                m = m + 1;
            }
        }

        /// <summary>
        /// Fills column iCol of u from row iRow down to the diagonal, reading A at the next packed
        /// index k. Off-diagonal entries are divided by their row's diagonal, and the diagonal goes
        /// to AddColumnToRegression. l is not reset here, so it continues from its value on entry.
        /// </summary>
        internal static void RegressionSweep(double[] A, int n, double[] u, double[] r, FSharpRef<double> rsq, FSharpRef<int> iFault, FSharpRef<int> nullty, FSharpRef<double> rMax, FSharpRef<int> j, FSharpRef<int> k, FSharpRef<int> i, FSharpRef<double> w, int iCol, FSharpRef<int> l, int iRow)
        {
            while (true)
            {
                if (iRow <= iCol)
                {
                    k.contents = k.contents + 1;
                    w.contents = A[k.contents - 1];
                    if (iRow == iCol)
                    {
                        // Seeds rsq with the square of w times double machine epsilon, the
                        // rounding scale of this diagonal element.
                        double scaled = w.contents * 2.2204460492503131E-16;
                        rsq.contents = scaled * scaled;
                    }

                    int m = j.contents;
                    i.contents = 1;
                    AccumulateRowProducts(u, r, rsq, i, w, iCol, l, iRow, m);
                    if (iRow == iCol)
                    {
                        AddColumnToRegression(A, n, u, r, rsq, iFault, nullty, rMax, j, k, i, w, iCol, null);
                        return;
                    }
                    else
                    {
                        // Zero diagonal in row iRow: the entry becomes zero. The sweep goes on
                        // only while |w| stays within |rMax*A[k-1]|, otherwise it returns with
                        // later rows and columns unprocessed.
                        if (u[l.contents - 1] == 0.0)
                        {
                            u[k.contents - 1] = 0.0;

                            if (Math.Abs(w.contents) <= Math.Abs(rMax.contents * A[k.contents - 1]))
                            {
                                iRow = iRow + 1;
                                continue;
                            }
                            else
                            {
                                return;
                            }
                        }

                        u[k.contents - 1] = w.contents / u[l.contents - 1];
                        iRow = iRow + 1;
                    }
                }
                else
                {
                    // Reached only if iRow already exceeds iCol on entry, since the off-diagonal
                    // branch raises iRow at most to iCol.
                    AddColumnToRegression(A, n, u, r, rsq, iFault, nullty, rMax, j, k, i, w, iCol, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Computes row iRow of the inverse from the factor column held in w, for columns iCol down
        /// to iRow, writing into packed c. num starts at 1/w[iRow-1] only on the diagonal. It then
        /// subtracts w[j]*c(j,iCol) for j from n down to iRow+1, using inverse entries already
        /// written.
        /// </summary>
        internal static void BackSubstituteCholesky(int n, double[] c, double[] w, int iRow, int iCol, int jCol, int mDiag)
        {
            while (true)
            {
                int x = jCol;
                double num = iCol != iRow ? 0.0 : 1.0 / w[iRow - 1];
                int j = n;
                while (j != iRow)
                {
                    num -= w[j - 1] * c[x - 1];
                    j--;
                    x--;
                    // x tracks element (j, iCol): past mDiag (row iCol's diagonal) it lies in a
                    // later row, and x-j+1 moves up one row. Example n=3, iRow=1, iCol=2: x goes
                    // 5, 4→3, 2, writing c[1].
                    if (x > mDiag)
                    {
                        x = x - j + 1;
                    }
                }

                c[x - 1] = num / w[iRow - 1];
                if (iCol == iRow)
                    break;

                // The previous column's diagonal is iCol positions earlier and its element in row
                // n one position earlier.
                mDiag = mDiag - iCol;
                iCol = iCol - 1;
                jCol = jCol - 1;
            }
        }

        /// <summary>
        /// Decomposes a via chola into c, then overwrites c with the inverse in the same packed
        /// layout. Rows go from n down to 1, so each uses rows already inverted. On a nonzero fault
        /// the first and third items are 0.
        /// </summary>
        internal static Tuple<int, int, double> CholeskyInverse(double[] a, int n, double[] c, double[] w, Unit unitVar0)
        {
            var tuple = chola(a, n, c, w);
            double epssqd = tuple.Item3;
            int count = tuple.Item1;
            int fault = tuple.Item2;
            if (fault != 0)
            {
                return new Tuple<int, int, double>(0, fault, 0.0);
            }

            // n(n+1)/2 is the packed index of element (n,n); n=3 gives 6.
            int jCol = n * (n + 1) / 2;
            int mdiag = jCol;
            for (int i = n; i >= 1; i--)
            {
                // A zero pivot zeroes row i of the result; adding j steps from (j,i) to (j+1,i) in
                // packed storage.
                if (c[mdiag - 1] == 0.0)
                {
                    int x = mdiag;
                    for (int j = i; j <= n; j++)
                    {
                        c[x - 1] = 0.0;
                        x = x + j;
                    }
                }
                else
                {
                    int x = mdiag;
                    for (int j = i; j <= n; j++)
                    {
                        // w[j-1] gets factor entry (j,i), with w[i-1] its diagonal.
                        w[j - 1] = c[x - 1];
                        x = x + j;
                    }

                    BackSubstituteCholesky(n, c, w, i, n, jCol, jCol);
                }

                // The diagonal of row i-1 lies i positions earlier: 6-3=3 for n=3.
                mdiag = mdiag - i;
            }
            return new Tuple<int, int, double>(count, fault, epssqd);
        }

        /// <summary>
        /// Builds a simplex in g, stored with stride 21, so (vertex v, coordinate c) is at
        /// v+21*(c-1)-1. Vertex 1 is p, and each coordinate with a nonzero step adds a vertex
        /// differing from p only there, so np1 should be one more than the nonzero steps. Example:
        /// p=[1,2], step=[0.5,0] gives (1,2) and (1.5,2). Each vertex is then evaluated into h and
        /// counted in nEval.
        /// </summary>
        internal static void InitialSimplexEvaluation(double[] p, double[] step, int nop, int iPrint, FSharpFunc<double[], double> functn, double[] g, double[] h, FSharpRef<int> nEval, int np1, Unit unitVar0)
        {
            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new ConsoleLineSink(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== A2 ========"));

            for (int j = 1; j <= nop; j++)
            {
                g[j * 21 - 21] = p[j - 1];
            }

            int jj = 2;
            for (int j = 1; j <= nop; j++)
            {
                if (step[j - 1] != 0.0)
                {
                    for (int k = 1; k <= nop; k++)
                    {
                        g[jj + k * 21 - 21 - 1] = p[k - 1];
                    }
                    g[jj + j * 21 - 21 - 1] = p[j - 1] + step[j - 1];
                    jj = jj + 1;
                }
            }

            // p doubles as the evaluation buffer, so on return it holds vertex np1, not the
            // starting point.
            for (int j = 1; j <= np1; j++)
            {
                for (int i = 1; i <= nop; i++)
                {
                    p[i - 1] = g[j + i * 21 - 21 - 1];
                }

                h[j - 1] = functn.Invoke(p);
                nEval.contents = nEval.contents + 1;
                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new InitialValueWriter(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(1) h je %A")).Invoke(h);
                if (iPrint > 0)
                {
                    FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> format = PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new EvalStateDumpIndexed(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, h[i] %f, p %A"));
                    FSharpFunc<int, double>.InvokeFast<double[], Unit>(new EvalStateDumpInvoker(format), nEval.contents, h[j - 1], p);
                }
            }
        }

        /// <summary>
        /// Stores pStar in row imax of g for coordinates with a nonzero step, and hStar as that
        /// row's value; zero-step coordinates keep their existing values.
        /// </summary>
        internal static void ReportBestVertex(int nop, double[] step, int imax, double[] pStar, double hStar, double[] g, double[] h)
        {
            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new ReportSectionBanner(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- I --------"));
            for (int m = 1; m <= nop; m++)
            {
                if (step[m - 1] != 0.0)
                {
                    g[imax + m * 21 - 21 - 1] = pStar[m - 1];
                }
            }

            h[imax - 1] = hStar;
            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new ConvergenceLogWriter(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(5) h je %A")).Invoke(h);
        }

        /// <summary>
        /// Returns true if hStar is at least every h from vertex i to np1, skipping imax, and false
        /// at the first larger one. Example: h=[3,5,9], imax=3, i=1: hStar 6 gives true, hStar 4
        /// fails at vertex 2.
        /// </summary>
        internal static bool IsWorstVertex(double[] h, int np1, int imax, int i, double hStar)
        {
            while (true)
            {
                if (i == imax || hStar >= h[i - 1])
                {
                    if (i >= np1)
                    {
                        return true;
                    }

                    i = i + 1;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reflects vertex i through p while h[i-1] stays within simp of func, evaluating each
        /// point in pStst and counting it in nMore and nEval. It returns with hmin untouched once
        /// the value drifts by simp or more. Otherwise it stops when the value falls below hmin,
        /// which then takes that value and is logged if iPrint is zero or more.
        /// </summary>
        internal static void ReflectVertexUntilImproved(double[] p, double[] step, int nop, int iPrint, double simp, FSharpFunc<double[], double> functn, double[] g, double[] h, double[] pStst, FSharpRef<int> nEval, FSharpRef<double> hmin, double func, FSharpRef<int> nMore, int i, Unit unitVar0)
        {
            while (true)
            {
                // Written as a negation, so a NaN difference also ends the loop.
                if (!(Math.Abs(h[i - 1] - func) < simp))
                {
                    return;
                }

                for (int j = 1; j <= nop; j++)
                {
                    if (step[j - 1] != 0.0)
                    {
                        // Reflect through p as 2*g - p (g=3, p=1 gives -1); zero-step coordinates
                        // are copied unchanged into pStst.
                        g[i + j * 21 - 21 - 1] = 2.0 * g[i + j * 21 - 21 - 1] - p[j - 1];
                    }

                    pStst[j - 1] = g[i + j * 21 - 21 - 1];
                }

                h[i - 1] = functn.Invoke(pStst);

                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger39(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(6) h je %A")).Invoke(h);

                nMore.contents = nMore.contents + 1;
                nEval.contents = nEval.contents + 1;
                // A value not below hmin repeats the reflection from the new position.
                if (!(h[i - 1] >= hmin.contents))
                {
                    break;
                }
            }

            hmin.contents = h[i - 1];
            if (iPrint >= 0)
            {
                FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> format = PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new DebugLogger40(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, hMin %f, pStst %A"));
                FSharpFunc<int, double>.InvokeFast<double[], Unit>(new EvalStateDumpMinInvoker(format), nEval.contents, hmin.contents, pStst);
            }
        }
    }
}
