/*
 * Declares a controller contract with a single OnBinding callback. Through that callback it
 * receives the IGraphGroupView it is bound to, from which it can create graphs.
 */
using Tortaria.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Collections;
namespace Tortaria.ViewModels.SimulationBrowser


{
    [Microsoft.FSharp.Core.AllowNullLiteralAttribute()]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IGraphGroupController
    {
        void OnBinding(IGraphGroupView graphGroupView);
    }
}
