namespace HTMLEngine.Core
{
    /// <summary>
    /// Vertical alignment of an element
    /// </summary>
    internal enum VertAlign
    {
        /// <summary>
        /// Vertical placement of an element inside its line.
        /// </summary>
        Top, Middle, Bottom,
    }
}
