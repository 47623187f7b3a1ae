/*
 * Base for variables that carry a float value. The value starts at 0 and only changes through the
 * virtual SetFloatValue, and GetFloatValue returns it. Subclasses pick their variable type through
 * the protected constructors.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public class ModelOutputVariable : ModelVariable
    {
        /// <summary>
        /// The public constructor makes a plain output variable with no label.
        /// </summary>
        public ModelOutputVariable(string name) : base(ModelVariable.variableTypes.output, name, null)
        {
        }
        
        protected ModelOutputVariable(string name, string label) : base(ModelVariable.variableTypes.output, name, label)
        {
        }
        
        protected ModelOutputVariable(ModelVariable.variableTypes variableType, string name, string label) : base(variableType, name, label)
        {
        }
        
        /// <summary>
        /// The setter is private; outside code changes the value through SetFloatValue.
        /// </summary>
        public float value { get; private set; }

        public override float GetFloatValue() { return this.value; }
        
        public virtual void SetFloatValue(float value)
        {
            this.value = value;
        }
	}
}
