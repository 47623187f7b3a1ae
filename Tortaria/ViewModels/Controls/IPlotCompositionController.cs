/*
 * Declares a callback contract for a controller. It is handed an IPlotCompositionProvider through
 * OnCompositionResolved, once the implementer decides that composition is resolved.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.Controls


{
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IPlotCompositionController
    {
        /// <summary>
        /// The provider passed in exposes both a name, through IName, and its PlotComposition.
        /// </summary>
        void OnCompositionResolved(IPlotCompositionProvider provider);
    }
}
