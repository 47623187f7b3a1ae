namespace Tortaria.Adapters
{
    using Tortaria.ViewModels;

    internal static partial class PlayControllerClosures
    {
        internal partial class StartCancellationHandler
        {
            internal StartCancellationHandler(PlayController @this)
            {
                this.@this = @this;
            }
        }

        internal partial class AwaitCancellationToken
        {
            internal AwaitCancellationToken(PlayController @this)
            {
                this.@this = @this;
            }
        }
    }
}
