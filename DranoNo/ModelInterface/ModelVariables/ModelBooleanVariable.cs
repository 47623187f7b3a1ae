/*
 * Boolean model variable shown as a toggle slot. The constructor builds the slot from a prefab,
 * labels it, links it back and sets its initial state. The bool value is always read live from the
 * toggle. Its type is boolean, not output, so the parameter bar places it on the input side.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public class ModelBooleanVariable : ModelOutputVariable
	{
		private GameObject visualComponent;
		private SlotBooleanControler visualControler;

		public ModelBooleanVariable(string name, string label, bool initial) : base(ModelVariable.variableTypes.boolean, name, label)
		{
			this.visualComponent = (GameObject) Object.Instantiate(Resources.Load("SlotPrefabs/InteractBooleanSlot"));
			this.visualControler = this.visualComponent.GetComponent<SlotBooleanControler>();
			this.visualControler.SetLabel(this.label);
			this.visualControler.SetModelVariable(this);
			this.visualControler.ToggleValue(initial);
		}


        /// <summary>
        /// Read from the slot on every call, so it always matches the toggle.
        /// </summary>
        public override bool GetBoolValue() { return this.visualControler.GetNewValue(); }

		public override GameObject GetSlotComponent() { return this.visualComponent; }
		public override SlotTextControler GetSlotControler() { return this.visualControler; }
		public SlotBooleanControler GetSlotBooleanControler() { return this.visualControler; }

	}
}
