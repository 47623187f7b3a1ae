using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// State of the search for zero crossings of the root functions g(t, y, y') over the last
    /// step (IDARcheck1/2/3 and IDARootfind in IDAModule).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public class RootFindProblem : IEquatable<RootFindProblem>, IStructuralEquatable
    {
        /// <summary>The root functions.</summary>
        internal FunZeroCrossingDelegate gfun;
        /// <summary>Number of root functions.</summary>
        internal int nrtfn;
        /// <summary>Per function, 0 no root, +1 rising, -1 falling through zero at the root found.</summary>
        internal int[] iroots;
        /// <summary>g at tlo.</summary>
        internal double[] glo;
        /// <summary>g at thi.</summary>
        internal double[] ghi;
        /// <summary>g at trout.</summary>
        internal double[] grout;
        /// <summary>Near end of the search interval.</summary>
        internal double tlo;
        /// <summary>Far end of the search interval.</summary>
        internal double thi;
        /// <summary>The root found.</summary>
        internal double trout;
        /// <summary>Tolerance on the root location.</summary>
        internal double ttol;
        /// <summary>The last return was at a root.</summary>
        internal bool irfnd;
        /// <summary>Evaluations of g.</summary>
        internal Counter nge;
        /// <summary>Number of roots returned.</summary>
        internal Counter nroots;
        /// <summary>Some g was exactly zero at the start, so tlo was moved past it.</summary>
        internal bool zeroAtStart;

        public RootFindProblem(FunZeroCrossingDelegate gfun, int nrtfn)
        {
            this.gfun = gfun;
            this.nrtfn = nrtfn;
            iroots = new int[nrtfn];
            glo = new double[nrtfn];
            ghi = new double[nrtfn];
            grout = new double[nrtfn];
        }

        public bool Equals(RootFindProblem obj) => obj is not null && RootFindProblemHelpers.StructurallyEquals(this, obj, null);

        public override bool Equals(object obj) => Equals(obj as RootFindProblem);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is RootFindProblem o && RootFindProblemHelpers.EqualsWithComparer(this, o, comp, null);

        public override int GetHashCode() => RootFindProblemHelpers.ComputeHash(LanguagePrimitives.GenericEqualityComparer, this, null);

        public int GetHashCode(IEqualityComparer comp) => RootFindProblemHelpers.ComputeHash(comp, this, null);
    }
}
