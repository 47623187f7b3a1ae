/*
 * Exposes the acid-base page's simulation outputs and the CO2 slider input as read-only properties
 * for UI binding, and drives the DAESimulation held in simCont. Grabbing the slider pauses that
 * simulation, and releasing it hands simCont to ViewModelUtils.resimulate, so the two calls are
 * meant to come in pairs. updateWidth turns a concentration into a log-scaled bar width, and
 * timerFun copies simulationSpeed into the simulation on each call.
 */
using System;
using System.Linq;
using Tortaria.Solvers;
using Tortaria.ViewModels;
using Tortaria.Common;
using Microsoft.FSharp.Core;

namespace Tortaria.Presentation.Acidbase {
    /// <summary>
    /// View model for the page #3; acidbase disturbances.
    /// </summary>
    [Serializable()]
    public partial class Page03ViewModel {

        // UI information.
        internal ToggleVariable addAcidbaseWindowVisible;

        // Simulation variables.
        internal double simulationSpeed;
        internal double metabolismCO2;
        internal DAESimulation simCont;

        // Bindings.
        internal BindingOutputVariable bnd_ph;
        internal BindingOutputVariable bnd_h_l;
        internal BindingOutputVariable bnd_oh_l;
        internal BindingOutputVariable bnd_hb;
        internal BindingOutputVariable bnd_b;

        internal BindingOutputVariable bnd_hspd;
        internal BindingOutputVariable bnd_ohspd;
        internal BindingOutputVariable bnd_h2ospd;

        internal BindingInputVariable bnd_pco2Sli;

        #region Properties for UI.

        public BindingOutputVariable pH { get { return this.bnd_ph; } }
        public BindingOutputVariable HSpeed { get { return this.bnd_hspd; } }
        public BindingOutputVariable OHSpeed { get { return this.bnd_ohspd; } }
        public BindingOutputVariable H2OSpeed { get { return this.bnd_h2ospd; } }

        public BindingOutputVariable H { get { return this.bnd_h_l; } }
        public BindingOutputVariable OH { get { return this.bnd_oh_l; } }
        public BindingOutputVariable CO2 { get { return this.bnd_hb; } }
        public BindingOutputVariable HCO3 { get { return this.bnd_b; } }
        /// <summary>
        /// Both gas properties read the same field, so they always report equal values.
        /// </summary>
        public double GasCo2In { get { return metabolismCO2; } }   
        public double GasCo2Out { get { return metabolismCO2; } }

        public ToggleVariable AddAcidbaseWindowVisible
        {
            get
            {
                return this.addAcidbaseWindowVisible;
            }
        }
        public BindingInputVariable SliderCO2
        {
            get
            {
                return this.bnd_pco2Sli;
            }
           
        }

        /// <summary>
        /// Always zero; no field backs this value.
        /// </summary>
        public double SliderHCO3 { get { return 0; } }
        #endregion

        #region Methods for GUI.

        public void get_SliderCatch()
        {
            this.simCont.Pause();
        }

        public  void get_SliderReleased()
        {
            ViewModelUtils.resimulate(this.simCont);
        }


        internal void updateWidth(BindingVariable bnd_width, BindingVariable bnd_level,
            BindingVariable bnd_order, double v) {
            // Values for expressing plot widths used in VP.
            double MIN_LIMIT = -9;
            double MIN_DIV = 1.4;
            double MAX_LIMIT = -3;

            // maxVal is 1.4^6 (about 7.53), the top of the width scale before normalisation.
            double maxVal = Math.Pow(MIN_DIV, (MAX_LIMIT - MIN_LIMIT));

            // This is the decade of v, clamped to [-9, -3]. For v = 3e-5, midPos is -5 and curDif
            // is 4, so the width is (1.4^4 - 1)/(1.4^6 - 1), about 0.43. For v = 0, Log10 gives
            // -infinity, which clamps to -9 and gives width 0.
            double midPos = Math.Floor(Math.Log10(v));
            double renderPos = Math.Max(Math.Min(midPos, MAX_LIMIT),
                MIN_LIMIT);

            double curDif = renderPos - MIN_LIMIT;
            double newWidth = (Math.Pow(MIN_DIV, curDif) - 1) / (maxVal - 1);

            bnd_width.SetValue(newWidth);


            // The order is the decade above renderPos, for example 1e-4 when renderPos is -5, and
            // it also becomes the level's normalisation maximum.
            double newRender = Math.Pow(10, renderPos + 1);
            bnd_order.SetValue(newRender);

            bnd_level.NormMaxValueWithoutTrigger = newRender;
        }

        
        /// <summary>
        /// The argument is ignored, and each call re-applies simulationSpeed, so a speed change
        /// takes effect on the next call.
        /// </summary>
        internal void timerFun<T>(T _arg1) {
            this.simCont.VirtualTimeSpeed = simulationSpeed;
        }
        #endregion

    }
}
