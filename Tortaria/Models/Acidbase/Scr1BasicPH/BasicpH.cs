using System;
using System.Collections.Generic;
using Tortaria.Solvers;

namespace Tortaria.Models.Acidbase.Scr1BasicPH
{
	public class BasicpH : DAESystem
	{
		private const int NG = 0;
		private const int NREL = 0;

		private const int NM = 0;
		private const int NG_SAM = 0;

		private const int NX = 2;
		private const int NY = 11;
		private const int NA = 2;
		private const int NP = 4;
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

		private const int NAAll = NA;

		private const int NLS = 0;
		private const int NNLS = 0;
		private const int NMIXS = 0;

		private const string _OMC_LIT0 = "1";
		private const string _OMC_LIT1 = "'p";
		private const string _OMC_LIT2 = "'p/s";
		private const string _OMC_LIT3 = "'p(1/2)";
		private const string _OMC_LIT4 = "(k * derH) / (1.0 + abs(y)) because 1.0 + abs(y) == 0: " + "File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 535";
		private const string _OMC_LIT5 = "x / abs(derH) because abs(derH) == 0: " + "File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 537";
		private const string _OMC_LIT6 = "Kw / finalH because finalH == 0: " + "File: c:\\home\\tormetra\\Models\\AcidBase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 504";

		public static readonly DAESystemMetadata SystemMetadata;

		public BasicpH() : base(SystemMetadata)
		{
		}

		static BasicpH()
		{
			var varData = new VarData[NY][]
				{
					null,

					new[]
						{
							new VarData("OH", ""),
							new VarData("H", "")
						},

					new[]
						{
							new VarData("der(OH)", ""),
							new VarData("der(H)", "")
						},

					new[]
						{
							new VarData("z", ""),
							new VarData("y", ""),
							new VarData("x", ""),
							new VarData("logOH", ""),
							new VarData("logH", ""),
							new VarData("diffLogOH", ""),
							new VarData("diffLogH", ""),
							new VarData("derH", ""),
							new VarData("finalpH", ""),
							new VarData("finalOH", ""),
							new VarData("finalH", "", SimVarAttributes.DefaultUseStart),
						},

					new VarData[]
						{
							new VarData("Kw", "", SimVarAttributes.DefaultUseStartFixed),
							new VarData("k", "piaiavorc rychlost konst", SimVarAttributes.DefaultUseStartFixed),
							new VarData("Hs", "", SimVarAttributes.DefaultUseStartFixed),
							new VarData("OHs", "", SimVarAttributes.DefaultUseStartFixed),
						},

					new VarData[] {},
					new VarData[] {},
					new VarData[] {},
					new VarData[] {},
					new VarData[] {},
					new VarData[] {}
				};

			var fullVarDict = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup(varData, NA);

			var aliases = new AliasVarData[NA]
				{
					new AliasVarData("pOH", "", -fullVarDict["logOH"]),
					new AliasVarData("pH", "", -fullVarDict["logH"])
				};

			var startValues = new Dictionary<int, double>
				{
					{163, 1E-07},
					{4, 1E-14},
					{20, 10000000.0},
					{36, 1E-06},
					{52, 1E-07}
				};

			var startValuesInt = new Dictionary<int, int>
				{
				};

			var startValuesBool = new Dictionary<int, bool>
				{
				};

			var startParameterString = new string[]
				{
				};

			SystemMetadata = new BasicpHMetadata(varData, aliases, fullVarDict, startValues, startValuesInt,
													  startValuesBool, startParameterString);
		}

		public override void FunCallExternalObjectConstructors ()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
		}

		public override void FunCallExternalObjectDestructors ()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
		}

		public override void FunInitialNonLinearSystem()
		{
			var nonLinearSystems = base.NonLinearSystems;
		}

		public override void InitialResidual(double[] initialResiduals, double[][] startValues)
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var w = 0;
		}

		public override void InputFun()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
		}

		public override void OutputFun()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
		}

		public override void FunSampleInit()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __samples = base.SampleHeap.Samples;
		}

		public override void FunStoreDelayed()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
		}

		public override void UpdateBoundStartValues()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;

			states[0] = parameters[3];
			states[1] = parameters[2];
		}

		public override bool UseSymbolicInitialization
		{
			get { return true; }
		}

		public override void FunInitialEquations()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __zeroCrossings = base.Relations;
			var __zeroCrossingsHysteresisEnabled = base.RelationsHysteresisEnabled;
			var __pre__zeroCrossings = base.RelationsZeroCrossing;
			var __DIVISION_SP_test_de = 0.0;
			var __DIVISION_x_derH_Tes = 0.0;
			algebraics[10] = (-parameters[3])/(2)+((parameters[2])/(2)+(System.Math.Sqrt((Math.Pow((parameters[2]-parameters[3]),(2))
					+(4)*(parameters[0]))))/(2));
			__DIVISION_SP_test_de = algebraics[10];
			
				if(__DIVISION_SP_test_de == 0)
	throw new DivideByZeroException(_OMC_LIT6);
			algebraics[9] = (parameters[0])/(__DIVISION_SP_test_de);
			algebraics[8] = -(System.Math.Log10(algebraics[10]));
			algebraics[3] = (System.Math.Log10(states[0]));
			algebraics[4] = (System.Math.Log10(states[1]));
			algebraics[5] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[9]))-algebraics[3]));
			algebraics[6] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[10]))-algebraics[4]));
			algebraics[7] = parameters[1]*(parameters[0]-states[1]*states[0]);
			algebraics[1] = (algebraics[7])*(parameters[1]);
			
				if(1.0+System.Math.Abs(algebraics[1]) == 0)
	throw new DivideByZeroException(_OMC_LIT4);
			algebraics[2] = (parameters[1]*algebraics[7])/(1.0+System.Math.Abs(algebraics[1]));
			
				__DIVISION_x_derH_Tes = Math.Abs(algebraics[7]);
				if(__DIVISION_x_derH_Tes == 0)
	throw new DivideByZeroException(_OMC_LIT5);
			algebraics[0] = (algebraics[2])/(__DIVISION_x_derH_Tes);
			statesDerivatives[0] = algebraics[7];
			statesDerivatives[1] = algebraics[7];
		}

		public override void UpdateBoundParameters()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __DIVISION_SP_test_de = 0.0;
			algebraics[10] = (-parameters[3])/(2)+((parameters[2])/(2)+(System.Math.Sqrt((Math.Pow((parameters[2]-parameters[3]),(2))
					+(4)*(parameters[0]))))/(2));
			__DIVISION_SP_test_de = algebraics[10];
			
				if(__DIVISION_SP_test_de == 0)
	throw new DivideByZeroException(_OMC_LIT6);
			algebraics[9] = (parameters[0])/(__DIVISION_SP_test_de);
			algebraics[8] = -(System.Math.Log10(algebraics[10]));
		}

		public override void FunODE()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __pre__zeroCrossings = base.PreRelations;
			algebraics[7] = parameters[1]*(parameters[0]-states[1]*states[0]);
			statesDerivatives[0] = algebraics[7];
			statesDerivatives[1] = algebraics[7];
		}

		public override void FunAlgebraics()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __pre__zeroCrossings = base.PreRelations;
			var __DIVISION_x_derH_Tes = 0.0;
			algebraics[1] = (algebraics[7])*(parameters[1]);
			
				if(1.0+System.Math.Abs(algebraics[1]) == 0)
	throw new DivideByZeroException(_OMC_LIT4);
			algebraics[2] = (parameters[1]*algebraics[7])/(1.0+System.Math.Abs(algebraics[1]));
			
				__DIVISION_x_derH_Tes = Math.Abs(algebraics[7]);
				if(__DIVISION_x_derH_Tes == 0)
	throw new DivideByZeroException(_OMC_LIT5);
			algebraics[0] = (algebraics[2])/(__DIVISION_x_derH_Tes);
			algebraics[4] = (System.Math.Log10(states[1]));
			algebraics[6] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[10]))-algebraics[4]));
			algebraics[3] = (System.Math.Log10(states[0]));
			algebraics[5] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[9]))-algebraics[3]));
		}

		public override bool FunDAE()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __zeroCrossings = base.Relations;
			var __pre__zeroCrossings = base.PreRelations;
			var __zeroCrossingsHysteresisEnabled = base.RelationsHysteresisEnabled;
			var __zeroCrossingsValues = base.RelationsZeroCrossing;
			var restart = false;
			var __DIVISION_x_derH_Tes = 0.0;
			algebraics[7] = parameters[1]*(parameters[0]-states[1]*states[0]);
			algebraics[1] = (algebraics[7])*(parameters[1]);
			
				if(1.0+System.Math.Abs(algebraics[1]) == 0)
	throw new DivideByZeroException(_OMC_LIT4);
			algebraics[2] = (parameters[1]*algebraics[7])/(1.0+System.Math.Abs(algebraics[1]));
			
				__DIVISION_x_derH_Tes = Math.Abs(algebraics[7]);
				if(__DIVISION_x_derH_Tes == 0)
	throw new DivideByZeroException(_OMC_LIT5);
			algebraics[0] = (algebraics[2])/(__DIVISION_x_derH_Tes);
			statesDerivatives[0] = algebraics[7];
			statesDerivatives[1] = algebraics[7];
			algebraics[4] = (System.Math.Log10(states[1]));
			algebraics[6] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[10]))-algebraics[4]));
			algebraics[3] = (System.Math.Log10(states[0]));
			algebraics[5] = (System.Math.Abs(System.Math.Log10(System.Math.Abs(algebraics[9]))-algebraics[3]));
			return restart;
		}

		public override void FunZeroCrossings(double time, double[] gout)
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var relations = base.Relations;
			var relationsHysteresisEnabled = base.RelationsHysteresisEnabled;
			var __pre__zeroCrossings = base.RelationsZeroCrossing;
		}

		public override void FunUpdateRelations()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			var __zeroCrossings = base.Relations;
			var __zeroCrossingsHysteresisEnabled = base.RelationsHysteresisEnabled;
			var __pre__zeroCrossings = base.RelationsZeroCrossing;
		}

		public override bool CheckForDiscreteChanges()
		{
			var states = this.States;
			var statesDerivatives = this.StatesDerivatives;
			var algebraics = this.Algebraics;
			var algebraicsInt = this.AlgebraicsInt;
			var algebraicsBool = this.AlgebraicsBool;
			var parameters = this.Parameters;
			var parametersInt = this.ParametersInt;
			var parametersBool = this.ParametersBool;
			var parametersString = this.ParametersString;
			var externalObjects = this.ExternalObjects;
			var __pre__states = this.PreStates;
			var __pre__statesDerivatives = this.PreStatesDerivatives;
			var __pre__algebraics = this.PreAlgebraics;
			var __pre__algebraicsInt = this.PreAlgebraicsInt;
			var __pre__algebraicsBool = this.PreAlgebraicsBool;
			var mathEvents = base.MathEventsValuePre;
			var p = parameters;
			var pi = parametersInt;
			var pb = parametersBool;
			return false;
		}

		private class BasicpHMetadata : DAESystemMetadata
		{
			public override int ZeroCrossingsCount
			{
				get { return 0; }
			}

			public override int RelationsCount
			{
				get { return 0; }
			}

			public override int MathEventsCount
			{
				get { return 0; }
			}

			public override int SampleTypesCount
			{
				get { return 0; }
			}

			public override int OutputsCount
			{
				get { return 0; }
			}

			public override int InputsCount
			{
				get { return 0; }
			}

			public override int InitialResidualsCount
			{
				get { return 0; }
			}

			public override int ExternalObjectsCount
			{
				get { return 0; }
			}

			public override int LinearSystemsCount
			{
				get { return 0; }
			}

			public override int NonLinearSystemsCount
			{
				get { return 0; }
			}

			public override int MixedSystemsCount
			{
				get { return 0; }
			}

			public BasicpHMetadata(VarData[][] varData, AliasVarData[] aliasVarData,
								   Dictionary<string, int> fullVarDictionary,
								   Dictionary<int, double> startValues, Dictionary<int, int> startValuesInt,
								   Dictionary<int, bool> startValuesBool, string[] startParameterString) : base(
					"Acidbase.Scr1BasicPH.BasicpH", varData, aliasVarData, fullVarDictionary, startValues,
					startValuesInt, startValuesBool, startParameterString) {}

			public override DAESystem NewSystem()
			{
				return new BasicpH();
			}
		}
	}
}
