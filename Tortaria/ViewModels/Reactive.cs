/*
 * Small Rx-style helpers: a shared empty disposable, an observable whose Subscribe ignores the
 * observer and returns that shared disposable, a disposable wrapping a sequence, and a composite
 * that disposes a list once. Every subscription to emptyObservable returns the same instance.
 */
namespace Tortaria.ViewModels
{
  using Microsoft.FSharp.Core;
  using System;
  using System.Collections.Generic;

  [AutoOpen()]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Reactive
  {
    /// <summary>
    /// Created once at type initialization and handed to every caller of emptyDisposable and every
    /// EmptyObservable subscription.
    /// </summary>
    private static readonly IDisposable EmptyDisposableValue = new EmptyDisposable();

    [Serializable()]
    internal sealed partial class DisposableSequence : IDisposable
    {
      public IEnumerable<IDisposable> dispSeq;
    }

    public static IDisposable disposableSeq(IEnumerable<IDisposable> dispSeq)
    {
      return new DisposableSequence(dispSeq);
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static IDisposable emptyDisposable
    {
      get { return EmptyDisposableValue; }
    }

    [Serializable()]
    internal sealed class EmptyObservable<T> : IObservable<T>
    {
      IDisposable IObservable<T>.Subscribe(IObserver<T> observer)
      {
        return Reactive.emptyDisposable;
      }
    }

    public static IObservable<T> emptyObservable<T>()
    {
      return new EmptyObservable<T>();
    }

    [Serializable()]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class MyCompositeDisposable : IDisposable
    {
      internal bool isDisposed;
      internal List<IDisposable> rarr;

      void IDisposable.Dispose()
      {
        if (!this.isDisposed)
        {
          // The flag is set before the loop, so a repeat call returns at once, even if a child's
          // Dispose threw partway through and left later children undisposed.
          this.isDisposed = true;
          List<IDisposable> arr = this.rarr;
          foreach (IDisposable disp in arr)
          {
            disp.Dispose();
          }
          // Clearing drops the references after all children were disposed, so the composite holds
          // nothing afterwards.
          this.rarr.Clear();
        }
      }
    }

    [Serializable()]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract partial class BasicDisposable : IDisposable
    {
      internal bool isDisposed;
      public abstract IDisposable DispValue { get; }
    }

    [Serializable()]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class MyAnonymousObservable<T, D> : IObservable<T> where D : IDisposable
    {
      internal FSharpFunc<IObserver<T>, D> subscription;
    }
  }
}
