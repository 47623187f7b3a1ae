/*
 * Sweeps pHn linearly with time, starting from the startTime parameter, and from it derives Hn =
 * 10^(-pHn), cHn, cB, HnBound, der(Hn) and beta, where beta equals minus the time derivative of
 * cHn. A static constructor builds one metadata object with variable names, aliases and start
 * values, and every instance passes it to the DAESystem base. The single state is a dummy whose
 * derivative is held at zero, so all results sit in Algebraics slots 0 to 7 (beta, cB, HnBound,
 * pHn, Hn, cHn, der(Hn), der(pHn)). Parameters slots 0 to 4 hold Ka1, Kw, At, startTime and cHo.
 * Initialization computes cHo and then the same chain of formulas that FunAlgebraics and FunDAE
 * repeat; a zero divisor raises DivideByZeroException with a message naming the expression.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Tortaria.Solvers;
namespace Tortaria.Models.Acidbase.Scr2Buffers {
/*
* DAE System class for Model: Acidbase.Scr2Buffers.BuffersTitc
*/
public class BuffersTitc : DAESystem {
/// <summary>
/// Sizes of each variable and event group, which the nested metadata class reports. NX = 1 matches
/// the one dummy state, NY = 8 matches the eight algebraic entries, NP = 5 matches the five
/// parameters and NA = 3 matches the three aliases in the static constructor. Changing a variable
/// list without updating its count here would put the arrays and the metadata out of step.
/// </summary>
private const int NG = 0;
private const int NREL = 0;
private const int NM = 0;
private const int NG_SAM = 0;
private const int NX = 1;
private const int NY = 8;
private const int NA = 3;
private const int NP = 5;
private const int NO = 0;
private const int NI = 0;
private const int NR = 0;
private const int NEXT = 0;

/// <summary>
/// Counts for string, integer and boolean variables, and for parameters of those kinds. All are
/// zero, so only the real-valued arrays carry data in this model.
/// </summary>
private const int NYSTR = 0;
private const int NASTR = 0;
private const int NYI = 0;
private const int NAI = 0;
private const int NYB = 0;
private const int NAB = 0;
private const int NPI = 0;
private const int NPB = 0;
private const int NPSTR = 0;

private const int NAAll = NA; /* Number of true algebraic variables + algebraic aliases of states       */

/// <summary>
/// No linear, nonlinear or mixed equation systems exist, because every equation below is solved
/// explicitly in sequence. FunInitialNonLinearSystem therefore registers nothing.
/// </summary>
private const int NLS = 0;
private const int NNLS = 0;
private const int NMIXS = 0;

/// <summary>
/// Exception messages for the divide-by-zero guards. Each one quotes the divided expression and the
/// divisor that was found to be zero, so a failure can be traced to a single formula.
/// </summary>
const string _OMC_LIT0 = "(-Kw) / Hn because Hn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 473"; 
const string _OMC_LIT1 = "At / (Ka1 + Hn) because Ka1 + Hn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 473"; 
const string _OMC_LIT2 = "Kw / Hn because Hn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 478"; 
const string _OMC_LIT3 = "(-Kw) / Hn because Hn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 478"; 
const string _OMC_LIT4 = "Ka1 / (At + ((-Kw) / Hn + (Hn - cHn))) because At + ((-Kw) / Hn + (Hn - cHn)) == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 478"; 
const string _OMC_LIT5 = "-2.302585092994046 / 10.0 ^ pHn because 10.0 ^ pHn == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 484"; 
const string _OMC_LIT6 = "der(Hn) / Hn ^ 2.0 because Hn ^ 2.0 == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 473"; 
const string _OMC_LIT7 = "der(Hn) / (Ka1 + Hn) ^ 2.0 because (Ka1 + Hn) ^ 2.0 == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 473"; 
const string _OMC_LIT8 = "1e-7 * At / (Ka1 + 1e-7) because Ka1 + 1e-7 == 0: File: c:\\work\\acidbase\\AcidBase\\Acidbase_SimpleEducation.mo Line: 426"; 

/*
  The metadata about this DAESystem.
 */
public static readonly DAESystemMetadata SystemMetadata;

/// <summary>
/// Runs once per type, before first use. It fills the static SystemMetadata that every constructor
/// call hands to the base class.
/// </summary>
static BuffersTitc() {
    // The variable groups appear in a fixed order: the dummy state, its derivative, the eight
    // algebraics and the five parameters, with empty groups for the kinds this model lacks. The
    // order within each group fixes the array slot that the equation methods index. For example,
    // "Hn" is fifth among the algebraics and is read as Algebraics[4].
    VarData[][] varData = new VarData[][] {
new VarData[0] { },
new VarData[1] {
new VarData("$dummy", "", SimVarAttributes.DefaultFixed)
},
new VarData[1] {
new VarData("der($dummy)", "", SimVarAttributes.DefaultFixed)
},
new VarData[8] {
new VarData("beta", ""),
new VarData("cB", ""),
new VarData("HnBound", ""),
new VarData("pHn", ""),
new VarData("Hn", "", SimVarAttributes.DefaultUseStart),
new VarData("cHn", ""),
new VarData("der(Hn)", ""),
new VarData("der(pHn)", "")
},
new VarData[5] {
new VarData("Ka1", "", SimVarAttributes.DefaultUseStartFixed),
new VarData("Kw", "1e-14", SimVarAttributes.DefaultUseStartFixed),
new VarData("At", "koncentrace pufru [1e-3 mol/l]", SimVarAttributes.DefaultUseStartFixed),
new VarData("startTime", "", SimVarAttributes.DefaultUseStartFixed),
new VarData("cHo", "cHo = 1e-7*At/(Ka1+1e-7) Acid form of buffer at pH=7", SimVarAttributes.DefaultFixed)
},
new VarData[0] { },
new VarData[0] { },
new VarData[0] { },
new VarData[0] { },
new VarData[0] { },
new VarData[0] { } };
    // Builds the name-to-index dictionary that the alias entries below look up by name. It is also
    // stored in the metadata.
    Dictionary<string, int> varNames = Tortaria.Solvers.SystemMetadata.SetupVariableNamesLookup(varData, NA); /* Dictionary for variables' names. */
    // der(cHn) is listed with the negated index of beta, which fits the formula for beta below
    // being exactly minus d(cHn)/dt. der(cB) uses beta unchanged because cB = At - cHn with At
    // fixed. HnFree simply shares Hn's slot. The start-value dictionary is passed through with its
    // keys as given.
    SystemMetadata = new BuffersTitcMetadata(
    varData,
    new AliasVarData[] {
new AliasVarData("HnFree", "", varNames["Hn"]),
new AliasVarData("der(cHn)", "", -varNames["beta"]),
new AliasVarData("der(cB)", "", varNames["beta"])
}, /* Unbound variable aliases */
    varNames,
    new Dictionary<int, double>() { {67, 9.9999999999999995e-07}, {4, 9.9999999999999995e-07}, {20, 1e-14}, {36, 0.001}, {52, 2} }, /* Dictionary for variables' start values. */
    new Dictionary<int, int>() { }, /* Dictionary for variables' start values (Integer). */
    new Dictionary<int, bool>() { }, /* Dictionary for variables' start values (Boolean). */
    new string[0] { }); /* Array for variables' start values of parameters (String). */
}

/* Constructors */

public BuffersTitc() : base(SystemMetadata)
{

}

/*
 * Function calls constructors of external objects
 * For each external object function constructor
 * is called.
 */
public override void FunCallExternalObjectConstructors() {
// NEXT is 0, so there are no external objects to construct. The body only copies base-class
// references into locals.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Function calls destructors of external objects
 * For each external object function destructor
 * is called.
 */
public override void FunCallExternalObjectDestructors() {
// With NEXT = 0 there are no external objects to destroy. The body does nothing beyond binding
// locals.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Function creates nonlinear systems.
 */
public override void FunInitialNonLinearSystem() {
// NNLS is 0, so no nonlinear system instance is created or added to NonLinearSystems.
var NonLinearSystems = this.NonLinearSystems;
#pragma warning disable 219
NLSystem instance;
#pragma warning restore 219
}

/*
 * Calculates residuals on initialization
 * and user provides initial values for Modelica variables.
 * @param initialResiduals Residuals.
 * @param startValues Values of Modelica variables.
 */
public override void InitialResidual(double[] initialResiduals, double[][] startValues) {
// NR is 0, so no entries of initialResiduals are written. Initial values come from
// FunInitialEquations assigning each variable directly, in line with UseSymbolicInitialization
// returning true.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
int __i = 0;
}

/*
 * Function calculates all inputs in equations.
 */
public override void InputFun() {
// The model declares no inputs (NI = 0), so nothing is read or computed here.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Function calculates all outputs in equations.
 */
public override void OutputFun() {
// The model declares no outputs (NO = 0), so this method computes nothing.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Function samples during initialization.
 */
public override void FunSampleInit() {
// NG_SAM is 0, so the sample list fetched below has no sample types to initialize for this model.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
var Samples = SampleHeap.Samples;
}

/*
 * Function stores delayed values (delay operator, edge operator, changed operator).
 */
public override void FunStoreDelayed() {
// Nothing is stored here, since no equation uses a delayed, edge or changed value.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Function updates start values of states and algebraic variables.
 */
public override void UpdateBoundStartValues() {
// No start values depend on other variables, so this method leaves States and Algebraics
// untouched.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
}

/*
 * Indicates whether initialization is solved by dynamic or symbolic solver.
 */
public override bool UseSymbolicInitialization {
    // Reports symbolic initialization. This matches the explicit assignments in
    // FunInitialEquations and the empty residual method.
    get {
        return true;
    }
}

/*
 * Function updates Modelica equations on initialization.
 */
public override void FunInitialEquations() {
// Computes cHo first, then the same ordered chain as FunAlgebraics, and finally sets der(pHn). The
// chain order matters: pHn feeds Hn, Hn feeds cHn, cHn feeds cB and HnBound, and der(Hn) must
// exist before beta.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
// NREL is 0, so these relation arrays are bound but no entry is read or written.
bool[] relations = this.Relations;
bool[] relationsHysteresisEnabled = this.RelationsHysteresisEnabled;
double[] relationsZeroCrossing = this.RelationsZeroCrossing;
// cHo = 1e-7*At / (Ka1 + 1e-7), from parameter slots 2 and 0. For example, At = 0.001 and Ka1 = 1e-6
// give cHo ≈ 9.09e-5. The guard throws when Ka1 = -1e-7, the only value that zeroes the divisor.
if (!(aliasParams[0] + 1e-7 != 0.0)) throw new DivideByZeroException(_OMC_LIT8); aliasParams[4] = 1e-7 * aliasParams[2] / (aliasParams[0] + 1e-7);
            // pHn rises by exactly 1 per unit of simulation time from startTime. For example, with
            // startTime = 7, pHn is 7 at Time = 0 and 7.5 at Time = 0.5.
            Algebraics[3] = Time + aliasParams[3];
            // Hn becomes exactly 0.0 only if 10^(-pHn) underflows, which takes a very large pHn.
            // That is the case the next guards catch.
            Algebraics[4] = Math.Pow(10.0, (-Algebraics[3]));
            // cHn = Hn - Kw/Hn + Hn*At/(Ka1+Hn). For example, with pHn = 7, Kw = 1e-14, At = 0.001
            // and Ka1 = 1e-6, the first two terms cancel (1e-7 - 1e-7) and cHn ≈ 1e-10/1.1e-6 ≈
            // 9.09e-5, the same value cHo gets.
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT0); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[5] = Algebraics[4] + (-aliasParams[1] / Algebraics[4] + Algebraics[4] * aliasParams[2] / (aliasParams[0] + Algebraics[4]));
            // cB is the rest of At after cHn. In the pHn = 7 example, cB ≈ 0.001 - 9.09e-5 ≈
            // 9.09e-4. It goes negative once cHn exceeds At, which happens at low pHn.
            Algebraics[1] = aliasParams[2] - Algebraics[5];
            // Inverts the cHn formula for Hn. The numerator cHn + Kw/Hn - Hn reduces to
            // Hn*At/(Ka1+Hn), and the denominator reduces to At*Ka1/(Ka1+Hn), so HnBound equals Hn
            // up to rounding whenever At and Ka1 are nonzero. The denominator guard fires when
            // At*Ka1/(Ka1+Hn) evaluates to zero, such as when At = 0.
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT2); if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT3); if (!(aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])) != 0.0)) throw new DivideByZeroException(_OMC_LIT4); Algebraics[2] = (Algebraics[5] + (aliasParams[1] / Algebraics[4] - Algebraics[4])) * aliasParams[0] / (aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])));
            // The constant is minus the natural log of 10. Dividing it by 10^pHn gives d/dt of
            // 10^(-pHn) with der(pHn) = 1, so der(Hn) = -ln(10)*Hn. At pHn = 7 that is about
            // -2.30e-7.
            if (!(Math.Pow(10.0, Algebraics[3]) != 0.0)) throw new DivideByZeroException(_OMC_LIT5); Algebraics[6] = (-2.302585092994046) / Math.Pow(10.0, Algebraics[3]);
            // Differentiates the cHn formula term by term with der(Hn) and negates the result.
            // This is why beta serves as the alias target for both der(cHn), negated, and der(cB).
            // Its sign follows der(Hn): as pHn rises, cHn falls and beta is positive.
            if (!(Math.Pow(Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT6); if (!(Math.Pow(aliasParams[0] + Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT7); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[0] = (-aliasParams[1]) * Algebraics[6] / Math.Pow(Algebraics[4], 2.0) + ((-Algebraics[4]) * ((-aliasParams[2]) * Algebraics[6] / Math.Pow(aliasParams[0] + Algebraics[4], 2.0)) + (-Algebraics[6]) * aliasParams[2] / (aliasParams[0] + Algebraics[4])) - Algebraics[6];
            // Constant slope of pHn, matching the Time coefficient of 1 in the pHn assignment. It
            // is set only here and in UpdateBoundParameters, not in the per-step methods.
            Algebraics[7] = 1.0;
}

/*
 * Function updates bound parameters from start attributes on initialization.
 */
public override void UpdateBoundParameters() {
// Refreshes values that depend only on parameters: the constant der(pHn) and cHo. It repeats the
// same guard as initialization, so Ka1 = -1e-7 throws here too.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
// Keeps der(pHn) in place for the per-step methods, since FunAlgebraics and FunDAE never assign
// Algebraics[7].
Algebraics[7] = 1.0;
// cHo is the At*Hn/(Ka1+Hn) fraction taken at Hn = 1e-7, fixed by the parameters. Nothing else in
// this class reads it back.
if (!(aliasParams[0] + 1e-7 != 0.0)) throw new DivideByZeroException(_OMC_LIT8); aliasParams[4] = 1e-7 * aliasParams[2] / (aliasParams[0] + 1e-7);
}

/*
 * Function calculates values of ordinary differential equations.
 */
public override void FunODE() {
// Only the dummy state exists, so the whole ODE is a single zero derivative. All time dependence
// comes through Time in the algebraic equations instead.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
var __pre_relations = PreRelations;
// Holding the derivative at zero keeps the dummy state at its start value for the whole run.
StatesDerivatives[0] = 0.0;
}

/*
 * Function calculates values of algebraic variables.
 */
public override void FunAlgebraics() {
// Recomputes the per-step algebraics from Time and the parameters, in the same order and with the
// same guards as initialization. It leaves cHo and der(pHn) as last set.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
var __pre_relations = PreRelations;
// Each call starts from Time, so results do not depend on earlier steps or on the state vector.
Algebraics[3] = Time + aliasParams[3];
            Algebraics[4] = Math.Pow(10.0, (-Algebraics[3]));
            // Any zero divisor here throws instead of producing an infinity or NaN, which stops
            // the evaluation at that time point.
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT0); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[5] = Algebraics[4] + (-aliasParams[1] / Algebraics[4] + Algebraics[4] * aliasParams[2] / (aliasParams[0] + Algebraics[4]));
            Algebraics[1] = aliasParams[2] - Algebraics[5];
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT2); if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT3); if (!(aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])) != 0.0)) throw new DivideByZeroException(_OMC_LIT4); Algebraics[2] = (Algebraics[5] + (aliasParams[1] / Algebraics[4] - Algebraics[4])) * aliasParams[0] / (aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])));
            // Must follow the Hn assignment only for ordering consistency, since this form uses
            // pHn directly; beta on the next line needs this result.
            if (!(Math.Pow(10.0, Algebraics[3]) != 0.0)) throw new DivideByZeroException(_OMC_LIT5); Algebraics[6] = (-2.302585092994046) / Math.Pow(10.0, Algebraics[3]);
            if (!(Math.Pow(Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT6); if (!(Math.Pow(aliasParams[0] + Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT7); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[0] = (-aliasParams[1]) * Algebraics[6] / Math.Pow(Algebraics[4], 2.0) + ((-Algebraics[4]) * ((-aliasParams[2]) * Algebraics[6] / Math.Pow(aliasParams[0] + Algebraics[4], 2.0)) + (-Algebraics[6]) * aliasParams[2] / (aliasParams[0] + Algebraics[4])) - Algebraics[6];
}

/*
 * Function calculates values of dynamic differential-algebraic (DAE) equations.
 */
public override bool FunDAE() {
// Combines FunODE and FunAlgebraics in one pass, writing the zero dummy derivative first and then
// the same algebraic chain.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
bool[] relations = this.Relations;
var __pre_relations = PreRelations;
bool[] relationsHysteresisEnabled = this.RelationsHysteresisEnabled;
double[] relationsZeroCrossing = this.RelationsZeroCrossing;
// The flag is never changed below, so the method returns false on every call that does not throw.
bool __rabbit_dae_status = false;
// Same zero derivative as FunODE, kept so that a DAE-mode caller sees consistent state
// derivatives.
StatesDerivatives[0] = 0.0;
// From here to the return, the assignments and guards match FunAlgebraics one for one. An edit to
// a formula in one method has to be repeated in the others.
Algebraics[3] = Time + aliasParams[3];
            Algebraics[4] = Math.Pow(10.0, (-Algebraics[3]));
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT0); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[5] = Algebraics[4] + (-aliasParams[1] / Algebraics[4] + Algebraics[4] * aliasParams[2] / (aliasParams[0] + Algebraics[4]));
            Algebraics[1] = aliasParams[2] - Algebraics[5];
            if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT2); if (!(Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT3); if (!(aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])) != 0.0)) throw new DivideByZeroException(_OMC_LIT4); Algebraics[2] = (Algebraics[5] + (aliasParams[1] / Algebraics[4] - Algebraics[4])) * aliasParams[0] / (aliasParams[2] + (-aliasParams[1] / Algebraics[4] + (Algebraics[4] - Algebraics[5])));
            if (!(Math.Pow(10.0, Algebraics[3]) != 0.0)) throw new DivideByZeroException(_OMC_LIT5); Algebraics[6] = (-2.302585092994046) / Math.Pow(10.0, Algebraics[3]);
            if (!(Math.Pow(Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT6); if (!(Math.Pow(aliasParams[0] + Algebraics[4], 2.0) != 0.0)) throw new DivideByZeroException(_OMC_LIT7); if (!(aliasParams[0] + Algebraics[4] != 0.0)) throw new DivideByZeroException(_OMC_LIT1); Algebraics[0] = (-aliasParams[1]) * Algebraics[6] / Math.Pow(Algebraics[4], 2.0) + ((-Algebraics[4]) * ((-aliasParams[2]) * Algebraics[6] / Math.Pow(aliasParams[0] + Algebraics[4], 2.0)) + (-Algebraics[6]) * aliasParams[2] / (aliasParams[0] + Algebraics[4])) - Algebraics[6];
// Returns the unchanged false status.
return __rabbit_dae_status;
}

/*
 * Calculates values of zero crossing functions.
 * Zero crossing functions values are used in solving of ordinary
 * differential equations (ODE) and differential-algebraic (DAE) equations.
 * @time Time used in evaluation of Modelica code.
 * @gout Array of zero crossings.
 */
public override void FunZeroCrossings(double time, double[] gout) {
// NG is 0, so gout receives no values, and no event is ever located from zero crossings in this
// model.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
bool[] relations = this.Relations;
bool[] relationsHysteresisEnabled = this.RelationsHysteresisEnabled;
double[] relationsZeroCrossing = this.RelationsZeroCrossing;
}

/*
 * Updates values of Modelica relations (conditions of when-clauses, if-expressions etc.).
 */
public override void FunUpdateRelations() {
// NREL is 0, so there are no relation entries to update.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;
bool[] relations = this.Relations;
bool[] relationsHysteresisEnabled = this.RelationsHysteresisEnabled;
double[] relationsZeroCrossing = this.RelationsZeroCrossing;
}

/*
 * Calculates discrete changes (when-clauses and reinit statements)
 * and assigns values to appropriate Modelica variables.
 * @return Result of discrete update is returned.
 */
public override bool CheckForDiscreteChanges() {
// There are no when-clauses or reinit statements to evaluate.
var States = this.States;
var StatesDerivatives = this.StatesDerivatives;
var Algebraics = this.Algebraics;
var AlgebraicsInt = this.AlgebraicsInt;
var AlgebraicsBool = this.AlgebraicsBool;
var Parameters = this.Parameters;
var aliasParams = Parameters;
var ParametersInt = this.ParametersInt;
var aliasParamsInt = ParametersInt;
var ParametersBool = this.ParametersBool;
var aliasParamsBool = ParametersBool;
var ParametersString = this.ParametersString;
var ExternalObjects = this.ExternalObjects;
var PreStates = this.PreStates;
var PreStatesDerivatives = this.PreStatesDerivatives;
var PreAlgebraics = this.PreAlgebraics;
var PreAlgebraicsInt = this.PreAlgebraicsInt;
var PreAlgebraicsBool = this.PreAlgebraicsBool;
var MathEventsValuePre = this.MathEventsValuePre;

// Always reports that no discrete change happened, so an event step does nothing more for this
// model.
return false;
}

/// <summary>
/// Exposes the group counts declared at the top of the class, and creates new system instances
/// through NewSystem.
/// </summary>
private class BuffersTitcMetadata : DAESystemMetadata {
    /// <summary>
    /// Zero zero-crossing functions, which matches the empty FunZeroCrossings.
    /// </summary>
    public override int ZeroCrossingsCount {
        get {
            return NG;
        }
    }

    /// <summary>
    /// Zero relations, which matches the empty FunUpdateRelations.
    /// </summary>
    public override int RelationsCount {
        get {
            return NREL;
        }
    }

    /// <summary>
    /// No math events are declared.
    /// </summary>
    public override int MathEventsCount {
        get {
            return NM;
        }
    }

    /// <summary>
    /// No sample types, which matches FunSampleInit.
    /// </summary>
    public override int SampleTypesCount {
        get {
            return NG_SAM;
        }
    }

    /// <summary>
    /// No outputs, which matches OutputFun.
    /// </summary>
    public override int OutputsCount {
        get {
            return NO;
        }
    }

    /// <summary>
    /// No inputs, which matches InputFun.
    /// </summary>
    public override int InputsCount {
        get {
            return NI;
        }
    }

    /// <summary>
    /// Zero initial residuals, which matches the empty InitialResidual.
    /// </summary>
    public override int InitialResidualsCount {
        get {
            return NR;
        }
    }

    /// <summary>
    /// No external objects, so the constructor and destructor hooks have nothing to call.
    /// </summary>
    public override int ExternalObjectsCount {
        get {
            return NEXT;
        }
    }

    /// <summary>
    /// No linear systems are declared.
    /// </summary>
    public override int LinearSystemsCount {
        get {
            return NLS;
        }
    }

    /// <summary>
    /// No nonlinear systems, which matches FunInitialNonLinearSystem.
    /// </summary>
    public override int NonLinearSystemsCount {
        get {
            return NNLS;
        }
    }

    /// <summary>
    /// No mixed systems are declared.
    /// </summary>
    public override int MixedSystemsCount {
        get {
            return NMIXS;
        }
    }

    /// <summary>
    /// Passes the qualified model name and all variable tables unchanged to the base metadata type.
    /// </summary>
    public BuffersTitcMetadata(VarData[][] varData, AliasVarData[] aliasVarData, Dictionary<string, int> fullVarDictionary, Dictionary<int, double> startValues, Dictionary<int, int> startValuesInt, Dictionary<int, bool> startValuesBool, string[] startParameterString) : base("Acidbase.Scr2Buffers.BuffersTitc", varData, aliasVarData, fullVarDictionary, startValues, startValuesInt, startValuesBool, startParameterString) {

    }

    /*
     * Creates a new instance for BuffersTitc
     */
    public override DAESystem NewSystem() {
        // Each new instance reuses the single static SystemMetadata through the public
        // constructor.
        return new BuffersTitc();
    }
}
}
}
