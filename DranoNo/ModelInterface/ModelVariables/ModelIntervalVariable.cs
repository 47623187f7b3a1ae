/*
 * Numeric input variable shown as a slider slot. The constructor builds the slot, sets its bounds,
 * initial value and integer mode, and uses the interval type so it goes to the input bar.
 * GetFloatValue returns the value stored in the base class, not the slider position.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public class ModelIntervalVariable : ModelOutputVariable
	{
		private GameObject visualComponent;
		private SlotIntervalControler visualControler;

		/// <summary>
		/// The slot gets min and max first, then the initial value, then the integer toggle.
		/// </summary>
		public ModelIntervalVariable(string name, string label, float initial, float min, float max, bool integers) : base(ModelVariable.variableTypes.interval, name, label)
		{
			this.visualComponent = (GameObject) Object.Instantiate(Resources.Load("SlotPrefabs/InteractSliderSlot"));
			this.visualControler = this.visualComponent.GetComponent<SlotIntervalControler>();
			this.visualControler.SetLabel(this.label);
			this.visualControler.SetModelVariable(this);
			this.visualControler.SetMinValue(min);
			this.visualControler.SetMaxValue(max);
			this.visualControler.SetNewValue(initial);
			this.visualControler.ToggleIntegers(integers);
		}

		/// <summary>
		/// Returns the value last set through SetFloatValue; it starts at 0 until then.
		/// </summary>
		public override float GetFloatValue() { return base.GetFloatValue(); }
	    
		public override GameObject GetSlotComponent() { return this.visualComponent; }
		public override SlotTextControler GetSlotControler() { return this.visualControler; }
		public SlotIntervalControler GetSlotIntervalControler() { return this.visualControler; }
	}
}
