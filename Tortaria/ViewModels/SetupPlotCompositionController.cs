using Microsoft.FSharp.Core;
using System;
using Tortaria.ViewModels.Controls;

namespace Tortaria.ViewModels;

// Simple controller that just calls a FSharpFunc when the composition is resolved
[Serializable]
public class SetupPlotCompositionController : IPlotCompositionController
{
    /// <summary>
    /// This is assigned after construction; OnCompositionResolved invokes it with the composition
    /// resolved by the provider.
    /// </summary>
    internal FSharpFunc<PlotComposition, Unit> setup = default!;

    void IPlotCompositionController.OnCompositionResolved(IPlotCompositionProvider provider)
    {
        setup.Invoke(provider.PlotComposition);
    }
}
