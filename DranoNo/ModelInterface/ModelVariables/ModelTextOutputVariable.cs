/*
 * Output variable shown as a text slot. Its visible value label is separate text set on the slot.
 * The float value lives in ModelOutputVariable.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
	public class ModelTextOutputVariable : ModelOutputVariable
    {
		private GameObject visualComponent;
		private SlotTextControler visualControler;

		public ModelTextOutputVariable(string name, string label) : base(name, label)
		{
			this.visualComponent = (GameObject) Object.Instantiate(Resources.Load("SlotPrefabs/DisplayStringSlot"));
			this.visualControler = this.visualComponent.GetComponent<SlotTextControler>();
			this.visualControler.SetLabel(this.label);
			this.visualControler.SetModelVariable(this);
		}
	    
        /// <summary>
        /// Changes only the displayed text, not the float value.
        /// </summary>
        public void SetValueLabel(string label) { this.visualControler.SetValueText(label); }
        public string GetValueLabel() { return this.visualControler.GetValueText(); }
    	
    	public override float GetFloatValue() { return base.GetFloatValue(); }
		public override GameObject GetSlotComponent() { return this.visualComponent; }
		public override SlotTextControler GetSlotControler() { return this.visualControler; }
	}
}
