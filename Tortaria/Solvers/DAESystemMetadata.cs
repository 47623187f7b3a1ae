/*
 * Abstract base for a model's metadata. The constructor forwards every table unchanged to the base
 * constructor, and each subclass supplies counts such as MathEventsCount, which the DAESystem
 * constructor uses to size mathEventsValuePre.
 */
using System.Collections.Generic;

namespace Tortaria.Solvers
{
    public abstract partial class DAESystemMetadata
    {
        // number of mathematical events (e.g. floor, integer) whose pre values are kept
        public abstract int MathEventsCount { get; }

        protected DAESystemMetadata(string modelName, VarData[][] varData, AliasVarData[] aliasVarData,
                                    Dictionary<string, int> fullVarDictionary, Dictionary<int, double> startValues,
                                    Dictionary<int, int> startValuesInt, Dictionary<int, bool> startValuesBool,
                                    string[] startParameterString)
            : base(modelName, varData, aliasVarData, fullVarDictionary, startValues, startValuesInt,
                   startValuesBool, startParameterString)
        {
        }
    }
}
