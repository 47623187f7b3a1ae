/*
 * Declares two serializable partial classes that FSharp.Core's CompilationMapping attribute marks
 * as F# object types: one holds fifteen BindingOutputVariable fields, the other a ToggleVariable
 * with a Range2D.
 */
using System;
using Tortaria.Common;
using Tortaria.ViewModels;
using Microsoft.FSharp.Core;

namespace Tortaria.Presentation.Acidbase;
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class BufferSimulationProperties
{
  /// <summary>
  /// The outputs in the constructor's order, each read through the property of its name.
  /// </summary>
  internal BindingOutputVariable ph;
  internal BindingOutputVariable h;
  internal BindingOutputVariable oh;
  internal BindingOutputVariable hWidth;
  internal BindingOutputVariable ohWidth;
  internal BindingOutputVariable hOrder;
  internal BindingOutputVariable ohOrder;
  internal BindingOutputVariable totalBuffer;
  internal BindingOutputVariable hBuff;
  internal BindingOutputVariable buff;
  internal BindingOutputVariable x;
  internal BindingOutputVariable y;
  internal BindingOutputVariable hSpeed;
  internal BindingOutputVariable ohSpeed;
  internal BindingOutputVariable h2oSpeed;
}

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
internal partial class CircularElement
{
  /// <summary>
  /// Both fields are internal, so any code in the assembly can read or replace them directly, not
  /// only this class's other parts.
  /// </summary>
  internal ToggleVariable toggle;
  internal Range2D rect;
}
