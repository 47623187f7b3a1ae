using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Solver for the strong components (algebraic loops) of a model: the MINPACK hybrid method of
    /// Powell (hybrd) with its helpers fdjac1, qrfac, qform, dogleg, r1updt, r1mpyq and enorm.
    /// Index conventions follow MINPACK: r holds the upper triangle by rows, packed.
    /// </summary>
    public static class SimulationStrongComponent
    {
        const double p1 = 0.1, p5 = 0.5, p001 = 0.001, p0001 = 0.0001;
        const double epsmch = Constants.UNIT_ROUNDOFF;

        /// <summary>
        /// Finds a zero of the n functions in fcn (fcn(n, x, fvec, iflag) fills fvec; a negative
        /// return value stops the solver) starting from x, which on return holds the final estimate
        /// and fvec the functions there. Returns (info, nfev): info 0 improper input, 1 the relative
        /// error between two consecutive iterates is at most xtol, 2 maxfev calls reached, 3 xtol
        /// too small, 4 no progress over the last five Jacobian evaluations, 5 no progress over the
        /// last ten iterations; a negative info is fcn's stop value.
        /// </summary>
        public static Tuple<int, int> hybrd(NonlinsysResidualDelegate fcn, int n, double[] x, double[] fvec, double xtol, int maxfev, int ml, int mu, double epsfcn, double[] diag, int mode, double factor, int nprint, double[,] fjac, int ldfjac, double[] r, int lr, double[] qtf, double[] wa1, double[] wa2, double[] wa3, double[] wa4)
        {
            int info = 0, iflag = 0, nfev = 0;
            if (n <= 0 || xtol < 0.0 || maxfev <= 0 || ml < 0 || mu < 0 || factor <= 0.0 || ldfjac < n || lr < n * (n + 1) / 2)
                return Tuple.Create(info, nfev);
            if (mode == 2)
                for (int j = 0; j < n; j++)
                    if (diag[j] <= 0.0) return Tuple.Create(info, nfev);

            // evaluate the function at the starting point and calculate its norm
            iflag = fcn(n, x, fvec, 1);
            nfev = 1;
            if (iflag < 0) return Tuple.Create(iflag, nfev);
            double fnorm = enorm(n, fvec, 0);

            int msum = Math.Min(ml + mu + 1, n);
            int iter = 1, ncsuc = 0, ncfail = 0, nslow1 = 0, nslow2 = 0;
            double delta = 0.0, xnorm = 0.0;
            bool sing;

            // outer loop: a new Jacobian
            while (true)
            {
                bool jeval = true;
                iflag = fdjac1(fcn, n, x, fvec, fjac, ml, mu, epsfcn, wa1, wa2);
                nfev += msum;
                if (iflag < 0) break;

                // QR factorization of the Jacobian
                qrfac(n, n, fjac, wa1, wa2, wa3);

                // on the first iteration, with mode 1, scale by the norms of the Jacobian's columns;
                // then calculate the scaled norm of x and the initial step bound delta
                if (iter == 1)
                {
                    if (mode != 2)
                        for (int j = 0; j < n; j++)
                            diag[j] = wa2[j] == 0.0 ? 1.0 : wa2[j];
                    for (int j = 0; j < n; j++) wa3[j] = diag[j] * x[j];
                    xnorm = enorm(n, wa3, 0);
                    delta = factor * xnorm;
                    if (delta == 0.0) delta = factor;
                }

                // form (Q transpose) * fvec in qtf
                for (int i = 0; i < n; i++) qtf[i] = fvec[i];
                for (int j = 0; j < n; j++)
                {
                    if (fjac[j, j] != 0.0)
                    {
                        double sum = 0.0;
                        for (int i = j; i < n; i++) sum += fjac[i, j] * qtf[i];
                        double temp = -sum / fjac[j, j];
                        for (int i = j; i < n; i++) qtf[i] += fjac[i, j] * temp;
                    }
                }

                // copy the triangular factor into r
                sing = false;
                for (int j = 0; j < n; j++)
                {
                    int l = j;
                    for (int i = 0; i < j; i++)
                    {
                        r[l] = fjac[i, j];
                        l += n - i - 1;
                    }
                    r[l] = wa1[j];
                    if (wa1[j] == 0.0) sing = true;
                }

                // accumulate the orthogonal factor in fjac
                qform(n, n, fjac, wa1);

                // rescale if necessary
                if (mode != 2)
                    for (int j = 0; j < n; j++) diag[j] = Math.Max(diag[j], wa2[j]);

                // inner loop: rank-one updates of the Jacobian
                while (true)
                {
                    if (nprint > 0)
                    {
                        iflag = 0;
                        if ((iter - 1) % nprint == 0) iflag = fcn(n, x, fvec, 0);
                        if (iflag < 0) goto TERMINATE;
                    }

                    // determine the direction p
                    dogleg(n, r, diag, qtf, delta, wa1, wa2, wa3);

                    // store the direction p and x + p; calculate the norm of p
                    for (int j = 0; j < n; j++)
                    {
                        wa1[j] = -wa1[j];
                        wa2[j] = x[j] + wa1[j];
                        wa3[j] = diag[j] * wa1[j];
                    }
                    double pnorm = enorm(n, wa3, 0);

                    // on the first iteration, adjust the initial step bound
                    if (iter == 1) delta = Math.Min(delta, pnorm);

                    // evaluate the function at x + p and calculate its norm
                    iflag = fcn(n, wa2, wa4, 1);
                    nfev++;
                    if (iflag < 0) goto TERMINATE;
                    double fnorm1 = enorm(n, wa4, 0);

                    // scaled actual reduction
                    double actred = -1.0;
                    if (fnorm1 < fnorm) actred = 1.0 - (fnorm1 / fnorm) * (fnorm1 / fnorm);

                    // scaled predicted reduction
                    int lr0 = 0;
                    for (int i = 0; i < n; i++)
                    {
                        double sum = 0.0;
                        for (int j = i; j < n; j++)
                        {
                            sum += r[lr0] * wa1[j];
                            lr0++;
                        }
                        wa3[i] = qtf[i] + sum;
                    }
                    double tnorm = enorm(n, wa3, 0);
                    double prered = 0.0;
                    if (tnorm < fnorm) prered = 1.0 - (tnorm / fnorm) * (tnorm / fnorm);

                    // ratio of the actual to the predicted reduction
                    double ratio = 0.0;
                    if (prered > 0.0) ratio = actred / prered;

                    // update the step bound
                    if (ratio < p1)
                    {
                        ncsuc = 0;
                        ncfail++;
                        delta = p5 * delta;
                    }
                    else
                    {
                        ncfail = 0;
                        ncsuc++;
                        if (ratio >= p5 || ncsuc > 1) delta = Math.Max(delta, pnorm / p5);
                        if (Math.Abs(ratio - 1.0) <= p1) delta = pnorm / p5;
                    }

                    // successful iteration: update x, fvec and their norms
                    if (ratio >= p0001)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            x[j] = wa2[j];
                            wa2[j] = diag[j] * x[j];
                            fvec[j] = wa4[j];
                        }
                        xnorm = enorm(n, wa2, 0);
                        fnorm = fnorm1;
                        iter++;
                    }

                    // determine the progress of the iteration
                    nslow1++;
                    if (actred >= p001) nslow1 = 0;
                    if (jeval) nslow2++;
                    if (actred >= p1) nslow2 = 0;

                    // test for convergence
                    if (delta <= xtol * xnorm || fnorm == 0.0) info = 1;
                    if (info != 0) goto TERMINATE;

                    // tests for termination and stringent tolerances
                    if (nfev >= maxfev) info = 2;
                    if (p1 * Math.Max(p1 * delta, pnorm) <= epsmch * xnorm) info = 3;
                    if (nslow2 == 5) info = 4;
                    if (nslow1 == 10) info = 5;
                    if (info != 0) goto TERMINATE;

                    // two failures in a row: recalculate the Jacobian by forward differences
                    if (ncfail == 2) break;

                    // rank-one modification of the Jacobian; update qtf if necessary
                    for (int j = 0; j < n; j++)
                    {
                        double sum = 0.0;
                        for (int i = 0; i < n; i++) sum += fjac[i, j] * wa4[i];
                        wa2[j] = (sum - wa3[j]) / pnorm;
                        wa1[j] = diag[j] * ((diag[j] * wa1[j]) / pnorm);
                        if (ratio >= p0001) qtf[j] = sum;
                    }

                    // QR factorization of the updated Jacobian
                    sing = r1updt(n, n, r, wa1, wa2, wa3);
                    r1mpyq(n, n, fjac, wa2, wa3);
                    r1mpyq1(n, qtf, wa2, wa3);

                    jeval = false;
                }
            }
        TERMINATE:
            if (iflag < 0) info = iflag;
            if (nprint > 0) fcn(n, x, fvec, 0);
            return Tuple.Create(info, nfev);
        }

        /// <summary>
        /// Forward-difference approximation of the n x n Jacobian at x into fjac; banded when
        /// ml + mu + 1 &lt; n. Returns fcn's last return value (negative means stop).
        /// </summary>
        static int fdjac1(NonlinsysResidualDelegate fcn, int n, double[] x, double[] fvec, double[,] fjac, int ml, int mu, double epsfcn, double[] wa1, double[] wa2)
        {
            double eps = Math.Sqrt(Math.Max(epsfcn, epsmch));
            int msum = ml + mu + 1;
            int iflag = 0;
            if (msum >= n)
            {
                // dense approximate Jacobian
                for (int j = 0; j < n; j++)
                {
                    double temp = x[j];
                    double h = eps * Math.Abs(temp);
                    if (h == 0.0) h = eps;
                    x[j] = temp + h;
                    iflag = fcn(n, x, wa1, 2);
                    x[j] = temp;
                    if (iflag < 0) return iflag;
                    for (int i = 0; i < n; i++) fjac[i, j] = (wa1[i] - fvec[i]) / h;
                }
            }
            else
            {
                // banded approximate Jacobian: the columns k, k + msum, ... are perturbed together
                for (int k = 0; k < msum; k++)
                {
                    for (int j = k; j < n; j += msum)
                    {
                        wa2[j] = x[j];
                        double h = eps * Math.Abs(wa2[j]);
                        if (h == 0.0) h = eps;
                        x[j] = wa2[j] + h;
                    }
                    iflag = fcn(n, x, wa1, 1);
                    if (iflag < 0)
                    {
                        for (int j = k; j < n; j += msum) x[j] = wa2[j];
                        return iflag;
                    }
                    for (int j = k; j < n; j += msum)
                    {
                        x[j] = wa2[j];
                        double h = eps * Math.Abs(wa2[j]);
                        if (h == 0.0) h = eps;
                        for (int i = 0; i < n; i++)
                        {
                            fjac[i, j] = 0.0;
                            if (i >= j - mu && i <= j + ml) fjac[i, j] = (wa1[i] - fvec[i]) / h;
                        }
                    }
                }
            }
            return iflag;
        }

        /// <summary>
        /// Householder QR factorization of the m x n matrix a, without column pivoting. On return
        /// the strict upper triangle of a holds R without its diagonal, the lower trapezoid the
        /// Householder vectors; rdiag the diagonal of R, acnorm the norms of a's columns.
        /// </summary>
        static void qrfac(int m, int n, double[,] a, double[] rdiag, double[] acnorm, double[] wa)
        {
            double[] col = new double[m];
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < m; i++) col[i] = a[i, j];
                acnorm[j] = enorm(m, col, 0);
                rdiag[j] = acnorm[j];
                wa[j] = rdiag[j];
            }
            int minmn = Math.Min(m, n);
            for (int j = 0; j < minmn; j++)
            {
                // Householder transformation reducing column j to a multiple of the j-th unit vector
                for (int i = j; i < m; i++) col[i] = a[i, j];
                double ajnorm = enorm(m - j, col, j);
                if (ajnorm != 0.0)
                {
                    if (a[j, j] < 0.0) ajnorm = -ajnorm;
                    for (int i = j; i < m; i++) a[i, j] /= ajnorm;
                    a[j, j] += 1.0;
                    // apply the transformation to the remaining columns
                    for (int k = j + 1; k < n; k++)
                    {
                        double sum = 0.0;
                        for (int i = j; i < m; i++) sum += a[i, j] * a[i, k];
                        double temp = sum / a[j, j];
                        for (int i = j; i < m; i++) a[i, k] -= temp * a[i, j];
                    }
                }
                rdiag[j] = -ajnorm;
            }
        }

        /// <summary>
        /// Accumulates the m x m orthogonal matrix Q from the factored form left by qrfac, in place.
        /// </summary>
        static void qform(int m, int n, double[,] q, double[] wa)
        {
            int minmn = Math.Min(m, n);
            // zero out the upper triangle of q in the first min(m,n) columns
            for (int j = 1; j < minmn; j++)
                for (int i = 0; i < j; i++) q[i, j] = 0.0;
            // initialize the remaining columns to those of the identity
            for (int j = n; j < m; j++)
            {
                for (int i = 0; i < m; i++) q[i, j] = 0.0;
                q[j, j] = 1.0;
            }
            // accumulate q from its factored form
            for (int l = 0; l < minmn; l++)
            {
                int k = minmn - 1 - l;
                for (int i = k; i < m; i++)
                {
                    wa[i] = q[i, k];
                    q[i, k] = 0.0;
                }
                q[k, k] = 1.0;
                if (wa[k] != 0.0)
                {
                    for (int j = k; j < m; j++)
                    {
                        double sum = 0.0;
                        for (int i = k; i < m; i++) sum += q[i, j] * wa[i];
                        double temp = sum / wa[k];
                        for (int i = k; i < m; i++) q[i, j] -= temp * wa[i];
                    }
                }
            }
        }

        /// <summary>
        /// The dogleg step x: the convex combination of the Gauss-Newton and the scaled steepest
        /// descent directions that minimizes ||(Q R) x - b|| within the bound ||D x|| &lt;= delta.
        /// r is R packed by rows, qtb = (Q transpose) b.
        /// </summary>
        static void dogleg(int n, double[] r, double[] diag, double[] qtb, double delta, double[] x, double[] wa1, double[] wa2)
        {
            // the Gauss-Newton direction
            int jj = n * (n + 1) / 2;
            for (int k = 1; k <= n; k++)
            {
                int j = n - k;
                jj -= k;
                int l = jj + 1;
                double sum = 0.0;
                for (int i = j + 1; i < n; i++)
                {
                    sum += r[l] * x[i];
                    l++;
                }
                double temp = r[jj];
                if (temp == 0.0)
                {
                    l = j;
                    for (int i = 0; i <= j; i++)
                    {
                        temp = Math.Max(temp, Math.Abs(r[l]));
                        l += n - i - 1;
                    }
                    temp = epsmch * temp;
                    if (temp == 0.0) temp = epsmch;
                }
                x[j] = (qtb[j] - sum) / temp;
            }

            // test whether the Gauss-Newton direction is acceptable
            for (int j = 0; j < n; j++)
            {
                wa1[j] = 0.0;
                wa2[j] = diag[j] * x[j];
            }
            double qnorm = enorm(n, wa2, 0);
            if (qnorm <= delta) return;

            // the scaled gradient direction
            int lg = 0;
            for (int j = 0; j < n; j++)
            {
                double temp = qtb[j];
                for (int i = j; i < n; i++)
                {
                    wa1[i] += r[lg] * temp;
                    lg++;
                }
                wa1[j] /= diag[j];
            }

            // norm of the scaled gradient; the special case of a zero gradient
            double gnorm = enorm(n, wa1, 0);
            double sgnorm = 0.0;
            double alpha = delta / qnorm;
            if (gnorm != 0.0)
            {
                // the point along the scaled gradient at which the quadratic is minimized
                for (int j = 0; j < n; j++) wa1[j] = (wa1[j] / gnorm) / diag[j];
                int l = 0;
                for (int j = 0; j < n; j++)
                {
                    double sum = 0.0;
                    for (int i = j; i < n; i++)
                    {
                        sum += r[l] * wa1[i];
                        l++;
                    }
                    wa2[j] = sum;
                }
                double temp = enorm(n, wa2, 0);
                sgnorm = (gnorm / temp) / temp;

                // test whether the scaled gradient direction is acceptable
                alpha = 0.0;
                if (sgnorm < delta)
                {
                    // the point along the dogleg at which the quadratic is minimized
                    double bnorm = enorm(n, qtb, 0);
                    double dq = delta / qnorm, sd = sgnorm / delta;
                    temp = (bnorm / gnorm) * (bnorm / qnorm) * sd;
                    temp = temp - dq * sd * sd + Math.Sqrt((temp - dq) * (temp - dq) + (1.0 - dq * dq) * (1.0 - sd * sd));
                    alpha = (dq * (1.0 - sd * sd)) / temp;
                }
            }

            // convex combination of the Gauss-Newton direction and the scaled gradient direction
            double t = (1.0 - alpha) * Math.Min(sgnorm, delta);
            for (int j = 0; j < n; j++) x[j] = t * wa1[j] + alpha * x[j];
        }

        /// <summary>
        /// Given the m x n lower trapezoidal S (packed by columns in s), u and v, computes an
        /// orthogonal Q such that (S + u v^T) Q is again lower trapezoidal, as a product of Givens
        /// rotations stored in v and w. Returns true when a diagonal element of the new S is zero.
        /// Indices inside are 1-based as in MINPACK.
        /// </summary>
        static bool r1updt(int m, int n, double[] s, double[] u, double[] v, double[] w)
        {
            const double giant = double.MaxValue;
            double cos, sin, tau, temp;
            // the diagonal element pointer
            int jj = (n * (2 * m - n + 1)) / 2 - (m - n);
            // move the nontrivial part of the last column of s into w
            int l = jj;
            for (int i = n; i <= m; i++)
            {
                w[i - 1] = s[l - 1];
                l++;
            }
            // rotate v into a multiple of the n-th unit vector, introducing a spike in w
            int nm1 = n - 1;
            for (int nmj = 1; nmj <= nm1; nmj++)
            {
                int j = n - nmj;
                jj -= m - j + 1;
                w[j - 1] = 0.0;
                if (v[j - 1] != 0.0)
                {
                    // a Givens rotation eliminating the j-th element of v
                    if (Math.Abs(v[n - 1]) < Math.Abs(v[j - 1]))
                    {
                        double cotan = v[n - 1] / v[j - 1];
                        sin = p5 / Math.Sqrt(0.25 + 0.25 * cotan * cotan);
                        cos = sin * cotan;
                        tau = 1.0;
                        if (Math.Abs(cos) * giant > 1.0) tau = 1.0 / cos;
                    }
                    else
                    {
                        double tan = v[j - 1] / v[n - 1];
                        cos = p5 / Math.Sqrt(0.25 + 0.25 * tan * tan);
                        sin = cos * tan;
                        tau = sin;
                    }
                    // apply it to v, keeping the information to recover the rotation
                    v[n - 1] = sin * v[j - 1] + cos * v[n - 1];
                    v[j - 1] = tau;
                    // apply it to s and extend the spike in w
                    l = jj;
                    for (int i = j; i <= m; i++)
                    {
                        temp = cos * s[l - 1] - sin * w[i - 1];
                        w[i - 1] = sin * s[l - 1] + cos * w[i - 1];
                        s[l - 1] = temp;
                        l++;
                    }
                }
            }
            // add the spike from the rank-one update to w
            for (int i = 1; i <= m; i++) w[i - 1] += v[n - 1] * u[i - 1];
            // eliminate the spike
            bool sing = false;
            for (int j = 1; j <= nm1; j++)
            {
                if (w[j - 1] != 0.0)
                {
                    if (Math.Abs(s[jj - 1]) < Math.Abs(w[j - 1]))
                    {
                        double cotan = s[jj - 1] / w[j - 1];
                        sin = p5 / Math.Sqrt(0.25 + 0.25 * cotan * cotan);
                        cos = sin * cotan;
                        tau = 1.0;
                        if (Math.Abs(cos) * giant > 1.0) tau = 1.0 / cos;
                    }
                    else
                    {
                        double tan = w[j - 1] / s[jj - 1];
                        cos = p5 / Math.Sqrt(0.25 + 0.25 * tan * tan);
                        sin = cos * tan;
                        tau = sin;
                    }
                    // apply it to s and reduce the spike in w
                    l = jj;
                    for (int i = j; i <= m; i++)
                    {
                        temp = cos * s[l - 1] + sin * w[i - 1];
                        w[i - 1] = -sin * s[l - 1] + cos * w[i - 1];
                        s[l - 1] = temp;
                        l++;
                    }
                    w[j - 1] = tau;
                }
                if (s[jj - 1] == 0.0) sing = true;
                jj += m - j + 1;
            }
            // move w back into the last column of s
            l = jj;
            for (int i = n; i <= m; i++)
            {
                s[l - 1] = w[i - 1];
                l++;
            }
            if (s[jj - 1] == 0.0) sing = true;
            return sing;
        }

        /// <summary>
        /// Multiplies the m x n matrix a by the orthogonal matrix given by the Givens rotations
        /// stored in v and w by r1updt: a := a * (gv_{n-1} ... gv_1) * (gw_1 ... gw_{n-1}).
        /// </summary>
        static void r1mpyq(int m, int n, double[,] a, double[] v, double[] w)
        {
            for (int nmj = 1; nmj <= n - 1; nmj++)
            {
                int j = n - 1 - nmj;
                Rotation(v[j], out double cos, out double sin);
                for (int i = 0; i < m; i++)
                {
                    double temp = cos * a[i, j] - sin * a[i, n - 1];
                    a[i, n - 1] = sin * a[i, j] + cos * a[i, n - 1];
                    a[i, j] = temp;
                }
            }
            for (int j = 0; j < n - 1; j++)
            {
                Rotation(w[j], out double cos, out double sin);
                for (int i = 0; i < m; i++)
                {
                    double temp = cos * a[i, j] + sin * a[i, n - 1];
                    a[i, n - 1] = -sin * a[i, j] + cos * a[i, n - 1];
                    a[i, j] = temp;
                }
            }
        }

        /// <summary>r1mpyq for a 1 x n matrix held in a vector.</summary>
        static void r1mpyq1(int n, double[] a, double[] v, double[] w)
        {
            var a2 = new double[1, n];
            for (int j = 0; j < n; j++) a2[0, j] = a[j];
            r1mpyq(1, n, a2, v, w);
            for (int j = 0; j < n; j++) a[j] = a2[0, j];
        }

        /// <summary>Recovers the cosine and sine of a Givens rotation from its stored form tau.</summary>
        static void Rotation(double tau, out double cos, out double sin)
        {
            if (Math.Abs(tau) > 1.0)
            {
                cos = 1.0 / tau;
                sin = Math.Sqrt(1.0 - cos * cos);
            }
            else
            {
                sin = tau;
                cos = Math.Sqrt(1.0 - sin * sin);
            }
        }

        /// <summary>
        /// The Euclidean norm of x[start .. start+n-1], summing small, intermediate and large
        /// components separately so that no square underflows or overflows.
        /// </summary>
        static double enorm(int n, double[] x, int start)
        {
            const double rdwarf = 3.834e-20, rgiant = 1.304e19;
            double s1 = 0.0, s2 = 0.0, s3 = 0.0, x1max = 0.0, x3max = 0.0;
            double agiant = rgiant / n;
            for (int i = start; i < start + n; i++)
            {
                double xabs = Math.Abs(x[i]);
                if (xabs > rdwarf && xabs < agiant)
                {
                    // sum for intermediate components
                    s2 += xabs * xabs;
                }
                else if (xabs <= rdwarf)
                {
                    // sum for small components
                    if (xabs > x3max)
                    {
                        s3 = 1.0 + s3 * (x3max / xabs) * (x3max / xabs);
                        x3max = xabs;
                    }
                    else if (xabs != 0.0)
                    {
                        s3 += (xabs / x3max) * (xabs / x3max);
                    }
                }
                else
                {
                    // sum for large components
                    if (xabs > x1max)
                    {
                        s1 = 1.0 + s1 * (x1max / xabs) * (x1max / xabs);
                        x1max = xabs;
                    }
                    else
                    {
                        s1 += (xabs / x1max) * (xabs / x1max);
                    }
                }
            }
            if (s1 != 0.0) return x1max * Math.Sqrt(s1 + (s2 / x1max) / x1max);
            if (s2 != 0.0)
            {
                double temp = s2 >= x3max ? s2 * (1.0 + (x3max / s2) * (x3max * s3)) : x3max * ((s2 / x3max) + (x3max * s3));
                return Math.Sqrt(temp);
            }
            return x3max * Math.Sqrt(s3);
        }
    }
}
