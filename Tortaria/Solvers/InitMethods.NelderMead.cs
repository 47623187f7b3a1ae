/*
 * Sets up and starts a Nelder-Mead style minimization, and defines the F# function objects used
 * around it. NELMEAD checks its inputs and counts the parameters whose step is nonzero. If there
 * are none, it returns the function value at the starting point. Otherwise it calls
 * InitialSimplexEvaluation and then RunSimplexSearch, handing both the same work arrays and the
 * same FSharpRef counters, so any change one makes through them is what the next sees. The nested
 * classes are F# closures: many send a string to Debug.WriteLine, some forward curried calls stage
 * by stage to an inner function, and VarianceAccumulator adds squared deviations.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Diagnostics;

namespace Tortaria.Solvers
{
    public static partial class InitMethods
    {
        /// <summary>
        /// Nelder-Mead minimization algorithm
        /// </summary>
        /// <param name="p">Initial values of the parameters to be determined.</param>
        /// <param name="step">Estimated change expected in the values of the parameters as they are determined.</param>
        /// <param name="nop">Number of parameters to be calculated.</param>
        /// <param name="max">Maximum number of loops allowed before exiting the solver.</param>
        /// <param name="iPrint">If iPrint > 0, progress is reported every iPrint function evaluations.</param>
        /// <param name="stopCr">Absolute error between two consecutive iterations for the parameters.</param>
        /// <param name="nLoop">Number of loops to wait before exiting the solver, this checks that increments are small over a number of iterations rather than just the last iteration.</param>
        /// <param name="iQuad">if Quadratic surface correction when Next cycle is to be carried out</param>
        /// <param name="simp">Simplex contraction factor.</param>
        /// <param name="functn">Function to be minimized.</param>
        /// <returns>Tuple<double[], double, double[], int> x, y, StandardError, icount</returns>
        public static Tuple<double[], double, double[], int> NELMEAD(double[] p, double[] step, int nop, int max, int iPrint, double stopCr, int nLoop, int iQuad, double simp, FSharpFunc<double[], double> functn)
        {
            // Holds nop zeros. On the early exit below it is returned as the standard-error array
            // unchanged; otherwise it is passed on to RunSimplexSearch.
            double[] ste = ArrayModule.ZeroCreate<double>(nop);

            // These work sizes are fixed and do not depend on nop. 420 is 21 × 20, which matches
            // the 21 slots of y and the 20 slots of pb, st, pstar and p2star.
            double[] pp = ArrayModule.ZeroCreate<double>(420);
            double[] y = ArrayModule.ZeroCreate<double>(21);
            double[] pb = ArrayModule.ZeroCreate<double>(20);
            double[] st = ArrayModule.ZeroCreate<double>(20);
            double[] pstar = ArrayModule.ZeroCreate<double>(20);
            double[] p2star = ArrayModule.ZeroCreate<double>(20);

            // This banner is written before any validation, so it appears even when one of the
            // checks below throws.
            Debug.WriteLine("======== PA1 ========");

            // A zero or negative iPrint skips this notice; the value itself is still passed to
            // both later calls.
            if (iPrint > 0)
            {
                Debug.WriteLine(string.Format("Progress Report every {0} function evaluations", iPrint));
            }

            // FSharpRef cells are mutable boxes. Passing the box instead of the value lets a
            // callee change kcount or ynewlo in a way that the caller and later callees can see.
            FSharpRef<int> kcount = new FSharpRef<int>(0);
            FSharpRef<double> ynewlo = new FSharpRef<double>(0.0);

            // nop is checked before step is read, so step is only indexed when nop is at least 1.
            // step must then hold at least nop entries, or the counting loop throws
            // IndexOutOfRangeException.
            if (nop <= 0)
            {
                throw new Exception("Error in initialization. Number of initial values to calculate < 1");
            }

            // nLoop is only range-checked here and is otherwise passed through to
            // RunSimplexSearch.
            if (nLoop <= 0)
            {
                throw new Exception("Error in initialization. Internal error, NLOOP < 1.");
            }

            Debug.WriteLine("======== PA2 ========");

            // The same icount box goes to both InitialSimplexEvaluation and RunSimplexSearch, so a
            // count built up by the first carries into the second.
            FSharpRef<int> icount = new FSharpRef<int>(0);
            FSharpRef<int> loopCount = new FSharpRef<int>(0);

            // numres is the number of parameters allowed to vary, and jcount is one more than
            // that.
            int jcount, numres;
            int cnt = 0;

            // The loop runs with a 1-based i and reads step[i - 1]. For example, step = {0.1, 0.0,
            // 0.5} gives cnt = 2, so numres = 2 and jcount = 3.
            for (int i = 1; i <= nop; i++)
            {
                if (step[i - 1] != 0.0)
                {
                    cnt = cnt + 1;
                }
            }

            numres = cnt;
            jcount = numres + 1;

            // When every step is zero, nothing can move, so the search is skipped entirely.
            if (numres <= 0)
            {
                Debug.WriteLine("======== A1 ========");
                // The caller's p array itself is returned, along with functn evaluated once at p,
                // the all-zero ste, and a count of 0, even though that one evaluation did take
                // place.
                return new Tuple<double[], double, double[], int>(p, functn.Invoke(p), ste, 0);
            }

            // Runs first and receives the same pp, y and icount objects that RunSimplexSearch gets
            // next. Whatever it writes into them is therefore what the search starts from. The
            // final argument is passed as null.
            InitialSimplexEvaluation(p, step, nop, iPrint, functn, pp, y, icount, jcount, null);

            // The tuple built by RunSimplexSearch is returned as is. Every work array and ref cell
            // created above is handed over, so NELMEAD keeps no state of its own between calls.
            return RunSimplexSearch(p, step, nop, max, iPrint, stopCr, nLoop, iQuad, simp, functn, ste, pp, y, pb, st, pstar, p2star, kcount, ynewlo, icount, loopCount, numres, jcount, null);
        }

        /// <summary>
        /// A two-argument F# folder. Folding it from a seed of 0 over a sequence gives the sum of
        /// squared deviations from average. For example, with average 2 and values 1 and 3: 0 + 1 +
        /// 1 = 2.
        /// </summary>
        [Serializable]
        internal class VarianceAccumulator : OptimizedClosures.FSharpFunc<double, double, double>
        {
            /// <summary>
            /// This field is public and mutable, so changing it after construction changes the
            /// result of every later Invoke.
            /// </summary>
            public double average;

            internal VarianceAccumulator(double average)
            {
                this.average = average;
            }

            public override double Invoke(double acc, double value)
            {
                // Math.Pow with exponent 2 always gives a non-negative term for finite input. A
                // NaN in value or average makes the running total NaN from then on.
                return acc + Math.Pow(value - average, 2);
            }
        }

        /// <summary>
        /// Sends its argument to Debug.WriteLine. Debug calls are conditional on the DEBUG symbol,
        /// so in builds without it nothing is written.
        /// </summary>
        [Serializable]
        internal class PassOneBannerWriter : FSharpFunc<string, Unit>
        {
            internal PassOneBannerWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                // F# represents its unit value as null in .NET, so returning null completes the
                // FSharpFunc<string, Unit> contract.
                return null;
            }
        }

        /// <summary>
        /// Behaves the same as PassOneBannerWriter; the type exists as a separate closure but has
        /// no different behaviour.
        /// </summary>
        [Serializable]
        internal class ProgressReportWriter : FSharpFunc<string, Unit>
        {
            internal ProgressReportWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Another Debug.WriteLine sink with no state, so one instance can be shared freely.
        /// </summary>
        [Serializable]
        internal class PassTwoBannerWriter : FSharpFunc<string, Unit>
        {
            internal PassTwoBannerWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes s unchanged, with no formatting of its own; the caller builds the whole line.
        /// </summary>
        [Serializable]
        internal class SingleStepBannerWriter : FSharpFunc<string, Unit>
        {
            internal SingleStepBannerWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Despite its name, it writes through Debug.WriteLine, not the console.
        /// </summary>
        [Serializable]
        internal class ConsoleLineSink : FSharpFunc<string, Unit>
        {
            internal ConsoleLineSink()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The same stateless string sink as the others in this class.
        /// </summary>
        [Serializable]
        internal class InitialValueWriter : FSharpFunc<string, Unit>
        {
            internal InitialValueWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Takes a string already formatted by the caller and passes it straight to the debug
        /// output.
        /// </summary>
        [Serializable]
        internal class EvalStateDumpIndexed : FSharpFunc<string, Unit>
        {
            internal EvalStateDumpIndexed()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The last stage of a curried chain: it calls Inner with the array and returns what Inner
        /// returns.
        /// </summary>
        [Serializable]
        internal class BoundArrayAction : FSharpFunc<double[], Unit>
        {
            public FSharpFunc<double[], Unit> Inner;

            internal BoundArrayAction(FSharpFunc<double[], Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double[] values)
            {
                return Inner.Invoke(values);
            }
        }

        /// <summary>
        /// The middle stage: applying a double calls Inner with it, then wraps the returned
        /// function in a BoundArrayAction, so the array stage still goes through a wrapper.
        /// </summary>
        [Serializable]
        internal class PartialArrayAction : FSharpFunc<double, FSharpFunc<double[], Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

            internal PartialArrayAction(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double[], Unit> Invoke(double value)
            {
                FSharpFunc<double[], Unit> next = Inner.Invoke(value);
                return new BoundArrayAction(next);
            }
        }

        /// <summary>
        /// The first stage of an int → double → double[] → Unit chain. For example,
        /// invoker.Invoke(3).Invoke(0.5).Invoke(a) ends up calling
        /// Inner.Invoke(3).Invoke(0.5).Invoke(a), with a new wrapper object built at each stage.
        /// </summary>
        [Serializable]
        internal class EvalStateDumpInvoker : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
        {
            public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

            internal EvalStateDumpInvoker(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
            {
                FSharpFunc<double, FSharpFunc<double[], Unit>> next = Inner.Invoke(index);
                return new PartialArrayAction(next);
            }
        }

        /// <summary>
        /// A stateless Debug.WriteLine sink.
        /// </summary>
        [Serializable]
        internal class LogBigLoopStart : FSharpFunc<string, Unit>
        {
            internal LogBigLoopStart()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes one section heading line per call.
        /// </summary>
        [Serializable]
        internal class ReportSectionBanner : FSharpFunc<string, Unit>
        {
            internal ReportSectionBanner()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes s to the debug output and returns unit.
        /// </summary>
        [Serializable]
        internal class ConvergenceLogWriter : FSharpFunc<string, Unit>
        {
            internal ConvergenceLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// A stateless string sink like the other writers.
        /// </summary>
        [Serializable]
        internal class LogSectionA : FSharpFunc<string, Unit>
        {
            internal LogSectionA()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes a prebuilt string to the debug output.
        /// </summary>
        [Serializable]
        internal class LogPBarDivision : FSharpFunc<string, Unit>
        {
            internal LogPBarDivision()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The final stage of LogPBarDivisionValues: it passes the second double to Inner.
        /// </summary>
        [Serializable]
        internal class BoundScalarAction : FSharpFunc<double, Unit>
        {
            public FSharpFunc<double, Unit> Inner;

            internal BoundScalarAction(FSharpFunc<double, Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// A two-stage double → double → Unit chain. The first double is applied to Inner right
        /// away, and its result is wrapped so that the second double reaches it through
        /// BoundScalarAction.
        /// </summary>
        [Serializable]
        internal class LogPBarDivisionValues : FSharpFunc<double, FSharpFunc<double, Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double, Unit>> Inner;

            internal LogPBarDivisionValues(FSharpFunc<double, FSharpFunc<double, Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, Unit> Invoke(double value)
            {
                FSharpFunc<double, Unit> next = Inner.Invoke(value);
                return new BoundScalarAction(next);
            }
        }

        /// <summary>
        /// Writes s to the debug output.
        /// </summary>
        [Serializable]
        internal class BoundsLogWriter : FSharpFunc<string, Unit>
        {
            internal BoundsLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The last stage of the three-double chain started by LogAAndPBarValues.
        /// </summary>
        [Serializable]
        internal class BoundScalarTailAction : FSharpFunc<double, Unit>
        {
            public FSharpFunc<double, Unit> Inner;

            internal BoundScalarTailAction(FSharpFunc<double, Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// The middle stage: it applies the second double and wraps what comes back in
        /// BoundScalarTailAction.
        /// </summary>
        [Serializable]
        internal class PartialScalarTailAction : FSharpFunc<double, FSharpFunc<double, Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double, Unit>> Inner;

            internal PartialScalarTailAction(FSharpFunc<double, FSharpFunc<double, Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, Unit> Invoke(double value)
            {
                FSharpFunc<double, Unit> next = Inner.Invoke(value);
                return new BoundScalarTailAction(next);
            }
        }

        /// <summary>
        /// A three-stage double → double → double → Unit chain. x.Invoke(a).Invoke(b).Invoke(c)
        /// reaches Inner.Invoke(a).Invoke(b).Invoke(c) through PartialScalarTailAction and
        /// BoundScalarTailAction.
        /// </summary>
        [Serializable]
        internal class LogAAndPBarValues : FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>>
        {
            public FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> Inner;

            internal LogAAndPBarValues(FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, Unit>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, FSharpFunc<double, Unit>> Invoke(double value)
            {
                FSharpFunc<double, FSharpFunc<double, Unit>> next = Inner.Invoke(value);
                return new PartialScalarTailAction(next);
            }
        }

        /// <summary>
        /// A string sink; the value is formatted into s before the call.
        /// </summary>
        [Serializable]
        internal class LogPStarValue : FSharpFunc<string, Unit>
        {
            internal LogPStarValue()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// A stateless Debug.WriteLine sink.
        /// </summary>
        [Serializable]
        internal class ContractionLogWriter : FSharpFunc<string, Unit>
        {
            internal ContractionLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The same behaviour as ContractionLogWriter, kept as its own closure type.
        /// </summary>
        [Serializable]
        internal class ExpansionLogWriter : FSharpFunc<string, Unit>
        {
            internal ExpansionLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The last stage of LogEvalStarValues: it forwards the array to Inner.
        /// </summary>
        [Serializable]
        internal class BoundArrayCallback : FSharpFunc<double[], Unit>
        {
            public FSharpFunc<double[], Unit> Inner;

            internal BoundArrayCallback(FSharpFunc<double[], Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double[] values)
            {
                return Inner.Invoke(values);
            }
        }

        /// <summary>
        /// Applies the double stage and wraps the result in BoundArrayCallback.
        /// </summary>
        [Serializable]
        internal class PartialArrayCallback : FSharpFunc<double, FSharpFunc<double[], Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

            internal PartialArrayCallback(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double[], Unit> Invoke(double value)
            {
                FSharpFunc<double[], Unit> next = Inner.Invoke(value);
                return new BoundArrayCallback(next);
            }
        }

        /// <summary>
        /// The same int → double → double[] → Unit shape as EvalStateDumpInvoker, built from the
        /// Callback wrapper types.
        /// </summary>
        [Serializable]
        internal class LogEvalStarValues : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
        {
            public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

            internal LogEvalStarValues(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
            {
                FSharpFunc<double, FSharpFunc<double[], Unit>> next = Inner.Invoke(index);
                return new PartialArrayCallback(next);
            }
        }

        /// <summary>
        /// Writes s to the debug output.
        /// </summary>
        [Serializable]
        internal class LogHStarMin : FSharpFunc<string, Unit>
        {
            internal LogHStarMin()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The last stage of LogHStarMinValues: it forwards the second double.
        /// </summary>
        [Serializable]
        internal class BoundScalarCallback : FSharpFunc<double, Unit>
        {
            public FSharpFunc<double, Unit> Inner;

            internal BoundScalarCallback(FSharpFunc<double, Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// A two-stage double → double → Unit chain, the same shape as LogPBarDivisionValues, built
        /// on BoundScalarCallback.
        /// </summary>
        [Serializable]
        internal class LogHStarMinValues : FSharpFunc<double, FSharpFunc<double, Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double, Unit>> Inner;

            internal LogHStarMinValues(FSharpFunc<double, FSharpFunc<double, Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, Unit> Invoke(double value)
            {
                FSharpFunc<double, Unit> next = Inner.Invoke(value);
                return new BoundScalarCallback(next);
            }
        }

        /// <summary>
        /// A stateless string sink.
        /// </summary>
        [Serializable]
        internal class LogSectionD : FSharpFunc<string, Unit>
        {
            internal LogSectionD()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes s to the debug output and returns null as unit.
        /// </summary>
        [Serializable]
        internal class CheckpointLogWriter : FSharpFunc<string, Unit>
        {
            internal CheckpointLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The same Debug.WriteLine behaviour as the other writers.
        /// </summary>
        [Serializable]
        internal class FinalLogWriter : FSharpFunc<string, Unit>
        {
            internal FinalLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// The last stage of LogEvalHStstValues: it forwards the array to Inner.
        /// </summary>
        [Serializable]
        internal class BoundArrayHandler : FSharpFunc<double[], Unit>
        {
            public FSharpFunc<double[], Unit> Inner;

            internal BoundArrayHandler(FSharpFunc<double[], Unit> inner)
            {
                this.Inner = inner;
            }

            public override Unit Invoke(double[] values)
            {
                return Inner.Invoke(values);
            }
        }

        /// <summary>
        /// Applies the double and wraps the function that comes back in BoundArrayHandler.
        /// </summary>
        [Serializable]
        internal class PartialArrayHandler : FSharpFunc<double, FSharpFunc<double[], Unit>>
        {
            public FSharpFunc<double, FSharpFunc<double[], Unit>> Inner;

            internal PartialArrayHandler(FSharpFunc<double, FSharpFunc<double[], Unit>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double[], Unit> Invoke(double value)
            {
                FSharpFunc<double[], Unit> next = Inner.Invoke(value);
                return new BoundArrayHandler(next);
            }
        }

        /// <summary>
        /// The third int → double → double[] → Unit forwarder in this file, built from the Handler
        /// wrapper types. Each Invoke allocates one new wrapper object.
        /// </summary>
        [Serializable]
        internal class LogEvalHStstValues : FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>>
        {
            public FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> Inner;

            internal LogEvalHStstValues(FSharpFunc<int, FSharpFunc<double, FSharpFunc<double[], Unit>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<double, FSharpFunc<double[], Unit>> Invoke(int index)
            {
                FSharpFunc<double, FSharpFunc<double[], Unit>> next = Inner.Invoke(index);
                return new PartialArrayHandler(next);
            }
        }

        /// <summary>
        /// A stateless Debug.WriteLine sink.
        /// </summary>
        [Serializable]
        internal class LogSectionB : FSharpFunc<string, Unit>
        {
            internal LogSectionB()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }

        /// <summary>
        /// Writes s to the debug output. Like every writer here it returns null, which stands for
        /// F# unit.
        /// </summary>
        [Serializable]
        internal class CleanupLogWriter : FSharpFunc<string, Unit>
        {
            internal CleanupLogWriter()
            {
            }

            public override Unit Invoke(string s)
            {
                Debug.WriteLine(s);
                return null;
            }
        }
    }
}
