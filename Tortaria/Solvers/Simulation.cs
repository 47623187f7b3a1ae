using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Common;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Spojeni integratoru se simulatorem
    /// </summary>
    
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable()]
    public enum SimVarType
    {
        /// <summary>
        /// A dummy state has value 0, which keeps it at the front of every range counted from zero.
        /// </summary>
        DummyState = 0, // Meaningful for IDA dense jacobian and AD
        State = 1,
        StateDeriv = 2,
        Algebraic = 3,   // Multireal vars contains algebraics after
        Parameter = 4,
        AlgebraicInt = 5,
        ParameterInt = 6,
        AlgebraicBool = 7,
        ParameterBool = 8,
        /// <summary>
        /// Aliased to AlgebraicString, so the count of recorded kinds is 9 and covers values 0
        /// through 8.
        /// </summary>
        RecordedTypesCnt = AlgebraicString,
        AlgebraicString = 9,
        ParameterString = 10,
        /// <summary>
        /// Aliased to Alias, giving 11 non-alias kinds, values 0 through 10; Time comes after Alias
        /// and so falls outside this count.
        /// </summary>
        NonAliasTypesCnt = Alias,
        Alias = 11,
        Time = 12
    }    
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    [Serializable()]
    [AbstractClass()]
    public abstract partial class DAESystemMetadata : SystemMetadata
    {
        #region open properties
        // number of discrete zero crossing variables
        public abstract int ZeroCrossingsCount { get; }

        // number of relations (tests for mode initialization)
        public abstract int RelationsCount { get; }

        // the number of discrete samples
        public abstract int SampleTypesCount { get; }

        public abstract int OutputsCount { get; }

        public abstract int InputsCount { get; }

        /// <summary>
        /// number of initial residual equations
        /// </summary>
        public abstract int InitialResidualsCount { get; }

        // number of external objects (e.g. C structs)
        public abstract int ExternalObjectsCount { get; }

        // number of systems of linear equations
        public abstract int LinearSystemsCount { get; }

        // number of systems of non-linear equations
        public abstract int NonLinearSystemsCount { get;}

        // number of mixed systems of equations
        public abstract int MixedSystemsCount { get; }
        #endregion

        #region logic
        public abstract DAESystem NewSystem();
        
        #endregion

    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]   
    [Serializable()]
    public delegate RecoverableRetValue FunResidualDelegate(Tuple<double, double[], double[], double[], bool> args);
    
    /// <summary>
    /// definice membru jacobianu a funkci , ktera k nima prirazuji pristup
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    [AbstractClass()]
    public abstract class IDABandJacFun
    {
        /// <summary>
        /// The three tmp arrays are scratch vectors passed through from the IDA call.
        /// </summary>
        public abstract RecoverableRetValue Evaluate(IDA ida, double[] y, double[] yp, double[] rr, double[] tmp1, double[] tmp2, double[] tmp3);
    }
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    [AbstractClass()]
    public abstract class IDADenseJacFun
    {
        public abstract RecoverableRetValue Evaluate(IDA ida, double[] y, double[] yp, double[] rr, double[] tmp1, double[] tmp2, double[] tmp3);
    }
    
        
    /// <summary>
    /// Jake jsou moznosti tridy, ktera rekne linearnimi solveru, z jake definice je brana jeho chuze
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IIDALinearSolver
    {
        void Init(IDA ida);
        /// <summary>
        /// Called before Solve to prepare the solver from the current y, y' and residual vectors.
        /// </summary>
        RecoverableRetValue Setup(IDA ida, double[] yyp, double[] ypp, double[] rrp, double[] tmp1, double[] tmp2, double[] tmp3);
        /// <summary>
        /// Reports whether Setup does real work, so the caller can decide whether to call it.
        /// </summary>
        bool SetupNontrivial { get; }
        RecoverableRetValue Solve(IDA ida, double[] b, double[] weight, double[] ycur, double[] ypcur, double[] rrcur);
        /// <summary>
        /// An optional hook taking the integrator and an int.
        /// </summary>
        FSharpOption<FSharpFunc<IDA, FSharpFunc<int, Unit>>> Perf { get; }
        /// <summary>
        /// Per-period counters, kept apart from the running totals below.
        /// </summary>
        int NumJacEvals { get; } 
        int NumResEvals { get; }
        int TotalNumJacEvals { get; } 
        int TotalNumResEvals { get; }
    }
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    [AbstractClass()]
    public abstract partial class InputValue
    {
        internal int varIndex;
        internal double value;
        internal FSharpEvent<double> valueEvent;            
        /// <summary>
        /// Sets the input value; implementations use the stored index, value and event.
        /// </summary>
        public abstract void SetValue(double newValue);
    }

   
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    [AbstractClass()]
    public abstract class NonlinearSystemWithJacobian
    {
        /// <summary>
        /// Both members return an int status code rather than throwing.
        /// </summary>
        public abstract int Residual(double[] x, double[] fvec);            
        public abstract int Jacobian(double[] x, double[] fvec, double[] fjac);
    }
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]    
    public delegate int NonlinsysResidualDelegate(int n, double[] x, double[] f, int iflag);
    
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]    
    public delegate void FunZeroCrossingDelegate(Tuple<double, double[], double[], double[]> args);
    
    // set of values sharing variable index is distinguished by ValueSegmentType
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    public enum ValueSegmentType
    {
        // there is just one value for given variable index
        SameValue,

        // array value
        ArrayValue,

        // just a placeholder, no real value - variable has no value
        NotRecordedSegment
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]    
    [Serializable()]
    public partial class AliasValueHeader : SimValueHeader
    {
        // index of main variable the alias is connected to
        internal int varIndex;

        // if the alias is opposite to main variable value
        internal bool isNegated;
    }
}
