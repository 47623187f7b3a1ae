using System;
using System.Linq;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers
{
    internal static partial class SimStoreImpl
    {
        /// <summary>
        /// The stored var indexes: each recorded group in storage order, then the stored aliases.
        /// </summary>
        internal static int[] getStoredVarIndexes(SimStore sim)
        {
            return new TimeSeriesSearch.RecordedIndexSequence(sim, null, null, 0, null).SelectMany(a => a).ToArray();
        }

        internal partial class SeqValues
        {
            internal SeqValues(ValueSegment first, int afterSealedTI, VSeqSeg? trySameSegOpt)
            {
                this.first = first;
                this.afterSealedTI = afterSealedTI;
                this.trySameSegOpt = trySameSegOpt;
            }
        }
    }
}
