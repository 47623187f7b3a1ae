namespace Tortaria.Solvers
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Microsoft.FSharp.Linq;
    using Microsoft.FSharp.Quotations;
    using Microsoft.FSharp.Reflection;
    
    /// <summary>
    /// <para>
    /// Calculates corrected initial conditions for the DAE system for a class of
    /// index-one problems of semi-implicit form. It uses Newton iteration combined with
    /// a line search algorithm.
    /// </para>
    /// <para>
    /// <list type ="number">
    /// <item>
    /// With icopt = YA_YDP_Init the algebraic components of y and the differential
    /// components of y&apos; are computed, the remaining components are held fixed.
    /// </item>
    /// <item>
    /// With icopt = Y_Init all components of y are computed while y&apos; is held fixed.
    /// </item>
    /// </list>
    /// </para>
    /// </summary>
    [CompilationMappingAttribute(SourceConstructFlags.Module)]
    public static class IDAInitCond
    {
        /// <summary>
        /// line search parameter
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)][Microsoft.FSharp.Core.LiteralAttribute()]
        public const double ALPHALS=1.0E-04;

        /// <summary>
        /// Upper bound on the last norm ratio for which NewtonIterate reports slow convergence
        /// instead of convergence failure.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)][Microsoft.FSharp.Core.LiteralAttribute()]        
        public const double ICRATEMAX=0.9;
        
        internal static double ComputeScaledDifference(double[] id, double[] src1, double[] src2, int i){
          double r_src1=src1[i];
          double r_src2=src2[i];
          // Returns src1 - src2*(1 - id[i]). id 1 leaves src1 unchanged and id 0 subtracts all of
          // src2; e.g. src1 5 and src2 2 give 5 or 3.
          return r_src1-r_src2*(1d-id[i]);
        }

        /// <summary>
        /// <para>
        /// Computes the trial y from the current y and the Newton correction.
        /// </para>
        /// <para>
        /// If icopt = Y_INIT : all components of y are corrected.
        /// </para>
        /// <para>
        /// If icopt = YA_YDP_INIT : only the algebraic components of y are corrected.
        /// </para>
        /// </summary>
        public static void new_y(Tortaria.Solvers.IDA ida){
          double[] vec0, vec1, vec2;
          int i;
          if(ida.icopt.Tag==1){
            vec0=ida.ynew;
            vec1=ida.yy0;
            vec2=ida.delta;
            // The loops run to the length of ynew; yy0, delta and id must be at least as long.
            for(i=0;i<vec0.Length;++i){
              vec0[i]=vec1[i]-vec2[i];
            }
          }else{
            vec0=ida.id;
            vec1=ida.ynew;
            vec2=ida.yy0;
            double[] vec3=ida.delta;
            for(i=0;i<vec1.Length;++i){
              vec1[i]=ComputeScaledDifference(vec0,vec2,vec3,i);
            }
          }
        }

        internal static double ComputeLambdaDifference(double lambda, double[] src1, double[] src2, int i){
          double r_src1=src1[i];
          double r_src2=src2[i];
          return r_src1-lambda*r_src2;
        }

        internal static double UpdateWithLambda(double lambda, double[] id, int i, double y, double d){
          return y-lambda*d*(1d-id[i]);
        }

        internal static double ComputeLambdaUpdate(double lambda, double[] id, double[] src1, double[] src2, int i){
          return UpdateWithLambda(lambda,id,i,src1[i],src2[i]);
        }

        /// <summary>
        /// Weighted by id[i], the complement of UpdateWithLambda's (1 - id[i]), so with id entries
        /// of 0 or 1 each index changes in exactly one of ynew and ypnew.
        /// </summary>
        internal static double ComputeCjDifference(double cjlambda, double[] id, double[] src1, double[] src2, int i){
          double r_src1=src1[i];
          double r_src2=src2[i];
          return r_src1-cjlambda*r_src2*id[i];
        }

        /// <summary>
        /// <para>
        /// Computes the trial values y and y&apos; for the step length lambda along the
        /// Newton correction d.
        /// </para>
        /// <para>
        /// If icopt = Y_INIT : y = y0 - lambda*d, y&apos; is not changed.
        /// </para>
        /// <para>
        /// If icopt = YA_YDP_INIT : the algebraic components of y are set to
        /// y0 - lambda*d and the differential components of y&apos; to y&apos;0 - cj*lambda*d.
        /// </para>
        /// </summary>
        [CompilationArgumentCounts(new int[]{1, 1})]
        public static void new_yyp(Tortaria.Solvers.IDA ida, double lambda){
          double[] vec0, vec1, vec2;
          int i;
          if(ida.icopt.Tag==1){
            vec0=ida.ynew;
            vec1=ida.yy0;
            vec2=ida.delta;
            for(i=0;i<vec0.Length;++i){
              vec0[i]=ComputeLambdaDifference(lambda,vec1,vec2,i);
            }
          }else{
            // Example: cj 10, lambda 0.5, delta 2. Where id is 1, ynew keeps yy0 and ypnew drops by 10;
            // where id is 0, ynew drops by 1 and ypnew keeps yp0.
            double cjLambda=ida.cj*lambda;
            vec0=ida.id;
            vec1=ida.ynew;
            vec2=ida.yy0;
            double[] vec3=ida.delta;
            for(i=0;i<vec1.Length;++i){
              vec1[i]=ComputeLambdaUpdate(lambda,vec0,vec2,vec3,i);
            }
            vec1=ida.ypnew;
            vec2=ida.yp0;
            vec3=ida.delta;
            for(i=0;i<vec1.Length;++i){
              vec1[i]=ComputeCjDifference(cjLambda,vec0,vec2,vec3,i);
            }
          }
        }

        /// <summary>
        /// Evaluates the residual at the trial values, solves for the Newton correction and
        /// stores its weighted norm in fnormRef.
        /// </summary>
        [CompilationArgumentCounts(new int[]{1, 1})]
        public static Tortaria.Solvers.InitCondRetValue fnorm(Tortaria.Solvers.IDA ida, FSharpRef<double> fnormRef){
          // The counter is incremented before the call, so calls that throw are counted too.
          ref Tortaria.Solvers.Counter resCounter=ref ida.nre;
          ++resCounter.n;
          Tortaria.Solvers.RecoverableRetValue resRet;
          try{
            resRet=ida.res.Invoke(new Tuple<double,double[],double[],double[],bool>(ida.t0, ida.ynew, ida.ypnew, ida.delnew, false));
          }catch(Exception exception1){
            // The handler always throws, so this assignment never completes; the exception
            // surfaces as a Res_fail SolverFailure located in fnorm.
            object exception2=exception1 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception1).WrappedException: exception1;
            Exception exn=(Exception)exception2;
            Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Res_fail;
            resRet=PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue,FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>>(new FnormResFailHandler(sft),new PrintfFormat<FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>,Microsoft.FSharp.Core.Unit,string,Tortaria.Solvers.RecoverableRetValue,string>("User supplied res function failed in fnorm calculation with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
          }
          // Any non-zero tag from the residual call or from Solve becomes ICFail_recov; only
          // thrown exceptions leave as SolverFailure.
          if(resRet.Tag==0){
            double[] vec0=ida.savres;
            double[] vec1=ida.delnew;
            // savres receives a copy of delnew before delnew is handed to Solve, so savres holds the array just
            // passed to the residual function. savres is overwritten on every evaluation here, so a
            // retry in SetupAndNewton restores delta from the latest evaluation, not from the copy
            // nonlinear_solve saved.
            Buffer.BlockCopy(vec1,0,vec0,0,vec1.Length * sizeof(double));
            try{
              resRet=ida.lsolver.Solve(ida, ida.delnew, ida.ewt, ida.ynew, ida.ypnew, ida.savres);
            }catch(Exception exception3){
              object exception4=exception3 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception3).WrappedException: exception3;
              Exception exn=(Exception)exception4;
              Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Lsolve_fail;
              resRet=PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue,FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>>(new FnormSolveFailHandler(sft),new PrintfFormat<FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>,Microsoft.FSharp.Core.Unit,string,Tortaria.Solvers.RecoverableRetValue,string>("Linear Solver Solve() failed with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
            }
            if(resRet.Tag==0){
              fnormRef.contents=Tortaria.Solvers.NVector.wrms_norm(ida.delnew,ida.ewt);
              // When sysindex is 0 the norm is multiplied by tscale*|cj|. newton applies the same scaling,
              // so both norms are compared with epsNewt on the same footing. E.g. norm 0.02, tscale 0.1 and
              // cj 10 give 0.02.
              if(ida.sysindex==0){
                fnormRef.contents=fnormRef.contents*ida.tscale*Math.Abs(ida.cj);
              }
              return Tortaria.Solvers.InitCondRetValue.ICSuccess;
            }else{
              return Tortaria.Solvers.InitCondRetValue.ICFail_recov;
            }
          }else{
            return Tortaria.Solvers.InitCondRetValue.ICFail_recov;
          }
        }

        /// <summary>
        /// <para>
        /// Backtracking part of the line search: halves lambda until the sufficient
        /// decrease condition holds or lambda falls below minlam.
        /// </para>
        /// </summary>
        internal static Tortaria.Solvers.InitCondRetValue LineSearchStep(Tortaria.Solvers.IDA ida, double f1norm, double slpi, double minlam, FSharpRef<double> fnormp, double lambda){
          Tortaria.Solvers.InitCondRetValue fnmret;
          while(true){
            new_yyp(ida, lambda);
            fnmret=fnorm(ida, fnormp);
            if(fnmret.Tag==0){
              // When lsoff is set, any successful evaluation is accepted without the decrease test.
              if(ida.lsoff){
                return Tortaria.Solvers.InitCondRetValue.ICSuccess;}
            }else{
              return fnmret;}
            double fnormsq=fnormp.contents*fnormp.contents*0.5;
            // Sufficient decrease test on half the squared norm. slpi is negative, so the bound
            // tightens as lambda grows. For example, fnorm 1 (f1norm 0.5), ratio 1, slpi -1 and
            // lambda 1 require the new norm to be at most about 0.9999.
            if(fnormsq<=f1norm+ALPHALS*slpi*lambda){
              return Tortaria.Solvers.InitCondRetValue.ICSuccess;
            }else{
              // lambda is checked only after a rejected evaluation, so one trial below minlam is
              // still made. With minlam 0.1 the trials are 1, 0.5, 0.25, 0.125 and 0.0625 before
              // ICLinesrch_failed. If minlam exceeds 1, only lambda 1 is tried.
              if(lambda<minlam){
                return Tortaria.Solvers.InitCondRetValue.ICLinesrch_failed;
              }else{
                ida.nbacktr=ida.nbacktr+1;
                lambda=lambda/2d;
                continue;
              }
            }
          }
        }

        ///<summary>
        ///Line search along the Newton correction, with handling of constraints.
        ///</summary>
        [CompilationArgumentCounts(new int[]{1, 1, 1})]
        public static Tortaria.Solvers.InitCondRetValue linear_search(Tortaria.Solvers.IDA ida
                                                                    ,FSharpRef<double> delnormRef
                                                                    ,FSharpRef<double> fnormRef){
          double[] mask=ida.ee;
          double f1norm=fnormRef.contents*fnormRef.contents*0.5;
          double ratio=1d;
          FSharpOption<ZeroConstraint[]> constraintsOpt=ida.constraints;
          bool constraintFailed;
          // An absent F# option is null. Here ratio stays 1 and ynew is not prefilled.
          if(constraintsOpt==null){
            // No constraints, nothing to do.
            constraintFailed=false;
          }else{
            // There are constraints - need to check for constraint violation
            ZeroConstraint[] constraints=constraintsOpt.Value;
            new_y(ida);
            // mask lives in ee, which nonlinear_solve also passes to Setup as tv1, so its contents
            // only matter within this call.
            bool constraintsMet=Tortaria.Solvers.NVector.assign_constraint_mask(constraints,ida.ynew,mask);
            if(constraintsMet){
              // The new y does not violate constraints
              constraintFailed=false;
            }else{
              // The constraints are violated. Need to reduce ratio: find the max
              // step that does not violate constraints
              Tortaria.Solvers.NVector.assign_product(mask, ida.delta, ida.dtemp);
              // The step is cut to 0.99 times min_quotient of yy0 and the masked correction in dtemp,
              // and delnorm shrinks by the same ratio.
              ratio = 0.99d * Tortaria.Solvers.NVector.min_quotient(ida.yy0, ida.dtemp);
              delnormRef.contents=delnormRef.contents * ratio;
              // Don't allow too small a step
              if(delnormRef.contents <= ida.steptol){
                constraintFailed=true;
              }else{
                double[] delta=ida.delta;
                // delta is scaled in place, so new_yyp and every later reader of delta see the shortened
                // correction.
                Tortaria.Solvers.NVector.inplace_scale(ratio, delta);
                constraintFailed=false;
              }
            }
          }
          if(constraintFailed){
            return Tortaria.Solvers.InitCondRetValue.ICConstr_failed;
          }
          // Compute slope at beginning of step
          double slpi=-2d*f1norm*ratio;
          // Compute lambda_min
          double minlam=ida.steptol/delnormRef.contents;
          // For Y_Init the derivative is kept unchanged
          InitCondOpt icOpt=ida.icopt;
          InitCondOpt yInit=InitCondOpt.Y_Init;
          // ypnew is set from yp0 before any trial, since fnorm passes ypnew to the residual function.
          if(icOpt.Equals(yInit,LanguagePrimitives.GenericEqualityComparer)){
            double[] ypNew=ida.ypnew;
            double[] yp=ida.yp0;
            Buffer.BlockCopy(yp,0,ypNew,0,yp.Length * sizeof(double));
          }
          // Start with lambda = 1 and backtrack until the step is acceptable
          FSharpRef<double> fnormp=new FSharpRef<double>(0d);
          Tortaria.Solvers.InitCondRetValue sr=LineSearchStep(ida, f1norm, slpi, minlam, fnormp, 1d);
          if(sr.Tag!=0){
            return sr;
          }
          // Accept the new values
          double[] yy=ida.yy0;
          double[] yNew=ida.ynew;
          // yy0, and for YA_YDP_Init also yp0, are overwritten only after an accepted step; every
          // failure returns earlier and leaves them unchanged.
          Buffer.BlockCopy(yNew,0,yy,0,yNew.Length * sizeof(double));
          icOpt=ida.icopt;
          InitCondOpt yaYdpInit=InitCondOpt.YA_YDP_Init;
          if(icOpt.Equals(yaYdpInit,LanguagePrimitives.GenericEqualityComparer)){
            double[] yp=ida.yp0;
            double[] ypNew=ida.ypnew;
            Buffer.BlockCopy(ypNew,0,yp,0,ypNew.Length * sizeof(double));
          }
          // The norm at the accepted point is what NewtonIterate compares with epsNewt.
          fnormRef.contents=fnormp.contents;
          return Tortaria.Solvers.InitCondRetValue.ICSuccess;
        }

        /// <summary>
        /// <para>
        /// Newton iterations with line search, at most mnewt of them. Reports slow
        /// convergence or convergence failure when no iteration succeeds.
        /// </para>
        /// </summary>
        internal static Tortaria.Solvers.InitCondRetValue NewtonIterate(Tortaria.Solvers.IDA ida, FSharpRef<double> fnorm, double fnorm0, int mnewt, double rate){
          FSharpRef<double> delnorm;
          double oldFnorm;
          while(true){
            if(mnewt<=0){
              break;
            }else{
              ref Tortaria.Solvers.Counter iterCounter=ref ida.nni;
              ++iterCounter.n;
              // delnorm starts each iteration as the current norm; linear_search may shrink it.
              delnorm=new FSharpRef<double>(fnorm.contents);
              oldFnorm=fnorm.contents;
              Tortaria.Solvers.InitCondRetValue lsr=linear_search(ida, delnorm, fnorm);
              if(lsr.Tag!=0){
                return lsr;
              }else{
                if(fnorm.contents<=ida.epsNewt){
                  return Tortaria.Solvers.InitCondRetValue.ICSuccess;
                }else{
                  double[] delta=ida.delta;
                  double[] correction=ida.delnew;
                  // The correction delnew left by the last Solve in fnorm becomes the next step
                  // direction in delta.
                  Buffer.BlockCopy(correction,0,delta,0,correction.Length * sizeof(double));
                  rate=fnorm.contents/oldFnorm;
                  mnewt=mnewt-1;
                  continue;
                }
              }
            }
          }
          // After mnewt iterations without reaching epsNewt, the run counts as slow convergence if the
          // last norm ratio is at most ICRATEMAX or the norm fell below a tenth of fnorm0. For
          // example, fnorm0 1 with a final norm of 0.2 and a last ratio of 0.95 gives
          // ICSlow_convrg, while a final norm of 0.5 with the same ratio gives ICConv_failed. If
          // mnewt was zero or below on entry, rate keeps the caller's 0 and the result is
          // ICSlow_convrg.
          if(rate<=ICRATEMAX || fnorm.contents<0.1d*fnorm0){
            return Tortaria.Solvers.InitCondRetValue.ICSlow_convrg;
          }
          return Tortaria.Solvers.InitCondRetValue.ICConv_failed;
        }

        /// <summary>
        /// Solves for the first Newton correction and, unless it is already small enough,
        /// continues with further Newton iterations.
        /// </summary>
        public static Tortaria.Solvers.InitCondRetValue newton(Tortaria.Solvers.IDA ida){
          Tortaria.Solvers.RecoverableRetValue resLsolve;
          try{
            // Call the lsolve function
            resLsolve=ida.lsolver.Solve(ida, ida.delta, ida.ewt, ida.yy0, ida.yp0, ida.savres);
          }catch(Exception exception1){
            object exception2=exception1 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception1).WrappedException: exception1;
            Exception exn=(Exception)exception2;
            Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Lsolve_fail;
            resLsolve=PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue,FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>>(new NewtonSolveFailHandler(sft),new PrintfFormat<FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>,Microsoft.FSharp.Core.Unit,string,Tortaria.Solvers.RecoverableRetValue,string>("Linear Solver Solve() failed with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
          }
          if(resLsolve.Tag==0){
            FSharpRef<double> fnormRef=new FSharpRef<double>(Tortaria.Solvers.NVector.wrms_norm(ida.delta,ida.ewt));
            if(ida.sysindex==0){
              fnormRef.contents=fnormRef.contents*ida.tscale*Math.Abs(ida.cj);
            }
            // A first correction already within epsNewt returns at once, leaving yy0 and yp0 untouched.
            if(fnormRef.contents<=ida.epsNewt){
              return Tortaria.Solvers.InitCondRetValue.ICSuccess;}
            double fnorm0=fnormRef.contents;
            // NewtonIterate is entered with rate 0, so with maxnit at or below zero it reports
            // ICSlow_convrg.
            return NewtonIterate(ida, fnormRef, fnorm0, ida.maxnit, 0d);
          }else{
            return Tortaria.Solvers.InitCondRetValue.ICFail_recov;
          }
        }

        internal static Tortaria.Solvers.InitCondRetValue SetupAndNewton(Tortaria.Solvers.IDA ida
                                                           ,double[] tv1
                                                           ,double[] tv2
                                                           ,double[] tv3
                                                           ,int nj){
          while(true){
            if(nj<=0){
              break;
            }else{
              if(ida.lsolver.SetupNontrivial){
                ref Tortaria.Solvers.Counter setupCounter=ref ida.nsetups;
                ++setupCounter.n;
                Tortaria.Solvers.RecoverableRetValue lin_sys_stpr;
                try{
                  // Set up the linear solver
                  lin_sys_stpr=ida.lsolver.Setup(ida, ida.yy0, ida.yp0, ida.delta, tv1, tv2, tv3);
                }catch(Exception exception1){
                  object exception2=exception1 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception1).WrappedException: exception1;
                  Exception exn=(Exception)exception2;
                  Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Lsetup_fail;
                  lin_sys_stpr=PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue,FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>>(new SetupFailHandler(sft),new PrintfFormat<FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>,Microsoft.FSharp.Core.Unit,string,Tortaria.Solvers.RecoverableRetValue,string>("Linear Solver Setup() failed with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
                }
                if(lin_sys_stpr.Tag!=0){
                  return Tortaria.Solvers.InitCondRetValue.ICFail_recov;
                }
              }
              Tortaria.Solvers.InitCondRetValue icret=newton(ida);
              // A tag-5 result is retried only when Setup does real work; otherwise it is returned
              // as is. delta must be restored from savres because Solve, the constraint scaling in
              // linear_search and the copy from delnew in NewtonIterate have all overwritten it.
              if(icret.Tag==5 && ida.lsolver.SetupNontrivial){
                double[] delta=ida.delta;
                double[] savedDelta=ida.savres;
                Buffer.BlockCopy(savedDelta,0,delta,0,savedDelta.Length * sizeof(double));
                nj=nj-1;
                continue;
              }else{
                return icret;
              }
            }
          }
          // Reached when nj was zero or below on entry, or when every one of the nj setups ended
          // with tag 5.
          return Tortaria.Solvers.InitCondRetValue.ICSlow_convrg;
        }

        /// <summary>
        /// <para>
        /// Evaluates the residual at the current values, then runs the linear solver setup
        /// and the Newton iteration.
        /// </para>
        /// </summary>
        public static Tortaria.Solvers.InitCondRetValue nonlinear_solve(Tortaria.Solvers.IDA ida){
          double[] tv1=ida.ee;
          double[] tv2=ida.tempv2;
          double[] tv3=ida.phi[2];
          ref Tortaria.Solvers.Counter resCounter=ref ida.nre;
          ++resCounter.n;
          Tortaria.Solvers.RecoverableRetValue resRet;
          try{
            resRet=ida.res.Invoke(new Tuple<double,double[],double[],double[],bool>(ida.t0, ida.yy0, ida.yp0, ida.delta, false));
          }catch(Exception exception1){
            object exception2=exception1 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception1).WrappedException: exception1;
            Exception exn=(Exception)exception2;
            Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Res_fail;
            resRet=PrintfModule.PrintFormatToStringThen<Tortaria.Solvers.RecoverableRetValue,FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>>(new NonlinearResFailHandler(sft),new PrintfFormat<FSharpFunc<string,Tortaria.Solvers.RecoverableRetValue>,Microsoft.FSharp.Core.Unit,string,Tortaria.Solvers.RecoverableRetValue,string>("user supplied res function failed in unrecoverable manner during initial condition calculation with:\n %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
          }
          // A recoverable residual failure here is fatal and throws First_res_fail, unlike fnorm,
          // where the same tag returns ICFail_recov.
          if(resRet.Tag==0){
            double[] savedDelta=ida.savres;
            double[] delta=ida.delta;
            // delta is saved into savres before Setup, so SetupAndNewton can restore it on a retry.
            Buffer.BlockCopy(delta,0,savedDelta,0,delta.Length * sizeof(double));
            return SetupAndNewton(ida, tv1, tv2, tv3, ida.maxnj);
          }else{
            string str="user supplied res function failed in recoverable manner during initial condition calculation.";
            Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.First_res_fail;
            throw new Tortaria.Solvers.SolverFailure(str,sft,"IDAInitCond.nonlinear_solve");
          }
        }

        internal static void SolveWithStepReduction(Tortaria.Solvers.IDA ida
                            ,InitCondOpt icopt
                            ,FSharpRef<double> hic
                            ,int nh){
          Tortaria.Solvers.InitCondRetValue resNorm;
          while(true){
            // With nh zero or below nothing is attempted and no error is raised.
            if(nh<=0){
              return;
            }else{
              resNorm=nonlinear_solve(ida);
              if(resNorm.Tag==0){
                return;
              }else{
                ref Tortaria.Solvers.Counter failCounter=ref ida.ncfn;
                ++failCounter.n;
                // The last allowed failure does not reduce the step but falls through to raise
                // Too_many_iterations; with nh 1 a single failure raises at once.
                if(nh<=1){
                  break;
                }else{                          
                  Tortaria.Solvers.InitCondRetValue slowConvergence=Tortaria.Solvers.InitCondRetValue.ICSlow_convrg;
                  // Only results other than ICSlow_convrg restore yy0 and yp0 from phi[0] and phi[1].
                  // After slow convergence, the retry with the smaller step starts from the partly
                  // corrected values.
                  if(!resNorm.Equals(slowConvergence,LanguagePrimitives.GenericEqualityComparer)){
                    double[] dst=ida.yy0;
                    double[] src=ida.phi[0];
                    Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
                    dst=ida.yp0;
                    src=ida.phi[1];
                    Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
                  }
                  // Each retry shrinks the step tenfold and keeps cj equal to 1/hic, e.g. hic 1e-3
                  // becomes 1e-4 and cj becomes 1e4. hic is shared with calculate, so the reduced
                  // value carries into its next pass.
                  hic.contents=hic.contents*0.1d;
                  ida.cj=1d/hic.contents;
                  ida.hh=hic.contents;
                  nh=nh-1;
                  continue;
                }
              }
            }
          }
          InitCondOpt yaYdpInit=InitCondOpt.YA_YDP_Init;
          // hused is set before the exception, so it holds the smallest step tried.
          if(icopt.Equals(yaYdpInit,LanguagePrimitives.GenericEqualityComparer)){
            ida.hused=hic.contents;
          }
          Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Too_many_iterations;
          // The handler always throws, so this call never returns.
          PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>(new TooManyIterationsHandler(sft),new PrintfFormat<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>("nonlinear_solve was called too many times with no succes"));
        }

        /// <summary>
        /// <para>
        /// Calculates corrected initial conditions for integration of the initial
        /// value differential-algebraic problem of semi-implicit form.
        /// The corrected initial conditions may be:
        /// <list type="number">
        /// <item>the algebraic components of y together with the differential components of y&apos;, or</item>
        /// <item>all components of y, with y&apos; held fixed.</item>
        /// </list>
        /// </para>
        /// </summary>
        [CompilationArgumentCounts(new int[]{1, 1, 1})]
        public static void calculate(Tortaria.Solvers.IDA ida
                                    ,InitCondOpt icopt
                                    ,double tout1){
          // Check if desired initial condition calculation is possible
          IDAModule.initial_setup(ida);
          ida.icopt = icopt;
          // Verify t0 against tout1
          double tdist=Math.Abs(tout1-ida.tn);
          // 2.220446049250313E-16 is double machine epsilon. tout1 must lie at least
          // 2*eps*(|tn|+|tout1|) from tn, either way; e.g. tn 0 and tout1 1 need a gap above about
          // 4.4e-16. A tout1 before tn integrates backward: the step below is negated.
          double error=2d*2.220446049250313E-16*(Math.Abs(ida.tn)+Math.Abs(tout1));
          if(tdist<error){
            Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Ill_input;
            string str="tout1 too close to t0 to attempt initial condition calculation.";
            throw new Tortaria.Solvers.SolverFailure(str,sft,"IDAInitCond.calculate");
          }
          // Initialize data base
          // yy = yy0 and yp = yp0
          double[] dst=ida.yy0;
          double[] src=ida.phi[0];
          Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
          dst=ida.yp0;
          src=ida.phi[1];
          Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
          ida.t0=ida.tn;
          ida.sysindex=1;
          ida.tscale=tdist;
          // Check the values of id if icopt == YA_YDP_Init
          InitCondOpt yaYdpInit=InitCondOpt.YA_YDP_Init;
          if(icopt.Equals(yaYdpInit,LanguagePrimitives.GenericEqualityComparer)){
            // A negative entry in id is rejected. sysindex drops to 0 only when every entry
            // exceeds 0.5.
            double minId=Tortaria.Solvers.NVector.vector_min(ida.id);
            if(minId<0d){
              Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Ill_input;
              PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,FSharpFunc<double,Microsoft.FSharp.Core.Unit>>(new IllInputHandler(sft),new PrintfFormat<FSharpFunc<double,Microsoft.FSharp.Core.Unit>,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit,double>("id has illegal values.(minid=%g)")).Invoke(minId);
            }
            if(minId>0.5d){
              ida.sysindex=0;
            }
          }
          ida.epsNewt=ida.epiccon;
          ida.cjratio=1d;
          ida.nbacktr=0;
          // hic starts at a thousandth of the gap, e.g. 1e-3 for tn 0 and tout1 1.
          FSharpRef<double> hic=new FSharpRef<double>(1E-03*tdist);
          double lambda=IDAModule.wrms_norm_idmask(ida, ida.yp0, ida.ewt, ida.suppressalg);
          // Caps hic so that hic*lambda is at most 0.5; e.g. hic 1e-3 and lambda 2000 give hic
          // 2.5e-4.
          if(lambda>0.5d/hic.contents){
            hic.contents=0.5d/lambda;
          }
          if(tout1<ida.tn){
            hic.contents=-hic.contents;
          }
          // Compute initial stepsize and attempt solution by Newton iteration
          ida.hh=hic.contents;
          int nh;
          // Tag 1 uses cj 0 and a single attempt, so no step reduction takes place; other options
          // use 1/hic and up to maxnh attempts.
          if(icopt.Tag==1){
            ida.cj=0d;
            nh=1;
          }else{
            ida.cj=1d/hic.contents;
            nh=ida.maxnh;
          }
          // Two passes. Each pass writes its results back to phi[0] and phi[1], so failures in the
          // second pass restore the first pass's values. The second pass also keeps any hic, cj
          // and hh reduced in the first.
          for(int i=1;i<3;++i){
            SolveWithStepReduction(ida, icopt, hic, nh);
            Microsoft.FSharp.Core.Unit ewtResult;
            try{
              // An exception from efun between passes becomes an Ill_input SolverFailure.
              ewtResult=FSharpFunc<double[],double[]>.InvokeFast<Microsoft.FSharp.Core.Unit>(ida.efun,ida.yy0,ida.ewt);
            }catch(Exception exception1){
              object exception2=exception1 is System.Runtime.CompilerServices.RuntimeWrappedException? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception1).WrappedException: exception1;
              Exception exn=(Exception)exception2;
              Tortaria.Solvers.SolverFailType sft=Tortaria.Solvers.SolverFailType.Ill_input;
              ewtResult=PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.Unit,FSharpFunc<string,Microsoft.FSharp.Core.Unit>>(new EwtFailHandler(sft),new PrintfFormat<FSharpFunc<string,Microsoft.FSharp.Core.Unit>,Microsoft.FSharp.Core.Unit,string,Microsoft.FSharp.Core.Unit,string>("EwtFn failed during initial condition calculation with:\n  %s")).Invoke(Tortaria.Solvers.SolverUtils.get_exn_message(exn));
            }
            dst=ida.phi[0];
            src=ida.yy0;
            Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
            dst=ida.phi[1];
            src=ida.yp0;
            Buffer.BlockCopy(src,0,dst,0,src.Length * sizeof(double));
          }
          if(icopt.Equals(yaYdpInit,LanguagePrimitives.GenericEqualityComparer)){
            ida.hused=hic.contents;
          }
        }

        /// <summary>
        /// Used as the continuation of PrintFormatToStringThen. Invoke always throws a
        /// SolverFailure carrying the formatted message, the stored failure type and its fixed
        /// location, so no value is ever returned. The handler classes below follow the same
        /// pattern.
        /// </summary>
        [Serializable]
        internal class FnormResFailHandler : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal FnormResFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.fnorm");
            }
        }

        [Serializable]
        internal class FnormSolveFailHandler : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal FnormSolveFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.fnorm");
            }
        }

        [Serializable]
        internal class NewtonSolveFailHandler : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal NewtonSolveFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.newton");
            }
        }

        [Serializable]
        internal class NonlinearResFailHandler : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal NonlinearResFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.nonlinear_solve");
            }
        }

        [Serializable]
        internal class SetupFailHandler : FSharpFunc<string, Tortaria.Solvers.RecoverableRetValue>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal SetupFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Tortaria.Solvers.RecoverableRetValue Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.nonlinear_solve");
            }
        }

        [Serializable]
        internal class IllInputHandler : FSharpFunc<string, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal IllInputHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.calculate");
            }
        }

        [Serializable]
        internal class TooManyIterationsHandler : FSharpFunc<string, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal TooManyIterationsHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.calculate");
            }
        }

        [Serializable]
        internal class EwtFailHandler : FSharpFunc<string, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tortaria.Solvers.SolverFailType slvFailType;

            internal EwtFailHandler(Tortaria.Solvers.SolverFailType slvFailType){
              this.slvFailType=slvFailType;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(string msg){
              throw new Tortaria.Solvers.SolverFailure(msg,slvFailType,"IDAInitCond.calculate");
            }
        }
    }
}
