/*
 * F# function objects and a disposable handle used by PlayController for its run toggle, ticks,
 * detaching and startup. At startup, ResetAndStartAll resets the controller and asks each playable
 * to start. It keeps only those that return an async, runs them in parallel and discards their
 * results. AwaitCancellationToken then reads the current async cancellation token and passes it to
 * StartCancellationHandler. That handler zeroes the clock and reports, unless cancellation was
 * requested. The closures hold no state beyond the controller or playable they were given.
 */
namespace Tortaria.Adapters
{
    using Tortaria.Common;
    using Tortaria.ViewModels;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal static partial class PlayControllerClosures
    {
        /// <summary>
        /// Maps a run-toggle change to play or pause. There is no constructor that sets controller,
        /// so the field must be assigned before Invoke.
        /// </summary>
        [Serializable]
        internal class RunToggleChangeHandler : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PlayController controller;

            public override Unit Invoke(bool v)
            {
                // While myRunToggleChange is true, the change is ignored and nothing is played or
                // paused.
                if (!this.controller.myRunToggleChange)
                {
                    if (v)
                    {
                        this.controller.play();
                        return null;
                    }
                    this.controller.pauseImpl();
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Disposing this handle detaches the stored playable from the stored controller. Dispose
        /// is an explicit implementation, so it is reachable only through IDisposable.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Closure), SpecialName]
        internal sealed class PlayableDetacher : IDisposable
        {
            public PlayController Controller;
            public IPlayable playable;

            internal PlayableDetacher(PlayController controller, IPlayable playable)
            {
                this.Controller = controller;
                this.playable = playable;
            }

            void IDisposable.Dispose()
            {
                this.Controller.Detach(this.playable);
            }
        }

        [Serializable]
        internal class TickInvoker : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PlayController controller;

            internal TickInvoker(PlayController controller)
            {
                this.controller = controller;
            }

            public override Unit Invoke(Unit a)
            {
                this.controller.tickHandler();
                return null;
            }
        }

        /// <summary>
        /// Takes the async out of a Some. F# represents None as null, so .Value would throw on
        /// None; ResetAndStartAll therefore applies HasStartedPredicate first.
        /// </summary>
        [Serializable]
        internal class UnwrapStartedAsync : FSharpFunc<FSharpOption<FSharpAsync<Unit>>, FSharpAsync<Unit>>
        {
            internal UnwrapStartedAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(FSharpOption<FSharpAsync<Unit>> init)
            {
                return init.Value;
            }
        }

        [Serializable]
        internal class HasStartedPredicate : FSharpFunc<FSharpOption<FSharpAsync<Unit>>, bool>
        {
            internal HasStartedPredicate()
            {
            }

            /// <summary>
            /// Non-null means Some, because None is null; playables whose Start returned None are
            /// dropped.
            /// </summary>
            public override bool Invoke(FSharpOption<FSharpAsync<Unit>> init)
            {
                return init != null;
            }
        }

        [Serializable]
        internal class StartPlayable : FSharpFunc<IPlayable, FSharpOption<FSharpAsync<Unit>>>
        {
            internal StartPlayable()
            {
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(IPlayable s)
            {
                return s.Start();
            }
        }

        [Serializable]
        internal partial class StartCancellationHandler : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PlayController controller;

            /// <summary>
            /// Runs after all started playables finish. If cancellation was requested, it leaves
            /// the controller untouched.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(CancellationToken token)
            {
                if (!token.IsCancellationRequested)
                {
                    // Clears startingCTS first, then signals a debugger break if the controller
                    // already counts as started.
                    this.controller.startingCTS = null;
                    if (this.controller.isStarted())
                    {
                        Debugger.Break();
                    }
                    this.controller.time = 0.0;
                    this.controller.targetTime = this.controller.time;
                    // NaN compares unequal to every number, itself included, so no earlier
                    // reported time can match it.
                    this.controller.lastReportedTime = double.NaN;
                    this.controller.report();
                    // Resumes running only if the controller is flagged as running; both paths
                    // finish with an empty async.
                    if (this.controller.isRunning)
                    {
                        this.controller.run();
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal partial class AwaitCancellationToken : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PlayController controller;

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                // Binding on FSharpAsync.CancellationToken hands the handler the token of
                // whichever async run executes this workflow.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<CancellationToken, Unit>(FSharpAsync.CancellationToken, new PlayControllerClosures.StartCancellationHandler(this.controller));
            }
        }

        [Serializable]
        internal class ResetAndStartAll : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PlayController controller;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // reset runs first, before Start is called on any playable, because the mapped
                // sequence is lazy.
                this.controller.reset();
                // Example: with three playables where one Start returns None, two asyncs run in
                // parallel. Their unit results are ignored, and only after both finish does
                // AwaitCancellationToken run.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(FSharpAsync.Ignore<Unit[]>(FSharpAsync.Parallel<Unit>(SeqModule.Map<FSharpOption<FSharpAsync<Unit>>, FSharpAsync<Unit>>(new PlayControllerClosures.UnwrapStartedAsync(), SeqModule.Filter<FSharpOption<FSharpAsync<Unit>>>(new PlayControllerClosures.HasStartedPredicate(), SeqModule.Map<IPlayable, FSharpOption<FSharpAsync<Unit>>>(new PlayControllerClosures.StartPlayable(), this.controller.myPlayables))))), new PlayControllerClosures.AwaitCancellationToken(this.controller));
            }
        }
    }
}
