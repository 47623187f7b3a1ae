using System;

namespace HTMLEngine.Core
{
	/// <summary>
	/// Font style
	/// </summary>
	[Flags]
	internal enum FontStyle
	{
		/// <summary>
		/// Flags: Bold | Italic is valid, Normal means none set.
		/// </summary>
		Normal = 0x00,
		Bold = 0x01,
		Italic = 0x02,
		Underline = 0x04,
		Strike = 0x08
	}

}
