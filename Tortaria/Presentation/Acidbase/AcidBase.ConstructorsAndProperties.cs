using System;
using Tortaria.Common;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase;

public partial class BufferSimulationProperties
{
  public BufferSimulationProperties(BindingOutputVariable ph, BindingOutputVariable h, BindingOutputVariable oh,
                                    BindingOutputVariable hWidth, BindingOutputVariable ohWidth, BindingOutputVariable hOrder,
                                    BindingOutputVariable ohOrder, BindingOutputVariable totalBuffer, BindingOutputVariable hBuff,
                                    BindingOutputVariable buff, BindingOutputVariable x, BindingOutputVariable y,
                                    BindingOutputVariable hSpeed, BindingOutputVariable ohSpeed, BindingOutputVariable h2oSpeed)
  {
    this.ph = ph;
    this.h = h;
    this.oh = oh;
    this.hWidth = hWidth;
    this.ohWidth = ohWidth;
    this.hOrder = hOrder;
    this.ohOrder = ohOrder;
    this.totalBuffer = totalBuffer;
    this.hBuff = hBuff;
    this.buff = buff;
    this.x = x;
    this.y = y;
    this.hSpeed = hSpeed;
    this.ohSpeed = ohSpeed;
    this.h2oSpeed = h2oSpeed;
  }

  /// <summary>pH of the beaker.</summary>
  public BindingOutputVariable pH => ph;
  /// <summary>H3O+ concentration.</summary>
  public BindingOutputVariable H => h;
  /// <summary>OH- concentration.</summary>
  public BindingOutputVariable OH => oh;
  /// <summary>Width of the H3O+ beaker, 0..1 by the decade of the concentration.</summary>
  public BindingOutputVariable HWidth => hWidth;
  /// <summary>Width of the OH- beaker.</summary>
  public BindingOutputVariable OHWidth => ohWidth;
  /// <summary>Top of the decade the H3O+ concentration is in.</summary>
  public BindingOutputVariable HOrder => hOrder;
  /// <summary>Top of the decade the OH- concentration is in.</summary>
  public BindingOutputVariable OHOrder => ohOrder;
  /// <summary>Total buffer concentration.</summary>
  public BindingOutputVariable TotalBuffer => totalBuffer;
  /// <summary>Acid form of the buffer (HBuff).</summary>
  public BindingOutputVariable HBuff => hBuff;
  /// <summary>Base form of the buffer (Buff).</summary>
  public BindingOutputVariable Buff => buff;
  /// <summary>HBuff:Buff ratio read as x:1.</summary>
  public BindingOutputVariable X => x;
  /// <summary>HBuff:Buff ratio read as 1:y.</summary>
  public BindingOutputVariable Y => y;
  public BindingOutputVariable HSpeed => hSpeed;
  public BindingOutputVariable OHSpeed => ohSpeed;
  public BindingOutputVariable H2OSpeed => h2oSpeed;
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
