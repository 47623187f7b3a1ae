/*
 * Per-content settings component. It holds the actions panel data and the timer and stopwatch
 * options. It also holds the forced screen orientation, the optional model and a link to the next
 * content with the state to open it in. Other controllers read these through getters. It tracks
 * whether the content is shown and lazily fetches and initialises the ModelVariableProvider on the
 * same GameObject. latestTextAnswer holds the last typed answer, which text-input action panels
 * read and write to keep it across switches.
 */
using UnityEngine;
using UnityEngine.UI;
using DranoNo.ModelInterface;
using DranoNo.ModelInterface.ModelVariables;
using DranoNo.Controllers.Private;

using DranoNo.Utils.Exceptions;
using DranoNo.Utils;

namespace DranoNo.Controllers.Public
{
    public sealed class ContentController : MonoBehaviour
    {
		[SerializeField]
		private string contentName;
		[SerializeField]
		private ContentController nextContent;
		[SerializeField]
		private int nextContentState;
		[SerializeField]
		private ScreenOrientation forceScreenOrientation;
		[SerializeField]
		private bool showTimer;
		[SerializeField]
		private bool showStopWatch;
		[SerializeField]
		private int timerMinutes;
		[SerializeField]
		private int timerSeconds;
		[SerializeField]
		private GameObject timerTarget;
		[SerializeField]
		private int timerTargetState;
		[SerializeField]
		private bool hasModel;
		[SerializeField]
		private string modelName;
		[SerializeField]
        public GameObject actionsPrefab;
		[SerializeField]
        public string actionsMessage; 
		[SerializeField]
        public string[] actionsButtonLabels;
		[SerializeField]
		public GameObject[] actionsButtonTargets;
		[SerializeField]
        public int[] actionsButtonTargetStates;
		[SerializeField]
        public string[] actionsAnswers;

		/// <summary>
		/// Filled on first GetModelVariableProvider call.
		/// </summary>
		private ModelVariableProvider mvp;

		/// <summary>
		/// Free integer passed between contents; no range is checked here.
		/// </summary>
		[SerializeField]
		private int state = 0;
		private GameObject actions;
        /// <summary>
        /// Set by ShowContent so Start does not hide content that was already shown.
        /// </summary>
        private bool activated = false;
        /// <summary>
        /// Starts empty, so the text-input panel's Length check finds nothing to restore until an
        /// answer is stored.
        /// </summary>
        public string latestTextAnswer = string.Empty;

        // Use this for initialization 
        void Start()
        {
			// Content shown through ShowContent before its Start runs stays visible; everything
			// else starts hidden.
			if (!this.activated) { this.HideContent(); }

			// Disable scrollbar
			Transform scrollbar = this.transform.Find("Scrollbar");
			// The Scrollbar child is optional and is disabled when present.
			if (scrollbar != null) { scrollbar.gameObject.SetActive(false); }
        }

        public GameObject GetActionsPrefab() { return this.actionsPrefab; }
        public string GetActionsMessage() { return this.actionsMessage; }
        public string[] GetActionsButtonLabels() { return this.actionsButtonLabels; }
        public GameObject[] GetActionsButtonTargets() { return this.actionsButtonTargets; }
        public int[] GetActionsButtonTargetStates() { return this.actionsButtonTargetStates; }
        public string[] GetActionsAnswers() { return this.actionsAnswers; }

		public void SetState(int state) { this.state = state; }

		public int GetState() { return this.state; }

        public bool HasModel() { return this.hasModel; }

        public string GetModelName() { return this.modelName; }

        public void ShowContent()
        {
            this.gameObject.SetActive(true);
            this.activated = true;
        }

        public void HideContent()
        {
            this.gameObject.SetActive(false);
            this.activated = false;
        }

        public bool HasNextContent()
        {
            return this.nextContent != null;
        }

        public ContentController GetNextContentControler()
        {
            // Same as reading nextContent; returns null when none is set.
            if (this.HasNextContent()) { return this.nextContent; }
            return null;
        }

        public int GetNextContentState()
        {
            return this.nextContentState;
        }

		public string GetContentName()
		{
			return this.contentName;
		}

		/// <summary>
		/// The first call finds the component, calls Initialise once and caches it; later calls
		/// return the cached one. With no provider attached it throws
		/// VariableProviderNotAttachedException and caches nothing, so each later call throws
		/// again.
		/// </summary>
		public ModelVariableProvider GetModelVariableProvider()
        {
            // Defacto initialization if not manually initialized
            if (this.mvp == null)
            {
                // Get ModelVariableProvider and if not found, throw exception
                this.mvp = this.gameObject.GetComponent<ModelVariableProvider>();
                if (this.mvp == null)
                    throw new VariableProviderNotAttachedException(this.gameObject);

                // Initialise the provider
                this.mvp.Initialise();
            }

            // Return the provider
            return this.mvp;
        }

		public ScreenOrientation GetScreenOrientation() { return this.forceScreenOrientation; }
		public bool HasTimer() { return this.showTimer; }
		public bool HasStopWatch() { return this.showStopWatch; }
		public int GetTimerMinutes() { return this.timerMinutes; }
		public int GetTimerSeconds() { return this.timerSeconds; }
		public GameObject GetTimerTarget() { return this.timerTarget; }
		public int GetTimerTargetState() { return this.timerTargetState; }
    }
}
