using System;
using Microsoft.FSharp.Core;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase
{
  [Serializable]
  public partial class ABSimulationCenterVM
  {
    internal SimulationBrowserViewModel simulationBrowser;
    /// <summary>
    /// Read-only view of simulationBrowser, which the constructor sets.
    /// </summary>
    public SimulationBrowserViewModel SimulationBrowserVM => simulationBrowser;
  }
}
