using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Tortaria.Models.Acidbase.Scr2Buffers;
using Tortaria.Solvers;
using Xunit;

/// <summary>
/// The IDA integrator (IDAModule), its consistent initial condition (IDAInitCond) and the bridge
/// that simulates a DAESystem with it (IDASimulationFactory).
/// </summary>
public class IntegratorTests
{
    /// <summary>An IDA with a dense solver for the residual res(t, y, y', delta).</summary>
    static IDA Create(Func<double, double[], double[], double[], RecoverableRetValue> res, double[] y0, double[] yp0, double rtol = 1e-8)
    {
        FunResidualDelegate r = p => res(p.Item1, p.Item2, p.Item3, p.Item4);
        var atol = new double[y0.Length];
        Array.Fill(atol, rtol);
        return IDAModule.create(r, 0.0, y0, yp0, IDAModule.ewt_sv(rtol, atol), new IDADense());
    }

    static readonly RecoverableRetValue Ok = RecoverableRetValue.Success;

    static FSharpFunc<Unit, Unit> Emit(Action a) => FSharpFunc<Unit, Unit>.FromConverter(_ => { a(); return null; });

    [Fact]
    public void Buffers_AcidImpulse_StopsAtTheZeroCrossingOfTheRatio()
    {
        // An acid impulse turns the buffer to its acid form; the ratio HBuff/Buff crosses 1 once.
        var sys = new Buffers();
        var events = new List<(double t, double ratio, bool rel)>();
        var sim = new IDASimulationFactory(0.0, 10.0, 0.1, 1e-6).CreateInitializedSimulation(sys,
            Emit(() => events.Add((sys.Time, sys.Algebraics[9], sys.Relations[0]))));
        for (int i = 0; i < 5; i++) sim.Step();
        Assert.All(events, e => Assert.False(e.rel));
        sys.States[3] += 6e-4;
        sim.ReInit();
        for (int i = 0; i < 10; i++) sim.Step();
        var crossing = events.FindAll(e => Math.Abs(e.t * 10 - Math.Round(e.t * 10)) > 1e-6);
        Assert.Single(crossing);
        Assert.InRange(crossing[0].t, 0.5, 0.6);
        Assert.Equal(1.0, crossing[0].ratio, 1e-6);
        Assert.True(crossing[0].rel);
        Assert.Equal(crossing[0].t, sys.LastEventTime);
        Assert.True(sys.Algebraics[9] > 2.0);
    }

    [Fact]
    public void BuffersTitc_InitialisesTheAcidFormOfTheBufferAtPH7()
    {
        var sys = new BuffersTitc();
        new IDASimulationFactory(0.0, 1.0, 0.1, 1e-6).CreateInitializedSimulation(sys, Emit(() => { }));
        // cHo = 1e-7 At / (Ka1 + 1e-7), at the defaults Ka1 = 1e-6 and At = 1 mM.
        Assert.Equal(1e-7 * 1e-3 / (1e-6 + 1e-7), sys.get_Value(BuffersTitc.SystemMetadata.SimVarInfo("cHo")), 12);
    }

    [Theory]
    [InlineData(1.0)]
    [InlineData(-1.0)]   // toward an earlier time
    public void InitialCondition_CorrectsTheDerivative(double tout1)
    {
        // y' = -y with y(0) = 2 given an inconsistent y'(0) = 0.
        var ida = Create((t, y, yp, d) => { d[0] = -y[0] - yp[0]; return Ok; }, new[] { 2.0 }, new[] { 0.0 });
        IDAInitCond.calculate(ida, InitCondOpt.YA_YDP_Init, tout1);
        double[] y0 = new double[1], yp0 = new double[1];
        IDAModule.get_consistent_ic(ida, y0, yp0);
        Assert.Equal(2.0, y0[0]);
        Assert.Equal(-2.0, yp0[0], 1e-8);
    }

    [Fact]
    public void Solve_InterpolatesToToutAndNeverStepsPastTstop()
    {
        // y' = -y; the residual is undefined after t = 1, where tstop is set.
        var ida = Create((t, y, yp, d) =>
        {
            if (t > 1.0) throw new InvalidOperationException("past tstop");
            d[0] = -y[0] - yp[0];
            return Ok;
        }, new[] { 1.0 }, new[] { -1.0 });
        IDAModule.set_tstop(ida, 1.0);
        double[] y = new double[1], yp = new double[1];
        Assert.Equal(IDAModule.SUCCESS, IDAModule.solve(ida, 0.3, out double t1, y, yp));
        Assert.Equal(0.3, t1);
        Assert.Equal(Math.Exp(-0.3), y[0], 1e-6);
        Assert.Equal(-Math.Exp(-0.3), yp[0], 1e-5);
        Assert.Equal(IDAModule.SUCCESS, IDAModule.solve(ida, 1.0, out double t2, y, yp));
        Assert.Equal(1.0, t2);
        Assert.Equal(Math.Exp(-1.0), y[0], 1e-6);
    }

    [Fact]
    public void ErrorTest_RejectsStepsOverAJumpAndKeepsTheAccuracy()
    {
        // y' = u(t) - y with u jumping from 0 to 1 at t = 0.5: y(1) = 1 - exp(-0.5).
        var ida = Create((t, y, yp, d) => { d[0] = (t < 0.5 ? 0.0 : 1.0) - y[0] - yp[0]; return Ok; }, new[] { 0.0 }, new[] { 0.0 }, 1e-6);
        double[] y = new double[1], yp = new double[1];
        IDAModule.solve(ida, 1.0, out _, y, yp);
        Assert.True(ida.netf.n > 0);                    // error test failures
        Assert.Equal(1.0 - Math.Exp(-0.5), y[0], 1e-4);
    }

    [Fact]
    public void RootFindProblems_AreEqualOnlyWithEqualRootFunctionValues()
    {
        FunZeroCrossingDelegate g = p => { }, other = p => { };
        var a = new RootFindProblem(g, 1);
        var b = new RootFindProblem(g, 1);
        IEqualityComparer comp = LanguagePrimitives.GenericEqualityComparer;
        Assert.True(((IStructuralEquatable)a).Equals(b, comp));
        Assert.Equal(a.GetHashCode(comp), b.GetHashCode(comp));
        b.glo[0] = 1.0;                                          // g at tlo differs
        Assert.False(((IStructuralEquatable)a).Equals(b, comp));
        Assert.False(a.Equals(new RootFindProblem(other, 1)));   // other root functions
    }

    [Fact]
    public void RootFinding_ReturnsTheEarliestOfTwoRootsInOneStep()
    {
        // y' = 1 from y = 0; g0 = y - 0.3 and g1 = 0.2 - y cross zero at 0.3 and 0.2.
        var ida = Create((t, y, yp, d) => { d[0] = 1.0 - yp[0]; return Ok; }, new[] { 0.0 }, new[] { 1.0 });
        IDAModule.root_init(ida, 2, p => { p.Item4[0] = p.Item2[0] - 0.3; p.Item4[1] = 0.2 - p.Item2[0]; });
        double[] y = new double[1], yp = new double[1];
        Assert.Equal(IDAModule.ROOT_RETURN, IDAModule.solve(ida, 1.0, out double t1, y, yp));
        Assert.Equal(0.2, t1, 1e-10);
        Assert.Equal(IDAModule.ROOT_RETURN, IDAModule.solve(ida, 1.0, out double t2, y, yp));
        Assert.Equal(0.3, t2, 1e-10);
        Assert.Equal(IDAModule.SUCCESS, IDAModule.solve(ida, 1.0, out double t3, y, yp));
        Assert.Equal(1.0, y[0], 1e-8);
    }

    public static IEnumerable<object[]> Unsolvable()
    {
        // The residual throws.
        yield return new object[] { (Func<double, double[], double[], double[], RecoverableRetValue>)((t, y, yp, d) => throw new DivideByZeroException()), SolverFailType.Res_fail };
        // The residual keeps failing recoverably.
        yield return new object[] { (Func<double, double[], double[], double[], RecoverableRetValue>)((t, y, yp, d) => RecoverableRetValue.CanRecover), SolverFailType.Rep_res_err };
        // The residual does not depend on y or y': the Jacobian is singular at every step size.
        yield return new object[] { (Func<double, double[], double[], double[], RecoverableRetValue>)((t, y, yp, d) => { d[0] = 1.0; return Ok; }), SolverFailType.Conv_fail };
    }

    [Theory]
    [MemberData(nameof(Unsolvable))]
    public void Solve_UnsolvableSystemFailsWithItsKind(Func<double, double[], double[], double[], RecoverableRetValue> res, SolverFailType kind)
    {
        var ida = Create(res, new[] { 1.0 }, new[] { 0.0 });
        double[] y = new double[1], yp = new double[1];
        var e = Assert.Throws<SolverFailure>(() => IDAModule.solve(ida, 1.0, out _, y, yp));
        Assert.Equal(kind, e.Data1);
    }
}
