/*
 * Output variable displayed as a graph slot. The constructor loads the graph prefab, labels it,
 * links it back and sets the graph scale. It uses the output type, so the parameter bar shows it
 * on the output side.
 */
using UnityEngine;

using DranoNo.ModelInterface.SlotControlers;

namespace DranoNo.ModelInterface.ModelVariables
{
    public class ModelGraphOutputVariable : ModelOutputVariable
	{
		private float _value;

		private GameObject visualComponent;
		private SlotGraphControler visualControler;

		public ModelGraphOutputVariable(string name, string label, float graphScale) : base(name, label)
		{
			this.visualComponent = (GameObject) Object.Instantiate(Resources.Load("SlotPrefabs/DisplayGraphSlot"));
			this.visualControler = this.visualComponent.GetComponent<SlotGraphControler>();
			this.visualControler.SetLabel(this.label);
			this.visualControler.SetModelVariable(this);
			// The scale is passed straight to the slot controller.
			this.visualControler.SetGraphScale(graphScale);
		}

        public float value { get; private set; }
	    
		public override GameObject GetSlotComponent() { return this.visualComponent; }
		public override SlotTextControler GetSlotControler() { return this.visualControler; }
	}
}
