/*
 * Holds the bindable state for adding to an acid-base solution: the fields are internal and only
 * exposed through read-only properties, so the bound objects stay the same while their contents
 * change. GetValue combines the output value with the base order to give the scaled amount.
 */
namespace Tortaria.Presentation.Acidbase
{
    using System;
    using Tortaria.ViewModels;

    /// <summary>
    /// Viewmodel for adding to AcidBase solution
    /// </summary>
    [Serializable]
    public partial class AddAcidBaseViewModel
    {
        internal BindingOutputVariable width;
        internal BindingInputVariable sliderVal;
        internal BindingOutputVariable value;
        /// <summary>
        /// Decimal exponent used by GetValue; at its default of 0.0 the value is returned unscaled.
        /// </summary>
        internal double baseOrder = 0.0;
        internal double order = 0.0;
        internal AcidBaseAddType acidBaseAddType;

        internal ToggleVariable radio1000;
        internal ToggleVariable radio100;
        internal ToggleVariable radio10;
        internal ToggleVariable radio1;
        internal ToggleVariable radio01;
        internal NotifyProperty<string> beakerAcidBaseStateProperty;
        internal NotifyProperty<string> textButton;
        internal NotifyProperty<string> textHeading;

        /// <summary>
        /// Exposes the width field under the name BeakerWidth, which is the name bindings must use.
        /// </summary>
        public BindingOutputVariable BeakerWidth
        {
            get { return this.width; }
        }
        public ToggleVariable Radio01
        {
            get { return radio01; }
        }
        public ToggleVariable Radio1
        {
            get { return radio1; }
        }
        public ToggleVariable Radio10
        {
            get { return radio10; }
        }
        public ToggleVariable Radio100
        {
            get { return radio100; }
        }
        public ToggleVariable Radio1000
        {
            get { return radio1000; }
        }
        public NotifyProperty<string> Heading {
            get { return textHeading; }
        }
        public BindingInputVariable SliderValue
        {
            get
            {
                return this.sliderVal;
            }
        }

        public BindingOutputVariable Value
        {
            get
            {
                return this.value;
            }
        }
        /// <summary>
        /// Scales by ten to the base order: a value of 2.5 with baseOrder 3 gives 2500, and with
        /// baseOrder -2 gives 0.025.
        /// </summary>
        public double GetValue() {
            return this.value.Value * Math.Pow(10, this.baseOrder);
        }
        public NotifyProperty<string> ButtonText {
            get { 
                return textButton;
            }
        }
        public NotifyProperty<string> BeakerAcidBaseState
        {
            get
            {
                return beakerAcidBaseStateProperty;

            }
        }
    }
}
