/*
 * Represents the two choices as shared singleton objects, each holding an integer tag. Equality,
 * hashing, ordering and ToString all depend on that tag alone. Callers get a case from the static
 * properties and test it with Tag or the Is properties.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// What the initial condition calculation corrects: the algebraic components of y and the
    /// differential components of y' (YA_YDP_Init), or all of y with y' held fixed (Y_Init).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class InitCondOpt : IEquatable<InitCondOpt>, IStructuralEquatable, IComparable<InitCondOpt>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These constants must match the tags given to the singletons below and the values the Is
        /// properties test, so changing one without the others breaks any matching on Tag.
        /// </summary>
        public static class Tags
        {
            public const int YA_YDP_Init = 0;
            public const int Y_Init = 1;
        }

        internal readonly int _tag;

        internal InitCondOpt(int tag)
        {
            _tag = tag;
        }

        internal static readonly InitCondOpt _unique_YA_YDP_Init = new InitCondOpt(0);
        internal static readonly InitCondOpt _unique_Y_Init = new InitCondOpt(1);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static InitCondOpt YA_YDP_Init => _unique_YA_YDP_Init;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static InitCondOpt Y_Init => _unique_Y_Init;

        public int Tag => _tag;

        public bool IsYA_YDP_Init => _tag == 0;
        public bool IsY_Init => _tag == 1;

        public override string ToString() => _tag switch
        {
            0 => "YA_YDP_Init",
            1 => "Y_Init",
            _ => "?"
        };

        public bool Equals(InitCondOpt obj) => obj is not null && _tag == obj._tag;

        public override bool Equals(object obj) => Equals(obj as InitCondOpt);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as InitCondOpt);

        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;

        /// <summary>
        /// A null argument sorts below every case, so the result is 1 for null; otherwise
        /// YA_YDP_Init (0) compares less than Y_Init (1).
        /// </summary>
        public int CompareTo(InitCondOpt obj) => obj is null ? 1 : _tag.CompareTo(obj._tag);

        public int CompareTo(object obj) => CompareTo(obj as InitCondOpt);

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as InitCondOpt);
    }
}
