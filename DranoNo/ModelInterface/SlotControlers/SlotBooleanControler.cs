using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

namespace DranoNo.ModelInterface.SlotControlers
{
    /// <summary>
    /// Toggle slot for boolean variables. Only the boolean event getter is overridden, so the float
    /// and select getters throw WrongVariableTypeException.
    /// </summary>
    public class SlotBooleanControler : SlotInteractiveControler
    {
        [SerializeField]
        Toggle toggle;

        /// <summary>
        /// Sets the toggle to the selected value
        /// </summary>
        /// <param name="value"> Boolean representation</param>
        public void ToggleValue(bool value)
        {
            // Setting isOn raises onValueChanged when the value actually changes.
            toggle.isOn = value;
        }


        /// <summary>
        /// Returns the boolean value represented by the toggle
        /// </summary>
        /// <returns>Boolean value representing the click state of the toggle</returns>
        public bool GetNewValue()
        {
            return toggle.isOn;
        }

        /// <summary>
        /// Returns the onValueChange event of Toggle
        /// Is called in the model variable 
        /// </summary>
        /// <returns></returns>
        public override UnityEvent<bool> GetOnBooleanValueChangedEvent()
        {
            return toggle.onValueChanged;
        }

        /// <summary>
        /// Toggles the interactability of the gameObjects selectable component
        /// </summary>
        /// <param name="interactable"></param>
        public override void ToggleInteractable(bool interactable)
        {
            toggle.interactable = interactable;
        }
       
    }
}
