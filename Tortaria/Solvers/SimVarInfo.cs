using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// Handle to one variable of one model's metadata.
    /// </summary>
    [Serializable]
    public struct SimVarInfo
    {
        internal SystemMetadata metadata;
        internal int varIndex;

        public SimVarInfo(SystemMetadata metadata, int varIndex)
        {
            this.metadata = metadata;
            this.varIndex = varIndex;
        }

        /// <summary>
        /// The variable's name.
        /// </summary>
        public string Name { get { return metadata.GetName(varIndex); } }

        /// <summary>
        /// A var index is only meaningful within the metadata it came from.
        /// </summary>
        public void EnsureSameMetaData(SystemMetadata metadata)
        {
            if (!object.ReferenceEquals(this.metadata, metadata))
                throw new ArgumentException("The variable '" + (this.metadata == null ? "?" : Name) + "' belongs to another model.", "info");
        }
    }
}
