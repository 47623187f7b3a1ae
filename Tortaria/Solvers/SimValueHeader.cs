using System;

namespace Tortaria.Solvers
{
    public partial class SimValueHeader
    {
        public SimValueHeader(RecordedValues recordedValues)
        {
            this.recordedValues = recordedValues;
        }

        /// <summary>
        /// True for an alias that is the negated variable.
        /// </summary>
        public bool IsNegated
        {
            get
            {
                AliasValueHeader a = this as AliasValueHeader;
                return a != null && a.isNegated;
            }
        }

        /// <summary>
        /// The var index the header was asked for (the alias's own index for an alias).
        /// </summary>
        public int VarIndex
        {
            get
            {
                AliasValueHeader a = this as AliasValueHeader;
                return a != null ? a.varIndex : recordedValues.VarIndex;
            }
        }
    }

    public partial class AliasValueHeader
    {
        public AliasValueHeader(RecordedValues recordedValues, int varIndex, bool isNegated) : base(recordedValues)
        {
            this.varIndex = varIndex;
            this.isNegated = isNegated;
        }
    }
}
