/*
 * Declares a group view that creates ISimGraphView graphs. Each graph is created with an F#
 * function named onRemove, which takes the created graph view.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.SimulationBrowser


{
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IGraphGroupView
    {
        ISimGraphView CreateGraph(FSharpFunc<ISimGraphView, Unit> onRemove);
    }
}
