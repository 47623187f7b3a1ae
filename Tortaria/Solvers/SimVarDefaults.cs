/*
 * Sets up shared attribute defaults for the four combinations of two flags, and provides helpers
 * that write packed variable indexes and measure arrays, treating null as empty.
 */
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
  internal static class SimVarDefaults
  {
    static SimVarDefaults()
    {
      SimVarAttributes.defaultAtr = new SimVarAttributes(1.0, false, false);
      SimVarAttributes.defaultUseStartAtr = new SimVarAttributes(1.0, true, false);
      SimVarAttributes.defaultAtrFixed = new SimVarAttributes(1.0, false, true);
      SimVarAttributes.defaultUseStartAtrFixed = new SimVarAttributes(1.0, true, true);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int SharedCounter;

    /// <summary>
    /// Writes n packed codes from arr[startIdx], with the kind in the low four bits and the
    /// position above them; for typ 3 and n 2 it stores 3, then 19.
    /// </summary>
    internal static void FillVarIndexes(int[] arr, int typ, int n, int startIdx)
    {
      int last = n - 1;
      if (last >= 0)
        {
          int k = 0;
          do
            {
              arr[startIdx + k] = typ + (k << 4);
              k++;
            }
          while (k != last + 1);
        }
    }

    internal static int SafeLength(VarData[] arr)
    {
      if (arr == null)
        {
          return 0;
        }
      return arr.Length;
    }
  }
}
