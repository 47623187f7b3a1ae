/*
 * Advances simulated time for a set of IPlayable objects in step with wall-clock ticks. Playables
 * are attached while the controller is unstarted, that is, while time is NaN or negative. run
 * subscribes to the tick observable, and each tick calls report, which sets time to the furthest
 * point all playables have simulated and passes it on. planNewTick then derives the next target
 * from the elapsed wall time scaled by speedRatio and asks any lagging playables to simulate
 * further. Playing from the unstarted state calls start instead, and startingCTS guards against
 * starting twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Diagnostics;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using System.Threading;
using Tortaria.Adapters;
using Tortaria.Common;

namespace Tortaria.ViewModels;

public partial class PlayController
{
    /// <summary>
    /// Confirmed simulated time; reset sets it to NaN, which isStarted reads as not started because
    /// 0 &lt;= NaN is false.
    /// </summary>
    internal double time;
    /// <summary>
    /// Time requested from the playables at the last tick; report starts from this value and lowers
    /// it to what the playables reached.
    /// </summary>
    internal double targetTime;
    /// <summary>
    /// Used so that playables are told about a new end time only when time has actually moved.
    /// </summary>
    internal double lastReportedTime;
    internal bool isRunning;
    internal ToggleVariable runToggle = default!;

    internal bool myRunToggleChange; // to be able to ignore changes caused by myself

    internal bool shouldStopAtFirstReachedStopTime;
    internal double speedRatio;
    /// <summary>
    /// Fraction by which one tick's step may exceed the scaled wall time in order to catch up with
    /// real time.
    /// </summary>
    internal double maxSpeedUpToCatchRealTime;

    internal IObservable<Unit> tick;
    internal IDisposable? tickD;

    internal List<IPlayable> myPlayables = new List<IPlayable>();
    /// <summary>
    /// Together with playStartDT, anchors the mapping from wall clock to simulated time; it is
    /// rebased on run and on every speed change.
    /// </summary>
    internal double playStartTime; // for real-time variable speed
    internal DateTime playStartDT;
    internal DateTime lastTickDT;

    internal CancellationTokenSource? startingCTS;

    // PUBLIC:
    public double Time => time;

    public bool IsStarted
    {
        get
        {
            return isStarted();
        }
    }

    public double SpeedRatio
    {
        get { return speedRatio;  }
        set
        {
            // A negative ratio only breaks into an attached debugger, and the value is still
            // stored.
            var r = value >= 0d;
            if (!r)
                Debugger.Break();
            speedRatio = value;
            // Rebasing keeps the new ratio from applying to time that elapsed under the old one;
            // for example, after 10 s at ratio 1, switching to ratio 2 without it would put the
            // ideal target at 20.
            playStartTime = time; // rebase time correction to here
            playStartDT = DateTime.Now;
            lastTickDT = playStartDT;
        }
    }

    public bool ShouldStopAtFirstReachedStopTime
    {
        get
        {
            return shouldStopAtFirstReachedStopTime;
        }
        set
        {
            shouldStopAtFirstReachedStopTime = value;
        }
    }


    public double MaxSpeedUpToCatchRealTime
    {
        get
        {
            return maxSpeedUpToCatchRealTime;
        }
        set
        {
            var r = value >= 0d;
            if (!r)
                Debugger.Break();
            maxSpeedUpToCatchRealTime = value;
        }
    }

    #region setup

    public System.IDisposable Attach(IPlayable playable)
    {
        var r = playable != null;
        if (!r)
            Debugger.Break();
        // Attaching requires the unstarted state, for example right after Reset.
        if (isStarted()) // is the time defined?
            throw new InvalidOperationException("Cannot attach to a started play controller.");
        myPlayables.Add(playable);
        return new PlayControllerClosures.PlayableDetacher(this, playable);
    }

    // To manually detach from the play controller (typically in order to switch the controller to another set of playables)
    // Returns true if the object has been attached to this controller. False if not.
    // It automatically requests playback pause after detachment.
    public bool Detach(IPlayable playable)
    {
        // Remove returns false for a playable that is not attached, and then no pause is
        // requested.
        if (myPlayables.Remove(playable))
        {
            playable.PauseWork();
            return true;
        }
        else
            return false;
    }

    #endregion

    void setRunning(bool v)
    {
        isRunning = v;
        // The flag is raised around the toggle write and cleared in finally, even if a toggle
        // handler throws.
        myRunToggleChange = true;
        try { runToggle.IsChecked = v; }
        finally { myRunToggleChange = false; }
    }

    public bool IsRunning { get { return isRunning; } }
    public ToggleVariable IsRunningToggle { get { return runToggle; } }
    
    void pause()
    {
        if (isRunning)
        {
            setRunning(false);
            // Disposing the subscription stops further tickHandler calls.
            tickD?.Dispose();
            tickD = null;
            foreach (var p in myPlayables)
                p.PauseWork();
        }
    }

    //------------------------------------------

    internal void report()
    {
        var r = 0.0 <= targetTime;
        if (!r) // Time run into numeric troubles; this is very rare occurence but we can try to hide it and maybe the application gets fixed.
            Debugger.Break();
        double t = targetTime;
        double stopTime = double.PositiveInfinity;

        // Constraint the time by the players and specifically software breakpoints
        foreach (var playable in myPlayables)
        {
            {
                // A playable behind t pulls t down to its simulated end, unless it has already
                // reached its StopTime; then it does so only with shouldStopAtFirstReachedStopTime
                // set, which also records stopTime. For example, with target 5, a playable at 3
                // with StopTime 2 gives t 3 when the flag is set and is otherwise ignored.
                double simTime = playable.SimulatedEndTime;
                if (simTime < t)
                {
                    if (playable.StopTime <= simTime)
                    {
                        if (this.shouldStopAtFirstReachedStopTime)
                        {
                            t = simTime;
                            stopTime = simTime;
                        }
                    }
                    else
                        t = simTime;
                }
                else if (double.IsNaN(simTime))
                {
                    // A NaN end time fails the comparison above and lands here.
                    throw new InvalidOperationException("An IPlayable is not started properly.");
                }
            }
        }
        // Adopt the confirmed time
        r = this.time <= t;
        if (!r)
            Debugger.Break();
        this.time = t;
        // Starts true once time moves and is cleared by any playable still short of its StopTime,
        // so it stays true when every playable has reached its StopTime or none is attached.
        bool foundDifference = false;
        if (this.lastReportedTime != this.time)
        {
            this.lastReportedTime = this.time;
            foundDifference = true;
            // Inform all listeners except those, who just have stopped at the breakpoint        
            foreach (var playable in myPlayables)
            {
                if (playable.StopTime <= this.time)
                    playable.ReportNewEndTime(playable.StopTime);
                else if (this.time < double.PositiveInfinity)
                {
                    playable.ReportNewEndTime(this.time);
                    foundDifference = false;
                }
            }
        }
        // Pauses when a stop time was hit with the flag on, or when nothing is left to run.
        if (stopTime == this.time || foundDifference)
            pause();
    }

    //-------------------------------------------

    void planNewTick()
    {
        if (isRunning)
        {
            DateTime now = DateTime.Now;
            TimeSpan timespan = now.Subtract(lastTickDT);
            // Each step counts at least 1/60 s of wall time: 10 ms since the last tick at ratio 2
            // gives max(0.01, 0.0167) * 2 = 0.033.
            double explicitTimeSpanSinceLastTick_s = Math.Max(timespan.TotalSeconds, 1.0 / 60.0) * speedRatio;
            var r = explicitTimeSpanSinceLastTick_s >= 0.0;
            if (!r)
                Debugger.Break();
            
            TimeSpan sinceStart = now.Subtract(playStartDT);
            double realTimeSpanSinceStart_s = sinceStart.TotalSeconds * speedRatio;
            // Adds one more step beyond the wall time since start, so the target leads real time
            // slightly.
            double idealTargetTime = playStartTime + realTimeSpanSinceStart_s + explicitTimeSpanSinceLastTick_s; //time we would be at if equal times mode turned on

            // The step is capped by the enlarged tick step: with a step of 0.05 and a speed-up of
            // 0.5, being 1 s behind gives 0.075, being 0.02 behind gives 0.02, and being ahead of
            // the ideal time gives no step at all.
            double diff = Math.Min(explicitTimeSpanSinceLastTick_s * (1.0 + maxSpeedUpToCatchRealTime), idealTargetTime - time);
            if (diff > 0)
            {
                targetTime = time + diff; // this works because ticks are frequent enough - real time maps very smoothly to time step
                // let the players halt early
                foreach (var p in myPlayables)
                {
                    var simT = p.SimulatedEndTime;
                    // Only playables behind the target and short of their StopTime get a new
                    // target, capped at that StopTime.
                    if (simT < targetTime && simT < p.StopTime)
                        p.SetNewTargetTime(Math.Min(p.StopTime, targetTime));
                }
            }

            // This is updated even when no step was taken.
            lastTickDT = now;
        }
    }

    //-------------------------------------------

    internal void tickHandler()
    {
        // Confirms what the playables reached since the last plan before planning the next step.
        report();
        planNewTick();
    }

    //-------------------------------------------

    internal void run()
    {
        setRunning(true);

        // Anchoring at the current time means that wall time spent paused is never caught up.
        playStartTime = time;
        playStartDT = DateTime.Now;
        lastTickDT = playStartDT;
        // The first target is planned before subscribing, so the first tick has a step to confirm.
        planNewTick();

        tickD = CommonExtensions.SubscribeToObservable<Unit>(tick, new PlayControllerClosures.TickInvoker(this));
    }

    //-------------------------------------------

    internal bool isStarted()
    {
        return 0.0 <= time;
    }

    //-------------------------------------------

    internal void reset()
    {
        // NaN puts the controller back into the unstarted state, and every playable is reset too.
        time = double.NaN;
        targetTime = double.NaN;
        lastReportedTime = double.NaN;
        foreach (var p in myPlayables)
                    p.Reset();
    }

    //------------------------------------------------------------------

    public void StartPaused()
    {
        pause();
        // start is skipped while an earlier start is still pending.
        if (startingCTS == null)
            start();
    }
    
    public void Play()
    {
        play();
    }

    //----------------------------------------------

    public void Pause()
    {
        pauseImpl();
    }

    //----------------------------------------------

    public void Reset()
    {
        // If a model is starting now, cancel its starting procedure.
        if (startingCTS != null)
		{
            // Clearing the source lets a later Play or StartPaused begin a new start.
            startingCTS.Cancel();
            startingCTS = null;
		}
		pause();
        reset();
    }


    //------------------------------------------------------------------

    internal void pauseImpl()
    {
        // Reports before pausing, so that time reflects what the playables have reached.
        if (isStarted())
            report();
        pause();
    }

    //----------------------------------------------

    internal void play()
    {
        // When already running this does nothing; a started controller resumes ticking, and an
        // unstarted one is marked running and begins starting, without subscribing to ticks here.
        if (!isRunning)
        {
            if (isStarted())
            {
                run();
            }
            else // let's start the component now
            {
                setRunning(true);
                if (startingCTS == null)
                    start();
            }
        }
    }
}
