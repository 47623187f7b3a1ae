/*
 * Base controller for an actions panel prefab. It keeps the panel's message text and button array
 * and writes the text into the child label at LayoutHolder/TextHolder/MainText. Clicking a button
 * can show a target content in a given state through the scene's SceneDisplayControler. SetAnswers
 * does nothing here, so subclasses that handle typed answers override it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DranoNo.Controllers.Private 
{
	public class ActionsPrefabControler : MonoBehaviour
	{
		[SerializeField]
		protected Button[] buttons;
		[SerializeField]
		private bool customLabels;
		[HideInInspector]
		public string text;

		// Use this for initialization 
		void Start() 
		{
			// Pushes the serialized text into the label so text set before Start appears on
			// screen.
			this.SetText(this.text);
		}

		public int CountButtons() { return this.buttons.Length; }

		public string GetText() { return this.text; }

		public bool HasCustomLabels() { return this.customLabels; }

		public void SetText(string text)
		{
			this.text = text;
			this.transform.FindChild("LayoutHolder/TextHolder/MainText").GetComponent<Text>().text = text;
		}

		public void SetButtonText(int index, string text)
		{
			// Writes the first Text found under the button, so the label must be that button's
			// first Text child; index must be within buttons.
			this.buttons[index].GetComponentsInChildren<Text>()[0].text = text;
		}

		public virtual void SetAnswers(string[] answers) {}

		public virtual void SetButtonTarget(int index, GameObject target, int state)
		{
			// Each call adds another listener, so calling twice for one button makes a click show
			// content twice.
			if (target != null)
			{
				// Add listener for button click to show target content
				this.buttons[index].onClick.AddListener(() => {
					Object.FindObjectOfType<SceneDisplayControler>().ShowContent(target, state);
				});		
			}
		}
	}
}
