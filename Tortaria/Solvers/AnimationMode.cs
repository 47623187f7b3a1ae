using System;

namespace Tortaria.Solvers
{
    /// <summary>
    /// How a simulation's time cursor is animated: in Simulation mode it follows the newly
    /// simulated points, the simulated time running at VirtualTimeSpeed times real time.
    /// </summary>
    [Serializable]
    public enum AnimationMode
    {
        Simulation = 0
    }
}
