/*
 * Narrows the panel view model to a typed view V, and returns that same stored view as the base's
 * untyped MyPanel.
 */
namespace Tortaria.ViewModels.Controls
{
  using System;
  using Microsoft.FSharp.Core;

  [Serializable]
  [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
  public abstract class PlotPanelVM<V> : PlotPanelVM where V : IPanel
  {
    internal V view;

    public V View { get { return view; } set { view = value; } }

    public override IPanel MyPanel { get { return view; } }
  }
}
