/*
 * Base for a shape drawn on a DrawCanvas: it exposes its owning canvas, stroke brush and
 * thickness, an X/Y offset settable singly or together through SetOffset, and Remove.
 */
namespace Tortaria.ViewModels
{
  using System;
  using Microsoft.FSharp.Core;

  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class DrawShape
  {
    public abstract DrawCanvas Canvas { get; }
    public abstract DrawBrush Stroke { get; set; }
    public abstract double StrokeThickness { get; set; }

    public abstract double OffsetX { get; set; }
    public abstract double OffsetY { get; set; }
    public abstract void SetOffset(double x, double y);
    public abstract void Remove();
  }
}
