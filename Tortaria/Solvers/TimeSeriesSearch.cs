using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Tortaria.Solvers
{
  internal static class TimeSeriesSearch
  {
    /// <summary>
    /// Binary search over the closed range left..right, returning the first index whose time is not
    /// below toTime when one exists; if every probed time is below toTime it returns the original
    /// right. Example: tarr {0,1,2,3}, toTime 1.5, left 0, right 3 gives 2.
    /// </summary>
    internal static int FindUpperIndex(double toTime, double[] tarr, int left, int right)
    {
      while (true)
        {
          // Rounding the midpoint up keeps num above left, so the range always shrinks and right
          // never moves past an index already known to be at or above toTime.
          int num = (left + right + 1) / 2;
          if (num < right)
            {
              // A time below toTime can't be the answer, so left moves up to it; right stays the
              // candidate.
              if (tarr[num] < toTime)
                {
                  double num2 = @toTime;
                  double[] array = tarr;
                  int num3 = num;
                  right = right;
                  left = num3;
                  tarr = array;
                  @toTime = num2;
                  continue;
                }
              else
                {
                  double num4 = @toTime;
                  double[] array2 = tarr;
                  int num5 = left;
                  right = num;
                  left = num5;
                  tarr = array2;
                  @toTime = num4;
                  continue;
                }
            }
          else
            {
              break;
            }
        }
      return right;
    }

    /// <summary>
    /// Walks forward through the linked chunks while the next chunk starts at or before toTime,
    /// then searches inside the last such chunk. lastEndTI is a global time index that caps the
    /// search so it never goes past the last filled sample.
    /// </summary>
    internal static TimePointer LocatePointerForward(double toTime, int lastEndTI, TimeAlignedValues ts)
    {
      TimeAlignedValues result;
      while (true)
        {
          result = (TimeAlignedValues)ts.next;
          bool arg40;
          if (result != null)
            {
              // Only the first time of the next chunk is checked, which assumes chunks are in
              // ascending time order.
              arg40 = result.ValueArray[0] <= @toTime;
            }
          else
            {
              arg40 = false;
            }
          if (!arg40)
            {
              break;
            }
          double num = @toTime;
          int num2 = lastEndTI;
          ts = result;
          lastEndTI = num2;
          @toTime = num;
        }
      double[] valueArray = ts.ValueArray;
      double num3 = @toTime;
      double[] arg41 = valueArray;
      double arg31 = @toTime;
      double[] tarr = valueArray;
      int left = 0;
      int num6;
      int num4 = valueArray.Length - 1;
      // Turns the global index into an index inside this chunk; the smaller of this and the array
      // end is the search bound.
      int num5 = lastEndTI - ts.StartTimeIndex;
      if (num4 < num5)
        {
          num6 = num4;
        }
      else
        {
          num6 = num5;
        }
      int right = num6;
      int val = TimeSeriesSearch.FindUpperIndex(arg31, tarr, left, right);
      // Converts the local hit back to a global time index.
      int item = ts.StartTimeIndex + val;
      return new TimePointer(item, ts);
    }

    /// <summary>
    /// Copies each entry's VarIndex in order; an empty array gives an empty result, and a null
    /// array throws.
    /// </summary>
    internal static int[] GetVarIndexes(RecordedValues[] array)
    {
      if (array == null)
        {
          throw new ArgumentNullException("array");
        }
      int num = array.Length;
      int[] array2 = new int[num];
      int num2 = 0;
      int arg_2E_0 = num - 1;
      if (arg_2E_0 >= num2)
        {
          int num3 = num2;
          do
            {
              array2[num3] = array[num3].VarIndex;
              num3++;
            }
          while (num3 != arg_2E_0 + 1);
        }
      return array2;
    }

    /// <summary>
    /// Variables are bucketed by their low 4 bits, and within a bucket the position is expected to
    /// be vidx &gt;&gt; 4. For vidx 37 the bucket is 5 and the expected slot is 2. That slot is
    /// tried first, and a binary search over the bucket is the fallback.
    /// </summary>
    internal static RecordedValues FindRecordedValues(SimStore x, int vidx)
    {
      RecordedValues[] array = x.recordedValues[vidx & 15];
      int num = vidx >> 4;
      bool found;
      if (num < array.Length)
        {
          found = array[num].VarIndex == vidx;
        }
      else
        {
          found = false;
        }
      if (found)
        {
          return array[num];
        }
      int num2 = 0;
      int num3 = array.Length - 1;
      int num4 = -1;
      // The fallback needs the bucket to be sorted by VarIndex ascending. Setting num3 to -1 ends
      // the loop on a match.
      while (num2 <= num3)
        {
          int num5 = num2 + ((num3 - num2) >> 1);
          if (array[num5].VarIndex == vidx)
            {
              num4 = num5;
              num3 = -1;
            }
          else
            {
              if (array[num5].VarIndex < vidx)
                {
                  num2 = num5 + 1;
                }
              else
                {
                  num3 = num5 - 1;
                }
            }
        }
      if (num4 >= 0)
        {
          return array[num4];
        }
      // Reached only when vidx is absent from its bucket.
      throw new InvalidOperationException("Not able to find given varIndex.");
    }

    /// <summary>
    /// Mirror of FindUpperIndex: it returns the last index whose time is not above t. The midpoint
    /// rounds down, so the search stops once left and the midpoint meet, and left is then the
    /// answer.
    /// </summary>
    internal static int FindLowerIndex(double t, double[] tarr, int left, int right)
    {
      while (true)
        {
          int num = (left + right) / 2;
          if (left < num)
            {
              if (tarr[num] <= t)
                {
                  double num2 = t;
                  double[] array = tarr;
                  int num3 = num;
                  right = right;
                  left = num3;
                  tarr = array;
                  t = num2;
                  continue;
                }
              else
                {
                  double num4 = t;
                  double[] array2 = tarr;
                  int num5 = left;
                  right = num;
                  left = num5;
                  tarr = array2;
                  t = num4;
                  continue;
                }
            }
          else
            {
              break;
            }
        }
      return left;
    }

    /// <summary>
    /// Walks backward to the first chunk whose start time is at or before t and searches there. If
    /// no chunk qualifies, the pointer goes to the start of the earliest chunk reached.
    /// </summary>
    internal static TimePointer LocatePointerBackward(double t, int lastEndTI, TimeAlignedValues ts)
    {
      while (true)
        {
          double[] valueArray = ts.ValueArray;
          if (valueArray[0] <= t)
            {
              double arg25 = t;
              double[] tarr = valueArray;
              int arg16_ = 0;
              int right = valueArray.Length - 1;
              int left = lastEndTI - ts.StartTimeIndex;
              int num2;
              if (right < left)
                {
                  num2 = right;
                }
              else
                {
                  num2 = left;
                }
              int val = TimeSeriesSearch.FindLowerIndex(arg25, tarr, arg16_, num2);
              int item = ts.StartTimeIndex + val;
              return new TimePointer(item, ts);
            }
          TimeAlignedValues result = (TimeAlignedValues)ts.previous;
          if (result == null)
            {
              break;
            }
          double num3 = t;
          int num4 = lastEndTI;
          ts = result;
          lastEndTI = num4;
          t = num3;
        }
      return new TimePointer(ts.StartTimeIndex, ts);
    }

    [Serializable]
    internal class RecordedValuesByIndex : FSharpFunc<int, RecordedValues>
    {
      public SimStore Store;

      internal RecordedValuesByIndex(SimStore store)
      {
        this.Store = store;
      }

      public override RecordedValues Invoke(int vi)
      {
        return new RecordedValues(Store, vi);
      }
    }

    [Serializable]
    internal class GroupRecordedValues : FSharpFunc<Tuple<int, IEnumerable<int>>, Tuple<int, RecordedValues[]>>
    {
      public SimStore Store;

      internal GroupRecordedValues(SimStore store)
      {
        this.Store = store;
      }

      public override Tuple<int, RecordedValues[]> Invoke(Tuple<int, IEnumerable<int>> tupledArg)
      {
        int item = tupledArg.Item1;
        IEnumerable<int> item2 = tupledArg.Item2;
        // Indexes are sorted before mapping, so each group's array is ordered by VarIndex.
        // FindRecordedValues relies on that order for its binary search.
        return new Tuple<int, RecordedValues[]>(item, SeqModule.Map<int, RecordedValues>(new TimeSeriesSearch.RecordedValuesByIndex(Store), SeqModule.Sort<int>(item2)).ToArray<RecordedValues>());
      }
    }

    [Serializable]
    internal class VarIndexBucket : FSharpFunc<int, int>
    {
      internal VarIndexBucket()
      {
      }

      /// <summary>
      /// Same low-4-bit bucket key that FindRecordedValues uses.
      /// </summary>
      public override int Invoke(int vidx)
      {
        return vidx & 15;
      }
    }

    [Serializable]
    internal class AbsoluteAliasIndex : FSharpFunc<int, int>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SystemMetadata objectArg;

      internal AbsoluteAliasIndex(SystemMetadata objectArg)
      {
        this.objectArg = objectArg;
      }

      public override int Invoke(int arg00)
      {
        // The absolute value is taken, so a negative alias index gives the same key as its
        // positive form.
        return Math.Abs(objectArg.GetRecordedAliasVarIndex(arg00));
      }
    }

    [Serializable]
    internal class IsAliasKind : FSharpFunc<int, bool>
    {
      internal IsAliasKind()
      {
      }

      public override bool Invoke(int vidx)
      {
        // Kind 11 in the low 4 bits marks an alias.
        return (vidx & 15) == 11;
      }
    }

    /// <summary>
    /// Lazy sequence that yields the VarIndex array of each recorded group in storage order, then
    /// storedAliasedIndexes last. State 0 builds the arrays, 1 and 2 are while groups are being
    /// enumerated, 3 is after the aliases are yielded, and 4 is finished.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class RecordedIndexSequence : GeneratedSequenceBase<int[]>
    {
      public SimStore Store;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int[] GroupIndexes;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<int[]> @enum;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int State;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int[] current;

      public RecordedIndexSequence(SimStore store, int[] groupIndexes, IEnumerator<int[]> @enum, int state, int[] current)
      {
        this.Store = store;
        this.GroupIndexes = groupIndexes;
        this.@enum = @enum;
        this.State = state;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<int[]> next)
      {
        switch (State)
        {
          case 1:
            return YieldAliasedIndexes();
          case 2:
            GroupIndexes = null;
            return MoveToNextGroup();
          case 3:
            State = 4;
            current = null;
            return 0;
          case 4:
            current = null;
            return 0;
          default:
            RecordedValues[][] groups = Store.recordedValues;
            if (groups == null)
            {
              throw new ArgumentNullException("array");
            }
            int[][] array = new int[groups.Length][];
            for (int i = 0; i < groups.Length; i++)
            {
              array[i] = TimeSeriesSearch.GetVarIndexes(groups[i]);
            }
            @enum = ((IEnumerable<int[]>)array).GetEnumerator();
            State = 1;
            return MoveToNextGroup();
        }
      }

      private int MoveToNextGroup()
      {
        if (@enum.MoveNext())
        {
          GroupIndexes = @enum.Current;
          State = 2;
          current = GroupIndexes;
          return 1;
        }
        return YieldAliasedIndexes();
      }

      private int YieldAliasedIndexes()
      {
        // State is set to 4 before Dispose, so a throwing Dispose leaves the sequence finished and
        // Close won't dispose it again.
        State = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int[]>>(@enum);
        @enum = null;
        State = 3;
        current = Store.storedAliasedIndexes;
        return 1;
      }

      public override void Close()
      {
        Exception error = null;
        // The loop ends because every pass sets State to 4. Only the last error is rethrown, after
        // cleanup.
        while (State != 4)
        {
          try
          {
            if (State == 1 || State == 2)
            {
              State = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int[]>>(@enum);
            }
            State = 4;
            current = null;
          }
          catch (Exception e)
          {
            error = e;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      public override bool CheckClose
      {
        get
        {
          switch (State)
          {
            case 1:
            case 2:
              return true;
            default:
              return false;
          }
        }
      }

      public override int[] LastGenerated
      {
        [DebuggerNonUserCode]
        get
        {
          return current;
        }
      }

      [DebuggerNonUserCode]
      public override IEnumerator<int[]> GetFreshEnumerator()
      {
        return new TimeSeriesSearch.RecordedIndexSequence(Store, null, null, 0, null);
      }
    }

    [Serializable]
    internal class CursorValueSelector : FSharpFunc<TimePointer, double>
    {
      public ValueCursor Cursor;

      internal CursorValueSelector(ValueCursor cursor)
      {
        this.Cursor = cursor;
      }

      /// <summary>
      /// The pointer argument is ignored; the value is whatever the cursor holds at the time of the
      /// call.
      /// </summary>
      public override double Invoke(TimePointer _arg1)
      {
        return Cursor.value;
      }
    }

    [Serializable]
    internal class CursorHasValue : FSharpFunc<TimePointer, bool>
    {
      public ValueCursor Cursor;

      internal CursorHasValue(ValueCursor cursor)
      {
        this.Cursor = cursor;
      }

      public override bool Invoke(TimePointer tp)
      {
        return Cursor.tryGetValue(tp);
      }
    }
  }
}
