/*
 * Feeds HTML into a child HtmlControler on Start, either from a Resources text asset or from
 * inline text chosen by fileOptionSelected. It applies the configured offsets first and exposes
 * the child's link-click event and HTML.
 */
using UnityEngine;

using DranoNo.Utils.Events;
using DranoNo.Utils.Html;

namespace DranoNo.Controllers.Public 
{
	public class HtmlContentControler : MonoBehaviour 
	{
		[SerializeField]
		private int horizontalOffset;
		[SerializeField]
		private int verticalOffset;
		[SerializeField]
		private bool fileOptionSelected;
		[SerializeField]
		private string htmlText;
        [SerializeField]
        private string htmlResourceName;

		private HtmlControler htmlc;

        public UnityEngine.Events.UnityEvent<string> linkClicked = new LinkClickedEvent();

		// Use this for initialization 
		void Start () 
		{
			// All other methods use htmlc, so they only work after Start has found the child
			// controller.
			this.htmlc = this.gameObject.GetComponentInChildren<HtmlControler>();

			this.htmlc.SetOffset(this.horizontalOffset, this.verticalOffset);

			if (this.fileOptionSelected) 
			{
                // The resource must exist under this name as a TextAsset; otherwise textFile is
                // null.
                TextAsset textFile = Resources.Load(this.htmlResourceName) as TextAsset;
                this.htmlc.html = textFile.text;
			}
			else
			{
				this.htmlc.html = htmlText;
			}
		}

        public UnityEngine.Events.UnityEvent<string> GetLinkClickedEvent()
        {
            // Returns the child controller's event, not this component's linkClicked field.
            return this.htmlc.GetLinkClickedEvent();
        }
        
        public void SetHtmlContent(string text) { this.htmlc.html = text; }
		public string GetHtmlContent() { return this.htmlc.html; }
	}
}
