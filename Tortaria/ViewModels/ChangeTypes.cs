/*
 * Two closed sets of change kinds, one for time point data and one for point sources. Each kind is
 * a shared instance picked by its tag, and the private constructors keep the static properties as
 * the only values. Is tests, equality and hashing read only the tag, and ToString names the case.
 */
namespace Tortaria.ViewModels
{
  using System;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// What changed in a TimePointsData: the data grew at its end, its time range moved (back in
  /// time, or the window start moved), or everything must be read again.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class TimeDataChangeType : IEquatable<TimeDataChangeType>
  {
    public static class Tags
    {
      public const int EndTimeExpanded = 0;
      public const int TimeRangeChanged = 1;
      public const int WholeDataReset = 2;
    }

    /// <summary>
    /// Tags are 0, 1 and 2. The constructor is private, so the three static instances below are the
    /// only values this type can have.
    /// </summary>
    readonly int tag;
    TimeDataChangeType(int tag) { this.tag = tag; }

    public int Tag { get { return tag; } }

    public static TimeDataChangeType EndTimeExpanded { get; } = new TimeDataChangeType(Tags.EndTimeExpanded);
    public static TimeDataChangeType TimeRangeChanged { get; } = new TimeDataChangeType(Tags.TimeRangeChanged);
    public static TimeDataChangeType WholeDataReset { get; } = new TimeDataChangeType(Tags.WholeDataReset);

    public bool IsEndTimeExpanded { get { return tag == Tags.EndTimeExpanded; } }
    public bool IsTimeRangeChanged { get { return tag == Tags.TimeRangeChanged; } }
    public bool IsWholeDataReset { get { return tag == Tags.WholeDataReset; } }

    /// <summary>
    /// Compares tags only; null is never equal.
    /// </summary>
    public bool Equals(TimeDataChangeType other) { return other != null && other.tag == tag; }
    public override bool Equals(object obj) { return Equals(obj as TimeDataChangeType); }
    /// <summary>
    /// The tag is the hash, so equal kinds hash alike.
    /// </summary>
    public override int GetHashCode() { return tag; }
    public override string ToString()
    {
      // Any tag that is neither EndTimeExpanded nor TimeRangeChanged prints as WholeDataReset;
      // with the private constructor, that can only be tag 2.
      return tag == Tags.EndTimeExpanded ? "EndTimeExpanded" : tag == Tags.TimeRangeChanged ? "TimeRangeChanged" : "WholeDataReset";
    }
  }

  /// <summary>
  /// What changed in a PointSource: the point moved, or its visibility changed.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class PointSourceChangeType : IEquatable<PointSourceChangeType>
  {
    public static class Tags
    {
      public const int PointChanged = 0;
      public const int VisibilityChanged = 1;
    }

    /// <summary>
    /// Tags are 0 and 1. The private constructor leaves the two static instances as the only
    /// values.
    /// </summary>
    readonly int tag;
    PointSourceChangeType(int tag) { this.tag = tag; }

    public int Tag { get { return tag; } }

    public static PointSourceChangeType PointChanged { get; } = new PointSourceChangeType(Tags.PointChanged);
    public static PointSourceChangeType VisibilityChanged { get; } = new PointSourceChangeType(Tags.VisibilityChanged);

    public bool IsPointChanged { get { return tag == Tags.PointChanged; } }
    public bool IsVisibilityChanged { get { return tag == Tags.VisibilityChanged; } }

    /// <summary>
    /// Compares tags; null is never equal.
    /// </summary>
    public bool Equals(PointSourceChangeType other) { return other != null && other.tag == tag; }
    public override bool Equals(object obj) { return Equals(obj as PointSourceChangeType); }
    public override int GetHashCode() { return tag; }
    /// <summary>
    /// Any tag other than 0 prints as VisibilityChanged, and tag 1 is the only other value.
    /// </summary>
    public override string ToString() { return tag == Tags.PointChanged ? "PointChanged" : "VisibilityChanged"; }
  }
}
