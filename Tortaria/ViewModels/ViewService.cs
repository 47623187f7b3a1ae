namespace Tortaria.ViewModels
{
  using System;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// The services a view layer gives to view models: chiefly the rendering tick that drives
  /// running simulations. A view layer registers its implementation with SetInstance before any
  /// view model that runs a simulation is built.
  /// </summary>
  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class ViewService
  {
    static ViewService instance;

    /// <summary>Fires once per rendered frame (unit is null).</summary>
    public abstract IObservable<Unit> RenderingTick { get; }

    public abstract bool CanUseBitmapSnapshot { get; }

    public static ViewService Instance
    {
      get { return instance; }
    }

    public static void SetInstance(ViewService service)
    {
      instance = service;
    }
  }
}
