using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A banded n x n matrix in the SUNDIALS band layout. Each column holds ldim = smu + ml + 1
    /// values: element (i, j), 0-based, is at np[j * ldim + i - j + smu] for max(0, j - smu) &lt;= i
    /// &lt;= min(n - 1, j + ml). The top smu - mu rows of every column are room for the fill-in of
    /// the LU factorization (BandMatModule.GBTRF). Equality, hash and order are those of
    /// BandMatOrdering.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BandMat : IEquatable<BandMat>, IStructuralEquatable, IComparable<BandMat>, IComparable, IStructuralComparable
    {
        /// <summary>data: N columns of ldim values each</summary>
        public double[] np;
        /// <summary>M: number of rows</summary>
        public int nq;
        /// <summary>N: number of columns</summary>
        public int nr;
        /// <summary>ldim: column stride, smu + ml + 1</summary>
        public int nt;
        /// <summary>mu: upper half-bandwidth</summary>
        public int nu;
        /// <summary>ml: lower half-bandwidth</summary>
        public int nv;
        /// <summary>s_mu: storage upper half-bandwidth, mu plus the room for fill-in</summary>
        public int nw;
        /// <summary>ldata: length of np, N * ldim</summary>
        public int nx;

        public BandMat(double[] np, int nq, int nr, int nt, int nu, int nv, int nw, int nx)
        {
            this.np = np; this.nq = nq; this.nr = nr; this.nt = nt;
            this.nu = nu; this.nv = nv; this.nw = nw; this.nx = nx;
        }

        public bool Equals(object obj, IEqualityComparer comp) => BandMatOrdering.IsSameExtents(this, obj, comp, null);

        public bool Equals(BandMat obj) => BandMatOrdering.IsSameExtents(this, obj, LanguagePrimitives.GenericEqualityComparer, null);

        public override bool Equals(object obj) => BandMatOrdering.IsSameExtents(this, obj, LanguagePrimitives.GenericEqualityComparer, null);

        public int GetHashCode(IEqualityComparer comp) => BandMatOrdering.GetExtentsHashCode(comp, this, null);

        public override int GetHashCode() => BandMatOrdering.GetExtentsHashCode(LanguagePrimitives.GenericEqualityComparer, this, null);

        public int CompareTo(BandMat obj)
        {
            if (obj == null) return 1;
            int n = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, this.np, obj.np);
            if (n != 0) return n;
            return BandMatOrdering.CompareLeadingExtents(this, obj, null);
        }

        public int CompareTo(object obj) => CompareTo((BandMat)obj);

        public int CompareTo(object obj, IComparer comp)
        {
            BandMat other = (BandMat)obj;
            if (other == null) return 1;
            int n = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.np, other.np);
            if (n < 0) return n;
            return BandMatOrdering.CompareLeadingThenTrailing(this, other, n, null);
        }
    }
}
