using System;
using Tortaria.Common;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase;

public partial class BufferSimulationProperties
{
  public BufferSimulationProperties(BindingOutputVariable output1, BindingOutputVariable output2, BindingOutputVariable output3,
                                    BindingOutputVariable output4, BindingOutputVariable output5, BindingOutputVariable output6,
                                    BindingOutputVariable output7, BindingOutputVariable output8, BindingOutputVariable output9,
                                    BindingOutputVariable output10, BindingOutputVariable output11, BindingOutputVariable output12,
                                    BindingOutputVariable output13, BindingOutputVariable output14, BindingOutputVariable output15)
  {
    this.output1 = output1;
    this.output2 = output2;
    this.output3 = output3;
    this.output4 = output4;
    this.output5 = output5;
    this.output6 = output6;
    this.output7 = output7;
    this.output8 = output8;
    this.output9 = output9;
    this.output10 = output10;
    this.output11 = output11;
    this.output12 = output12;
    this.output13 = output13;
    this.output14 = output14;
    this.output15 = output15;
  }

  /// <summary>pH of the beaker.</summary>
  public BindingOutputVariable pH => output1;
  /// <summary>H3O+ concentration.</summary>
  public BindingOutputVariable H => output2;
  /// <summary>OH- concentration.</summary>
  public BindingOutputVariable OH => output3;
  /// <summary>Width of the H3O+ beaker, 0..1 by the decade of the concentration.</summary>
  public BindingOutputVariable HWidth => output4;
  /// <summary>Width of the OH- beaker.</summary>
  public BindingOutputVariable OHWidth => output5;
  /// <summary>Top of the decade the H3O+ concentration is in.</summary>
  public BindingOutputVariable HOrder => output6;
  /// <summary>Top of the decade the OH- concentration is in.</summary>
  public BindingOutputVariable OHOrder => output7;
  /// <summary>Total buffer concentration.</summary>
  public BindingOutputVariable TotalBuffer => output8;
  /// <summary>Acid form of the buffer (HBuff).</summary>
  public BindingOutputVariable HBuff => output9;
  /// <summary>Base form of the buffer (Buff).</summary>
  public BindingOutputVariable Buff => output10;
  /// <summary>HBuff:Buff ratio read as x:1.</summary>
  public BindingOutputVariable X => output11;
  /// <summary>HBuff:Buff ratio read as 1:y.</summary>
  public BindingOutputVariable Y => output12;
  public BindingOutputVariable HSpeed => output13;
  public BindingOutputVariable OHSpeed => output14;
  public BindingOutputVariable H2OSpeed => output15;
}

internal partial class CircularElement
{
  internal CircularElement(ToggleVariable toggle, Range2D rect)
  {
    this.toggle = toggle;
    this.rect = rect;
  }

  internal ToggleVariable Toggle => toggle;

  internal Range2D Rect => rect;
}
