using System;

namespace HTMLEngine
{
	/// <summary>
	/// Different levels of log output
	/// </summary>
	public enum HtLogLevel
		{
			/// <summary>
			/// Most detailed debug information
			/// </summary>
			Debug = 0,

			/// <summary>
			/// Information about the rendering phases
			/// </summary>
			Info = 1,

			/// <summary>
			/// Warning, that there might be problem with your HTML code, but the code was handled correctly
			/// </summary>
			Warning = 2,

			/// <summary>
			/// Error, that there is a serious problem with your HTML code
			/// </summary>
			Error = 3
		};

    /// <summary>
    /// Object pool handler
    /// </summary>
    internal delegate void ObjectPoolHandler( PoolableObject obj );



}
