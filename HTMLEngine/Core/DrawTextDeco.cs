using System;

namespace HTMLEngine.Core
{
    /// <summary>
    /// Text font decoration
    /// </summary>
    [Flags]
    internal enum DrawTextDeco
    {
        /// <summary>
        /// Flags: underline and strike can be combined.
        /// </summary>
        None = 0x00,
        Underline = 0x01,
        Strike = 0x02
    }
}
