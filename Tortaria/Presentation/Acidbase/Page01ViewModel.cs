/*
 * Backs an acid-base page with two runs. The first is a beaker run built from sysM, which starts
 * from lastValH and lastValOH. The second is a graph run built from sysGrM, whose curves land in
 * the graph* fields. Both runs read the value in bnd_KwT when they are built.
 * createGraphicsBeforeStart binds the displays and point sources to a beaker run and keeps that
 * run in mutsim. When the run reaches its stop time, doStopTimeReachedWork copies the final
 * amounts back into lastValH, lastValOH and the sliders, then re-enables the sliders. Dropping a
 * slider or choosing a temperature stores the new input and calls triggerNewSimulation.
 */
#pragma warning disable 109
using System;
using System.Collections;
using Tortaria.Models;
using Tortaria.ViewModels;
using Tortaria.Common;
using System.Collections.Generic;
using Tortaria.Models.Acidbase.Scr1BasicPH;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Tortaria.ViewModels.Controls;
using Tortaria.Solvers;
namespace Tortaria.Presentation.Acidbase{
[Serializable]
public partial class Page01ViewModel:NotifyBase{
/// <summary>
/// The slider range comes from the normalised limits of the binding, which setSizeHBeaker changes.
/// </summary>
public double sliH_min{get{return bnd_sliH.NormMinValue;}}

public double sliH_max{get{return bnd_sliH.NormMaxValue;}}

public double sliOH_min{get{return bnd_sliOH.NormMinValue;}}

public double sliOH_max{get{return bnd_sliOH.NormMaxValue;}}

/// <summary>
/// The exact equality check skips SetValue when the slider already holds this value.
/// </summary>
public double bnd_sliH_value{get{return bnd_sliH.GetValue();}set{
if(value==bnd_sliH.GetValue()){}
else{ bnd_sliH.SetValue(value);}
}}

public double bnd_sliOH_value{get{return bnd_sliOH.GetValue();}set{
if(value==bnd_sliOH.GetValue()){}
else{ bnd_sliOH.SetValue(value);}
}}

public ToggleVariable Show_h{get{return bnd_show_h;}}

public BindingOutputVariable Time{get{return bnd_time;}}

public BindingOutputVariable pH{get{return bnd_AbpH;}}

public BindingInputVariable DragSliderH{get{return bnd_sliH;}}

public BindingInputVariable DragSliderOH{get{return bnd_sliOH;}}

/// <summary>
/// The released value becomes the start amount for the next beaker run. Sliders stay disabled until
/// doStopTimeReachedWork enables them at stop time. The null passed to triggerNewSimulation is the
/// F# unit value.
/// </summary>
public void SliHDrop(){
this.lastValH=((bnd_sliH).Value);
tgg_EnableSliders.IsChecked=(false);
this.triggerNewSimulation.Invoke((null));
}

public void SliOHDrop(){
this.lastValOH=((bnd_sliOH).Value);
tgg_EnableSliders.IsChecked=(false);
this.triggerNewSimulation.Invoke((null));
}

public BindingOutputVariable H{get{return bnd_AbH;}}
// concentration of H3O
public BindingOutputVariable OH{get{return bnd_AbOH;}}
// concentration of OH
public BindingOutputVariable Speed{get{return bnd_speed;}}
// dH/dt (mol)
public BindingOutputVariable LowerLimitH{get{return bnd_lowerH;}}
// calculated H3O amount (min) of dilution 1000x
public BindingOutputVariable LowerLimitOH{get{return bnd_lowerOH;}}
// calculated OH amount (min) of dilution 1000x
public ToggleVariable EnableSliders{get{return tgg_EnableSliders;}}

public ToggleVariable ToggleDilution{get{return tgg_Dilution;}}

/// <summary>
/// Each preset gives one maximum to three bindings so they share a scale. For example, SetH1 sets
/// NormMaxValue to 1.0E-6 on bnd_AbH, bnd_lowerH and bnd_sliH.
/// </summary>
public void SetH10(){
setSizeHBeaker(1.0E-5);
}

public void SetH1(){
setSizeHBeaker(1.0E-6);
}

public void SetH01(){
setSizeHBeaker(1.0E-7);
}

public void SetOH10(){
setSizeOHBeaker(1.0E-5);
}

public void SetOH1(){
setSizeOHBeaker(1.0E-6);
}

public void SetOH01(){
setSizeOHBeaker(1.0E-7);
}

public ReplaceablePointSource PointH{get{return pointH;}}

public ReplaceablePointSource PointOH{get{return pointOH;}}

public ReplaceablePointSource PointLogH{get{return pointLogH;}}

public ReplaceablePointSource PointLogOH{get{return pointLogOH;}}

public ReplaceablePointSource PointpH{get{return pointpH;}}

public ReplaceablePointSource PointpOH{get{return pointpOH;}}

public ReplaceablePointSource FinalH{get{return pointfH;}}

public ReplaceablePointSource FinalOH{get{return pointfOH;}}

/// <summary>
/// Every read builds a new Range2D and passes it to plotCompositionController. The three getters
/// differ only in the rectangle.
/// </summary>
public IPlotCompositionController PlotCompH{get{
return plotCompositionController((Range2D.FromRect(5.0,0.0,4.0,1.0E-5)));
}}

public IPlotCompositionController PlotCompLogH{get{
return plotCompositionController((Range2D.FromRect(5.0,-9.0,4.0,4.0)));
}}

public IPlotCompositionController PlotComppH{get{
return plotCompositionController((Range2D.FromRect(5.0,5.0,4.0,4.0)));
}}

public ReplaceableTimePointsData GraphH{get{return graphH;}}

public ReplaceableTimePointsData GraphOH{get{return graphOH;}}

public ReplaceableTimePointsData GraphLogH{get{return graphLogH;}}

public ReplaceableTimePointsData GraphLogOH{get{return graphLogOH;}}

public ReplaceableTimePointsData GraphpH{get{return graphpH;}}

public ReplaceableTimePointsData GraphpOH{get{return graphpOH;}}

public ReplaceableTimePointsData GraphOldOH{get{return graphOldOH;}}

/// <summary>
/// The current OH curve is copied into graphOldOH before the rerun replaces graphOH, so GraphOldOH
/// still shows it. The value written to bnd_KwT is read by both factories when they build the next
/// system.
/// </summary>
public void Temp37(){
this.graphOldOH.TimePointsData=((this.graphOH).TimePointsData);
(bnd_KwT).Value=(Kw37);
this.triggerNewSimulation.Invoke((null));
}

public void Temp25(){
this.graphOldOH.TimePointsData=((this.graphOH).TimePointsData);
(bnd_KwT).Value=(1.0E-14);
this.triggerNewSimulation.Invoke((null));
}
/// <summary>
/// sysGrM describes the graph system, and the svi_Gr* fields are its variables. svi_GrXaxis is the
/// x value shared by every graph.
/// </summary>
internal DAESystemMetadata sysGrM;
internal SimVarInfo svi_GrH;
internal SimVarInfo svi_GrOH;
internal SimVarInfo svi_GrLogH;
internal SimVarInfo svi_GrLogOH;
internal SimVarInfo svi_GrpH;
internal SimVarInfo svi_GrpOH;
internal SimVarInfo svi_GrXaxis;
internal SimVarInfo svi_KwT;
internal BindingInputVariable bnd_KwT;
internal ReplaceableTimePointsData graphH;
internal ReplaceableTimePointsData graphOH;
internal ReplaceableTimePointsData graphLogH;
internal ReplaceableTimePointsData graphLogOH;
internal ReplaceableTimePointsData graphpH;
internal ReplaceableTimePointsData graphpOH;
internal ReplaceableTimePointsData graphOldOH;
internal DAESystemMetadata sysM;
internal SimVarInfo svi_AbH;
// concentration of OH^-
internal SimVarInfo svi_AbOH;
internal SimVarInfo svi_AbLogH;
// log (OH^-)
internal SimVarInfo svi_AbLogOH;
// pH of both acids
internal SimVarInfo svi_AbpH;
// pOH of both acids
internal SimVarInfo svi_AbpOH;
internal SimVarInfo svi_derH;
// concentration
internal SimVarInfo svi_AbHs;
// concentration
internal SimVarInfo svi_AbOHs;
internal SimVarInfo svi_AbKwT;
// calculated H3O amount of dilution 1000x
internal SimVarInfo svi_finH;
// calculated OH amount of dilution 1000x
internal SimVarInfo svi_finOH;
// calculated pH
internal SimVarInfo svi_finpH;
/// <summary>
/// These are the start amounts for the beaker run. They are set from a slider on drop and from the
/// finished run at stop time.
/// </summary>
internal double lastValH;
internal double lastValOH;
/// <summary>
/// stopTime ends the beaker run and also divides its virtual speed.
/// </summary>
internal double stopTime;
internal BindingOutputVariable bnd_AbH;
internal BindingOutputVariable bnd_AbpH;
internal BindingOutputVariable bnd_AbOH;
// version for slider
internal BindingInputVariable bnd_sliH;
// version for slider
internal BindingInputVariable bnd_sliOH;
internal BindingOutputVariable bnd_lowerH;
internal BindingOutputVariable bnd_lowerOH;
internal BindingOutputVariable bnd_time;
internal BindingOutputVariable bnd_speed;
internal ToggleVariable tgg_Dilution;
// enables draging sliders
internal ToggleVariable tgg_EnableSliders;
internal ReplaceablePointSource pointH;
internal ReplaceablePointSource pointOH;
internal ReplaceablePointSource pointLogH;
internal ReplaceablePointSource pointLogOH;
internal ReplaceablePointSource pointpH;
internal ReplaceablePointSource pointpOH;
internal ReplaceablePointSource pointfH;
internal ReplaceablePointSource pointfOH;
/// <summary>
/// These are the variables recorded by both the beaker run and the short run in InitPoints.
/// </summary>
internal SimVarInfo[] outputs;
/// <summary>
/// mutsim is the beaker run last passed to createGraphicsBeforeStart; doStopTimeReachedWork reads
/// its final values.
/// </summary>
internal DAESimulation mutsim;
//after doing, restarts simulation  
internal FSharpFunc<Unit,Unit> triggerNewSimulation;
internal ToggleVariable bnd_show_h;

/// <summary>
/// Copies bnd_KwT into svi_KwT before the start, so the graph run uses the currently chosen Kw. The
/// run goes from time 0 to 4.
/// </summary>
internal DAESimulation simFactory(){
DAESystem sys=sysGrM.NewSystem();
ViewModelUtils.initInputVarsBeforeStart(sys,new Tuple<BindingInputVariable, SimVarInfo>[]{new Tuple<BindingInputVariable, SimVarInfo>(bnd_KwT,svi_KwT)});
DAESimulation sim=ViewModelUtils.createSimulationWithStart(sys,(0.0),(4.0),(0.01),(1.0E-6),new SimVarInfo[]{svi_GrH,svi_GrOH,svi_GrLogH,svi_GrLogOH,svi_GrpH,svi_GrpOH,svi_GrXaxis});
sim.AnimationMode=(Tortaria.Solvers.AnimationMode.Simulation);
sim.VirtualTimeSpeed=(1.0);
return sim;
}

/// <summary>
/// Gives every graph new time-point data from the stored run, with svi_GrXaxis as x. Nothing needs
/// releasing, so it returns the empty disposable.
/// </summary>
internal IDisposable recreateGraphicsAfterSim(SimStore sim){
graphH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrH);
graphOH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrOH);
graphLogH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrLogH);
graphLogOH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrLogOH);
graphpH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrpH);
graphpOH.TimePointsData=new SimulationTimePointsData(sim,svi_GrXaxis,svi_GrpOH);
return Reactive.emptyDisposable;
}

/// <summary>
/// With dilution off, the lower limits equal the last amounts. With dilution on, both limits are
/// 1.0E-10.
/// </summary>
internal void setSliderLimits(bool v){
if(v==false){ bnd_lowerH.SetValue((this.lastValH));
bnd_lowerOH.SetValue((this.lastValOH));}
else{ bnd_lowerH.SetValue((1.0E-10));
bnd_lowerOH.SetValue((1.0E-10));}
}

internal void setSizeHBeaker(double v){
bnd_AbH.NormMaxValue=(v);
bnd_lowerH.NormMaxValue=(v);
bnd_sliH.NormMaxValue=(v);
}

internal void setSizeOHBeaker(double v){
bnd_AbOH.NormMaxValue=(v);
bnd_lowerOH.NormMaxValue=(v);
bnd_sliOH.NormMaxValue=(v);
}

/// <summary>
/// Writes the start amounts and Kw into a new system before the run is created.
/// </summary>
internal DAESimulation beakerSimFactory(){
DAESystem sys=sysM.NewSystem();
sys.set_Value(svi_AbHs,(this.lastValH));
sys.set_Value(svi_AbOHs,(this.lastValOH));
sys.set_Value(svi_AbKwT,((bnd_KwT).Value));
DAESimulation sim=ViewModelUtils.createSimulationWithStart(sys,(0.0),(this.stopTime),(0.01),(1.0E-9),outputs);
// Scales the speed so the whole run takes two units of virtual time. For example, a stopTime of 4
// gives 0.5.
sim.VirtualTimeSpeed=((2.0)/(this.stopTime));
return sim;
}

/// <summary>
/// The final amounts must be read first, because the limits and slider values below are set from
/// them.
/// </summary>
internal void doStopTimeReachedWork(){
this.lastValH=this.mutsim.System.get_Value(svi_AbH);
this.lastValOH=this.mutsim.System.get_Value(svi_AbOH);
setSliderLimits((tgg_Dilution.IsChecked));
bnd_sliH.SetValue((this.lastValH));
bnd_sliOH.SetValue((this.lastValOH));
tgg_EnableSliders.IsChecked=(true);
// The run has stopped, so the shown rate is reset.
bnd_speed.SetValue((0.0));
}

/// <summary>
/// Places every point from a BasicpH system set to the given amounts and the current Kw, without an
/// animated run.
/// </summary>
internal void InitPoints(double hs,double oHs){
BasicpH sys=new BasicpH();
sys.set_Value(svi_AbHs,(hs));
sys.set_Value(svi_AbOHs,(oHs));
sys.set_Value(svi_AbKwT,((bnd_KwT).Value));
// A run from 0 to 0.001 is started without ticks and then paused, so sys is started once but never
// animates.
DAESimulation sim=ViewModelUtils.createSimulationWithStart(sys,(0.0),(0.001),(0.001),(1.0),outputs);
ViewModelUtils.startWithoutTicks(sim);
sim.Pause();
var mutsimSource=new Func<Tuple<DAESystem,SimVarInfo,SimVarInfo>,MutablePointSource>(createMutablePointSource);
// The point sources read from sys, not from sim, and use pH as x.
pointH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbH))));
pointLogH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbLogH))));
pointpH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbpH))));
pointOH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbOH))));
pointLogOH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbLogOH))));
pointpOH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_AbpH,svi_AbpOH))));
// The final points use svi_finpH as x instead of svi_AbpH.
pointfH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_finpH,svi_finH))));
pointfOH.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>(sys,svi_finpH,svi_finOH))));
}

/// <summary>
/// Links the readouts, the speed and the six points to the live values of this run.
/// </summary>
internal IDisposable createGraphicsBeforeStart(DAESimulation sim){
bnd_AbH.AttachSource(sim.GetValueCursor(svi_AbH).ValueEvent);
bnd_AbOH.AttachSource(sim.GetValueCursor(svi_AbOH).ValueEvent);
bnd_AbpH.AttachSource(sim.GetValueCursor(svi_AbpH).ValueEvent);
bnd_speed.AttachSource(sim.GetValueCursor(svi_derH).ValueEvent);
pointH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbH);
pointOH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbOH);
pointLogH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbLogH);
pointLogOH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbLogOH);
pointpH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbpH);
pointpOH.PointSource=new SimulationPointSource(sim,svi_AbpH,svi_AbpOH);
// Only a pause caused by reaching the stop time triggers the end-of-run work; other pauses are
// ignored. The null returned is unit.
CommonExtensions.AddToObservable<SimulationPausedReason>(sim.PausedEvent,FSharpFunc<SimulationPausedReason,Unit>.FromConverter(reason=>{
if(isStopTimeReached(reason)){ doStopTimeReachedWork();}
return null;
}));
// The shown time follows the newest end time on the run's timeline.
bnd_time.AttachSource(sim.TimeLine.NewEndTimeEvent);
this.mutsim=sim;
return Reactive.emptyDisposable;
}

/// <summary>
/// Only forwards the rectangle to createPlotComposition.
/// </summary>
internal IPlotCompositionController plotCompositionController(Range2D rect){
return createPlotComposition(rect);
}
}

}
