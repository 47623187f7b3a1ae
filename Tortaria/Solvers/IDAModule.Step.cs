/*
 * Runs the variable-order, variable-step BDF integration. solve picks the first step size on the
 * first call, checks for roots, and loops over step until tout, tstop or a root is reached. Each
 * step attempt runs set_coeffs, then nls (predict, residual, optional linear setup, newton_iter),
 * then test_error; a failed attempt goes through restore and handle_nflag, and an accepted one
 * through complete_step. All state lives in the IDA record. set_coeffs scales phi by beta and
 * restore undoes that scaling, so every attempt must end in either acceptance or restore. Failures
 * go through fail, after current_solution has stored tn in the outputs.
 */
using System;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    public static partial class IDAModule
    {
        /// <summary>
        /// Unit roundoff. It scales every time tolerance here, typically as 100*UR*(|tn|+|hh|).
        /// </summary>
        internal const double UR = Constants.UNIT_ROUNDOFF;
        /// <summary>Largest change of cj that keeps the old Jacobian.</summary>
        internal const double XRATE = 0.25;
        /// <summary>Largest Newton convergence rate accepted.</summary>
        internal const double RATEMAX = 0.9;

        // Results of the corrector and of the error test; positive results are recoverable.
        internal const int RES_RECVR = 1;
        /// <summary>
        /// nls relies on these codes being positive: a result above 0 triggers one retry with a
        /// fresh linear setup.
        /// </summary>
        internal const int LSETUP_RECVR = 2;
        internal const int LSOLVE_RECVR = 3;
        internal const int NCONV_RECVR = 4;
        internal const int ERROR_TEST_FAIL = 5;
        // Results of the failure handling.
        internal const int PREDICT_AGAIN = 10;
        /// <summary>
        /// Negative codes are final results of handle_nflag. solve maps ERR_FAIL and REP_RES_ERR to
        /// their own failure types and reports the remaining code, CONV_FAIL, as a convergence
        /// failure.
        /// </summary>
        internal const int ERR_FAIL = -1;
        internal const int CONV_FAIL = -2;
        internal const int REP_RES_ERR = -3;
        /// <summary>
        /// Sentinel from stop_test meaning "keep stepping"; it differs from every return code solve
        /// hands back.
        /// </summary>
        internal const int CONTINUE_STEPS = 99;

        /// <summary>
        /// Integrates towards tout (IDASolve in normal mode) and returns SUCCESS with y(tout),
        /// TSTOP_RETURN with y(tstop) or ROOT_RETURN with y at a zero crossing, in yret and ypret;
        /// tret is the time reached. Throws SolverFailure when the integration fails.
        /// </summary>
        public static int solve(IDA ida, double tout, out double tret, double[] yret, double[] ypret)
        {
            const string where = "IDAModule.solve";
            // An out parameter must be set on every path, including the fail paths, so it starts
            // as the last returned time.
            tret = ida.tretlast;
            // Kept so rcheck3 can end its search interval at tout when tout lies inside the step
            // just taken.
            ida.toutc = tout;
            double[][] phi = ida.phi;
            // No step taken yet: this block runs only on the first call.
            if (ida.nst.n == 0)
            {
                initial_setup(ida);
                double tdist = Math.Abs(tout - ida.tn);
                // The relative term catches tout values that are numerically equal to t0. For
                // example, with tn = 1e6, a tout of 1e6 + 1e-12 is below 2*UR*(|tn|+|tout|), which
                // is about 4*UR*1e6, and is rejected.
                if (tdist == 0.0 || tdist < 2.0 * UR * (Math.Abs(ida.tn) + Math.Abs(tout)))
                    fail(SolverFailType.Ill_input, where, "tout too close to t0 to start integration.");
                ida.hh = ida.hin;
                // A user-given initial step must point from tn towards tout.
                if (ida.hh != 0.0 && (tout - ida.tn) * ida.hh < 0.0)
                    fail(SolverFailType.Ill_input, where, "Initial step is not towards tout.");
                if (ida.hh == 0.0)
                {
                    // Initial step: a thousandth of the distance, at most 0.5/||y'||.
                    ida.hh = 0.001 * tdist;
                    double ypnorm = wrms_norm_idmask(ida, phi[1], ida.ewt, ida.suppressalg);
                    if (ypnorm > 0.5 / ida.hh) ida.hh = 0.5 / ypnorm;
                    if (tout < ida.tn) ida.hh = -ida.hh;
                }
                // With hmax_inv = 0, rh is 0 and hh is left alone. With hmax = 0.5 and hh = 2, rh
                // = 4 and hh becomes 0.5.
                double rh = Math.Abs(ida.hh) * ida.hmax_inv;
                if (rh > 1.0) ida.hh /= rh;
                if (ida.tstopset)
                {
                    if ((ida.tstop - ida.tn) * ida.hh < 0.0)
                        fail(SolverFailType.Ill_input, where, "tstop is behind t0 in the direction of integration.");
                    // When the first step would pass tstop, it is cut to land just short of tstop,
                    // by a relative margin of 4*UR.
                    if ((ida.tn + ida.hh - ida.tstop) * ida.hh > 0.0) ida.hh = (ida.tstop - ida.tn) * (1.0 - 4.0 * UR);
                }
                ida.h0u = ida.hh;
                ida.kk = 0;
                ida.kused = 0;
                // Must run before the scaling on the next line, because rcheck1 reads phi[1] as
                // the plain y'.
                if (ida.rootProblem != null) rcheck1(ida);
                // From here on phi[1] holds h*y', the form set_coeffs, predict and get_solution
                // expect.
                NVector.inplace_scale(ida.hh, phi[1]);
                ida.epsNewt = ida.epcon;
                // A first Newton correction this small counts as converged at once (see
                // newton_iter).
                ida.toldel = 0.0001 * ida.epsNewt;
            }
            else
            {
                if (ida.rootProblem != null)
                {
                    // Runs first on later calls. After a root return it detects a root repeated at
                    // the same time (CLOSERT) or a new root just past it.
                    int ier = rcheck2(ida);
                    if (ier == CLOSERT)
                        fail(SolverFailType.Ill_input, where, "Root found at and very near t = " + ida.rootProblem.tlo + ".");
                    if (ier == RTFOUND)
                        return root_return(ida, out tret, yret, ypret);
                    // Searches the rest of the last step only when the integrator is ahead of the
                    // last returned time by more than the time fuzz, that is, when an unsearched
                    // interval (tretlast, tn] remains.
                    if (Math.Abs(ida.tn - ida.tretlast) > 100.0 * UR * (Math.Abs(ida.tn) + Math.Abs(ida.hh)))
                    {
                        if (rcheck3(ida) == RTFOUND)
                            return root_return(ida, out tret, yret, ypret);
                        // The remaining interval held no root, so the next rcheck2 has nothing to
                        // recheck.
                        ida.rootProblem.irfnd = false;
                    }
                }
                // On entry the answer may already lie within the last step; in that case it is
                // returned by interpolation without stepping.
                int istate = stop_test(ida, tout, ref tret, yret, ypret, true);
                if (istate != CONTINUE_STEPS) return istate;
            }
            // nstloc counts the steps of this call only and is compared with mxstep; a value of
            // mxstep of 0 or less means no limit.
            for (int nstloc = 0; ; )
            {
                if (ida.mxstep > 0 && nstloc >= ida.mxstep)
                {
                    current_solution(ida, out tret, yret, ypret);
                    fail(SolverFailType.Too_much_work, where, "At t = " + ida.tn + ", mxstep steps taken before reaching tout.");
                }
                if (ida.nst.n > 0)
                {
                    try
                    {
                        // The error weights are recomputed from the current y before each step
                        // after the first. A throwing efun is reported as a weight that became
                        // non-positive.
                        FSharpFunc<double[], double[]>.InvokeFast<Unit>(ida.efun, phi[0], ida.ewt);
                    }
                    catch (Exception e)
                    {
                        current_solution(ida, out tret, yret, ypret);
                        fail(SolverFailType.Ill_input, where, "At t = " + ida.tn + ", some ewt component has become <= 0.0:\n " + SolverUtils.get_exn_message(e));
                    }
                }
                // UR*||y|| > 1 means the tolerances ask for more accuracy than rounding in y
                // permits.
                if (UR * wrms_norm_idmask(ida, phi[0], ida.ewt, ida.suppressalg) > 1.0)
                {
                    if (ida.nst.n > 0) current_solution(ida, out tret, yret, ypret);
                    fail(SolverFailType.Too_much_acc, where, "At t = " + ida.tn + ", too much accuracy requested.");
                }
                int sflag;
                try
                {
                    sflag = step(ida);
                }
                catch (SolverFailure)
                {
                    // step has already run restore before rethrowing, so tn is the last accepted
                    // time when the outputs are written.
                    current_solution(ida, out tret, yret, ypret);
                    throw;
                }
                if (sflag != SUCCESS)
                {
                    current_solution(ida, out tret, yret, ypret);
                    string at = "At t = " + ida.tn + " and h = " + ida.hh;
                    if (sflag == ERR_FAIL) fail(SolverFailType.Err_fail, where, at + ", the error test failed repeatedly.");
                    if (sflag == REP_RES_ERR) fail(SolverFailType.Rep_res_err, where, at + ", the residual function failed recoverably repeatedly.");
                    fail(SolverFailType.Conv_fail, where, at + ", the corrector convergence failed repeatedly.");
                }
                nstloc++;
                // Searches the step just taken. A root found there is returned in place of
                // continuing to tout.
                if (ida.rootProblem != null && rcheck3(ida) == RTFOUND)
                    return root_return(ida, out tret, yret, ypret);
                int istate2 = stop_test(ida, tout, ref tret, yret, ypret, false);
                if (istate2 != CONTINUE_STEPS) return istate2;
            }
        }

        static int root_return(IDA ida, out double tret, double[] yret, double[] ypret)
        {
            RootFindProblem r = ida.rootProblem;
            // irfnd makes the next call start with rcheck2 at this root. tlo holds the root,
            // because rcheck3 sets it to trout.
            r.irfnd = true;
            r.nroots.n++;
            tret = ida.tretlast = r.tlo;
            get_solution(ida, tret, yret, ypret);
            return ROOT_RETURN;
        }

        static void current_solution(IDA ida, out double tret, double[] yret, double[] ypret)
        {
            tret = ida.tretlast = ida.tn;
            // Before the first step phi is not a step polynomial, so the output vectors are left
            // untouched.
            if (ida.nst.n > 0) get_solution(ida, ida.tn, yret, ypret);
        }

        /// <summary>
        /// Stop conditions of normal mode (IDAStopTest1 on entry, IDAStopTest2 after a step): tout
        /// passed or tstop reached; otherwise the next step is cut so as not to pass tstop.
        /// </summary>
        static int stop_test(IDA ida, double tout, ref double tret, double[] yret, double[] ypret, bool onEntry)
        {
            const string where = "IDAModule.solve";
            if (onEntry)
            {
                if (ida.tstopset && (ida.tn - ida.tstop) * ida.hh > 0.0)
                    fail(SolverFailType.Ill_input, where, "tstop = " + ida.tstop + " is behind current t = " + ida.tn + ".");
                // A repeated request for the last returned time is answered again by
                // interpolation, without stepping.
                if (tout == ida.tretlast)
                {
                    tret = ida.tretlast = tout;
                    get_solution(ida, tout, yret, ypret);
                    return SUCCESS;
                }
            }
            // tn has reached or passed tout in the direction of integration, so tout lies within
            // the last step and is interpolated.
            if ((ida.tn - tout) * ida.hh >= 0.0)
            {
                get_solution(ida, tout, yret, ypret);
                tret = ida.tretlast = tout;
                return SUCCESS;
            }
            if (ida.tstopset)
            {
                // tn counts as equal to tstop within the time fuzz. tstopset is then cleared, so
                // the stop applies once.
                if (Math.Abs(ida.tn - ida.tstop) <= 100.0 * UR * (Math.Abs(ida.tn) + Math.Abs(ida.hh)))
                {
                    get_solution(ida, ida.tstop, yret, ypret);
                    tret = ida.tretlast = ida.tstop;
                    ida.tstopset = false;
                    return TSTOP_RETURN;
                }
                // Trims the next step so that it ends just short of tstop.
                if ((ida.tn + ida.hh - ida.tstop) * ida.hh > 0.0) ida.hh = (ida.tstop - ida.tn) * (1.0 - 4.0 * UR);
            }
            return CONTINUE_STEPS;
        }

        /// <summary>
        /// y(t) and y'(t) by the interpolating polynomial of the last step (IDAGetSolution); t must
        /// lie within the last step, tn - hused .. tn.
        /// </summary>
        public static void get_solution(IDA ida, double t, double[] yret, double[] ypret)
        {
            double[][] phi = ida.phi;
            double[] psi = ida.psi;
            double tfuzz = 100.0 * UR * (Math.Abs(ida.tn) + Math.Abs(ida.hh));
            if (ida.hh < 0.0) tfuzz = -tfuzz;
            // The allowed range is widened by tfuzz on the old side, so a t slightly before tn -
            // hused caused by rounding is still accepted.
            double tp = ida.tn - ida.hused - tfuzz;
            if ((t - tp) * ida.hh < 0.0)
                fail(SolverFailType.Ill_input, "IDAModule.get_solution",
                     "t = " + t + " illegal. t not in interval tcur - hu = " + (ida.tn - ida.hused) + " to tcur = " + ida.tn + ".");
            int n = yret.Length;
            Array.Copy(phi[0], yret, n);
            Array.Clear(ypret, 0, n);
            // Before the first step kused is 0, and interpolation then uses order 1.
            int kord = ida.kused == 0 ? 1 : ida.kused;
            double delt = t - ida.tn;
            // c and d are the weights of phi[j] in y and y'. For kord = 1, with phi[1] = h*y' and
            // psi[0] = h, the loop gives y = phi[0] + (delt/h)*h*y' = y + delt*y' and y' =
            // phi[1]/h = y'.
            double c = 1.0, d = 0.0, gam = delt / psi[0];
            for (int j = 1; j <= kord; j++)
            {
                d = d * gam + c / psi[j - 1];
                c = c * gam;
                gam = (delt + psi[j - 1]) / psi[j];
                double[] pj = phi[j];
                for (int i = 0; i < n; i++)
                {
                    yret[i] += c * pj[i];
                    ypret[i] += d * pj[i];
                }
            }
        }

        /// <summary>
        /// Takes one step (IDAStep): predicts, corrects by Newton iteration and tests the local
        /// error; on failure restores the history, reduces the step and tries again.
        /// </summary>
        internal static int step(IDA ida)
        {
            // The time to fall back to on every failed attempt, through restore.
            double saved_t = ida.tn;
            int ncf = 0, nef = 0;
            if (ida.nst.n == 0)
            {
                // The first step starts at order 1 and in the start phase, in which complete_step
                // raises the order and doubles the step.
                ida.kk = 1;
                ida.kused = 0;
                ida.hused = 0.0;
                ida.psi[0] = ida.hh;
                ida.cj = 1.0 / ida.hh;
                ida.phase = 0;
                ida.ns = 0;
            }
            // err_k and err_km1 are set by test_error and read by handle_nflag and complete_step.
            double err_k = 0.0, err_km1 = 0.0, ck;
            while (true)
            {
                // Scales phi, so every path out of this loop must either be accepted or call
                // restore.
                ck = set_coeffs(ida);
                ida.tn = ida.tn + ida.hh;
                // Clamps rounding in tn + hh so that tn never passes tstop.
                if (ida.tstopset && (ida.tn - ida.tstop) * ida.hh > 0.0) ida.tn = ida.tstop;
                int nflag;
                try
                {
                    nflag = nls(ida);
                }
                catch (SolverFailure)
                {
                    // Unscales phi and resets tn before the failure leaves, so the record stays
                    // consistent for current_solution.
                    restore(ida, saved_t);
                    throw;
                }
                if (nflag == SUCCESS) nflag = test_error(ida, ck, ref err_k, ref err_km1);
                if (nflag == SUCCESS) break;
                // Must come before handle_nflag, because restore undoes the psi shift with the hh
                // of the failed attempt and handle_nflag changes hh.
                restore(ida, saved_t);
                int kflag = handle_nflag(ida, nflag, err_k, ref ncf, ref nef);
                if (kflag != PREDICT_AGAIN) return kflag;
                if (ida.nst.n == 0)
                {
                    // IDAReset: the first step is retried from t0 with the reduced step.
                    ida.psi[0] = ida.hh;
                    // phi[1] held h_old*y'. After hh *= rr it must hold h_new*y'. For example, h =
                    // 0.01 with rr = 0.25 turns 0.01*y' into 0.0025*y'.
                    NVector.inplace_scale(ida.rr, ida.phi[1]);
                }
            }
            complete_step(ida, err_k, err_km1);
            // complete_step has already used the unscaled corrections to update phi; only after
            // that is ee scaled by the error constant.
            NVector.inplace_scale(ck, ida.ee);
            return SUCCESS;
        }

        /// <summary>
        /// Coefficients of the BDF formula for the step hh and order kk (IDASetCoeffs): psi,
        /// alpha, beta, sigma, gamma, the leading coefficient cj and phi scaled to phi*. Returns
        /// the error constant ck.
        /// </summary>
        internal static double set_coeffs(IDA ida)
        {
            int kk = ida.kk;
            double hh = ida.hh;
            double[] psi = ida.psi, alpha = ida.alpha, beta = ida.beta, sigma = ida.sigma, gamma = ida.gamma;
            // ns counts steps taken with an unchanged h and order; any change restarts the count.
            if (hh != ida.hused || kk != ida.kused) ida.ns = 0;
            ida.ns = Math.Min(ida.ns + 1, ida.kused + 2);
            // When the step and order have stayed constant long enough (ns > kk+1), the
            // coefficients from the last step still hold and are not recomputed.
            if (kk + 1 >= ida.ns)
            {
                beta[0] = 1.0;
                alpha[0] = 1.0;
                double temp1 = hh;
                gamma[0] = 0.0;
                sigma[0] = 1.0;
                // Shifts psi so that psi[i-1] becomes hh plus the old psi[i-2]. With a constant
                // step h and kk = 1, this gives beta[1] = 1, alpha[1] = 0.5, gamma[1] = 1/h and
                // psi[1] = 2h.
                for (int i = 1; i <= kk; i++)
                {
                    double temp2 = psi[i - 1];
                    psi[i - 1] = temp1;
                    beta[i] = beta[i - 1] * psi[i - 1] / temp2;
                    temp1 = temp2 + hh;
                    alpha[i] = hh / temp1;
                    sigma[i] = i * sigma[i - 1] * alpha[i];
                    gamma[i] = gamma[i - 1] + alpha[i - 1] / hh;
                }
                psi[kk] = temp1;
            }
            double alphas = 0.0, alpha0 = 0.0;
            for (int i = 0; i < kk; i++)
            {
                alphas -= 1.0 / (i + 1);
                alpha0 -= alpha[i];
            }
            ida.cjlast = ida.cj;
            // Fixed-leading-coefficient form: cj = (1 + 1/2 + ... + 1/kk)/hh. For kk = 2 this is
            // 1.5/hh. cjlast keeps the previous value so nls can detect the change.
            ida.cj = -alphas / hh;
            double ck = Math.Abs(alpha[kk] + alphas - alpha0);
            ck = Math.Max(ck, alpha[kk]);
            // Only phi[ns..kk] are scaled by beta; restore unscales exactly this range, which is
            // why ns and kk must not change between the two calls.
            for (int i = ida.ns; i <= kk; i++) NVector.inplace_scale(beta[i], ida.phi[i]);
            return ck;
        }

        /// <summary>Predicted y and y' from the divided differences (IDAPredict).</summary>
        internal static void predict(IDA ida)
        {
            double[] yy = ida.yy, yp = ida.yp;
            Array.Copy(ida.phi[0], yy, yy.Length);
            Array.Clear(yp, 0, yp.Length);
            // y is the sum of phi[0..kk] and y' is the sum of gamma[j]*phi[j]. For kk = 1: yy = y
            // + h*y' and yp = (1/h)*h*y' = y'.
            for (int j = 1; j <= ida.kk; j++)
            {
                double[] pj = ida.phi[j];
                double g = ida.gamma[j];
                for (int i = 0; i < yy.Length; i++)
                {
                    yy[i] += pj[i];
                    yp[i] += g * pj[i];
                }
            }
        }

        static int call_res(IDA ida, double[] yy, double[] yp, double[] delta)
        {
            ida.nre.n++;
            RecoverableRetValue r = null;
            try
            {
                // The last argument is false because this is a corrector residual, not one
                // evaluated for the Jacobian.
                r = ida.res.Invoke(new Tuple<double, double[], double[], double[], bool>(ida.tn, yy, yp, delta, false));
            }
            catch (SolverFailure)
            {
                throw;
            }
            catch (Exception e)
            {
                fail(SolverFailType.Res_fail, "IDAModule.nls", "The residual function failed in an unrecoverable manner with:\n " + SolverUtils.get_exn_message(e));
            }
            // Tag 0 means success; any other tag is a recoverable residual failure.
            return r.Tag == 0 ? SUCCESS : RES_RECVR;
        }

        /// <summary>
        /// Solves the corrector equation of the step (IDANls): predicts, sets up the linear solver
        /// when cj has changed too much or the old Jacobian failed, and runs the Newton iteration.
        /// </summary>
        internal static int nls(IDA ida)
        {
            // When the linear solver has no nontrivial setup, callSetup stays false and the
            // Jacobian is never rebuilt here.
            bool setupNonNull = ida.lsolver.SetupNontrivial;
            bool callSetup = false;
            if (ida.nst.n == 0)
            {
                ida.cjold = ida.cj;
                ida.ss = 20.0;
                callSetup = setupNonNull;
            }
            if (setupNonNull)
            {
                ida.cjratio = ida.cj / ida.cjold;
                // temp1 = 0.75/1.25 = 0.6, so a new setup is requested when cj/cjold leaves [0.6,
                // 1.667]. Halving h roughly doubles cj, which forces a setup.
                double temp1 = (1.0 - XRATE) / (1.0 + XRATE);
                if (ida.cjratio < temp1 || ida.cjratio > 1.0 / temp1) callSetup = true;
                // A changed cj makes the convergence test ss*delnrm <= epsNewt stricter until a
                // rate estimate replaces ss.
                if (ida.cj != ida.cjlast) ida.ss = 100.0;
            }
            int retval;
            while (true)
            {
                // The prediction is redone inside the loop because newton_iter overwrites yy and
                // yp, and a retry must start from the predicted values.
                predict(ida);
                retval = call_res(ida, ida.yy, ida.yp, ida.delta);
                if (retval != SUCCESS) return retval;
                if (callSetup)
                {
                    ida.nsetups.n++;
                    RecoverableRetValue r = null;
                    try
                    {
                        r = ida.lsolver.Setup(ida, ida.yy, ida.yp, ida.delta, ida.tempv1, ida.tempv2, ida.ee);
                    }
                    catch (SolverFailure)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        fail(SolverFailType.Lsetup_fail, "IDAModule.nls", "Linear Solver Setup() failed with:\n " + SolverUtils.get_exn_message(e));
                    }
                    ida.cjold = ida.cj;
                    ida.cjratio = 1.0;
                    ida.ss = 20.0;
                    if (r.Tag != 0) return LSETUP_RECVR;
                }
                retval = newton_iter(ida);
                // A recoverable failure with an old Jacobian is retried once with a new one.
                if (retval > 0 && setupNonNull && !callSetup)
                {
                    callSetup = true;
                    continue;
                }
                return retval;
            }
        }

        /// <summary>
        /// Newton iteration on the corrector (IDANewtonIter), accumulating the corrections in ee;
        /// converged when the rate-scaled correction norm is within epsNewt.
        /// </summary>
        internal static int newton_iter(IDA ida)
        {
            double[] yy = ida.yy, yp = ida.yp, delta = ida.delta, ee = ida.ee;
            int n = yy.Length;
            int mnewt = 0;
            double oldnrm = 0.0;
            // ee collects the total correction, corrected y minus predicted y, for test_error and
            // complete_step.
            Array.Clear(ee, 0, n);
            while (true)
            {
                ida.nni.n++;
                Array.Copy(delta, ida.savres, n);
                RecoverableRetValue r = null;
                try
                {
                    r = ida.lsolver.Solve(ida, delta, ida.ewt, yy, yp, ida.savres);
                }
                catch (SolverFailure)
                {
                    throw;
                }
                catch (Exception e)
                {
                    fail(SolverFailType.Lsolve_fail, "IDAModule.newton_iter", "Linear Solver Solve() failed with:\n " + SolverUtils.get_exn_message(e));
                }
                if (r.Tag != 0) return LSOLVE_RECVR;
                double cj = ida.cj;
                for (int i = 0; i < n; i++)
                {
                    yy[i] -= delta[i];
                    ee[i] -= delta[i];
                    // The y' update keeps yp equal to predicted y' + cj*(y - predicted y).
                    yp[i] -= cj * delta[i];
                }
                // The convergence norm covers every component; suppressalg applies only to the
                // error tests.
                double delnrm = wrms_norm_idmask(ida, delta, ida.ewt, false);
                if (mnewt == 0)
                {
                    oldnrm = delnrm;
                    // On the first iteration no rate is known yet, so a correction below toldel is
                    // accepted directly.
                    if (delnrm <= ida.toldel) return SUCCESS;
                }
                else
                {
                    // This is the geometric mean of the per-iteration ratio. For example,
                    // delnrm/oldnrm = 0.01 at mnewt = 2 gives rate = 0.1 and ss = 0.1/0.9, about
                    // 0.111.
                    double rate = Math.Pow(delnrm / oldnrm, 1.0 / mnewt);
                    if (rate > RATEMAX) return NCONV_RECVR;
                    ida.ss = rate / (1.0 - rate);
                }
                if (ida.ss * delnrm <= ida.epsNewt) return SUCCESS;
                mnewt++;
                if (mnewt >= ida.maxcor) return NCONV_RECVR;
                // The new residual goes into delta and is the right-hand side of the next linear
                // solve.
                int rr = call_res(ida, yy, yp, delta);
                if (rr != SUCCESS) return rr;
            }
        }

        /// <summary>
        /// Local error test of the step (IDATestError): estimates the error at orders k, k-1 and
        /// k-2, proposes a lower order (knew) when the lower-order errors are smaller, and fails
        /// when ck*||ee|| &gt; 1.
        /// </summary>
        internal static int test_error(IDA ida, double ck, ref double err_k, ref double err_km1)
        {
            int kk = ida.kk;
            double[] ee = ida.ee, delta = ida.delta, sigma = ida.sigma;
            double enorm_k = wrms_norm_idmask(ida, ee, ida.ewt, ida.suppressalg);
            err_k = sigma[kk] * enorm_k;
            double terr_k = (kk + 1) * err_k;
            ida.knew = kk;
            if (kk > 1)
            {
                double[] pk = ida.phi[kk];
                // delta is reused as scratch for the order k-1 estimate, so it no longer holds the
                // residual afterwards.
                for (int i = 0; i < ee.Length; i++) delta[i] = pk[i] + ee[i];
                err_km1 = sigma[kk - 1] * wrms_norm_idmask(ida, delta, ida.ewt, ida.suppressalg);
                double terr_km1 = kk * err_km1;
                if (kk > 2)
                {
                    double[] pk1 = ida.phi[kk - 1];
                    for (int i = 0; i < ee.Length; i++) delta[i] = pk1[i] + delta[i];
                    double err_km2 = sigma[kk - 2] * wrms_norm_idmask(ida, delta, ida.ewt, ida.suppressalg);
                    double terr_km2 = (kk - 1) * err_km2;
                    if (Math.Max(terr_km1, terr_km2) <= terr_k) ida.knew = kk - 1;
                }
                else if (terr_km1 <= 0.5 * terr_k)
                {
                    ida.knew = kk - 1;
                }
            }
            // The pass or fail decision uses ck*||ee||, not err_k. For example, ck = 0.5 with
            // ||ee|| = 3 gives 1.5 and fails.
            return ck * enorm_k > 1.0 ? ERROR_TEST_FAIL : SUCCESS;
        }

        /// <summary>Undoes a failed step attempt (IDARestore): tn, psi and phi* back to phi.</summary>
        internal static void restore(IDA ida, double saved_t)
        {
            ida.tn = saved_t;
            // Reverses the psi shift of set_coeffs. psi[0] becomes psi[1] - hh, which was the old
            // psi[0].
            for (int j = 1; j <= ida.kk; j++) ida.psi[j - 1] = ida.psi[j] - ida.hh;
            for (int j = ida.ns; j <= ida.kk; j++) NVector.inplace_scale(1.0 / ida.beta[j], ida.phi[j]);
        }

        /// <summary>
        /// Decides after a failed attempt (IDAHandleNFlag): a corrector failure quarters the step,
        /// an error test failure lowers the step by the error estimate (then by 1/4, then to order 1),
        /// until maxncf or maxnef failures in the step.
        /// </summary>
        internal static int handle_nflag(IDA ida, int nflag, double err_k, ref int ncf, ref int nef)
        {
            // Any failure ends the start phase, so complete_step stops doubling the step.
            ida.phase = 1;
            if (nflag != ERROR_TEST_FAIL)
            {
                ncf++;
                ida.ncfn.n++;
                ida.rr = 0.25;
                ida.hh *= ida.rr;
                if (ncf < ida.maxncf) return PREDICT_AGAIN;
                // Repeated residual failures are reported as such; repeated setup, solve or Newton
                // failures are reported as convergence failures.
                return nflag == RES_RECVR ? REP_RES_ERR : CONV_FAIL;
            }
            nef++;
            ida.netf.n++;
            if (nef == 1)
            {
                ida.kk = ida.knew;
                // kk is set to knew before it is used in the exponent. For example, err_k = 1 with
                // kk = 1 gives 0.9*2.0001^(-1/2), about 0.636, which lies inside the clamp [0.25,
                // 0.9].
                ida.rr = 0.9 * Math.Pow(2.0 * err_k + 0.0001, -1.0 / (ida.kk + 1));
                ida.rr = Math.Max(0.25, Math.Min(0.9, ida.rr));
            }
            else
            {
                ida.kk = nef == 2 ? ida.knew : 1;
                ida.rr = 0.25;
            }
            ida.hh *= ida.rr;
            // hh is reduced even on the final failure; ERR_FAIL is returned once nef reaches
            // maxnef.
            return nef >= ida.maxnef ? ERR_FAIL : PREDICT_AGAIN;
        }

        /// <summary>
        /// Completes an accepted step (IDACompleteStep): counts it, chooses the order (k-1, k or
        /// k+1 by the error estimates; raised with doubled steps during the start phase) and the
        /// next step size, and updates the divided differences.
        /// </summary>
        internal static void complete_step(IDA ida, double err_k, double err_km1)
        {
            ida.nst.n++;
            // kdiff is taken before kused is updated; a value of 1 means the order was just raised
            // and blocks another change.
            int kdiff = ida.kk - ida.kused;
            ida.kused = ida.kk;
            ida.hused = ida.hh;
            double[] ee = ida.ee;
            double[][] phi = ida.phi;
            if (ida.knew == ida.kk - 1 || ida.kk == ida.maxord) ida.phase = 1;
            if (ida.phase == 0)
            {
                // The first accepted step leaves the order alone. From the second step on, the
                // start phase raises the order and doubles h, within hmax, until an order drop or
                // maxord ends it.
                if (ida.nst.n > 1)
                {
                    ida.kk++;
                    double hnew = 2.0 * ida.hh;
                    double tmp = Math.Abs(hnew) * ida.hmax_inv;
                    if (tmp > 1.0) hnew /= tmp;
                    ida.hh = hnew;
                }
            }
            else
            {
                int kk = ida.kk;
                int action; // -1 lower, 0 maintain, +1 raise
                double err_kp1 = 0.0;
                if (ida.knew == kk - 1) action = -1;
                else if (kk == ida.maxord || kk + 1 >= ida.ns || kdiff == 1) action = 0;
                else
                {
                    double[] pk1 = phi[kk + 1], tv = ida.tempv1;
                    // phi[kk+1] holds the previous step's ee (copied below), so the difference
                    // estimates the order k+1 error.
                    for (int i = 0; i < ee.Length; i++) tv[i] = ee[i] - pk1[i];
                    err_kp1 = wrms_norm_idmask(ida, tv, ida.ewt, ida.suppressalg) / (kk + 2);
                    double terr_k = (kk + 1) * err_k;
                    double terr_kp1 = (kk + 2) * err_kp1;
                    if (kk == 1)
                        action = terr_kp1 >= 0.5 * terr_k ? 0 : 1;
                    else
                    {
                        double terr_km1 = kk * err_km1;
                        if (terr_km1 <= Math.Min(terr_k, terr_kp1)) action = -1;
                        else action = terr_kp1 >= terr_k ? 0 : 1;
                    }
                }
                double err_knew;
                if (action == 1) { ida.kk++; err_knew = err_kp1; }
                else if (action == -1) { ida.kk--; err_knew = err_km1; }
                else err_knew = err_k;
                double hnew2 = ida.hh;
                // For example, err_knew = 0.01 with kk = 2 gives 0.0201^(-1/3), about 3.68, so h
                // doubles. err_knew = 0.5 with kk = 1 gives about 0.99995, clamped to 0.9. A ratio
                // between 1 and 2 keeps h unchanged.
                ida.rr = Math.Pow(2.0 * err_knew + 0.0001, -1.0 / (ida.kk + 1));
                if (ida.rr >= 2.0)
                {
                    hnew2 = 2.0 * ida.hh;
                    double tmp = Math.Abs(hnew2) * ida.hmax_inv;
                    if (tmp > 1.0) hnew2 /= tmp;
                }
                else if (ida.rr <= 1.0)
                {
                    ida.rr = Math.Max(0.5, Math.Min(0.9, ida.rr));
                    hnew2 = ida.hh * ida.rr;
                }
                ida.hh = hnew2;
            }
            int kused = ida.kused;
            // The new ee becomes the next step's highest difference whenever the order leaves room
            // for it.
            if (kused < ida.maxord) Array.Copy(ee, phi[kused + 1], ee.Length);
            double[] pku = phi[kused];
            for (int i = 0; i < ee.Length; i++) pku[i] += ee[i];
            // The loop runs downward so each phi[j+1] is already updated when it is added. For
            // kused = 1: phi[1] += ee, then phi[0] += phi[1], which gives predicted y + ee, the
            // corrected y.
            for (int j = kused - 1; j >= 0; j--)
            {
                double[] pj = phi[j], pj1 = phi[j + 1];
                for (int i = 0; i < ee.Length; i++) pj[i] += pj1[i];
            }
        }
    }
}
