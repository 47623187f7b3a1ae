using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Adapters;
using Tortaria.ViewModels.Controls;

namespace Tortaria.ViewModels.SimulationBrowser
{
    /// <summary>A node of the variable tree: a namespace or a value.</summary>
    [Serializable]
    [AbstractClass, CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class SimValueTreeNode
    {
    }

    /// <summary>
    /// One graph of the group: the values selected into it, each drawn in its own colour.
    /// </summary>
    [Serializable]
    public class SimGraphViewModel : ISimValueViewModelsSelection
    {
        /// <summary>Curve colours: full alpha, this saturation and brightness, hues a golden angle apart.</summary>
        internal const double CurveSaturation = 0.9;
        internal const double CurveBrightness = 0.8;
        internal const double GoldenAngle = 137.5;

        internal ISimGraphView igv;
        internal List<ARGB> usedColors = new List<ARGB>();
        internal List<SimValueViewModel> selectedSVMs = new List<SimValueViewModel>();
        internal FSharpEvent<SimValueViewModel> selectedEvent = new FSharpEvent<SimValueViewModel>();
        internal Dictionary<SimValueViewModel, Action> selectedDisposables = new Dictionary<SimValueViewModel, Action>();

        public SimGraphViewModel(ISimGraphView igv)
        {
            this.igv = igv;
        }

        internal ARGB unusedColor()
        {
            for (int k = 0; ; k++)
            {
                var c = ControlUtils.HsvToArgb(1.0, (k * GoldenAngle) % 360.0, CurveSaturation, CurveBrightness, null);
                if (!usedColors.Contains(c))
                    return c;
            }
        }

        /// <summary>
        /// Selecting draws the value in a colour no other curve of this graph has; deselecting
        /// removes its curve and frees the colour.
        /// </summary>
        public void Select(SimValueViewModel svvm, bool selected)
        {
            if (selected)
            {
                if (selectedSVMs.Contains(svvm))
                    return;
                var color = unusedColor();
                usedColors.Add(color);
                selectedSVMs.Add(svvm);
                svvm.lastColor = color;
                selectedDisposables[svvm] = igv.AddSimValueGraph(svvm, color, new SimulationBrowserClosures.DeselectSimValueAction(this, svvm, color));
                selectedEvent.Trigger(svvm);
            }
            else
            {
                Action remove;
                if (selectedDisposables.TryGetValue(svvm, out remove))
                {
                    selectedDisposables.Remove(svvm);
                    usedColors.Remove(svvm.lastColor);
                    selectedSVMs.Remove(svvm);
                    remove();
                }
            }
        }

        public IEnumerable<SimValueViewModel> SelectedVMs { get { return selectedSVMs; } }

        public IEvent<FSharpHandler<SimValueViewModel>, SimValueViewModel> SelectedEvent { get { return selectedEvent.Publish; } }

        public Dictionary<SimValueViewModel, Action> SelectedDisposables { get { return selectedDisposables; } }
    }

    /// <summary>
    /// The graphs of one group view; the graph selected in the view receives the values selected
    /// in the model's tree.
    /// </summary>
    [Serializable]
    public class SimGraphGroupViewModel
    {
        internal IGraphGroupView igv;
        internal SimModelViewModel root;

        public SimGraphGroupViewModel(IGraphGroupView igv, SimModelViewModel root)
        {
            this.igv = igv;
            this.root = root;
        }

        /// <summary>A new graph becomes the selected one.</summary>
        public void AddNewSimGraph()
        {
            ISimGraphView view = igv.CreateGraph(new SimulationBrowserClosures.ClearRootSelectionHandler(this));
            var sgvm = new SimGraphViewModel(view);
            view.IsSelected = true;
            root.SimValueViewModelsSelection = sgvm;
            CommonExtensions.AddToObservable(view.SelectedEvent, new SimulationBrowserClosures.AssignRootSelectionAction(this, sgvm));
        }
    }
}
