/*
 * Debug-output helpers for numeric code. DebugFormat and Log turn printf-style formats into
 * curried functions that write the finished text to the debug output once all arguments are
 * applied. Log adds a "tag(name):" prefix, gates Info and Debug output on flags, and makes Error
 * throw. Trace collects values into a list when their key, or the shared TraceAll switch, is
 * active, and prints them as round-trippable text. lastLog, isDebugEnabled and traceAll are
 * static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;

namespace Tortaria.Common
{
    [AutoOpen]
    public static partial class Utils
    {
        /// <summary>
        /// The returned function consumes the format's arguments; after the last one it writes the
        /// string and yields unit, returned as null.
        /// </summary>
        public static T DebugFormat<T>(PrintfFormat<T, Unit, string, Unit> fmt)
        {
            return PrintfModule.PrintFormatToStringThen<Unit, T>(
                FSharpFunc<string, Unit>.FromConverter(s => { System.Diagnostics.Debug.WriteLine(s); return null; }), fmt);
        }

        public static bool isNan(double x)
        {
            return double.IsNaN(x);
        }

        public static bool isInfinite(double n)
        {
            return double.IsInfinity(n);
        }

        /// <summary>
        /// False for NaN as well as for either infinity.
        /// </summary>
        public static bool isFinite(double n)
        {
            return !(isInfinite(n) || isNan(n));
        }

        public static bool isNonFinite(double n)
        {
            return isInfinite(n) || isNan(n);
        }

        [Serializable]
        public class Log
        {
            internal string name;
            internal bool isActive;
            /// <summary>
            /// Shared by every Log; until some IsActive getter runs it holds the "No stream" log.
            /// </summary>
            internal static Log lastLog = new Log("No stream");
            /// <summary>
            /// Static, so turning it off silences Debug on every Log at once.
            /// </summary>
            internal static bool isDebugEnabled = true;

            public Log(string name)
            {
                this.name = name;
            }

            public static Log Last
            {
                get { return lastLog; }
                set { lastLog = value; }
            }

            public static bool IsDebug
            {
                get { return isDebugEnabled; }
                set { isDebugEnabled = value; }
            }

            public bool IsActive
            {
                // Reading this property also records this log as Last, a side effect the setter
                // does not have.
                get
                {
                    Last = this;
                    return isActive;
                }
                set { isActive = value; }
            }

            public string Name
            {
                get { return name; }
            }

            public T Info<T>(PrintfFormat<T, Unit, string, Unit> fmt)
            {
                // Reads the field, not the property, so Last is left unchanged; the flag's value
                // is captured when Info is called, before arguments are supplied.
                return msgIf(isActive, "Info", fmt);
            }

            public T Warn<T>(PrintfFormat<T, Unit, string, Unit> fmt)
            {
                // Always written, whether or not the log is active.
                return FormatMessage("Warning", fmt);
            }

            public T Error<T, TResult>(PrintfFormat<T, Unit, string, TResult> fmt)
            {
                // Once all arguments are applied, the text is written and then thrown as an
                // Exception, so TResult is never actually produced.
                return msgAndThrow<T, TResult>("Error", fmt);
            }

            public T Debug<T>(PrintfFormat<T, Unit, string, Unit> fmt)
            {
                return msgIf(IsDebug, "Debug", fmt);
            }

            public static Log Create(string name)
            {
                return new Log(name);
            }

            internal T MakeMessage<TResult, T>(string tag, FSharpFunc<string, TResult> strfun, PrintfFormat<T, Unit, string, TResult> fmt)
            {
                // The tag and name are prepended before strfun sees the text: tag "Info", name
                // "ida" and message "h=0.1" give "Info(ida):h=0.1".
                return PrintfModule.PrintFormatToStringThen<TResult, T>(
                    FSharpFunc<string, TResult>.FromConverter(s => strfun.Invoke(tag + "(" + name + "):" + s)), fmt);
            }

            internal T FormatMessage<T>(string tag, PrintfFormat<T, Unit, string, Unit> fmt)
            {
                var doIt = FSharpFunc<string, Unit>.FromConverter(s =>
                {
                    System.Diagnostics.Debug.WriteLine(s);
                    return null;
                });
                return MakeMessage<Unit, T>(tag, doIt, fmt);
            }

            internal T msgIf<T>(bool cond, string tag, PrintfFormat<T, Unit, string, Unit> fmt)
            {
                var doIt = FSharpFunc<string, Unit>.FromConverter(s =>
                {
                    if (cond) System.Diagnostics.Debug.WriteLine(s);
                    return null;
                });
                return MakeMessage<Unit, T>(tag, doIt, fmt);
            }

            internal T msgAndThrow<T, TResult>(string tag, PrintfFormat<T, Unit, string, TResult> fmt)
            {
                var doErr = FSharpFunc<string, TResult>.FromConverter(s =>
                {
                    System.Diagnostics.Debug.WriteLine(s);
                    throw new Exception(s);
                });
                return MakeMessage<TResult, T>(tag, doErr, fmt);
            }
        }

        [Serializable]
        public class Trace
        {
            internal Dictionary<string, bool> dictIsActive = new Dictionary<string, bool>();
            internal List<object> listTrace = new List<object>();
            internal static bool traceAll = false;

            public static bool TraceAll
            {
                get { return traceAll; }
                set { traceAll = value; }
            }

            /// <summary>
            /// Rebuilds an n-by-n matrix from column-major data, a[i + j*n] going to a2[i,j]: for
            /// n=2 and a=[1,2,3,4], a2[0,1] is a[2]=3.
            /// </summary>
            public static double[,] As2DArrayColumnWise(double[] a, int n)
            {
                // A length mismatch only breaks into the debugger and then carries on, so an array
                // shorter than n*n then fails on indexing.
                if (a.Length != n * n) Debugger.Break();
                var a2 = new double[n, n];
                for (int i = 0; i <= n - 1; i++)
                {
                    for (int j = 0; j <= n - 1; j++)
                    {
                        a2[i, j] = a[i + j * n];
                    }
                }
                return a2;
            }

            public static string ToPreciceString(object v)
            {
                // "R" with the invariant culture gives a string that parses back to the same
                // double, whatever the current locale.
                if (v is double)
                {
                    return ((double)v).ToString("R", CultureInfo.InvariantCulture);
                }
                var s = v as string;
                if (s != null)
                {
                    // Quotes are added but characters inside the string are not escaped.
                    return "\"" + s + "\"";
                }
                var arr = v as Array;
                if (arr != null)
                {
                    // Rank 1 maps to case 0: one-dimensional arrays are printed element by element
                    // through this method, as "[| 1, 2 |]"; higher ranks fall to %A.
                    switch (arr.Rank - 1)
                    {
                        case 0:
                            var items = arr.Cast<object>().Select(item => ToPreciceString(item)).ToArray();
                            return "[| " + string.Join(", ", items) + " |]";
                        default:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<object, string>>(
                                new PrintfFormat<FSharpFunc<object, string>, Unit, string, string, object>("%A")).Invoke(v);
                    }
                }
                // Null skips every branch above and reaches the %A formatter below.
                if (v != null && FSharpType.IsTuple(v.GetType()))
                {
                    var fields = FSharpValue.GetTupleFields(v);
                    var parts = new string[fields.Length];
                    for (int i = 0; i < fields.Length; i++)
                    {
                        parts[i] = ToPreciceString(fields[i]);
                    }
                    // Fields are joined by a newline plus "  ,", so a pair prints over two lines.
                    return "(" + string.Join("\n  ,", parts) + ")";
                }
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<object, string>>(
                    new PrintfFormat<FSharpFunc<object, string>, Unit, string, string, object>("%A")).Invoke(v);
            }

            public void AddByKey<T>(string key, T v)
            {
                // Stored as a (key, value) tuple, so the output shows which key produced each
                // entry.
                if (this[key]) listTrace.Add(new Tuple<string, T>(key, v));
            }

            public void Add<T>(T v)
            {
                // Unkeyed values are kept only under the global TraceAll switch.
                if (TraceAll) listTrace.Add(v);
            }

            public List<object> TraceList
            {
                get { return listTrace; }
            }

            public void AppendPreciseString(StringBuilder sb)
            {
                foreach (var i in listTrace)
                {
                    sb.AppendLine(ToPreciceString(i));
                }
            }

            /// <summary>
            /// Other .NET languages see this indexer as IsActive.
            /// </summary>
            [IndexerName("IsActive")]
            public bool this[string k]
            {
                get
                {
                    // TraceAll overrides every per-key setting, including keys set to false; keys
                    // never set read as false.
                    if (TraceAll) return true;
                    bool v = false;
                    if (dictIsActive.TryGetValue(k, out v)) return v;
                    return false;
                }
                set { dictIsActive[k] = value; }
            }
        }
    }
}
