/*
 * Declares a graph view. Simulation-value graphs are added to it with a color and an F# function
 * named onRemove. It also exposes a settable selection flag and an observable that signals
 * selection.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.SimulationBrowser


{
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface ISimGraphView
    {
        /// <summary>
        /// The returned Action has the same type as the values of
        /// ISimValueViewModelsSelection.SelectedDisposables.
        /// </summary>
        Action AddSimValueGraph(SimValueViewModel svvm, ARGB argb, FSharpFunc<Unit, Unit> onRemove);

        IObservable<Unit> SelectedEvent { get; }

        bool IsSelected { get; set; }
    }
}
