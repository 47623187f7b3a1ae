/*
 * Minimizes functn over nop coordinates with a simplex search and, if asked, fits a quadratic
 * surface to estimate second derivatives. The simplex is stored in g, a column-major array with 21
 * rows, where g[i + j*21 - 21 - 1] is coordinate j of vertex i, and functn's value at vertex i is
 * in h[i-1]. The caller's arrays p, step, g, h, var, pBar, pStar and pStst are overwritten in
 * place. Each outer pass runs nLoop reflect, expand, contract or shrink moves, then checks the
 * spread of h against stopCr, and a result is accepted only after two passes whose means agree.
 * After convergence with iQuad > 0, midpoint evaluations build a packed matrix for syminv, from
 * which the quadratic minimum and var are derived; if syminv reports a fault, the steps are halved
 * and the search restarts.
 */
using Microsoft.FSharp.Core;
using System;
using System.Linq;

namespace Tortaria.Solvers
{
   public static partial class InitMethods
    {
        /// <summary>
        /// Returns the final simplex centroid p, functn's value there, var and the fault code. The
        /// fault code is 1 when nEval passed max at a convergence check and 2 when syminv reported
        /// a fault. On the quadratic path it is syminv's fault code, which is 0 there. On the
        /// return with iQuad &lt;= 0, it keeps the value it came in with. ifault, saveMn, nEval and
        /// iflag are refs, so the caller sees their final values. Coordinates with step 0 are never
        /// written into g by the simplex moves.
        /// </summary>
        internal static Tuple<double[], double, double[], int> RunSimplexSearch(double[] p, double[] step, int nop, int max, int iPrint, double stopCr, int nLoop, int iQuad,
            double simp, FSharpFunc<double[], double> functn, double[] var, double[] g, double[] h, double[] pBar, double[] pStar, double[] pStst, double[] temp,
            FSharpRef<int> ifault, FSharpRef<double> saveMn, FSharpRef<int> nEval, FSharpRef<int> iflag, int nap, int np1, Unit unitVar0)
        {
            double amax;
            double funcValue = 0;
            double hBase = 0;
            // a, bMat and vector_1 stay null until the quadratic stage and are read after the loop
            // only when quadraticReady is set.
            double[] a = null;
            double[] bMat = null;
            double[] vector_1 = null;
            int nullity = 0;
            bool quadraticReady = false;

            // A continue starts another pass of simplex moves. A break leaves for the quadratic
            // results or a failure return, and a converged search with iQuad <= 0 returns from
            // inside the loop.
            while (true)
            {
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new LogBigLoopStart(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("big_loop"));
                amax = h[0];
                // amin is a ref because it is later shared with ReflectVertexUntilImproved.
                FSharpRef<double> amin = new FSharpRef<double>(h[0]);
                double hStst = 0;
                for (int L = 1; L <= nLoop; L++)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new LogSectionA(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- A --------"));
                    amin.contents = h[0];
                    amax = h[0];
                    // Vertices are numbered from 1 and the scan starts with vertex 1 as both the
                    // highest and the lowest. The else-if is enough because amin never exceeds
                    // amax, so a value above amax can't also be below amin. With h = {3, 7, 1},
                    // imax becomes 2 and imin becomes 3.
                    int imax = 1;
                    int imin = 1;
                    for (int i = 2; i <= np1; i++)
                    {
                        if (h[i - 1] > amax)
                        {
                            imax = i;
                            amax = h[i - 1];
                        }
                        else if (h[i - 1] < amin.contents)
                        {
                            imin = i;
                            amin.contents = h[i - 1];
                        }
                    }

                    for (int j = 1; j <= nop; j++)
                    {
                        pBar[j - 1] = 0.0;
                    }
                    // pBar sums the coordinates of every vertex except the highest and is then
                    // divided by nap. For vertices (0,0), (2,0) and (0,2) with the last one
                    // highest, the sums are (2,0), and pBar is (1,0) when nap is 2.
                    for (int i = 1; i <= np1; i++)
                    {
                        if (i != imax)
                        {
                            for (int j = 1; j <= nop; j++)
                            {
                                pBar[j - 1] = pBar[j - 1] + g[i + j * 21 - 21 - 1];
                            }
                        }
                    }

                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double, Unit>>>(new LogPBarDivision(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double, Unit>>, Unit, string, Unit, Tuple<double, double>>("pBar pred podelenim: %f, %f")).Invoke(pBar[0]).Invoke(pBar[1]);

                    for (int j = 1; j <= nop; j++)
                    {
                        pBar[j - 1] = pBar[j - 1] / nap;
                    }

                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>>(new BoundsLogWriter(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>, Unit, string, Unit, Tuple<double, double, double>>("A: %f, pBar: %f, %f")).Invoke(1.0).Invoke(pBar[0]).Invoke(pBar[1]);

                    for (int j = 1; j <= nop; j++)
                    {
                        // Reflection through pBar with coefficient 1 gives pStar = 2*pBar - worst,
                        // so with pBar (1,0) and worst vertex (0,2), pStar is (2,-2).
                        pStar[j - 1] = 1.0 * (pBar[j - 1] - g[imax + j * 21 - 21 - 1]) + pBar[j - 1];
                    }
                    double hStar = functn.Invoke(pStar);
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new LogPStarValue(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("pstar po functn v A je %A")).Invoke(pStar);

                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new ContractionLogWriter(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("hstar po functn v A je %f")).Invoke(hStar);

                    // nEval counts every functn call made here, including shrink and quadratic
                    // evaluations, and is the count compared against max.
                    nEval.contents = nEval.contents + 1;
                    // Periodic printing every iPrint evaluations needs iPrint > 0. The check comes
                    // first, so the modulo never divides by zero.
                    if (iPrint > 0)
                    {
                        if (nEval.contents % iPrint == 0)
                        {
                            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new ExpansionLogWriter(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEvals %i, hStar %f, pStar %A")).Invoke(nEval.contents).Invoke(hStar).Invoke(pStar);
                        }
                    }
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double, Unit>>>(new LogHStarMin(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double, Unit>>, Unit, string, Unit, Tuple<double, double>>("hStar: %f, hmin %f")).Invoke(hStar).Invoke(amin.contents);

                    // A reflected point below the best value leads to an expansion twice as far
                    // from pBar: pStst = pBar + 2*(pStar - pBar). With pBar (1,0), pStar (2,-2)
                    // becomes (3,-4).
                    if (hStar < amin.contents)
                    {
                        PrintfModule.PrintFormatToStringThen<Unit, Unit>(new LogSectionD(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- D --------"));
                        for (int j = 1; j <= nop; j++)
                        {
                            pStst[j - 1] = 2.0 * (pStar[j - 1] - pBar[j - 1]) + pBar[j - 1];
                        }
                        hStst = functn.Invoke(pStst);
                        nEval.contents = nEval.contents + 1;
                        if (iPrint > 0)
                        {
                            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new CheckpointLogWriter(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- C --------"));
                            if (nEval.contents % iPrint == 0)
                            {
                                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new FinalLogWriter(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, hStst %f, pStstn %A")).Invoke(nEval.contents).Invoke(hStst).Invoke(pStst);
                            }
                        }

                        // The expanded point replaces the worst vertex only if it also beats the
                        // old best value. Coordinates with step 0 are not written into g.
                        if (hStst < amin.contents)
                        {
                            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new LogSectionB(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- B --------"));
                            for (int j = 1; j <= nop; j++)
                            {
                                if (step[j - 1] != 0.0)
                                {
                                    g[imax + j * 21 - 21 - 1] = pStst[j - 1];
                                }
                            }
                            h[imax - 1] = hStst;
                            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new CleanupLogWriter(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(2) h je %A")).Invoke(h);
                        }
                        else
                        {
                            // Otherwise pStar and hStar are handed to ReportBestVertex along with
                            // imax, g, h and step.
                            ReportBestVertex(nop, step, imax, pStar, hStar, g, h);
                        }
                    }
                    else
                    {
                        // HighPointTest is built from h, np1 and imax and then applied to 1 and
                        // hStar. Its result chooses between the contraction path and handing pStar
                        // to ReportBestVertex.
                        FSharpFunc<int, FSharpFunc<double, bool>> highPointTest = new HighPointTest(h, np1, imax);
                        bool flag = highPointTest.Invoke(1).Invoke(hStar);

                        if (flag)
                        {
                            // A reflection no worse than the worst vertex replaces it first, and
                            // amax drops to hStar. The contraction then starts from pStar's row
                            // and is compared against this lower amax.
                            if (hStar <= amax)
                            {
                                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger01(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- E --------"));
                                for (int j = 1; j <= nop; j++)
                                {
                                    if (step[j - 1] != 0.0)
                                    {
                                        g[imax + j * 21 - 21 - 1] = pStar[j - 1];
                                    }
                                }

                                amax = hStar;
                                h[imax - 1] = hStar;
                                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger02(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(3) h je %A")).Invoke(h);
                            }
                            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger03(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- J --------"));
                            for (int j = 1; j <= nop; j++)
                            {
                                // Contraction goes halfway between pBar and the current worst row.
                                // With worst vertex (0,2) and pBar (1,0), pStst is (0.5,1).
                                pStst[j - 1] = 0.5 * g[imax + j * 21 - 21 - 1] + (1.0 - 0.5) * pBar[j - 1];
                            }
                            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double, Unit>>>(new DebugLogger04(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double, Unit>>, Unit, string, Unit, Tuple<double, double>>("(J) pstst: %f %f")).Invoke(pStst[0]).Invoke(pStst[1]);

                            hStst = functn.Invoke(pStst);
                            nEval.contents = nEval.contents + 1;
                            if (iPrint > 0)
                            {
                                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger05(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- print --------"));
                                if (nEval.contents % iPrint == 0)
                                {
                                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new DebugLogger06(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, hStst %f, pStst %A")).Invoke(nEval.contents).Invoke(hStst).Invoke(pStst);
                                }
                            }

                            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double, Unit>>>(new DebugLogger07(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double, Unit>>, Unit, string, Unit, Tuple<double, double>>("7IF: hStst=%f, hmax=%f")).Invoke(hStst).Invoke(amax);

                            // If the contraction is still worse than amax, the simplex shrinks:
                            // every vertex except the best moves halfway toward it and is
                            // re-evaluated, which costs np1 - 1 evaluations.
                            if (hStst > amax)
                            {
                                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger08(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- H --------"));
                                for (int i = 1; i <= np1; i++)
                                {
                                    if (i != imin)
                                    {
                                        for (int j = 1; j <= nop; j++)
                                        {
                                            if (step[j - 1] != 0.0)
                                            {
                                                // Only free coordinates move, but p receives every
                                                // coordinate of the row, so functn sees the whole
                                                // vertex. Fixed coordinates copied into p stay
                                                // there, because the final centroid step rewrites
                                                // only free coordinates.
                                                g[i + j * 21 - 21 - 1] = (g[i + j * 21 - 21 - 1] + g[imin + j * 21 - 21 - 1]) * 0.5;
                                            }
                                            p[j - 1] = g[i + j * 21 - 21 - 1];
                                        }
                                        h[i - 1] = functn.Invoke(p);
                                        nEval.contents = nEval.contents + 1;
                                        if (iPrint > 0)
                                        {
                                            if (nEval.contents % iPrint == 0)
                                            {
                                                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new DebugLogger09(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, h %f, p %A")).Invoke(nEval.contents).Invoke(h[i - 1]).Invoke(p);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger10(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("-------- G --------"));
                                for (int j = 1; j <= nop; j++)
                                {
                                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new DebugLogger11(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("pStst[i]: %f")).Invoke(pStst[j - 1]);

                                    if (step[j - 1] != 0.0)
                                    {
                                        // The accepted contraction replaces the worst vertex,
                                        // skipping coordinates with step 0.
                                        g[imax + j * 21 - 21 - 1] = pStst[j - 1];
                                    }
                                }
                                h[imax - 1] = hStst;
                                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger12(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(4) h je %A")).Invoke(h);
                            }
                        }
                        else
                        {
                            ReportBestVertex(nop, step, imax, pStar, hStar, g, h);
                        }
                    }
                }
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger13(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("================================================================="));
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger14(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("------------------------------ end of loop ----------------------"));
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger15(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("================================================================="));
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger16(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== B ========"));

                // The convergence test uses the population standard deviation of the vertex
                // values. For h = {1, 2, 3}, the mean is 2, S2 is 2, S is 2/3 and rms is about
                // 0.816.
                double EY = 0;
                for (int i = 1; i <= np1; i++)
                {
                    EY = EY + h[i - 1];
                }
                double EYBAR = EY / np1;

                double S2 = 0;
                for (int i = 1; i <= np1; i++)
                {
                    double z = h[i - 1] - EYBAR;
                    S2 = S2 + z * z;
                }
                double S = S2 / np1;

                // The guard keeps Sqrt away from zero or negative input, so an all-equal simplex
                // gives an rms of 0.
                double rms = S > 0.0 ? Math.Sqrt(S) : 0.0;
                // A spread above stopCr starts another pass only while nEval is within max, and
                // the evaluation count is checked only here. Resetting iflag to 0 means a later
                // converged pass must again be confirmed by a second one. Once the budget is
                // spent, control falls through to the centroid and then to the fault-1 return.
                if (rms > stopCr && nEval.contents <= max)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger17(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== C ========"));
                    iflag.contents = 0;
                    continue;
                }

                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger18(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== D ========"));
                // The centroid of all np1 vertices is computed only for free coordinates; a fixed
                // coordinate of p keeps the value it already held.
                for (int i = 1; i <= nop; i++)
                {
                    if (step[i - 1] != 0.0)
                    {
                        p[i - 1] = 0.0;
                        for (int j = 1; j <= np1; j++)
                        {
                            p[i - 1] = p[i - 1] + g[j + i * 21 - 21 - 1];
                        }
                        p[i - 1] = p[i - 1] / np1;
                    }
                }
                funcValue = functn.Invoke(p);
                nEval.contents = nEval.contents + 1;
                if (iPrint > 0)
                {
                    if (nEval.contents % iPrint == 0)
                    {
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>>(new DebugLogger19(), new PrintfFormat<FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>, Unit, string, Unit, Tuple<int, double, double[]>>("nEval %i, func %f, p %A")).Invoke(nEval.contents).Invoke(funcValue).Invoke(p);
                    }
                }

                if (nEval.contents > max)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger20(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== D1 ========"));
                    // Running out of evaluations returns ifault 1 with the centroid and its value,
                    // and var is returned as it came in.
                    ifault.contents = 1;
                    if (iPrint >= 0)
                    {
                        PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger21(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== E ========"));
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, Unit>>(new DebugLogger22(), new PrintfFormat<FSharpFunc<int, Unit>, Unit, string, Unit, int>("No. of function evaluations > %i")).Invoke(max);
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new DebugLogger23(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("RMS of function values of last simplex = %f")).Invoke(rms);
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger24(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("Centroid of last simplex = %A")).Invoke(p);
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new DebugLogger25(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("Function value at centroid = %f")).Invoke(funcValue);
                    }
                    return new Tuple<double[], double, double[], int>(p, funcValue, var, ifault.contents);
                }
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger26(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== F ========"));
                if (iPrint >= 0)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger27(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("evidence of convergence"));
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger28(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>(" Centroid of last simplex = %A")).Invoke(p);
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new DebugLogger29(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>(" Function value at centroid = %f")).Invoke(funcValue);
                }

                // Convergence must show on two passes. The first pass only sets iflag and saves
                // the mean. Later passes continue until the mean moves less than stopCr from the
                // saved value; for example, a saved 5.0, a new 5.0004 and a stopCr of 0.001 count
                // as settled.
                if (iflag.contents <= 0)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger30(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== G ========"));
                    iflag.contents = 1;
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger31(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== H ========"));
                    saveMn.contents = EYBAR;
                    continue;
                }
                if (Math.Abs(saveMn.contents - EYBAR) >= stopCr)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger32(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== H ========"));
                    saveMn.contents = EYBAR;
                    continue;
                }

                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger33(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== I1 ========"));
                if (iPrint >= 0)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, Unit>>(new DebugLogger34(), new PrintfFormat<FSharpFunc<int, Unit>, Unit, string, Unit, int>(" Minimum found after %i function evaluations")).Invoke(nEval.contents);
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugLogger35(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>(" Minimum at %A")).Invoke(p);
                    PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, Unit>>(new DebugLogger36(), new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>(" Function value at minimum = %f")).Invoke(funcValue);
                }
                // Without the quadratic stage, the converged centroid and its value are returned.
                if (iQuad <= 0)
                {
                    return new Tuple<double[], double, double[], int>(p, funcValue, var, ifault.contents);
                }
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger37(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== I2 ========"));
                if (iPrint >= 0)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger38(), new PrintfFormat<Unit, Unit, string, Unit, Unit>(" Fitting quadratic surface about supposed minimum"));
                }

                // amin is reset to the centroid's value and shared by ref with
                // ReflectVertexUntilImproved. That method is called once for each vertex, together
                // with the quadEvals and nEval counters.
                amin.contents = funcValue;
                FSharpRef<int> quadEvals = new FSharpRef<int>(0);
                for (int i = 1; i <= np1; i++)
                {
                    ReflectVertexUntilImproved(p, step, nop, iPrint, simp, functn, g, h, pStst, nEval, amin, funcValue, quadEvals, i, null);
                }

                // a has 20 slots, so nap must not exceed 20.
                a = new double[20];
                for (int i = 1; i <= nap; i++)
                {
                    int next = i + 1;
                    for (int j = 1; j <= nop; j++)
                    {
                        // a[i-1] holds functn at the midpoint of rows 1 and i+1 of g. The bMat
                        // loops below read these values before a is rewritten.
                        pStar[j - 1] = (g[1 + j * 21 - 21 - 1] + g[next + j * 21 - 21 - 1]) * 0.5;
                    }
                    a[i - 1] = functn.Invoke(pStar);
                    quadEvals.contents = quadEvals.contents + 1;
                    nEval.contents = nEval.contents + 1;
                }

                // bMat is a packed lower triangle: entry (i,k) with k <= i sits at the 1-based
                // position i*(i-1)/2 + k, so (3,2) is at 5 and (3,3) is at 6. Its size comes from
                // nop, but only the entries up to order nap are filled.
                bMat = new double[nop * (nop + 1) / 2];
                // hBase is functn's value at vertex 1, the base point of every difference below.
                hBase = h[0];
                for (int i = 1; i <= nap; i++)
                {
                    int prev = i - 1;
                    int next = i + 1;
                    for (int k = 1; k <= prev; k++)
                    {
                        int kNext = k + 1;
                        for (int j = 1; j <= nop; j++)
                        {
                            pStst[j - 1] = (g[next + j * 21 - 21 - 1] + g[kNext + j * 21 - 21 - 1]) * 0.5;
                        }
                        hStst = functn.Invoke(pStst);
                        quadEvals.contents = quadEvals.contents + 1;
                        nEval.contents = nEval.contents + 1;
                        int kpos = i * (i - 1) / 2 + k;
                        // Each off-diagonal entry is 2*(value at the midpoint of vertices i+1 and
                        // k+1, plus hBase, minus a_i, minus a_k). This is why a must still hold
                        // the raw midpoint values at this point.
                        bMat[kpos - 1] = 2.0 * (hStst + hBase - a[i - 1] - a[k - 1]);
                    }
                }

                // ikpos2 accumulates 1+2+...+i = i*(i+1)/2, the packed position of the diagonal
                // entry (i,i): 1, 3, 6 and so on. Each diagonal entry uses h[i], the value at
                // vertex i+1.
                int ikpos2 = 0;
                for (int i = 1; i <= nap; i++)
                {
                    ikpos2 = ikpos2 + i;
                    bMat[ikpos2 - 1] = 2.0 * (h[i] + hBase - 2.0 * a[i - 1]);
                }

                // a is turned into the linear terms here, and its raw midpoint values are lost.
                // For example, a midpoint value of 2, a vertex value of 3 and a base of 1 give 2*2
                // - (3+3)/2 = 1.
                for (int i = 1; i <= nap; i++)
                {
                    a[i - 1] = 2.0 * a[i - 1] - (h[i] + 3.0 * hBase) * 0.5;
                }

                // vector_1 saves vertex 1 before g's rows are rewritten, and later becomes the
                // location of the quadratic minimum.
                vector_1 = new double[nop];
                for (int i = 1; i <= nop; i++)
                {
                    vector_1[i - 1] = g[1 + i * 21 - 21 - 1];
                }
                // Rows 2..np1, less the saved row 1, move up into 1..nap, so row l of g is the
                // offset that lines up with a[l-1] and bMat row l in the products that follow.
                for (int i = 1; i <= nap; i++)
                {
                    int next = i + 1;
                    for (int j = 1; j <= nop; j++)
                    {
                        g[i + j * 21 - 21 - 1] = g[next + j * 21 - 21 - 1] - vector_1[j - 1];
                    }
                }

                // syminv receives bMat in both matrix positions, nap as the order and temp as work
                // space. It returns a nullity and a fault code, and the products after the loop
                // treat bMat as holding its result.
                Tuple<int, int, double> inversion = syminv(bMat, nap, bMat, temp);
                nullity = inversion.Item1;
                ifault.contents = inversion.Item2;

                if (ifault.contents == 0)
                {
                    quadraticReady = true;
                    break;
                }
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger41(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== K ========"));
                if (iPrint >= 0)
                {
                    PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugPrinter(), new PrintfFormat<Unit, Unit, string, Unit, Unit>(" MATRIX OF ESTIMATED SECOND DERIVATIVES NOT +VE DEFN. MINIMUM PROBABLY NOT FOUND"));
                }
                // Any nonzero syminv fault becomes ifault 2. If the budget is already spent, the
                // loop ends and the method returns without the quadratic results.
                ifault.contents = 2;
                if (nEval.contents > max)
                {
                    break;
                }
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugLogger(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== L ========"));
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugEchoer(), new PrintfFormat<Unit, Unit, string, Unit, Unit>(" Search restarting"));
                // The steps are halved; zero steps stay zero, so fixed coordinates stay fixed.
                // InitialSimplexEvaluation then rebuilds the simplex from p before the next pass.
                for (int i = 1; i <= nop; i++)
                {
                    step[i - 1] = 0.5 * step[i - 1];
                }
                InitialSimplexEvaluation(p, step, nop, iPrint, functn, g, h, nEval, np1, null);
            }

            if (!quadraticReady)
            {
                return new Tuple<double[], double, double[], int>(p, funcValue, var, ifault.contents);
            }

            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugTracer(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== J ========"));
            // kp, the rank nap - nullity, is only printed.
            int kp = nap - nullity;
            PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugWriter(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== M1 ========"));
            // h is reused as scratch, and from here on it no longer holds vertex values. Each h_j
            // is the sum over l of bMat(j,l)*a_l, reading the symmetric packed matrix with the
            // larger index as the row. For j=1 and l=3, the position is 3*2/2 + 1 = 4.
            for (int j = 1; j <= nap; j++)
            {
                h[j - 1] = 0.0;
                for (int l = 1; l <= nap; l++)
                {
                    int pos;
                    if (l > j)
                    {
                        pos = l * (l - 1) / 2 + j;
                    }
                    else
                    {
                        pos = j * (j - 1) / 2 + l;
                    }
                    h[j - 1] = h[j - 1] + bMat[pos - 1] * a[l - 1];
                }
            }

            PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugEmitter(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(7) h je %A")).Invoke(h);

            double PSUMC = 0;
            for (int j = 1; j <= nap; j++)
            {
                PSUMC = PSUMC + h[j - 1] * a[j - 1];
            }
            // hStst1, hBase minus h·a, is the predicted value at the quadratic minimum; it is only
            // printed.
            double hStst1 = hBase - PSUMC;
            // pStst maps h back to coordinates through the offset rows of g. Subtracting it from
            // vertex 1 puts the predicted minimum in vector_1. p is not changed, so the returned
            // point is still the simplex centroid.
            for (int j = 1; j <= nop; j++)
            {
                pStst[j - 1] = 0.0;
                for (int l = 1; l <= nap; l++)
                {
                    pStst[j - 1] = pStst[j - 1] + h[l - 1] * g[l + j * 21 - 21 - 1];
                }
            }

            for (int j = 1; j <= nop; j++)
            {
                vector_1[j - 1] = vector_1[j - 1] - pStst[j - 1];
            }

            if (iPrint >= 0)
            {
                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double, FSharpFunc<double[], Unit>>>(new DebugReporter(), new PrintfFormat<FSharpFunc<double, FSharpFunc<double[], Unit>>, Unit, string, Unit, Tuple<double, double[]>>(" Minimum of quadratic surface = %f, at %A")).Invoke(hStst1).Invoke(vector_1);

                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugNotifier(), new PrintfFormat<Unit, Unit, string, Unit, Unit>(" If this differs by much from the minimum estimated from the minimization, the minimum may be false &/or the information matrix may be inaccurate."));
            }

            // dMat, packed like bMat but over all nop coordinates, gets 0.5*Gᵀ·bMat·G, where G is
            // the offset block of g. For each column j, h first holds half of bMat times column j.
            // Each entry (l,j) with l >= j is then h's dot product with column l.
            double[] dMat = new double[nop * (nop + 1) / 2];
            for (int j = 1; j <= nop; j++)
            {
                for (int l = 1; l <= nap; l++)
                {
                    h[l - 1] = 0.0;
                    for (int n = 1; n <= nap; n++)
                    {
                        int pos = n > l ? n * (n - 1) / 2 + l : l * (l - 1) / 2 + n;
                        h[l - 1] = h[l - 1] + bMat[pos - 1] * g[n + j * 21 - 21 - 1] * 0.5;
                        // This print runs on every innermost step, nop*nap*nap times in all.
                        PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<double[], Unit>>(new DebugDumper(), new PrintfFormat<FSharpFunc<double[], Unit>, Unit, string, Unit, double[]>("(8) h je %A")).Invoke(h);
                    }
                }
                for (int l = j; l <= nop; l++)
                {
                    int pos = l * (l - 1) / 2 + j;
                    dMat[pos - 1] = 0.0;
                    for (int n = 1; n <= nap; n++)
                    {
                        dMat[pos - 1] = dMat[pos - 1] + h[n - 1] * g[n + l * 21 - 21 - 1];
                    }
                }
            }
            // iOffD steps through the diagonal positions 1, 3, 6 and so on, so var[k-1] receives
            // dMat's (k,k) entry. The rest of dMat is not returned.
            int iOffD = 0;
            for (int k = 1; k <= nop; k++)
            {
                iOffD = iOffD + k;
                var[k - 1] = dMat[iOffD - 1];
            }
            if (iPrint >= 0)
            {
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugOutputter(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== M2 ========"));
                PrintfModule.PrintFormatToStringThen<Unit, FSharpFunc<int, Unit>>(new DebugAnnouncer(), new PrintfFormat<FSharpFunc<int, Unit>, Unit, string, Unit, int>("Rank of information matrix = %i.  Inverse of information matrix:-")).Invoke(kp);
                PrintfModule.PrintFormatToStringThen<Unit, Unit>(new DebugStringSink(), new PrintfFormat<Unit, Unit, string, Unit, Unit>("======== Q ========"));
            }

            // The returned point is the converged centroid and its value; var now carries the
            // diagonal from the quadratic fit.
            return new Tuple<double[], double, double[], int>(p, funcValue, var, ifault.contents);
        }
    }
}
