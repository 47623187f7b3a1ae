/*
 * View models for a simulation browser tree. SimValueViewModel is a leaf for one value of a
 * SimStore, with a selection flag and a colour, and SimModelViewModel is a namespace node for a
 * whole simulation that holds a selection and an optional factory.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;

using Tortaria.Solvers;

namespace Tortaria.ViewModels.SimulationBrowser
{
    public class SimValueViewModel : SimValueTreeNode
    {
        internal int varIndex;
        internal SimStore sim;
        internal String name;
        internal NotifyProperty<bool> isSelected = new NotifyProperty<bool>();
        internal ARGB lastColor;

        /// <summary>
        /// A leaf that returns a new empty array on each read.
        /// </summary>
        public Object[] Children { get { return ( new Object[] {} ); } }
    }

    //----------------------------

    public partial class SimModelViewModel : SimNameSpaceViewModel
    {
        internal SimStore sim;

        internal ISimValueViewModelsSelection? selection;
        internal bool isReselecting;

        /// <summary>
        /// Stays null until SetCreateNewSelectionFactory stores Some.
        /// </summary>
        internal FSharpOption<FSharpFunc<Unit, Unit>>? createSelectionFactoryOpt;

        public SimStore Simulation { get { return sim; } }

        public ISimValueViewModelsSelection SimValueViewModelsSelection
        {
            get
            {
                return this.selection;
            }
            set
            {
                // Assignment goes through setSelectedSVMs rather than writing the field directly.
                setSelectedSVMs(value);
            }
        }

        public void SetCreateNewSelectionFactory(FSharpFunc<Unit, Unit> createSelection)
        {
            createSelectionFactoryOpt = FSharpOption<FSharpFunc<Unit, Unit>>.Some(createSelection);
        }
    }
}
