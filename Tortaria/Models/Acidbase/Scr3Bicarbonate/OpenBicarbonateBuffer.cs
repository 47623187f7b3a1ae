/*
 * Models a buffer whose base form and acid form convert into each other through water ions. The
 * acid form also exchanges with a fixed outside concentration that follows pCO2. The model is a
 * set of equations over flat arrays of states, derivatives, algebraics and parameters that a
 * DAESystem solver drives. A static metadata object, built once, names every array slot, maps
 * connector aliases onto those slots and supplies start values. UpdateBoundParameters and
 * FunInitialEquations derive the rate constants and the outside concentration, and
 * FunInitialEquations also sets a consistent initial point. FunODE turns four reversible
 * mass-action rates into state derivatives; FunAlgebraics then fills pH, pOH and similar reported
 * values from rates FunODE left behind, while FunDAE does both in one pass.
 */
namespace Tortaria.Models.Acidbase.Scr3Bicarbonate
{
  using Tortaria.Solvers;

  /// <summary>
  /// Every instance shares the one static SystemMetadata and works on the solver's arrays States,
  /// StatesDerivatives, Algebraics and Parameters. The slot positions in those arrays follow the
  /// order of names in varData.
  /// </summary>
  public class OpenBicarbonateBuffer: DAESystem
  {
    /// <summary>
    /// Size constants. The nonzero ones agree with the tables below: NX is the 6 states, NY the 35
    /// algebraics, NP the 16 real parameters and NPB the two STEADY entries. NR is the 4 initial
    /// residuals, matching InitialResidualsCount and the entries InitialResidual writes. NA and
    /// NAAll are 57, the number of alias entries.
    /// </summary>
    const int NG = 0;
    const int NREL = 0;
    const int NM = 0;
    const int NG_SAM = 0;
    const int NX = 6;
    const int NY = 35;
    const int NA = 57;
    const int NP = 16;
    const int NO = 0;
    const int NI = 0;
    const int NR = 4;
    const int NEXT = 0;
    const int NYSTR = 0;
    const int NASTR = 0;
    const int NYI = 0;
    const int NAI = 0;
    const int NYB = 0;
    const int NAB = 0;
    const int NPI = 0;
    const int NPB = 2;
    const int NPSTR = 0;
    const int NAAll = 57;
    const int NLS = 0;
    const int NNLS = 0;
    const int NMIXS = 0;

    /// <summary>
    /// Passes the shared metadata to the base. The static field is initialized before any instance
    /// constructor runs, so every instance receives the same fully built object.
    /// </summary>
    public OpenBicarbonateBuffer() : base(SystemMetadata)
    {
    }


/// <summary>
/// Reports how many of each solver feature the model has and creates fresh model instances. Every
/// count is zero except the four initial residuals, so the solver has no zero crossings, relations,
/// events, samples, inputs, outputs, external objects or algebraic systems to track for this model.
/// </summary>
class OpenBicarbonateBufferMetadata: DAESystemMetadata
    {
      /// <summary>
      /// Forwards the qualified model name and all tables to the base unchanged; no other work
      /// happens here.
      /// </summary>
      public OpenBicarbonateBufferMetadata(VarData[][] varData, AliasVarData[] aliasVarData, System.Collections.Generic.Dictionary<string, int> fullVarDictionary, System.Collections.Generic.Dictionary<int, double> startValues,  System.Collections.Generic.Dictionary<int, int> startValuesInt, System.Collections.Generic.Dictionary<int, bool> startValuesBool, string[] startParameterString) : base("Acidbase.Scr3Bicarbonate.OpenBicarbonateBuffer", varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startParameterString)
      {
      }

      public override int ZeroCrossingsCount
      {
        get
        {
          return 0;
        }
      }
      public override int RelationsCount
      {
        get
        {
          return 0;
        }
      }
      public override int MathEventsCount
      {
        get
        {
          return 0;
        }
      }
      public override int SampleTypesCount
      {
        get
        {
          return 0;
        }
      }
      public override int OutputsCount
      {
        get
        {
          return 0;
        }
      }
      public override int InputsCount
      {
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Four, matching the four residuals InitialResidual writes in a fixed order; changing one
      /// without the other leaves the declared count and the written entries out of step.
      /// </summary>
      public override int InitialResidualsCount
      {
        get
        {
          return 4;
        }
      }
      public override int ExternalObjectsCount
      {
        get
        {
          return 0;
        }
      }
      public override int LinearSystemsCount
      {
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Zero, in line with FunInitialNonLinearSystem, which prepares no system.
      /// </summary>
      public override int NonLinearSystemsCount
      {
        get
        {
          return 0;
        }
      }
      public override int MixedSystemsCount
      {
        get
        {
          return 0;
        }
      }

      /// <summary>
      /// Each call returns a new model instance that shares the static metadata.
      /// </summary>
      public override DAESystem NewSystem()
      {
        return new OpenBicarbonateBuffer();
      }
    }

    /// <summary>
    /// Built once during type initialization. A misspelled name in the alias table makes the
    /// dictionary indexer throw KeyNotFoundException here, and that surfaces as a
    /// TypeInitializationException on first use of the class.
    /// </summary>
    public static readonly DAESystemMetadata SystemMetadata = CreateSystemMetadata();

    /// <summary>
    /// Assembles the metadata in an order that must hold: first the grouped variable tables, then
    /// the name lookup built from them, then the alias table that resolves names through that
    /// lookup, and start values last.
    /// </summary>
    private static OpenBicarbonateBufferMetadata CreateSystemMetadata()
    {
      // Groups of variable descriptions: index 0 is null, then states, their derivatives in the
      // same order, algebraics and real parameters. After those come empty groups, a two-entry
      // group of STEADY flags and more empty groups. A name's position inside its group is the
      // array index the equation code uses, e.g. OH.n is States[2], V is States[5] and HBuff.c is
      // Algebraics[12], as the divide-by-zero messages confirm. Inserting or reordering entries
      // shifts those indices.
      VarData[][] varData = new VarData[][] {
        null,
        new VarData[] {
          new VarData("tBuff", "total buffer concentration", new SimVarAttributes(1E-07, false, false)),
          new VarData("Buff.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, true, false)),
          new VarData("OH.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, true, false)),
          new VarData("H2O.n", "Number of moles of substance in pool (mol)"),
          new VarData("H3O.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, true, false)),
          new VarData("V", "Compartment volume", SimVarAttributes.DefaultUseStartFixed),
        },
        new VarData[] {
          new VarData("der(tBuff)", "total buffer concentration", new SimVarAttributes(1E-07, false, false)),
          new VarData("Buff.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, false, false)),
          new VarData("OH.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, false, false)),
          new VarData("H2O.der(n)", "Number of moles of substance in pool (mol)"),
          new VarData("H3O.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-07, false, false)),
          new VarData("der(V)", "Compartment volume", SimVarAttributes.DefaultFixed),
        },
        new VarData[] {
          new VarData("b.rr", "Rate of the reaction"),
          new VarData("a.rr", "Rate of the reaction"),
          new VarData("w.s1.r", ""),
          new VarData("w.rr", "Rate of the reaction"),
          new VarData("solvation.rr", "Rate of the reaction", new SimVarAttributes(1E-03, false, false)),
          new VarData("airCO2.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-03, false, false)),
          new VarData("cB", "titratable base concentration, or the X axis"),
          new VarData("cH", "titratable acids concentration"),
          new VarData("Buff.rNet", "Net flow rate of substance into the node", new SimVarAttributes(1E-07, false, false)),
          new VarData("Buff.c", "Current concentration of substance (mM)", new SimVarAttributes(1E-07, true, false)),
          new VarData("HBuff.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(1E-03, true, false)),
          new VarData("HBuff.rNet", "Net flow rate of substance into the node", new SimVarAttributes(1E-03, false, false)),
          new VarData("HBuff.c", "Current concentration of substance (mM)", new SimVarAttributes(1E-03, true, false)),
          new VarData("OH.rNet", "Net flow rate of substance into the node", new SimVarAttributes(1E-07, false, false)),
          new VarData("OH.c", "Current concentration of substance (mM)", new SimVarAttributes(1E-07, false, false)),
          new VarData("H2O.rNet", "Net flow rate of substance into the node"),
          new VarData("H2O.c", "Current concentration of substance (mM)"),
          new VarData("H3O.rNet", "Net flow rate of substance into the node", new SimVarAttributes(1E-07, false, false)),
          new VarData("H3O.c", "Current concentration of substance (mM)", new SimVarAttributes(1E-07, false, false)),
          new VarData("pOH", "basicity ;)"),
          new VarData("pH", "acidity"),
          new VarData("solvation.nS1", "Stoichiometric coefficient for the substrate"),
          new VarData("solvation.nP1", "Stoichiometric coefficient for the product"),
          new VarData("w.nS1", "Stoichiometric coefficient for the substrate"),
          new VarData("w.nP1", "Stoichiometric coefficient for product 1"),
          new VarData("w.nP2", "Stoichiometric coefficient for product 2"),
          new VarData("a.nS1", "Stoichiometric coefficient for substrate 1"),
          new VarData("a.nS2", "Stoichiometric coefficient for substrate 2"),
          new VarData("a.nP1", "Stoichiometric coefficient for product 1"),
          new VarData("a.nP2", "Stoichiometric coefficient for product 2"),
          new VarData("b.nS1", "Stoichiometric coefficient for substrate 1"),
          new VarData("b.nS2", "Stoichiometric coefficient for substrate 2"),
          new VarData("b.nP1", "Stoichiometric coefficient for product 1"),
          new VarData("b.nP2", "Stoichiometric coefficient for product 2"),
          new VarData("airCO2.c", "Current concentration of substance (mM)", new SimVarAttributes(1E-03, false, false)),
        },
        new VarData[] {
          new VarData("Water_conc", "pure water molar concentration", SimVarAttributes.DefaultUseStartFixed),
          new VarData("Kw", "Dissociation constant of water in H2O volume of 1 Mol", SimVarAttributes.DefaultUseStartFixed),
          new VarData("k", "forward rate of water formation from H3O+ and OH-", SimVarAttributes.DefaultUseStartFixed),
          new VarData("Ka", "acid dissociation constant of buffer", SimVarAttributes.DefaultUseStartFixed),
          new VarData("ka", "rate constant from acid form to basic form", SimVarAttributes.DefaultUseStartFixed),
          new VarData("kb", "rate constant from basic form to acid form", SimVarAttributes.DefaultUseStartFixed),
          new VarData("pCO2", "partial pressure of CO2", SimVarAttributes.DefaultUseStartFixed),
          new VarData("Co2MetabolismFlow", "", SimVarAttributes.DefaultUseStartFixed),
          new VarData("solvation.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultUseStartFixed),
          new VarData("solvation.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultUseStartFixed),
          new VarData("w.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
          new VarData("w.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
          new VarData("a.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
          new VarData("a.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
          new VarData("b.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
          new VarData("b.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),
        },
        new VarData[] {
        },
        new VarData[] {
        },
        new VarData[] {
        },
        new VarData[] {
         new VarData("OH.STEADY", "", SimVarAttributes.DefaultUseStartFixed),
         new VarData("Buff.STEADY", "", SimVarAttributes.DefaultUseStartFixed),
        },
        new VarData[] {
        },
        new VarData[] {
        },
      };

      // Maps each variable name to an integer key that the alias table below looks up; NAAll, the
      // alias count, is passed along with the groups.
      var fullVarDictionary = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup(varData, NAAll);

      // Connector quantities of the reaction and substance parts, each given the key of an
      // existing variable. Concentrations alias the substance's own concentration, and every
      // volume aliases the single V. Substrate port flows take a reaction rate's key as it is, and
      // product port flows take the negated key of the same rate. For example, a.s1.r gets a.rr
      // while w.p1.r and w.p2.r get -w.rr. Node flows such as Buff.n1.r alias the matching rNet
      // algebraic.
      AliasVarData[] aliasVarData = new AliasVarData[] {
        new AliasVarData("OH.n1.c", "", fullVarDictionary["OH.c"]),
        new AliasVarData("w.p1.c", "", fullVarDictionary["OH.c"]),
        new AliasVarData("b.p2.c", "", fullVarDictionary["OH.c"]),
        new AliasVarData("airCO2.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("solvation.p1.V", "", fullVarDictionary["V"]),
        new AliasVarData("Buff.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("b.s1.V", "", fullVarDictionary["V"]),
        new AliasVarData("a.p1.V", "", fullVarDictionary["V"]),
        new AliasVarData("HBuff.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("solvation.s1.V", "", fullVarDictionary["V"]),
        new AliasVarData("b.p1.V", "", fullVarDictionary["V"]),
        new AliasVarData("a.s1.V", "", fullVarDictionary["V"]),
        new AliasVarData("OH.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("w.p1.V", "", fullVarDictionary["V"]),
        new AliasVarData("b.p2.V", "", fullVarDictionary["V"]),
        new AliasVarData("H2O.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("w.s1.V", "", fullVarDictionary["V"]),
        new AliasVarData("b.s2.V", "", fullVarDictionary["V"]),
        new AliasVarData("a.s2.V", "", fullVarDictionary["V"]),
        new AliasVarData("H3O.n1.V", "", fullVarDictionary["V"]),
        new AliasVarData("w.p2.V", "", fullVarDictionary["V"]),
        new AliasVarData("a.p2.V", "", fullVarDictionary["V"]),
        new AliasVarData("H2O.n1.c", "", fullVarDictionary["H2O.c"]),
        new AliasVarData("w.s1.c", "", fullVarDictionary["H2O.c"]),
        new AliasVarData("b.s2.c", "", fullVarDictionary["H2O.c"]),
        new AliasVarData("a.s2.c", "", fullVarDictionary["H2O.c"]),
        new AliasVarData("H3O.n1.c", "", fullVarDictionary["H3O.c"]),
        new AliasVarData("w.p2.c", "", fullVarDictionary["H3O.c"]),
        new AliasVarData("a.p2.c", "", fullVarDictionary["H3O.c"]),
        new AliasVarData("Buff.n1.c", "", fullVarDictionary["Buff.c"]),
        new AliasVarData("b.s1.c", "", fullVarDictionary["Buff.c"]),
        new AliasVarData("a.p1.c", "", fullVarDictionary["Buff.c"]),
        new AliasVarData("HBuff.n1.c", "", fullVarDictionary["HBuff.c"]),
        new AliasVarData("solvation.s1.c", "", fullVarDictionary["HBuff.c"]),
        new AliasVarData("b.p1.c", "", fullVarDictionary["HBuff.c"]),
        new AliasVarData("a.s1.c", "", fullVarDictionary["HBuff.c"]),
        new AliasVarData("airCO2.n1.c", "", fullVarDictionary["airCO2.c"]),
        new AliasVarData("solvation.p1.c", "", fullVarDictionary["airCO2.c"]),
        new AliasVarData("airCO2.n1.r", "", fullVarDictionary["solvation.rr"]),
        new AliasVarData("solvation.p1.r", "", -fullVarDictionary["solvation.rr"]),
        new AliasVarData("Buff.n1.r", "", fullVarDictionary["Buff.rNet"]),
        new AliasVarData("HBuff.n1.r", "", fullVarDictionary["HBuff.rNet"]),
        new AliasVarData("OH.n1.r", "", fullVarDictionary["OH.rNet"]),
        new AliasVarData("H2O.n1.r", "", fullVarDictionary["H2O.rNet"]),
        new AliasVarData("H3O.n1.r", "", fullVarDictionary["H3O.rNet"]),
        new AliasVarData("solvation.s1.r", "", fullVarDictionary["solvation.rr"]),
        new AliasVarData("airCO2.rNet", "Net flow rate of substance into the node", fullVarDictionary["solvation.rr"]),
        new AliasVarData("w.p1.r", "", -fullVarDictionary["w.rr"]),
        new AliasVarData("w.p2.r", "", -fullVarDictionary["w.rr"]),
        new AliasVarData("a.s1.r", "", fullVarDictionary["a.rr"]),
        new AliasVarData("a.s2.r", "", fullVarDictionary["a.rr"]),
        new AliasVarData("a.p1.r", "", -fullVarDictionary["a.rr"]),
        new AliasVarData("a.p2.r", "", -fullVarDictionary["a.rr"]),
        new AliasVarData("b.s1.r", "", fullVarDictionary["b.rr"]),
        new AliasVarData("b.s2.r", "", fullVarDictionary["b.rr"]),
        new AliasVarData("b.p1.r", "", -fullVarDictionary["b.rr"]),
        new AliasVarData("b.p2.r", "", -fullVarDictionary["b.rr"]),
      };

      // The integer and bool dictionaries and the string parameter array stay empty; only real
      // start values are supplied.
      var startValues = new System.Collections.Generic.Dictionary<int, double>();
      var startValuesInt = new System.Collections.Generic.Dictionary<int, int>();
      var startValuesBool = new System.Collections.Generic.Dictionary<int, bool>();
      var startValuesParameterString = new string[] {
      };

      // Seventeen real start settings, each stored under an integer key.
      startValues[17] = 1E-07;
      startValues[33] = 2.518E-07;
      startValues[65] = 3.981E-08;
      startValues[81] = 1;
      startValues[147] = 1E-07;
      startValues[163] = 0.001;
      startValues[195] = 0.001;
      startValues[4] = 55.55555555555556;
      startValues[20] = 1E-14;
      startValues[36] = 10000000000;
      startValues[52] = 7.943282347242822E-07;
      startValues[68] = 20000;
      startValues[84] = 20000;
      startValues[100] = 40;
      startValues[116] = 1;
      startValues[132] = 1;
      startValues[148] = 1;

      return new OpenBicarbonateBufferMetadata(varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startValuesParameterString);
    }
    /// <summary>
    /// Only binds local references to the shared arrays; with ExternalObjectsCount at 0 there is
    /// nothing to construct.
    /// </summary>
    public override void FunCallExternalObjectConstructors() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// Only binds local references; with ExternalObjectsCount at 0 there is nothing to release.
    /// </summary>
    public override void FunCallExternalObjectDestructors() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// NonLinearSystemsCount is 0, so no nonlinear system is prepared for initialization.
    /// </summary>
    public override void FunInitialNonLinearSystem() {
      NLSystem[] nonLinearSystems = NonLinearSystems;
      NLSystem ua;
    }

    /// <summary>
    /// Writes four initialization conditions as residuals that are zero when satisfied, in the
    /// order InitialResidualsCount counts. The conditions are Ka = H3O.c * Buff.c / HBuff.c,
    /// HBuff.c equal to 3E-05 times pCO2, Buff.c equal to 0.024, and H2O.c equal to Water_conc.
    /// FunInitialEquations assigns the same four conditions directly.
    /// </summary>
    public override void InitialResidual(double[] initialResiduals, double[][] startValues) {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      int counter = 0;
      double temp_0;
      // Reads only Algebraics and Parameters, so those must already hold values for the point
      // being checked.
      temp_0 = __Tortaria_localAlgs[12];
      // HBuff.c divides the equilibrium term; a zero value throws instead of producing an infinite
      // residual, and the message names the failing expression.
      if (temp_0 == 0) throw new System.DivideByZeroException("Buff.c / HBuff.c because HBuff.c == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 279");
      initialResiduals[counter++] = _params[3] - __Tortaria_localAlgs[18]*__Tortaria_localAlgs[9]/temp_0;
      initialResiduals[counter++] = __Tortaria_localAlgs[12] - 3E-05*_params[6];
      initialResiduals[counter++] = -0.024 + __Tortaria_localAlgs[9];
      initialResiduals[counter++] = __Tortaria_localAlgs[16] - _params[0];
    }

    /// <summary>
    /// InputsCount is 0, so nothing is read in.
    /// </summary>
    public override void InputFun()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// OutputsCount is 0, so nothing is written out.
    /// </summary>
    public override void OutputFun()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// SampleTypesCount is 0; the sample array is fetched but no sample is set up.
    /// </summary>
    public override void FunSampleInit()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      OneSample[] samples = SampleHeap.Samples;
    }

    public override void FunStoreDelayed()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// Leaves every start value as given.
    /// </summary>
    public override void UpdateBoundStartValues()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
    }

    /// <summary>
    /// Returns true. FunInitialEquations computes the initial point in closed form from the same
    /// four conditions that InitialResidual expresses.
    /// </summary>
    public override bool UseSymbolicInitialization
    {
      get
      {
        return true;
      }
    }
    /// <summary>
    /// Computes a consistent initial point in one forward pass. It derives the reaction constants,
    /// fixes Buff.c, HBuff.c and H2O.c by the initial conditions, sets amounts from those
    /// concentrations and the current V, and solves H3O.c from the buffer equilibrium. It then
    /// evaluates all rates, derivatives and reported values. OH.n is not assigned here: OH.c comes
    /// from its current start amount, which therefore sets the initial pOH and whether reactions b
    /// and w start at rest.
    /// </summary>
    public override void FunInitialEquations() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localRelations = Relations;
      bool[] __Tortaria_localRelationsHys = RelationsHysteresisEnabled;
      double[] __Tortaria_localRelationsZC = RelationsZeroCrossing;
      // b.k2 = kb; with the next assignment this makes b.k1 / b.k2 = Kw / (Ka * Water_conc).
      _params[15] = _params[5];
      double temp_0;
      double temp_1;
      double temp_2;
      temp_0 = _params[3]*_params[0];
      // A zero Ka or Water_conc stops initialization here. This happens before the later divisions
      // and before the Pow call, which would give infinity rather than throw.
      if (temp_0 == 0) throw new System.DivideByZeroException("kb / (Ka * Water_conc) because Ka * Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343");
      _params[14] = _params[1]*_params[5]/temp_0;
      // a.k2 = ka and a.k1 = Ka * ka / Water_conc, so a.k1 / a.k2 = Ka / Water_conc.
      _params[13] = _params[4];
      temp_1 = _params[0];
      if (temp_1 == 0) throw new System.DivideByZeroException("ka / Water_conc because Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343");
      _params[12] = _params[3]*_params[4]/temp_1;
      // w.k2 = k and w.k1 = Kw * k / Water_conc squared. While H2O.c equals Water_conc, the water
      // rate reduces to k * V * (Kw - OH.c * H3O.c).
      _params[11] = _params[2];
      _params[10] = _params[1]*(System.Math.Pow(_params[0], -2)*_params[2]);
      // Outside concentration airCO2.c = 3E-05 * pCO2; for example, pCO2 = 40 gives 0.0012.
      // FunODE, FunAlgebraics and FunDAE read this slot without recomputing it.
      __Tortaria_localAlgs[34] = 3E-05*_params[6];
      temp_2 = __Tortaria_localStates[5];
      // V divides every concentration. The check runs before the division, so a zero volume throws
      // with the failing expression instead of yielding infinity or NaN.
      if (temp_2 == 0) throw new System.DivideByZeroException("OH.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      __Tortaria_localAlgs[14] = __Tortaria_localStates[2]/temp_2;
      __Tortaria_localAlgs[5] = __Tortaria_localAlgs[34]*__Tortaria_localStates[5];
      // pOH = -log10(OH.c). Math.Log10 returns negative infinity for zero and NaN for a negative
      // value, so a zero OH.c gives an infinite pOH, not an exception.
      __Tortaria_localAlgs[19] = -System.Math.Log10(__Tortaria_localAlgs[14]);
      // H2O.c is set to Water_conc and H2O.n to that times V. The derivative of H2O.n is held at
      // zero, so this amount stays fixed for the whole run.
      __Tortaria_localAlgs[16] = _params[0];
      __Tortaria_localStates[3] = __Tortaria_localAlgs[16]*__Tortaria_localStates[5];
      // Buff.c is fixed at 0.024, and Buff.n follows as 0.024 * V; with V = 1 both are 0.024.
      __Tortaria_localAlgs[9] = 0.024;
      __Tortaria_localStates[1] = __Tortaria_localAlgs[9]*__Tortaria_localStates[5];
      // HBuff.c takes the same value as airCO2.c. solvation.rr below is therefore (solvation.k1 -
      // solvation.k2) * HBuff.c * V, which is zero when the two coefficients are equal.
      __Tortaria_localAlgs[12] = 3E-05*_params[6];
      // tBuff holds HBuff.c + Buff.c, e.g. 0.0012 + 0.024 = 0.0252. FunODE recovers HBuff.c as
      // tBuff - Buff.c, so this sum is what ties the two forms together.
      __Tortaria_localStates[0] = __Tortaria_localAlgs[12] + __Tortaria_localAlgs[9];
      // b.rr sets Buff and H2O against HBuff and OH. With the constants above it equals kb * V *
      // HBuff.c * (Kw / H3O.c - OH.c), zero only if OH.c = Kw / H3O.c.
      __Tortaria_localAlgs[0] = _params[14]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[15]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[14]*__Tortaria_localStates[5]));
      // solvation.rr sets HBuff against the outside concentration. It is the only rate that
      // changes tBuff, since a and b only convert between the two forms, so der(tBuff) is its
      // negative.
      __Tortaria_localAlgs[4] = _params[8]*(__Tortaria_localAlgs[12]*__Tortaria_localStates[5]) - _params[9]*(__Tortaria_localAlgs[34]*__Tortaria_localStates[5]);
      __Tortaria_localDers[0] = -__Tortaria_localAlgs[4];
      // HBuff.n is derived from its concentration and is not a state.
      __Tortaria_localAlgs[10] = __Tortaria_localAlgs[12]*__Tortaria_localStates[5];
      temp_0 = __Tortaria_localAlgs[9];
      if (temp_0 == 0) throw new System.DivideByZeroException("(Ka * HBuff.c) / Buff.c because Buff.c == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 279");
      // H3O.c = Ka * HBuff.c / Buff.c. For example, Ka = 7.943E-07, HBuff.c = 0.0012 and Buff.c =
      // 0.024 give about 3.97E-08, and pH at the next line about 7.40.
      __Tortaria_localAlgs[18] = _params[3]*__Tortaria_localAlgs[12]/temp_0;
      __Tortaria_localAlgs[20] = -System.Math.Log10(__Tortaria_localAlgs[18]);
      // cB = Buff.c + OH.c - H3O.c and cH = HBuff.c + H3O.c - OH.c, so cB + cH always equals
      // Buff.c + HBuff.c.
      __Tortaria_localAlgs[6] = __Tortaria_localAlgs[9] + (__Tortaria_localAlgs[14] - __Tortaria_localAlgs[18]);
      __Tortaria_localAlgs[7] = __Tortaria_localAlgs[12] + (__Tortaria_localAlgs[18] - __Tortaria_localAlgs[14]);
      // a.rr sets HBuff and H2O against Buff and H3O. It reduces to ka * V * (Ka * HBuff.c -
      // Buff.c * H3O.c), which is zero up to rounding here because H3O.c was just solved from that
      // same equilibrium.
      __Tortaria_localAlgs[1] = _params[12]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[13]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      // Buff gains through a and loses through b; HBuff gets the opposite of both, minus the
      // solvation rate.
      __Tortaria_localAlgs[8] = __Tortaria_localAlgs[1] - __Tortaria_localAlgs[0];
      __Tortaria_localDers[1] = __Tortaria_localAlgs[8];
      __Tortaria_localAlgs[11] = __Tortaria_localAlgs[0] - __Tortaria_localAlgs[1] - __Tortaria_localAlgs[4];
      // w.rr sets two H2O against OH and H3O, matching the coefficient 2 stored for w.nS1 below.
      __Tortaria_localAlgs[3] = _params[10]*(System.Math.Pow(__Tortaria_localAlgs[16], 2)*__Tortaria_localStates[5]) - _params[11]*(__Tortaria_localAlgs[14]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      // OH gains through b and w, and H3O gains through a and w; these net flows are the state
      // derivatives.
      __Tortaria_localAlgs[13] = __Tortaria_localAlgs[0] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[2] = __Tortaria_localAlgs[13];
      __Tortaria_localAlgs[17] = __Tortaria_localAlgs[1] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[4] = __Tortaria_localAlgs[17];
      // w.s1.r is twice w.rr, per w.nS1 = 2. H2O.rNet sums the water taken by a, b and w, but
      // der(H2O.n) is set to zero, so it is reported only.
      __Tortaria_localAlgs[2] = 2*__Tortaria_localAlgs[3];
      __Tortaria_localAlgs[15] = -__Tortaria_localAlgs[1] - __Tortaria_localAlgs[0] - __Tortaria_localAlgs[2];
      __Tortaria_localStates[4] = __Tortaria_localAlgs[18]*__Tortaria_localStates[5];
      // Water amount and volume are constant during the run.
      __Tortaria_localDers[3] = 0;
      __Tortaria_localDers[5] = 0;
      // Stoichiometric coefficients are constants, written again in UpdateBoundParameters.
      __Tortaria_localAlgs[33] = 1;
      __Tortaria_localAlgs[32] = 1;
      __Tortaria_localAlgs[31] = 1;
      __Tortaria_localAlgs[30] = 1;
      __Tortaria_localAlgs[29] = 1;
      __Tortaria_localAlgs[28] = 1;
      __Tortaria_localAlgs[27] = 1;
      __Tortaria_localAlgs[26] = 1;
      __Tortaria_localAlgs[25] = 1;
      __Tortaria_localAlgs[24] = 1;
      __Tortaria_localAlgs[23] = 2;
      __Tortaria_localAlgs[22] = 1;
      __Tortaria_localAlgs[21] = 1;
    }

    /// <summary>
    /// Recomputes everything that depends only on parameters: the coefficient constants, airCO2.c
    /// and the four pairs of reaction constants, using the same formulas as FunInitialEquations.
    /// FunODE and FunDAE never recompute these, so after a parameter change this must run before
    /// the next evaluation for the change to take effect.
    /// </summary>
    public override void UpdateBoundParameters() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      __Tortaria_localAlgs[21] = 1;
      __Tortaria_localAlgs[22] = 1;
      __Tortaria_localAlgs[23] = 2;
      __Tortaria_localAlgs[24] = 1;
      __Tortaria_localAlgs[25] = 1;
      __Tortaria_localAlgs[26] = 1;
      __Tortaria_localAlgs[27] = 1;
      __Tortaria_localAlgs[28] = 1;
      __Tortaria_localAlgs[29] = 1;
      __Tortaria_localAlgs[30] = 1;
      __Tortaria_localAlgs[31] = 1;
      __Tortaria_localAlgs[32] = 1;
      __Tortaria_localAlgs[33] = 1;
      // airCO2.c is computed before the range check below, so the exception reports the new value.
      __Tortaria_localAlgs[34] = 3E-05*_params[6];
      // Math.Pow(0, -2) gives infinity rather than an error; a zero Water_conc is instead stopped
      // by the explicit check two statements later.
      _params[10] = _params[1]*(System.Math.Pow(_params[0], -2)*_params[2]);
      _params[11] = _params[2];
      double temp_0;
      temp_0 = _params[0];
      if (temp_0 == 0) throw new System.DivideByZeroException("ka / Water_conc because Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343");
      _params[12] = _params[3]*_params[4]/temp_0;
      _params[13] = _params[4];
      double temp_1;
      temp_1 = _params[3]*_params[0];
      if (temp_1 == 0) throw new System.DivideByZeroException("kb / (Ka * Water_conc) because Ka * Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343");
      _params[14] = _params[1]*_params[5]/temp_1;
      _params[15] = _params[5];
      // Written as a negated >= test so that NaN, for which every comparison is false, also fails.
      // A negative pCO2 gives a negative airCO2.c and throws.
      if (!(__Tortaria_localAlgs[34] >= 0))
      {
        throw new System.Exception("Variable airCO2.c out of [min, max] interval: airCO2.c >= 0.0 has value: " + __Tortaria_localAlgs[34]);
      }
    }

    /// <summary>
    /// Right-hand side for the integrator. From the six states it computes, in dependency order,
    /// only what the derivatives need, and leaves the reported values to FunAlgebraics. airCO2.c
    /// and the reaction constants are read as UpdateBoundParameters or FunInitialEquations last set
    /// them.
    /// </summary>
    public override void FunODE()
    {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localPreRelations = PreRelations;
      // V and H2O.n never change, so both derivatives are pinned to zero.
      __Tortaria_localDers[5] = 0;
      double temp_0;
      double temp_1;
      double temp_2;
      double temp_3;
      temp_0 = __Tortaria_localStates[5];
      if (temp_0 == 0) throw new System.DivideByZeroException("Buff.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      // Buff.c comes from its amount, and HBuff.c is then the remainder of tBuff; e.g. tBuff
      // 0.0252 and Buff.c 0.024 give 0.0012.
      __Tortaria_localAlgs[9] = __Tortaria_localStates[1]/temp_0;
      __Tortaria_localAlgs[12] = __Tortaria_localStates[0] - __Tortaria_localAlgs[9];
      // solvation.rr uses the stored airCO2.c.
      __Tortaria_localAlgs[4] = _params[8]*(__Tortaria_localAlgs[12]*__Tortaria_localStates[5]) - _params[9]*(__Tortaria_localAlgs[34]*__Tortaria_localStates[5]);
      __Tortaria_localDers[0] = -__Tortaria_localAlgs[4];
      temp_1 = __Tortaria_localStates[5];
      if (temp_1 == 0) throw new System.DivideByZeroException("OH.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      // Each division repeats the volume check, with a message naming the amount involved.
      __Tortaria_localAlgs[14] = __Tortaria_localStates[2]/temp_1;
      temp_2 = __Tortaria_localStates[5];
      if (temp_2 == 0) throw new System.DivideByZeroException("H2O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      __Tortaria_localAlgs[16] = __Tortaria_localStates[3]/temp_2;
      __Tortaria_localAlgs[0] = _params[14]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[15]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[14]*__Tortaria_localStates[5]));
      __Tortaria_localDers[3] = 0;
      temp_3 = __Tortaria_localStates[5];
      if (temp_3 == 0) throw new System.DivideByZeroException("H3O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 43");
      // H3O.c has to be known before w.rr and a.rr, which both use it.
      __Tortaria_localAlgs[18] = __Tortaria_localStates[4]/temp_3;
      // OH.rNet = b.rr + w.rr becomes der(OH.n) two lines below.
      __Tortaria_localAlgs[3] = _params[10]*(System.Math.Pow(__Tortaria_localAlgs[16], 2)*__Tortaria_localStates[5]) - _params[11]*(__Tortaria_localAlgs[14]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      __Tortaria_localAlgs[13] = __Tortaria_localAlgs[0] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[2] = __Tortaria_localAlgs[13];
      // H3O.rNet = a.rr + w.rr becomes der(H3O.n), and Buff.rNet = a.rr - b.rr becomes
      // der(Buff.n).
      __Tortaria_localAlgs[1] = _params[12]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[13]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      __Tortaria_localAlgs[17] = __Tortaria_localAlgs[1] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[4] = __Tortaria_localAlgs[17];
      __Tortaria_localAlgs[8] = __Tortaria_localAlgs[1] - __Tortaria_localAlgs[0];
      __Tortaria_localDers[1] = __Tortaria_localAlgs[8];
    }
    /// <summary>
    /// Fills the reported values: airCO2.n, HBuff.n, pOH, pH, cB, cH, w.s1.r and the H2O and HBuff
    /// net flows. None of the concentrations or rates it reads are recomputed; they come from the
    /// Algebraics slots that FunODE or FunDAE last wrote. It must therefore follow one of those on
    /// the same states, or it mixes new states with old rates.
    /// </summary>
    public override void FunAlgebraics() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localPreRelations = PreRelations;
      __Tortaria_localAlgs[5] = __Tortaria_localAlgs[34]*__Tortaria_localStates[5];
      __Tortaria_localAlgs[10] = __Tortaria_localAlgs[12]*__Tortaria_localStates[5];
      // Log10 of a zero concentration gives an infinite pOH or pH, and of a negative one NaN; no
      // exception is raised.
      __Tortaria_localAlgs[19] = -System.Math.Log10(__Tortaria_localAlgs[14]);
      __Tortaria_localAlgs[2] = 2*__Tortaria_localAlgs[3];
      __Tortaria_localAlgs[15] = -__Tortaria_localAlgs[1] - __Tortaria_localAlgs[0] - __Tortaria_localAlgs[2];
      __Tortaria_localAlgs[11] = __Tortaria_localAlgs[0] - __Tortaria_localAlgs[1] - __Tortaria_localAlgs[4];
      // cB + cH equals Buff.c + HBuff.c, the total that tBuff carries.
      __Tortaria_localAlgs[7] = __Tortaria_localAlgs[12] + (__Tortaria_localAlgs[18] - __Tortaria_localAlgs[14]);
      __Tortaria_localAlgs[6] = __Tortaria_localAlgs[9] + (__Tortaria_localAlgs[14] - __Tortaria_localAlgs[18]);
      __Tortaria_localAlgs[20] = -System.Math.Log10(__Tortaria_localAlgs[18]);
    }
    /// <summary>
    /// Evaluates derivatives and all reported values in a single pass. It merges the FunODE
    /// sequence with the extra assignments of FunAlgebraics, in an order where each value is
    /// written before it is read. needToIterate is never set, so it always returns false.
    /// </summary>
    public override bool FunDAE() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localRelations = Relations;
      bool[] __Tortaria_localPreRelations = PreRelations;
      bool[] __Tortaria_localRelationsHys = RelationsHysteresisEnabled;
      double[] __Tortaria_localRelationsZC = RelationsZeroCrossing;
      bool needToIterate = false;
      __Tortaria_localDers[5] = 0;
      // airCO2.n needs only the stored airCO2.c and V, so it can be set first.
      __Tortaria_localAlgs[5] = __Tortaria_localAlgs[34]*__Tortaria_localStates[5];
      double temp_0;
      double temp_1;
      double temp_2;
      double temp_3;
      temp_0 = __Tortaria_localStates[5];
      if (temp_0 == 0) throw new System.DivideByZeroException("Buff.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      // From here the order follows FunODE, with each reported value placed as soon as its inputs
      // exist, e.g. pOH right after OH.c and w.s1.r right after w.rr.
      __Tortaria_localAlgs[9] = __Tortaria_localStates[1]/temp_0;
      __Tortaria_localAlgs[12] = __Tortaria_localStates[0] - __Tortaria_localAlgs[9];
      __Tortaria_localAlgs[4] = _params[8]*(__Tortaria_localAlgs[12]*__Tortaria_localStates[5]) - _params[9]*(__Tortaria_localAlgs[34]*__Tortaria_localStates[5]);
      __Tortaria_localDers[0] = -__Tortaria_localAlgs[4];
      __Tortaria_localAlgs[10] = __Tortaria_localAlgs[12]*__Tortaria_localStates[5];
      temp_1 = __Tortaria_localStates[5];
      if (temp_1 == 0) throw new System.DivideByZeroException("OH.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      __Tortaria_localAlgs[14] = __Tortaria_localStates[2]/temp_1;
      __Tortaria_localAlgs[19] = -System.Math.Log10(__Tortaria_localAlgs[14]);
      temp_2 = __Tortaria_localStates[5];
      if (temp_2 == 0) throw new System.DivideByZeroException("H2O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17");
      __Tortaria_localAlgs[16] = __Tortaria_localStates[3]/temp_2;
      __Tortaria_localAlgs[0] = _params[14]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[15]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[14]*__Tortaria_localStates[5]));
      __Tortaria_localDers[3] = 0;
      temp_3 = __Tortaria_localStates[5];
      if (temp_3 == 0) throw new System.DivideByZeroException("H3O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 43");
      __Tortaria_localAlgs[18] = __Tortaria_localStates[4]/temp_3;
      __Tortaria_localAlgs[3] = _params[10]*(System.Math.Pow(__Tortaria_localAlgs[16], 2)*__Tortaria_localStates[5]) - _params[11]*(__Tortaria_localAlgs[14]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      __Tortaria_localAlgs[2] = 2*__Tortaria_localAlgs[3];
      __Tortaria_localAlgs[13] = __Tortaria_localAlgs[0] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[2] = __Tortaria_localAlgs[13];
      __Tortaria_localAlgs[1] = _params[12]*(__Tortaria_localAlgs[12]*(__Tortaria_localAlgs[16]*__Tortaria_localStates[5])) - _params[13]*(__Tortaria_localAlgs[9]*(__Tortaria_localAlgs[18]*__Tortaria_localStates[5]));
      __Tortaria_localAlgs[17] = __Tortaria_localAlgs[1] + __Tortaria_localAlgs[3];
      __Tortaria_localDers[4] = __Tortaria_localAlgs[17];
      // The H2O and HBuff net flows come after all four rates are known.
      __Tortaria_localAlgs[15] = -__Tortaria_localAlgs[1] - __Tortaria_localAlgs[0] - __Tortaria_localAlgs[2];
      __Tortaria_localAlgs[11] = __Tortaria_localAlgs[0] - __Tortaria_localAlgs[1] - __Tortaria_localAlgs[4];
      __Tortaria_localAlgs[8] = __Tortaria_localAlgs[1] - __Tortaria_localAlgs[0];
      __Tortaria_localDers[1] = __Tortaria_localAlgs[8];
      __Tortaria_localAlgs[7] = __Tortaria_localAlgs[12] + (__Tortaria_localAlgs[18] - __Tortaria_localAlgs[14]);
      __Tortaria_localAlgs[6] = __Tortaria_localAlgs[9] + (__Tortaria_localAlgs[14] - __Tortaria_localAlgs[18]);
      __Tortaria_localAlgs[20] = -System.Math.Log10(__Tortaria_localAlgs[18]);
      return needToIterate;
    }
    /// <summary>
    /// ZeroCrossingsCount is 0, and gout is left untouched.
    /// </summary>
    public override void FunZeroCrossings(double time, double[] gout) {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localRelations = Relations;
      bool[] __Tortaria_localRelationsHys = RelationsHysteresisEnabled;
      double[] __Tortaria_localRelationsZC = RelationsZeroCrossing;
    }
    /// <summary>
    /// RelationsCount is 0, so no relation is refreshed.
    /// </summary>
    public override void FunUpdateRelations() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      bool[] __Tortaria_localRelations = Relations;
      bool[] __Tortaria_localRelationsHys = RelationsHysteresisEnabled;
      double[] __Tortaria_localRelationsZC = RelationsZeroCrossing;
    }
    /// <summary>
    /// Always false, so the solver is never told of a discrete change.
    /// </summary>
    public override bool CheckForDiscreteChanges() {
      double[] __Tortaria_localStates = States;
      double[] __Tortaria_localDers = StatesDerivatives;
      double[] __Tortaria_localAlgs = Algebraics;
      int[] __Tortaria_localAlgsInt = AlgebraicsInt;
      bool[] __Tortaria_localAlgsBool = AlgebraicsBool;
      double[] __Tortaria_localParams = Parameters;
      int[] __Tortaria_localParamsInt = ParametersInt;
      bool[] __Tortaria_localParamsBool = ParametersBool;
      string[] __Tortaria_localParamsString = ParametersString;
      object[] __Tortaria_localExternalObjects = ExternalObjects;
      double[] __Tortaria_localPres = PreStates;
      double[] __Tortaria_localPresDers = PreStatesDerivatives;
      double[] __Tortaria_localPreAlgs = PreAlgebraics;
      int[] __Tortaria_localPreAlgsInt = PreAlgebraicsInt;
      bool[] __Tortaria_localPreAlgsBool = PreAlgebraicsBool;
      double[] __Tortaria_localMathEventsPre = MathEventsValuePre;
      double[] _params = __Tortaria_localParams;
      int[] _params_int = __Tortaria_localParamsInt;
      bool[] _params_bool = __Tortaria_localParamsBool;
      return false;
    }
  }
}
