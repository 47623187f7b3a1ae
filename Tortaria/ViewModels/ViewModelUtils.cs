/*
 * Ties user-adjustable input variables to simulation inputs, restarts simulations when inputs
 * change, and builds plot point collections from simulation value cursors. Input bindings
 * subscribe a closure to a variable's UserValueChanged that writes the (optionally mapped) value
 * into a captured target. The manipulate helpers keep the current DAESimulation and its graphics
 * disposable in shared FSharpRef cells, and a change handler pauses, replaces and restarts the
 * simulation. The points helpers fill an ObservablePointsAdapter from value cursors and rewrite
 * every point on each time event, raising one Reset notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Tortaria.Solvers;

namespace Tortaria.ViewModels
{
    public static partial class ViewModelUtils
    {
        /// <summary>
        /// The variable starts from the input's current value, and every later user change is
        /// written straight back into the same input value object, which the closure captures for
        /// the variable's lifetime.
        /// </summary>
        public static BindingInputVariable attachedBindingInputVarNorm(SimStore sim, SimVarInfo si, double minNorm, double maxNorm)
        {
            var iv = sim.GetInputValue(si);
            var v = new BindingInputVariable(iv.Value, minNorm, maxNorm);
            CommonExtensions.AddToObservable<double>(v.UserValueChanged, FSharpFunc<double, Unit>.FromConverter(x => { iv.Value = x; return null; }));
            return v;
        }
        
        /// <summary>
        /// The simulation input is overwritten with mapf(initVal) at once, while the variable
        /// itself holds the unmapped value; with mapf = x =&gt; x * 10 and initVal 2 the input
        /// becomes 20 and the variable shows 2, and a user change to 3 writes 30.
        /// </summary>
        public static BindingInputVariable attachedMapBindingInputVarNorm(SimStore sim, 
                                                                          SimVarInfo si, 
                                                                          FSharpFunc<double, double> mapf,
                                                                          double initVal, double minNorm, double maxNorm)
        {
            var iv = sim.GetInputValue(si);
            
            iv.Value = mapf.Invoke(initVal);

            var v = new BindingInputVariable(initVal, minNorm, maxNorm);
            CommonExtensions.AddToObservable<double>(v.UserValueChanged, FSharpFunc<double, Unit>.FromConverter(x => { iv.Value = mapf.Invoke(x); return null; }));
            return v;
        }
        
        /// <summary>
        /// Same mapping scheme as the previous method, but the target is another
        /// BindingInputVariable instead of a simulation input, so mapped variables can be chained.
        /// </summary>
        public static BindingInputVariable mapBindingInputVarNorm(BindingInputVariable dest, 
                                                                  FSharpFunc<double, double> mapf,
                                                                  double initVal, double minNorm, double maxNorm)
        {
            var v = new BindingInputVariable(initVal, minNorm, maxNorm);
            CommonExtensions.AddToObservable<double>(v.UserValueChanged, FSharpFunc<double, Unit>.FromConverter(x => { dest.Value = mapf.Invoke(x); return null; }));
            
            dest.Value = mapf.Invoke(initVal);

            return v;
        }

        /// <summary>
        /// Only one direction is wired: toggling writes 1 or 0 into biv, but later changes to biv
        /// are not reflected in the toggle.
        /// </summary>
        public static ToggleVariable detachedToggleVarFromBooleanBIV(BindingInputVariable biv)
        {
            // Any nonzero value counts as on, so 0.5 or -1 both start the toggle as true.
            var v = new ToggleVariable(!(biv.Value == 0));
            CommonExtensions.AddToObservable<bool>(v.UserValueChanged, FSharpFunc<bool, Unit>.FromConverter(x => { biv.Value = x ? 1 : 0; return null; }));
            return v;
        }

        /// <summary>
        /// Runs a first simulation through ManualSimulateAsync and creates its graphics only from
        /// inside that callback. The returned ref always holds the latest simulation, because input
        /// changes replace its contents.
        /// </summary>
        public static FSharpRef<DAESimulation> manipulateDAESimulation(FSharpFunc<Unit, DAESimulation> simFactory, FSharpFunc<DAESimulation, IDisposable> createGraphicsAfterSimulation, 
                                                                       BindingInputVariable[] inputVars)
        {
            FSharpRef<DAESimulation> sim = new FSharpRef<DAESimulation>(simFactory.Invoke(null));
            sim.contents.ManualSimulateAsync(FSharpFunc<bool, Unit>.FromConverter(_ =>
                {
                    // The graphics disposable lives in a ref cell so the restart handler below can
                    // dispose it and swap in graphics for the new simulation.
                    FSharpRef<IDisposable> gED = new FSharpRef<IDisposable>(createGraphicsAfterSimulation.Invoke(sim.contents)); // 'gED = graphicsEndlessDisp'
                    FSharpFunc<double, Unit> onCreate = FSharpFunc<double, Unit>.FromConverter(_v =>
                    {
                        // The old run is paused before the ref is pointed at a fresh simulation
                        // from the factory, since the ref no longer reaches it afterwards.
                        sim.contents.Pause();
                        sim.contents = simFactory.Invoke(null);
                        sim.contents.ManualSimulateAsync(FSharpFunc<bool, Unit>.FromConverter(paused =>
                            {
                                // When the new run reports paused, the previous graphics stay in
                                // place; they are replaced only when the callback gets false.
                                if (paused)
                                    return null;
                                gED.contents.Dispose();
                                gED.contents = createGraphicsAfterSimulation.Invoke(sim.contents);
                                return null;
                            }));
                        return null;
                    });
                    // Input handlers are attached only inside the first run's callback, so input
                    // changes made before that callback fires do not restart anything.
                    foreach (var iv in inputVars)
                    {
                        CommonExtensions.AddToObservable<double>(iv.UserValueChanged, onCreate);
                    }
                    return null;
                }));
            return sim;
        }
        
        /// <summary>
        /// Unlike manipulateDAESimulation, graphics are built before the simulation starts and the
        /// input handlers are attached at once, so each change restarts synchronously with
        /// ViewService's rendering tick.
        /// </summary>
        public static FSharpRef<DAESimulation> manipulateDAESimulationImmediateChange(FSharpFunc<Unit, DAESimulation> simFactory,
                                                                                      FSharpFunc<DAESimulation, IDisposable> createGraphicsBeforeSimulationStart,
                                                                                      BindingInputVariable[] inputVars)
        {
            FSharpRef<DAESimulation> sim = new FSharpRef<DAESimulation>(simFactory.Invoke(null));
            FSharpRef<IDisposable> gED = new FSharpRef<IDisposable>(createGraphicsBeforeSimulationStart.Invoke(sim.contents)); // 'gED = graphicsEndlessDisp'
            FSharpFunc<double, Unit> onCreate = FSharpFunc<double, Unit>.FromConverter(_ =>
            {
                sim.contents.Pause();
                // Old graphics are disposed before new ones are created, so only one graphics
                // object at a time is bound to a simulation.
                gED.contents.Dispose();
                sim.contents = simFactory.Invoke(null);
                // Graphics for the new simulation are created before Simulate is called, so they
                // already exist when it starts running.
                gED.contents = createGraphicsBeforeSimulationStart.Invoke(sim.contents);
                sim.contents.Simulate(ViewService.Instance.RenderingTick);
                return null;
            });
            foreach (var iv in inputVars)
            {
                CommonExtensions.AddToObservable<double>(iv.UserValueChanged, onCreate);
            }
            sim.contents.Simulate(ViewService.Instance.RenderingTick);
            return sim;
        }

        /// <summary>
        /// Same restart sequence as manipulateDAESimulationImmediateChange, but nothing subscribes
        /// to inputs: the caller gets the restart function and decides when to invoke it. The
        /// simulation is reachable only through that closure.
        /// </summary>
        public static FSharpFunc<Unit, Unit> manipulateDAESimulationImmediateChangeManual(FSharpFunc<Unit, DAESimulation> simFactory,
                                                                                          FSharpFunc<DAESimulation, IDisposable> createGraphicsBeforeSimulationStart)
        {
            FSharpRef<DAESimulation> sim = new FSharpRef<DAESimulation>(simFactory.Invoke(null));
            FSharpRef<IDisposable> gED = new FSharpRef<IDisposable>(createGraphicsBeforeSimulationStart.Invoke(sim.contents)); // 'gED = graphicsEndlessDisp'
            FSharpFunc<Unit, Unit> onCreate = FSharpFunc<Unit, Unit>.FromConverter(_ =>
            {
                sim.contents.Pause();
                gED.contents.Dispose();
                sim.contents = simFactory.Invoke(null);
                gED.contents = createGraphicsBeforeSimulationStart.Invoke(sim.contents);
                sim.contents.Simulate(ViewService.Instance.RenderingTick);
                return null;
            });
            sim.contents.Simulate(ViewService.Instance.RenderingTick);
            return onCreate;
        }
        
        /// <summary>
        /// Builds one point per SimVarInfo, with x from xValues (or the index) and y from that
        /// variable's value at the time cursor. With three infos and no xValues, xs is [0, 1, 2]
        /// and the points are (0, v0), (1, v1), (2, v2).
        /// </summary>
        public static TimePointsData CreateTimePointsData(SimStore x, 
                                                          SimVarInfo[] infos, 
                                                          FSharpOption<IList<double>> xValues = null,
                                                          FSharpOption<bool> isTimeOnX = null,
                                                          FSharpOption<TimeCursor> timeCursor = null,
                                                          FSharpOption<FSharpRef<IDisposable>> outDetachDisp = null)
        {
            IList<double> xs;
            if (xValues == null) xs = Enumerable.Range(0, infos.Length).Select(_x => (double)_x).ToArray();
            else                 xs = xValues.Value;
            // Debugger.Break only stops an attached debugger; execution then continues.
            if (xs.Count != infos.Length) Debugger.Break();
            
            // Falls back to the store's own time cursor when none is given.
            var tc = timeCursor != null ? timeCursor.Value : x.TimeCursor;
            var pointsAdapter = new ObservablePointsAdapter();
            var points = pointsAdapter.Points;
            // The collection is pre-filled with placeholder points so onChange can assign by index
            // instead of adding.
            for (int _ = 0; _ < infos.Length; ++_) points.Add(new SimPoint());
            
            var valCursors = infos.Select(info => x.GetValueCursor(info, tc)).ToArray();
            // A single Reset args instance is reused for every refresh.
            var resetAction = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            // Every point is replaced, not mutated, and a single Reset notification then covers
            // the whole collection.
            FSharpFunc<Unit, Unit> onChange = FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    var pnts = pointsAdapter.Points;
                    for (int i = 0; i < infos.Length; ++i)
                        pnts[i] = new SimPoint(xs[i], valCursors[i].Value);
                    pointsAdapter.TriggerCollectionChanged(resetAction);
                    return null;
                });
            // Time events are mapped to Unit so they can be merged with the collection-change
            // stream.
            IObservable<Unit> onTimeEvent = ObservableModule.Map<TimePointer, Unit>(FSharpFunc<TimePointer, Unit>.FromConverter(tp => null), tc.TimeEvent);
            IObservable<Unit> onReDefinenition;
            // When xs raises CollectionChanged, edits to the x values also trigger a refresh; that
            // branch's mapping only checks that the lengths still match.
            var xsObs = xs as INotifyCollectionChanged;
            if (xsObs != null)
            {
                // CreateEvent wraps add and remove handlers, so subscribing to the resulting event
                // attaches to xs's CollectionChanged, and disposing detaches from it.
                var collectionChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                    FSharpFunc<NotifyCollectionChangedEventHandler, Unit>.FromConverter(eventDelegate => { xsObs.CollectionChanged += eventDelegate; return null; }),
                    FSharpFunc<NotifyCollectionChangedEventHandler, Unit>.FromConverter(eventDelegate => { xsObs.CollectionChanged -= eventDelegate; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler>.FromConverter(
                        callback => (sender, e) => FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(callback, sender, e)));
                onReDefinenition = ObservableModule.Map<NotifyCollectionChangedEventArgs, Unit>(FSharpFunc<NotifyCollectionChangedEventArgs, Unit>.FromConverter(args => 
                                                                                                {
                                                                                                    if (xs.Count != infos.Length) Debugger.Break();
                                                                                                    return null;
                                                                                                }), collectionChanged);
                onReDefinenition = ObservableModule.Merge<Unit>(onTimeEvent, onReDefinenition);
            }
            else onReDefinenition = onTimeEvent;
            // The subscription is handed out only through outDetachDisp; without it, this method
            // keeps no reference to the disposable.
            var detachDisp = CommonExtensions.SubscribeToObservable<Unit>(onReDefinenition, onChange);
            if (outDetachDisp != null) outDetachDisp.Value.contents = detachDisp;
            // Initial fill, since no event has fired yet.
            onChange.Invoke(null);
            
            var data = new CollectionTimePointsData();
            // Here isTimeOnX defaults to true, unlike in CreateXYTimePointsData.
            data.SetCollection(pointsAdapter, isTimeOnX != null ? isTimeOnX.Value : true);
            return data;
        }

        /// <summary>
        /// Pairs xInfos[i] with yInfos[i] as one point whose coordinates are both read from value
        /// cursors. Only time events trigger a refresh.
        /// </summary>
        public static TimePointsData CreateXYTimePointsData(SimStore x,
                                                            SimVarInfo[] xInfos,
                                                            SimVarInfo[] yInfos,
                                                            FSharpOption<bool> isTimeOnX = null,
                                                            FSharpOption<TimeCursor> timeCursor = null,
                                                            FSharpOption<FSharpRef<IDisposable>> outDetachDisp = null)
        {
            if (xInfos.Length != yInfos.Length) Debugger.Break();
            var tc = timeCursor != null ? timeCursor.Value : x.TimeCursor;
            var pointsAdapter = new ObservablePointsAdapter();
            var points = pointsAdapter.Points;
            for (int _ = 0; _ < xInfos.Length; ++_) points.Add(new SimPoint());
            
            var xValCursors = xInfos.Select(info => x.GetValueCursor(info, tc)).ToArray();
            var yValCursors = yInfos.Select(info => x.GetValueCursor(info, tc)).ToArray();
            var resetAction = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            FSharpFunc<TimePointer, Unit> onChange = FSharpFunc<TimePointer, Unit>.FromConverter(tp =>
                {
                    var pnts = pointsAdapter.Points;
                    for (int i = 0; i < xInfos.Length; ++i)
                        pnts[i] = new SimPoint(xValCursors[i].Value, yValCursors[i].Value);
                    pointsAdapter.TriggerCollectionChanged(resetAction);
                    return null;
                });
            var detachDisp = CommonExtensions.SubscribeToObservable<TimePointer>(tc.TimeEvent, onChange);
            if (outDetachDisp != null) outDetachDisp.Value.contents = detachDisp;
            // onChange ignores its argument, so any TimePointer serves for the initial fill.
            onChange.Invoke(new TimePointer(-1, null));
            
            var data = new CollectionTimePointsData();
            // isTimeOnX defaults to false here.
            data.SetCollection(pointsAdapter, isTimeOnX != null ? isTimeOnX.Value : false);
            return data;
        }

        /// <summary>
        /// Rewrites each point in place from its X and Y and returns the same instance; for
        /// example, (x, y) =&gt; new SimPoint(y, x) swaps the axes of every point.
        /// </summary>
        public static PointArray pointArrayMapping(FSharpFunc<double, FSharpFunc<double, SimPoint>> xyToSimPoint, PointArray parr)
        {
            var parrPnts = parr.Points;
            for (int i = 0; i < parr.Count; ++i)
                 parrPnts[i] = FSharpFunc<double, double>.InvokeFast<SimPoint>(xyToSimPoint, parrPnts[i].X, parrPnts[i].Y);
            return parr;
        }
        
        /// <summary>
        /// Helper function for loading embedded resources.
        /// If typeInAssemblyWhereIsTheResource = typeof(SomeTypeInMyAssemblyWhereIsTheResource).
        /// </summary>
        public static Stream getEmbeddedResource(string relativefileName, Type typeInAssemblyWhereIsTheResource)
        {
            // The name is tried exactly as given first.
            Assembly a = typeInAssemblyWhereIsTheResource.Assembly;
            Stream s = a.GetManifestResourceStream(relativefileName);
            if (s != null)
                return s;
            //In the case where namespaces do not match assembly names
            string assemblyName = a.FullName;
            // Keeps the simple assembly name before the first comma of FullName, and slashes in
            // the file name become dots. "Images/icon.png" in assembly "Foo, Version=..." becomes
            // "Foo.Images.icon.png". GetManifestResourceStream returns null if this name is not
            // found either.
            assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(','));
            string relativeFName = relativefileName.Replace('/', '.');
            string resourceName =
                assemblyName + "." + relativeFName;
            return a.GetManifestResourceStream(resourceName);
        }
    }
}
