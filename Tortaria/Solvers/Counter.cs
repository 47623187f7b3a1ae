using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A solver statistics counter (number of residual evaluations, steps, failures ...),
    /// incremented in place through a reference to the field that holds it.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct Counter : IEquatable<Counter>, IStructuralEquatable, IComparable<Counter>, IComparable, IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int n;

        public Counter(int n)
        {
            this.n = n;
        }

        public bool Equals(Counter obj) => n == obj.n;

        public override bool Equals(object obj) => obj is Counter c && n == c.n;

        public bool Equals(object obj, IEqualityComparer comp) => obj is Counter c && n == c.n;

        public override int GetHashCode() => n;

        public int GetHashCode(IEqualityComparer comp) => n;

        public int CompareTo(Counter obj) => n.CompareTo(obj.n);

        public int CompareTo(object obj) => obj is Counter c ? n.CompareTo(c.n) : 1;

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj);

        public override string ToString() => "{ n = " + n + " }";
    }
}
