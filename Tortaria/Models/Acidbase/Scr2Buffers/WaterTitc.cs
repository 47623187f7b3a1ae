/*
 * Computes a water-only titration curve as pure functions of simulation time. pHn sweeps linearly
 * as Time plus startTime, and from it follow Hn = 10^-pHn, cB = Kw/Hn - Hn and beta, the time
 * derivative of cB. A static constructor builds one shared DAESystemMetadata for six algebraics,
 * three parameters, three aliases and a single placeholder state, and every instance hands it to
 * the base class. FunInitialEquations, FunAlgebraics and FunDAE repeat the same chain into the
 * base class's Algebraics array, in the fixed order pHn, Hn, cB, der(Hn), beta. The placeholder
 * state's derivative is held at zero, and der(pHn) is written only during initialization and
 * parameter binding.
 */
using System;
using System.Collections.Generic;
using Tortaria.Solvers;
namespace Tortaria.Models.Acidbase.Scr2Buffers
{
/*
Tortaria.Models.Acidbase.Scr2Buffers.WaterTitc
*/
public class WaterTitc : DAESystem
{
  /// <summary>
  /// Size counts for the model. Only NX, NY, NA and NP are non-zero, and they match the lengths of
  /// the state, algebraic, alias and parameter tables built in the static constructor (1, 6, 3 and
  /// 3). The zero counts are what WaterTitcMetadata reports back, so adding a variable of another
  /// kind means changing both the count and the matching varData slot.
  /// </summary>
  private const int NG = 0;
  private const int NREL = 0;
  private const int NM = 0;
  private const int NG_SAM = 0;
  private const int NX = 1;
  private const int NY = 6;
  private const int NA = 3;
  private const int NP = 3;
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
  /// <summary>
  /// Total alias count, equal to NA at 3, which is the length of aliasVarData.
  /// </summary>
  private const int NAAll = 3;
  private const int NLS = 0;
  private const int NNLS = 0;
  private const int NMIXS = 0;

  /// <summary>
  /// Shared by every instance. It is assigned once in the static constructor and passed to the base
  /// in each instance constructor, so all WaterTitc objects describe the same variables and start
  /// values.
  /// </summary>
  public static readonly DAESystemMetadata SystemMetadata;

  public WaterTitc ()
    : base (SystemMetadata)
  {
  }

  /// <summary>
  /// Messages for the DivideByZeroException thrown by the three guards in the evaluation chain;
  /// each names the expression that would divide and the condition that was hit. _OMC_LIT0 covers
  /// Kw / Hn, which fails only when Hn underflows to exactly zero.
  /// </summary>
  private const string _OMC_LIT0 = "Kw / Hn because Hn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 549";
  /// <summary>
  /// Used when 10.0 ^ pHn evaluates to zero. In double arithmetic that happens only for very
  /// negative pHn, around -324 and below.
  /// </summary>
  private const string _OMC_LIT1 = "-2.302585092994046 / 10.0 ^ pHn because 10.0 ^ pHn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 553";
  /// <summary>
  /// Used when Hn squared underflows to zero. Since Hn = 10^-pHn, Hn^2 = 10^(-2·pHn) reaches zero
  /// once pHn climbs past about 162, well before Hn itself does near 324.
  /// </summary>
  private const string _OMC_LIT2 = "der(Hn) / Hn ^ 2.0 because Hn ^ 2.0 == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 549";
  /// <summary>
  /// Runs once before first use and assembles the metadata in dependency order: variable tables
  /// first, then the name lookup built from them, then aliases resolved by name through that
  /// lookup, then start values keyed by lookup positions.
  /// </summary>
  static WaterTitc()
  {
    // Slots 1 through 10 hold one variable table each; slot 0 is never assigned and stays null.
    var varData = new VarData[11][];
    // The single state is a placeholder. FunODE and FunDAE pin its derivative to 0, so it never
    // changes, and all real behaviour is algebraic.
    varData[1] /* simVarsState */ = new[]/*VarData*/
    {
      new VarData("$dummy","",SimVarAttributes.DefaultFixed)
    };
    varData[2] /* simVarsStateDer */ = new[]/*VarData*/
    {
      new VarData("der($dummy)","",SimVarAttributes.DefaultFixed)
    };
    // The position of each entry is its index in Algebraics: beta 0, cB 1, pHn 2, Hn 3, der(Hn) 4,
    // der(pHn) 5. The evaluation methods hard-code those indices, so reordering this list silently
    // redirects every assignment.
    varData[3] /* simVarsAlg */ = new[]/*VarData*/
    {
      new VarData("beta","")
      ,
      new VarData("cB","")
      ,
      new VarData("pHn","")
      ,
      new VarData("Hn","",SimVarAttributes.DefaultUseStart)
      ,
      new VarData("der(Hn)","")
      ,
      new VarData("der(pHn)","")
    };
    // Also positional: cHo 0, Kw 1, startTime 2 in Parameters. The equations read Kw and startTime
    // at exactly those positions.
    varData[4] /* simVarsParam */ = new[]/*VarData*/
    {
      new VarData("cHo","cHo = 1e-7*At/(Ka1+1e-7) Acid form of buffer at pH=7",SimVarAttributes.DefaultUseStartFixed)
      ,
      new VarData("Kw","1e-14",SimVarAttributes.DefaultUseStartFixed)
      ,
      new VarData("startTime","",SimVarAttributes.DefaultUseStartFixed)
    };
    // The integer, boolean and string tables are all empty; the model has no variables of those
    // kinds.
    varData[5] /* simVarsAlgInt */ = new VarData[]
    {
    };
    varData[6] /* simVarsParamInt */ = new VarData[]
    {
    };
    varData[7] /* simVarsAlgBool */ = new VarData[]
    {
    };
    varData[8] /* simVarsParamBool */ = new VarData[]
    {
    };
    varData[9] /* simVarsAlgString */ = new VarData[]
    {
    };
    varData[10] /* simVarsParamString */ = new VarData[]
    {
    };
    // Builds the name-to-index map that the aliases and start values below depend on, so it must
    // run after every varData slot is filled.
    var fullVarDictionary = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup (varData, 3);
    // Each alias is resolved by name through fullVarDictionary, and the dictionary indexer throws
    // on a missing key, so renaming an entry in varData makes the static constructor fail. HnFree
    // points at Hn, der(cB) at beta (which the equations compute as the derivative of cB), and cHn
    // at the negated lookup index of cB.
    var aliasVarData = new AliasVarData[]/*NA*/
    {
      new AliasVarData("HnFree","",fullVarDictionary["Hn"]),
      new AliasVarData("cHn","",-fullVarDictionary["cB"]),
      new AliasVarData("der(cB)","",fullVarDictionary["beta"])
    };
    // Keys are integer positions rather than names and must agree with the positions
    // fullVarDictionary hands out. Moving a variable in varData can leave a start value attached
    // to a different variable.
    var startValues = new Dictionary<int,double>()
    {
      {51,1E-06}
      ,
      {20,1E-14}
      ,
      {36,2}
    };
    var startValuesInt = new Dictionary<int,int>()
    {
    };
    var startValuesBool = new Dictionary<int,bool>()
    {
    };
    var startParameterString = new string[]/*NPSTR*/
    {
    };
    // Everything prepared above is handed to the nested metadata type, which also fixes the model
    // name passed to the base.
    SystemMetadata = new WaterTitcMetadata (varData,aliasVarData,fullVarDictionary,startValues,startValuesInt,startValuesBool,startParameterString);
  }
  /// <summary>
  /// Binds the size constants to the metadata API and acts as the factory that creates fresh
  /// instances from the metadata alone.
  /// </summary>
  private class WaterTitcMetadata : DAESystemMetadata
  {
    /// <summary>
    /// Each of these returns one of the zero-valued constants. They must stay in step with the hook
    /// methods below, such as FunZeroCrossings and InitialResidual, which fill nothing.
    /// </summary>
    public override int ZeroCrossingsCount => NG;
    public override int RelationsCount => NREL;
    public override int MathEventsCount => NM;
    public override int SampleTypesCount => NG_SAM;
    public override int OutputsCount => NO;
    public override int InputsCount => NI;
    public override int InitialResidualsCount => NR;
    public override int ExternalObjectsCount => NEXT;
    public override int LinearSystemsCount => NLS;
    public override int NonLinearSystemsCount => NNLS;
    public override int MixedSystemsCount => NMIXS;
    public WaterTitcMetadata(VarData[][] varData, AliasVarData[] aliasVarData, Dictionary<string, int> fullVarDictionary, Dictionary<int,double> startValues, Dictionary<int,int> startValuesInt, Dictionary<int,bool> startValuesBool, string[] startParameterString)
      : base("Acidbase.Scr2Buffers.WaterTitc",varData,aliasVarData,fullVarDictionary,startValues,startValuesInt,startValuesBool,startParameterString)
    {
    }
    /// <summary>
    /// Each call returns a new, independent instance; all of them share the static SystemMetadata.
    /// </summary>
    public override DAESystem NewSystem ()
    {
      return new WaterTitc();
    }
  }

  /// <summary>
  /// NEXT is 0, so there are no external objects to construct.
  /// </summary>
  public override void FunCallExternalObjectConstructors()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }
  /// <summary>
  /// Counterpart to the constructor hook; with no external objects there is nothing to release.
  /// </summary>
  public override void FunCallExternalObjectDestructors()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }

  /// <summary>
  /// NNLS is 0, so no nonlinear system needs initial setup.
  /// </summary>
  public override void FunInitialNonLinearSystem()
  {
    var nonLinearSystems = NonLinearSystems;
  }

  /// <summary>
  /// InitialResidualsCount is 0, so initialResiduals receives no entries; initial values come from
  /// FunInitialEquations instead.
  /// </summary>
  public override void InitialResidual(double[] initialResiduals, double[][] startValues)
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    int i = 0;
  }

  /// <summary>
  /// NI is 0, so there are no inputs to read.
  /// </summary>
  public override void InputFun()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }
  /// <summary>
  /// NO is 0, so there are no outputs to write.
  /// </summary>
  public override void OutputFun()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }

  /// <summary>
  /// NG_SAM is 0, so no samples are scheduled.
  /// </summary>
  public override void FunSampleInit()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    var samples = SampleHeap.Samples;
  }

  /// <summary>
  /// None of the equations uses a delayed value, so nothing is stored here.
  /// </summary>
  public override void FunStoreDelayed()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }

  /// <summary>
  /// Assigns nothing, so start values stay as given in the static constructor.
  /// </summary>
  public override void UpdateBoundStartValues()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
  }
  /// <summary>
  /// Returns true. Since InitialResidual fills nothing, initialization relies on
  /// FunInitialEquations computing every algebraic directly from Time and the parameters.
  /// </summary>
  public override bool UseSymbolicInitialization { get { return true; } }
  /// <summary>
  /// Runs the same chain as FunAlgebraics and FunDAE and also fixes der(pHn) at 1. After it runs,
  /// all six algebraics hold consistent values for the starting Time.
  /// </summary>
  public override void FunInitialEquations()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relations = Relations;
    bool[] relationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] relationsZeroCrossing = RelationsZeroCrossing;
    // pHn rises one unit per unit of simulation time, offset by startTime; with startTime 2, Time
    // 0 gives pHn 2 and Time 5 gives pHn 7. Every later line derives from this value, so it must
    // come first.
    algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/] = Time + parameters[2/*startTime*/];
    // Hn = 10^-pHn, so pHn 7 gives 1e-7 and pHn 8 gives 1e-8. Each line after this reads Hn.
    algebraics[3/*Hn*/] = Math.Pow(10.0, -algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    var _Hn = algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    // Guard before dividing Kw by Hn. Hn reaches exactly 0 only through underflow, once pHn is
    // about 324 or more.
    if (_Hn == 0.0) throw new System.DivideByZeroException(_OMC_LIT0);
    // cB = Kw/Hn - Hn. With Kw 1e-14, pHn 7 gives 1e-7 - 1e-7 = 0 and pHn 8 gives 1e-6 - 1e-8 =
    // 9.9e-7; below pHn 7 the result is negative.
    algebraics[1/*cB*/] = (parameters[1/*Kw*/] / _Hn) - algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    // der(Hn) = -ln(10)·10^-pHn, written as a division by 10^pHn. With der(pHn) = 1, this is the
    // chain-rule derivative of Hn = 10^-pHn; at pHn 7 it is about -2.302585e-7.
    var _pcall = Math.Pow(10.0, algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    if (_pcall == 0.0) throw new System.DivideByZeroException(_OMC_LIT1);
    algebraics[4/*der(Hn)*/] = -2.302585092994046 / _pcall;
    var _pcall1 = Math.Pow(algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/], 2.0);
    // Guard for the Hn squared divisor used in beta.
    if (_pcall1 == 0.0) throw new System.DivideByZeroException(_OMC_LIT2);
    // beta = -Kw·der(Hn)/Hn^2 - der(Hn), the derivative of cB = Kw/Hn - Hn. At pHn 7 this is
    // 1e-14·2.302585e-7/1e-14 + 2.302585e-7 ≈ 4.605e-7, and at pHn 8 it is 2.302585e-6 +
    // 2.302585e-8 ≈ 2.326e-6. It reads der(Hn) back from algebraics, so it must follow that
    // assignment.
    algebraics[0/*beta*/] = -parameters[1/*Kw*/] * algebraics[4/*$assignLinearAlg.$assignLinearAlg0.der(Hn)*/] / _pcall1 - algebraics[4/*der(Hn)*/];
    // der(pHn) is constant because pHn grows linearly in Time. It is written here and in
    // UpdateBoundParameters but not in FunAlgebraics or FunDAE, which keep whatever value is
    // already in that slot.
    algebraics[5/*der(pHn)*/] = 1.0;
  }

  /// <summary>
  /// Re-establishes der(pHn) = 1 whenever parameters are rebound, since the per-step methods never
  /// write that slot.
  /// </summary>
  public override void UpdateBoundParameters()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    algebraics[5/*der(pHn)*/] = 1.0;
  }
  /// <summary>
  /// The only state is the placeholder, so the derivative vector is just its constant zero.
  /// </summary>
  public override void FunODE()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relationsPre = PreRelations;
    statesDerivatives[0/*$DER.dummy*/] = 0.0;
  }
  /// <summary>
  /// Recomputes pHn, Hn, cB, der(Hn) and beta for the current Time, in the same order and with the
  /// same divide-by-zero guards as FunInitialEquations; der(pHn) is left untouched.
  /// </summary>
  public override void FunAlgebraics()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relationsPre = PreRelations;
    // Every result depends only on Time and the parameters, so repeated calls at the same Time
    // give the same values.
    algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/] = Time + parameters[2/*startTime*/];
    algebraics[3/*Hn*/] = Math.Pow(10.0, -algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    var _Hn = algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    if (_Hn == 0.0) throw new System.DivideByZeroException(_OMC_LIT0);
    algebraics[1/*cB*/] = (parameters[1/*Kw*/] / _Hn) - algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    var _pcall = Math.Pow(10.0, algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    if (_pcall == 0.0) throw new System.DivideByZeroException(_OMC_LIT1);
    algebraics[4/*der(Hn)*/] = -2.302585092994046 / _pcall;
    var _pcall1 = Math.Pow(algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/], 2.0);
    if (_pcall1 == 0.0) throw new System.DivideByZeroException(_OMC_LIT2);
    algebraics[0/*beta*/] = -parameters[1/*Kw*/] * algebraics[4/*$assignLinearAlg.$assignLinearAlg0.der(Hn)*/] / _pcall1 - algebraics[4/*der(Hn)*/];
  }
  /// <summary>
  /// Combines FunODE and FunAlgebraics in one pass: it zeroes the placeholder derivative, then runs
  /// the algebraic chain.
  /// </summary>
  public override bool FunDAE()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relations = Relations;
    bool[] relationsPre = PreRelations;
    bool[] relationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] relationsZeroCrossing = RelationsZeroCrossing;
    // There are no events, so restart stays false; the method returns false unless a guard throws
    // first.
    var restart = false;
    statesDerivatives[0/*$DER.dummy*/] = 0.0;
    algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/] = Time + parameters[2/*startTime*/];
    algebraics[3/*Hn*/] = Math.Pow(10.0, -algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    var _Hn = algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    if (_Hn == 0.0) throw new System.DivideByZeroException(_OMC_LIT0);
    algebraics[1/*cB*/] = (parameters[1/*Kw*/] / _Hn) - algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/];
    var _pcall = Math.Pow(10.0, algebraics[2/*$assignLinearAlg.$assignLinearAlg1.pHn*/]);
    if (_pcall == 0.0) throw new System.DivideByZeroException(_OMC_LIT1);
    algebraics[4/*der(Hn)*/] = -2.302585092994046 / _pcall;
    var _pcall1 = Math.Pow(algebraics[3/*$assignLinearAlg.$assignLinearAlg0.Hn*/], 2.0);
    if (_pcall1 == 0.0) throw new System.DivideByZeroException(_OMC_LIT2);
    algebraics[0/*beta*/] = -parameters[1/*Kw*/] * algebraics[4/*$assignLinearAlg.$assignLinearAlg0.der(Hn)*/] / _pcall1 - algebraics[4/*der(Hn)*/];
    return restart;
  }
  /// <summary>
  /// NG is 0, so gout receives no entries.
  /// </summary>
  public override void FunZeroCrossings(double time, double[] gout)
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relations = Relations;
    bool[] relationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] relationsZeroCrossing = RelationsZeroCrossing;
  }
  /// <summary>
  /// NREL is 0, so there are no relations to refresh.
  /// </summary>
  public override void FunUpdateRelations()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    bool[] relations = Relations;
    bool[] relationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] relationsZeroCrossing = RelationsZeroCrossing;
  }
  /// <summary>
  /// No discrete variables exist, so this always reports no change.
  /// </summary>
  public override bool CheckForDiscreteChanges()
  {
    double[] states = States;
    double[] statesDerivatives = StatesDerivatives;
    double[] algebraics = Algebraics;
    int[] algInts = AlgebraicsInt;
    bool[] algBools = AlgebraicsBool;
    double[] parameters = Parameters;
    int[] parametersInt = ParametersInt;
    bool[] parametersBool = ParametersBool;
    string[] parametersString = ParametersString;
    object[] externalObjects = ExternalObjects;
    double[] statesPre = PreStates;
    double[] statesDerivativesPre = PreStatesDerivatives;
    double[] algebraicsPre = PreAlgebraics;
    int[] algIntsPre = PreAlgebraicsInt;
    bool[] algBoolsPre = PreAlgebraicsBool;
    double[] mathEventsValuePre = MathEventsValuePre;
    var storedRelations = parameters;
    var storedRelationsInt = parametersInt;
    var storedRelationsBool = parametersBool;
    var discreteChanges = false;
    return discreteChanges;
  }
}
} // namespace Tortaria.Models.Acidbase.Scr2Buffers;
