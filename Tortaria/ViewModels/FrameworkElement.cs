/*
 * Defines UI element contracts for view models. Input arrives as observables of mouse button,
 * move, wheel, capture-loss, manipulation and double-tap events, and layout is driven by measure,
 * arrange and clip calls on children. IFrameworkElement adds a name and load and unload streams,
 * and IPanel adds an untyped child list. Mouse event arguments are abstract and report positions
 * relative to an element the caller chooses.
 */
namespace Tortaria.ViewModels
{
  using System;
  using System.Collections;
  using Microsoft.FSharp.Core;
  using Tortaria.Common;

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IManipulationDelta
  {
    SimPoint Position { get; }
    SimPoint Translation { get; }
    double Scale { get; }
    double Rotation { get; }
  }

  [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IName
  {
    string Name { get; }
  }

  [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IUIElement
  {
    IObservable<MouseEventArgsVM> MouseLeftButtonDown { get; }
    IObservable<MouseEventArgsVM> MouseLeftButtonUp { get; }
    IObservable<MouseEventArgsVM> MouseMove { get; }
    IObservable<MouseWheelEventArgsVM> MouseWheel { get; }
    IObservable<MouseEventArgsVM> LostMouseCapture { get; }
    bool CaptureMouse(MouseEventArgsVM args);
    void ReleaseMouseCapture();

    IObservable<IManipulationDelta> TryManipulation(IUIElement reference);
    IObservable<MouseEventArgsVM> TryDoubleTap { get; }

    // Layout methods
    void InvalidateMeasure();
    IUIElement ParentVisual { get; }
    void SetClip(Range2D clip);
    /// <summary>
    /// Children are passed as object, matching the untyped Children list, so an implementation must
    /// accept whatever its panel holds.
    /// </summary>
    void MeasureChild(object child, Area availableScreenSize);
    Area DesiredSizeOfChild(object child);
    void ArrangeChild(object child, Range2D finalRect);
  }

  [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IFrameworkElement : IName, IUIElement
  {
    IObservable<Unit> Loaded { get; }
    IObservable<Unit> Unloaded { get; }
  }

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public interface IPanel : IFrameworkElement
  {
    IEnumerable Children { get; }
  }

  [Serializable]
  [AbstractClass, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class MouseEventArgsVM
  {
    public abstract SimPoint GetPosition(IUIElement relativeTo);
  }

  [Serializable]
  [AbstractClass, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class MouseWheelEventArgsVM
  {
    /// <summary>
    /// delta is passed by ref so one call yields both the position and the wheel delta; Handled
    /// lets a subscriber mark the wheel event as consumed.
    /// </summary>
    public abstract SimPoint GetPositionAndDelta(IUIElement relativeTo, ref int delta);
    public abstract bool Handled { get; set; }
  }
}
