using System;
using Tortaria.Common;
using Tortaria.ViewModels;
using Microsoft.FSharp.Core;

namespace Tortaria.Presentation.Acidbase;
/// <summary>
/// Groups the fifteen output values bound to the screen; the attributes mark it serializable and as
/// an F#-style object type.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class BufferSimulationProperties
{
  /// <summary>
  /// These fields are numbered rather than named, so their order is the only way to tell them
  /// apart.
  /// </summary>
  internal BindingOutputVariable output1;
  internal BindingOutputVariable output2;
  internal BindingOutputVariable output3;
  internal BindingOutputVariable output4;
  internal BindingOutputVariable output5;
  internal BindingOutputVariable output6;
  internal BindingOutputVariable output7;
  internal BindingOutputVariable output8;
  internal BindingOutputVariable output9;
  internal BindingOutputVariable output10;
  internal BindingOutputVariable output11;
  internal BindingOutputVariable output12;
  internal BindingOutputVariable output13;
  internal BindingOutputVariable output14;
  internal BindingOutputVariable output15;
}

/// <summary>
/// Describes one round on/off control.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
internal partial class CircularElement
{
  /// <summary>
  /// Holds this control's on/off state.
  /// </summary>
  internal ToggleVariable toggle;
  /// <summary>
  /// Holds the rectangle this control covers.
  /// </summary>
  internal Range2D rect;
}
