using System;
using Microsoft.FSharp.Core;

namespace Tortaria.ViewModels.Controls
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class PlotControls
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class PlotEventHandlers
        {
            /// <summary>
            /// Data grown at its end only extends the bounds and renders when the new part can be
            /// seen; any other change drops the curve and the measured bounds and renders anew.
            /// </summary>
            public static void OnTimeDataChanged(LineGraphVM lg, TimeDataChangeType chType)
            {
                if (chType.Tag == TimeDataChangeType.Tags.EndTimeExpanded)
                {
                    lg.isEndTimeExpandedAndNotRendered = true;
                    lg.updateBounds();
                    lg.plotComposition?.ChildDataBoundsUpdated(lg);
                    lg.InvalidateIfRenderNeeded(false);
                }
                else
                {
                    lg.resetCurve();
                    lg.resetBoundsMeasure();
                    lg.updateBounds();
                    lg.plotComposition?.ChildDataBoundsUpdated(lg);
                    lg.InvalidateIfRenderNeeded(true);
                }
            }
        }
    }
}
