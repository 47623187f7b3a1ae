using System;

namespace Tortaria.Solvers
{
    public static partial class IDAModule
    {
        internal const int RTFOUND = 1;
        internal const int CLOSERT = 3;

        static void call_g(IDA ida, double t, double[] y, double[] yp, double[] gout)
        {
            RootFindProblem r = ida.rootProblem;
            r.nge.n++;
            try
            {
                r.gfun.Invoke(new Tuple<double, double[], double[], double[]>(t, y, yp, gout));
            }
            catch (SolverFailure)
            {
                throw;
            }
            catch (Exception e)
            {
                fail(SolverFailType.Rtfunc_fail, "IDAModule.rootfind", "At t = " + t + ", the root function failed with:\n " + SolverUtils.get_exn_message(e));
            }
        }

        /// <summary>
        /// At the start (IDARcheck1, y' still unscaled in phi[1]): g at t0 into glo. A g that is
        /// exactly zero at t0 is not a root; the search then starts a little later, at t0 + h/10
        /// (at least ttol).
        /// </summary>
        internal static void rcheck1(IDA ida)
        {
            RootFindProblem r = ida.rootProblem;
            Array.Clear(r.iroots, 0, r.nrtfn);
            r.tlo = ida.tn;
            r.ttol = (Math.Abs(ida.tn) + Math.Abs(ida.hh)) * UR * 100.0;
            r.zeroAtStart = false;
            call_g(ida, r.tlo, ida.phi[0], ida.phi[1], r.glo);
            if (Array.IndexOf(r.glo, 0.0) < 0) return;
            double smallh = Math.Max(r.ttol / Math.Abs(ida.hh), 0.1) * ida.hh;
            r.tlo += smallh;
            double[] y0 = ida.phi[0], yp0 = ida.phi[1], yy = ida.yy;
            for (int i = 0; i < yy.Length; i++) yy[i] = y0[i] + smallh * yp0[i];
            call_g(ida, r.tlo, yy, yp0, r.glo);
            r.zeroAtStart = true;
        }

        /// <summary>
        /// On the call after a root return (IDARcheck2): when g is still zero at the root, checks
        /// g a little past it; a zero there too is a root very near the last one.
        /// </summary>
        internal static int rcheck2(IDA ida)
        {
            RootFindProblem r = ida.rootProblem;
            if (!r.irfnd) return SUCCESS;
            double[] yy = ida.yy, yp = ida.yp;
            get_solution(ida, r.tlo, yy, yp);
            call_g(ida, r.tlo, yy, yp, r.glo);
            Array.Clear(r.iroots, 0, r.nrtfn);
            bool zroot = false;
            for (int i = 0; i < r.nrtfn; i++)
                if (r.glo[i] == 0.0) { zroot = true; r.iroots[i] = 1; }
            if (!zroot) return SUCCESS;
            r.ttol = (Math.Abs(ida.tn) + Math.Abs(ida.hh)) * UR * 100.0;
            double smallh = ida.hh > 0.0 ? r.ttol : -r.ttol;
            r.tlo += smallh;
            if ((r.tlo - ida.tn) * ida.hh >= 0.0)
            {
                double hratio = smallh / ida.hh;
                for (int i = 0; i < yy.Length; i++) yy[i] += hratio * ida.phi[1][i];
            }
            else
            {
                get_solution(ida, r.tlo, yy, yp);
            }
            call_g(ida, r.tlo, yy, yp, r.glo);
            zroot = false;
            for (int i = 0; i < r.nrtfn; i++)
            {
                if (r.glo[i] == 0.0)
                {
                    if (r.iroots[i] == 1) return CLOSERT;
                    zroot = true;
                    r.iroots[i] = 1;
                }
            }
            return zroot ? RTFOUND : SUCCESS;
        }

        /// <summary>
        /// After a step (IDARcheck3): searches (tlo, thi] for a zero crossing, with thi = tn or
        /// tout, whichever comes first; the searched interval's end becomes the next tlo.
        /// </summary>
        internal static int rcheck3(IDA ida)
        {
            RootFindProblem r = ida.rootProblem;
            r.thi = (ida.toutc - ida.tn) * ida.hh >= 0.0 ? ida.tn : ida.toutc;
            double[] yy = ida.yy, yp = ida.yp;
            get_solution(ida, r.thi, yy, yp);
            call_g(ida, r.thi, yy, yp, r.ghi);
            r.ttol = (Math.Abs(ida.tn) + Math.Abs(ida.hh)) * UR * 100.0;
            int ier = rootfind(ida);
            r.tlo = r.trout;
            Array.Copy(r.grout, r.glo, r.nrtfn);
            return ier;
        }

        /// <summary>
        /// Locates the first zero crossing in (tlo, thi] by the Illinois variant of the secant
        /// method (IDARootfind), to within ttol. Returns RTFOUND with the root trout, the
        /// function values grout and the crossing directions in iroots, or SUCCESS.
        /// </summary>
        internal static int rootfind(IDA ida)
        {
            RootFindProblem r = ida.rootProblem;
            int nrtfn = r.nrtfn;
            double[] glo = r.glo, ghi = r.ghi, grout = r.grout;
            int imax = 0;
            bool zroot = false, sgnchg = false;
            double maxfrac = 0.0;
            for (int i = 0; i < nrtfn; i++)
            {
                if (ghi[i] == 0.0) zroot = true;
                else if (glo[i] * ghi[i] < 0.0)
                {
                    double gfrac = Math.Abs(ghi[i] / (ghi[i] - glo[i]));
                    if (gfrac > maxfrac) { sgnchg = true; maxfrac = gfrac; imax = i; }
                }
            }
            if (!sgnchg)
            {
                r.trout = r.thi;
                Array.Copy(ghi, grout, nrtfn);
                if (!zroot) return SUCCESS;
                for (int i = 0; i < nrtfn; i++) r.iroots[i] = ghi[i] == 0.0 ? (glo[i] > 0.0 ? -1 : 1) : 0;
                return RTFOUND;
            }
            double alpha = 1.0;
            int side = 0, sideprev = -1;
            double ttol = r.ttol;
            double[] yy = ida.yy, yp = ida.yp;
            while (true)
            {
                // alpha = 1 gives the secant point; after two passes on the same side it is
                // doubled (high side) or halved (low side) to pull tmid towards the other end.
                if (sideprev == side) alpha = side == 2 ? alpha * 2.0 : alpha * 0.5;
                else alpha = 1.0;
                double tlo = r.tlo, thi = r.thi;
                double tmid = thi - (thi - tlo) * ghi[imax] / (ghi[imax] - alpha * glo[imax]);
                if (Math.Abs(tmid - tlo) < 0.5 * ttol)
                {
                    double fracint = Math.Abs(thi - tlo) / ttol;
                    double fracsub = fracint > 5.0 ? 0.1 : 0.5 / fracint;
                    tmid = tlo + fracsub * (thi - tlo);
                }
                if (Math.Abs(thi - tmid) < 0.5 * ttol)
                {
                    double fracint = Math.Abs(thi - tlo) / ttol;
                    double fracsub = fracint > 5.0 ? 0.1 : 0.5 / fracint;
                    tmid = thi - fracsub * (thi - tlo);
                }
                get_solution(ida, tmid, yy, yp);
                call_g(ida, tmid, yy, yp, grout);
                maxfrac = 0.0;
                zroot = false;
                sgnchg = false;
                sideprev = side;
                for (int i = 0; i < nrtfn; i++)
                {
                    if (grout[i] == 0.0) zroot = true;
                    else if (glo[i] * grout[i] < 0.0)
                    {
                        double gfrac = Math.Abs(grout[i] / (grout[i] - glo[i]));
                        if (gfrac > maxfrac) { sgnchg = true; maxfrac = gfrac; imax = i; }
                    }
                }
                if (sgnchg)
                {
                    // The sign change is in (tlo, tmid).
                    r.thi = tmid;
                    Array.Copy(grout, ghi, nrtfn);
                    side = 1;
                    if (Math.Abs(r.thi - r.tlo) <= ttol) break;
                    continue;
                }
                if (zroot)
                {
                    r.thi = tmid;
                    Array.Copy(grout, ghi, nrtfn);
                    break;
                }
                // The sign change is in (tmid, thi).
                r.tlo = tmid;
                Array.Copy(grout, glo, nrtfn);
                side = 2;
                if (Math.Abs(r.thi - r.tlo) <= ttol) break;
            }
            r.trout = r.thi;
            for (int i = 0; i < nrtfn; i++)
            {
                grout[i] = ghi[i];
                r.iroots[i] = (ghi[i] == 0.0 || glo[i] * ghi[i] < 0.0) ? (glo[i] > 0.0 ? -1 : 1) : 0;
            }
            return RTFOUND;
        }
    }
}
