/*
 * A closed set of five sign constraints on a component of y. Each constraint is a shared instance
 * identified by a small integer tag, and equality, hashing, ordering and ToString all work on that
 * tag alone.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Sign constraint on one component of y.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ZeroConstraint : IEquatable<ZeroConstraint>, IStructuralEquatable, IComparable<ZeroConstraint>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These tag values are also the sort order CompareTo uses, so Unconstrained sorts first
        /// and NonPositive last.
        /// </summary>
        public static class Tags
        {
            public const int Unconstrained = 0;
            public const int Positive = 1;
            public const int NonNegative = 2;
            public const int Negative = 3;
            public const int NonPositive = 4;
        }

        internal readonly int _tag;

        /// <summary>
        /// Outside code receives only the five shared instances below. Equality compares tags, so
        /// another instance made with the same tag still equals the shared one.
        /// </summary>
        internal ZeroConstraint(int tag)
        {
            _tag = tag;
        }

        internal static readonly ZeroConstraint _unique_Unconstrained = new ZeroConstraint(0);
        internal static readonly ZeroConstraint _unique_Positive = new ZeroConstraint(1);
        internal static readonly ZeroConstraint _unique_NonNegative = new ZeroConstraint(2);
        internal static readonly ZeroConstraint _unique_Negative = new ZeroConstraint(3);
        internal static readonly ZeroConstraint _unique_NonPositive = new ZeroConstraint(4);

        /// <summary>No constraint.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ZeroConstraint Unconstrained => _unique_Unconstrained;
        /// <summary>y &gt; 0.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ZeroConstraint Positive => _unique_Positive;
        /// <summary>y &gt;= 0.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static ZeroConstraint NonNegative => _unique_NonNegative;
        /// <summary>y &lt; 0.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static ZeroConstraint Negative => _unique_Negative;
        /// <summary>y &lt;= 0.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static ZeroConstraint NonPositive => _unique_NonPositive;

        public int Tag => _tag;

        public bool IsUnconstrained => _tag == 0;
        public bool IsPositive => _tag == 1;
        public bool IsNonNegative => _tag == 2;
        public bool IsNegative => _tag == 3;
        public bool IsNonPositive => _tag == 4;

        /// <summary>
        /// A tag outside 0 to 4 prints as "?".
        /// </summary>
        public override string ToString() => _tag switch
        {
            0 => "Unconstrained",
            1 => "Positive",
            2 => "NonNegative",
            3 => "Negative",
            4 => "NonPositive",
            _ => "?"
        };

        /// <summary>
        /// A null argument is never equal.
        /// </summary>
        public bool Equals(ZeroConstraint obj) => obj is not null && _tag == obj._tag;

        public override bool Equals(object obj) => Equals(obj as ZeroConstraint);

        /// <summary>
        /// comp is not used, so structural equality is the same plain tag comparison.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ZeroConstraint);

        /// <summary>
        /// The tag itself is the hash, so equal constraints hash alike; the five cases hash to 0 to
        /// 4.
        /// </summary>
        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;

        /// <summary>
        /// Null sorts before every constraint: comparing against it returns 1.
        /// </summary>
        public int CompareTo(ZeroConstraint obj) => obj is null ? 1 : _tag.CompareTo(obj._tag);

        /// <summary>
        /// An object that is not a ZeroConstraint becomes null through the as cast, so it also
        /// sorts before every constraint.
        /// </summary>
        public int CompareTo(object obj) => CompareTo(obj as ZeroConstraint);

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as ZeroConstraint);
    }
}
