/*
 * Represents a pause reason as an integer tag, with one shared instance per case, so callers read
 * a case from the static properties and test it through Tag or the Is properties. Equality and
 * hashing look only at the tag. Two instances with the same tag therefore compare equal even if
 * the internal constructor built them separately. The FSharp.Core attributes mark the class as a
 * sum type and each property as one of its cases.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Why a simulation paused: it reached its stop time, or Pause was called while it ran.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SimulationPausedReason : IEquatable<SimulationPausedReason>, IStructuralEquatable
    {
        /// <summary>
        /// These constants equal the values stored in _tag and returned by Tag, so they can serve
        /// as switch labels on Tag.
        /// </summary>
        public static class Tags
        {
            public const int StopTimeReached = 0;
            public const int PauseRequested = 1;
        }

        internal readonly int _tag;

        internal SimulationPausedReason(int tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// The case properties return these cached instances, so each read of a case yields the
        /// same reference.
        /// </summary>
        internal static readonly SimulationPausedReason _unique_StopTimeReached = new SimulationPausedReason(0);
        internal static readonly SimulationPausedReason _unique_PauseRequested = new SimulationPausedReason(1);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static SimulationPausedReason StopTimeReached => _unique_StopTimeReached;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SimulationPausedReason PauseRequested => _unique_PauseRequested;

        public int Tag => _tag;

        public bool IsStopTimeReached => _tag == 0;
        public bool IsPauseRequested => _tag == 1;

        /// <summary>
        /// Any tag other than 0 prints as "PauseRequested".
        /// </summary>
        public override string ToString() => _tag == 0 ? "StopTimeReached" : "PauseRequested";

        public bool Equals(SimulationPausedReason obj) => obj is not null && _tag == obj._tag;

        public override bool Equals(object obj) => Equals(obj as SimulationPausedReason);

        /// <summary>
        /// The comparer is ignored, and any object that is not a SimulationPausedReason, or is
        /// null, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SimulationPausedReason);

        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;
    }
}
