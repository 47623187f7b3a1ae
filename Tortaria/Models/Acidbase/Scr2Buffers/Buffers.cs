/*
 * Simulates a closed compartment of water holding one weak acid buffer. It tracks moles of buffer
 * base, hydroxide, water and hydronium, plus the volume, and derives concentrations, pH, pOH and
 * buffer readouts from them. Three reversible mass-action reactions set the rates: water splitting
 * into OH and H3O, the acid form giving a proton to water, and the base form taking one from
 * water. The acid form has no state of its own; its concentration is TotalBuff minus the base
 * concentration. FunInitialEquations finds a consistent start through a two-unknown nonlinear
 * system. FunODE gives the derivatives, FunAlgebraics fills the remaining outputs from values
 * FunODE left in Algebraics, and FunDAE does both in one pass.
 */
namespace Tortaria.Models.Acidbase.Scr2Buffers { 
    using System; 
    using System.Collections.Generic; 
    using Tortaria.Solvers; 
    using static System.Math; 
/// <summary>
/// Holds all model equations as overrides of DAESystem. Every method reaches the base-class arrays
/// through local aliases, and var_dataStates is in fact the Parameters array. The position of each
/// variable inside those arrays is fixed by the order of entries in the static constructor.
/// </summary>
public class Buffers : DAESystem { const int NG = 1; const int NREL = 1; const int NM = 0; const int NG_SAM = 0; const int NX = 5; const int NY = 36; const int NA = 48; const int NP = 13; const int NO = 0; const int NI = 0; const int NR = 2; const int NEXT = 0; const int NYSTR = 0; const int NASTR = 0; const int NYI = 0; const int NAI = 0; const int NYB = 0; const int NAB = 0; const int NPI = 0; const int NPB = 2; const int NPSTR = 0; const int NAAll = 48; const int NLS = 0; const int NNLS = 1; const int NMIXS = 0;
    const string _OMC_LIT0 = "'p";
    const string _OMC_LIT1 = "'p/s";
    const string _OMC_LIT2 = "1";
    /// <summary>
    /// Messages for the DivideByZeroException thrown by the guarded divisions below; each names the
    /// expression and the divisor found to be exactly zero.
    /// </summary>
    const string _OMC_LIT3 = "Buff.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17";
    const string _OMC_LIT4 = "HBuff.c / Buff.c because Buff.c == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 236";
    const string _OMC_LIT5 = "1.0 / ratio because ratio == 0: File:  Line: 0";
    const string _OMC_LIT6 = "Kw / HBound because HBound == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 246";
    const string _OMC_LIT7 = "TotalBuff / (Ka + HBound) because Ka + HBound == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 246";
    const string _OMC_LIT8 = "OH.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17";
    const string _OMC_LIT9 = "H2O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 17";
    const string _OMC_LIT10 = "H3O.n / V because V == 0: File: c:\\work\\acidbase\\Biochem\\Interfaces\\Substances\\package.mo Line: 43";
    const string _OMC_LIT11 = "Buff.c / HBuff.c because HBuff.c == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 226";
    const string _OMC_LIT12 = "kb / (Ka * Water_conc) because Ka * Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343";
    const string _OMC_LIT13 = "ka / Water_conc because Water_conc == 0: File: c:\\work\\acidbase\\Biochem\\Reactions\\MassAction\\Reversible\\package.mo Line: 2343";
    /// <summary>
    /// Built once in the static constructor and handed to every instance through the base
    /// constructor, so all instances share the same variable tables and start values.
    /// </summary>
    public static readonly DAESystemMetadata SystemMetadata;
    /// <summary>
    /// Every instance is built on the shared SystemMetadata; NewSystem below calls this
    /// constructor.
    /// </summary>
    public Buffers() : base(SystemMetadata)
    {
    }
    /// <summary>
    /// Supplies the fixed counts the solver framework reads, and creates new Buffers instances
    /// through NewSystem; all data tables arrive through the constructor.
    /// </summary>
    private class BuffersMetadata : DAESystemMetadata
    {
        /// <summary>
        /// One zero crossing and one relation, both for the test 1 - ratio &lt;= 0 that switches
        /// the formulas for rx and ry.
        /// </summary>
        public override int ZeroCrossingsCount { get { return 1; } }
        public override int RelationsCount { get { return 1; } }
        public override int MathEventsCount { get { return 0; } }
        public override int SampleTypesCount { get { return 0; } }
        public override int OutputsCount { get { return 0; } }
        public override int InputsCount { get { return 0; } }
        /// <summary>
        /// Two initial residuals, matching the two equations written by InitialResidual.
        /// </summary>
        public override int InitialResidualsCount { get { return 2; } }
        public override int ExternalObjectsCount { get { return 0; } }
        public override int LinearSystemsCount { get { return 0; } }
        /// <summary>
        /// One nonlinear system: the HBuff.c and Buff.c pair set up in FunInitialNonLinearSystem
        /// and solved in FunInitialEquations.
        /// </summary>
        public override int NonLinearSystemsCount { get { return 1; } }
        public override int MixedSystemsCount { get { return 0; } }
        /// <summary>
        /// Forwards the model name and all tables unchanged to the base metadata.
        /// </summary>
        public BuffersMetadata(VarData[][] varData, AliasVarData[] aliasVarData, Dictionary<string, int> fullVarDictionary,Dictionary<int, double> startValues, Dictionary<int, int> startValuesInt, Dictionary<int, bool> startValuesBool, string[] startParameterString) : base("Acidbase.Scr2Buffers.Buffers", varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startParameterString)
        {
        }
        /// <summary>
        /// Returns a separate Buffers object that still uses the shared static metadata.
        /// </summary>
        public override DAESystem NewSystem()
        {
            return new Buffers();
        }
    }
    /// <summary>
    /// Runs once before Buffers is first used and fills SystemMetadata. The position of each
    /// VarData in its array is the index the equation methods hard-code, such as Algebraics[13] for
    /// Buff.c or Parameters[6] for TotalBuff. Inserting or reordering entries therefore shifts
    /// every one of those indices.
    /// </summary>
    static Buffers()
    {
    // Slots are indexed by the category named above each assignment, so states land in slot 1 and
    // parameters in slot 4, whatever the order of the assignments.
    VarData[][] varData = new VarData[11][];
    // STATES
    varData[1] = new VarData[]{new VarData("Buff.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, true, false)), new VarData("OH.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, true, true)), new VarData("H2O.n", "Number of moles of substance in pool (mol)"), new VarData("H3O.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, true, true)), new VarData("V", "Compartment volume", SimVarAttributes.DefaultUseStartFixed)};
    // STATESDERIVATIVES
    varData[2] = new VarData[]{new VarData("Buff.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, false, false)), new VarData("OH.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, false, true)), new VarData("H2O.der(n)", "Number of moles of substance in pool (mol)"), new VarData("H3O.der(n)", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.0000001, false, true)), new VarData("der(V)", "Compartment volume", SimVarAttributes.DefaultFixed)};
    // ALGEBRAICS
    varData[3] = new VarData[]{new VarData("b.rr", "Rate of the reaction"), new VarData("a.rr", "Rate of the reaction"), new VarData("w.s1.r", ""), new VarData("w.rr", "Rate of the reaction"), new VarData("cBbound", "X position of second, the buffer, point"), new VarData("HBound", ""), new VarData("pHBound", "Y position of second, the buffer, point"), new VarData("ry", "easy-to-read ratio 1:y or x:1"), new VarData("rx", "easy-to-read ratio 1:y or x:1"), new VarData("ratio", "HBuff to Buff dissociation ratio"), new VarData("cB", "titratable base concentration, or the X axis"), new VarData("cH", "titratable acids concentration"), new VarData("Buff.rNet", "Net flow rate of substance into the node", new SimVarAttributes(0.0000001, false, false)), new VarData("Buff.c", "Current concentration of substance (mM)", new SimVarAttributes(0.0000001, true, false)), new VarData("HBuff.n", "Number of moles of substance in pool (mol)", new SimVarAttributes(0.001, true, false)), new VarData("HBuff.rNet", "Net flow rate of substance into the node", new SimVarAttributes(0.001, false, false)), new VarData("HBuff.c", "Current concentration of substance (mM)", new SimVarAttributes(0.001, true, false)), new VarData("OH.rNet", "Net flow rate of substance into the node", new SimVarAttributes(0.0000001, false, false)), new VarData("OH.c", "Current concentration of substance (mM)", new SimVarAttributes(0.0000001, false, false)), new VarData("H2O.rNet", "Net flow rate of substance into the node"), new VarData("H2O.c", "Current concentration of substance (mM)"), new VarData("H3O.rNet", "Net flow rate of substance into the node", new SimVarAttributes(0.0000001, false, false)), new VarData("H3O.c", "Current concentration of substance (mM)", new SimVarAttributes(0.0000001, false, false)), new VarData("pOH", "basicity ;)"), new VarData("pH", "acidity"), new VarData("w.nS1", "Stoichiometric coefficient for the substrate"), new VarData("w.nP1", "Stoichiometric coefficient for product 1"), new VarData("w.nP2", "Stoichiometric coefficient for product 2"), new VarData("a.nS1", "Stoichiometric coefficient for substrate 1"), new VarData("a.nS2", "Stoichiometric coefficient for substrate 2"), new VarData("a.nP1", "Stoichiometric coefficient for product 1"), new VarData("a.nP2", "Stoichiometric coefficient for product 2"),new VarData("b.nS1", "Stoichiometric coefficient for substrate 1"), new VarData("b.nS2", "Stoichiometric coefficient for substrate 2"), new VarData("b.nP1", "Stoichiometric coefficient for product 1"),new VarData("b.nP2", "Stoichiometric coefficient for product 2")};
    // INTEGERALGEBRAICS
    varData[5] = new VarData[]{};
    // BOOLEANALGEBRAICS
    varData[7] = new VarData[]{};
    // EXTOBJALGEBRAICS
    varData[9] = new VarData[]{};
    // PARAMETERS
    varData[4] = new VarData[]{new VarData("Water_conc", "pure water molar concentration", SimVarAttributes.DefaultUseStartFixed), new VarData("Kw", "Dissociation constant of water in H2O volume of 1 Mol", SimVarAttributes.DefaultUseStartFixed), new VarData("k", "forward rate of water formation from H3O+ and OH-", SimVarAttributes.DefaultUseStartFixed), new VarData("Ka", "acid dissociation constant of buffer", SimVarAttributes.DefaultUseStartFixed), new VarData("ka", "rate constant from acid form to basic form", SimVarAttributes.DefaultUseStartFixed), new VarData("kb", "rate constant from basic form to acid form", SimVarAttributes.DefaultUseStartFixed), new VarData("TotalBuff", "", SimVarAttributes.DefaultUseStartFixed), new VarData("w.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed), new VarData("w.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed), new VarData("a.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed), new VarData("a.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed), new VarData("b.k1", "Forwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed),new VarData("b.k2", "Backwards reaction coefficient for the reaction", SimVarAttributes.DefaultFixed)};
    // BOOLEANPARAMETERS
    varData[6] = new VarData[]{};
    // SYMBOLIC
    varData[8] = new VarData[]{new VarData("OH.STEADY", "", SimVarAttributes.DefaultUseStartFixed), new VarData("Buff.STEADY", "", SimVarAttributes.DefaultUseStartFixed)};
    // STRINGPARAMETERS
    varData[10] = new VarData[]{};
    // Builds the name-to-index lookup; the alias entries below resolve their target names through
    // it. A target name missing from varData raises KeyNotFoundException, which surfaces as a
    // TypeInitializationException on first use of Buffers.
    Dictionary<string, int> fullVarDictionary = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup(varData, 48);
    AliasVarData[] aliasVarData = new AliasVarData[48];
    // Each alias maps an extra name onto a variable that already exists, so the value is stored
    // once; here three port names all read OH.c.
    aliasVarData[0] = new AliasVarData("OH.n1.c", "", fullVarDictionary["OH.c"]);
    aliasVarData[1] = new AliasVarData("w.p1.c", "", fullVarDictionary["OH.c"]);
    aliasVarData[2] = new AliasVarData("b.p2.c", "", fullVarDictionary["OH.c"]);
    // Every pool and reaction port shares the single volume V, which stays constant because der(V)
    // is set to zero in each evaluation.
    aliasVarData[3] = new AliasVarData("Buff.n1.V", "", fullVarDictionary["V"]);
    aliasVarData[4] = new AliasVarData("b.s1.V", "", fullVarDictionary["V"]);
    aliasVarData[5] = new AliasVarData("a.p1.V", "", fullVarDictionary["V"]);
    aliasVarData[6] = new AliasVarData("HBuff.n1.V", "", fullVarDictionary["V"]);
    aliasVarData[7] = new AliasVarData("b.p1.V", "", fullVarDictionary["V"]);
    aliasVarData[8] = new AliasVarData("a.s1.V", "", fullVarDictionary["V"]);
    aliasVarData[9] = new AliasVarData("OH.n1.V", "", fullVarDictionary["V"]);
    aliasVarData[10] = new AliasVarData("w.p1.V", "", fullVarDictionary["V"]);
    aliasVarData[11] = new AliasVarData("b.p2.V", "", fullVarDictionary["V"]);
    aliasVarData[12] = new AliasVarData("H2O.n1.V", "", fullVarDictionary["V"]);
    aliasVarData[13] = new AliasVarData("w.s1.V", "", fullVarDictionary["V"]);
    aliasVarData[14] = new AliasVarData("b.s2.V", "", fullVarDictionary["V"]);
    aliasVarData[15] = new AliasVarData("a.s2.V", "", fullVarDictionary["V"]);
    aliasVarData[16] = new AliasVarData("H3O.n1.V", "", fullVarDictionary["V"]);
    aliasVarData[17] = new AliasVarData("w.p2.V", "", fullVarDictionary["V"]);
    aliasVarData[18] = new AliasVarData("a.p2.V", "", fullVarDictionary["V"]);
    aliasVarData[19] = new AliasVarData("H2O.n1.c", "", fullVarDictionary["H2O.c"]);
    aliasVarData[20] = new AliasVarData("w.s1.c", "", fullVarDictionary["H2O.c"]);
    aliasVarData[21] = new AliasVarData("b.s2.c", "", fullVarDictionary["H2O.c"]);
    aliasVarData[22] = new AliasVarData("a.s2.c", "", fullVarDictionary["H2O.c"]);
    aliasVarData[23] = new AliasVarData("HBuff.n1.c", "", fullVarDictionary["HBuff.c"]);
    aliasVarData[24] = new AliasVarData("b.p1.c", "", fullVarDictionary["HBuff.c"]);
    aliasVarData[25] = new AliasVarData("a.s1.c", "", fullVarDictionary["HBuff.c"]);
    aliasVarData[26] = new AliasVarData("H3O.n1.c", "", fullVarDictionary["H3O.c"]);
    aliasVarData[27] = new AliasVarData("w.p2.c", "", fullVarDictionary["H3O.c"]);
    aliasVarData[28] = new AliasVarData("a.p2.c", "", fullVarDictionary["H3O.c"]);
    aliasVarData[29] = new AliasVarData("Buff.n1.c", "", fullVarDictionary["Buff.c"]);
    aliasVarData[30] = new AliasVarData("b.s1.c", "", fullVarDictionary["Buff.c"]);
    aliasVarData[31] = new AliasVarData("a.p1.c", "", fullVarDictionary["Buff.c"]);
    // tBuff aliases a parameter rather than an algebraic, so it reads TotalBuff directly.
    aliasVarData[32] = new AliasVarData("tBuff", "total buffer concentration", fullVarDictionary["TotalBuff"]);
    aliasVarData[33] = new AliasVarData("Buff.n1.r", "", fullVarDictionary["Buff.rNet"]);
    aliasVarData[34] = new AliasVarData("HBuff.n1.r", "", fullVarDictionary["HBuff.rNet"]);
    aliasVarData[35] = new AliasVarData("OH.n1.r", "", fullVarDictionary["OH.rNet"]);
    aliasVarData[36] = new AliasVarData("H2O.n1.r", "", fullVarDictionary["H2O.rNet"]);
    aliasVarData[37] = new AliasVarData("H3O.n1.r", "", fullVarDictionary["H3O.rNet"]);
    // Product-side flow names use the negated index of their reaction rate, while substrate-side
    // names use it unchanged. This matches the sign each flow carries in the net rates; OH.rNet
    // adds w.rr because OH is a product of w.
    aliasVarData[38] = new AliasVarData("w.p1.r", "", -fullVarDictionary["w.rr"]);
    aliasVarData[39] = new AliasVarData("w.p2.r", "", -fullVarDictionary["w.rr"]);
    aliasVarData[40] = new AliasVarData("a.s1.r", "", fullVarDictionary["a.rr"]);
    aliasVarData[41] = new AliasVarData("a.s2.r", "", fullVarDictionary["a.rr"]);
    aliasVarData[42] = new AliasVarData("a.p1.r", "", -fullVarDictionary["a.rr"]);
    aliasVarData[43] = new AliasVarData("a.p2.r", "", -fullVarDictionary["a.rr"]);
    aliasVarData[44] = new AliasVarData("b.s1.r", "", fullVarDictionary["b.rr"]);
    aliasVarData[45] = new AliasVarData("b.s2.r", "", fullVarDictionary["b.rr"]);
    aliasVarData[46] = new AliasVarData("b.p1.r", "", -fullVarDictionary["b.rr"]);
    aliasVarData[47] = new AliasVarData("b.p2.r", "", -fullVarDictionary["b.rr"]);
    // Start values are keyed by integer ids from the lookup scheme. Only doubles are set, since
    // the tables hold no integer, boolean or string variables.
    Dictionary<int, double> startValues = new Dictionary<int, double>();
    Dictionary<int, int> startValuesInt = new Dictionary<int, int>();
    Dictionary<int, bool> startValuesBool = new Dictionary<int, bool>();
    string[] startParameterString = new string[]{};
    startValues[1] = 0.0000001;
    startValues[17] = 0.0000001;
    startValues[49] = 0.0000001;
    startValues[65] = 1.0;
    startValues[211] = 0.0000001;
    startValues[227] = 0.001;
    startValues[259] = 0.001;
    startValues[4] = 55.55555555555556;
    startValues[20] = 1E-14;
    startValues[36] = 10000000000.0;
    startValues[52] = 0.000001;
    startValues[68] = 20000.0;
    startValues[84] = 20000.0;
    startValues[100] = 0.001;
    // Created last, once every table is complete, so the read-only field receives the finished
    // tables in one step.
    SystemMetadata = new BuffersMetadata(varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startParameterString);
    }
    /// <summary>
    /// The metadata reports zero external objects, so nothing is constructed here.
    /// </summary>
    public override void FunCallExternalObjectConstructors()
    {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
    }
    /// <summary>
    /// Counterpart of the constructor hook; with no external objects there is nothing to release.
    /// </summary>
    public override void FunCallExternalObjectDestructors()
    {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
    }

    /// <summary>
    /// Residual function for the nonlinear system. The solver passes trial values in xloc, with
    /// xloc[0] for HBuff.c and xloc[1] for Buff.c, and res comes back zero when both the acid
    /// equilibrium and the buffer mass balance hold. It reads H3O.c from Algebraics, so H3O.c must
    /// be set before the system is solved. It returns 0 in every case.
    /// </summary>
    private int ResidualFun17(int n, double[] xloc, double[] res, int iflag)
    {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
        bool[] DataRelations = Relations, DataPreRelations = PreRelations, DataRelationsHysteresisEnabled = RelationsHysteresisEnabled;
        double[] DataRelationsZeroCrossings = RelationsZeroCrossing;

        // Trial values go into the shared Algebraics array first, so after a solve the array holds
        // whichever trial was evaluated last; FunInitialEquations copies nlsys.X back for that
        // reason.
        DataAlgebraics /* HBuff.c */[16] = xloc[0];
        DataAlgebraics /* Buff.c */[13] = xloc[1];
        // A trial with HBuff.c exactly zero aborts the solve with DivideByZeroException rather
        // than returning a residual; tiny nonzero trials still pass.
        double divVar59 = DataAlgebraics /* HBuff.c */[16];
        if (divVar59 == 0.0)
            throw new System.DivideByZeroException(_OMC_LIT11);
        // Acid equilibrium Ka = H3O.c * Buff.c / HBuff.c written as a residual. Example: Ka 1e-6,
        // H3O.c 1e-7, Buff.c 0.001 and HBuff.c 0.0001 give 1e-6 - 1e-7 * 0.001 / 0.0001 = 0.
        res[0] = (var_dataStates /* Ka */[3] + (-DataAlgebraics /* H3O.c */[22] * DataAlgebraics /* Buff.c */[13]) / divVar59);
        // Mass balance Buff.c + HBuff.c = TotalBuff. With TotalBuff 0.0011, the pair above gives
        // 0.0011 - 0.001 - 0.0001 = 0, so both residuals vanish at that point.
        res[1] = (var_dataStates /* TotalBuff */[6] + (-DataAlgebraics /* Buff.c */[13] - DataAlgebraics /* HBuff.c */[16]));
        // The return value does not report the residual size; only res carries the result.
        return 0;
      }

    /// <summary>
    /// Registers the model's only nonlinear system in slot 0, with two unknowns and ResidualFun17
    /// as its residual. FunInitialEquations fetches it from the same slot, so this must run first.
    /// </summary>
    public override void FunInitialNonLinearSystem()
    {
        var DataNonLinearSystems = NonLinearSystems;
        var nlsys = DataNonLinearSystems[0] = new NLSystem(this, ResidualFun17, 2, 17);
        // Nominal magnitudes in xloc order: 0.001 for HBuff.c and 1E-07 for Buff.c, the same
        // values given to these variables in their SimVarAttributes.
        nlsys.Nominals[0] = 0.001;
        nlsys.Nominals[1] = 1E-07;
    }

    /// <summary>
    /// Writes the two initial equations as residuals from the current Algebraics values. The first
    /// is the acid equilibrium, as in ResidualFun17 but without the mass balance. The second pins
    /// water at its parameter concentration.
    /// </summary>
    public override void InitialResidual(double[] initialResiduals, double[][] startValues)
    {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
    int res = 0;
    // Same guard as in the residual function: HBuff.c equal to 0 throws instead of giving an
    // infinite residual.
    double divVar66 = DataAlgebraics /* HBuff.c */[16];
    if (divVar66 == 0.0)
      throw new DivideByZeroException(_OMC_LIT11);
    initialResiduals[res++] = var_dataStates /* Ka */[3] + (-DataAlgebraics /* H3O.c */[22] * DataAlgebraics /* Buff.c */[13]) / divVar66;
    // Zero only when H2O.c equals Water_conc, which is the value FunInitialEquations assigns
    // directly.
    initialResiduals[res++] = DataAlgebraics /* H2O.c */[20] - var_dataStates /* Water_conc */[0];
  }
/// <summary>
/// The metadata declares no inputs, and this body sets no value.
/// </summary>
public override void InputFun()
  {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
  }
/// <summary>
/// The metadata declares no outputs, and this body sets no value.
/// </summary>
public override void OutputFun()
  {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
  }
/// <summary>
/// The metadata declares no sample types; the sample array is fetched but no sample is set up.
/// </summary>
public override void FunSampleInit()
  {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
        OneSample[] DataSamples = SampleHeap.Samples;
  }
/// <summary>
/// Nothing is stored; the body writes to no array.
/// </summary>
public override void FunStoreDelayed()
  {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
  }
/// <summary>
/// Start values stay as set in the static constructor; the body writes nothing.
/// </summary>
public override void UpdateBoundStartValues()
  {
        double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
        int[] DataAlgebraicsInt = AlgebraicsInt;
        bool[] DataAlgebraicsBool = AlgebraicsBool;
        double[] DataParameters = Parameters;
        int[] DataParametersInt = ParametersInt;
        bool[] DataParametersBool = ParametersBool;
        string[] DataParametersString = ParametersString;
        object[] DataExternalObjects = ExternalObjects;
        double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
        int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
        bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
        double[] DataMathEventsValuePre = MathEventsValuePre;
        double[] var_dataStates = DataParameters;
        int[] var_dataStatesInt = DataParametersInt;
        bool[] var_dataStatesBool = DataParametersBool;
  }
  /// <summary>
  /// Always true; this model's starting point comes from the explicit steps in FunInitialEquations
  /// together with the nonlinear system.
  /// </summary>
  public override bool UseSymbolicInitialization
  {
    get
    {
        return true;
    }
  }
  /// <summary>
  /// Computes a consistent start in dependency order. First it derives rate coefficients from the
  /// parameters and concentrations from the mole states and V. Then it pins water to Water_conc and
  /// solves the nonlinear system for the buffer split. Last come every rate, derivative and
  /// readout. Unlike FunODE, this method treats Buff.n and H2O.n as outputs: both are recomputed
  /// from the solved concentrations and V, replacing their start values.
  /// </summary>
  public override void FunInitialEquations()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataRelations = Relations, DataRelationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] DataRelationsZeroCrossings = RelationsZeroCrossing;
    // The coefficients are recomputed with the same formulas as UpdateBoundParameters, so the
    // rates below match the current Kw, Ka, ka, kb, k and Water_conc.
    var_dataStates /* b.k2 */[12] = var_dataStates /* kb */[5];
    double divVar67 = (var_dataStates /* Ka */[3] * var_dataStates /* Water_conc */[0]);
    if (divVar67 == 0.0)
      throw new DivideByZeroException(_OMC_LIT12);
    var_dataStates /* b.k1 */[11] = (var_dataStates /* Kw */[1] * var_dataStates /* kb */[5]) / (divVar67);
    var_dataStates /* a.k2 */[10] = var_dataStates /* ka */[4];
    double divVar68 = (var_dataStates /* Water_conc */[0]);
    if (divVar68 == 0.0)
      throw new DivideByZeroException(_OMC_LIT13);
    var_dataStates /* a.k1 */[9] = (var_dataStates /* Ka */[3] * var_dataStates /* ka */[4]) / (divVar68);
    var_dataStates /* w.k2 */[8] = var_dataStates /* k */[2];
    // w.k1 = Kw * k / Water_conc^2 cancels the squared water term in w.rr, so water splitting
    // stops when OH.c * H3O.c = Kw, e.g. Kw 1E-14 with OH.c = H3O.c = 1e-7.
    var_dataStates /* w.k1 */[7] = var_dataStates /* Kw */[1] * (Pow(var_dataStates /* Water_conc */[0], -(2.0)) * var_dataStates /* k */[2]);
    // H3O.c must be set before the nonlinear solve because ResidualFun17 reads it. V equal to 0
    // throws here, before any concentration is formed.
    double divVar65 = DataStates /* V */[4];
    if (divVar65 == 0.0)
      throw new DivideByZeroException(_OMC_LIT10);
    DataAlgebraics /* H3O.c */[22] = DataStates /* H3O.n */[3] / divVar65;
    double divVar64 = DataStates /* V */[4];
    if (divVar64 == 0.0)
      throw new DivideByZeroException(_OMC_LIT8);
    DataAlgebraics /* OH.c */[18] = DataStates /* OH.n */[1] / divVar64;
    // pH = -log10(H3O.c), so 1e-7 gives 7. Math.Log10 returns -Infinity for 0 and NaN for a
    // negative value, so pH becomes +Infinity or NaN without an exception.
    DataAlgebraics /* pH */[24] = -(Log10(DataAlgebraics /* H3O.c */[22]));
    DataAlgebraics /* pOH */[23] = -(Log10(DataAlgebraics /* OH.c */[18]));
    // Water is set straight to its parameter, which makes the second initial residual zero by
    // construction.
    DataAlgebraics /* H2O.c */[20] = var_dataStates /* Water_conc */[0];
    // Mass-action water rate. The forward term uses H2O.c squared because two waters react, and
    // the backward term uses OH.c * H3O.c. Both terms are multiplied by V, giving moles per time
    // to match the mole derivatives.
    DataAlgebraics /* w.rr */[3] = var_dataStates /* w.k1 */[7] * (Pow(DataAlgebraics /* H2O.c */[20], 2.0) * DataStates /* V */[4]) - var_dataStates /* w.k2 */[8] * (DataAlgebraics /* OH.c */[18] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    // The water side of w carries twice the rate, matching w.nS1 = 2; H2O.rNet subtracts this
    // doubled value.
    DataAlgebraics /* w.s1.r */[2] = 2.0 * DataAlgebraics /* w.rr */[3];
    // H2O.n follows from the pinned concentration: Water_conc 55.55555555555556 with V 1.0 gives
    // 55.55555555555556 mol.
    DataStates /* H2O.n */[2] = DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4];
    // Seeds the solver with the current HBuff.c and Buff.c, in the same order as xloc in
    // ResidualFun17.
    NLSystem nlsys = NonLinearSystems[0];
    double[] xlocnlsys = nlsys.X;
    xlocnlsys[0] = DataAlgebraics /* HBuff.c */[16];
    xlocnlsys[1] = DataAlgebraics /* Buff.c */[13];
    // Solve drives ResidualFun17 to zero through nlsys.X; copying X back afterwards makes
    // Algebraics hold the solver's result rather than the last trial evaluated.
    nlsys.Solve();
    DataAlgebraics /* HBuff.c */[16] = xlocnlsys[0];
    DataAlgebraics /* Buff.c */[13] = xlocnlsys[1];
    // cH + cB equals HBuff.c + Buff.c because the OH and H3O terms cancel, and that sum is
    // TotalBuff once the mass balance holds. Example: HBuff.c 0.0001, Buff.c 0.001 and H3O.c =
    // OH.c = 1e-7 give cH 0.0001 and cB 0.001.
    DataAlgebraics /* cH */[11] = DataAlgebraics /* HBuff.c */[16] + (DataAlgebraics /* H3O.c */[22] - DataAlgebraics /* OH.c */[18]);
    DataAlgebraics /* cB */[10] = DataAlgebraics /* Buff.c */[13] + (DataAlgebraics /* OH.c */[18] - DataAlgebraics /* H3O.c */[22]);
    // Buff.n, a state, is derived from the solved concentration, replacing its start value, so
    // integration begins from the equilibrium split.
    DataStates /* Buff.n */[0] = DataAlgebraics /* Buff.c */[13] * DataStates /* V */[4];
    double divVar62 = DataAlgebraics /* Buff.c */[13];
    if (divVar62 == 0.0)
      throw new DivideByZeroException(_OMC_LIT4);
    // ratio = HBuff.c / Buff.c, e.g. 0.0001 / 0.001 = 0.1; Buff.c equal to 0 throws.
    DataAlgebraics /* ratio */[9] = DataAlgebraics /* HBuff.c */[16] / divVar62;
    // HBound = Ka * ratio is the hydronium concentration the buffer equilibrium implies; Ka 1e-6
    // with ratio 0.1 gives 1e-7.
    DataAlgebraics /* HBound */[5] = var_dataStates /* Ka */[3] * DataAlgebraics /* ratio */[9];
    double divVar60 = DataAlgebraics /* HBound */[5];
    if (divVar60 == 0.0)
      throw new DivideByZeroException(_OMC_LIT6);
    double divVar61 = var_dataStates /* Ka */[3] + DataAlgebraics /* HBound */[5];
    if (divVar61 == 0.0)
      throw new DivideByZeroException(_OMC_LIT7);
    // cBbound is Kw/H + Ka*TotalBuff/(Ka+H) - H at H = HBound. This is cB's form with OH.c = Kw/H
    // and Buff.c = Ka*TotalBuff/(Ka+H). Kw 1E-14, Ka 1e-6, TotalBuff 0.0011 and HBound 1e-7 give
    // 1e-7 + 0.001 - 1e-7 = 0.001.
    DataAlgebraics /* cBbound */[4] = var_dataStates /* Kw */[1] / (divVar60) + (var_dataStates /* Ka */[3] * var_dataStates /* TotalBuff */[6] / (divVar61) - DataAlgebraics /* HBound */[5]);
    // pHBound = -log10(HBound): 1e-7 gives 7, the same as pH when H3O.c sits at the buffer
    // equilibrium.
    DataAlgebraics /* pHBound */[6] = -(Log10(DataAlgebraics /* HBound */[5]));
    // Switching value of the single relation: 1 - ratio, lowered by HystRelTol * |ratio| +
    // HystAbsTol when hysteresis is enabled for it.
    DataRelationsZeroCrossings[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
              + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
    // Without hysteresis the relation holds for ratio >= 1. With hysteresis and a positive ratio,
    // it holds for ratio >= (1 - HystAbsTol) / (1 + HystRelTol).
    DataRelations[0] = DataRelationsZeroCrossings[0] <= 0.0;
    double condVar4;
    // ry is 1 when ratio >= 1 and 1/ratio otherwise; ratio 0.1 gives ry 10, read as 1:10.
    if (DataRelations[0])
      condVar4 = 1.0;
    else
    {
      double divVar63 = DataAlgebraics /* ratio */[9];
      if (divVar63 == 0.0)
        throw new DivideByZeroException(_OMC_LIT5);
      condVar4 = 1.0 / divVar63;
    }
    DataAlgebraics /* ry */[7] = condVar4;
    // Same relation evaluated again for rx; ratio has not changed, so the outcome matches the one
    // used for ry.
    DataRelationsZeroCrossings[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
              + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
    DataRelations[0] = DataRelationsZeroCrossings[0] <= 0.0;
    // rx is ratio when ratio >= 1 and 1 otherwise. Ratio 4 gives rx 4 and ry 1 (4:1); ratio 0.1
    // gives rx 1 and ry 10 (1:10).
    double condVar3 = DataRelations[0] ? DataAlgebraics /* ratio */[9] : 1.0;
    DataAlgebraics /* rx */[8] = condVar3;
    // Base reaction rate: the forward term is Buff with water and the backward term is HBuff with
    // OH. It is zero at the equilibrium set by b.k1.
    DataAlgebraics /* b.rr */[0] = var_dataStates /* b.k1 */[11] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* b.k2 */[12] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* OH.c */[18] * DataStates /* V */[4]));
    // OH is a product of both b and w, so its net gain is the sum of their rates and becomes OH's
    // derivative.
    DataAlgebraics /* OH.rNet */[17] = DataAlgebraics /* b.rr */[0] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* OH.der(n) */[1] = DataAlgebraics /* OH.rNet */[17];
    // Acid reaction rate: the forward term is HBuff with water and the backward term is Buff with
    // H3O. After the nonlinear solve, with H2O.c = Water_conc, the two terms cancel.
    DataAlgebraics /* a.rr */[1] = var_dataStates /* a.k1 */[9] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* a.k2 */[10] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    DataAlgebraics /* Buff.rNet */[12] = DataAlgebraics /* a.rr */[1] - DataAlgebraics /* b.rr */[0];
    DataStatesDerivatives /* Buff.der(n) */[0] = DataAlgebraics /* Buff.rNet */[12];
    // HBuff.rNet is the exact negative of Buff.rNet, which keeps HBuff.c + Buff.c constant; HBuff
    // has no state of its own.
    DataAlgebraics /* HBuff.rNet */[15] = DataAlgebraics /* b.rr */[0] - DataAlgebraics /* a.rr */[1];
    // Water's net rate is an output only; its derivative is forced to 0 below, so the water pool
    // never changes during integration.
    DataAlgebraics /* H2O.rNet */[19] = -(DataAlgebraics /* a.rr */[1]) - DataAlgebraics /* b.rr */[0] - DataAlgebraics /* w.s1.r */[2];
    DataAlgebraics /* H3O.rNet */[21] = DataAlgebraics /* a.rr */[1] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* H3O.der(n) */[3] = DataAlgebraics /* H3O.rNet */[21];
    // HBuff.n is computed from its concentration rather than integrated.
    DataAlgebraics /* HBuff.n */[14] = DataAlgebraics /* HBuff.c */[16] * DataStates /* V */[4];
    // Water and volume are held fixed by setting their derivatives to zero.
    DataStatesDerivatives /* H2O.der(n) */[2] = 0.0;
    DataStatesDerivatives /* der(V) */[4] = 0.0;
    // Stoichiometric coefficients are constants: 1 for every substrate and product, except 2 for
    // the water substrate of w.
    DataAlgebraics /* b.nP2 */[35] = 1.0;
    DataAlgebraics /* b.nP1 */[34] = 1.0;
    DataAlgebraics /* b.nS2 */[33] = 1.0;
    DataAlgebraics /* b.nS1 */[32] = 1.0;
    DataAlgebraics /* a.nP2 */[31] = 1.0;
    DataAlgebraics /* a.nP1 */[30] = 1.0;
    DataAlgebraics /* a.nS2 */[29] = 1.0;
    DataAlgebraics /* a.nS1 */[28] = 1.0;
    DataAlgebraics /* w.nP2 */[27] = 1.0;
    DataAlgebraics /* w.nP1 */[26] = 1.0;
    DataAlgebraics /* w.nS1 */[25] = 2.0;
  }
/// <summary>
/// Derives the six reaction coefficients from the user parameters and sets the stoichiometric
/// coefficients. FunInitialEquations repeats the same formulas, so a change to one must be mirrored
/// in the other.
/// </summary>
public override void UpdateBoundParameters()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;

    // The same coefficient values as at the end of FunInitialEquations.
    DataAlgebraics /* w.nS1 */[25] = 2.0;
    DataAlgebraics /* w.nP1 */[26] = 1.0;
    DataAlgebraics /* w.nP2 */[27] = 1.0;
    DataAlgebraics /* a.nS1 */[28] = 1.0;
    DataAlgebraics /* a.nS2 */[29] = 1.0;
    DataAlgebraics /* a.nP1 */[30] = 1.0;
    DataAlgebraics /* a.nP2 */[31] = 1.0;
    DataAlgebraics /* b.nS1 */[32] = 1.0;
    DataAlgebraics /* b.nS2 */[33] = 1.0;
    DataAlgebraics /* b.nP1 */[34] = 1.0;
    DataAlgebraics /* b.nP2 */[35] = 1.0;
    // w.k1 has no guard of its own. Math.Pow(0, -2) is +Infinity, so Water_conc = 0 leaves an
    // infinite w.k1 before the next guard throws.
    var_dataStates /* w.k1 */[7] = var_dataStates /* Kw */[1] * (Pow(var_dataStates /* Water_conc */[0], -(2.0)) * var_dataStates /* k */[2]);
    var_dataStates /* w.k2 */[8] = var_dataStates /* k */[2];
    // Water_conc equal to 0 throws here, leaving a.k1 and b.k1 at their previous values. Ka equal
    // to 0 throws at the second guard, after a.k1 and a.k2 are already updated.
    double divVar58 = var_dataStates /* Water_conc */[0];
    if (divVar58 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT13);
    var_dataStates /* a.k1 */[9] = var_dataStates /* Ka */[3] * var_dataStates /* ka */[4] / (divVar58);
    var_dataStates /* a.k2 */[10] = var_dataStates /* ka */[4];
    double divVar57 = var_dataStates /* Ka */[3] * var_dataStates /* Water_conc */[0];
    if (divVar57 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT12);
    // Example: Kw 1E-14, kb 20000, Ka 1e-6 and Water_conc 55.55555555555556 give b.k1 = 2e-10 /
    // 5.5556e-5, about 3.6e-6.
    var_dataStates /* b.k1 */[11] = var_dataStates /* Kw */[1] * var_dataStates /* kb */[5] / (divVar57);
    var_dataStates /* b.k2 */[12] = var_dataStates /* kb */[5];
    }
  /// <summary>
  /// Computes only what the state derivatives need, in dependency order. Concentrations come from
  /// moles and V, HBuff.c from TotalBuff - Buff.c, then the three reaction rates and the net rates
  /// of OH, H3O and Buff. Readouts such as ratio, pH and cBbound are left to FunAlgebraics, and no
  /// relation is evaluated here.
  /// </summary>
  public override void FunODE()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataPreRelations = PreRelations;

    // Volume is constant.
    DataStatesDerivatives /* der(V) */[4] = 0.0;
    double divVar42 = DataStates /* V */[4];
    if (divVar42 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT3);
    // Each mole state is divided by V behind its own guard, so V = 0 throws at this first one,
    // before any rate is formed.
    DataAlgebraics /* Buff.c */[13] = DataStates /* Buff.n */[0] / divVar42;
    // HBuff.c follows from conservation rather than integration; TotalBuff 0.0011 with Buff.c
    // 0.001 gives 0.0001.
    DataAlgebraics /* HBuff.c */[16] = var_dataStates /* TotalBuff */[6] - DataAlgebraics /* Buff.c */[13];
    double divVar39 = DataStates /* V */[4];
    if (divVar39 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT8);
    DataAlgebraics /* OH.c */[18] = DataStates /* OH.n */[1] / divVar39;
    double divVar40 = DataStates /* V */[4];
    if (divVar40 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT9);
    // H2O.c comes from the H2O.n state here, not from Water_conc; it keeps its initial value
    // because H2O.der(n) is zero.
    DataAlgebraics /* H2O.c */[20] = DataStates /* H2O.n */[2] / divVar40;
    // b.rr needs Buff.c, HBuff.c, OH.c and H2O.c, all set above; H3O.c is not needed yet.
    DataAlgebraics /* b.rr */[0] = var_dataStates /* b.k1 */[11] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* b.k2 */[12] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* OH.c */[18] * DataStates /* V */[4]));
    // Water's derivative is fixed at zero, whatever the water rates.
    DataStatesDerivatives /* H2O.der(n) */[2] = 0.0;
    double divVar41 = DataStates /* V */[4];
    if (divVar41 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT10);
    DataAlgebraics /* H3O.c */[22] = DataStates /* H3O.n */[3] / divVar41;
    // w.rr reads H3O.c, so it must follow the H3O.c line.
    DataAlgebraics /* w.rr */[3] = var_dataStates /* w.k1 */[7] * (Pow(DataAlgebraics /* H2O.c */[20], 2.0) * DataStates /* V */[4]) - var_dataStates /* w.k2 */[8] * (DataAlgebraics /* OH.c */[18] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    // OH and H3O each gain the water rate plus the rate of the reaction that produces them: b for
    // OH and a for H3O.
    DataAlgebraics /* OH.rNet */[17] = DataAlgebraics /* b.rr */[0] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* OH.der(n) */[1] = DataAlgebraics /* OH.rNet */[17];
    DataAlgebraics /* a.rr */[1] = var_dataStates /* a.k1 */[9] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* a.k2 */[10] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    DataAlgebraics /* H3O.rNet */[21] = DataAlgebraics /* a.rr */[1] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* H3O.der(n) */[3] = DataAlgebraics /* H3O.rNet */[21];
    // Buff gains through reaction a and loses through reaction b.
    DataAlgebraics /* Buff.rNet */[12] = DataAlgebraics /* a.rr */[1] - DataAlgebraics /* b.rr */[0];
    DataStatesDerivatives /* Buff.der(n) */[0] = DataAlgebraics /* Buff.rNet */[12];
  }
/// <summary>
/// Fills the readouts from values already in Algebraics. It reads Buff.c, HBuff.c, OH.c, H3O.c and
/// the three rates without recomputing them, so it must run after FunODE or FunDAE for the same
/// state. rx and ry use PreRelations[0], the stored relation, rather than a fresh comparison of
/// ratio.
/// </summary>
public override void FunAlgebraics()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataPreRelations = PreRelations;
    // Buff.c equal to 0 throws before any readout is written.
    double divVar50 = DataAlgebraics /* Buff.c */[13];
    if (divVar50 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT4);
    DataAlgebraics /* ratio */[9] = DataAlgebraics /* HBuff.c */[16] / divVar50;
    double condVar2 = DataPreRelations[0] ? DataAlgebraics /* ratio */[9] : 1.0;
    DataAlgebraics /* rx */[8] = condVar2;
    double condVar1;
    // When the stored relation is false, ry is 1/ratio; a ratio of exactly 0 throws here.
    if (DataPreRelations[0])
      condVar1 = 1.0;
    else
    {
      double divVar53 = DataAlgebraics /* ratio */[9];
      if (divVar53 == 0.0)
        throw new System.DivideByZeroException(_OMC_LIT5);
      condVar1 = 1.0 / divVar53;
    }
    DataAlgebraics /* ry */[7] = condVar1;
    // Same HBound as in FunInitialEquations: Ka times HBuff.c / Buff.c.
    DataAlgebraics /* HBound */[5] = var_dataStates /* Ka */[3] * DataAlgebraics /* ratio */[9];
    // A zero HBound makes pHBound +Infinity here, before the guard below throws.
    DataAlgebraics /* pHBound */[6] = -(Log10(DataAlgebraics /* HBound */[5]));
    double divVar51 = DataAlgebraics /* HBound */[5];
    if (divVar51 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT6);
    double divVar52 = var_dataStates /* Ka */[3] + DataAlgebraics /* HBound */[5];
    if (divVar52 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT7);
    // Same cBbound formula as in FunInitialEquations; the second guard trips only when HBound
    // equals -Ka.
    DataAlgebraics /* cBbound */[4] = var_dataStates /* Kw */[1] / (divVar51) + (var_dataStates /* Ka */[3] * var_dataStates /* TotalBuff */[6] / (divVar52) - DataAlgebraics /* HBound */[5]);
    DataAlgebraics /* HBuff.n */[14] = DataAlgebraics /* HBuff.c */[16] * DataStates /* V */[4];
    // pOH comes from OH.c as pH does from H3O.c. pH + pOH is -log10(OH.c * H3O.c), which is 14
    // when that product equals Kw = 1E-14.
    DataAlgebraics /* pOH */[23] = -(Log10(DataAlgebraics /* OH.c */[18]));
    // The doubled water rate must be set before H2O.rNet reads it on the next line.
    DataAlgebraics /* w.s1.r */[2] = 2.0 * DataAlgebraics /* w.rr */[3];
    // H2O.rNet and HBuff.rNet are outputs only; neither feeds a derivative.
    DataAlgebraics /* H2O.rNet */[19] = -(DataAlgebraics /* a.rr */[1]) - DataAlgebraics /* b.rr */[0] - DataAlgebraics /* w.s1.r */[2];
    DataAlgebraics /* HBuff.rNet */[15] = DataAlgebraics /* b.rr */[0] - DataAlgebraics /* a.rr */[1];
    // cH and cB as in FunInitialEquations; their sum is HBuff.c + Buff.c, which is exactly
    // TotalBuff here because HBuff.c was derived from it.
    DataAlgebraics /* cH */[11] = DataAlgebraics /* HBuff.c */[16] + (DataAlgebraics /* H3O.c */[22] - DataAlgebraics /* OH.c */[18]);
    DataAlgebraics /* cB */[10] = DataAlgebraics /* Buff.c */[13] + (DataAlgebraics /* OH.c */[18] - DataAlgebraics /* H3O.c */[22]);
    // pH needs H3O.c, which FunODE or FunDAE must already have written.
    DataAlgebraics /* pH */[24] = -(Log10(DataAlgebraics /* H3O.c */[22]));
    }
/// <summary>
/// One-pass evaluation of everything FunODE and FunAlgebraics compute, plus a fresh comparison of
/// ratio. That comparison updates Relations[0] and its zero-crossing value, so rx and ry here
/// follow the current ratio. The order differs from FunODE, with ratio and readouts before OH.c and
/// the rates, but each value is still written before it is read.
/// </summary>
public override bool FunDAE()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataRelations = Relations, DataPreRelations = PreRelations;
    bool[] DataRelationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] DataRelationsZeroCrossings = RelationsZeroCrossing;
    // condVar0 is never changed, so FunDAE returns false in every case.
    bool condVar0 = false;
    // Volume is constant.
    DataStatesDerivatives /* der(V) */[4] = 0.0;
    double divVar43 = DataStates /* V */[4];
    if (divVar43 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT3);
    // V equal to 0 throws here, before anything else is computed.
    DataAlgebraics /* Buff.c */[13] = DataStates /* Buff.n */[0] / divVar43;
    // Conservation: HBuff.c is TotalBuff minus Buff.c.
    DataAlgebraics /* HBuff.c */[16] = var_dataStates /* TotalBuff */[6] - DataAlgebraics /* Buff.c */[13];
    double divVar44 = DataAlgebraics /* Buff.c */[13];
    if (divVar44 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT4);
    // ratio is needed first, since the relation, rx, ry, HBound and cBbound all depend on it.
    DataAlgebraics /* ratio */[9] = DataAlgebraics /* HBuff.c */[16] / divVar44;
    // Written as in FunInitialEquations; the fresh result goes to Relations, not PreRelations.
    DataRelationsZeroCrossings[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
              + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
    DataRelations[0] = DataRelationsZeroCrossings[0] <= 0.0;
    double condVar1 = DataRelations[0] ? DataAlgebraics /* ratio */[9] : 1.0;
    DataAlgebraics /* rx */[8] = condVar1;
    // Second evaluation for ry; ratio is unchanged, so the outcome matches the one used for rx.
    DataRelationsZeroCrossings[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
              + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
    DataRelations[0] = DataRelationsZeroCrossings[0] <= 0.0;
    double condVar2;
    if (DataRelations[0])
      condVar2 = 1.0;
    else
    {
      double divVar54 = DataAlgebraics /* ratio */[9];
      if (divVar54 == 0.0)
        throw new System.DivideByZeroException(_OMC_LIT5);
      condVar2 = 1.0 / divVar54;
    }
    DataAlgebraics /* ry */[7] = condVar2;
    // HBound and pHBound follow ratio; pHBound is +Infinity when HBound is 0, just before the
    // guard below throws.
    DataAlgebraics /* HBound */[5] = var_dataStates /* Ka */[3] * DataAlgebraics /* ratio */[9];
    DataAlgebraics /* pHBound */[6] = -(Log10(DataAlgebraics /* HBound */[5]));
    double divVar45 = DataAlgebraics /* HBound */[5];
    if (divVar45 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT6);
    double divVar46 = var_dataStates /* Ka */[3] + DataAlgebraics /* HBound */[5];
    if (divVar46 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT7);
    // Same cBbound form as cB, evaluated at H = HBound.
    DataAlgebraics /* cBbound */[4] = var_dataStates /* Kw */[1] / (divVar45) + (var_dataStates /* Ka */[3] * var_dataStates /* TotalBuff */[6] / (divVar46) - DataAlgebraics /* HBound */[5]);
    DataAlgebraics /* HBuff.n */[14] = DataAlgebraics /* HBuff.c */[16] * DataStates /* V */[4];
    double divVar47 = DataStates /* V */[4];
    if (divVar47 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT8);
    // OH.c is computed after the readouts but before b.rr, which is its first use in a rate.
    DataAlgebraics /* OH.c */[18] = DataStates /* OH.n */[1] / divVar47;
    DataAlgebraics /* pOH */[23] = -(Log10(DataAlgebraics /* OH.c */[18]));
    double divVar48 = DataStates /* V */[4];
    if (divVar48 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT9);
    // H2O.c comes from the H2O.n state, held constant by its zero derivative.
    DataAlgebraics /* H2O.c */[20] = DataStates /* H2O.n */[2] / divVar48;
    DataAlgebraics /* b.rr */[0] = var_dataStates /* b.k1 */[11] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* b.k2 */[12] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* OH.c */[18] * DataStates /* V */[4]));
    DataStatesDerivatives /* H2O.der(n) */[2] = 0.0;
    double divVar49 = DataStates /* V */[4];
    if (divVar49 == 0.0)
      throw new System.DivideByZeroException(_OMC_LIT10);
    DataAlgebraics /* H3O.c */[22] = DataStates /* H3O.n */[3] / divVar49;
    // w.rr follows H3O.c, which it reads.
    DataAlgebraics /* w.rr */[3] = var_dataStates /* w.k1 */[7] * (Pow(DataAlgebraics /* H2O.c */[20], 2.0) * DataStates /* V */[4]) - var_dataStates /* w.k2 */[8] * (DataAlgebraics /* OH.c */[18] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    // The doubled water rate must be set before H2O.rNet reads it below.
    DataAlgebraics /* w.s1.r */[2] = 2.0 * DataAlgebraics /* w.rr */[3];
    DataAlgebraics /* OH.rNet */[17] = DataAlgebraics /* b.rr */[0] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* OH.der(n) */[1] = DataAlgebraics /* OH.rNet */[17];
    DataAlgebraics /* a.rr */[1] = var_dataStates /* a.k1 */[9] * (DataAlgebraics /* HBuff.c */[16] * (DataAlgebraics /* H2O.c */[20] * DataStates /* V */[4])) - var_dataStates /* a.k2 */[10] * (DataAlgebraics /* Buff.c */[13] * (DataAlgebraics /* H3O.c */[22] * DataStates /* V */[4]));
    // H3O gains from the acid reaction and from water splitting.
    DataAlgebraics /* H3O.rNet */[21] = DataAlgebraics /* a.rr */[1] + DataAlgebraics /* w.rr */[3];
    DataStatesDerivatives /* H3O.der(n) */[3] = DataAlgebraics /* H3O.rNet */[21];
    // Water and HBuff net rates are outputs only; Buff.rNet alone feeds a buffer derivative.
    DataAlgebraics /* H2O.rNet */[19] = -(DataAlgebraics /* a.rr */[1]) - DataAlgebraics /* b.rr */[0] - DataAlgebraics /* w.s1.r */[2];
    DataAlgebraics /* HBuff.rNet */[15] = DataAlgebraics /* b.rr */[0] - DataAlgebraics /* a.rr */[1];
    DataAlgebraics /* Buff.rNet */[12] = DataAlgebraics /* a.rr */[1] - DataAlgebraics /* b.rr */[0];
    DataStatesDerivatives /* Buff.der(n) */[0] = DataAlgebraics /* Buff.rNet */[12];
    // cH + cB equals TotalBuff here, since HBuff.c was derived as TotalBuff - Buff.c.
    DataAlgebraics /* cH */[11] = DataAlgebraics /* HBuff.c */[16] + (DataAlgebraics /* H3O.c */[22] - DataAlgebraics /* OH.c */[18]);
    DataAlgebraics /* cB */[10] = DataAlgebraics /* Buff.c */[13] + (DataAlgebraics /* OH.c */[18] - DataAlgebraics /* H3O.c */[22]);
    DataAlgebraics /* pH */[24] = -(Log10(DataAlgebraics /* H3O.c */[22]));
    return condVar0;
  }
/// <summary>
/// Reports the relation's switching value to the solver as gout[0]. It reads ratio from Algebraics
/// without recomputing it, so ratio must already be current for this state.
/// </summary>
public override void FunZeroCrossings(double time, double[] gout)
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataRelations = Relations, DataRelationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] DataRelationsZeroCrossings = RelationsZeroCrossing;
    // A sign change of gout[0] marks ratio crossing 1, or the lowered threshold under hysteresis,
    // where rx and ry switch formulas.
    gout[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
           + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
  }
/// <summary>
/// Recomputes the relation from the stored ratio, writing both its switching value and the boolean.
/// Like FunZeroCrossings, it needs ratio to be current already.
/// </summary>
public override void FunUpdateRelations()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    bool[] DataRelations = Relations, DataRelationsHysteresisEnabled = RelationsHysteresisEnabled;
    double[] DataRelationsZeroCrossings = RelationsZeroCrossing;
    DataRelationsZeroCrossings[0] = DataRelationsHysteresisEnabled[0] ? 1.0 - DataAlgebraics /* ratio */[9] - (HystRelTol * Abs(DataAlgebraics /* ratio */[9])
                + HystAbsTol) : 1.0 - DataAlgebraics /* ratio */[9];
    // Without hysteresis, ratio 1 gives 0 <= 0, which is true, so rx = 1 and ry = 1 and both
    // formulas agree at the switch point.
    DataRelations[0] = DataRelationsZeroCrossings[0] <= 0.0;
  }
/// <summary>
/// The tables hold no integer or boolean algebraics, so there is nothing discrete to compare
/// between event iterations.
/// </summary>
public override bool CheckForDiscreteChanges()
  {
    double[] DataStates = States, DataStatesDerivatives = StatesDerivatives, DataAlgebraics = Algebraics;
    int[] DataAlgebraicsInt = AlgebraicsInt;
    bool[] DataAlgebraicsBool = AlgebraicsBool;
    double[] DataParameters = Parameters;
    int[] DataParametersInt = ParametersInt;
    bool[] DataParametersBool = ParametersBool;
    string[] DataParametersString = ParametersString;
    object[] DataExternalObjects = ExternalObjects;
    double[] DataPreStates = PreStates, DataPreStatesDerivatives = PreStatesDerivatives, DataPreAlgebraics = PreAlgebraics;
    int[] DataPreAlgebraicsInt = PreAlgebraicsInt;
    bool[] DataPreAlgebraicsBool = PreAlgebraicsBool;
    double[] DataMathEventsValuePre = MathEventsValuePre;
    double[] var_dataStates = DataParameters;
    int[] var_dataStatesInt = DataParametersInt;
    bool[] var_dataStatesBool = DataParametersBool;
    // Always false, so this model never reports a discrete change.
    bool condVar0 = false;
    return condVar0;
}
 
} 
} 
