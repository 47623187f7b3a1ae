using Tortaria.Solvers;
using Tortaria.ViewModels;
using Tortaria.ViewModels.SimulationBrowser;

namespace Tortaria.Presentation.Acidbase
{
  public partial class ABSimulationCenterVM
  {
    /// <summary>
    /// Browses the variables of the given acid-base simulation, under its model name.
    /// </summary>
    public ABSimulationCenterVM(SimStore sim)
    {
      simulationBrowser = new SimulationBrowserViewModel(new SimModelViewModel(sim, sim.ModelName));
    }
  }
}
