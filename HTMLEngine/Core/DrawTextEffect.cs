namespace HTMLEngine.Core
{
    /// <summary>
    /// Text font effect
    /// </summary>
	internal enum DrawTextEffect
    {
        /// <summary>
        /// Not marked Flags, so one effect at a time.
        /// </summary>
        None = 0x00,
        Shadow = 0x01,
        Outline = 0x02
    }
}
