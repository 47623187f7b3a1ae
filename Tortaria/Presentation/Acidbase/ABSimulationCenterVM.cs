using System;
using Microsoft.FSharp.Core;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase
{
  [Serializable]
  public partial class ABSimulationCenterVM
  {
    internal SimulationBrowserViewModel em;
    /// <summary>
    /// Read-only view of em; null until em is assigned internally.
    /// </summary>
    public SimulationBrowserViewModel SimulationBrowserVM => em;
  }
}
