/*
 * Provides solver helpers built on F# printf continuations: one raises a SolverFailure with a
 * formatted message, one turns an exception into display text, and a tic/toc pair writes start and
 * elapsed-time lines to debug output. ticf formats a label, logs the start time and returns a
 * function that takes a second format. Completing that second format logs the label, the time
 * since start, the current time and the second message. The small FSharpFunc subclasses pass each
 * curried argument on to a printf function and wrap what is left, until the final string reaches
 * Debug.WriteLine. Three named Log objects are created once in a static constructor and returned
 * through properties.
 */
using System;
using System.Diagnostics;
using static Tortaria.Common.Utils;
using Microsoft.FSharp.Core;
namespace Tortaria.Solvers
{
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class SolverUtils
    {
        [Serializable]
        internal partial class FailWithFormatter<b> : FSharpFunc<string,b>
        {
            /// <summary>
            /// Continuation for slvfailwithf: the failure kind and the function name are captured
            /// when formatting starts, and the finished message arrives in Invoke once every
            /// placeholder is filled.
            /// </summary>
            public SolverFailType slvFailType;
            public string fName;
            internal FailWithFormatter(SolverFailType slvFailType, string fName)
            {
                this.slvFailType = slvFailType;
                this.fName = fName;
            }

            /// <summary>
            /// Never returns normally, since b only satisfies the continuation signature, so code
            /// after a fully applied slvfailwithf call does not run.
            /// </summary>
            public override b Invoke(string msg)
            {
                // The argument order matters to get_exn_message, which reads the message back as
                // Data0 and the function name as Data2.
                throw new SolverFailure(msg, slvFailType, fName);
            }
        }

        [Serializable]
        internal class DebugWriter : FSharpFunc<string,Microsoft.FSharp.Core.Unit>
        {
            internal DebugWriter()
            {
            }
            /// <summary>
            /// Returns null because F# represents unit as a null reference.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(string s)
            {
                // Debug.WriteLine is conditional on DEBUG, so if this assembly is built without
                // that symbol nothing is written, although the string has already been formatted.
                System.Diagnostics.Debug.WriteLine(s);
                return null;
            }
        }

        [Serializable]
        internal class TimestampLogger : FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit> Inner;
            internal TimestampLogger(FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit> inner)
            {
                this.Inner = inner;
            }
            /// <summary>
            /// Passes the DateTime to the wrapped printf stage unchanged, so TimestampLogFactory
            /// can return a fresh function over the partly applied printer.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(DateTime value)
            {
                return Inner.Invoke(value);
            }
        }

        [Serializable]
        internal class TimestampLogFactory : FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>> Inner;
            internal TimestampLogFactory(FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>> inner)
            {
                this.Inner = inner;
            }
            /// <summary>
            /// Gives the label to the two-argument start printer, which fills %s, and wraps the
            /// remaining DateTime stage, which fills %A.
            /// </summary>
            public override FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit> Invoke(string value)
            {
                FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit> next = Inner.Invoke(value);
                return new TimestampLogger(next);
            }
        }

        [Serializable]
        internal class DebugLineWriter : FSharpFunc<string,Microsoft.FSharp.Core.Unit>
        {
            internal DebugLineWriter()
            {
            }
            /// <summary>
            /// Same behaviour as DebugWriter; this one is the continuation for the elapsed-time
            /// line.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(string s)
            {
                System.Diagnostics.Debug.WriteLine(s);
                return null;
            }
        }

        [Serializable]
        internal class StringLogWrapper : FSharpFunc<string,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string,Microsoft.FSharp.Core.Unit> Inner;
            internal StringLogWrapper(FSharpFunc<string,Microsoft.FSharp.Core.Unit> inner)
            {
                this.Inner = inner;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        [Serializable]
        internal class TimestampStringWrapper : FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>> Inner;
            internal TimestampStringWrapper(FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string,Microsoft.FSharp.Core.Unit> Invoke(DateTime value)
            {
                FSharpFunc<string,Microsoft.FSharp.Core.Unit> next = Inner.Invoke(value);
                return new StringLogWrapper(next);
            }
        }

        [Serializable]
        internal class ElapsedLogWrapper : FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>> Inner;
            internal ElapsedLogWrapper(FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>> Invoke(TimeSpan value)
            {
                FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>> next = Inner.Invoke(value);
                return new TimestampStringWrapper(next);
            }
        }

        [Serializable]
        internal class ElapsedLogFactory : FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>
        {
            /// <summary>
            /// First of four forwarding stages for the elapsed-time printer, taking label, then
            /// TimeSpan, then DateTime, then message, in the same %s %A %A %s order as the format;
            /// each stage applies one argument and wraps the rest.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>> Inner;
            internal ElapsedLogFactory(FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>> Invoke(string value)
            {
                FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>> next = Inner.Invoke(value);
                return new ElapsedLogWrapper(next);
            }
        }

        [Serializable]
        internal class ElapsedTimeLogger : FSharpFunc<string,Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Label and start time captured by TicStarter; now is the tic time, not the time of
            /// this call.
            /// </summary>
            public string Label;
            public DateTime now;
            internal ElapsedTimeLogger(string label, DateTime now)
            {
                this.Label = label;
                this.now = now;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(string s2)
            {
                // Read once, so the elapsed span and the printed current time agree: a start of
                // 10:00:00 and a current time of 10:00:02.5 print an elapsed span of 2.5 seconds
                // next to 10:00:02.5.
                DateTime current = System.DateTime.Now;
                // The printer is rebuilt on every call and hands its final string to
                // DebugLineWriter. The leading \n separates this block from earlier debug output.
                FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>> printer = PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>>(new DebugLineWriter(), new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string,FSharpFunc<TimeSpan,FSharpFunc<DateTime,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit,Tuple<string,TimeSpan,DateTime,string>>("\n<<<<< %s <<<<< %A, now = %A [ %s ]"));
                // InvokeFast supplies label, elapsed span, current time and message. The wrappers
                // are plain FSharpFunc subclasses, so the arguments pass through them one Invoke
                // at a time.
                return FSharpFunc<string,TimeSpan>.InvokeFast<DateTime,string,Microsoft.FSharp.Core.Unit>(new ElapsedLogFactory(printer), Label, current - now, current, s2);
            }
        }

        [Serializable]
        internal class TocFormatter<b,c> : FSharpFunc<b,c> where b: Microsoft.FSharp.Core.PrintfFormat<c,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit>
        {
            public string Label;
            public DateTime now;
            internal TocFormatter(string label, DateTime now)
            {
                this.Label = label;
                this.now = now;
            }
            /// <summary>
            /// Invoke leaves Label and now unchanged, so one tic can be followed by several tocs,
            /// each measured from the same start.
            /// </summary>
            public override c Invoke(b fmt2)
            {
                // Once every placeholder of fmt2 has a value, the formatted text reaches
                // ElapsedTimeLogger as s2.
                return PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,c>(new ElapsedTimeLogger(Label, now), fmt2);
            }
        }

        [Serializable]
        internal class TicStarter<b,c> : FSharpFunc<string,FSharpFunc<b,c>> where b: Microsoft.FSharp.Core.PrintfFormat<c,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit>
        {
            internal TicStarter()
            {
            }
            /// <summary>
            /// Receives the fully formatted tic label. The start time is read before the start line
            /// is written, so elapsed times in later tocs include the cost of that logging.
            /// </summary>
            public override FSharpFunc<b,c> Invoke(string s)
            {
                DateTime start = System.DateTime.Now;
                FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>> printer = PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>>>(new DebugWriter(), new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string,FSharpFunc<DateTime,Microsoft.FSharp.Core.Unit>>,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit,Tuple<string,DateTime>>("\n>>>>> %s >>>> start tic = %A"));
                FSharpFunc<string,DateTime>.InvokeFast<Microsoft.FSharp.Core.Unit>(new TimestampLogFactory(printer), s, start);
                // The returned function holds the label and the start time; the caller keeps it
                // and applies it later to log the elapsed time.
                return new TocFormatter<b,c>(s, start);
            }
        }

        /// <summary>
        /// Native library file name kept as a compile-time literal, so its text is copied into any
        /// caller when that caller is built.
        /// </summary>
        [Microsoft.FSharp.Core.LiteralAttribute()]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public const string w32dll = "IDA_Win32.dll";

        /// <summary>
        /// For a SolverFailure, builds "fName: msg" from the third and first exception fields; a
        /// failure raised with function name "step" and message "singular matrix" gives "step:
        /// singular matrix", and the failure kind is left out. Any other exception gives its
        /// Message, and a null e reaches that branch and throws NullReferenceException.
        /// </summary>
        public static string get_exn_message(System.Exception e)
        {
            SolverFailure failure = e as SolverFailure;
            if (failure != null)
            {
                return failure.Data2 + ": " + failure.Data0;
            }
            else
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Used like failwithf: slvfailwithf kind name "bad value %d" 3 formats "bad value 3" and
        /// throws a SolverFailure with it, and a format with no placeholders throws as soon as the
        /// three arguments are supplied. CompilationArgumentCounts lets F# treat the three
        /// parameters as curried.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static a slvfailwithf<a,b>(SolverFailType slvFailType, string fName, Microsoft.FSharp.Core.PrintfFormat<a,Microsoft.FSharp.Core.Unit,string,b> fmt)
        {
            return PrintfModule.PrintFormatToStringThen<b,a>(new FailWithFormatter<b>(slvFailType, fName), fmt);
        }

        /// <summary>
        /// Typical use: let toc = ticf "solve %d" 5 logs a start line for "solve 5", and a later
        /// toc "iters %d" 12 logs the elapsed time with "[ iters 12 ]". The format's final result
        /// is the toc function, which is why b has to be a printf format that ends in unit.
        /// </summary>
        public static a ticf<a,b,c>(Microsoft.FSharp.Core.PrintfFormat<a,Microsoft.FSharp.Core.Unit,string,FSharpFunc<b,c>> fmt) where b: Microsoft.FSharp.Core.PrintfFormat<c,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit>
        {
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<b,c>,a>(new TicStarter<b,c>(), fmt);
        }

        /// <summary>
        /// Each read returns the same Log object created in LogRegistry, so any state it holds is
        /// shared by every caller.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static Log LogNLS
        {
            get
            {
                return LogRegistry.NlsLog;
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static Log LogODEStep
        {
            get
            {
                return LogRegistry.OdeStepLog;
            }
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static Log LogStat
        {
            get
            {
                return LogRegistry.StatisticsLog;
            }
        }

    }

    internal static class LogRegistry
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Log NlsLog;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Log OdeStepLog;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Log StatisticsLog;
        /// <summary>
        /// The runtime runs this static constructor once, before the first access to any of the
        /// three fields, so each Log is created only once and under a fixed name.
        /// </summary>
        static LogRegistry()
        {
            NlsLog = new Log("NLS");
            OdeStepLog = new Log("ODE-step");
            StatisticsLog = new Log("Statistics");
        }
    }
}
