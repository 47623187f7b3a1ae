using System;
using System.Collections.Generic;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Description of a model's variables. A var index packs the kind (SimVarType) in its low 4 bits
    /// and the slot in the kind's array above them: kind + (slot &lt;&lt; 4). Aliases have kind 11 and
    /// the time has kind 12.
    /// </summary>
    [Serializable]
    public abstract class SystemMetadata
    {
        internal string modelName;
        internal VarData[][] varData;
        internal Dictionary<string, int> allVarDictionary;
        internal AliasVarData[] aliasVarData;
        internal Dictionary<int, double> startValues;
        internal Dictionary<int, int> startValuesInt;
        internal Dictionary<int, bool> startValuesBool;
        internal string[] startParameterString;

        /// <summary>
        /// The alias names join the name lookup here, as kind 11 with their position as the slot.
        /// </summary>
        protected SystemMetadata(string modelName, VarData[][] varData, AliasVarData[] aliasVarData,
                                 Dictionary<string, int> fullVarDictionary, Dictionary<int, double> startValues,
                                 Dictionary<int, int> startValuesInt, Dictionary<int, bool> startValuesBool,
                                 string[] startParameterString)
        {
            this.modelName = modelName;
            this.varData = varData;
            this.aliasVarData = aliasVarData ?? new AliasVarData[0];
            this.allVarDictionary = fullVarDictionary;
            this.startValues = startValues;
            this.startValuesInt = startValuesInt;
            this.startValuesBool = startValuesBool;
            this.startParameterString = startParameterString ?? new string[0];
            for (int i = 0; i < this.aliasVarData.Length; i++)
                allVarDictionary[this.aliasVarData[i].name] = (int)SimVarType.Alias + (i << 4);
        }

        public string ModelName
        {
            get { return modelName; }
        }

        /// <summary>
        /// Name to var index of every non-alias variable; the dictionary is sized to take the
        /// aliasCount aliases the metadata constructor adds.
        /// </summary>
        public static Dictionary<string, int> SetupVariableNamesLookup(VarData[][] varData, int aliasCount)
        {
            int count = aliasCount;
            foreach (VarData[] vs in varData)
                count += SimVarDefaults.SafeLength(vs);
            var dict = new Dictionary<string, int>(count);
            for (int kind = 0; kind < varData.Length; kind++)
            {
                VarData[] vs = varData[kind];
                for (int slot = 0; slot < SimVarDefaults.SafeLength(vs); slot++)
                    dict[vs[slot].name] = kind + (slot << 4);
            }
            return dict;
        }

        public SimVarInfo SimVarInfo(string name)
        {
            return new SimVarInfo(this, allVarDictionary[name]);
        }

        public string GetName(int varIndex)
        {
            int kind = varIndex & 15;
            if (kind == (int)SimVarType.Alias) return aliasVarData[varIndex >> 4].name;
            if (kind == (int)SimVarType.Time) return "time";
            return varData[kind][varIndex >> 4].name;
        }

        /// <summary>
        /// The signed var index an alias stands for: negative when the alias is the negated
        /// variable.
        /// </summary>
        public int GetRecordedAliasVarIndex(int aliasVarIndex)
        {
            return aliasVarData[aliasVarIndex >> 4].target;
        }

        /// <summary>
        /// Resolves an alias to its variable; returns the slot in the kind's array, the kind in
        /// varType and whether the value is negated.
        /// </summary>
        public int GetRecordedIndex(int varIndex, ref SimVarType varType, ref bool isNegated)
        {
            isNegated = false;
            if ((varIndex & 15) == (int)SimVarType.Alias)
            {
                int target = GetRecordedAliasVarIndex(varIndex);
                isNegated = target < 0;
                varIndex = Math.Abs(target);
            }
            varType = (SimVarType)(varIndex & 15);
            return varIndex >> 4;
        }

        public static bool IsBoolTyped(int varIndex)
        {
            int kind = varIndex & 15;
            return kind == (int)SimVarType.AlgebraicBool || kind == (int)SimVarType.ParameterBool;
        }

        /// <summary>
        /// The declared start value; 0 where the model declares none (and for the time).
        /// </summary>
        public double GetStartValue(int varIndex)
        {
            SimVarType t = SimVarType.State;
            bool neg = false;
            int slot = GetRecordedIndex(varIndex, ref t, ref neg);
            int vi = (int)t + (slot << 4);
            double v = 0.0;
            double d; int i; bool b;
            if (startValues.TryGetValue(vi, out d)) v = d;
            else if (startValuesInt.TryGetValue(vi, out i)) v = i;
            else if (startValuesBool.TryGetValue(vi, out b)) v = b ? 1.0 : 0.0;
            if (!neg) return v;
            return IsBoolTyped(vi) ? (v == 0.0 ? 1.0 : 0.0) : -v;
        }

        /// <summary>
        /// Every variable that can be recorded as a double: the kinds below RecordedTypesCnt, then
        /// the aliases.
        /// </summary>
        public int[] GetAllRecordedVarIndexes()
        {
            int n = aliasVarData.Length;
            for (int kind = 0; kind < (int)SimVarType.RecordedTypesCnt; kind++)
                n += SimVarDefaults.SafeLength(varData[kind]);
            int[] result = new int[n];
            int pos = 0;
            for (int kind = 0; kind < (int)SimVarType.RecordedTypesCnt; kind++)
            {
                int len = SimVarDefaults.SafeLength(varData[kind]);
                SimVarDefaults.FillVarIndexes(result, kind, len, pos);
                pos += len;
            }
            SimVarDefaults.FillVarIndexes(result, (int)SimVarType.Alias, aliasVarData.Length, pos);
            return result;
        }
    }
}
