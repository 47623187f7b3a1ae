/*
 * Gives the two closure classes nested in PlayControllerClosures, StartCancellationHandler and
 * AwaitCancellationToken, each a constructor that keeps the PlayController passed in, in its
 * controller field.
 */
namespace Tortaria.Adapters
{
    using Tortaria.ViewModels;

    internal static partial class PlayControllerClosures
    {
        internal partial class StartCancellationHandler
        {
            internal StartCancellationHandler(PlayController controller)
            {
                this.controller = controller;
            }
        }

        internal partial class AwaitCancellationToken
        {
            internal AwaitCancellationToken(PlayController controller)
            {
                this.controller = controller;
            }
        }
    }
}
