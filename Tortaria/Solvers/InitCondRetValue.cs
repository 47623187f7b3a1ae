/*
 * Models the six outcomes as shared singleton instances, one per integer tag, with equality,
 * hashing, ordering and ToString all derived from the tag. Code tests a result through Tag, the
 * Tags constants or the Is properties. Equals compares tags rather than references, so an instance
 * built by the internal constructor with an existing tag still equals that case's singleton.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Result of the steps of the consistent initial condition calculation (IDAInitCond).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class InitCondRetValue : IEquatable<InitCondRetValue>, IStructuralEquatable, IComparable<InitCondRetValue>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each constant must equal the tag of the matching singleton and the value its Is property
        /// checks; ToString and CompareTo also key on these numbers, so renumbering changes the
        /// ordering and the printed names together.
        /// </summary>
        public static class Tags
        {
            public const int ICSuccess = 0;
            public const int ICFail_recov = 1;
            public const int ICConstr_failed = 2;
            public const int ICLinesrch_failed = 3;
            public const int ICConv_failed = 4;
            public const int ICSlow_convrg = 5;
        }

        internal readonly int _tag;

        internal InitCondRetValue(int tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// There is one shared instance per case, and the static properties return these, so
        /// repeated results are the same object and need no allocation.
        /// </summary>
        internal static readonly InitCondRetValue _unique_ICSuccess = new InitCondRetValue(0);
        internal static readonly InitCondRetValue _unique_ICFail_recov = new InitCondRetValue(1);
        internal static readonly InitCondRetValue _unique_ICConstr_failed = new InitCondRetValue(2);
        internal static readonly InitCondRetValue _unique_ICLinesrch_failed = new InitCondRetValue(3);
        internal static readonly InitCondRetValue _unique_ICConv_failed = new InitCondRetValue(4);
        internal static readonly InitCondRetValue _unique_ICSlow_convrg = new InitCondRetValue(5);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static InitCondRetValue ICSuccess => _unique_ICSuccess;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static InitCondRetValue ICFail_recov => _unique_ICFail_recov;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static InitCondRetValue ICConstr_failed => _unique_ICConstr_failed;
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static InitCondRetValue ICLinesrch_failed => _unique_ICLinesrch_failed;
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static InitCondRetValue ICConv_failed => _unique_ICConv_failed;
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static InitCondRetValue ICSlow_convrg => _unique_ICSlow_convrg;

        public int Tag => _tag;

        public bool IsICSuccess => _tag == 0;
        public bool IsICFail_recov => _tag == 1;
        public bool IsICConstr_failed => _tag == 2;
        public bool IsICLinesrch_failed => _tag == 3;
        public bool IsICConv_failed => _tag == 4;
        public bool IsICSlow_convrg => _tag == 5;

        /// <summary>
        /// Any tag outside 0 to 5 prints as ?, which can only arise for an instance made through
        /// the internal constructor, since _tag is readonly.
        /// </summary>
        public override string ToString() => _tag switch
        {
            0 => "ICSuccess",
            1 => "ICFail_recov",
            2 => "ICConstr_failed",
            3 => "ICLinesrch_failed",
            4 => "ICConv_failed",
            5 => "ICSlow_convrg",
            _ => "?"
        };

        public bool Equals(InitCondRetValue obj) => obj is not null && _tag == obj._tag;

        public override bool Equals(object obj) => Equals(obj as InitCondRetValue);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as InitCondRetValue);

        public override int GetHashCode() => _tag;

        /// <summary>
        /// The hash is the tag itself, which keeps it consistent with Equals; the comparer argument
        /// of the structural overloads is ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => _tag;

        /// <summary>
        /// Ordering follows tag order, so ICSuccess (0) is least and ICConv_failed (4) compares
        /// greater than ICLinesrch_failed (3); every instance compares greater than null, giving 1.
        /// </summary>
        public int CompareTo(InitCondRetValue obj) => obj is null ? 1 : _tag.CompareTo(obj._tag);

        public int CompareTo(object obj) => CompareTo(obj as InitCondRetValue);

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as InitCondRetValue);
    }
}
