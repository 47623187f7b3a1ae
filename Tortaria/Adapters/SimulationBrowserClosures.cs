/*
 * Closure objects connect simulation-browser view models to views and F# callbacks, and each keeps
 * the state it captured in public fields. SimValueSelectionHandler passes a value's selection
 * change to the model's current selection, first creating one through the model's optional factory
 * when none exists. CreateGraphGroupHandler stores a new graph group in the browser and registers
 * AddNewSimGraphAction as the model's selection factory. That factory then reaches the group
 * through browser.sggvmOpt. The other F# functions update used colors, selected values and the
 * root selection when run.
 */
using System;
using System.Linq;
using Tortaria.ViewModels;
using Tortaria.ViewModels.SimulationBrowser;
using Microsoft.FSharp.Core;

namespace Tortaria.Adapters
{
    internal static partial class SimulationBrowserClosures
    {
        #region Lambdas
        [Serializable()]
        internal sealed class SimValueSelectionHandler
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SimModelViewModel model;

            internal void Invoke(object sender, SimValueViewModel args)
            {
                // Does nothing while the model's isReselecting flag is set.
                if (!this.model.isReselecting)
                {
                    // With no selection yet, the factory is run with a null argument so it can
                    // create one; if it leaves selection null, the next check skips the call.
                    if (this.model.selection == null && this.model.createSelectionFactoryOpt != null)
                    {
                        this.model.createSelectionFactoryOpt.Value.Invoke(null);
                    }

                    if (this.model.selection != null)
                    {
                        // Forwards the value together with its current isSelected state.
                        this.model.selection.Select(args, args.isSelected.Value);
                    }
                }
            }
        }

        /// <summary>
        /// When run, removes the captured color from the graph's usedColors and the value from
        /// selectedSVMs. It clears the value's isSelected flag only when the graph's view is
        /// selected.
        /// </summary>
        [Serializable()]
        internal class DeselectSimValueAction : FSharpFunc<Unit, Unit>
        {
            public SimGraphViewModel graph;
            public SimValueViewModel svvm;
            public ARGB color;

            internal DeselectSimValueAction(SimGraphViewModel graph, SimValueViewModel svvm, ARGB color)
            {
                this.graph = graph;
                this.svvm = svvm;
                this.color = color;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                this.graph.usedColors.Remove(this.color);
                this.graph.selectedSVMs.Remove(this.svvm);
                if (this.graph.igv.IsSelected)
                {
                    this.svvm.isSelected.Value = false;
                    // A null return is how an F# Unit result is represented here.
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Clears the group root's selection only when the given view is selected, and otherwise
        /// leaves it unchanged.
        /// </summary>
        [Serializable()]
        internal class ClearRootSelectionHandler : FSharpFunc<ISimGraphView, Unit>
        {
            public SimGraphGroupViewModel group;

            internal ClearRootSelectionHandler(SimGraphGroupViewModel group)
            {
                this.group = group;
            }

            public override Unit Invoke(ISimGraphView igsv)
            {
                if (igsv.IsSelected)
                {
                    this.group.root.SimValueViewModelsSelection = null;
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// When run, sets the group root's selection to the captured selection.
        /// </summary>
        [Serializable()]
        internal class AssignRootSelectionAction : FSharpFunc<Unit, Unit>
        {
            public SimGraphGroupViewModel group;
            public ISimValueViewModelsSelection sgvm;

            internal AssignRootSelectionAction(SimGraphGroupViewModel group, ISimValueViewModelsSelection sgvm)
            {
                this.group = group;
                this.sgvm = sgvm;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                this.group.root.SimValueViewModelsSelection = this.sgvm;
                return null;
            }
        }

        /// <summary>
        /// Accepts any graph group view and ignores it.
        /// </summary>
        [Serializable()]
        internal class IgnoreGraphGroupViewHandler : FSharpFunc<IGraphGroupView, Unit>
        {
            internal IgnoreGraphGroupViewHandler()
            {
            }

            public override Unit Invoke(IGraphGroupView _arg1)
            {
                return null;
            }
        }

        [Serializable()]
        internal partial class AddNewSimGraphAction : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SimulationBrowserViewModel browser;

            public override Unit Invoke(Unit unitVar0)
            {
                // Requires sggvmOpt to be Some. CreateGraphGroupHandler assigns it before
                // registering this action, and reading Value on None would fail.
                this.browser.sggvmOpt.Value.AddNewSimGraph();
                return null;
            }
        }

        [Serializable()]
        internal class CreateGraphGroupHandler : FSharpFunc<IGraphGroupView, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SimulationBrowserViewModel browser;
            public SimModelViewModel root;

            public override Unit Invoke(IGraphGroupView graphGroupView)
            {
                // Replaces any earlier group with one built from the given view and the captured
                // root.
                this.browser.sggvmOpt = FSharpOption<SimGraphGroupViewModel>.Some(new SimGraphGroupViewModel(graphGroupView,
                    this.root));
                // Registered only after the group exists, so a selection created through the
                // factory adds a graph to this group.
                this.root.SetCreateNewSelectionFactory(new AddNewSimGraphAction(this.browser));
                return null;
            }
        }
        #endregion
    }
}
