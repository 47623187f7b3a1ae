/*
 * Backs an acid–base page that runs a water simulation and several buffer simulations side by side
 * and plots each one as a curve. BufferSimulationBuilder creates one buffer simulation from a k
 * value and a buffer total, and wraps its variable pairs as point sources. It also subscribes
 * those sources to axisPhOhToggle, so switching the axes swaps the coordinates of every built
 * curve. bindingVarsBuilder and waterBindingVarsBuilder expose simulation variables as normalised
 * bindings, and updateWidth rescales the concentration bindings to the current decade whenever a
 * concentration changes. turnGraphOn keeps shownCurves in step with what is visible, and
 * setPlotComposition sizes the plot to those curves; both it and betaAngle do nothing useful until
 * myPcp is set. addAcidfun and addBasefun push an impulse into every simulation and then use timer
 * to call timerFun once. resetAll writes back the values captured earlier by createTuple.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Tortaria.ViewModels;
using Tortaria.Solvers;
using Tortaria.Common;
using Tortaria.ViewModels.Controls;
using System.Linq;
using Microsoft.FSharp.Control;

namespace Tortaria.Presentation.Acidbase
{
   [Serializable]
   public partial class Page02ViewModel
   {
      /// <summary>
      /// Shared orientation flag. When checked, the plot rectangle's X and Y ranges are swapped and
      /// inverting mappings are applied to the curves. It is read by betaAngle and turnGraphOn, and
      /// by the handlers registered in BufferSimulationBuilder.
      /// </summary>
      internal ToggleVariable axisPhOhToggle;
      /// <summary>
      /// Holds the curve elements that are currently shown; its GetPlotRect supplies the default
      /// plot rectangle that setPlotComposition uses.
      /// </summary>
      internal CircularQueue shownCurves;
      /// <summary>
      /// Copied into VirtualTimeSpeed of each simulation that BufferSimulationBuilder creates, so
      /// it must be set before the builder runs.
      /// </summary>
      internal double simulationSpeed;
      /// <summary>
      /// May be null; setPlotComposition and betaAngle check for null before using it.
      /// </summary>
      internal PlotComposition myPcp;
      internal Range2D CurrentDefaultPlotRect;
      internal IPlotCompositionController plotCompositionController;
      internal SimVarInfo svi_watph;
      internal SimVarInfo svi_watoh;
      internal SimVarInfo svi_wath;
      internal SimVarInfo svi_wath2ospeed;
      internal DAESystemMetadata systemBufM;
      internal SimVarInfo svi_ph;
      internal SimVarInfo svi_base;
      internal SimVarInfo svi_acid;
      internal SimVarInfo svi_hbuff;
      internal SimVarInfo svi_buff;
      internal SimVarInfo svi_cb;
      internal SimVarInfo svi_phb;
      internal SimVarInfo svi_cBb;
      internal SimVarInfo svi_x;
      internal SimVarInfo svi_y;
      internal SimVarInfo svi_ohspeed;
      internal SimVarInfo svi_hspeed;
      internal SimVarInfo svi_h2ospeed;
      internal SimVarInfo svi_tbuff;
      internal SimVarInfo svi_Ka;
      internal BindingInputVariable bnd_acidValue;
      internal BindingInputVariable bnd_acidOrder;
      internal BindingInputVariable bnd_acidAmount;
      internal BindingInputVariable bnd_baseValue;
      internal BindingInputVariable bnd_baseOrder;
      internal BindingInputVariable bnd_baseAmount;
      internal BindingOutputVariable watBeta;
      internal ReplaceablePointSource pointWat1;
      internal ReplaceableTimePointsData grWater;
      internal ReplaceablePointSource pointHis1ph;
      internal ReplaceablePointSource pointHis1Bou;
      internal BindingOutputVariable his1beta;
      internal ReplaceableTimePointsData grHis1;
      internal ReplaceablePointSource pointHis2ph;
      internal ReplaceablePointSource pointHis2Bou;
      internal BindingOutputVariable his2beta;
      internal ReplaceableTimePointsData grHis2;
      internal ReplaceablePointSource pointLac1ph;
      internal ReplaceablePointSource pointLac1Bou;
      internal BindingOutputVariable lac1beta;
      internal ReplaceableTimePointsData grLac1;
      internal ReplaceablePointSource pointLac2ph;
      internal ReplaceablePointSource pointLac2Bou;
      internal BindingOutputVariable lac2beta;
      internal ReplaceableTimePointsData grLac2;
      /// <summary>
      /// Iterated by timerFun, addAcidfun and addBasefun, so an impulse reaches every simulation in
      /// this array.
      /// </summary>
      internal DAESimulation[] allSimulations;
      /// <summary>
      /// Snapshots of (simulation, variable, value) built with createTuple; resetAll writes each
      /// value back into its simulation.
      /// </summary>
      internal Tuple<DAESimulation, SimVarInfo, double>[] initialValuesWat;
      /// <summary>
      /// Two-dimensional set of snapshots for the buffer simulations; resetAll visits every cell.
      /// </summary>
      internal Tuple<DAESimulation, SimVarInfo, double>[,] initialValuesBuff;
      internal BufferSimulationProperties watSimulationProperties;
      internal BufferSimulationProperties his1SimulationProperties;
      internal BufferSimulationProperties his2SimulationProperties;
      internal BufferSimulationProperties lac1SimulationProperties;
      internal BufferSimulationProperties lac2SimulationProperties;
      internal CircularElement cirElWat;
      internal CircularElement cirElHis1;
      internal CircularElement cirElHis2;
      internal CircularElement cirElLac1;
      internal CircularElement cirElLac2;
      internal ToggleVariable bnd_beta;
      internal BindingOutputVariable bnd_time;
      internal BindingOutputVariable bnd_his1Bw;

      /// <summary>
      /// Rearmed as a one-shot by addAcidfun and addBasefun; it must exist before either is called.
      /// </summary>
      internal System.Threading.Timer timer;

      internal ToggleVariable addAcidBaseScreenVisible;

      public ToggleVariable CbWat { get { return cirElWat.Toggle; } }
        
      public ToggleVariable CbHis1 { get { return cirElHis1.Toggle; } }
        
      public ToggleVariable CbHis2 { get { return cirElHis2.Toggle; } }
        
      public ToggleVariable CbLac1 { get { return cirElLac1.Toggle; } }
        
      public ToggleVariable CbLac2 { get { return cirElLac2.Toggle; } }
        
      public ToggleVariable ShowBeta { get { return bnd_beta; } }
        
      /// <summary>
      /// Returns an F# function that closes over this page; the generic argument lets it serve as a
      /// handler for an event of any payload type.
      /// </summary>
      public FSharpFunc<T, Unit> Reset<T>() { return new Closures.ResetGraphs<T>(this); }
        
      public BindingOutputVariable Time { get { return bnd_time; } }
        
      public BufferSimulationProperties WatSimulationProperties { get { return watSimulationProperties; } }
        
      public BufferSimulationProperties His1SimulationProperties { get { return his1SimulationProperties; } }
        
      public BufferSimulationProperties His2SimulationProperties { get { return his2SimulationProperties; } }
        
      public BufferSimulationProperties Lac1SimulationProperties { get { return lac1SimulationProperties; } }
        
      public BufferSimulationProperties Lac2SimulationProperties { get { return lac2SimulationProperties; } }
        
      public void RescaleGraph(){ myPcp.Rescale(); }
        
      public BindingOutputVariable HisBeakerWidth { get { return bnd_his1Bw; } }
        
      public IPlotCompositionController BuffersPlotPcc { get { return plotCompositionController; } }
        
      /// <summary>
      /// The plot is rescaled before the toggle is set. Setting IsChecked raises UserValueChanged
      /// too, so the per-curve mappings subscribed in BufferSimulationBuilder switch with it.
      /// </summary>
      public void SetAxisPhOh(){
         setPlotComposition(true);
         axisPhOhToggle.IsChecked = true;
      }
        
      /// <summary>
      /// Mirror of SetAxisPhOh: rescales with the unswapped rectangle, then unchecks the toggle,
      /// which removes the per-curve mappings.
      /// </summary>
      public void SetAxisOhPh(){
         setPlotComposition(false);
         axisPhOhToggle.IsChecked = false;
      }
        
      public ReplaceableTimePointsData GraphWat { get { return grWater; } }
        
      public ReplaceableTimePointsData GraphHis1 { get { return grHis1; } }
        
      public ReplaceableTimePointsData GraphHis2 { get { return grHis2; } }
        
      public ReplaceableTimePointsData GraphLac1 { get { return grLac1; } }
        
      public ReplaceableTimePointsData GraphLac2 { get { return grLac2; } }
        
      public ReplaceablePointSource PointWat1 { get { return pointWat1; } }
        
      public BindingOutputVariable WatBeta { get { return watBeta; } }
        
      public ReplaceablePointSource PointHis1pH { get { return pointHis1ph; } }
        
      public ReplaceablePointSource PointHis1Bou { get { return pointHis1Bou; } }
        
      public BindingOutputVariable His1Beta { get { return his1beta; } }
        
      public ReplaceablePointSource PointHis2pH { get { return pointHis2ph; } }
        
      public ReplaceablePointSource PointHis2Bou { get { return pointHis2Bou; } }
        
      public BindingOutputVariable His2Beta { get { return his2beta; } }
        
      public ReplaceablePointSource PointLac1pH { get { return pointLac1ph; } }
        
      public ReplaceablePointSource PointLac1Bou { get { return pointLac1Bou; } }
        
      public BindingOutputVariable Lac1Beta { get { return lac1beta; } }
        
      public ReplaceablePointSource PointLac2pH { get { return pointLac2ph; } }
        
      public ReplaceablePointSource PointLac2Bou { get { return pointLac2Bou; } }
        
      public BindingOutputVariable Lac2Beta { get { return lac2beta; } }
        
      public BindingInputVariable AcidVal { get { return bnd_acidValue; } }
        
      public BindingInputVariable AcidOrder { get { return bnd_acidOrder; } }
        
      public BindingInputVariable AcidAmount { get { return bnd_acidAmount; } }
        
      public BindingInputVariable BaseVal { get { return bnd_baseValue; } }
        
      public BindingInputVariable BaseOrder { get { return bnd_baseOrder; } }
        
      public BindingInputVariable BaseAmount { get { return bnd_baseAmount; } }
        
      public ToggleVariable AddAcidBaseScreenVisible{ get { return addAcidBaseScreenVisible; } }
        
      public void DoStuff()
      {
      }

      /// <summary>
      /// Swaps the two ranges when inverted; a rectangle with X range A and Y range B becomes one
      /// with X range B and Y range A. When not inverted, the same instance is returned.
      /// </summary>
      internal Range2D invertedPlotRect(Range2D rect, bool inverted)
            => inverted ? new Range2D(rect.RangeY, rect.RangeX) : rect;
        
      /// <summary>
      /// Recomputes the default rectangle from the curves currently shown and rescales; it is a
      /// no-op when no plot composition is attached.
      /// </summary>
      internal void setPlotComposition(bool invert)
      {
         if (myPcp != null)
         {
            myPcp.DefaultPlotRectangle = invertedPlotRect(shownCurves.GetPlotRect(), invert);
            myPcp.Rescale();
         }
      }

      /// <summary>
      /// Builds a concentration from a mantissa and an order offset counted up from 10^-8. For
      /// example, value 2 and ord 3 give 10^-5 × 2 = 2e-5.
      /// </summary>
      internal double totalSubstAmount(double value, double ord)
      {
            const double h3oRangeOrderMin = -8;
            const double h3oRangeOrderMax = -3;
            double h3oOrd = h3oRangeOrderMin + ord;
            double orderOfMagnitude = Math.Pow(10, h3oOrd);
            return orderOfMagnitude * value;
      }

      internal void invertReplTimePointsData(ReplaceableTimePointsData tpdata, bool isInverted)
      {
         FSharpFunc<PointArray, PointArray> invertPointArray = new Closures.InvertPointArray();
        // A fresh inverting mapping is created on each call; when not inverted, the mapping is
        // removed so the raw points are shown again.
        if (isInverted)
        {
         tpdata.SetMapping(invertPointArray, false);
         return;
        }
        tpdata.UnsetMapping();
      }

      //=============================================================================
      internal void invertReplPointSource(ReplaceablePointSource pdata, bool isInverted)
      {
        // Same switch as invertReplTimePointsData, applied to a single-point source.
        if (isInverted)
        {
            pdata.SetMapping(new Closures.InvertSimPoint());
        }
        else
        {
            pdata.UnsetMapping();
        }        
      }

        //=============================================================================
        internal ReplaceablePointSource RepPointSrcFromSim(DAESimulation simulation,SimVarInfo sviX,SimVarInfo sviY)
        {
            // sviX supplies the point's x coordinate and sviY its y coordinate; the replaceable
            // wrapper lets a mapping be set or unset later without touching the simulation source.
            SimulationPointSource pts = new SimulationPointSource( simulation, sviX, sviY );
            ReplaceablePointSource rps = new ReplaceablePointSource();
            rps.PointSource = pts;
            return rps;
        }
        
      /// <summary>
      /// Converts the slope cB into an on-screen angle in degrees. The tangent is cB scaled by
      /// (h/H)/(w/W), the ratio of data units per screen unit on the two axes. The swapped layout
      /// uses 1/cB instead. Example: cB = 1 with equal ratios gives atan(1) ≈ 0.785 rad, about 45°,
      /// so the method returns about -45. In the swapped layout, cB = 0 gives 1/0 = infinity and
      /// atan = π/2, so the result is about 0.
      /// </summary>
      internal double betaAngle(double cB)
      {
         // Without a plot composition there is no screen geometry to scale by, so the method
         // returns 0.
         if(myPcp == null){return 0;}
         double w = myPcp.PlotRect.Width;
         double h = myPcp.PlotRect.Height;
         double W = myPcp.PlotLayout.PlotCentralScreenSize.Width;
         double H = myPcp.PlotLayout.PlotCentralScreenSize.Height;
         if( axisPhOhToggle.IsChecked )
         {
            double alphaTg = 1/cB * (h / H) / (w / W);
            //angle in rad
            double angle = Math.Atan( alphaTg );
            return -90 + angle * ( 180 / 3.14 );
         }
         else
         {
            double alphaTg = cB * (h / H) / (w / W);
            double angle = Math.Atan(alphaTg);
            return -90+angle*(180/3.14);
         }
      }

      /// Builds the buffer simulation and corresponding replaceable point sources & time points data.
      internal Tuple<DAESimulation,ReplaceableTimePointsData,ReplaceablePointSource,ReplaceablePointSource,BindingOutputVariable> BufferSimulationBuilder(double k, double at)
      {
         // Filled by the closures handed to manipulateDAESimulation below; the disposer also
         // receives it.
         ReplaceableTimePointsData gr = new ReplaceableTimePointsData();
         DAESystem dae = systemBufM.NewSystem();
         // Ka and total buffer are written before creation, which initialises the system from
         // them, so these parameters come from the caller rather than from the system defaults.
         dae.set_Value(svi_Ka,k);
         dae.set_Value(svi_tbuff,at);
         // The variable list includes every variable later read by the point sources below and by
         // bindingVarsBuilder.
         DAESimulation simulation = ViewModelUtils.createSimulation(dae, double.PositiveInfinity, 0.01d, 1e-06, new SimVarInfo[] { svi_ph,svi_phb,svi_acid,svi_base,svi_tbuff,svi_hbuff,svi_buff,svi_x,svi_y,svi_cb,svi_cBb,svi_hspeed, svi_ohspeed,svi_h2ospeed});
         simulation.VirtualTimeSpeed = simulationSpeed;
        

        ReplaceablePointSource sourceForGraphAC = RepPointSrcFromSim(simulation, svi_cb, svi_ph);
        ReplaceablePointSource sourceForlinechartBou = RepPointSrcFromSim(simulation, svi_cBb, svi_phb);
        // Each call registers its own handler, so every curve built here follows the axis toggle.
        // A true value applies the inverting mappings to the time points and to both point
        // sources; false removes them.
        CommonExtensions.AddToObservable(axisPhOhToggle.UserValueChanged, FSharpFunc<bool, Unit>.FromConverter(invert =>
        {
            invertReplTimePointsData(gr, invert); 
            invertReplPointSource(sourceForGraphAC, invert); 
            invertReplPointSource(sourceForlinechartBou, invert); 
            return null;
        }));
        // Detached output initialised to 0 with norm range -180..180, which covers the values
        // betaAngle can return.
        BindingOutputVariable angleVar = ViewModelUtils.detachedBindingOutputVarNorm(0.0d, -180.0d, 180.0d);

         // Variables of a second model are looked up by name, so these strings must match the
         // names defined in that model's metadata.
         DAESystemMetadata bufferSystemMetadata = Tortaria.Models.Acidbase.Scr2Buffers.BuffersTitc.SystemMetadata;
         SimVarInfo svi_phn = bufferSystemMetadata.SimVarInfo("pHn");
         SimVarInfo svi_Cb = bufferSystemMetadata.SimVarInfo("cB");
         SimVarInfo svi_beta = bufferSystemMetadata.SimVarInfo("beta");
         SimVarInfo svi_startTime = bufferSystemMetadata.SimVarInfo("startTime");
         SimVarInfo svi_ka1 = bufferSystemMetadata.SimVarInfo("Ka1");
         SimVarInfo svi_at = bufferSystemMetadata.SimVarInfo("At");

         // The creator receives the same k and at plus the angle output and one point source. The
         // disposer gets gr and the two variables it reads. An empty input-variable array is
         // passed.
         ViewModelUtils.manipulateDAESimulation(
                  new Closures.BufferSimulationCreator(this, k, at, sourceForlinechartBou, angleVar, bufferSystemMetadata, svi_phn, svi_Cb, svi_beta, svi_startTime, svi_ka1, svi_at),
                  new Closures.BufferSimulationDisposer(gr, svi_phn, svi_Cb),
                  new BindingInputVariable[0]);
      // Callers rely on this order: simulation, time points, source for (svi_cb, svi_ph), source
      // for (svi_cBb, svi_phb), then the angle variable.
      return new Tuple<DAESimulation,ReplaceableTimePointsData,ReplaceablePointSource,ReplaceablePointSource,BindingOutputVariable>( simulation, gr, sourceForGraphAC, sourceForlinechartBou, angleVar );
      }

      /// <summary>
      /// Captures the variable's value at call time. Calling it before a simulation advances
      /// records the starting state that resetAll restores.
      /// </summary>
      internal Tuple<DAESimulation,SimVarInfo, double> createTuple(DAESimulation sim,SimVarInfo svi)
      {
         return new Tuple<DAESimulation, SimVarInfo, double>(sim,svi,sim.System.get_Value(svi));
      } 
      
      /// <summary>
      /// Restores the water snapshots first, then every cell of the buffer snapshot grid, using the
      /// same restoring closure.
      /// </summary>
      internal void resetAll()
      {
         FSharpFunc<Tuple<DAESimulation, SimVarInfo, double>, Unit> setValue = new Closures.RestoreInitialValue();
        foreach (Tuple<DAESimulation,SimVarInfo,double> t in initialValuesWat){
          setValue.Invoke(t);
        }
        Array2DModule.Iterate(setValue, initialValuesBuff);
      }

      /// <summary>
      /// Sets norm width and base values for the given binding variable. Called from within ValueChanged event handlers.
      /// </summary>
      /// <param name="v">The new value of the binding variable.</param>
      internal void updateWidth(BindingVariable bnd_width, BindingVariable bnd_level, BindingVariable bnd_order, double v)
      {
         // Example: v = 3e-5 gives log10 ≈ -4.52, which floors to -5. That is inside [-9, -3], so
         // r = 4 and w = (1.4^4 − 1)/(1.4^6 − 1) ≈ 2.84/6.53 ≈ 0.435. The order becomes 10^-4. For
         // v = 0, log10 is negative infinity, which clamps to -9, so w = 0 and the order is 1e-8.
         const double rangeOrderMin = -9;
         const double widthStep = 1.4;
         const double rangeOrderMax = -3;
         // Normalising span for the width curve: widthStep^(max-min) = 1.4^6 ≈ 7.53, so the top decade
         // maps to exactly 1.
         double initial_ls = Math.Pow(widthStep, rangeOrderMax - rangeOrderMin);

         double level = Math.Floor(Math.Log10(v));
         double ls = (level < rangeOrderMin) ? rangeOrderMin : ((level > rangeOrderMax) ? rangeOrderMax : level);
         double r =  ls - rangeOrderMin;
         double w = (Math.Pow(widthStep, r) - 1)/(initial_ls - 1);
         bnd_width.SetValue(w);

         double order = Math.Pow(10, ls + 1);
         bnd_order.SetValue(order);
         // The level variable is the one whose ValueChanged called this method. Its norm maximum
         // becomes the next decade above the value, so the normalised level stays within that
         // decade.
         bnd_level.NormMaxValueWithoutTrigger = order;
      }

      /// <summary>
      /// Builds the bindings for one buffer simulation. Attached outputs track simulation
      /// variables. Detached width and order outputs are written only by the updateWidth handlers
      /// registered here.
      /// </summary>
      internal BufferSimulationProperties bindingVarsBuilder(DAESimulation simc)
      {
         BindingOutputVariable ph = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_ph, 0.0, 0.0, 1.0);
         BindingOutputVariable acid = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_acid, 0.0, 0.0, 0.000001);
         BindingOutputVariable baseVar = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_base, 0.0, 0.0, 0.000001);
         acid.StrictNorm = false;
         baseVar.StrictNorm = false;
         const double minConc = 0.0000001;
         BindingOutputVariable hWidth = ViewModelUtils.detachedBindingOutputVarNorm(minConc, 0.0, 0.0000000001);
         BindingOutputVariable ohWidth = ViewModelUtils.detachedBindingOutputVarNorm(minConc, 0.0, 0.0000000001);
         BindingOutputVariable hOrder = ViewModelUtils.detachedBindingOutputVarNorm(minConc, minConc, 0.001);
         BindingOutputVariable ohOrder = ViewModelUtils.detachedBindingOutputVarNorm(minConc, minConc, 0.001);
         // acid and baseVar start with a norm maximum of 1e-6, but each change passes through
         // updateWidth, which moves that maximum to the current decade and updates the matching
         // width and order.
         CommonExtensions.AddToObservable(acid.ValueChanged, FSharpFunc<double, Unit>.FromConverter(newVal => { updateWidth(hWidth, acid, hOrder, newVal); return null; }));
         CommonExtensions.AddToObservable(baseVar.ValueChanged, FSharpFunc<double, Unit>.FromConverter(newVal => { updateWidth(ohWidth, baseVar, ohOrder, newVal); return null; }));
         // The buffer total is read once, at build time. hBuffer and buffer normalise against it,
         // so their norm maxima follow the total set in BufferSimulationBuilder rather than later
         // changes.
         BindingOutputVariable totalBuffer = ViewModelUtils.detachedBindingOutputVarNorm(simc.System.get_Value(this.svi_tbuff), 0.0, 1.0);
         BindingOutputVariable hBuffer = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_hbuff, 0.0, 0.0, totalBuffer.Value);
         BindingOutputVariable buffer = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_buff, 0.0, 0.0, totalBuffer.Value);
         hBuffer.StrictNorm = false;
         buffer.StrictNorm = false;
         BindingOutputVariable x = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_x, 0.0, 0.0, 1.0);
         BindingOutputVariable y = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_y, 0.0, 0.0, 1.0);
         const double speedMax = 0.000001;
         BindingOutputVariable hSpeed = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_hspeed, 0.0, 0.0, speedMax);
         BindingOutputVariable ohSpeed = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_ohspeed, 0.0, 0.0, speedMax);
         BindingOutputVariable h2oSpeed = ViewModelUtils.attachedBindingOutputVarNorm(simc, this.svi_h2ospeed, 0.0, 0.0, speedMax);
         // The three rate variables can be negative, so negative normalised values are permitted
         // for them.
         hSpeed.AllowNegativeNorm = true;
         ohSpeed.AllowNegativeNorm = true;
         h2oSpeed.AllowNegativeNorm = true;
         // The arguments are positional and must follow the constructor's order.
         return new BufferSimulationProperties(ph, acid, baseVar, hWidth, ohWidth, hOrder, ohOrder, totalBuffer, hBuffer, buffer, x, y, hSpeed, ohSpeed, h2oSpeed);
      }

      /// <summary>
      /// Uses the same width-and-order wiring for the hydrogen and hydroxide concentrations as
      /// bindingVarsBuilder. The eight buffer-only slots share one detached output, and the rate
      /// slot receives watSpeed.
      /// </summary>
      internal BufferSimulationProperties waterBindingVarsBuilder(DAESimulation simc)
      {
         BindingOutputVariable pHWater = ViewModelUtils.attachedBindingOutputVarNorm(simc, svi_watph, 0.0, 0.0, 1.0);
         BindingOutputVariable hConc = ViewModelUtils.attachedBindingOutputVarNorm(simc, svi_wath, 0.0, 0.0, 0.000001);
         BindingOutputVariable ohConc = ViewModelUtils.attachedBindingOutputVarNorm(simc, svi_watoh, 0.0, 0.0, 0.000001);
         hConc.StrictNorm = false;
         ohConc.StrictNorm = false;
         BindingOutputVariable hWidth = ViewModelUtils.detachedBindingOutputVarNorm(0.0000001, 0.0, 0.0000000001);

         BindingOutputVariable ohWidth = ViewModelUtils.detachedBindingOutputVarNorm(0.0000001, 0.0, 0.0000000001);
         BindingOutputVariable hOrder = ViewModelUtils.detachedBindingOutputVarNorm(0.0000001, 0.0000001, 0.001);
         BindingOutputVariable ohOrder = ViewModelUtils.detachedBindingOutputVarNorm(0.0000001, 0.0000001, 0.001);

         CommonExtensions.AddToObservable(hConc.ValueChanged, FSharpFunc<double, Unit>.FromConverter(newVal => { updateWidth(hWidth, hConc, hOrder, newVal); return null; }));
         CommonExtensions.AddToObservable(ohConc.ValueChanged, FSharpFunc<double, Unit>.FromConverter(newVal => { updateWidth(ohWidth, ohConc, ohOrder, newVal); return null; }));
         BindingOutputVariable watSpeed = ViewModelUtils.attachedBindingOutputVarNorm(simc, svi_wath2ospeed, 0.0, 0.0, 0.000001);
         watSpeed.AllowNegativeNorm = true;
         // Every slot that water has no counterpart for receives this single shared detached
         // output.
         BindingOutputVariable dummy = ViewModelUtils.detachedBindingOutputVarNorm(0.0, 0.0, 1.0);
         return new BufferSimulationProperties(pHWater, hConc, ohConc, hWidth, ohWidth,hOrder,ohOrder, dummy,dummy,dummy,dummy,dummy,dummy, dummy, watSpeed);
      }

      /// <summary>
      /// Pushes the element when it is made visible and pops it when hidden, updates the visibility
      /// of the curve and its point sources, then resizes the plot. The rectangle therefore covers
      /// only the shown curves, in the current orientation.
      /// </summary>
      internal void turnGraphOn(CircularElement ce, TimePointsDataTraitWithVisibility tmpts, PointSourceTraitWithVisibility[] psrcs,bool visible)
      {
         if (!visible)
            shownCurves.Pop(ce);
         else
            shownCurves.Push(ce);

         FSharpFunc<PointSourceTraitWithVisibility, Unit> setVisibility = new Closures.PointSourceVisibility(visible);
         foreach (PointSourceTraitWithVisibility item in psrcs)
         {
             setVisibility.Invoke(item);
         }

         tmpts.IsVisible = visible;
         // Passes the current toggle state so the new rectangle keeps the axis layout the user has
         // chosen.
         setPlotComposition(axisPhOhToggle.IsChecked);
      }

      /// <summary>
      /// The argument is ignored; the method is generic so it can serve as a callback with any
      /// state type. It runs the print closure on each simulation.
      /// </summary>
      internal void timerFun<T>(T _arg1)
      {
        FSharpFunc<DAESimulation, Unit> printSimulationState = new Closures.PrintSimulationState(this);
        foreach (DAESimulation item in allSimulations){
          printSimulationState.Invoke(item);
        }
      }
      

      /// <summary>
      /// Adds the acid impulse to every simulation at once so all curves stay comparable, then
      /// fires timerFun once after 500 ms (an infinite period disables repeating).
      /// </summary>
      internal void addAcidfun(double value)
      {
        // Debug output of the impulse size.
        var dbgf = new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("dat hit %e");
        FSharpFunc<double, Unit> print = Utils.dbgf<FSharpFunc<double, Unit>>(dbgf);
        print.Invoke(value);
        // The variable name is passed to each simulation's impulse closure, so it must match a
        // variable name used by every model in allSimulations.
        SeqModule.Iterate(new Closures.AddAcidImpulse("H3O.n", value), allSimulations);
        timer.Change(500, System.Threading.Timeout.Infinite);
      }
        
      /// <summary>
      /// Mirror of addAcidfun: prints the value, applies a base impulse on "OH.n" to every
      /// simulation, and schedules one timerFun call.
      /// </summary>
      internal void addBasefun(double value)
      {
            var dbgf = new PrintfFormat<FSharpFunc<double, Unit>, Unit, string, Unit, double>("dat hit %e bejz");
            FSharpFunc<double, Unit> print = Utils.dbgf<FSharpFunc<double, Unit>>(dbgf);
            print.Invoke(value);

            SeqModule.Iterate(new Closures.AddBaseImpulse("OH.n", value), allSimulations);
            // Change restarts the due time, so a second addition within 500 ms postpones the
            // single pending call rather than adding another.
            timer.Change(500, System.Threading.Timeout.Infinite);
      }
   }
}
