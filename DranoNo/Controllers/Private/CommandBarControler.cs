using UnityEngine;
using UnityEngine.UI;

using DranoNo.Utils;

namespace DranoNo.Controllers.Private
{
    /// <summary>
    /// Bottom command bar: navigation buttons, the animated action bar with its show/hide button,
    /// and timer and stopwatch labels.
    /// </summary>
    public class CommandBarControler : MonoBehaviour 
    {
        private static string HIDE_BUTTON_LABEL  = string.Empty;
    	private static string SHOW_BUTTON_LABEL  = string.Empty;
		private static string ANIMATOR_TOGGLE_NAME = "isHidden";
		private static string TIMER_LABEL = "Time left: ";
		private static string STOPWATCH_LABEL = "Time spent: ";

		[SerializeField]
        private GameObject contentControlHolder;
		[SerializeField]
		private GameObject actionBar;
		[SerializeField]
		private Button nextButton;
		[SerializeField]
		private Button prevButton;
		[SerializeField]
		private Button hideButton;
		[SerializeField]
		private Timer timer;
		[SerializeField]
		private StopWatch stopWatch;
		[SerializeField]
		private Text timerLabel;
		[SerializeField]
		private Text stopWatchLabel;

		private SceneDisplayControler sceneDisplayControler = null;
		private Animator animator = null;
        private bool actionBarHidden = false;
        private bool userHiddenBar = false;
        private GameObject actions = null;


		// Use this for initialization
		private void Start()
		{
			this.sceneDisplayControler = contentControlHolder.GetComponent<SceneDisplayControler>();

			// Animator
			this.InitAnimator();

			// Show ActionBar (will change the hideButton label)
			// Required in order to get the right labels
			this.ToggleActionBarShowHideButton();

		    // Set the hide button position to off screen
		    Vector2 pos = this.hideButton.transform.GetComponent<RectTransform>().anchoredPosition;
		    // Moves the show/hide button horizontally to -30 on its anchor, as set up here rather
		    // than in the scene.
		    pos.x = -30f;
		    this.hideButton.transform.GetComponent<RectTransform>().anchoredPosition = pos;
        }
		
		// Update is called once per frame
		private void Update()
		{
			// Update timer labels
			if (this.timerLabel.enabled) this.timerLabel.text = CommandBarControler.TIMER_LABEL + this.timer.GetRemainingTimeString();
			// Labels are refreshed every frame only while enabled, so a disabled timer or
			// stopwatch costs no string work.
			if (this.stopWatchLabel.enabled) this.stopWatchLabel.text = CommandBarControler.STOPWATCH_LABEL + this.stopWatch.GetRecordedTimeString();
		}

		public void SetAndStartTimer(int minutes, int seconds) 
		{ 
			// Stop any timer first 
			this.timer.StopCounting();
			// Reset and set new time
			this.timer.SetTime(minutes, seconds);
			// Show timer labal
			this.timerLabel.enabled = true;
			// Start counting
			this.timer.StartCounting();
		}

		public void SetAndStartStopWatch() 
		{ 
			// Stop any stop watch first 
			this.stopWatch.StopRecording();
			// Reset and set new time
			this.stopWatch.ResetRecording();
			// Show timer labal
			this.stopWatchLabel.enabled = true;
			// Start counting
			this.stopWatch.StartRecording();
		}

		public void DisableTimer() 
		{ 
			this.timer.StopCounting();
			this.timerLabel.enabled = false;
		}

		public void DisableStopWatch() 
		{ 
			this.stopWatch.StopRecording();
			// Unlike DisableTimer, the stopwatch is also reset so a later screen starts from zero.
			this.stopWatch.ResetRecording();
			this.stopWatchLabel.enabled = false;
		}

		public void SetMainMessage(string text)
		{
			this.transform.Find("MainBar/MainMessage").GetComponent<Text>().text = text;
		}

		public void SetActions(GameObject actionsPrefab, string message, GameObject[] buttonTargets, int[] targetStates, string[] buttonLabels, string[] answers)
		{
			// Reset
			this.ResetActions();

			// Create and set message and buttons
			if (actionsPrefab != null)
			{
				// Create prefab UI
				this.actions = (GameObject) Instantiate(actionsPrefab);
				this.actions.transform.SetParent(this.transform.Find("ActionBar"), false);
				this.actions.SetActive(true);

				// Get the prefab controler
				ActionsPrefabControler controler = actions.GetComponent<ActionsPrefabControler>();

				// Set the messsage
				controler.SetText(message);
                
                // Handle textual answers 
                controler.SetAnswers(answers);

				// Set custom labels
				if (controler.HasCustomLabels())
				{
					// Assumes the prefab has at least as many buttons as labels; extra labels
					// would index past the buttons array.
					int nLabels = buttonLabels.Length;
					for (int i = 0; i < nLabels; i++)
					{
						controler.SetButtonText(i, buttonLabels[i]);
					}
				}

				// Set button targets
				int targets = buttonTargets.Length;

				// targetStates must be at least as long as buttonTargets, since both are read with
				// the same index.
				for (int i = 0; i < targets; i++)
				{
					controler.SetButtonTarget(i, buttonTargets[i], targetStates[i]);
				}

				// If user hasn't hidden the action bar already, show it
                if (!this.userHiddenBar) this.ShowActionBar();

				// Enable the hide button
				this.EnableShowHideButton();
            }
		}

        /// <summary>
        /// The destroyed instance is still referenced by actions until SetActions replaces it.
        /// </summary>
        public void ResetActions()
        {
            // Remove prefabs
            if (this.actions != null)
            {
                Destroy(this.actions);
            }

			// Hide action bar
            this.HideActionBar();

			// Disable hide button 
			this.DisableShowHideButton();
        }

		public void SetTimers(bool timer, int mins, int secs, bool stopWatch, GameObject target, int targetState)
		{
			// Remove previous listeners
			this.timer.expiredEvent.RemoveAllListeners();

			// Do timer actions..
			if (timer) 
			{

				// Set and start timer
				this.SetAndStartTimer(mins, secs);

				// Add listener if target is specified
				if (target != null)
				{
					this.timer.expiredEvent.AddListener(() => {
						// The target is only shown when the timer expires; without a target expiry
						// does nothing.
						this.sceneDisplayControler.ShowContent(target, targetState);
					});
				}
			} 
			// Disable timer
			else
			{
				this.DisableTimer();
			}

			// Do stop watch actions..
			if (stopWatch)
			{
				this.SetAndStartStopWatch();
			}
			else
			{
				// Disable stop watch
				this.DisableStopWatch();
			}
		}

        #region UIEvents

        [System.Obsolete("The exit button is currently disabled, and the main menu has been removed.")]
        public void ExitButtonPressed() {}

        public void HideButtonPressed()
        {
            // Check current state of the action bar and toggle
            if (this.actionBarHidden)
            {
                this.ShowActionBar();
                // userHiddenBar records only the user's choice, so SetActions knows whether to
                // reopen the bar.
                this.userHiddenBar = false;
            }
            else
            {
                this.HideActionBar();
                this.userHiddenBar = true;
            }

            // Toggle widget label to match action bar state
            this.ToggleActionBarShowHideButton();
        }

        public void NextButtonPressed()
        {
            this.sceneDisplayControler.ShowNextContent();
        }

        public void PrevButtonPressed()
        {
            this.sceneDisplayControler.ShowPrevContent();
        }

		public void DisableNextButton()
		{
			this.nextButton.interactable = false;
		}

		public void DisablePrevButton()
		{
			this.prevButton.interactable = false;
		}

		public void EnableNextButton()
		{
			this.nextButton.interactable = true;
		}

		public void EnablePrevButton()
		{
			this.prevButton.interactable = true;
		}

        #endregion

        #region PrivateMethods
        
        private void InitAnimator()
        {
            if (this.animator == null)
            {
                this.animator = this.gameObject.GetComponent<Animator>();
                // Runs only when the animator is first fetched; the GameObject must have an
                // Animator or this throws.
                this.animator.SetBool(CommandBarControler.ANIMATOR_TOGGLE_NAME, false);
            }
        }
        
        private void ToggleActionBarShowHideButton()
        {
            // Change labels for show/hide
            if (this.actionBarHidden == true)
            {
                this.hideButton.GetComponentInChildren<Text>().text = CommandBarControler.SHOW_BUTTON_LABEL;
            }
            else
            {
                this.hideButton.GetComponentInChildren<Text>().text = CommandBarControler.HIDE_BUTTON_LABEL;
            }
        }
        
        private void ShowActionBar()
        {
            this.InitAnimator();

            // Play animator
            this.animator.enabled = true;
            this.animator.Play("CommandBarShow");
            // The isHidden flag is kept in step with the played state so animator transitions
            // agree with actionBarHidden.
            this.animator.SetBool(CommandBarControler.ANIMATOR_TOGGLE_NAME, false);

            // Toggle state
            this.actionBarHidden = false;

            // Update widget label and state
            this.ToggleActionBarShowHideButton();
        }
        
        private void HideActionBar()
        {   
            this.InitAnimator();
            
            // Play animator
            this.animator.enabled = true;
            this.animator.Play("CommandBarHide");
            this.animator.SetBool(CommandBarControler.ANIMATOR_TOGGLE_NAME, true);
            
            // Toggle state
            this.actionBarHidden = true;
            
            // Update widget label and state
            this.ToggleActionBarShowHideButton();
        }

		private void DisableShowHideButton()
		{
			// Disables clicks, makes the button transparent and hides its image; it needs both a
			// CanvasGroup and an Image component.
			this.hideButton.enabled = false;
			this.hideButton.GetComponent<CanvasGroup>().alpha = 0;
			this.hideButton.GetComponent<Image>().enabled = false;
		}

		private void EnableShowHideButton()
		{
			this.hideButton.enabled = true;
			this.hideButton.GetComponent<CanvasGroup>().alpha = 1;
			this.hideButton.GetComponent<Image>().enabled = true;
		}

        #endregion
	}
}
