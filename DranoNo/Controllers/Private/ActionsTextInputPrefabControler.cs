/*
 * Actions panel with a text field whose answer gates its buttons. A button click first stores the
 * typed text in ContentController.latestTextAnswer so the text survives scene switches. It then
 * compares the text with the accepted answers. A match resets the text colour and shows the target
 * through SceneDisplayControler. No match turns the text red. SetAnswers stores the accepted list
 * and restores and checks any stored text.
 */
using UnityEngine;
using UnityEngine.UI;

using DranoNo.Controllers.Public;

namespace DranoNo.Controllers.Private 
{
	public class ActionsTextInputPrefabControler : ActionsPrefabControler
	{
		private static Color32 DEFAULT_COLOR = new Color32 (50, 50, 50, 255);
		private static Color32 WRONG_COLOR = Color.red;
        
        [SerializeField]
        private InputField answerInput; 
		[HideInInspector]
        [SerializeField]
        private string[] acceptedAnswers;
        
		// Use this for initialization 
		void Start() 
		{
			this.SetText(this.text);
		}

        public override void SetAnswers(string[] answers)
        {
            this.acceptedAnswers = answers;

            // The restore depends on the accepted answers, so they are stored first.
            this.CheckLatestAnswer();
        }

		public override void SetButtonTarget(int index, GameObject target, int state)
		{

			if (target != null)
			{
				// Add listener for button click to show target content
				this.buttons[index].onClick.AddListener(() => {
					// Unlike the base class, the click only moves on when the answer check passes.
					this.SetTargetCheckAnswer(target, state);
				});		
			}
		}
        
        /// <summary>
        /// Comparison is exact and case-sensitive: with accepted {"42"}, typing "42 " turns the
        /// text red and stays on the panel. A null accepted list counts as empty, so no answer
        /// passes. The typed text is stored even when it is wrong.
        /// </summary>
        private void SetTargetCheckAnswer(GameObject target, int state) 
        {
            // Used to keep the text when switching scenes
            Object.FindObjectOfType<ContentController>().latestTextAnswer = this.answerInput.text;
            
            foreach (string accepted in this.acceptedAnswers ?? new string[0])
            {
                if (accepted == this.answerInput.text)
                {
                    this.answerInput.textComponent.color = DEFAULT_COLOR;
                    Object.FindObjectOfType<SceneDisplayControler>().ShowContent(target, state);
                    return;
                }
            }

            // If none show a red text 
            this.answerInput.textComponent.color = WRONG_COLOR;
        }
        
        /// <summary>
        /// Does nothing when no answer is stored. Otherwise it puts the stored text back in the
        /// field and colours it by the same rule as a click, without showing any content.
        /// </summary>
        private void CheckLatestAnswer()
        {
            // Retrieve the latest answer if any (used to switch between scenes)
            if (Object.FindObjectOfType<ContentController>().latestTextAnswer.Length > 0) 
            {
                this.answerInput.text = Object.FindObjectOfType<ContentController>().latestTextAnswer;
                foreach (string accepted in this.acceptedAnswers ?? new string[0])
                {
                    if (accepted == this.answerInput.text)
                    {
                        this.answerInput.textComponent.color = DEFAULT_COLOR;
                        return;
                    }
                }

                // If none show a red text
                this.answerInput.textComponent.color = WRONG_COLOR;
            }
        }
	}
}
