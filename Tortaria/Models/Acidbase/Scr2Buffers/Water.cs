/*
 * Models a reversible reaction in one compartment, where two H2O form one OH and one H3O, as a DAE
 * system with four states (the OH, H2O and H3O mole amounts and the volume V), twelve algebraics
 * and five real parameters. The static constructor builds the variable tables and aliases once and
 * stores them in SystemMetadata, and every instance hands that to its base class.
 * FunInitialEquations sets the derived parameters, the H2O amount and every algebraic at the
 * start. After that, FunODE computes the state derivatives and FunAlgebraics the remaining
 * outputs, and FunDAE does both in one pass. All arrays come from the base class and are indexed
 * by each variable's position in its table.
 */
using System;
using System.Collections.Generic;
using Tortaria.Solvers;
namespace Tortaria.Models.Acidbase.Scr2Buffers
{
/// <summary>
/// The equations use these layouts. states is [OH.n, H2O.n, H3O.n, V]. algebraics follows group 3:
/// cB, cH, OH.rNet, OH.c, H2O.rNet, H2O.c, H3O.c, pOH, pH, w.nS1, w.nP1, w.nP2. parameters follows
/// group 4: Water_conc, Kw, k, w.k1, w.k2. Reordering a table shifts every index below.
/// </summary>
public class Water : DAESystem
{
 /// <summary>
 /// These size constants match the tables built in the static constructor: four states, twelve
 /// algebraics, twenty aliases, five real parameters and one boolean parameter. When a table
 /// changes, its count here should change with it.
 /// </summary>
 private const int NG=0;
 private const int NREL=0;
 private const int NM=0;
 private const int NG_SAM=0;
 private const int NX=4; // Number of states
 private const int NY=12; // Number of algebraic variables
 private const int NA=20; // Number of alias variables
 private const int NP=5; // Number of parameters
 private const int NO=0; // Number of outputs
 private const int NI=0; // Number of inputs
 private const int NR=1; // Number of initial residuals
 private const int NEXT=0; // Number of external objects
 private const int NYSTR=0;
 private const int NASTR=0;
 private const int NYI=0;
 private const int NAI=0;
 private const int NYB=0;
 private const int NAB=0;
 private const int NPI=0;
 private const int NPB=1;
 private const int NPSTR=0;
 /// <summary>
 /// NAAll is the only constant here passed on, as the alias count given to
 /// SetupVariableNamesLookup. It equals the twenty entries in aliasVarData.
 /// </summary>
 private const int NAAll = 20;
 private const int NLS=0; //  Number of linear systems
 private const int NNLS=0; //  Number of non linear systems
 private const int NMIXS=0; //  Number of mixed systems


 private const string _OMC_LIT0 = "\'p";
 private const string _OMC_LIT1 = "\'p/s";
 /// <summary>
 /// These are the messages for the DivideByZeroException thrown when the volume states[3] is
 /// exactly zero. Each names the division that would have failed.
 /// </summary>
 private const string _OMC_LIT2 = "OH.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17";
 private const string _OMC_LIT3 = "H2O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17";
 private const string _OMC_LIT4 = "H3O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 43";
 
 
 /// <summary>
 /// Built once by the static constructor and shared by every instance through the base constructor.
 /// </summary>
 public static readonly DAESystemMetadata SystemMetadata;
 
 /// <summary>
 /// Reports fixed counts to the base: no events, relations, samples, inputs, outputs, external
 /// objects or equation systems, and one initial residual.
 /// </summary>
 private class WaterMetadata : DAESystemMetadata 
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
  
  /// <summary>
  /// Must match the single entry that InitialResidual writes.
  /// </summary>
  public override int InitialResidualsCount
  {
   get { return 1; }
  }
  
  public override int ExternalObjectsCount
  {
   get { return 0; }
  }
      
      public override int LinearSystemsCount
      {
        get {return 0;}
      }
      
      public override int NonLinearSystemsCount
      {
        get {return 0;}
      }
      
      public override int MixedSystemsCount
      {
        get {return 0;}
      }
    
      
      /// <summary>
      /// Forwards the tables to the base under the model name, so all per-variable data is held by
      /// the base.
      /// </summary>
      public WaterMetadata(VarData[][] varData, AliasVarData[] aliasVarData,
          Dictionary<string, int> fullVarDictionary, 
          Dictionary<int, double> startValues,
          Dictionary<int, int> startValuesInt,
          Dictionary<int, bool> startValuesBool,
          string[] startParameterString):
          base("Acidbase.Scr2Buffers.Water", varData, aliasVarData, 
              fullVarDictionary, startValues, 
              startValuesInt, startValuesBool,
              startParameterString){}

      /// <summary>
      /// Creates a new Water, which picks up the same static SystemMetadata.
      /// </summary>
      public override DAESystem NewSystem() {
        return new Water();
      }
}

 /// <summary>
 /// C# runs the static constructor before the first instance is made, so SystemMetadata is already
 /// set here.
 /// </summary>
 public Water() : base(Water.SystemMetadata)
 {
 }

 /// <summary>
 /// The group numbers in varData are fixed slots: 1 holds states, 2 their derivatives, 3 real
 /// algebraics, 4 real parameters and 8 the boolean parameter, while 5, 6, 7, 9 and 10 are empty;
 /// slot 0 is not filled here. Within a group, list order gives the array index the equations use,
 /// so V, listed fourth in group 1, is states[3].
 /// </summary>
 static Water()
 {
        VarData[][] varData=new VarData[11][];
        // This order is the states[] order. The derivative entries in group 2 must follow the same
        // order so that statesDerivatives[i] belongs to states[i].
        VarData[] tempVarData=new VarData[] {
            new VarData("OH.n", "Number of moles of substance in pool (mol)", 
                     new SimVarAttributes (1e-07, true, true)),
            	 new VarData("H2O.n", "Number of moles of substance in pool (mol)"),
            new VarData("H3O.n", "Number of moles of substance in pool (mol)", 
                     new SimVarAttributes (1e-07, true, true)),
           new VarData("V", "Compartment volume", SimVarAttributes.DefaultUseStartFixed)
        };
        varData[1] = tempVarData;
        tempVarData=new VarData[] {
            new VarData("OH.der(n)", "Number of moles of substance in pool (mol)", 
                     new SimVarAttributes (1e-07, false, true)),
            	 new VarData("H2O.der(n)", "Number of moles of substance in pool (mol)"),
            new VarData("H3O.der(n)", "Number of moles of substance in pool (mol)", 
                     new SimVarAttributes (1e-07, false, true)),
           new VarData("der(V)", "Compartment volume", SimVarAttributes.DefaultFixed)
        };
        varData[2] = tempVarData;
        // This order fixes algebraics[0..11]. The last three are the stoichiometric constants 2, 1
        // and 1, which FunInitialEquations and UpdateBoundParameters assign.
        tempVarData=new VarData[] {
 new VarData("cB", ""),
 new VarData("cH", ""),
               new VarData("OH.rNet", "Net flow rate of substance into the node", 
                     new SimVarAttributes (1e-07, false, false)),
           new VarData("OH.c", "Current concentration of substance (mM)", 
                     new SimVarAttributes (1e-07, false, false)),
            	 new VarData("H2O.rNet", "Net flow rate of substance into the node"),
            	 new VarData("H2O.c", "Current concentration of substance (mM)"),
            new VarData("H3O.c", "Current concentration of substance (mM)", 
                     new SimVarAttributes (1e-07, false, false)),
              new VarData("pOH", "basicity ;)"),
            new VarData("pH", "acidity"),
           new VarData("w.nS1", "Stoichiometric coefficient for the substrate"),
            	 new VarData("w.nP1", "Stoichiometric coefficient for product 1"),
            	 new VarData("w.nP2", "Stoichiometric coefficient for product 2")
        };
        varData[3] = tempVarData;
        tempVarData=new VarData[] {
        };
        varData[5] = tempVarData;
        tempVarData=new VarData[] {
        };
        varData[7] = tempVarData;
        tempVarData=new VarData[] {
        };
        varData[9] = tempVarData;
        // This order fixes parameters[0..4]. w.k1 and w.k2, at indices 3 and 4, are derived from
        // the first three and recomputed in UpdateBoundParameters.
        tempVarData=new VarData[] {
new VarData("Water_conc", "pure water molar concentration", SimVarAttributes.DefaultUseStartFixed),
new VarData("Kw", "Dissociation constant of water in H2O volume of 1 Mol", SimVarAttributes.DefaultUseStartFixed),
new VarData("k", "forward rate of water formation from H3O+ and OH-", SimVarAttributes.DefaultUseStartFixed),
 new VarData("w.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
 new VarData("w.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed)
        };
        varData[4] = tempVarData;
        tempVarData=new VarData[] {
        };
        varData[6] = tempVarData;
        // The single boolean parameter, counted by NPB.
        tempVarData=new VarData[] {
        new VarData ("OH.STEADY", "", SimVarAttributes.DefaultUseStartFixed)
        };
        varData[8] = tempVarData;
        tempVarData=new VarData[] {
        };
        varData[10] = tempVarData;

        // Maps names to indices across all groups plus the aliases, and the alias table below
        // looks names up in it. If a VarData is renamed without updating the matching key, this
        // throws KeyNotFoundException, which surfaces as a TypeInitializationException on first
        // use of Water.
        Dictionary<string, int> dictionaryForAll = 
            DAESystemMetadata.SetupVariableNamesLookup(varData, 
                NAAll);

        // Each alias is mapped to the index of the variable it equals. The reaction-side flows
        // w.p1.r, w.s1.r and w.p2.r pass that index with a minus sign, unlike the plain aliases.
        // H3O.rNet, H3O.n1.r and w.rr all map to OH.rNet because the equations change the OH and
        // H3O amounts at the same rate.
        AliasVarData[] aliasVarData = new AliasVarData[] {
        	new AliasVarData("OH.n1.c", "", dictionaryForAll["OH.c"]),
        	new AliasVarData("w.p1.c", "", dictionaryForAll["OH.c"]),
        	new AliasVarData("OH.n1.V", "", dictionaryForAll["V"]),
        	new AliasVarData("w.p1.V", "", dictionaryForAll["V"]),
        	new AliasVarData("H2O.n1.V", "", dictionaryForAll["V"]),
        	new AliasVarData("w.s1.V", "", dictionaryForAll["V"]),
        	new AliasVarData("H3O.n1.V", "", dictionaryForAll["V"]),
        	new AliasVarData("w.p2.V", "", dictionaryForAll["V"]),
        	new AliasVarData("H3O.n1.c", "", dictionaryForAll["H3O.c"]),
        	new AliasVarData("w.p2.c", "", dictionaryForAll["H3O.c"]),
        	new AliasVarData("H2O.n1.c", "", dictionaryForAll["H2O.c"]),
        	new AliasVarData("w.s1.c", "", dictionaryForAll["H2O.c"]),
        	new AliasVarData("OH.n1.r", "", dictionaryForAll["OH.rNet"]),
        	new AliasVarData("w.p1.r", "", -dictionaryForAll["OH.rNet"]),
        	new AliasVarData("H2O.n1.r", "", dictionaryForAll["H2O.rNet"]),
        	new AliasVarData("w.s1.r", "", -dictionaryForAll["H2O.rNet"]),
        	new AliasVarData("H3O.n1.r", "", dictionaryForAll["OH.rNet"]),
        	new AliasVarData("w.p2.r", "", -dictionaryForAll["OH.rNet"]),
        	new AliasVarData("w.rr", "Rate of the reaction", 
        	  dictionaryForAll["OH.rNet"]),
        	new AliasVarData("H3O.rNet", "Net flow rate of substance into the node",
        	   dictionaryForAll["OH.rNet"])
         };
      
        // Start values are keyed by integer variable index rather than by name. Check each key
        // against the numbering from SetupVariableNamesLookup whenever the tables change.
        Dictionary<int, double> startValues = new Dictionary<int, double>() { 
        	{1, 1.0E-7},
        	{33, 1.0E-7},
        	{49, 1.0},
        	{4, 55.55555555555556},
        	{20, 1.0E-14},
        	{36, 10000000.0}
        };
        
        
        // No integer, boolean or string start values are given, so these stay empty.
        Dictionary<int, int> startValuesInt = 
                        new Dictionary<int, int>() { 
        };
        
        Dictionary<int, bool> startValuesBool = 
                        new Dictionary<int, bool>() { 
        };
        
        string[] startParameterString = new string[] {
        
        };
        
        // Assigned last so the metadata is complete before any instance reads it.
        SystemMetadata = new WaterMetadata(varData, aliasVarData, dictionaryForAll, 
            startValues, startValuesInt, startValuesBool, startParameterString);
 }

 /// <summary>
 /// ExternalObjectsCount is 0, so there is nothing to construct.
 /// </summary>
 public override void FunCallExternalObjectConstructors()
 {
       double[] states = base.States;
       double[] statesDerivatives = base.StatesDerivatives;
       double[] algebraics = base.Algebraics;
       int[] algebraicsInt = base.AlgebraicsInt;
       bool[] algebraicsBool = base.AlgebraicsBool;
       double[] parameters = base.Parameters;
       int[] parametersInt = base.ParametersInt;
       bool[] parametersBool = base.ParametersBool;
       string[] parametersString = base.ParametersString;
       var externalObj = base.ExternalObjects;
       double[] statesPre = base.PreStates;
       double[] statesDerivativesPre = base.PreStatesDerivatives;
       double[] algebraicsPre = base.PreAlgebraics;
       int[] algebraicsIntPre = base.PreAlgebraicsInt;
       bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
       double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;

 }

 /// <summary>
 /// With no external objects there is nothing to destroy.
 /// </summary>
 public override void FunCallExternalObjectDestructors()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 }

 /// <summary>
 /// NonLinearSystemsCount is 0, so no system needs setup.
 /// </summary>
 public override void FunInitialNonLinearSystem()
 {
 NLSystem[] nonLinearSystems = base.NonLinearSystems;
 }
 
 /// <summary>
 /// The single residual is H2O.c (algebraics[5]) minus Water_conc (parameters[0]).
 /// FunInitialEquations sets algebraics[5] to parameters[0], so after it runs the residual is
 /// exactly 0. A nonzero value means the H2O concentration differs from that parameter.
 /// </summary>
 public override void InitialResidual(double[] initialResiduals, 
     double[][] startValues)
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	int offset = 0;
     	initialResiduals[offset++] = algebraics[5] - parameters[0];
 }

 /// <summary>
 /// InputsCount is 0, so nothing is read.
 /// </summary>
 public override void InputFun()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 }

 /// <summary>
 /// OutputsCount is 0, so nothing is written.
 /// </summary>
 public override void OutputFun()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 }

 /// <summary>
 /// SampleTypesCount is 0, so no samples are scheduled.
 /// </summary>
 public override void FunSampleInit()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     		OneSample[] samples = base.SampleHeap.Samples;
 }
 
 /// <summary>
 /// Nothing is recorded here.
 /// </summary>
 public override void FunStoreDelayed()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 }

 /// <summary>
 /// No start value is recomputed from parameters, so start values stay as given in the static
 /// tables.
 /// </summary>
 public override void UpdateBoundStartValues()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 }
 
 
 /// <summary>
 /// Pairs with FunInitialEquations, which assigns every algebraic, the H2O amount and all four
 /// derivatives in one explicit pass. It reads only states 0, 2 and 3 and parameters 0 to 2.
 /// </summary>
 public override bool UseSymbolicInitialization {
 get {
 return true;
 }
 }
 


 
 /// <summary>
 /// Order matters here. parameters[3] and [4] come first because the rate reads them, and OH.c and
 /// H3O.c come from their amounts divided by V. H2O.c is set to Water_conc rather than computed
 /// from states[1], and states[1] is then derived as Water_conc * V, the reverse of FunODE. For
 /// example, V = 1 and OH.n = H3O.n = 1e-7 give both concentrations 1e-7, cB = cH = 0 and pH = pOH
 /// = 7.
 /// </summary>
 public override void FunInitialEquations()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relations = base.Relations;
     	bool[] relationsHysteresisEnabled = base.RelationsHysteresisEnabled;
     	double[] relationsZeroCrossing = base.RelationsZeroCrossing;
    // w.k2 equals k, and w.k1 = Kw * k / Water_conc^2; for example, Water_conc 2, Kw 8 and k 3
    // give 8 * 0.25 * 3 = 6. With these values, and H2O.c equal to Water_conc, the rate is zero
    // exactly when OH.c * H3O.c equals Kw.
    parameters[4] = parameters[2];
    parameters[3] = parameters[1] * (Math.Pow(parameters[0], -2.0) * parameters[2]);
    double tmp0 = states[3];
    // Throws with the message above when V is exactly 0. A NaN V passes this check, and NaN then
    // propagates through every result.
    if(!(tmp0 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT4);
    algebraics[6] = states[2] / tmp0;
    double tmp1 = states[3];
    if(!(tmp1 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT2);
    algebraics[3] = states[0] / tmp1;
    // cH and cB are opposite differences of the two ion concentrations, so they always sum to 0.
    algebraics[1] = algebraics[6] - algebraics[3];
    algebraics[0] = algebraics[3] - algebraics[6];
    // Math.Log10 returns negative infinity for a zero concentration and NaN for a negative one, so
    // pH becomes positive infinity or NaN without an exception.
    algebraics[8] = -Math.Log10(algebraics[6]);
    algebraics[7] = -Math.Log10(algebraics[3]);
    algebraics[5] = parameters[0];
    // The net forward rate is k1 * H2O.c^2 * V minus k2 * OH.c * H3O.c * V. Substituting k1 and
    // H2O.c = Water_conc gives V * k * (Kw - OH.c * H3O.c). With Kw 1e-14 and both concentrations
    // 1e-7, the rate is 0.
    algebraics[2] = parameters[3] * (Math.Pow(algebraics[5], 2.0) * states[3]) - parameters[4] * (algebraics[3] * (algebraics[6] * states[3]));
    statesDerivatives[2] = algebraics[2];
    // H2O.rNet is minus twice the rate, in line with w.nS1 = 2, yet H2O's derivative is still set
    // to 0 below.
    algebraics[4] = -2.0 * algebraics[2];
    statesDerivatives[0] = algebraics[2];
    // Derived from the assigned H2O.c so that FunODE, which divides states[1] by V, gets
    // Water_conc back.
    states[1] = algebraics[5] * states[3];
    statesDerivatives[1] = 0.0;
    statesDerivatives[3] = 0.0;
    // Stoichiometric constants w.nP2, w.nP1 and w.nS1, set to 1, 1 and 2; UpdateBoundParameters
    // assigns the same values.
    algebraics[11] = 1.0;
    algebraics[10] = 1.0;
    algebraics[9] = 2.0;
 }

 /// <summary>
 /// Recomputes the values that depend only on parameters. Call it after changing Water_conc, Kw or
 /// k, because FunODE reads parameters[3] and [4] without recomputing them.
 /// </summary>
 public override void UpdateBoundParameters()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
    algebraics[9] = 2.0;
    algebraics[10] = 1.0;
    algebraics[11] = 1.0;
    // Same formulas as in FunInitialEquations. The two lines can run in either order, since
    // neither reads the other's result.
    parameters[3] = parameters[1] * (Math.Pow(parameters[0], -2.0) * parameters[2]);
    parameters[4] = parameters[2];
 }

 
 /// <summary>
 /// Computes only what the derivatives need: three concentrations, then the rate. The OH and H3O
 /// amounts both change at that rate, while the H2O and V derivatives are set to 0, so H2O.n and V
 /// stay constant during integration. pH, pOH, cB, cH and H2O.rNet are left to FunAlgebraics.
 /// </summary>
 public override void FunODE()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relationsPre = base.PreRelations;
    statesDerivatives[3] = 0.0;
    double tmp2 = states[3];
    // Each division has its own guard and message; with V = 0, the first guard, for OH, throws
    // before the others run.
    if(!(tmp2 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT2);
    algebraics[3] = states[0] / tmp2;
    double tmp3 = states[3];
    if(!(tmp3 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT3);
    algebraics[5] = states[1] / tmp3;
    statesDerivatives[1] = 0.0;
    double tmp4 = states[3];
    if(!(tmp4 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT4);
    algebraics[6] = states[2] / tmp4;
    // Same rate formula as in FunInitialEquations, but here H2O.c is taken from states[1] / V, so
    // it can differ from Water_conc if H2O.n was changed.
    algebraics[2] = parameters[3] * (Math.Pow(algebraics[5], 2.0) * states[3]) - parameters[4] * (algebraics[3] * (algebraics[6] * states[3]));
    statesDerivatives[0] = algebraics[2];
    statesDerivatives[2] = algebraics[2];
 }

 /// <summary>
 /// Reads algebraics[2], [3] and [6] as FunODE left them, so it must run after FunODE on the same
 /// states. It divides by nothing, so a zero V raises no exception here.
 /// </summary>
 public override void FunAlgebraics()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relationsPre = base.PreRelations;
    // For example, an OH.c of 1e-5 gives a pOH of 5.
    algebraics[7] = -Math.Log10(algebraics[3]);
    algebraics[4] = -2.0 * algebraics[2];
    algebraics[1] = algebraics[6] - algebraics[3];
    algebraics[0] = algebraics[3] - algebraics[6];
    algebraics[8] = -Math.Log10(algebraics[6]);
 }

 /// <summary>
 /// Combines FunODE and FunAlgebraics in one pass, ordered so that each value is computed before it
 /// is read. restart is never set, so the method always returns false.
 /// </summary>
 public override bool FunDAE()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relations = base.Relations;
     	bool[] relationsPre = base.PreRelations;
     	bool[] relationsHysteresisEnabled = base.RelationsHysteresisEnabled;
     	double[] relationsZeroCrossing = base.RelationsZeroCrossing;
     	bool restart = false;
    statesDerivatives[3] = 0.0;
    double tmp5 = states[3];
    if(!(tmp5 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT2);
    algebraics[3] = states[0] / tmp5;
    algebraics[7] = -Math.Log10(algebraics[3]);
    double tmp6 = states[3];
    if(!(tmp6 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT3);
    algebraics[5] = states[1] / tmp6;
    statesDerivatives[1] = 0.0;
    double tmp7 = states[3];
    if(!(tmp7 != 0.0)) throw new System.DivideByZeroException(_OMC_LIT4);
    algebraics[6] = states[2] / tmp7;
    // Must come after the three concentrations it reads and before the derivatives and H2O.rNet
    // that copy it.
    algebraics[2] = parameters[3] * (Math.Pow(algebraics[5], 2.0) * states[3]) - parameters[4] * (algebraics[3] * (algebraics[6] * states[3]));
    statesDerivatives[0] = algebraics[2];
    algebraics[4] = -2.0 * algebraics[2];
    statesDerivatives[2] = algebraics[2];
    algebraics[1] = algebraics[6] - algebraics[3];
    algebraics[0] = algebraics[3] - algebraics[6];
    algebraics[8] = -Math.Log10(algebraics[6]);
 	return restart;
 }
 
 /// <summary>
 /// ZeroCrossingsCount is 0, so gout is not written.
 /// </summary>
 public override void FunZeroCrossings(double time, double[] gout)
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relations = base.Relations;
     	bool[] relationsHysteresisEnabled = base.RelationsHysteresisEnabled;
     	double[] relationsZeroCrossing = base.RelationsZeroCrossing;
 }

 
 /// <summary>
 /// RelationsCount is 0, so there is no relation to update.
 /// </summary>
 public override void FunUpdateRelations()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
     	bool[] relations = base.Relations;
     	bool[] relationsHysteresisEnabled = base.RelationsHysteresisEnabled;
     	double[] relationsZeroCrossing = base.RelationsZeroCrossing;
 }

 /// <summary>
 /// The model has no discrete variables whose change could be reported, so this always returns
 /// false.
 /// </summary>
 public override bool CheckForDiscreteChanges()
 {
            double[] states = base.States;
            double[] statesDerivatives = base.StatesDerivatives;
            double[] algebraics = base.Algebraics;
            int[] algebraicsInt = base.AlgebraicsInt;
            bool[] algebraicsBool = base.AlgebraicsBool;
            double[] parameters = base.Parameters;
            int[] parametersInt = base.ParametersInt;
            bool[] parametersBool = base.ParametersBool;
            string[] parametersString = base.ParametersString;
            var externalObj = base.ExternalObjects;
            double[] statesPre = base.PreStates;
            double[] statesDerivativesPre = base.PreStatesDerivatives;
            double[] algebraicsPre = base.PreAlgebraics;
            int[] algebraicsIntPre = base.PreAlgebraicsInt;
            bool[] algebraicsBoolPre = base.PreAlgebraicsBool;
            double[] mathEventsValuePre = base.MathEventsValuePre;
     	double[] p = parameters;
     	int[] pInt = parametersInt;
     	bool[] pBool = parametersBool;
 	return false;
 }
 
 
}}
