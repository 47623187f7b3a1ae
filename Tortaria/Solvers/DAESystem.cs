using System;
using Tortaria.Common.Linalg;
using Microsoft.FSharp.Core;


namespace Tortaria.Solvers
{
    public partial class DAESystem
    {
        /// <summary>
        /// Solves A * x = b in place: on return b holds x. A is read as an n x n column-major array,
        /// so A[(j-1)*n + (i-1)] is row i, column j (1-based). The system is solved twice, banded
        /// and dense, and an exception is thrown if the two results are not exactly equal.
        /// </summary>
        public static void SolveLinearSystem(double[] A, double[] b, int n, int id)
        {
            // solve A * x = b
            double[] b1 = (double[])b.Clone();
            // Lower and upper bandwidths of n - 1 make the band cover the whole matrix, so any
            // dense A fits into the band storage.
            int nMl = n - 1;
            int nMu = n - 1;
            int ldab = n - 1;
            // The storage row length used below is ldab + n, for example 2 * 3 - 1 = 5 for n = 3.
            BandMat mat = BandMatModule.create(n, nMl, nMu, ldab);
            double[] a = mat.data;
            for (int ii = 1; ii != n + 1; ++ii)
            {
                for (int jj = 1; jj != n + 1; ++jj)
                {
                    // Maps row jj, column ii of A into band storage at offset (ii-1)*(ldab+n) +
                    // ldab + (jj-ii). For n = 3, the diagonal element (2,2) lands at 5 + 2 = 7.
                    a[(ii-1) * (ldab + n) + jj + ldab - ii] = A[jj + (ii-1) * n - 1];
                }
            }
            int[] ipiv = new int[n];
            int INFbanded = BandMatModule.GBTRF(mat, ipiv);
            // A nonzero result from GBTRF is reported as the row of the zero pivot, and the
            // right-hand side is left unchanged.
            if (0 != INFbanded)
            {
                throw new Exception(String.Format("Error sovling linear system of equations (no. {0}) [BandMatrix.GBTRF failed: zero pivot element in row k = {1} (Matrix is singular).]", id, INFbanded));
            }
            else
            {
                BandMatModule.GBTRS(mat, ipiv, b1);
                // check with dense matrices:
                double[] b3 = (double[])b.Clone();
                DenseMat denseM = new DenseMat(A, n);
                int[] ipiv2 = new int[n];
                int INFdense = DenseMatModule.GETRF(denseM, ipiv2);
                if (0 != INFdense)
                {
                    throw new Exception(String.Format("Error sovling linear system of equations (no. {0}) [DenseMatrix.GETRF failed: element  U(i,i) is exactly zero (The factorization has been completed, but the factor U is exactly singular, and division by zero will occur if it is used to solve a system of equations.).]", id));
                }
                else
                {
                    DenseMatModule.GETRS(denseM, ipiv2, b3);
                    // The results are compared for exact equality with no tolerance, so any
                    // rounding difference between the two factorizations raises an exception.
                    if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(b1, b3))
                    {
                        throw new System.Exception("b1 and b2 differs");
                    }
                    // b is written only after both solves agree, so on any exception the caller's
                    // b is left as it was.
                    Buffer.BlockCopy(b1, 0, b, 0, b1.Length * sizeof(double));
                }
            }
        }

        // return 0 if fast method OK
        public static int SolveLinearSystemMixed(double[] A, double[] b, int n, int id)
        {
            // ret1 and ret2 hold the band and dense status codes, where 0 means success and any
            // other value is the factorization's info code.
            int ret1, ret2;
            double[] b1 = (double[])b.Clone();

            // the band matrices
            int nMl = n - 1;
            int nMu = n - 1;
            int ldab = n - 1;
            BandMat mat = BandMatModule.create(n, nMl, nMu, ldab);
            double[] a = mat.data;
            for (int ii = 1; ii != n + 1; ++ii)
            {
                for (int jj = 1; jj != n + 1; ++jj)
                {
                    a[(ii - 1) * (ldab + n) + jj + ldab - ii] = A[jj + (ii - 1) * n - 1];
                }
            }
            int[] ipiv = new int[n];
            int INFbanded = BandMatModule.GBTRF(mat, ipiv);
            // On a band failure b1 keeps the original right-hand side and the method carries on,
            // unlike SolveLinearSystem, which throws.
            if (0 == INFbanded)
            {
                BandMatModule.GBTRS(mat, ipiv, b1);
                ret1 = 0;
            }
            else
            {
                ret1 = INFbanded;
            }

            // the dense matrices
            double[] b3 = (double[])b.Clone();
            DenseMat denseM = new DenseMat(A, n);
            int[] ipiv2 = new int[n];
            int INFdense = DenseMatModule.GETRF(denseM, ipiv2);
            if (0 == INFdense)
            {
                DenseMatModule.GETRS(denseM, ipiv2, b3);
                ret2 = 0;
            }
            else
            {
                ret2 = INFdense;
            }
            // If both factorizations fail, b1 and b3 are both unmodified copies of b and still
            // compare equal, so this check passes and the nonzero code is returned.
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(b1, b3))
            {
                throw new System.Exception("b1 and b2 differs");
            }
            if (ret1 != ret2)
            {
                throw new System.Exception("ret1 and ret2 differs");
            }

            // b is overwritten with the band result; if both solves failed, this leaves b
            // unchanged.
            Buffer.BlockCopy(b1, 0, b, 0, b1.Length * sizeof(double));

            return ret1;
        }
    }
}
