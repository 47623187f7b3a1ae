namespace HTMLEngine.Core
{
    /// <summary>
    /// A universal reader for objects using the Reader as input
    /// </summary>
    internal delegate bool ReaderDelegate(Reader reader);
}
