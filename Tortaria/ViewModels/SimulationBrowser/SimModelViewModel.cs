using System;
using System.Collections.Generic;
using System.Linq;
using Tortaria.Adapters;
using Tortaria.Solvers;

namespace Tortaria.ViewModels.SimulationBrowser
{
    public partial class SimModelViewModel
    {
        /// <summary>
        /// The tree of the model's variables: dotted names make namespaces. Selecting a value
        /// routes it to the current selection (SimValueSelectionHandler).
        /// </summary>
        public SimModelViewModel(SimStore sim, string name)
        {
            this.sim = sim;
            this.path = "";
            this.lastPart = name;
            var handler = new SimulationBrowserClosures.SimValueSelectionHandler { model = this };
            this.children = buildNodes(sim, "", sim.SystemMetadata.allVarDictionary.Select(kv => Tuple.Create(kv.Key, kv.Key, kv.Value)), handler);
        }

        /// <summary>items: (full name, rest of the name below prefix, variable index).</summary>
        internal static List<SimValueTreeNode> buildNodes(SimStore sim, string prefix, IEnumerable<Tuple<string, string, int>> items, SimulationBrowserClosures.SimValueSelectionHandler handler)
        {
            var nodes = new List<SimValueTreeNode>();
            foreach (var g in items.GroupBy(it => it.Item2.Split(new[] { '.' }, 2)[0]).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                foreach (var leaf in g.Where(it => it.Item2.IndexOf('.') < 0))
                {
                    var svvm = new SimValueViewModel { varIndex = leaf.Item3, sim = sim, name = leaf.Item1 };
                    svvm.isSelected.PropertyChanged += (s, e) => handler.Invoke(s, svvm);
                    nodes.Add(svvm);
                }
                var below = g.Where(it => it.Item2.IndexOf('.') >= 0)
                             .Select(it => Tuple.Create(it.Item1, it.Item2.Substring(it.Item2.IndexOf('.') + 1), it.Item3)).ToList();
                if (below.Count > 0)
                {
                    string p = prefix + g.Key;
                    nodes.Add(new SimNameSpaceViewModel { path = p, lastPart = g.Key, children = buildNodes(sim, p + ".", below, handler) });
                }
            }
            return nodes;
        }

        internal static IEnumerable<SimValueViewModel> leaves(IEnumerable<SimValueTreeNode> nodes)
        {
            foreach (var n in nodes ?? Enumerable.Empty<SimValueTreeNode>())
            {
                if (n is SimValueViewModel v)
                    yield return v;
                else if (n is SimNameSpaceViewModel ns)
                    foreach (var l in leaves(ns.children))
                        yield return l;
            }
        }

        /// <summary>
        /// The tree's selection flags change from the old selection's values to the new one's;
        /// others keep theirs (a value just ticked with no graph yet goes into the graph made for
        /// it). While they are set, the selection handler ignores them.
        /// </summary>
        internal void setSelectedSVMs(ISimValueViewModelsSelection sel)
        {
            isReselecting = true;
            try
            {
                if (selection != null)
                    foreach (var v in selection.SelectedVMs.ToList())
                        v.isSelected.Value = false;
                if (sel != null)
                    foreach (var v in sel.SelectedVMs.ToList())
                        v.isSelected.Value = true;
            }
            finally
            {
                isReselecting = false;
            }
            selection = sel;
        }
    }
}
