/*
 * Finds positions in recorded time series and looks up recorded variables by packed index. A
 * series is a chain of segments, each with a start time index and an ascending array of times. The
 * two Locate methods walk the chain to the right segment, binary-search inside it and return an
 * absolute index paired with that segment. Recorded variables sit in buckets chosen by the low
 * four bits of their index. The nested classes carry a store, metadata or cursor into F# sequence
 * operations.
 */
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
    /// Returns the first index whose entry is at least toTime, assuming tarr ascends; tarr[left] is
    /// never read, and the result always comes from right. With times 0,1,2,3, toTime 1.5, left 0
    /// and right 3: mid 2 sets right to 2, mid 1 sets left to 1, then mid equals right and 2 is
    /// returned. If every entry is below toTime, the original right is returned.
    /// </summary>
    internal static int FindUpperIndex(double toTime, double[] tarr, int left, int right)
    {
      while (true)
        {
          // Rounding the midpoint up keeps mid above left, so the range always shrinks and right
          // never moves past an index already known to be at or above toTime.
          int mid = (left + right + 1) / 2;
          if (mid < right)
            {
              if (tarr[mid] < toTime)
                {
                  left = mid;
                  continue;
                }
              else
                {
                  right = mid;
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
    /// Moves forward while the next segment's first time is at or before toTime, then searches up
    /// to the smaller of the array end and lastEndTI made relative to the segment. For
    /// StartTimeIndex 100, lastEndTI 102 and five entries, that bound is 2. The local result is
    /// then turned back into an absolute index.
    /// </summary>
    internal static TimePointer LocatePointerForward(double toTime, int lastEndTI, TimeAlignedValues ts)
    {
      TimeAlignedValues result;
      while (true)
        {
          result = (TimeAlignedValues)ts.next;
          bool nextStartsInRange;
          if (result != null)
            {
              nextStartsInRange = result.ValueArray[0] <= toTime;
            }
          else
            {
              nextStartsInRange = false;
            }
          if (!nextStartsInRange)
            {
              break;
            }
          ts = result;
        }
      double[] valueArray = ts.ValueArray;
      int right;
      int lastArrayIndex = valueArray.Length - 1;
      int lastEndIndex = lastEndTI - ts.StartTimeIndex;
      if (lastArrayIndex < lastEndIndex)
        {
          right = lastArrayIndex;
        }
      else
        {
          right = lastEndIndex;
        }
      int val = TimeSeriesSearch.FindUpperIndex(toTime, valueArray, 0, right);
      int item = ts.StartTimeIndex + val;
      return new TimePointer(item, ts);
    }

    /// <summary>
    /// Copies each record's VarIndex in order; an empty input gives an empty array, and null
    /// throws.
    /// </summary>
    internal static int[] GetVarIndexes(RecordedValues[] array)
    {
      if (array == null)
        {
          throw new ArgumentNullException("array");
        }
      int n = array.Length;
      int[] result = new int[n];
      int last = n - 1;
      if (last >= 0)
        {
          int i = 0;
          do
            {
              result[i] = array[i].VarIndex;
              i++;
            }
          while (i != last + 1);
        }
      return result;
    }

    /// <summary>
    /// The low four bits of vidx pick the bucket, and the bits above give the slot where the record
    /// is expected, matching the packing FillVarIndexes writes; vidx 35 maps to bucket 3, slot 2. A
    /// direct hit returns at once. Otherwise a binary search runs, and an index that is absent
    /// throws.
    /// </summary>
    internal static RecordedValues FindRecordedValues(SimStore x, int vidx)
    {
      RecordedValues[] bucket = x.recordedValues[vidx & 15];
      int slot = vidx >> 4;
      bool found;
      if (slot < bucket.Length)
        {
          found = bucket[slot].VarIndex == vidx;
        }
      else
        {
          found = false;
        }
      if (found)
        {
          return bucket[slot];
        }
      int lo = 0;
      int hi = bucket.Length - 1;
      int foundIndex = -1;
      // The fallback needs the bucket to be sorted by VarIndex ascending. Setting hi to -1 ends
      // the loop on a match.
      while (lo <= hi)
        {
          int mid = lo + ((hi - lo) >> 1);
          if (bucket[mid].VarIndex == vidx)
            {
              foundIndex = mid;
              hi = -1;
            }
          else
            {
              if (bucket[mid].VarIndex < vidx)
                {
                  lo = mid + 1;
                }
              else
                {
                  hi = mid - 1;
                }
            }
        }
      if (foundIndex >= 0)
        {
          return bucket[foundIndex];
        }
      throw new InvalidOperationException("Not able to find given varIndex.");
    }

    /// <summary>
    /// Returns the last index whose entry is at or below t, assuming tarr ascends. The midpoint
    /// rounds down, so tarr[right] is never read, and the loop ends once right is at most one past
    /// left. With times 0,1,2,3, t 1.5, left 0 and right 3: mid 1 sets left to 1, mid 2 sets right
    /// to 2, and 1 is returned.
    /// </summary>
    internal static int FindLowerIndex(double t, double[] tarr, int left, int right)
    {
      while (true)
        {
          int mid = (left + right) / 2;
          if (left < mid)
            {
              if (tarr[mid] <= t)
                {
                  left = mid;
                  continue;
                }
              else
                {
                  right = mid;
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
    /// Walks back until a segment starts at or before t, then searches it up to the same bound
    /// LocatePointerForward uses. If no segment starts that early, the pointer falls on the first
    /// time index of the earliest segment.
    /// </summary>
    internal static TimePointer LocatePointerBackward(double t, int lastEndTI, TimeAlignedValues ts)
    {
      while (true)
        {
          double[] valueArray = ts.ValueArray;
          if (valueArray[0] <= t)
            {
              int lastArrayIndex = valueArray.Length - 1;
              int lastEndIndex = lastEndTI - ts.StartTimeIndex;
              int right;
              if (lastArrayIndex < lastEndIndex)
                {
                  right = lastArrayIndex;
                }
              else
                {
                  right = lastEndIndex;
                }
              int val = TimeSeriesSearch.FindLowerIndex(t, valueArray, 0, right);
              int item = ts.StartTimeIndex + val;
              return new TimePointer(item, ts);
            }
          TimeAlignedValues result = (TimeAlignedValues)ts.previous;
          if (result == null)
            {
              break;
            }
          ts = result;
        }
      return new TimePointer(ts.StartTimeIndex, ts);
    }

    /// <summary>
    /// Wraps the RecordedValues constructor as an F# function, so that a store can be mapped over
    /// index sequences.
    /// </summary>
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

    /// <summary>
    /// Turns a (kind, indexes) pair into that kind with one RecordedValues per index, built in
    /// ascending index order after sorting.
    /// </summary>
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
        int kind = tupledArg.Item1;
        IEnumerable<int> varIndexes = tupledArg.Item2;
        return new Tuple<int, RecordedValues[]>(kind, SeqModule.Map<int, RecordedValues>(new TimeSeriesSearch.RecordedValuesByIndex(Store), SeqModule.Sort<int>(varIndexes)).ToArray<RecordedValues>());
      }
    }

    /// <summary>
    /// Gives the bucket of a packed index, using the same low four bits as FindRecordedValues.
    /// </summary>
    [Serializable]
    internal class VarIndexBucket : FSharpFunc<int, int>
    {
      internal VarIndexBucket()
      {
      }

      public override int Invoke(int vidx)
      {
        return vidx & 15;
      }
    }

    /// <summary>
    /// Maps an alias index through the metadata and drops the sign of the result.
    /// </summary>
    [Serializable]
    internal class AbsoluteAliasIndex : FSharpFunc<int, int>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SystemMetadata metadata;

      internal AbsoluteAliasIndex(SystemMetadata metadata)
      {
        this.metadata = metadata;
      }

      public override int Invoke(int aliasVarIndex)
      {
        return Math.Abs(metadata.GetRecordedAliasVarIndex(aliasVarIndex));
      }
    }

    /// <summary>
    /// True when the low four bits of a packed index equal 11.
    /// </summary>
    [Serializable]
    internal class IsAliasKind : FSharpFunc<int, bool>
    {
      internal IsAliasKind()
      {
      }

      public override bool Invoke(int vidx)
      {
        return (vidx & 15) == 11;
      }
    }

    /// <summary>
    /// Lazy sequence that yields each bucket's variable indexes in bucket order, then
    /// Store.storedAliasedIndexes. State 0 builds the arrays and opens an enumerator, state 2
    /// follows a yielded bucket, state 3 follows the aliased indexes and state 4 is finished.
    /// GenerateNext returns 1 after setting current and 0 when done.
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
            // Bucket indexes are copied into new arrays at this first step; the aliased indexes
            // are read only later, when they are yielded.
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

      /// <summary>
      /// Disposes the bucket enumerator before the final yield, so it is released even though one
      /// more item follows.
      /// </summary>
      private int YieldAliasedIndexes()
      {
        State = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int[]>>(@enum);
        @enum = null;
        State = 3;
        current = Store.storedAliasedIndexes;
        return 1;
      }

      /// <summary>
      /// Forces state 4 and disposes the enumerator if it is still open; a disposal exception is
      /// kept and rethrown once the state is settled.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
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

      /// <summary>
      /// Close has work only while the bucket enumerator is open.
      /// </summary>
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

      /// <summary>
      /// Each fresh enumerator starts at state 0 and so rebuilds the bucket indexes from the store.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<int[]> GetFreshEnumerator()
      {
        return new TimeSeriesSearch.RecordedIndexSequence(Store, null, null, 0, null);
      }
    }

    /// <summary>
    /// Ignores the pointer and returns the value the cursor holds at call time, so the result
    /// depends on earlier calls on the cursor.
    /// </summary>
    [Serializable]
    internal class CursorValueSelector : FSharpFunc<TimePointer, double>
    {
      public ValueCursor Cursor;

      internal CursorValueSelector(ValueCursor cursor)
      {
        this.Cursor = cursor;
      }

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
