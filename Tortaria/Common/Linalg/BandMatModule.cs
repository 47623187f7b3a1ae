using System;
using Tortaria.Solvers;

namespace Tortaria.Common.Linalg
{
    /// <summary>
    /// Band LU factorization with partial pivoting and the matching solve, in the SUNDIALS band
    /// order of operations. On a full band (ml = mu = smu = n - 1) every value computed is the same
    /// as DenseMatModule's, bit for bit.
    /// </summary>
    public static class BandMatModule
    {
        /// <summary>
        /// A zero n x n band matrix with lower half-bandwidth ml, upper half-bandwidth mu and storage
        /// upper half-bandwidth smu (use smu = min(n - 1, mu + ml) when the matrix is to be factored).
        /// </summary>
        public static BandMat create(int n, int ml, int mu, int smu)
        {
            int ldim = smu + ml + 1;
            return new BandMat(new double[n * ldim], n, n, ldim, mu, ml, smu, n * ldim);
        }

        /// <summary>
        /// Factors A = P * L * U in place. The multipliers are stored negated below the diagonal,
        /// U in the upper smu diagonals; p[k] is the row swapped with row k at step k. Returns 0 on
        /// success, otherwise the 1-based index k of the first exactly zero pivot U(k,k).
        /// </summary>
        public static int GBTRF(BandMat A, int[] p)
        {
            double[] a = A.data;
            int n = A.N, mu = A.mu, ml = A.ml, smu = A.s_mu, ldim = A.ldim;
            // zero out the first smu - mu rows of each column (room for the fill-in)
            int numRows = smu - mu;
            if (numRows > 0)
                for (int c = 0; c < n; c++)
                    for (int r = 0; r < numRows; r++) a[c * ldim + r] = 0.0;

            for (int k = 0; k < n - 1; k++)
            {
                int colK = k * ldim;
                int diagK = colK + smu;
                int lastRowK = Math.Min(n - 1, k + ml);
                // find l = pivot row number
                int l = k;
                double max = Math.Abs(a[diagK]);
                for (int i = k + 1; i <= lastRowK; i++)
                {
                    if (Math.Abs(a[diagK + i - k]) > max)
                    {
                        l = i;
                        max = Math.Abs(a[diagK + i - k]);
                    }
                }
                int storageL = colK + l - k + smu;
                p[k] = l;
                // check for zero pivot element
                if (a[storageL] == 0.0) return k + 1;
                // swap a(l,k) and a(k,k) if necessary
                bool swap = l != k;
                if (swap)
                {
                    double temp = a[storageL];
                    a[storageL] = a[diagK];
                    a[diagK] = temp;
                }
                // scale the elements below the diagonal by -1 / a(k,k): the negated multipliers
                double mult = -1.0 / a[diagK];
                for (int i = k + 1; i <= lastRowK; i++) a[diagK + i - k] *= mult;
                // row_i = row_i - [a(i,k)/a(k,k)] row_k, one column j = k+1 .. min(k+smu, n-1) at a time
                int lastColK = Math.Min(k + smu, n - 1);
                for (int j = k + 1; j <= lastColK; j++)
                {
                    int colJ = j * ldim;
                    int sl = colJ + l - j + smu;
                    int sk = colJ + k - j + smu;
                    double a_kj = a[sl];
                    // swap a(k,j) and a(l,j) if l != k
                    if (swap)
                    {
                        a[sl] = a[sk];
                        a[sk] = a_kj;
                    }
                    if (a_kj != 0.0)
                    {
                        for (int i = k + 1, kp = diagK + 1, jp = sk + 1; i <= lastRowK; i++, kp++, jp++)
                            a[jp] += a_kj * a[kp];
                    }
                }
            }
            // the last pivot row is n - 1; check it for zero
            if (n > 0)
            {
                p[n - 1] = n - 1;
                if (a[(n - 1) * ldim + smu] == 0.0) return n;
            }
            return 0;
        }

        /// <summary>
        /// Solves A * x = b with the factors and pivots left by GBTRF; b is overwritten by x.
        /// </summary>
        public static void GBTRS(BandMat A, int[] p, double[] b)
        {
            double[] a = A.data;
            int n = A.N, ml = A.ml, smu = A.s_mu, ldim = A.ldim;
            // solve L y = P b, y stored in b
            for (int k = 0; k < n - 1; k++)
            {
                int l = p[k];
                double mult = b[l];
                if (l != k)
                {
                    b[l] = b[k];
                    b[k] = mult;
                }
                int diagK = k * ldim + smu;
                int lastRowK = Math.Min(n - 1, k + ml);
                for (int i = k + 1; i <= lastRowK; i++) b[i] += mult * a[diagK + i - k];
            }
            // solve U x = y, x stored in b
            for (int k = n - 1; k >= 0; k--)
            {
                int diagK = k * ldim + smu;
                int firstRowK = Math.Max(0, k - smu);
                b[k] /= a[diagK];
                double mult = -b[k];
                for (int i = firstRowK; i <= k - 1; i++) b[i] += mult * a[diagK + i - k];
            }
        }
    }
}
