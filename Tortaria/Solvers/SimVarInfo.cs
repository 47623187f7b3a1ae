using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Handle to one variable of one model's metadata.
    /// </summary>
    [Serializable]
    public struct SimVarInfo
    {
        internal SystemMetadata oz;
        internal int pa;

        public SimVarInfo(SystemMetadata metadata, int varIndex)
        {
            oz = metadata;
            pa = varIndex;
        }

        internal int varIndex { get { return pa; } }

        /// <summary>
        /// The variable's name.
        /// </summary>
        public string abc { get { return oz.GetName(pa); } }

        /// <summary>
        /// A var index is only meaningful within the metadata it came from.
        /// </summary>
        public void EnsureSameMetaData(SystemMetadata metadata)
        {
            if (!object.ReferenceEquals(oz, metadata))
                throw new ArgumentException("The variable '" + (oz == null ? "?" : abc) + "' belongs to another model.", "info");
        }
    }
}
