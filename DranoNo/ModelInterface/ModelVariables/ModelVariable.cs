/*
 * Abstract base for every model variable. It keeps type, name and label. Typed getters throw
 * WrongVariableTypeException unless a subclass overrides them, so calling the wrong one for a
 * variable fails at run time. The slot getters return null by default.
 */
using UnityEngine;

using DranoNo.Utils.Exceptions;
using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public abstract class ModelVariable
    {
        /// <summary>
        /// The parameter bar sends output variables to the output side and all other types to the
        /// input side.
        /// </summary>
        public enum variableTypes
        {
            // Maps on C# types: - is OutVar (float)
            output,
            // float
            interval,
            // int
            select,
            // bool
            boolean
        };

        public string label;

        public ModelVariable(ModelVariable.variableTypes variableType, string name, string label)
        {
            this.variableType = variableType;
            this.name = name;
            this.label = label;
        }
        
        public ModelVariable.variableTypes variableType { get; protected set; }

        public string name { get; protected set; }

		// Getters to extend in children classes
        public virtual float GetFloatValue() { throw new WrongVariableTypeException(); }
        /// <summary>
        /// Only ModelSelectVariable overrides this; any other variable throws.
        /// </summary>
        public virtual int GetSelectValue() { throw new WrongVariableTypeException(); }
        /// <summary>
        /// Only ModelBooleanVariable overrides this.
        /// </summary>
        public virtual bool GetBoolValue() { throw new WrongVariableTypeException(); }
		
		/// <summary>
		/// Null when a variable has no slot of its own.
		/// </summary>
		public virtual GameObject GetSlotComponent() { return null; }
		public virtual SlotTextControler GetSlotControler() { return null; }
	}
}
