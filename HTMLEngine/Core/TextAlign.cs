namespace HTMLEngine.Core
{
    /// <summary>
    /// Horizontal alignment of a text line
    /// </summary>
    internal enum TextAlign
    {
        /// <summary>
        /// Justify stretches a line to fill the full width.
        /// </summary>
        Left, Right, Center, Justify,
    }
}
