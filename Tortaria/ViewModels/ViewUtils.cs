/*
 * Adapters between handler-style events, observables and F# functions. AddRemoveObservable turns
 * an add and remove pair into an observable: each Subscribe builds a fresh handler for its
 * observer, adds it, and returns a HandlerRemover that removes that same handler when disposed.
 * funFromFunc wraps a Func so it can be passed wherever an FSharpFunc is expected.
 */
namespace Tortaria.ViewModels
{
  using Microsoft.FSharp.Core;
  using System;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class ViewUtils
  {
    // Removes the handler again when the subscription is disposed.
    [Serializable()]
    internal sealed partial class HandlerRemover<H> : IDisposable
    {
      public Action<H> remove;
      public H handler;

      public HandlerRemover(Action<H> remove, H handler)
      {
        this.remove = remove;
        this.handler = handler;
      }

      void IDisposable.Dispose()
      {
        // There is no disposed flag, so disposing twice calls remove twice with the same handler.
        this.remove.Invoke(this.handler);
      }
    }

    // Observable built from an add and a remove command for event handlers.
    [Serializable()]
    internal sealed partial class AddRemoveObservable<Args, H> : IObservable<Args>
    {
      public Action<H> add;
      public Action<H> remove;
      public Func<IObserver<Args>, H> createObserverHandler;

      public AddRemoveObservable(Action<H> add, Action<H> remove, Func<IObserver<Args>, H> createObserverHandler)
      {
        this.add = add;
        this.remove = remove;
        this.createObserverHandler = createObserverHandler;
      }

      IDisposable IObservable<Args>.Subscribe(IObserver<Args> observer)
      {
        // A new handler per observer means two subscriptions add two handlers, and each returned
        // disposable removes only its own.
        H handler = this.createObserverHandler.Invoke(observer);
        this.add.Invoke(handler);
        return new HandlerRemover<H>(this.remove, handler);
      }
    }

    public static IObservable<Args> observableFromAddRemoveObserve<H, Args>(Action<H> add, Action<H> remove, Func<IObserver<Args>, H> createObserverHandler)
    {
      return new AddRemoveObservable<Args, H>(add, remove, createObserverHandler);
    }

    // Function as closure
    [Serializable()]
    internal partial class DelegateFunc<T, TResult> : FSharpFunc<T, TResult>
    {
      public Func<T, TResult> Function;

      internal DelegateFunc(Func<T, TResult> f)
      {
        this.Function = f;
      }

      public override TResult Invoke(T arg)
      {
        // Invoke forwards straight to the wrapped delegate, so results and exceptions pass through
        // unchanged.
        return this.Function.Invoke(arg);
      }
    }

    public static FSharpFunc<T, TResult> funFromFunc<T, TResult>(Func<T, TResult> f)
    {
      return new DelegateFunc<T, TResult>(f);
    }
  }
}
