/*
 * Declares a selection of SimValueViewModel items. Callers change membership through Select and
 * read it back through SelectedVMs. An F# event carries a view model, and a dictionary maps each
 * view model to an Action.
 */
using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;


namespace Tortaria.ViewModels.SimulationBrowser
{
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface ISimValueViewModelsSelection
    {
        void Select(SimValueViewModel svvm, bool selected);
        IEnumerable<SimValueViewModel> SelectedVMs { get; }
        /// <summary>
        /// The view model is the event argument, so subscribers learn which item's selection the
        /// event concerns.
        /// </summary>
        Microsoft.FSharp.Control.IEvent<
          Microsoft.FSharp.Control.FSharpHandler<SimValueViewModel>, 
          SimValueViewModel> SelectedEvent { get; }
        /// <summary>
        /// Uses a Dictionary with its default comparer, so view-model equality decides which key is
        /// found, and Add throws on a duplicate key.
        /// </summary>
        Dictionary<SimValueViewModel, Action> SelectedDisposables { get; }
    }
}
