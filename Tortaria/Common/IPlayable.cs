/*
 * Declares a nullable contract for a time-driven run: callers read its simulated end and stop
 * times, move its target, report a new end, and start, reset or pause it.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Tortaria.Common
{
#region ISimulation

    [Microsoft.FSharp.Core.AllowNullLiteral]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IPlayable 
    {
        double SimulatedEndTime {get;}
        double StopTime {get;}

        void SetNewTargetTime(double time);
        void ReportNewEndTime(double newEndTime);
        FSharpOption<FSharpAsync<Unit>> Start();
        void Reset();
        void PauseWork();
    }
#endregion
}
