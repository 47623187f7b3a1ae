/*
 * Represents the two outcomes as shared singletons holding tag 0 or 1, with equality, hashing,
 * ordering and ToString all driven by that tag. Callers branch on IsSuccess, IsCanRecover or Tag,
 * and Equals compares tags rather than references.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Result of the residual function and of the linear solver's Setup and Solve.
    /// Success lets the caller go on; CanRecover asks it to retry with a smaller step.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class RecoverableRetValue : IEquatable<RecoverableRetValue>, IStructuralEquatable, IComparable<RecoverableRetValue>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int Success = 0;
            public const int CanRecover = 1;
        }

        internal readonly int _tag;

        internal RecoverableRetValue(int tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// The static properties only ever hand out these two instances; any other instance can
        /// come only from the internal constructor.
        /// </summary>
        internal static readonly RecoverableRetValue _unique_Success = new RecoverableRetValue(0);
        internal static readonly RecoverableRetValue _unique_CanRecover = new RecoverableRetValue(1);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static RecoverableRetValue Success => _unique_Success;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static RecoverableRetValue CanRecover => _unique_CanRecover;

        public int Tag => _tag;

        public bool IsSuccess => _tag == 0;
        public bool IsCanRecover => _tag == 1;

        public override string ToString() => _tag switch
        {
            0 => "Success",
            1 => "CanRecover",
            _ => "?"
        };

        public bool Equals(RecoverableRetValue obj) => obj is not null && _tag == obj._tag;

        /// <summary>
        /// A null argument gives false, and so does an object of another type, because the as cast
        /// turns it into null before the typed Equals runs.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as RecoverableRetValue);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as RecoverableRetValue);

        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;

        /// <summary>
        /// Success (0) sorts before CanRecover (1), and any instance sorts after null, for which
        /// the result is 1.
        /// </summary>
        public int CompareTo(RecoverableRetValue obj) => obj is null ? 1 : _tag.CompareTo(obj._tag);

        public int CompareTo(object obj) => CompareTo(obj as RecoverableRetValue);

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as RecoverableRetValue);
    }
}
