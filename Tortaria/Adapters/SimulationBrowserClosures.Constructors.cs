/*
 * Gives the AddNewSimGraphAction closure a constructor that keeps the SimulationBrowserViewModel
 * passed in, in its browser field.
 */
namespace Tortaria.Adapters
{
    using Tortaria.ViewModels;

    internal static partial class SimulationBrowserClosures
    {
        internal partial class AddNewSimGraphAction
        {
            internal AddNewSimGraphAction(SimulationBrowserViewModel browser)
            {
                this.browser = browser;
            }
        }
    }
}
