using System;
using Microsoft.FSharp.Core;
using Tortaria.Adapters;
using Tortaria.ViewModels.SimulationBrowser;

namespace Tortaria.ViewModels
{
    /// <summary>
    /// A simulation's variable tree and the graph group its selected values are drawn in. Without
    /// a model the group view is left empty.
    /// </summary>
    [Serializable]
    public class SimulationBrowserViewModel : IGraphGroupController
    {
        internal SimModelViewModel model;
        internal FSharpOption<SimGraphGroupViewModel> sggvmOpt;

        public SimulationBrowserViewModel(SimModelViewModel model)
        {
            this.model = model;
        }

        public SimModelViewModel Model { get { return model; } }

        public void OnBinding(IGraphGroupView graphGroupView)
        {
            if (model != null)
                new SimulationBrowserClosures.CreateGraphGroupHandler { browser = this, root = model }.Invoke(graphGroupView);
            else
                new SimulationBrowserClosures.IgnoreGraphGroupViewHandler().Invoke(graphGroupView);
        }
    }
}
