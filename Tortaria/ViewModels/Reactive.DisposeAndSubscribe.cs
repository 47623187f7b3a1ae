namespace Tortaria.ViewModels
{
  using Microsoft.FSharp.Core;
  using System;
  using System.Collections.Generic;

  public static partial class Reactive
  {
    /// <summary>A disposable that does nothing.</summary>
    [Serializable()]
    internal sealed class EmptyDisposable : IDisposable
    {
      public void Dispose() { }
    }

    internal sealed partial class DisposableSequence
    {
      public DisposableSequence(IEnumerable<IDisposable> dispSeq)
      {
        this.dispSeq = dispSeq;
      }

      /// <summary>Disposes every member, in sequence order.</summary>
      public void Dispose()
      {
        foreach (IDisposable d in dispSeq)
          d.Dispose();
      }
    }

    public abstract partial class BasicDisposable
    {
      /// <summary>Disposes DispValue the first time only.</summary>
      public void Dispose()
      {
        if (!isDisposed)
        {
          isDisposed = true;
          DispValue?.Dispose();
        }
      }
    }

    public partial class MyAnonymousObservable<T, D>
    {
      public MyAnonymousObservable(FSharpFunc<IObserver<T>, D> subscription)
      {
        this.subscription = subscription;
      }

      /// <summary>Each subscription runs the function afresh for its observer.</summary>
      public IDisposable Subscribe(IObserver<T> observer)
      {
        return subscription.Invoke(observer);
      }
    }
  }
}
