/*
 * Holds the property-change event fields of NotifyBase, and declares PointSource, an abstract
 * point with a visibility flag that reports its changes as an observable of change kinds.
 */
namespace Tortaria.ViewModels
{
  using System;
  using System.ComponentModel;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Control;
  using Tortaria.Common;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class NotifyBase : INotifyPropertyChanged
  {
    internal FSharpDelegateEvent<PropertyChangedEventHandler> propChanged;
    /// <summary>
    /// publish is the subscribable side exposed for the event, while propChanged is the event
    /// object that raises it.
    /// </summary>
    internal IDelegateEvent<PropertyChangedEventHandler> publish;
  }

  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class PointSource
  {
    public abstract SimPoint Point { get; }
    public abstract bool IsVisible { get; set; }
    public abstract IObservable<PointSourceChangeType> PointChanged { get; }
  }
}
