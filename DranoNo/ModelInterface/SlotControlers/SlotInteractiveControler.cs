using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;
using DranoNo.Utils.Exceptions;

namespace DranoNo.ModelInterface.SlotControlers
{
    /// <summary>
    /// Base for slots the user can change. Each subclass overrides only the event getter for its
    /// own value type. Asking for any other type throws WrongVariableTypeException rather than
    /// returning null.
    /// </summary>
    public abstract class SlotInteractiveControler : SlotTextControler
    {
        /// <summary>
        /// onValueChanged event for a slider controler
        /// </summary>
        /// <returns></returns>
        public virtual UnityEvent<float> GetOnFloatValueChangedEvent()
        {
            throw new WrongVariableTypeException();
        }

        /// <summary>
        /// onValueChanged event for a buttonCount controler
        /// </summary>
        /// <returns></returns>
        public virtual UnityEvent<int> GetOnSelectValueChangedEvent()
        {
            throw new WrongVariableTypeException();
        }

        /// <summary>
        /// onValueChanged event for a toggle controler
        /// </summary>
        /// <returns></returns>
        public virtual UnityEvent<bool> GetOnBooleanValueChangedEvent()
        {
            throw new WrongVariableTypeException();
        }

        /// <summary>
        /// Toggles the interactability of the gameObjects selectable component
        /// </summary>
        /// <param name="interactable"></param>
        public abstract void ToggleInteractable(bool interactable);

    }
}
