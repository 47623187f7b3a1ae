/*
 * Represents the reason an integration failed as one of twelve tagged cases, numbered 0 to 11.
 * Each case is a cached instance handed out by a static property. _tag is the only state, and
 * every query, string, equality and ordering member reads it alone. Two values are equal exactly
 * when their tags match, and sorting orders failures by tag, which follows the order the Tags
 * class lists them in.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Why the integrator gave up; carried by SolverFailure.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SolverFailType : IEquatable<SolverFailType>, IStructuralEquatable, IComparable<SolverFailType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each constant equals the tag of the case instance with the same name, so a switch on Tag
        /// can use these labels.
        /// </summary>
        public static class Tags
        {
            public const int Too_much_work = 0;
            public const int Too_much_acc = 1;
            public const int Err_fail = 2;
            public const int Conv_fail = 3;
            public const int Lsetup_fail = 4;
            public const int Lsolve_fail = 5;
            public const int Res_fail = 6;
            public const int Rep_res_err = 7;
            public const int Rtfunc_fail = 8;
            public const int First_res_fail = 9;
            public const int Ill_input = 10;
            public const int Too_many_iterations = 11;
        }

        /// <summary>
        /// The only state of the instance. It is set once in the constructor, so a value never
        /// changes case after construction.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Code inside the assembly can pass tags outside 0..11. Such a value prints "?", has every
        /// Is property false and equals no named case.
        /// </summary>
        internal SolverFailType(int tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// The static case properties return these instances, so repeated reads of a case give the
        /// same reference.
        /// </summary>
        internal static readonly SolverFailType _unique_Too_much_work = new SolverFailType(0);
        internal static readonly SolverFailType _unique_Too_much_acc = new SolverFailType(1);
        internal static readonly SolverFailType _unique_Err_fail = new SolverFailType(2);
        internal static readonly SolverFailType _unique_Conv_fail = new SolverFailType(3);
        internal static readonly SolverFailType _unique_Lsetup_fail = new SolverFailType(4);
        internal static readonly SolverFailType _unique_Lsolve_fail = new SolverFailType(5);
        internal static readonly SolverFailType _unique_Res_fail = new SolverFailType(6);
        internal static readonly SolverFailType _unique_Rep_res_err = new SolverFailType(7);
        internal static readonly SolverFailType _unique_Rtfunc_fail = new SolverFailType(8);
        internal static readonly SolverFailType _unique_First_res_fail = new SolverFailType(9);
        internal static readonly SolverFailType _unique_Ill_input = new SolverFailType(10);
        internal static readonly SolverFailType _unique_Too_many_iterations = new SolverFailType(11);

        /// <summary>mxstep steps taken before reaching tout.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static SolverFailType Too_much_work => _unique_Too_much_work;
        /// <summary>The requested accuracy cannot be reached (tolerances too small).</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SolverFailType Too_much_acc => _unique_Too_much_acc;
        /// <summary>Error test failed repeatedly or with |h| = hmin.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static SolverFailType Err_fail => _unique_Err_fail;
        /// <summary>The corrector failed to converge repeatedly or with |h| = hmin.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static SolverFailType Conv_fail => _unique_Conv_fail;
        /// <summary>The linear solver's Setup failed unrecoverably.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static SolverFailType Lsetup_fail => _unique_Lsetup_fail;
        /// <summary>The linear solver's Solve failed unrecoverably.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static SolverFailType Lsolve_fail => _unique_Lsolve_fail;
        /// <summary>The residual function failed unrecoverably.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static SolverFailType Res_fail => _unique_Res_fail;
        /// <summary>The residual function failed recoverably on the first call or repeatedly.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        public static SolverFailType Rep_res_err => _unique_Rep_res_err;
        /// <summary>The zero-crossing function failed.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        public static SolverFailType Rtfunc_fail => _unique_Rtfunc_fail;
        /// <summary>The residual function failed at the first evaluation.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        public static SolverFailType First_res_fail => _unique_First_res_fail;
        /// <summary>Illegal input.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
        public static SolverFailType Ill_input => _unique_Ill_input;
        /// <summary>An iteration limit was exceeded.</summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
        public static SolverFailType Too_many_iterations => _unique_Too_many_iterations;

        /// <summary>
        /// Returns the raw tag, for example 3 for Conv_fail, matching Tags.Conv_fail.
        /// </summary>
        public int Tag => _tag;

        /// <summary>
        /// Each Is property compares the tag with one constant, so for any named case exactly one
        /// of them is true.
        /// </summary>
        public bool IsToo_much_work => _tag == 0;
        public bool IsToo_much_acc => _tag == 1;
        public bool IsErr_fail => _tag == 2;
        public bool IsConv_fail => _tag == 3;
        public bool IsLsetup_fail => _tag == 4;
        public bool IsLsolve_fail => _tag == 5;
        public bool IsRes_fail => _tag == 6;
        public bool IsRep_res_err => _tag == 7;
        public bool IsRtfunc_fail => _tag == 8;
        public bool IsFirst_res_fail => _tag == 9;
        public bool IsIll_input => _tag == 10;
        public bool IsToo_many_iterations => _tag == 11;

        /// <summary>
        /// Tags without a name fall to the last arm and print "?".
        /// </summary>
        public override string ToString() => _tag switch
        {
            0 => "Too_much_work",
            1 => "Too_much_acc",
            2 => "Err_fail",
            3 => "Conv_fail",
            4 => "Lsetup_fail",
            5 => "Lsolve_fail",
            6 => "Res_fail",
            7 => "Rep_res_err",
            8 => "Rtfunc_fail",
            9 => "First_res_fail",
            10 => "Ill_input",
            11 => "Too_many_iterations",
            _ => "?"
        };

        /// <summary>
        /// A null argument gives false. Otherwise only the tags are compared.
        /// </summary>
        public bool Equals(SolverFailType obj) => obj is not null && _tag == obj._tag;

        public override bool Equals(object obj) => Equals(obj as SolverFailType);

        /// <summary>
        /// The comparer is not used, and an object of another type becomes null through the cast,
        /// which gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SolverFailType);

        /// <summary>
        /// The hash is the tag itself, so equal values hash alike and the twelve named cases all
        /// hash differently.
        /// </summary>
        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;

        /// <summary>
        /// Null sorts before every instance because the method returns 1. Otherwise the tags
        /// decide, for example Err_fail (2) against Ill_input (10) gives a negative result.
        /// </summary>
        public int CompareTo(SolverFailType obj) => obj is null ? 1 : _tag.CompareTo(obj._tag);

        /// <summary>
        /// An object of another type turns into null through the cast and yields 1 instead of
        /// throwing.
        /// </summary>
        public int CompareTo(object obj) => CompareTo(obj as SolverFailType);

        /// <summary>
        /// The comparer argument is ignored. Ordering is by tag exactly as in the typed overload.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as SolverFailType);
    }
}
