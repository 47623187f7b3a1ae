using System;

namespace Tortaria.Common.Linalg
{
    /// <summary>
    /// A square n x n matrix stored column by column in one array: element (i, j), 0-based, is
    /// data[j * n + i]. The array passed in is wrapped, not copied, so a factorization overwrites it.
    /// </summary>
    [Serializable]
    public class DenseMat
    {
        /// <summary>The column-major data, n * n values.</summary>
        public double[] data;
        /// <summary>The order n of the matrix (rows = columns = ldim).</summary>
        public int n;

        public DenseMat(double[] a, int n)
        {
            if (a.Length < n * n)
                throw new ArgumentException("the data array is shorter than n * n", "a");
            this.data = a;
            this.n = n;
        }
    }

    /// <summary>
    /// Dense LU factorization with partial (row) pivoting and the matching solve, done column by
    /// column in the same operation order as the SUNDIALS dense routines, so that the results agree
    /// bit for bit with BandMatModule on a full band.
    /// </summary>
    public static class DenseMatModule
    {
        /// <summary>
        /// Factors A = P * L * U in place: U on and above the diagonal, the multipliers of L (unit
        /// diagonal) below it. p[k] receives the row swapped with row k at step k. Returns 0 on
        /// success, otherwise the 1-based column k at which the pivot U(k,k) is exactly zero
        /// (the factorization stops there).
        /// </summary>
        public static int GETRF(DenseMat A, int[] p)
        {
            double[] a = A.data;
            int n = A.n;
            for (int k = 0; k < n; k++)
            {
                int ck = k * n;
                // find l = pivot row number
                int l = k;
                for (int i = k + 1; i < n; i++)
                    if (Math.Abs(a[ck + i]) > Math.Abs(a[ck + l])) l = i;
                p[k] = l;
                // check for zero pivot element
                if (a[ck + l] == 0.0) return k + 1;
                // swap a(k, 0:n-1) and a(l, 0:n-1) if necessary
                if (l != k)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double temp = a[j * n + l];
                        a[j * n + l] = a[j * n + k];
                        a[j * n + k] = temp;
                    }
                }
                // store the multipliers a(i,k)/a(k,k) below the diagonal
                double mult = 1.0 / a[ck + k];
                for (int i = k + 1; i < n; i++) a[ck + i] *= mult;
                // row_i = row_i - a(i,k) * row_k, one column j at a time
                for (int j = k + 1; j < n; j++)
                {
                    int cj = j * n;
                    double a_kj = a[cj + k];
                    if (a_kj != 0.0)
                    {
                        for (int i = k + 1; i < n; i++)
                            a[cj + i] -= a_kj * a[ck + i];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Solves A * x = b with the factors and pivots left by GETRF; b is overwritten by x.
        /// </summary>
        public static void GETRS(DenseMat A, int[] p, double[] b)
        {
            double[] a = A.data;
            int n = A.n;
            // permute b, based on the pivot information in p
            for (int k = 0; k < n; k++)
            {
                int pk = p[k];
                if (pk != k)
                {
                    double tmp = b[k];
                    b[k] = b[pk];
                    b[pk] = tmp;
                }
            }
            // solve L y = b, y stored in b
            for (int k = 0; k < n - 1; k++)
            {
                int ck = k * n;
                for (int i = k + 1; i < n; i++) b[i] -= a[ck + i] * b[k];
            }
            // solve U x = y, x stored in b
            for (int k = n - 1; k > 0; k--)
            {
                int ck = k * n;
                b[k] /= a[ck + k];
                for (int i = 0; i < k; i++) b[i] -= a[ck + i] * b[k];
            }
            b[0] /= a[0];
        }
    }
}
