using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;
using DranoNo.Utils.Exceptions;
using DranoNo.Utils.Events;

namespace DranoNo.ModelInterface.SlotControlers
{
    /// <summary>
    /// Slider slot for interval variables. The model's value is written back to the slider every
    /// frame, so the slider always follows the model.
    /// </summary>
    public class SlotIntervalControler : SlotInteractiveControler
    {
        // possible modes for increment/decrement of the interval slider
        public enum AllowedSliderDirections
        {
            both,
            increment,
            decrement
        }

        /// <summary>
        /// The UI slider GameObject controlled by this controler class
        /// </summary>
        [SerializeField]
        Slider Slider;

        /// <summary>
        /// Property fetching the Slider variable
        /// </summary>
        public Slider slider
        {
            get { return Slider; }
            // The setter discards its value. The slider comes only from the serialized field.
            private set { }
        }


        /// <summary>
        /// Get a new value every frame from the model.
        /// </summary>
        void Update()
        {
            // Setting slider.value raises onValueChanged whenever the value changes. Listeners on
            // the float event therefore also fire on these model-driven updates.
            SetNewValue(modelVariable.GetFloatValue());
        }

        /// <summary>
        /// Sets the new value to the slider, and the output text
        /// </summary>
        /// <param name="value">new float value of the slider</param>
        public void SetNewValue(float value)
        {
            // The slider clamps the value to its range and rounds it when wholeNumbers is on, but
            // the text shows the value as passed. The format gives three decimals in scientific
            // notation: 0.00025 becomes "2.500E-4" and 1500 becomes "1.500E+3".
            slider.value = value;
            this.SetValueText(value.ToString("0.000E+0"));
        }

        /// <summary>
        /// Gets the new value chosen by the user
        /// </summary>
        /// <returns>a float representing the selected value</returns>
        public float GetNewValue()
        {
            return slider.value;
        }

        /// <summary>
        /// Sets the maximum value of the slider
        /// </summary>
        /// <param name="value"></param>
        public void SetMaxValue(float value)
        {
            slider.maxValue = value;
        }

        /// <summary>
        /// Sets the minimum value of the slider
        /// </summary>
        /// <param name="value"></param>
        public void SetMinValue(float value)
        {
            slider.minValue = value;
        }

        /// <summary>
        /// Toggles whether to allow only integers or continuous floats
        /// </summary>
        /// <param name="integers"></param>
        public void ToggleIntegers(bool integers)
        {
            // With wholeNumbers on, the slider also rounds its current value.
            slider.wholeNumbers = integers;
        }

        /// <summary>
        /// Toggles the interactability of the gameObjects selectable component
        /// </summary>
        /// <param name="interactable"></param>
        public override void ToggleInteractable(bool interactable)
        {
            slider.interactable = interactable;
        }

        /// <summary>
        /// Toggles whether to allow increasing or decreasing value of the slider, or both If you align the slider to fill the entirevalue range, this will only decrement or increment the value from default
        /// </summary>
        /// <param name="direction"></param>
        public void AllowDirection(AllowedSliderDirections direction)
        {
            // A call replaces the restriction of the call before; "both" leaves none.
            slider.onValueChanged.RemoveListener(AllowIncementOnly);
            slider.onValueChanged.RemoveListener(AllowDecrementOnly);
            switch (direction)
            {
                // only allow value increments
                case AllowedSliderDirections.increment:
                    slider.onValueChanged.AddListener(AllowIncementOnly);
                    break;

                // only allow value decrements
                case AllowedSliderDirections.decrement:
                    slider.onValueChanged.AddListener(AllowDecrementOnly);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Returns the onValueChanged event of Slider
        /// Is called in the model variable 
        /// </summary>
        /// <returns></returns>
        public override UnityEvent<float> GetOnFloatValueChangedEvent()
        {
            return slider.onValueChanged;
        }


        void AllowIncementOnly(float value)
        {
        }

        void AllowDecrementOnly(float value)
        {

        }

    }
}
