using System;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.Adapters;

namespace Tortaria.ViewModels;

public partial class PlayController
{
    /// <summary>
    /// Catch-up allowed beyond the normal step when playback lags behind real time: 1 lets it run
    /// at most twice as fast.
    /// </summary>
    internal const double DefaultMaxSpeedUpToCatchRealTime = 1.0;

    /// <summary>
    /// A controller not yet started (time NaN), playing in real time (speed ratio 1), ticking with
    /// the view's rendering tick; the run toggle plays and pauses it.
    /// </summary>
    public PlayController() : this(ViewService.Instance.RenderingTick) { }

    public PlayController(IObservable<Unit> tick)
    {
        this.tick = tick;
        time = double.NaN;
        targetTime = double.NaN;
        lastReportedTime = double.NaN;
        speedRatio = 1.0;
        maxSpeedUpToCatchRealTime = DefaultMaxSpeedUpToCatchRealTime;
        runToggle = new ToggleVariable(false);
        CommonExtensions.AddToObservable(runToggle.UserValueChanged, new PlayControllerClosures.RunToggleChangeHandler { controller = this });
    }

    /// <summary>
    /// Resets and starts all playables in parallel; when they are ready (and Reset has not
    /// cancelled the start), the time begins at 0.
    /// </summary>
    internal void start()
    {
        startingCTS = new CancellationTokenSource();
        FSharpAsync.StartImmediate(
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PlayControllerClosures.ResetAndStartAll { controller = this }),
            FSharpOption<CancellationToken>.Some(startingCTS.Token));
    }
}
