using UnityEngine;

using UnityEngine.UI;
using DranoNo.ModelInterface.ModelVariables;

namespace DranoNo.ModelInterface.SlotControlers
{
    /// <summary>
    /// Base slot with a label and a value text. SetModelVariable must be called before the first
    /// Update, because Update reads modelVariable.
    /// </summary>
    public class SlotTextControler : MonoBehaviour
    {
        [SerializeField]
        Text label;

        [SerializeField]
        Text valueText;

        /// <summary>
        /// Should be defined in SetModelVariable()
        /// </summary>
        protected ModelVariable modelVariable;

        void Update()
        {
            // Only interval variables refresh the value text here.
            if (modelVariable.variableType == ModelVariable.variableTypes.interval)
            {
                print(modelVariable.variableType);
                SetValueText(modelVariable.GetFloatValue().ToString());
            }
        }

        /// <summary>
        /// Set the name of the parameter
        /// </summary>
        /// <param name="label"></param>
        public void SetLabel(string label)
        {
            this.label.text = label;
        }

        /// <summary>
        /// Display a new value of the parameter
        /// </summary>
        /// <param name="text"></param>
        public void SetValueText(string text)
        {
            // valueText is optional for setting. A slot without one simply shows no value.
            if (valueText != null) valueText.text = text;
        }

        /// <summary>
        /// Sets the interactable model variable object
        /// </summary>
        /// <param name="modelVariable"></param>
        public void SetModelVariable(ModelVariable modelVariable)
        {
            this.modelVariable = modelVariable;
        }

        /// <summary>
        /// Gets the name of the parameter
        /// </summary>
        /// <returns></returns>
        public string GetLabel()
        {
            return label.text;
        }

        /// <summary>
        /// Gets the current output value of the parameter
        /// </summary>
        /// <returns></returns>
        public string GetValueText()
        {
            return valueText.text;
        }
    }
}
