/*
 * Holds the runtime state of a simulated model: typed value arrays for states, their derivatives,
 * algebraics and parameters, their pre-event copies, relation flags with hysteresis data, and the
 * flags and queues read between solver steps. Concrete models supply the abstract Fun* routines,
 * while the virtual hooks either do nothing or throw until a model overrides them. FunResidual and
 * FunZeroCrossing evaluate the model at a caller's time and state vector by pointing states at
 * that vector for the call, then restore statesBackup and the time in a finally block. The
 * indexers resolve a variable index through the metadata to one typed array and apply its sign.
 * StorePreValues and storeRelations copy current values into the pre arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers
{
    [System.Serializable]
    public abstract partial class DAESystem
    {
        /// <summary>
        /// Backing fields for the properties below. SetZeroCrossingHysteresisTolerances writes the
        /// two hysteresis fields directly, and FunResidual and FunZeroCrossing change currentTime
        /// for the length of their calls.
        /// </summary>
        internal double hystRelTolValue;
        internal double hystAbsTolValue;
        internal double currentTime;
        internal bool didEventStep;
        internal double lastEventTime;
        /// <summary>
        /// FunResidual sets this from its isCallFromJacobian argument for the evaluation and resets
        /// it to false afterwards, even if FunODE throws.
        /// </summary>
        internal bool isJacobianEvaluation;
        internal bool isSolutionEvaluation;
        internal bool isDiscreteEvaluation;
        internal bool isContinuousEvaluation;
        internal bool sampleActivated;

        /// <summary>
        /// Called by FunResidual and FunZeroCrossing after states and time have been pointed at the
        /// evaluation point. FunResidual then reads statesDerivatives as the ODE result, so this
        /// routine must write its output there.
        /// </summary>
        public abstract void FunODE();

        public abstract void InputFun();

        public abstract void OutputFun();

        /// <summary>
        /// Receives the time and the array to fill. FunZeroCrossing calls it last, after FunODE and
        /// FunAlgebraics.
        /// </summary>
        public abstract void FunZeroCrossings(double t, double[] zeroCrossings);

        public abstract void FunStoreDelayed();

        public abstract void InitialResidual(double[] values, double[][] results);

        public abstract bool FunDAE();

        public abstract void FunAlgebraics();

        public abstract void FunUpdateRelations();

        public double HystRelTol
        {
            get
            {
                return this.hystRelTolValue;
            }
            set
            {
                this.hystRelTolValue = value;
            }
        }

        public double HystAbsTol
        {
            get
            {
                return this.hystAbsTolValue;
            }
            set
            {
                this.hystAbsTolValue = value;
            }
        }

        /// <summary>
        /// During FunResidual and FunZeroCrossing this returns the evaluation time t, because both
        /// set currentTime before calling the model and restore it afterwards.
        /// </summary>
        public double Time
        {
            get
            {
                return this.currentTime;
            }
            set
            {
                this.currentTime = value;
            }
        }

        public bool DidEventStep
        {
            get
            {
                return this.didEventStep;
            }
            set
            {
                this.didEventStep = value;
            }
        }

        public double LastEventTime
        {
            get
            {
                return this.lastEventTime;
            }
            set
            {
                this.lastEventTime = value;
            }
        }

        public bool IsJacobianEvaluation
        {
            get
            {
                return this.isJacobianEvaluation;
            }
            set
            {
                this.isJacobianEvaluation = value;
            }
        }

        public bool IsSolutionEvaluation
        {
            get
            {
                return this.isSolutionEvaluation;
            }
            set
            {
                this.isSolutionEvaluation = value;
            }
        }

        public bool IsDiscreteEvaluation
        {
            get
            {
                return this.isDiscreteEvaluation;
            }
            set
            {
                this.isDiscreteEvaluation = value;
            }
        }

        public bool IsContinuousEvaluation
        {
            get
            {
                return this.isContinuousEvaluation;
            }
            set
            {
                this.isContinuousEvaluation = value;
            }
        }

        public bool SampleActivated
        {
            get
            {
                return this.sampleActivated;
            }
            set
            {
                this.sampleActivated = value;
            }
        }

        /// <summary>
        /// Stores a fixed 1e-4 fraction of each tolerance, not the tolerance itself. For example,
        /// an absolute tolerance of 1e-6 gives HystAbsTol 1e-10. Setting the properties directly
        /// skips this scaling.
        /// </summary>
        public void SetZeroCrossingHysteresisTolerances(double relativeTolerance, double absoluteTolerance)
        {
            this.hystAbsTolValue = 0.0001 * absoluteTolerance;
            this.hystRelTolValue = 0.0001 * relativeTolerance;
        }

        internal DAESystemMetadata systemMetadata;

        public DAESystemMetadata Metadata
        {
            get
            {
                return this.systemMetadata;
            }
        }

        internal bool isBand;

        public bool IsBand
        {
            get
            {
                return this.isBand;
            }
            set
            {
                this.isBand = value;
            }
        }

        internal bool isInSample;

        public bool IsInSample
        {
            get
            {
                return this.isInSample;
            }
            set
            {
                this.isInSample = value;
            }
        }

        internal bool initial;

        public bool Initial
        {
            get
            {
                return this.initial;
            }
            set
            {
                this.initial = value;
            }
        }

        internal bool terminal;

        public bool Terminal
        {
            get
            {
                return this.terminal;
            }
            set
            {
                this.terminal = value;
            }
        }

        internal double lastEmittedTime;

        public double LastEmittedTime
        {
            get
            {
                return this.lastEmittedTime;
            }
            set
            {
                this.lastEmittedTime = value;
            }
        }

        internal bool forceEmit;

        public bool ForceEmit
        {
            get
            {
                return this.forceEmit;
            }
            set
            {
                this.forceEmit = value;
            }
        }

        internal bool acceptedStep;

        public bool AcceptedStep
        {
            get
            {
                return this.acceptedStep;
            }
            set
            {
                this.acceptedStep = value;
            }
        }

        /// <summary>
        /// The array the model reads as its states. ReplaceStates, FunResidual and FunZeroCrossing
        /// repoint it, so an earlier States result may no longer be the current array.
        /// </summary>
        internal double[] states;

        public double[] States
        {
            get
            {
                return this.states;
            }

        }

        /// <summary>
        /// Every restore path, meaning RestoreStates and the finally blocks of FunResidual and
        /// FunZeroCrossing, puts states back to this array. It must refer to the system's own state
        /// array before any of them runs; if it is null, states becomes null after a restore.
        /// </summary>
        internal double[] statesBackup;

        /// <summary>
        /// Replaces the internal states array with a new array.
        /// Useful when certain external code doesn't want to
        /// evaluate the FunODE with internal states.
        /// Replacement of the states array is tied with corresponding
        /// replacement of the statesDerivatives.
        /// Replacement of just one of the arrays might cause the updates
        /// made in FunODE to appear at wrong places, or in the wrong arrays.
        /// </summary>
        /// <param name="newStates"></param>
        public void ReplaceStates(double[] newStates)
        {
            // Only repoints states and leaves statesBackup alone. RestoreStates, or the end of any
            // FunResidual or FunZeroCrossing call, therefore returns to the original array, not to
            // newStates.
            states = newStates;
        }

        public void RestoreStates()
        {
            this.states = this.statesBackup;
        }

        internal double[] statesDerivatives;

        /// <summary>
        /// Derivatives of the states.
        /// </summary>
        /// <value>The states derivatives.</value>
        public double[] StatesDerivatives
        {
            get
            {
                return this.statesDerivatives;
            }

        }

        /// <summary>
        /// Restore target for RestoreStatesDerivatives. No evaluation method here swaps the
        /// derivatives, so FunResidual reads FunODE's output from whatever statesDerivatives
        /// currently is.
        /// </summary>
        internal double[] statesDerivativesBackup;

        /// <summary>
        /// Replaces the internal statesDerivatives array with a new array.
        /// Useful when certain external code doesn't want to
        /// evaluate the FunODE with internal states.
        /// Replacement of the states array is tied with corresponding
        /// replacement of the statesDerivatives.
        /// Replacement of just one of the arrays might cause the updates
        /// made in FunODE to appear at wrong places, or in the wrong arrays.
        /// </summary>
        /// <param name="newStatesDerivatives"></param>
        public void ReplaceStatesDerivatives(double[] newStatesDerivatives)
        {
            // statesDerivativesBackup is not updated, so RestoreStatesDerivatives returns to the
            // original array rather than to newStatesDerivatives.
            statesDerivatives = newStatesDerivatives;
        }

        public void RestoreStatesDerivatives()
        {
            this.statesDerivatives = this.statesDerivativesBackup;
        }

        internal double[] algebraics;

        /// <summary>
        /// Vector for alg., real var. state
        /// </summary>
        /// <value>The algebraics.</value>
        public double[] Algebraics
        {
            get
            {
                return this.algebraics;
            }

        }

        internal int[] algebraicsInt;

        /// <summary>
        /// Vector for alg., int. var. state.
        /// </summary>
        /// <value>The algebraics int.</value>
        public int[] AlgebraicsInt
        {
            get
            {
                return this.algebraicsInt;
            }

        }

        internal bool[] algebraicsBool;

        /// <summary>
        /// Vector for alg. boolean variables.
        /// </summary>
        /// <value>The algebraics bool.</value>
        public bool[] AlgebraicsBool
        {
            get
            {
                return this.algebraicsBool;
            }

        }

        internal string[] algebraicsString;

        /// <summary>
        /// Vector for alg. string variables.
        /// </summary>
        /// <value>The algebraics string.</value>
        public string[] AlgebraicsString
        {
            get
            {
                return this.algebraicsString;
            }

        }

        internal double[] parameters;

        /// <summary>
        /// Vector of parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public double[] Parameters
        {
            get
            {
                return this.parameters;
            }

        }

        internal int[] parametersInt;

        /// <summary>
        /// Vector of  integer parameters.
        /// </summary>
        /// <value>The parameters int.</value>
        public int[] ParametersInt
        {
            get
            {
                return this.parametersInt;
            }

        }

        internal bool[] parametersBool;

        /// <summary>
        /// Vector of boolean parameters.
        /// </summary>
        /// <value>The parameters bool.</value>
        public bool[] ParametersBool
        {
            get
            {
                return this.parametersBool;
            }

        }

        internal string[] parametersString;

        public string[] ParametersString
        {
            get
            {
                return this.parametersString;
            }

        }

        /// <summary>
        /// The default does nothing, so a model with no external objects needs no override.
        /// </summary>
        public virtual void FunCallExternalObjectConstructors()
        {
        }

        public virtual void FunCallExternalObjectDestructors()
        {
        }

        public virtual void FunZeroCrossing(double t, double[] xx, double[] xd, double[] zeroCrossings)
        {
            // The model's zero-crossing functions at (t, xx), evaluated as FunResidual evaluates
            // the ODE: xx is put in place of the states for the call.
            double oldTime = currentTime;
            // FunODE runs before FunAlgebraics and FunZeroCrossings, so the crossing functions see
            // derivatives and algebraics computed for xx and t.
            try
            {
                this.states = xx;
                currentTime = t;
                this.FunODE();
                this.FunAlgebraics();
                this.FunZeroCrossings(t, zeroCrossings);
            }
            finally
            {
                // states returns to statesBackup, not to the array in use before the call, and the
                // time returns to its earlier value. This also happens when a model routine
                // throws.
                this.states = this.statesBackup;
                this.currentTime = oldTime;
            }
        }

        /// <summary>
        /// Throws until a model overrides it. The same holds for FunDAEOutput2, FunUpdateDepend,
        /// UpdateBoundStartValues, CheckForDiscreteVarChanges, CheckForDiscreteChanges,
        /// FunSampleInit, FunUpdateSample and UpdateBoundParameters.
        /// </summary>
        public virtual void FunDAEOutput()
        {
            throw new Exception("FunDAEOutput not implemented");
        }

        public virtual void FunDAEOutput2()
        {
            throw new Exception("FunDAEOutput2 not implemented");
        }

        /// <summary>
        /// The default is empty, as is FunWhen, so a model can leave these as they are.
        /// </summary>
        public virtual void FunHandleZeroCrossing(int var)
        {
        }

        public virtual void FunUpdateDependents()
        {
        }

        public virtual void FunUpdateDepend()
        {
            throw new Exception("FunUpdateDepend not implemented");
        }

        public virtual void FunWhen(int var)
        {
        }

        public virtual void UpdateBoundStartValues()
        {
            throw new Exception("UpdateBoundStartValues() missing in generated code.");
        }

        internal double[] jroot;

        public double[] Jroot
        {
            get
            {
                return this.jroot;
            }

        }

        internal object[] externalObjects;

        public object[] ExternalObjects
        {
            get
            {
                return this.externalObjects;
            }
        }

        /// <summary>
        /// Current relation results. storeRelations copies them into preRelations, and
        /// CheckRelations compares the two.
        /// </summary>
        internal bool[] relations;

        public bool[] Relations
        {
            get
            {
                return this.relations;
            }
        }

        /// <summary>
        /// UpdateHysteresis rewrites these flags from relationsZC.
        /// </summary>
        internal bool[] relationsHystEnabled;

        public bool[] RelationsHysteresisEnabled
        {
            get
            {
                return this.relationsHystEnabled;
            }
        }

        internal double[] relationsZC;

        public double[] RelationsZeroCrossing
        {
            get
            {
                return this.relationsZC;
            }
        }

        internal double[] mathEventsValuePre;

        public double[] MathEventsValuePre
        {
            get
            {
                return this.mathEventsValuePre;
            }
        }

        public virtual void FunInitialNonLinearSystem()
        {
        }

        public virtual void FunInitialEquations()
        {
        }

        /// <summary>
        /// Defaults to false; a model turns it on only by overriding.
        /// </summary>
        public virtual bool UseSymbolicInitialization
        {
            get
            {
                return false;
            }
        }

        #region writeable
        /// <summary>
        /// StorePreValues fills this from states with a byte copy, so it must be at least as long
        /// as states or the copy throws.
        /// </summary>
        internal double[] preStates;

        public double[] PreStates
        {
            get
            {
                return this.preStates;
            }
        }

        internal double[] preStatesDerivatives;

        public double[] PreStatesDerivatives
        {
            get
            {
                return this.preStatesDerivatives;
            }
        }

        internal double[] preAlgebraics;

        public double[] PreAlgebraics
        {
            get
            {
                return this.preAlgebraics;
            }
        }

        internal int[] preAlgebraicsInt;

        public int[] PreAlgebraicsInt
        {
            get
            {
                return this.preAlgebraicsInt;
            }
        }

        internal bool[] preAlgebraicsBool;

        public bool[] PreAlgebraicsBool
        {
            get
            {
                return this.preAlgebraicsBool;
            }
        }

        /// <summary>
        /// Typed as object[] although it is filled from the string[] algebraicsString. Array.Copy
        /// stores the same string references into it.
        /// </summary>
        internal object[] preAlgebraicsString;

        public object[] PreAlgebraicsString
        {
            get
            {
                return this.preAlgebraicsString;
            }
        }

        /// <summary>
        /// Snapshot written by storeRelations and read by CheckRelations. Its length sets how many
        /// relations CheckRelations compares.
        /// </summary>
        internal bool[] preRelations;

        public bool[] PreRelations
        {
            get
            {
                return this.preRelations;
            }
        }

        /// <summary>
        /// should return true iff update is needed
        /// </summary>
        public virtual bool CheckForDiscreteVarChanges()
        {
            throw new Exception("CheckForDiscreteVarChanges is renamed to CheckForDiscreteChanges in generated code and is dummy");
        }

        public virtual bool CheckForDiscreteChanges()
        {
            throw new Exception("CheckForDiscreteChanges not implemented");
        }

        /// <summary>
        /// not implemented in simulation runtime
        /// </summary>
        public virtual void FunSampleInit()
        {
            throw new Exception("FunSampleInit not implemented");
        }

        public virtual void FunUpdateSample()
        {
            throw new Exception("FunUpdateSample not implemented");
        }

        /// <summary>
        /// The three-argument sample method asks this queue whether a given index is queued.
        /// </summary>
        internal EventQueue eventQueue;

        public EventQueue EventQueue
        {
            get
            {
                return this.eventQueue;
            }
        }

        internal SampleHeap sampleHeap;

        public SampleHeap SampleHeap
        {
            get
            {
                return sampleHeap;
            }
        }

        internal NLSystem[] nonLinearSystems;

        public NLSystem[] NonLinearSystems
        {
            get
            {
                return this.nonLinearSystems;
            }
        }

        internal double[] wrkZeroCrossingsBackup;

        public double[] WrkZeroCrossingsBackup
        {
            get
            {
                return this.wrkZeroCrossingsBackup;
            }
        }

        internal EventQueue wrkTmpEventQueue;

        public EventQueue WrkTmpEventQueue
        {
            get
            {
                return this.wrkTmpEventQueue;
            }
        }

        internal double[] statesLeft;

        public double[] StatesLeft
        {
            get
            {
                return this.statesLeft;
            }
        }

        internal double[] statesRight;

        public double[] StatesRight
        {
            get
            {
                return this.statesRight;
            }
        }
        #endregion

        internal SimStore simStore;

        /// <summary>
        /// The default residual function.
        /// </summary>
        /// <param name="t">Time</param>
        /// <param name="x">The states</param>
        /// <param name="xd">Derivatives of the states (used as inputs)</param>
        /// <param name="delta">The residuals</param>
        /// <param name="isCallFromJacobian">Does a user of the residual function want to just compute it or also its partial derivatives?</param>
        /// <returns>Sucess or failure.
        /// Failure doesn't cause distruction of the program, only that the solutionis not acceptable for the solver.
        /// </returns>
        public RecoverableRetValue FunResidual
            (double t, double[] x, double[] xd, double[] delta, bool isCallFromJacobian)
        {
            // The flag is overwritten with the argument rather than saved, and the finally block
            // sets it to false. A flag that was set before the call is therefore not restored.
            IsJacobianEvaluation = isCallFromJacobian;
            double oldTime;
            
            oldTime = Time;
            try
            {
                // The caller's x becomes the states for FunODE and t becomes the time; the finally
                // block undoes both. If FunODE throws, the exception propagates instead of a
                // return value.
                this.states = x;
                currentTime = t;
                this.FunODE();
                double[] fODE = this.statesDerivatives;
                // Each residual is the model's derivative minus the given derivative: for fODE {2,
                // 5} and xd {1.5, 5}, delta becomes {0.5, 0}. The loop runs over delta, so fODE
                // and xd must be at least as long.
                for (int i = 0; i < delta.Length; ++i)
                {
                    delta[i] = fODE[i] - xd[i];
                }
            }
            finally
            {
                this.states = this.statesBackup;
                this.currentTime = oldTime;
                IsJacobianEvaluation = false;
            }
            // Success is returned on every normal exit; failure shows up only as an exception.
            return RecoverableRetValue.Success;
        }

        public FunResidualDelegate FunResidualDelegate
        {
            get
            {
                // Each read creates a new invoker bound to this system and returns its Invoke
                // method, so two reads give two distinct delegates.
                return new SolverHelpers.ResidualInvoker(this).Invoke;
            }
        }

        public FunZeroCrossingDelegate FunZeroCrossingDelegate
        {
            get
            {
                return new SolverHelpers.ZeroCrossingInvoker(this).Invoke;
            }
        }



        public System.Array SourceArrayFromVarType(SimVarType varTyp)
        {
            return sourceArrayFromVarType(varTyp);
        }

        /// <summary>
        /// Takes the variable index with it's v-Type and extracts real value.
        /// </summary>
        public double this[int varIndex]
        {
            get
            {
                SimVarType simVarTyp = SimVarType.State;
                bool isNegated = false;
                // GetRecordedIndex reports, through ref arguments, which array holds the variable,
                // its position there and whether it is stored negated. The initial State and false
                // are what the switch sees if the call leaves them unchanged.
                int ix = systemMetadata.GetRecordedIndex(varIndex, ref simVarTyp, ref isNegated);
                double rslt;
                switch (simVarTyp)
                {
                    case SimVarType.State:
                        rslt = states[ix];
                        break;
                    case SimVarType.StateDeriv:
                        rslt = statesDerivatives[ix];
                        break;
                    case SimVarType.Algebraic:
                        rslt = algebraics[ix];
                        break;
                    case SimVarType.Parameter:
                        rslt = parameters[ix];
                        break;
                    case SimVarType.AlgebraicInt:
                        // Integer values widen to double exactly.
                        rslt = algebraicsInt[ix];
                        break;
                    case SimVarType.ParameterInt:
                        rslt = parametersInt[ix];
                        break;
                    case SimVarType.AlgebraicBool:
                        // After the final sign flip, a negated bool reads as its logical negation:
                        // true gives 0.0 and then -0.0, and false gives -1.0 and then 1.0. A plain
                        // bool reads true as 1.0 and false as 0.0.
                        rslt = isNegated
                            ? (algebraicsBool[ix] ? 0.0 : -1.0)
                            : (algebraicsBool[ix] ? 1.0 : 0.0);
                        break;
                    case SimVarType.ParameterBool:
                        rslt = isNegated
                            ? (parametersBool[ix] ? 0.0 : -1.0)
                            : (parametersBool[ix] ? 1.0 : 0.0);
                        break;
                    case SimVarType.AlgebraicString:
                        throw new ArgumentException("cannot convert string->double", "info");
                    case SimVarType.ParameterString:
                        throw new ArgumentException("cannot convert string->double", "info");
                    case SimVarType.Alias:
                        throw new InvalidOperationException("Unexpected Alias typ.");
                    // Time can be read here, but the setter rejects it.
                    case SimVarType.Time:
                        rslt = Time;
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected varIndex typ.");
                }
                // The sign flip applies to every kind, so a negated real stored as 3.0 reads as
                // -3.0.
                return isNegated ? -rslt : rslt;
            }
            set
            {
                SimVarType simVarTyp = SimVarType.State;
                bool isNegated = false;
                int ix = systemMetadata.GetRecordedIndex(varIndex, ref simVarTyp, ref isNegated);
                // The sign is applied before storing: writing 3.0 to a negated real stores -3.0,
                // and reading it gives back 3.0.
                double signedValue = isNegated ? -value : value;
                switch (simVarTyp)
                {
                    case SimVarType.State:
                        states[ix] = signedValue;
                        break;
                    case SimVarType.StateDeriv:
                        statesDerivatives[ix] = signedValue;
                        break;
                    case SimVarType.Algebraic:
                        algebraics[ix] = signedValue;
                        break;
                    case SimVarType.Parameter:
                        parameters[ix] = signedValue;
                        break;
                    case SimVarType.AlgebraicInt:
                        // The cast truncates toward zero: 2.7 stores 2, and a negated variable
                        // given 2.7 stores -2.
                        algebraicsInt[ix] = (int)signedValue;
                        break;
                    case SimVarType.ParameterInt:
                        parametersInt[ix] = (int)signedValue;
                        break;
                    case SimVarType.AlgebraicBool:
                        // For a negated bool, signedValue is -value, so a value of 0 stores true and
                        // any nonzero value stores false.
                        algebraicsBool[ix] = (isNegated) ? (signedValue == 0) : (signedValue != 0);
                        break;
                    case SimVarType.ParameterBool:
                        // Same rule as for algebraic bools, and it reverses the getter. Writing
                        // 1.0 to a negated bool stores false, which reads back as 1.0; writing 0.0
                        // stores true, which reads back as -0.0.
                        parametersBool[ix] = (isNegated) ? (signedValue == 0) : (signedValue != 0);
                        break;
                    case SimVarType.AlgebraicString:
                        throw new ArgumentException("cannot convert string->double", "info");
                    case SimVarType.ParameterString:
                        throw new ArgumentException("cannot convert string->double", "info");
                    case SimVarType.Alias:
                        throw new InvalidOperationException("Unexpected Alias typ.");
                    case SimVarType.Time:
                        throw new InvalidOperationException("Time cannot be set.");
                    default:
                        throw new InvalidOperationException("Unexpected varIndex typ.");
                }
            }
        }

        /// <summary>
        /// Takes the variable info with it's v-Type and extracts real value.
        /// </summary>
        public double this[SimVarInfo info]
        {
            get
            {
                // info is passed to EnsureSameMetaData with this system's metadata before its
                // varIndex is used. The integer indexer then does the type dispatch and sign
                // handling.
                info.EnsureSameMetaData(systemMetadata);
                return this[info.varIndex];
            }
            set
            {
                info.EnsureSameMetaData(systemMetadata);
                this[info.varIndex] = value;
            }
        }

        /// <summary>
        /// Takes the variable name and extracts real value.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public double get_ValueByName(string name)
        {
            // The name is looked up in the metadata's allVarDictionary and the result goes to the
            // indexer, so the sign and type rules match direct indexing.
            return this[systemMetadata.allVarDictionary[name]];
        }

        /// <summary>
        /// Takes the variable name and sets real value.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void set_ValueByName(string name, double v)
        {
            this[systemMetadata.allVarDictionary[name]] = v;
        }

        public static SimVarInfo[] FilterSimVarInfos(
            IEnumerable<string> varNames, SimVarInfo[] varInfos)
        {
            // Names go into a set for the membership test. The result keeps the order of varInfos,
            // keeps every matching entry including repeated names in varInfos, and ignores names
            // that match nothing.
            var set = new HashSet<string>(varNames);
            return Array.FindAll(varInfos, info => set.Contains(info.Name));
        }

        public void StorePreValues()
        {
            // These are byte-level copies, so each count is the element count times the element
            // size; a states array of 4 doubles copies 32 bytes. Each pre array must be at least
            // as long as its source. Only states, derivatives and the four kinds of algebraics are
            // copied.
            Buffer.BlockCopy(states, 0, preStates, 0, states.Length * sizeof(double));
            Buffer.BlockCopy(statesDerivatives, 0, preStatesDerivatives, 0, statesDerivatives.Length * sizeof(double));
            Buffer.BlockCopy(algebraics, 0, preAlgebraics, 0, algebraics.Length * sizeof(double));
            Buffer.BlockCopy(algebraicsInt, 0, preAlgebraicsInt, 0, algebraicsInt.Length * sizeof(int));
            Buffer.BlockCopy(algebraicsBool, 0, preAlgebraicsBool, 0, algebraicsBool.Length * sizeof(bool));
            // Array.Copy is used here because Buffer.BlockCopy accepts only arrays of primitive
            // types, and string is not primitive.
            Array.Copy(algebraicsString, 0, preAlgebraicsString, 0, algebraicsString.Length);
        }

        public void storeRelations()
        {
            // sizeof(bool) is 1, so the byte count equals the element count. When the two arrays
            // have equal lengths, CheckRelations returns false after this call until some relation
            // changes.
            Buffer.BlockCopy(relations, 0, preRelations, 0, relations.Length * sizeof(bool));
        }

        public void UpdateHysteresis()
        {
            bool[] enabled = this.relationsHystEnabled;
            double[] zc = this.relationsZC;
            for (int i = 0; i < enabled.Length; i++)
            {
                // A relation's hysteresis is enabled when its zero-crossing value is zero or
                // below: relationsZC {-0.2, 0.0, 0.3} gives {true, true, false}. The loop runs
                // over relationsHystEnabled, so relationsZC must be at least as long.
                enabled[i] = zc[i] <= 0.0;
            }
        }

        internal void initializeNonDefaultDataFromModel()
        {
            // Start values are loaded for the real, integer and boolean kinds; string variables
            // get no start value here.
            SolverHelpers.FillSimVarArrays<double>(this, systemMetadata.startValues);
            SolverHelpers.FillSimVarArrays<int>(this, systemMetadata.startValuesInt);
            SolverHelpers.FillSimVarArrays<bool>(this, systemMetadata.startValuesBool);
        }

        public virtual void UpdateBoundParameters()
        {
            throw new Exception("UpdateBoundParameters() missing in generated code.");
        }
    }
}
