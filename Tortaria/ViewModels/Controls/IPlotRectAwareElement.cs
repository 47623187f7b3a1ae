/*
 * Declares an element that reports its data extent as a Range2D. It also receives a notification,
 * with no arguments, whenever the plot rectangle changes.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.Controls


{
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IPlotRectAwareElement
    {
        Range2D DataBounds { get; }

        /// <summary>
        /// The callback carries no new rectangle, so an implementer must get the current plot
        /// rectangle some other way.
        /// </summary>
        void OnPlotRectChanged();
    }
}
