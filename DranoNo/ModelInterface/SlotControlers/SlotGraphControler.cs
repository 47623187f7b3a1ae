using UnityEngine;

using UnityEngine.UI;
using DranoNo.Utils.Graphs;

namespace DranoNo.ModelInterface.SlotControlers
{
	/// <summary>
	/// Live graph slot. Each frame it reads the variable's float value, shows it as text and adds
	/// it to a TimeGraph. The texture is sized from the parent RectTransform on the first DrawValue
	/// and is never resized afterwards.
	/// </summary>
	public class SlotGraphControler : SlotTextControler
	{
        /// <summary>
        /// RawImage used to draw the graph
        /// </summary>
        RawImage image;

        /// <summary>
        /// TimeGraph used to store old graph values and scroll them to the left
        /// </summary>
        TimeGraph grapher;

        /// <summary>
        /// Whether or not to render the texture again
        /// </summary>
        bool textureRendered = false;

        /// <summary>
        /// Max value of the graph
        /// </summary>
        public float graphScale { get; private set; }

		// Use this for initialization
		void Start()
		{
            // find the raw image
            image = gameObject.transform.Find("GraphPanel").GetComponent<RawImage>();
		}

		// Update is called once per frame
		void Update()
		{
            // Get the value from the model
            float graphValue = modelVariable.GetFloatValue();

            // Set the value text in case it's enabled
            SetValueText(graphValue.ToString());

            // Draw the value on the raw image
            DrawValue(graphValue);
		}

        /// <summary>
        /// Draws the new value on the graph
        /// </summary>
        /// <param name="value">A value to be drawn</param>
        public void DrawValue(float value)
        {
            // If texture was not rendered yet, render it
            if (!textureRendered)
            {
                // get the parent's rect transform (could also be the image rect transform, depends where you put the script)
                Rect r = gameObject.transform.parent.GetComponent<RectTransform>().rect;

                // Instantiate the time grapher (create a texture with the size of this parent object)
                grapher = new TimeGraph(image, (int)r.width, (int)r.height);

                // remember this
                textureRendered = true;
            }

            // Draw this value to the image on the graph
            // This will take care of everything else and update the graph in the source image 
            grapher.DrawValue((int)(value * graphScale));
        }

        /// <summary>
        /// Setter for graphScale property
        /// </summary>
        /// <param name="scale">scale to be set</param>
        public void SetGraphScale(float scale)
        {
            // Each value is multiplied by this scale and truncated to an int before drawing. For
            // example, 0.37 with scale 100 draws at 37. graphScale starts at 0, so this must be
            // set before values are drawn.
            graphScale = scale;
        }
	}
}
