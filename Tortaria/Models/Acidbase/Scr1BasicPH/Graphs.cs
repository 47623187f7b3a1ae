/*
 * Simulates a pH sweep in which pH rises linearly with simulation time, starting from the second
 * parameter, and derives the hydrogen and hydroxide concentrations and pOH from it on every
 * evaluation. The static constructor builds one metadata object holding the variable names,
 * aliases and start values. Every instance hands that object to the base solver class, and the
 * nested metadata class reports the model's counts and creates new instances. The
 * initial-equation, algebraic and DAE callbacks each run the same four-step chain on the base
 * class arrays. The ODE and DAE callbacks hold the single dummy state's derivative at zero.
 */
namespace Tortaria.Models.Acidbase.Scr1BasicPH
{
	using System;
	using System.Collections.Generic;
	using Tortaria.Solvers;

	/// <summary>
	/// A model with one constant dummy state and four algebraics that follow directly from Time and
	/// two parameters, with no events, relations or equation systems to solve.
	/// </summary>
	public class Graphs : DAESystem
	{
		/// <summary>
		/// The nested metadata class reports its counts from these constants, so a zero here tells
		/// the solver the model has none of that item.
		/// </summary>
		private const int NG = 0;
		private const int NREL = 0;
		private const int NM = 0;
		private const int NG_SAM = 0;
		/// <summary>
		/// NX, NY and NP must match the lengths of varData slots 1, 3 and 4 in the static
		/// constructor: one dummy state, four algebraics and two parameters.
		/// </summary>
		private const int NX = 1;
		private const int NY = 4;
		private const int NA = 3;
		private const int NP = 2;
		private const int NO = 0;
		private const int NI = 0;
		private const int NR = 0;
		private const int NEXT = 0;
		private const int NYSTR = 0;
		private const int NASTR = 0;
		private const int NYI = 0;
		private const int NAI = 0;
		private const int NYB = 0;
		private const int NAB = 0;
		private const int NPI = 0;
		private const int NPB = 0;
		private const int NPSTR = 0;
		private const int NAAll = 3;
		private const int NLS = 0;
		private const int NNLS = 0;
		private const int NMIXS = 0;
		private const string _OMC_LIT0 = "1";
		private const string _OMC_LIT1 = "Kw / H because H == 0: File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 566";
		/// <summary>
		/// Built once by the static constructor and shared by every instance through the base
		/// constructor.
		/// </summary>
		public static readonly DAESystemMetadata SystemMetadata;

		/// <summary>
		/// Takes its metadata from the static field, which the static constructor has filled before
		/// any instance can be built.
		/// </summary>
		public Graphs() : base(SystemMetadata)
		{

		}

		/// <summary>
		/// Fills the shared metadata in one order: variable tables, then the name lookup built from
		/// them, then the aliases that query the lookup, then the start values.
		/// </summary>
		static Graphs()
		{
			// Index 0 stays null. Slot 1 holds the state, slot 2 its derivative, slot 3 the real
			// algebraics and slot 4 the real parameters, and the other slots are empty. The order
			// within a slot matches the indices the equations use: pOH, pH, OH and H are
			// algebraics 0 to 3, and Kw and phMin are parameters 0 and 1.
			var varData = new VarData[11][];
			varData[1] = new VarData[] { new VarData("$dummy","", SimVarAttributes.DefaultFixed) }; //$dummy
			varData[2] = new VarData[] { new VarData("der($dummy)","", SimVarAttributes.DefaultFixed) }; //der($dummy)
			// Of the four algebraics, only H is marked to use its start value.
			varData[3] = new VarData[] { new VarData("pOH", ""), new VarData("pH", ""), new VarData("OH", ""), new VarData("H", "", SimVarAttributes.DefaultUseStart) };
			varData[5] = new VarData[] {  };
			varData[7] = new VarData[] {  };
			varData[9] = new VarData[] {  };
			varData[4] = new VarData[] { new VarData("Kw","", SimVarAttributes.DefaultUseStartFixed), new VarData("phMin","", SimVarAttributes.DefaultUseStartFixed) };
			varData[6] = new VarData[] {  };
			varData[8] = new VarData[] {  };
			varData[10] = new VarData[] {  };
			// Builds the name-to-index map that the alias entries below query; NAAll is passed
			// through unchanged.
			var fullVarDictionary = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup(varData, NAAll);
			// axisX takes pH's index as is, while logH and logOH receive the negated indices of pH
			// and pOH, matching log10(H) = -pH and log10(OH) = -pOH.
			var aliasVarData = new AliasVarData[] {
				new AliasVarData("axisX","", fullVarDictionary["pH"]),
				new AliasVarData("logH","", -fullVarDictionary["pH"]),
				new AliasVarData("logOH","", -fullVarDictionary["pOH"]),
			};
			// The keys are integer indices from the lookup's numbering, not names, so any change
			// to the variable lists above must be checked against these keys.
			var startValues = new Dictionary<int, double>{ {51,0.00001},
				{4,0.00000000000001},
				{20,5}
			};
			var startValuesInt = new Dictionary<int, int>{ };
			var startValuesBool = new Dictionary<int, bool>{ };
			var startStringParameters = new string[]{  };
			// The metadata object is what the constructor later passes to the base class and what
			// NewSystem relies on.
			SystemMetadata = new Graphs.GraphsMetadata(varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startStringParameters);
		}

		/// <summary>
		/// Takes local references to the base arrays but makes no calls; ExternalObjectsCount is
		/// zero.
		/// </summary>
		public override void FunCallExternalObjectConstructors()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// As with the constructors above, there are no external objects to release.
		/// </summary>
		public override void FunCallExternalObjectDestructors()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// NonLinearSystemsCount is zero, so there is no system to set up here.
		/// </summary>
		public override void FunInitialNonLinearSystem()
		{
			var nonLinearSystems = this.NonLinearSystems;
			NLSystem item;

		}

		/// <summary>
		/// InitialResidualsCount is zero, so no entry of initialResiduals is written and
		/// startValues is not read.
		/// </summary>
		public override void InitialResidual(double[] initialResiduals, double[][] startValues)
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var i = 0;
		}

		/// <summary>
		/// InputsCount is zero, so nothing is copied into the arrays.
		/// </summary>
		public override void InputFun()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// OutputsCount is zero, so there is nothing to write out.
		/// </summary>
		public override void OutputFun()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// SampleTypesCount is zero, so no sample is scheduled on the heap.
		/// </summary>
		public override void FunSampleInit()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			OneSample[] samples = this.SampleHeap.Samples;

		}

		/// <summary>
		/// Leaves every array unchanged.
		/// </summary>
		public override void FunStoreDelayed()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// Changes no start value; the algebraics get their initial values from
		/// FunInitialEquations.
		/// </summary>
		public override void UpdateBoundStartValues()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// FunInitialEquations supplies the initial algebraics directly from Time and the
		/// parameters.
		/// </summary>
		public override bool UseSymbolicInitialization
		{
			// indicates whether symbolic initialization is available
			get { return true; }
		}

		/// <summary>
		/// Computes the initial algebraics with the same chain as FunAlgebraics; no state or
		/// residual is touched.
		/// </summary>
		public override void FunInitialEquations()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var relations = this.Relations;
			var hysteresisEnabled = this.RelationsHysteresisEnabled;
			var zeroCrossings = this.RelationsZeroCrossing;
			// pH grows linearly with time from the phMin parameter. Example: parameters[1] = 2 at
			// Time 3 gives pH 5.
			algebraics[1] = Time + parameters[1];
			// H = 10^-pH, so the example gives H = 1e-5. This must come before the guard and the
			// division below, which both read it.
			algebraics[3] = Math.Pow(10, -algebraics[1]);
			var c_3 = algebraics[3]; // cse
			// Math.Pow underflows to exactly 0 once pH passes roughly 323, so a long enough run
			// reaches this throw instead of producing an infinite OH.
			if (c_3 == 0) throw new DivideByZeroException("Kw / H because H == 0: File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 566");
			// OH = Kw / H; with parameters[0] = 1e-14 and H = 1e-5, OH = 1e-9.
			algebraics[2] = parameters[0] / c_3;
			// pOH = -log10(OH) = 9 in the example, so pH + pOH equals -log10(Kw) = 14. A Kw of
			// zero gives OH 0 and a pOH of positive infinity, and a negative Kw gives NaN.
			algebraics[0] = -Math.Log10(algebraics[2]);

		}

		/// <summary>
		/// No parameter is derived from another, so nothing is recomputed here.
		/// </summary>
		public override void UpdateBoundParameters()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;

		}

		/// <summary>
		/// Holds the single dummy state constant; the pH sweep depends on Time, not on any state.
		/// </summary>
		public override void FunODE()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var preRelations = this.PreRelations;
			stateDerivatives[0] = 0;

		}

		/// <summary>
		/// Runs the same chain as FunInitialEquations. Order matters because each line reads the
		/// value written by the line before it.
		/// </summary>
		public override void FunAlgebraics()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var preRelations = this.PreRelations;
			algebraics[1] = Time + parameters[1];
			algebraics[3] = Math.Pow(10, -algebraics[1]);
			var c_3 = algebraics[3]; // cse
			if (c_3 == 0) throw new DivideByZeroException("Kw / H because H == 0: File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 566");
			algebraics[2] = parameters[0] / c_3;
			algebraics[0] = -Math.Log10(algebraics[2]);

		}

		/// <summary>
		/// Sets the derivative and runs the algebraic chain in one pass. restart is never set, so
		/// this always returns false and requests no restart.
		/// </summary>
		public override bool FunDAE()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var relations = this.Relations;
			var preRelations = this.PreRelations;
			var hysteresisEnabled = this.RelationsHysteresisEnabled;
			var zeroCrossings = this.RelationsZeroCrossing;
			bool restart = false;
			// Sets the same zero derivative as FunODE, keeping the dummy state constant.
			stateDerivatives[0] = 0;
			algebraics[1] = Time + parameters[1];
			algebraics[3] = Math.Pow(10, -algebraics[1]);
			var c_3 = algebraics[3]; // cse
			if (c_3 == 0) throw new DivideByZeroException("Kw / H because H == 0: File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 566");
			algebraics[2] = parameters[0] / c_3;
			algebraics[0] = -Math.Log10(algebraics[2]);
			return restart;
		}

		/// <summary>
		/// ZeroCrossingsCount is zero, so gout is left untouched.
		/// </summary>
		public override void FunZeroCrossings(double time, double[] gout)
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var relations = this.Relations;
			var hysteresisEnabled = this.RelationsHysteresisEnabled;
			var zeroCrossings = this.RelationsZeroCrossing;

		}

		/// <summary>
		/// RelationsCount is zero, so no relation is updated.
		/// </summary>
		public override void FunUpdateRelations()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			var relations = this.Relations;
			var hysteresisEnabled = this.RelationsHysteresisEnabled;
			var zeroCrossings = this.RelationsZeroCrossing;

		}

		/// <summary>
		/// Always reports no discrete change. NYI and NYB are zero, so there are no integer or
		/// boolean variables to compare with their pre values.
		/// </summary>
		public override bool CheckForDiscreteChanges()
		{
			double[] states = this.States;
			double[] stateDerivatives = this.StatesDerivatives;
			double[] algebraics = this.Algebraics;
			int[] algInt = this.AlgebraicsInt;
			bool[] algBool = this.AlgebraicsBool;
			double[] parameters = this.Parameters;
			int[] parametersInt = this.ParametersInt;
			bool[] parametersBool = this.ParametersBool;
			string[] parametersString = this.ParametersString;
			object[] extObj = this.ExternalObjects;
			double[] pre_states = this.PreStates;
			double[] pre_stateDerivatives = this.PreStatesDerivatives;
			double[] pre_algebraics = this.PreAlgebraics;
			int[] pre_algInt = this.PreAlgebraicsInt;
			bool[] pre_algBool = this.PreAlgebraicsBool;
			double[] mathEventsPre = this.MathEventsValuePre;
			double[] pars = parameters;
			int[] parsInt = parametersInt;
			bool[] parsBool = parametersBool;
			return false;

		}

		/// <summary>
		/// Reports the model's counts to the solver from the constants above and creates new
		/// instances on request.
		/// </summary>
		private class GraphsMetadata : DAESystemMetadata
		{
			public override int ZeroCrossingsCount { get { return NG; } }

			public override int RelationsCount { get { return NREL; } }

			/// <summary>
			/// Math events are counted with NG, the zero-crossing constant, so both counts are
			/// zero.
			/// </summary>
			public override int MathEventsCount { get { return NG; } }

			public override int SampleTypesCount { get { return NG_SAM; } }

			public override int OutputsCount { get { return NO; } }

			public override int InputsCount { get { return NI; } }

			public override int InitialResidualsCount { get { return NR; } }

			public override int ExternalObjectsCount { get { return NEXT; } }

			public override int LinearSystemsCount { get { return NLS; } }

			public override int NonLinearSystemsCount { get { return NNLS; } }

			public override int MixedSystemsCount { get { return NMIXS; } }

			/// <summary>
			/// Passes the model name and the tables built in the static constructor straight to the
			/// base metadata.
			/// </summary>
			public GraphsMetadata(VarData[][] varData, AliasVarData[] aliasVarData, Dictionary<string, int> fullVarDictionary, Dictionary<int, double> startValues, Dictionary<int, int> startValuesInt, Dictionary<int, bool> startValuesBool, string[] startParameterString)
			: base("Acidbase.Scr1BasicPH.Graphs", varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startParameterString)
			{

			}

			/// <summary>
			/// Each new instance shares the static SystemMetadata through the Graphs constructor.
			/// </summary>
			public override DAESystem NewSystem()
			{
				return new Graphs();
			}
		}

	}

}
