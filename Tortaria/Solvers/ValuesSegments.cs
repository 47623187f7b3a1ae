/*
 * Declares two serializable ValueSegment subclasses: one stores a single double, the other a
 * double array plus an integer index.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Tortaria.Solvers;

namespace Tortaria.Solvers
{
	[Serializable]
	[AllowNullLiteral]
	public partial class SameValue : ValueSegment
	{
		internal double value;
	}

	[Serializable]
	[AllowNullLiteral]
	public partial class TimeAlignedValues : ValueSegment
	{
		internal double[] valueArray;
		internal int startArrayIndex;
	}			
}
