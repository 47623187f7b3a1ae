/*
 * Declares an object that is named, through IName, and exposes one read-only PlotComposition.
 * Controllers receive such objects through IPlotCompositionController.OnCompositionResolved.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.Controls


{
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IPlotCompositionProvider : IName
    {
        PlotComposition PlotComposition { get; }
    }
}
