/*
 * Declares a simulation advanced by Step and restarted by ReInit, and a factory building one from
 * a DAESystem and emit callback.
 */
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ISimulation
    {
        void Step();
        void ReInit();
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface ISimulationFactory
    {
        ISimulation CreateInitializedSimulation(DAESystem daeSystem, FSharpFunc<Unit, Unit> emit);
    }
}
