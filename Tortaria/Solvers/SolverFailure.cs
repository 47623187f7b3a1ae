/*
 * An exception that carries a message, a failure kind and the name of the failing function.
 * Message joins these three into one text, and equality and hashing compare them field by field.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Raised when the integrator cannot go on: Data0 is the message, Data1 the kind of failure and
    /// Data2 the function that failed.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Exception)]
    public class SolverFailure : Exception, IStructuralEquatable
    {
        internal string data0;
        internal SolverFailType data1;
        internal string data2;

        public SolverFailure(string data0, SolverFailType data1, string data2)
        {
            this.data0 = data0;
            this.data1 = data1;
            this.data2 = data2;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Data0 => data0;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public SolverFailType Data1 => data1;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string Data2 => data2;

        /// <summary>
        /// The function comes first, then the message, then the kind in parentheses. For example,
        /// function "step" with message "no progress" gives "step: no progress (" followed by the
        /// kind's text and ")".
        /// </summary>
        public override string Message => data2 + ": " + data0 + " (" + data1 + ")";

        /// <summary>
        /// Two failures are equal when all three values match. The comparer argument is not used,
        /// so the result is the same whichever comparer is passed.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is SolverFailure o && string.Equals(data0, o.data0) && data1.Equals(o.data1) && string.Equals(data2, o.data2);

        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Hashes the same three values that Equals compares, so equal failures hash alike; comp is
        /// ignored here as well.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(data0, data1, data2);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
