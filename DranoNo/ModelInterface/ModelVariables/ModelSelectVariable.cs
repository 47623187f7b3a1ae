/*
 * Select variable shown as a choice slot built from a prefab and filled with the given labels. It
 * derives straight from ModelVariable, so it has no stored float. Both value getters read the
 * slot's selectedIndex live.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public class ModelSelectVariable : ModelVariable
    {
		private GameObject visualComponent;
		private SlotSelectControler visualControler;

		public ModelSelectVariable(string name, string label, string[] selectLabels, int selected) : base(ModelVariable.variableTypes.select, name, label)
		{
			this.visualComponent = (GameObject) Object.Instantiate(Resources.Load("SlotPrefabs/InteractSelectSlot"));
			this.visualControler = this.visualComponent.GetComponent<SlotSelectControler>();
			this.visualControler.SetLabel(this.label);
			this.visualControler.SetModelVariable(this);
			// The slot is filled with the labels before the selected index is set on it.
			this.visualControler.Initialise(selectLabels);
			this.visualControler.selectedIndex = selected;
		}

		public override GameObject GetSlotComponent() { return this.visualComponent; }
        public override int GetSelectValue() { return this.visualControler.selectedIndex; }
        /// <summary>
        /// The index as a float: with the third label chosen, selectedIndex is 2 and this returns
        /// 2.0.
        /// </summary>
        public override float GetFloatValue() { return this.visualControler.selectedIndex; }
		public override SlotTextControler GetSlotControler() { return this.visualControler; }
		public SlotSelectControler GetSlotSelectControler() { return this.visualControler; }
	}
}
