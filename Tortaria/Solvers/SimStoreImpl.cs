/*
 * Reads recorded simulation values as paired (x, y) points over a span of time indices.
 * getSeqValues turns one variable's recorded history into a SeqValues sequence and an upper bound
 * on its point count. The sequence is a run of linked ValueSegment objects cut at a sealed time
 * index, optionally followed by one trailing constant-value segment. readPointsXY walks two such
 * sequences in lockstep through their SeqValuesEnumerator structs, merging segment boundaries into
 * a point array, and then negates or inverts each axis as its header requires. readAllPoints and
 * readPointsByTime pick the time range, either the whole time line or a pair of real times, and
 * delegate to readPointsXY.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Diagnostics;
using Tortaria.Common;
namespace Tortaria.Solvers {
  [CompilationMapping(SourceConstructFlags.Module)]
  internal static partial class SimStoreImpl {
    /// <summary>
    /// Walks backward through previous links from seg until it finds a segment starting at or
    /// before fromTimeIndex. If the head of the list still starts after fromTimeIndex, the head is
    /// returned when it starts before afterSealedTI, and null otherwise. Example: with segments
    /// starting at 10, 20 and 30, fromTimeIndex 25 gives the segment at 20. fromTimeIndex 5 gives
    /// the one at 10 if afterSealedTI is 40, but null if afterSealedTI is 8.
    /// </summary>
    internal static ValueSegment FindSegmentAtOrBefore(int fromTimeIndex, int afterSealedTI, ValueSegment seg) {
      while (true) {
        if (fromTimeIndex >= seg.StartTimeIndex) {
          return (seg);
        }
        else {
          ValueSegment prev = seg.previous;
          if (prev != null) {
            seg = prev;
          }
          else {
            // No segment covers fromTimeIndex, so the head is usable only if part of it lies below
            // the sealed limit; the caller then starts reading later than asked.
            if (seg.StartTimeIndex >= afterSealedTI) {
              return (null);
            }
            else {
              return (seg);
            }
          }
        }
      }
    }
    /// <summary>
    /// Builds the sequence of h's values for the inclusive range fromTimeIndex..toTimeIndex and
    /// returns the first time index actually covered, an upper bound on the point count, and the
    /// sequence. Recorded segments are read up to a sealed index, and the tail constant value, if h
    /// has one, stands for everything after it. A constant run spanning more than one index counts
    /// as two points (its start and its end); a run of one index counts as one.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static Tuple<int,int,SeqValues> getSeqValues(RecordedValues h, int fromTimeIndex, int toTimeIndex) {
      if (fromTimeIndex > toTimeIndex) {
        throw (new ArgumentException("getSeqValues: fromTp <= toTp does not hold.", "fromTp, toTp"));
      }
      else {
        double sameValue = 0d;
        // Gives the time index where h's trailing constant-value run starts, or -1 when there is
        // none, and writes that value into sameValue.
        int sameValueStartTI = h.TryReadTailSameValue(ref sameValue);
        ValueSegment lastSeg = h.last;
        // Segments are read only below sealedTI. Example: a tail run from index 30 with
        // toTimeIndex 40 gives sealedTI 30. With no run, or a run starting at 50, sealedTI is 41,
        // one past the range, so no tail is added.
        int sealedTI =
        ((sameValueStartTI != -1) && (sameValueStartTI <= toTimeIndex)) ?
        sameValueStartTI : (toTimeIndex + 1);
        // sealedTI can be at or below fromTimeIndex only when a tail run exists, so here the whole
        // range lies inside that run and the constant segment alone is returned, ending one past
        // toTimeIndex.
        if (sealedTI <= fromTimeIndex) {
          return (new Tuple<int,int,SeqValues>(fromTimeIndex, ((fromTimeIndex < toTimeIndex) ? 2 : 1), new SeqValues(null, 0, new VSeqSeg(new SameValue(sameValueStartTI, null, sameValue), toTimeIndex + 1))));
        }
        else {
          // seg0 is null when there are no segments at all, or when none starts before sealedTI.
          ValueSegment seg0 = ((lastSeg != null) ? FindSegmentAtOrBefore(fromTimeIndex, sealedTI, lastSeg) : null);
          if (seg0 == null) {
            // Only the tail run remains, so the reported start moves forward to where the run
            // begins.
            if (sameValueStartTI != -1) {
              int resultStartTI = sameValueStartTI;
              return (new Tuple<int,int,SeqValues>(resultStartTI, ((sameValueStartTI < toTimeIndex) ? 2 : 1), new SeqValues(null, 0, new VSeqSeg(new SameValue(sameValueStartTI, null, sameValue), toTimeIndex + 1))));
            }
            else {
              // Nothing is recorded in range, so the result starts one past toTimeIndex, has zero
              // points and holds an empty sequence.
              return (new Tuple<int,int,SeqValues>(toTimeIndex + 1, 0, new SeqValues(null, 0, null)));
            }
          }
          else {
            // Finds the last segment that still starts below sealedTI; the point count runs from
            // seg0 through this one.
            ValueSegment last = seg0;
            while (true) {
              if ((last.next != null) && (last.next.StartTimeIndex < sealedTI)) {
                last = last.next;
              }
              else {
                break;
              }
            }
            int startTimeIndex =
            (fromTimeIndex < seg0.StartTimeIndex) ?
            seg0.StartTimeIndex :
            fromTimeIndex;
            // Only time-aligned segments hold one value per time index, so only for them does a
            // later start skip values inside seg0.
            int fromArrayIndexP =
            (seg0 is TimeAlignedValues) ?
            startTimeIndex - seg0.StartTimeIndex : 0;
            // StartValueIndex counts values from the start of the history, so the difference spans
            // the segments from seg0 up to last, and CountValues adds the values of last that lie
            // before sealedTI. Example: seg0 is time-aligned at index 10 with value index 0,
            // fromTimeIndex is 13, and last sits at value index 50 with 5 values before sealedTI.
            // The count is 50 - (0 + 3) + 5 = 52.
            int resultCount = last.StartValueIndex -
            (seg0.StartValueIndex + fromArrayIndexP) +
            last.CountValues(sealedTI);
            // Tail points: two when the run starts before toTimeIndex (start and end), one when it
            // starts exactly there, and none when sealedTI is one past the range.
            int nextCount =
            (sealedTI < toTimeIndex) ? 2 :
            (sealedTI == toTimeIndex) ? 1 : 0;
            // sealedTI can be at or below toTimeIndex only when a tail run exists, so a positive
            // nextCount implies sameValueStartTI is set; the throw guards that rule.
            VSeqSeg? sameSegOpt = 
            (nextCount > 0) ?
            (sameValueStartTI == -1) ?
            throw (new InvalidOperationException("getSeqValues: expected Some SameValues.")) :
            (VSeqSeg?) new VSeqSeg(new SameValue(sameValueStartTI, null, sameValue), toTimeIndex + 1)
            : null;
            return (new Tuple<int,int,SeqValues>(startTimeIndex, resultCount + nextCount, new SeqValues(seg0, sealedTI, sameSegOpt)));
          }
        }
      }
    }
    /// <summary>
    /// Pairs the values of hx and hy over fromTp..toTp into points. Both histories are read with
    /// getSeqValues, and the two sequences are aligned to their later common start. Segment pairs
    /// are then consumed together, each step covering the time indices up to the nearer of the two
    /// segment ends. Returns the point array and the number of entries actually written; the array
    /// may be longer than that count.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    internal static Tuple<SimPoint[],int> readPointsXY(SimValueHeader hx, SimValueHeader hy, TimePointer fromTp, TimePointer toTp) {
      Tuple<int,int,SeqValues> seqX = getSeqValues(hx.recordedValues, fromTp.TimeIndex, toTp.TimeIndex);
      int fromTimeX = seqX.Item1;
      int countX = seqX.Item2;
      SeqValues vXs = seqX.Item3;
      Tuple<int,int,SeqValues> seqY = getSeqValues(hy.recordedValues, fromTp.TimeIndex, toTp.TimeIndex);
      int fromTimeY = seqY.Item1;
      int countY = seqY.Item2;
      SeqValues vYs = seqY.Item3;
      // The enumerators are mutable structs held in locals, so MoveNext advances these very copies
      // and current is read straight from them. Copying one would give a second, independent
      // position.
      SeqValuesEnumerator enumX = vXs.GetEnumerator();
      try {
        SeqValuesEnumerator enumY = vYs.GetEnumerator();
        try {
          bool movedX = enumX.MoveNext();
          bool movedY = enumY.MoveNext();
          // Starts at the earlier of the two first covered indices, then advances whichever side
          // started earlier until it reaches the later start.
          int fromTimeIndex = ((fromTimeX < fromTimeY) ? fromTimeX : fromTimeY);
          while (true) {
            // While X is behind Y's start, this skips X segments that end at or before fromTimeY;
            // once the current X segment reaches past fromTimeY, both sides resume from fromTimeY.
            // Example: X starts at 5 with segments ending at 12 and 20, and Y starts at 15. The
            // first X segment is skipped and the second covers 15, so fromTimeIndex becomes 15.
            if (movedX && (fromTimeIndex < fromTimeY)) {
              VSeqSeg sseg = enumX.current;
              int afterTI = sseg.AfterTimeIndex;
              if (fromTimeY < afterTI) {
                fromTimeIndex = fromTimeY;
                break;
              }
              else {
                fromTimeIndex = afterTI;
                movedX = enumX.MoveNext();
              }
            }
            else {
              break;
            }
          }
          // Same alignment with the roles swapped, for when Y started earlier.
          while (true) {
            if (movedY && (fromTimeIndex < fromTimeX)) {
              VSeqSeg sseg = enumY.current;
              int afterTI = sseg.AfterTimeIndex;
              if (fromTimeX < afterTI) {
                fromTimeIndex = fromTimeX;
                break;
              }
              else {
                fromTimeIndex = afterTI;
                movedY = enumY.MoveNext();
              }
            }
            else {
              break;
            }
          }
          // Consistency check: if both sides still have segments, the aligned start must equal the
          // later of the two start indices; otherwise the debugger is signalled.
          if (!(movedX && movedY) || ((fromTimeIndex == ((fromTimeX < fromTimeY) ? fromTimeY : fromTimeX)))) {
          }
          else {
            Debugger.Break();
          }
          // When hx.VarIndex is 12 the xIsTime path is taken: the array is sized from Y alone, and
          // constant Y runs are written as at most two points.
          bool xIsTime = (hx.VarIndex == 12);
          // Capacity is countY in the xIsTime case, and otherwise the combined bound capped by the
          // number of indices left. Example: countX 52, countY 3, fromTimeIndex 10 and toTp index
          // 40 give Math.Min(55, 31) = 31.
          SimPoint[] result = ArrayModule.ZeroCreate<SimPoint>((
          xIsTime ?
          countY :
          Math.Min(countX + countY, toTp.TimeIndex - fromTimeIndex + 1)));
          int resultPos = 0;
          while (true) {
            // Each pass handles one pair of current segments up to nextAfterTI, the nearer of
            // their exclusive ends. The loop stops as soon as either side is exhausted.
            if (movedX && movedY) {
              VSeqSeg sseg = enumX.current;
              int afterTIX = sseg.AfterTimeIndex;
              sseg = enumY.current;
              int afterTIY = sseg.AfterTimeIndex;
              int nextAfterTI = Math.Min(afterTIX, afterTIY);
              sseg = enumX.current;
              ValueSegment segX = sseg.Segment;
              if (segX is TimeAlignedValues) {
                TimeAlignedValues tavX = (TimeAlignedValues) segX;
                sseg = enumY.current;
                ValueSegment segY = sseg.Segment;
                if (segY is TimeAlignedValues) {
                  TimeAlignedValues tavY = (TimeAlignedValues) segY;
                  // An array position is the segment's StartArrayIndex plus how far fromTimeIndex
                  // lies inside the segment; one point is written per time index.
                  int posX = tavX.StartArrayIndex + (fromTimeIndex - tavX.StartTimeIndex);
                  double[] arrX = tavX.ValueArray;
                  int posY = tavY.StartArrayIndex + (fromTimeIndex - tavY.StartTimeIndex);
                  double[] arrY = tavY.ValueArray;
                  while (fromTimeIndex < nextAfterTI) {
                    result[resultPos] = new SimPoint(arrX[posX],arrY[posY]);
                    resultPos = resultPos + 1;
                    posX = posX + 1;
                    posY = posY + 1;
                    fromTimeIndex = fromTimeIndex + 1;
                  }
                }
                else if (segY is SameValue) {
                  SameValue cval = (SameValue) segY;
                  double vy = cval.Value;
                  int posX = tavX.StartArrayIndex + (fromTimeIndex - tavX.StartTimeIndex);
                  double[] arrX = tavX.ValueArray;
                  // A constant Y run is reduced to its endpoints: one point at fromTimeIndex and,
                  // if the run covers more indices, one at afterTIY - 1, with X read at that
                  // index. The X enumerator first moves over any segments ending before afterTIY,
                  // so that its current segment contains afterTIY - 1. Example: fromTimeIndex 20
                  // and afterTIY 31 give points at indices 20 and 30.
                  if (xIsTime) {
                    result[resultPos] = new SimPoint(arrX[posX],vy);
                    resultPos = resultPos + 1;
                    while (true) {
                      if (movedX && (enumX.current.AfterTimeIndex < afterTIY)) {
                        movedX = enumX.MoveNext();
                      }
                      else {
                        break;
                      }
                    }
                    // X must still have a segment covering the end of the Y run; otherwise the
                    // debugger is signalled.
                    if (!movedX) {
                      Debugger.Break();
                    }
                    // afterTIX is refreshed so that the advance check below compares against the
                    // segment X now stands on.
                    afterTIX = enumX.current.AfterTimeIndex;
                    if (afterTIY - 1 - fromTimeIndex > 0) {
                      ValueSegment lastSegX = enumX.current.Segment;
                      if (lastSegX is TimeAlignedValues) {
                        TimeAlignedValues lastTavX = (TimeAlignedValues) lastSegX;
                        result[resultPos] = new SimPoint(lastTavX.ValueArray[lastTavX.StartArrayIndex + (afterTIY - 1 - lastTavX.StartTimeIndex)],vy);
                        resultPos = resultPos + 1;
                      }
                      else if (lastSegX is SameValue) {
                        result[resultPos] = new SimPoint(((SameValue) lastSegX).Value,vy);
                        resultPos = resultPos + 1;
                      }
                      else {
                        throw (new InvalidOperationException("readPointsXY: unexpected ValueSegment type in the TimeLine"));
                      }
                    }
                    // The whole Y run is consumed, so both markers move to its end regardless of
                    // where X's segments break.
                    nextAfterTI = afterTIY;
                    fromTimeIndex = afterTIY;
                  }
                  else {
                    // Outside the xIsTime case, a constant Y is repeated at every index while X
                    // varies.
                    while (fromTimeIndex < nextAfterTI) {
                      result[resultPos] = new SimPoint(arrX[posX],vy);
                      resultPos = resultPos + 1;
                      posX = posX + 1;
                      fromTimeIndex = fromTimeIndex + 1;
                    }
                  }
                }
                else {
                  throw (new InvalidOperationException("readPointsXY: unexpected ValueSegment type (eY.1)"));
                }
              }
              else if (segX is SameValue) {
                SameValue cval = (SameValue) segX;
                sseg = enumY.current;
                ValueSegment segY = sseg.Segment;
                if (segY is TimeAlignedValues) {
                  TimeAlignedValues tavY = (TimeAlignedValues) segY;
                  double vx = cval.Value;
                  int posY = tavY.StartArrayIndex + (fromTimeIndex - tavY.StartTimeIndex);
                  double[] arrY = tavY.ValueArray;
                  while (fromTimeIndex < nextAfterTI) {
                    result[resultPos] = new SimPoint(vx,arrY[posY]);
                    resultPos = resultPos + 1;
                    posY = posY + 1;
                    fromTimeIndex = fromTimeIndex + 1;
                  }
                }
                else if (segY is SameValue) {
                  // Both sides are constant, so a single point stands for every index up to
                  // nextAfterTI.
                  SameValue cval1 = (SameValue) segY;
                  double vy = cval1.Value;
                  result[resultPos] = new SimPoint(cval.Value,vy);
                  resultPos = resultPos + 1;
                  fromTimeIndex = nextAfterTI;
                }
                else {
                  throw (new InvalidOperationException("readPointsXY: unexpected ValueSegment type (eY.2)"));
                }
              }
              else {
                throw (new InvalidOperationException("readPointsXY: unexpected ValueSegment type (eX)"));
              }
              // Every branch must have moved fromTimeIndex exactly to nextAfterTI; otherwise the
              // debugger is signalled.
              if (!(fromTimeIndex == nextAfterTI)) {
                Debugger.Break();
              }
              else {
              }
              // A side advances only when its segment ended at fromTimeIndex, and the other side
              // keeps its segment for the next pass. If both end there, both advance.
              if (fromTimeIndex == afterTIX) {
                movedX = enumX.MoveNext();
              }
              else {
              }
              if (!(fromTimeIndex == afterTIY)) {
              }
              else {
                movedY = enumY.MoveNext();
              }
            }
            else {
              break;
            }
          }
          // Both sequences should run out together, since each one that has values ends one past
          // toTimeIndex.
          if (!movedX && !movedY) {
          }
          else {
            Debugger.Break();
          }
          // Negated axes are changed in place, over the written entries only. A variable that
          // IsBoolTyped reports as bool maps 0 to 1 and any other value to 0; any other variable
          // has its sign flipped. Example: x values 0, 1, 2.5 become 1, 0, 0 if bool-typed, and x
          // values 1, 2.5 become -1, -2.5 otherwise.
          if (hx.IsNegated) {
            if (hy.IsNegated) {
              if (SystemMetadata.IsBoolTyped(hx.recordedValues.VarIndex)) {
                if (SystemMetadata.IsBoolTyped(hy.recordedValues.VarIndex)) {
                  int lastIndex = (resultPos - 1);
                  if (lastIndex >= 0) {
                    // The first entry is handled before the loop, and the loop runs until idx
                    // reaches lastIndex, so each entry 0 through resultPos - 1 is visited once. A
                    // lastIndex below zero skips the block when the result is empty.
                    int nextIndex = 0;
                    int idx = nextIndex;
                    double tmp1 = result[idx].x;
                    result[idx].x = ((tmp1 == 0d) ? 1d : 0d);
                    double tmp0 = result[idx].y;
                    result[idx].y = ((tmp0 == 0d) ? 1d : 0d);
                    nextIndex = nextIndex + 1;
                    while (idx != lastIndex) {
                      idx = nextIndex;
                      double tmp11 = result[idx].x;
                      result[idx].x = ((tmp11 == 0d) ? 1d : 0d);
                      double tmp01 = result[idx].y;
                      result[idx].y = ((tmp01 == 0d) ? 1d : 0d);
                      nextIndex = nextIndex + 1;
                    }
                  }
                }
                else {
                  int lastIndex = (resultPos - 1);
                  if (lastIndex >= 0) {
                    int nextIndex = 0;
                    int idx = nextIndex;
                    double tmp11 = result[idx].x;
                    result[idx].x = ((tmp11 == 0d) ? 1d : 0d);
                    double tmp01 = result[idx].y;
                    result[idx].y = -tmp01;
                    nextIndex = nextIndex + 1;
                    while (idx != lastIndex) {
                      idx = nextIndex;
                      double tmp12 = result[idx].x;
                      result[idx].x = ((tmp12 == 0d) ? 1d : 0d);
                      double tmp02 = result[idx].y;
                      result[idx].y = -tmp02;
                      nextIndex = nextIndex + 1;
                    }
                  }                    
                }
              }
              else if (SystemMetadata.IsBoolTyped(hy.recordedValues.VarIndex)) {
                {
                  int lastIndex = (resultPos - 1);
                  if (lastIndex >= 0) {
                    int nextIndex = 0;
                    int idx = nextIndex;
                    double tmp12 = result[idx].x;
                    result[idx].x = -tmp12;
                    double tmp02 = result[idx].y;
                    result[idx].y = ((tmp02 == 0d) ? 1d : 0d);
                    nextIndex = nextIndex + 1;
                    while (idx != lastIndex) {
                      idx = nextIndex;
                      double tmp13 = result[idx].x;
                      result[idx].x = -tmp13;
                      double tmp03 = result[idx].y;
                      result[idx].y = ((tmp03 == 0d) ? 1d : 0d);
                      nextIndex = nextIndex + 1;
                    }
                  }
                }
              }
              else {
                int lastIndex = (resultPos - 1);
                if (lastIndex >= 0) {
                  int nextIndex = 0;
                  int idx = nextIndex;
                  double tmp13 = result[idx].x;
                  result[idx].x = -tmp13;
                  double tmp03 = result[idx].y;
                  result[idx].y = -tmp03;
                  nextIndex = nextIndex + 1;
                  while (idx != lastIndex) {
                    idx = nextIndex;
                    double tmp14 = result[idx].x;
                    result[idx].x = -tmp14;
                    double tmp04 = result[idx].y;
                    result[idx].y = -tmp04;
                    nextIndex = nextIndex + 1;
                  }
                }
              }
            }
            else if (SystemMetadata.IsBoolTyped(hx.recordedValues.VarIndex)) {
              int lastIndex = (resultPos - 1);
              if (lastIndex >= 0) {
                int nextIndex = 0;
                int idx = nextIndex;
                double tmp14 = result[idx].x;
                result[idx].x = ((tmp14 == 0d) ? 1d : 0d);
                nextIndex = nextIndex + 1;
                while (idx != lastIndex) {
                  idx = nextIndex;
                  double tmp15 = result[idx].x;
                  result[idx].x = ((tmp15 == 0d) ? 1d : 0d);
                  nextIndex = nextIndex + 1;
                }
              }
            }
            else {
              int lastIndex = (resultPos - 1);
              if (lastIndex >= 0) {
                int nextIndex = 0;
                int idx = nextIndex;
                result[idx].x = -result[idx].x;
                nextIndex = nextIndex + 1;
                while (idx != lastIndex) {
                  idx = nextIndex;
                  result[idx].x = -result[idx].x;
                  nextIndex = nextIndex + 1;
                }
              }
            }
          }
          else if (hy.IsNegated) {
            if (SystemMetadata.IsBoolTyped(hy.recordedValues.VarIndex)) {
              int lastIndex = (resultPos - 1);
              if (lastIndex >= 0) {
                int nextIndex = 0;
                int idx = nextIndex;
                double tmp15 = result[idx].y;
                result[idx].y = ((tmp15 == 0d) ? 1d : 0d);
                nextIndex = nextIndex + 1;
                while (idx != lastIndex) {
                  idx = nextIndex;
                  double tmp16 = result[idx].y;
                  result[idx].y = ((tmp16 == 0d) ? 1d : 0d);
                  nextIndex = nextIndex + 1;
                }
              }
            }
            else {
              int lastIndex = (resultPos - 1);
              if (lastIndex >= 0) {
                int nextIndex = 0;
                int idx = nextIndex;
                result[idx].y = -result[idx].y;
                nextIndex = nextIndex + 1;
                while (idx != lastIndex) {
                  idx = nextIndex;
                  result[idx].y = -result[idx].y;
                  nextIndex = nextIndex + 1;
                }
              }
            }
          }
          // resultPos, not the array length, tells the caller how many points are valid.
          return (new Tuple<SimPoint[],int>(result, resultPos));
        }
        finally {
          ((IDisposable) enumY).Dispose();
        }
      }
      finally {
        ((IDisposable) enumX).Dispose();
      }
    }
    /// <summary>
    /// Plots h against the time line's own header over the whole time line, from its start pointer
    /// to the current simulation pointer. An empty time line yields no points.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static Tuple<SimPoint[],int> readAllPoints(SimValueHeader h, SimStore sim) {
      AppendableList<ValueSegment> tl = sim.timeLine;
      int isEmpty = 
      (tl.first != null) ? 0 : 1;
      if (isEmpty != 0) {
        return (new Tuple<SimPoint[],int>(new SimPoint[] { }, 0));
      }
      else {
        return (readPointsXY(sim.timeLineSimValueHeader, h, sim.timeLine.StartTimePointer, sim.timeLine.SimulationTimePointer));
      }
    }
    /// <summary>
    /// Converts the real-time range to a pair of time pointers via FindTimeInterval. If no interval
    /// is found it returns an empty result; otherwise it reads hx against hy over that interval.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    internal static Tuple<SimPoint[],int> readPointsByTime(SimStore sim, SimValueHeader hx, SimValueHeader hy, double fromTime, double toTime) {
      FSharpOption<Tuple<TimePointer, TimePointer>> interval = sim.timeLine.FindTimeInterval(fromTime, toTime);
      return (FSharpOption<Tuple<TimePointer, TimePointer>>.get_IsNone(interval) ?
      new Tuple<SimPoint[],int>(new SimPoint[] { }, 0) :
      readPointsXY(hx, hy, interval.Value.Item1, interval.Value.Item2));
    }
  /// <summary>
  /// One element of a SeqValues sequence: a segment together with the exclusive time index where
  /// its part of the sequence ends. That end is the next segment's start, the sealed limit, or one
  /// past the requested range for the tail constant.
  /// </summary>
  [Serializable]
  [NoEquality]
  [NoComparison]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal struct VSeqSeg {
    internal ValueSegment segmentRef;
    internal int afterTimeIdx;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    internal ValueSegment Segment { get { return segmentRef; } }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    internal int AfterTimeIndex { get { return afterTimeIdx; } }
    public VSeqSeg(ValueSegment seg, int afterTI) {
      segmentRef = seg;
      afterTimeIdx = afterTI;
    }
  }
  /// <summary>
  /// Enumerates a segment chain and then the optional tail segment. State 0 yields linked segments,
  /// state 1 yields the tail if there is one, and state 2 is finished. A null first segment starts
  /// in state 1, so only the tail is produced.
  /// </summary>
  [Serializable]
  [NoEquality]
  [NoComparison]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal struct SeqValuesEnumerator : IEnumerator<VSeqSeg>
  {
    internal ValueSegment currentSegment;
    internal int state;
    [DefaultValue(false)]
    internal VSeqSeg current;
    internal int afterSealedLimit;
    internal VSeqSeg? trySameSegmentOpt;
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    internal int afterSealedTI { get { return afterSealedLimit; } }
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    internal VSeqSeg? trySameSegOpt { get { return trySameSegmentOpt; } }
    public SeqValuesEnumerator(ValueSegment first, int afterSealedTI, VSeqSeg? trySameSegOpt) {
      this.currentSegment = first;
      this.state = ((first != null) ? 0 : 1);
      this.current = default(VSeqSeg);
      afterSealedLimit = afterSealedTI;
      trySameSegmentOpt = trySameSegOpt;
    }
    /// <summary>
    /// In state 0, each segment ends at its successor's start while that successor starts below the
    /// limit. Otherwise the current segment is cut at afterSealedLimit and is the last one taken
    /// from the chain. Example: segments at 10, 20 and 30 with limit 25 yield (10, 20), then (20,
    /// 25).
    /// </summary>
    internal bool MoveNext() {
      switch (state) {
        case 0:
          ValueSegment next = currentSegment.next;
          if ((next != null) && (next.StartTimeIndex < afterSealedLimit)) {
            current = new VSeqSeg(currentSegment, next.StartTimeIndex);
            currentSegment = next;
            return (true);
          }
          else {
            current = new VSeqSeg(currentSegment, afterSealedLimit);
            state = 1;
            return (true);
          }
        // After the chain, the tail is yielded once if present. Either way the state moves to 2,
        // so every later call returns false.
        case 1:
          state = 2;
          if (!trySameSegmentOpt.HasValue) {
            return (false);
          }
          else {
            current = trySameSegmentOpt.Value;
            return (true);
          }
        default:
          return (false);
      }
    }
    internal VSeqSeg Current { get { return current; } }
    bool System.Collections.IEnumerator.MoveNext() {
      return (MoveNext());
    }
    VSeqSeg IEnumerator<VSeqSeg>.Current { get { return current; } }
    void System.IDisposable.Dispose() {

    }
    object System.Collections.IEnumerator.Current { get { return (object) current; } }
    /// <summary>
    /// Reset throws NotSupportedException; a fresh enumerator has to come from SeqValues instead.
    /// </summary>
    void System.Collections.IEnumerator.Reset() {
      NotSupportedException ex = new NotSupportedException();
      throw ex;
    }
  }
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  internal partial class SeqValues : IEnumerable<VSeqSeg>
  {
    /// <summary>
    /// Optional constant segment yielded after the chain.
    /// </summary>
    internal VSeqSeg? trySameSegOpt;
    internal ValueSegment first;
    /// <summary>
    /// Exclusive time limit: chain segments starting at or beyond it are not yielded.
    /// </summary>
    internal int afterSealedTI;
    /// <summary>
    /// Each call builds a fresh enumerator from the stored fields, so the sequence can be walked
    /// from its start any number of times.
    /// </summary>
    internal SeqValuesEnumerator GetEnumerator() {
      return (new SeqValuesEnumerator(this.first, this.afterSealedTI, this.trySameSegOpt));
    }
    /// <summary>
    /// The interface versions box the struct enumerator; the typed GetEnumerator above avoids that.
    /// </summary>
    IEnumerator<VSeqSeg> IEnumerable<VSeqSeg>.GetEnumerator() { return (IEnumerator<VSeqSeg>) new SeqValuesEnumerator(this.first, this.afterSealedTI, this.trySameSegOpt); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return (System.Collections.IEnumerator) new SeqValuesEnumerator(this.first, this.afterSealedTI, this.trySameSegOpt); }
  }
  }
}
