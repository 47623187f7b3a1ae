namespace Tortaria.Presentation.Acidbase
{
    using System;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Tortaria.ViewModels;

    public partial class AddAcidBaseViewModel
    {
        /// <summary>
        /// The slider picks the amount within one decade, 1 to 10 (µmol) times the order of
        /// magnitude chosen with the radios.
        /// </summary>
        const double SliderMin = 1.0;
        const double SliderMax = 10.0;

        /// <summary>
        /// The orders of magnitude of the radios, Radio01 (10^-1) to Radio1000 (10^3); the beaker
        /// widens by the same 1.4 per decade as the beakers of the buffers page.
        /// </summary>
        const double MinOrder = -1.0;
        const double MaxOrder = 3.0;
        const double WidthStep = 1.4;

        /// <summary>
        /// The dialog adding an acid or a base: texts by the kind, the amount from the slider and
        /// the order-of-magnitude radios (exactly one checked; Radio1 to start, matching baseOrder 0).
        /// </summary>
        public AddAcidBaseViewModel(AcidBaseAddType acidBaseAddType)
        {
            this.acidBaseAddType = acidBaseAddType;
            bool isAcid = acidBaseAddType == AcidBaseAddType.Acid;
            this.textHeading = new NotifyProperty<string> { Value = isAcid ? "Add acid" : "Add base" };
            this.textButton = new NotifyProperty<string> { Value = isAcid ? "Add acid" : "Add base" };
            this.beakerAcidBaseStateProperty = new NotifyProperty<string> { Value = isAcid ? "H3O+" : "OH-" };

            this.sliderVal = new BindingInputVariable(SliderMin, SliderMin, SliderMax);
            this.value = ViewModelUtils.detachedBindingOutputVarNorm(SliderMin, 0.0, SliderMax);
            this.width = ViewModelUtils.detachedBindingOutputVarNorm(beakerWidth(baseOrder), 0.0, 1.0);
            CommonExtensions.AddToObservable(sliderVal.UserValueChanged, FSharpFunc<double, Unit>.FromConverter(v => { value.SetValue(v); return null; }));

            this.radio1000 = orderRadio(MaxOrder);
            this.radio100 = orderRadio(2.0);
            this.radio10 = orderRadio(1.0);
            this.radio1 = orderRadio(0.0);
            this.radio01 = orderRadio(MinOrder);
        }

        internal ToggleVariable orderRadio(double ord)
        {
            ToggleVariable radio = new ToggleVariable(ord == baseOrder);
            CommonExtensions.AddToObservable(radio.UserValueChanged, FSharpFunc<bool, Unit>.FromConverter(isOn =>
            {
                if (isOn)
                {
                    baseOrder = ord;
                    width.SetValue(beakerWidth(ord));
                    foreach (ToggleVariable other in new[] { radio1000, radio100, radio10, radio1, radio01 })
                        if (other != radio) other.IsChecked = false;
                }
                return null;
            }));
            return radio;
        }

        /// <summary>0 for the smallest order, 1 for the largest, geometric between.</summary>
        internal static double beakerWidth(double ord)
        {
            return (Math.Pow(WidthStep, ord - MinOrder) - 1) / (Math.Pow(WidthStep, MaxOrder - MinOrder) - 1);
        }
    }
}
