using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// A banded n x n matrix in the SUNDIALS band layout. Each column holds ldim = smu + ml + 1
    /// values: element (i, j), 0-based, is at data[j * ldim + i - j + smu] for max(0, j - smu) &lt;= i
    /// &lt;= min(n - 1, j + ml). The top smu - mu rows of every column are room for the fill-in of
    /// the LU factorization (BandMatModule.GBTRF). Equality, hash and order are those of
    /// BandMatOrdering.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BandMat : IEquatable<BandMat>, IStructuralEquatable, IComparable<BandMat>, IComparable, IStructuralComparable
    {
        /// <summary>N columns of ldim values each</summary>
        public double[] data;
        /// <summary>Number of rows</summary>
        public int M;
        /// <summary>Number of columns</summary>
        public int N;
        /// <summary>Column stride, smu + ml + 1</summary>
        public int ldim;
        /// <summary>Upper half-bandwidth</summary>
        public int mu;
        /// <summary>Lower half-bandwidth</summary>
        public int ml;
        /// <summary>Storage upper half-bandwidth, mu plus the room for fill-in</summary>
        public int s_mu;
        /// <summary>Length of data, N * ldim</summary>
        public int ldata;

        public BandMat(double[] data, int M, int N, int ldim, int mu, int ml, int s_mu, int ldata)
        {
            this.data = data; this.M = M; this.N = N; this.ldim = ldim;
            this.mu = mu; this.ml = ml; this.s_mu = s_mu; this.ldata = ldata;
        }

        public bool Equals(object obj, IEqualityComparer comp) => BandMatOrdering.IsSameExtents(this, obj, comp, null);

        public bool Equals(BandMat obj) => BandMatOrdering.IsSameExtents(this, obj, LanguagePrimitives.GenericEqualityComparer, null);

        public override bool Equals(object obj) => BandMatOrdering.IsSameExtents(this, obj, LanguagePrimitives.GenericEqualityComparer, null);

        public int GetHashCode(IEqualityComparer comp) => BandMatOrdering.GetExtentsHashCode(comp, this, null);

        public override int GetHashCode() => BandMatOrdering.GetExtentsHashCode(LanguagePrimitives.GenericEqualityComparer, this, null);

        public int CompareTo(BandMat obj)
        {
            if (obj == null) return 1;
            int n = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, this.data, obj.data);
            if (n != 0) return n;
            return BandMatOrdering.CompareLeadingExtents(this, obj, null);
        }

        public int CompareTo(object obj) => CompareTo((BandMat)obj);

        public int CompareTo(object obj, IComparer comp)
        {
            BandMat other = (BandMat)obj;
            if (other == null) return 1;
            int n = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.data, other.data);
            if (n < 0) return n;
            return BandMatOrdering.CompareLeadingThenTrailing(this, other, n, null);
        }
    }
}
