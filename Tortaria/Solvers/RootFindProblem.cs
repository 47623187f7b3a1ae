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
        /// <summary>gfun: the root functions.</summary>
        internal FunZeroCrossingDelegate ql;
        /// <summary>nrtfn: number of root functions.</summary>
        internal int qm;
        /// <summary>iroots: per function, 0 no root, +1 rising, -1 falling through zero at the root found.</summary>
        internal int[] qn;
        /// <summary>glo: g at tlo.</summary>
        internal double[] qo;
        /// <summary>ghi: g at thi.</summary>
        internal double[] qp;
        /// <summary>grout: g at trout.</summary>
        internal double[] qq;
        /// <summary>tlo: near end of the search interval.</summary>
        internal double qr;
        /// <summary>thi: far end of the search interval.</summary>
        internal double qs;
        /// <summary>trout: the root found.</summary>
        internal double qt;
        /// <summary>ttol: tolerance on the root location.</summary>
        internal double qu;
        /// <summary>irfnd: the last return was at a root.</summary>
        internal bool qv;
        /// <summary>nge: evaluations of g.</summary>
        internal Counter qw;
        /// <summary>Number of roots returned.</summary>
        internal Counter qx;
        /// <summary>Some g was exactly zero at the start, so tlo was moved past it.</summary>
        internal bool qy;

        public RootFindProblem(FunZeroCrossingDelegate gfun, int nrtfn)
        {
            ql = gfun;
            qm = nrtfn;
            qn = new int[nrtfn];
            qo = new double[nrtfn];
            qp = new double[nrtfn];
            qq = new double[nrtfn];
        }

        public bool Equals(RootFindProblem obj) => obj is not null && RootFindProblemHelpers.StructurallyEquals(this, obj, null);

        public override bool Equals(object obj) => Equals(obj as RootFindProblem);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is RootFindProblem o && RootFindProblemHelpers.EqualsWithComparer(this, o, comp, null);

        public override int GetHashCode() => RootFindProblemHelpers.ComputeHash(LanguagePrimitives.GenericEqualityComparer, this, null);

        public int GetHashCode(IEqualityComparer comp) => RootFindProblemHelpers.ComputeHash(comp, this, null);
    }
}
