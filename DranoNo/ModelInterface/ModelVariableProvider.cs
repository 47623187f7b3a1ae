using UnityEngine;
using System.Collections.Generic;

using DranoNo.ModelInterface.ModelVariables;
using DranoNo.Utils.Exceptions;

namespace DranoNo.ModelInterface
{
    /// <summary>
    /// Base for model-specific providers. Initialise must fill variables, which is null until then,
    /// so the lookups would throw before it.
    /// </summary>
    public abstract class ModelVariableProvider : MonoBehaviour
    {
        protected Dictionary<string, ModelVariable> variables;

        public abstract void Initialise();

        /// <summary>
        /// Returns all defined model variables for the model in the current scene
        /// </summary>
        /// <returns>An array of created ModelVariables</returns>
        public virtual ModelVariable[] GetAllVariables()
        {
            // Copied into a new array. The order follows dictionary enumeration, which is not
            // guaranteed to match insertion order.
            ModelVariable[] to = new ModelVariable[variables.Count];
            variables.Values.CopyTo(to, 0);

            return to;
        }

        /// <summary>
        /// Gets the specified ModelVariable
        /// Throws an exception when variable is not found
        /// </summary>
        /// <param name="name">Name of the ModelVariable</param>
        /// <returns>The specified ModelVariable object</returns>
        public virtual ModelVariable GetVariable(string name)
        {
	        ModelVariable toReturn = null;
	        // A missing name throws VariableNotFoundException instead of returning null. A null
	        // name makes the dictionary throw ArgumentNullException.
	        if (variables.TryGetValue(name, out toReturn))
	        {
                return toReturn;
	        }
            else
            {
                throw new VariableNotFoundException(name);
            }
        }


        /// <summary>
        /// Returns the current value of the specified model variable, variably casted to a corresponding data type
        /// </summary>
        /// <param name="name">Name of the variable</param>
        /// <returns>The value of the variable</returns>
        public virtual System.Object GetVariableValue(string name)
        {
            ModelVariable variable = GetVariable(name);

            switch (variable.variableType)
            {
                // Output and interval variables are both floats. The value comes back boxed for
                // the caller to cast, and an unknown type returns null.
                case ModelVariable.variableTypes.output:
                case ModelVariable.variableTypes.interval:
                    return variable.GetFloatValue();

                case ModelVariable.variableTypes.boolean:
                    return variable.GetBoolValue();

                case ModelVariable.variableTypes.select:
                    return variable.GetSelectValue();

                default:
                    return null;
            }
        }
    }

}
