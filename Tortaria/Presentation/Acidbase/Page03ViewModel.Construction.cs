using System;
using System.Threading;
using Tortaria.Models.Acidbase.Scr3Bicarbonate;
using Tortaria.Solvers;
using Tortaria.ViewModels;

namespace Tortaria.Presentation.Acidbase {
    public partial class Page03ViewModel {

        /// <summary>Simulated seconds per real second.</summary>
        const double SimulationSpeed = 1.0;

        /// <summary>Range of the CO2 slider, partial pressure in mmHg (normal 40).</summary>
        const double PCO2Min = 10.0;
        const double PCO2Max = 100.0;

        /// <summary>Full scale of the shown levels (mol/L) and reaction flows (mol/s).</summary>
        const double IonLevelMax = 1.0E-6;
        const double CarbonLevelMax = 0.05;
        const double SpeedMax = 1.0E-6;

        /// <summary>How often, in ms, the speed setting is copied into the running simulation.</summary>
        const int SpeedUpdatePeriod = 1000;

        internal Timer timer;

        /// <summary>
        /// The open bicarbonate buffer (CO2 dissolved from the air at pCO2, HCO3-), started at once.
        /// </summary>
        public Page03ViewModel() {
            DAESystemMetadata m = OpenBicarbonateBuffer.SystemMetadata;
            this.simulationSpeed = SimulationSpeed;
            SimVarInfo[] outputs = {
                m.SimVarInfo("pH"), m.SimVarInfo("H3O.c"), m.SimVarInfo("OH.c"), m.SimVarInfo("HBuff.c"), m.SimVarInfo("Buff.c"),
                m.SimVarInfo("H3O.rNet"), m.SimVarInfo("OH.rNet"), m.SimVarInfo("H2O.rNet") };
            this.simCont = ViewModelUtils.createSimulation(m.NewSystem(), double.PositiveInfinity, 0.01, 1e-6, outputs);
            this.simCont.VirtualTimeSpeed = simulationSpeed;
            this.metabolismCO2 = simCont.System[m.SimVarInfo("Co2MetabolismFlow")];

            this.bnd_ph = output(outputs[0], 0.0, 14.0);
            this.bnd_h_l = output(outputs[1], 0.0, IonLevelMax);
            this.bnd_oh_l = output(outputs[2], 0.0, IonLevelMax);
            this.bnd_hb = output(outputs[3], 0.0, CarbonLevelMax);
            this.bnd_b = output(outputs[4], 0.0, CarbonLevelMax);
            this.bnd_hspd = output(outputs[5], -SpeedMax, SpeedMax);
            this.bnd_ohspd = output(outputs[6], -SpeedMax, SpeedMax);
            this.bnd_h2ospd = output(outputs[7], -SpeedMax, SpeedMax);

            this.bnd_pco2Sli = ViewModelUtils.attachedBindingInputVarNorm(simCont, m.SimVarInfo("pCO2"), PCO2Min, PCO2Max);
            this.addAcidbaseWindowVisible = new ToggleVariable(false);

            this.timer = new Timer(timerFun<object>, null, SpeedUpdatePeriod, SpeedUpdatePeriod);
            this.simCont.Simulate(ViewService.Instance.RenderingTick);
        }

        internal BindingOutputVariable output(SimVarInfo svi, double minNorm, double maxNorm) {
            return ViewModelUtils.attachedBindingOutputVarNorm(simCont, svi, simCont.System[svi], minNorm, maxNorm);
        }
    }
}
