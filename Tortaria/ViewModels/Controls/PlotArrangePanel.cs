/*
 * Declares where plot elements can sit around a plot area, view contracts for element positioners
 * and log-capable axes, and a base view model that holds one navigation subscription. That base
 * disposes whatever subscription it holds before storing a new one, and drops it on unload before
 * running the inherited unload step.
 */
namespace Tortaria.ViewModels.Controls
{
  using System;
  using Microsoft.FSharp.Core;
  using Tortaria.Common;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public enum PlotElementPlacement : int
  {
    /// <summary>
    /// Center and InCentralArea share the value 0, so both names compare equal and match the same
    /// switch case.
    /// </summary>
    Center = 0,
    Top    = 1,
    Bottom = 2,
    Left   = 3,
    Right  = 4,
    /// <summary>The central area, where an element takes no border slot.</summary>
    InCentralArea = Center,
  }

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IPlotUIElementPositionerView : IPanel
  {
    void SetUIElementVisibility(bool isVisible);
    void SetTranslateOffsets(double offsetX, double offsetY);
    Padding UIElementThickness { get; }
  }

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IPlotAxisBase : IPanel
  {
    bool IsLog { get; set; }
  }

  [Serializable]
  [AbstractClass, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class PlotNavigationBaseVM : PlotPanelVM<IPanel>
  {
    internal IDisposable navigationSubscription;

    /// <summary>Replaces the navigation subscription, disposing the previous one.</summary>
    public void Subscribe(IDisposable subscription)
    {
      navigationSubscription?.Dispose();
      navigationSubscription = subscription;
    }

    public override void OnUnloaded()
    {
      // Passing null disposes the held subscription and leaves the field null, so a later
      // Subscribe has nothing stale to dispose.
      Subscribe(null);
      base.OnUnloaded();
    }
  }
}
