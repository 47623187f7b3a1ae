/*
 * Builds a DAE system's storage from its metadata. Each per-kind value array is sized from the
 * matching row of varData, while the pre-value, relation, zero-crossing, event and
 * nonlinear-system arrays are sized from the metadata counts. Only the parameter strings get start
 * data here. Every array is allocated before the three model hooks at the end run, so those hooks
 * see them at their final sizes. get_Value and set_Value read and write through the indexer.
 */
using System;

namespace Tortaria.Solvers
{
    public partial class DAESystem
    {
        /// <summary>
        /// Sizes the value arrays from the metadata, loads the declared start values and runs the
        /// model's external object constructors and nonlinear system setup.
        /// </summary>
        protected DAESystem(DAESystemMetadata metadata)
        {
            systemMetadata = metadata;
            VarData[][] vd = metadata.varData;
            // A kind whose index lies past the end of varData gets length 0, so metadata with
            // fewer rows than SimVarType kinds yields empty arrays instead of an index error.
            Func<SimVarType, int> len = k => (int)k < vd.Length ? SimVarDefaults.SafeLength(vd[(int)k]) : 0;

            states = new double[len(SimVarType.State)];
            statesDerivatives = new double[len(SimVarType.StateDeriv)];
            algebraics = new double[len(SimVarType.Algebraic)];
            parameters = new double[len(SimVarType.Parameter)];
            algebraicsInt = new int[len(SimVarType.AlgebraicInt)];
            parametersInt = new int[len(SimVarType.ParameterInt)];
            algebraicsBool = new bool[len(SimVarType.AlgebraicBool)];
            parametersBool = new bool[len(SimVarType.ParameterBool)];
            algebraicsString = new string[len(SimVarType.AlgebraicString)];
            parametersString = new string[len(SimVarType.ParameterString)];
            // Copies only the overlap. With 5 start strings and 3 parameter strings, the first 3
            // are copied; with fewer start strings than slots, the remaining slots stay null.
            Array.Copy(metadata.startParameterString, parametersString,
                       Math.Min(metadata.startParameterString.Length, parametersString.Length));
            // Array assignment shares the reference, so both backups start as the very arrays
            // states and statesDerivatives, not as copies.
            statesBackup = states;
            statesDerivativesBackup = statesDerivatives;

            preStates = new double[states.Length];
            preStatesDerivatives = new double[statesDerivatives.Length];
            preAlgebraics = new double[algebraics.Length];
            preAlgebraicsInt = new int[algebraicsInt.Length];
            preAlgebraicsBool = new bool[algebraicsBool.Length];
            preAlgebraicsString = new object[algebraicsString.Length];

            relations = new bool[metadata.RelationsCount];
            preRelations = new bool[metadata.RelationsCount];
            relationsHystEnabled = new bool[metadata.RelationsCount];
            relationsZC = new double[metadata.RelationsCount];
            jroot = new double[metadata.ZeroCrossingsCount];
            wrkZeroCrossingsBackup = new double[metadata.ZeroCrossingsCount];
            mathEventsValuePre = new double[metadata.MathEventsCount];
            externalObjects = new object[metadata.ExternalObjectsCount];
            nonLinearSystems = new NLSystem[metadata.NonLinearSystemsCount];
            sampleHeap = new SampleHeap(metadata.SampleTypesCount);
            eventQueue = new EventQueue(metadata.SampleTypesCount);
            wrkTmpEventQueue = new EventQueue(metadata.SampleTypesCount);
            statesLeft = new double[states.Length];
            statesRight = new double[states.Length];

            initializeNonDefaultDataFromModel();
            FunCallExternalObjectConstructors();
            FunInitialNonLinearSystem();
        }

        /// <summary>
        /// The value of a variable given by its info (the indexer, callable by name).
        /// </summary>
        public double get_Value(SimVarInfo info)
        {
            return this[info];
        }

        public void set_Value(SimVarInfo info, double value)
        {
            this[info] = value;
        }
    }
}
