/*
 * An F# function object that accepts a PlotComposition and does nothing. It returns null, which is
 * how F# represents unit.
 */
namespace Tortaria.Adapters
{
    using Tortaria.ViewModels.Controls;
    using Microsoft.FSharp.Core;
    using System;

    internal static class PlotCompositionActions
    {
        [Serializable]
        internal class NoOpPlotAction : FSharpFunc<PlotComposition, Unit>
        {
            internal NoOpPlotAction()
            {
            }

            public override Unit Invoke(PlotComposition _arg1)
            {
                return null;
            }
        }
    }
}
