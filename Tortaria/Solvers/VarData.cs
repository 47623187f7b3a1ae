using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Name, description and attributes of one model variable.
    /// </summary>
    [Serializable]
    public class VarData
    {
        internal string name;
        internal string comment;
        internal SimVarAttributes attributes;

        public VarData(string name, string comment) : this(name, comment, SimVarAttributes.Default) { }

        public VarData(string name, string comment, SimVarAttributes attributes)
        {
            this.name = name;
            this.comment = comment;
            this.attributes = attributes;
        }
    }

    /// <summary>
    /// A variable that is another one under a second name; a negative target means the negated
    /// variable.
    /// </summary>
    [Serializable]
    public class AliasVarData
    {
        internal string name;
        internal string comment;
        internal int target;

        public AliasVarData(string name, string comment, int target)
        {
            this.name = name;
            this.comment = comment;
            this.target = target;
        }
    }

    [Serializable]
    public class SimVarAttributes
    {
        internal double nominal;
        internal bool useStart;
        internal bool @fixed;

        // The four presets are made by SimVarDefaults' static constructor.
        internal static SimVarAttributes defaultAtr;
        internal static SimVarAttributes defaultUseStartAtr;
        internal static SimVarAttributes defaultAtrFixed;
        internal static SimVarAttributes defaultUseStartAtrFixed;

        static SimVarAttributes()
        {
            // Touching SimVarDefaults runs its static constructor, which fills the presets.
            SimVarDefaults.SharedCounter.GetHashCode();
        }

        public SimVarAttributes(double nominal, bool useStart, bool @fixed)
        {
            this.nominal = nominal;
            this.useStart = useStart;
            this.@fixed = @fixed;
        }

        public static SimVarAttributes Default { get { return defaultAtr; } }
        public static SimVarAttributes DefaultUseStart { get { return defaultUseStartAtr; } }
        public static SimVarAttributes DefaultFixed { get { return defaultAtrFixed; } }
        public static SimVarAttributes DefaultUseStartFixed { get { return defaultUseStartAtrFixed; } }
    }
}
