/*
 * Abstract drawing surface that creates paths, rectangles and text items, and can clear them. Text
 * items are opaque objects returned by AddText; callers pass the same object back to measure, move
 * and resize it, so each implementation decides what that object actually is.
 */
namespace Tortaria.ViewModels
{
  using Microsoft.FSharp.Core;
  using System;
  using Tortaria.Common;

  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class DrawCanvas
  {
    public abstract Range2D Clip { get; set; }
    public abstract DrawPath AddPath();
    public abstract void AddRectangle(Range2D rect, DrawBrush fill, DrawBrush stroke);
    public abstract object AddText(string text);
    public abstract double TextWidth(object txtObj);
    public abstract double TextHeight(object txtObj);
    public abstract void MoveTextTo(object txtObj, double left, double top);
    public abstract void SetTextFontSize(object txtObj, double size);
    public abstract void Clear();
    public abstract DrawBrush GetSolidBrush(ARGB argb);
    public abstract double ZeroWidth { get; }
    public abstract double ZeroHeight { get; }
    public abstract void MeasureCanvas();
  }
}
