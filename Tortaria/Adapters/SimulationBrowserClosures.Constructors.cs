namespace Tortaria.Adapters
{
    using Tortaria.ViewModels;

    internal static partial class SimulationBrowserClosures
    {
        internal partial class AddNewSimGraphAction
        {
            internal AddNewSimGraphAction(SimulationBrowserViewModel @this)
            {
                this.@this = @this;
            }
        }
    }
}
