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
public double sliH_min{get{return ((BindingVariable)bnd_sliH).NormMinValue;}}

public double sliH_max{get{return ((BindingVariable)bnd_sliH).NormMaxValue;}}

public double sliOH_min{get{return ((BindingVariable)bnd_sliOH).NormMinValue;}}

public double sliOH_max{get{return ((BindingVariable)bnd_sliOH).NormMaxValue;}}

public double bnd_sliH_value{get{return ((BindingVariable)bnd_sliH).GetValue();}set{
// The value is written only when it changes, so a binding round trip does not set it again.
if(value==((BindingVariable)bnd_sliH).GetValue()){}
else{ ((BindingVariable)bnd_sliH).SetValue(value);}
}}

public double bnd_sliOH_value{get{return ((BindingVariable)bnd_sliOH).GetValue();}set{
if(value==((BindingVariable)bnd_sliOH).GetValue()){}
else{ ((BindingVariable)bnd_sliOH).SetValue(value);}
}}

public ToggleVariable Show_h{get{return bnd_show_h;}}

public BindingOutputVariable Time{get{return bnd_time;}}

public BindingOutputVariable pH{get{return bnd_AbpH;}}

public BindingInputVariable DragSliderH{get{return bnd_sliH;}}

public BindingInputVariable DragSliderOH{get{return bnd_sliOH;}}

/// <summary>
/// On release the dragged amount becomes the next start value, sliders lock until the run ends, and
/// a new run starts.
/// </summary>
public void SliHDrop(){
this.lastValH=((bnd_sliH).Value);
((ToggleVariable)tgg_EnableSliders).IsChecked=(false);
this.triggerNewSimulation.Invoke((null));
}

public void SliOHDrop(){
this.lastValOH=((bnd_sliOH).Value);
((ToggleVariable)tgg_EnableSliders).IsChecked=(false);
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

public void SetH10(){
Page01ViewModel a=this;
a.setSizeHBeaker(1.0E-5);
}

public void SetH1(){
Page01ViewModel a=this;
a.setSizeHBeaker(1.0E-6);
}

public void SetH01(){
Page01ViewModel a=this;
a.setSizeHBeaker(1.0E-7);
}

public void SetOH10(){
Page01ViewModel a=this;
a.setSizeOHBeaker(1.0E-5);
}

public void SetOH1(){
Page01ViewModel a=this;
a.setSizeOHBeaker(1.0E-6);
}

public void SetOH01(){
Page01ViewModel a=this;
a.setSizeOHBeaker(1.0E-7);
}

public ReplaceablePointSource PointH{get{return pointH;}}

public ReplaceablePointSource PointOH{get{return pointOH;}}

public ReplaceablePointSource PointLogH{get{return pointLogH;}}

public ReplaceablePointSource PointLogOH{get{return pointLogOH;}}

public ReplaceablePointSource PointpH{get{return pointpH;}}

public ReplaceablePointSource PointpOH{get{return pointpOH;}}

public ReplaceablePointSource FinalH{get{return pointfH;}}

public ReplaceablePointSource FinalOH{get{return pointfOH;}}

public IPlotCompositionController PlotCompH{get{
Page01ViewModel a=this;
// The rectangle starts at x 5 with width 4, covering pH 5 to 9; the height is 1e-5, the same as
// the largest beaker size.
return a.plotCompositionController((Range2D.FromRect(5.0,0.0,4.0,1.0E-5)));
}}

public IPlotCompositionController PlotCompLogH{get{
Page01ViewModel a=this;
// Log axis from -9 to -5, matching amounts from 1e-9 to 1e-5.
return a.plotCompositionController((Range2D.FromRect(5.0,-9.0,4.0,4.0)));
}}

public IPlotCompositionController PlotComppH{get{
Page01ViewModel a=this;
// pH axis from 5 to 9 on both x and y.
return a.plotCompositionController((Range2D.FromRect(5.0,5.0,4.0,4.0)));
}}

public ReplaceableTimePointsData GraphH{get{return graphH;}}

public ReplaceableTimePointsData GraphOH{get{return graphOH;}}

public ReplaceableTimePointsData GraphLogH{get{return graphLogH;}}

public ReplaceableTimePointsData GraphLogOH{get{return graphLogOH;}}

public ReplaceableTimePointsData GraphpH{get{return graphpH;}}

public ReplaceableTimePointsData GraphpOH{get{return graphpOH;}}

public ReplaceableTimePointsData GraphOldOH{get{return graphOldOH;}}

public void Temp37(){
// Keeps the current OH curve as the old one before the restart replaces graphOH, so both
// temperatures can be compared.
this.graphOldOH.TimePointsData=((this.graphOH).TimePointsData);
(bnd_KwT).Value=(2.5E-14);
this.triggerNewSimulation.Invoke((null));
}

public void Temp25(){
this.graphOldOH.TimePointsData=((this.graphOH).TimePointsData);
(bnd_KwT).Value=(1.0E-14);
this.triggerNewSimulation.Invoke((null));
}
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
internal double lastValH;
internal double lastValOH;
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
internal SimVarInfo[] outputs;
internal DAESimulation mutsim;
//after doing, restarts simulation  
internal FSharpFunc<Unit,Unit> triggerNewSimulation;
internal ToggleVariable bnd_show_h;

/// <summary>
/// Builds the graph system, a separate one from the beaker system, spanning time 0 to 4 in steps of
/// 0.01; only the ion product is passed in before start.
/// </summary>
internal DAESimulation simFactory(){
DAESystem sys=((DAESystemMetadata)sysGrM).NewSystem();
ViewModelUtils.initInputVarsBeforeStart(((DAESystem)sys),((IEnumerable<Tuple<BindingInputVariable, SimVarInfo>>)(new Tuple<BindingInputVariable, SimVarInfo>[]{new Tuple<BindingInputVariable, SimVarInfo>(((BindingInputVariable)bnd_KwT),((SimVarInfo)svi_KwT))})));
DAESimulation sim=ViewModelUtils.createSimulationWithStart(((DAESystem)sys),(0.0),(4.0),(0.01),(1.0E-6),((IEnumerable<SimVarInfo>)(new SimVarInfo[]{((SimVarInfo)svi_GrH),((SimVarInfo)svi_GrOH),((SimVarInfo)svi_GrLogH),((SimVarInfo)svi_GrLogOH),((SimVarInfo)svi_GrpH),((SimVarInfo)svi_GrpOH),((SimVarInfo)svi_GrXaxis)})));
((DAESimulation)sim).AnimationMode=(Tortaria.Solvers.AnimationMode.Simulation);
((DAESimulation)sim).VirtualTimeSpeed=(1.0);
return ((DAESimulation)sim);
}

/// <summary>
/// Re-points the curves to the finished run; graphOldOH is left alone so the previous OH curve
/// stays for comparison.
/// </summary>
internal IDisposable recreateGraphicsAfterSim(SimStore sim){
((ReplaceableTimePointsData)graphH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrH))));
((ReplaceableTimePointsData)graphOH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrOH))));
((ReplaceableTimePointsData)graphLogH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrLogH))));
((ReplaceableTimePointsData)graphLogOH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrLogOH))));
((ReplaceableTimePointsData)graphpH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrpH))));
((ReplaceableTimePointsData)graphpOH).TimePointsData=(((TimePointsData)(new SimulationTimePointsData((SimStore)sim,(SimVarInfo)svi_GrXaxis,(SimVarInfo)svi_GrpOH))));
return Reactive.emptyDisposable;
}

/// <summary>
/// With dilution off the lower limits equal the current amounts, so sliders cannot go below them;
/// with dilution on they drop to 1e-10.
/// </summary>
internal void setSliderLimits(bool v){
if(v==false){ ((BindingVariable)bnd_lowerH).SetValue((this.lastValH));
((BindingVariable)bnd_lowerOH).SetValue((this.lastValOH));}
else{ ((BindingVariable)bnd_lowerH).SetValue((1.0E-10));
((BindingVariable)bnd_lowerOH).SetValue((1.0E-10));}
}

/// <summary>
/// The beaker display, its lower limit and the slider share one maximum so all three stay on the
/// same scale; e.g. SetH10 sets 1e-5.
/// </summary>
internal void setSizeHBeaker(double v){
((BindingVariable)bnd_AbH).NormMaxValue=(v);
((BindingVariable)bnd_lowerH).NormMaxValue=(v);
((BindingVariable)bnd_sliH).NormMaxValue=(v);
}

internal void setSizeOHBeaker(double v){
((BindingVariable)bnd_AbOH).NormMaxValue=(v);
((BindingVariable)bnd_lowerOH).NormMaxValue=(v);
((BindingVariable)bnd_sliOH).NormMaxValue=(v);
}

/// <summary>
/// Each run starts from the last values left by the previous run or slider drop, so the order of
/// SliHDrop/SliOHDrop and doStopTimeReachedWork decides the start state.
/// </summary>
internal DAESimulation dw(){
DAESystem sysM=((DAESystemMetadata)this.sysM).NewSystem();
((DAESystem)sysM).set_Value(((SimVarInfo)svi_AbHs),(this.lastValH));
((DAESystem)sysM).set_Value(((SimVarInfo)svi_AbOHs),(this.lastValOH));
((DAESystem)sysM).set_Value(((SimVarInfo)svi_AbKwT),((bnd_KwT).Value));
DAESimulation sim=ViewModelUtils.createSimulationWithStart(((DAESystem)sysM),(0.0),(this.stopTime),(0.01),(1.0E-9),((IEnumerable<SimVarInfo>)(outputs)));
((DAESimulation)sim).VirtualTimeSpeed=((2.0)/(this.stopTime));
return ((DAESimulation)sim);
}

/// <summary>
/// Runs when the simulation pauses at its stop time: the end concentrations become the next start
/// values and the sliders are moved there and unlocked.
/// </summary>
internal void doStopTimeReachedWork(){
Page01ViewModel x=((Page01ViewModel)this);
this.lastValH=((double)(((this.mutsim).System).get_Value(((SimVarInfo)svi_AbH))));
this.lastValOH=((double)(((this.mutsim).System).get_Value(((SimVarInfo)svi_AbOH))));
((Page01ViewModel)x).setSliderLimits((tgg_Dilution.IsChecked));
((BindingVariable)bnd_sliH).SetValue((this.lastValH));
((BindingVariable)bnd_sliOH).SetValue((this.lastValOH));
((ToggleVariable)tgg_EnableSliders).IsChecked=(true);
((BindingVariable)bnd_speed).SetValue((0.0));
}

/// <summary>
/// Builds a short-lived system (stop time 0.001) only to place the beaker markers for the given
/// starting amounts before any real run; the returned simulation is not kept in mutsim.
/// </summary>
internal void InitPoints(double hs,double oHs){
BasicpH sysM=new BasicpH();
sysM.set_Value(((SimVarInfo)svi_AbHs),(hs));
sysM.set_Value(((SimVarInfo)svi_AbOHs),(oHs));
sysM.set_Value(((SimVarInfo)svi_AbKwT),((bnd_KwT).Value));
DAESimulation sim=ViewModelUtils.createSimulationWithStart(((DAESystem)sysM),(0.0),(0.001),(0.001),(1.0),((IEnumerable<SimVarInfo>)(outputs)));
// Advances the throwaway simulation just far enough that the point sources read defined values; it
// is paused at once so the markers stay fixed at the initial state.
ViewModelUtils.startWithoutTicks(((DAESimulation)sim));
((DAESimulation)sim).Pause();
var mutsimSource=new Func<Tuple<DAESystem,SimVarInfo,SimVarInfo>,MutablePointSource>(createMutablePointSource);
ReplaceablePointSource obj1=((ReplaceablePointSource)pointH);
// Every marker uses pH (or the final pH) as its x coordinate and a different output as y, so all
// markers share one horizontal axis.
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbH);
BasicpH item1=mM.Item1;
SimVarInfo item2=mM.Item2;
SimVarInfo item3=mM.Item3;
obj1.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item1,(SimVarInfo)item2,(SimVarInfo)item3))));
ReplaceablePointSource obj2=((ReplaceablePointSource)pointLogH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM2=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbLogH);
BasicpH item12=mM2.Item1;
SimVarInfo item22=mM2.Item2;
SimVarInfo item32=mM2.Item3;
obj2.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item12,(SimVarInfo)item22,(SimVarInfo)item32))));
ReplaceablePointSource obj3=((ReplaceablePointSource)pointpH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM3=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbpH);
BasicpH item13=mM3.Item1;
SimVarInfo item23=mM3.Item2;
SimVarInfo item33=mM3.Item3;
obj3.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item13,(SimVarInfo)item23,(SimVarInfo)item33))));
ReplaceablePointSource obj4=((ReplaceablePointSource)pointOH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM4=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbOH);
BasicpH item14=mM4.Item1;
SimVarInfo item24=mM4.Item2;
SimVarInfo item34=mM4.Item3;
obj4.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item14,(SimVarInfo)item24,(SimVarInfo)item34))));
ReplaceablePointSource obj5=((ReplaceablePointSource)pointLogOH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM5=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbLogOH);
BasicpH item15=mM5.Item1;
SimVarInfo item25=mM5.Item2;
SimVarInfo item35=mM5.Item3;
obj5.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item15,(SimVarInfo)item25,(SimVarInfo)item35))));
ReplaceablePointSource obj6=((ReplaceablePointSource)pointpOH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM6=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_AbpH,svi_AbpOH);
BasicpH item16=mM6.Item1;
SimVarInfo item26=mM6.Item2;
SimVarInfo item36=mM6.Item3;
obj6.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item16,(SimVarInfo)item26,(SimVarInfo)item36))));
ReplaceablePointSource obj7=((ReplaceablePointSource)pointfH);
// The two final markers take x from the computed final pH rather than the running pH, so they show
// the end state next to the live ones.
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM7=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_finpH,svi_finH);
BasicpH item17=mM7.Item1;
SimVarInfo item27=mM7.Item2;
SimVarInfo item37=mM7.Item3;
obj7.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item17,(SimVarInfo)item27,(SimVarInfo)item37))));
ReplaceablePointSource obj8=((ReplaceablePointSource)pointfOH);
Tuple<BasicpH,SimVarInfo,SimVarInfo> mM8=new Tuple<BasicpH,SimVarInfo,SimVarInfo>(sysM,svi_finpH,svi_finOH);
BasicpH item18=mM8.Item1;
SimVarInfo item28=mM8.Item2;
SimVarInfo item38=mM8.Item3;
obj8.PointSource=(mutsimSource((new Tuple<DAESystem,SimVarInfo,SimVarInfo>((DAESystem)item18,(SimVarInfo)item28,(SimVarInfo)item38))));
}

/// <summary>
/// Rewires all bindings and markers to the new simulation and stores it in mutsim, which
/// doStopTimeReachedWork later reads.
/// </summary>
internal IDisposable createGraphicsBeforeStart(DAESimulation sim){
((BindingVariable)bnd_AbH).AttachSource((((SimStore)(sim)).GetValueCursor(((SimVarInfo)svi_AbH))).ValueEvent);
((BindingVariable)bnd_AbOH).AttachSource((((SimStore)(sim)).GetValueCursor(((SimVarInfo)svi_AbOH))).ValueEvent);
((BindingVariable)bnd_AbpH).AttachSource((((SimStore)(sim)).GetValueCursor(((SimVarInfo)svi_AbpH))).ValueEvent);
((BindingVariable)bnd_speed).AttachSource((((SimStore)(sim)).GetValueCursor(((SimVarInfo)svi_derH))).ValueEvent);
((ReplaceablePointSource)pointH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbH))));
((ReplaceablePointSource)pointOH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbOH))));
((ReplaceablePointSource)pointLogH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbLogH))));
((ReplaceablePointSource)pointLogOH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbLogOH))));
((ReplaceablePointSource)pointpH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbpH))));
((ReplaceablePointSource)pointpOH).PointSource=(((PointSource)(new SimulationPointSource((SimStore)((SimStore)sim),(SimVarInfo)svi_AbpH,(SimVarInfo)svi_AbpOH))));
// Only a pause caused by reaching the stop time copies the end state; other pause reasons leave
// the start values unchanged.
CommonExtensions.AddToObservable<SimulationPausedReason>(((IObservable<SimulationPausedReason>)sim.PausedEvent),FSharpFunc<SimulationPausedReason,Unit>.FromConverter(x=>{
Page01ViewModel x1=((Page01ViewModel)this);
if(isStopTimeReached(x)){ ((Page01ViewModel)x1).doStopTimeReachedWork();}
return null;
}));
((BindingVariable)bnd_time).AttachSource((IObservable<double>)(((SimStore)sim).TimeLine.NewEndTimeEvent));
this.mutsim=(((DAESimulation)sim));
return Reactive.emptyDisposable;
}

internal IPlotCompositionController plotCompositionController(Range2D rect){
return createPlotComposition(rect);
}
}

}
