using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using DranoNo.Utils.Graphs;

namespace DranoNo.Controllers.Public
{
    /// <summary>
    /// Draws lines and points from data sources onto a texture. The sources are kept, so everything
    /// can be redrawn after a removal or a screen resize.
    /// </summary>
    public class StaticGraphControler : MonoBehaviour
    {
        /// <summary>
        /// The screen size is compared only once every this many frames.
        /// </summary>
        static int REDRAW_RATE = 10;
        /// <summary>
        /// Data this graph is drawn from
        /// </summary>
        public List<StaticGraphDataSource> dataLineSources { get; private set; }

        public List<StaticGraphDataSource> dataPointSources { get; private set; }

        StaticGraphDataSource scaleSource;

        [SerializeField]
        bool enableOverflow;

        [SerializeField]
        string xDefaultLabel;

        [SerializeField]
        string yDefaultLabel;

        [SerializeField]
        string[] yValueLabels;

        [SerializeField]
        string[] xValueLabels;

        /// <summary>
        /// RawImage used to draw the graph
        /// </summary>
        RawImage lineCanvas;
        Text xLabel;
        Text yLabel;

        GameObject xvalues;
        GameObject yvalues;

        /// <summary>
        /// StaticGraph used to draw the lines and points
        /// </summary>
        StaticGraph grapher;

        /// <summary>
        /// -1 means no size has been recorded yet, so the first check only records the size.
        /// </summary>
        float scr_w = -1;
        float scr_h = -1;

        /// <summary>
        /// Whether the grapher has been created
        /// </summary>
        bool initialised = false;
        int frameCounter;

        void Start()
        {
            // find the raw image
            lineCanvas = transform.GetComponentInChildren<RawImage>();
            xLabel = transform.Find("XLabel").GetComponent<Text>();
            yLabel = transform.Find("YLabel").GetComponent<Text>();

            xLabel.text = xDefaultLabel;
            yLabel.text = yDefaultLabel;

            xvalues = transform.Find("LineCanvasHolder/XValueLabels").gameObject;
            yvalues = transform.Find("LineCanvasHolder/YValueLabels").gameObject;

            dataLineSources = new List<StaticGraphDataSource>();
            dataPointSources = new List<StaticGraphDataSource>();

            RedrawValueLabels();
        }

        void Update()
        {
            // frameCounter starts at 0, so the first check runs on the 11th Update. After that a check
            // runs every 10 frames.
            if (frameCounter == REDRAW_RATE)
            {
                if (scr_w > 0 && scr_h > 0)
                {
                    // On a size change the grapher is rebuilt from the new rect size, using the
                    // scale of the first added source, and then everything is redrawn. Before any
                    // source is added there is nothing to rebuild: the first source builds it.
                    bool changed = scr_w != Screen.width || scr_h != Screen.height;
                    if (changed && initialised)
                    {
                        InitializeGrapher(scaleSource);
                        RedrawAll(scaleSource);
                    }
                }

                // Recorded after the comparison, so the next check compares against this frame's
                // size.
                scr_h = Screen.height;
                scr_w = Screen.width;
                frameCounter = 0;
            }

            frameCounter++;
        }

        public void SetAxesNames(string Xname, string Yname)
        {
            xLabel.text = Xname;
            yLabel.text = Yname;
        }

        /// <summary>
        /// Draw given the set scale and the shape from dataSource
        /// </summary>
        /// <param name="dataSource"></param>
        public void AddLinePlot(StaticGraphDataSource dataSource)
        {
            // The first source added sets the graph's scale. Later sources are drawn in that
            // scale, and it is reused when the graph is rebuilt.
            if (!initialised)
            {
                InitializeGrapher(dataSource);
            }

            dataLineSources.Add(dataSource);
            grapher.DrawGraph(dataSource, false);
        }

        public void AddPoint(StaticGraphDataSource dataSource)
        {
            if (!initialised)
            {
                InitializeGrapher(dataSource);
            }

            dataPointSources.Add(dataSource);
            grapher.DrawPoint(dataSource, false);
        }

        /// <summary>
        /// A null source is ignored. Otherwise the texture is wiped and the remaining sources are
        /// redrawn.
        /// </summary>
        public void RemovePoint(StaticGraphDataSource dataSource)
        {
            if (dataSource != null)
            {
                dataPointSources.Remove(dataSource);
                RedrawAll(scaleSource);
            }
        }

        public void RemoveAllPoints()
        {
            // The list is replaced, not cleared, so a list fetched earlier through the property
            // keeps the old points.
            dataPointSources = new List<StaticGraphDataSource>();
            RedrawAll(scaleSource);
        }

        public void RemoveLine(StaticGraphDataSource dataSource)
        {
            if (dataSource != null)
            {
                dataLineSources.Remove(dataSource);
                RedrawAll(scaleSource);
            }
        }

        public void RemoveAllLines()
        {
            dataLineSources = new List<StaticGraphDataSource>();
            RedrawAll(scaleSource);
        }

        /// <summary>
        /// Lines are drawn before points, so points are painted over lines.
        /// </summary>
        public void RedrawAll(StaticGraphDataSource scaleSource)
        {
            // Before the first source there is no grapher and nothing drawn.
            if (!initialised) return;
            ClearGrapher();
            foreach (StaticGraphDataSource d in dataLineSources)
            {
                grapher.DrawGraph(d, false);
            }

            foreach (StaticGraphDataSource d in dataPointSources)
            {
                grapher.DrawPoint(d, false);
            }
        }

        void ClearGrapher()
        {
            grapher.WipeGraph();
        }

        void InitializeGrapher(StaticGraphDataSource scaleSource)
        {
            this.scaleSource = scaleSource;

            // The texture takes this object's rect size, not the canvas child's size.
            Rect r = transform.GetComponent<RectTransform>().rect;

            // Instantiate the static grapher (create a texture with the size of this object)
            grapher = new StaticGraph(lineCanvas, (int)r.width, (int)r.height, scaleSource, enableOverflow);
            initialised = true;
        }

        void RedrawValueLabels()
        {
            Text[] children = xvalues.GetComponents<Text>();
            foreach (Text child in children)
            {
                Destroy(child);
            }

            // All labels except the last two use the plain prefab. The second-to-last builds one
            // primary label that holds both the last two, and the loop then stops. For example,
            // {0,10,20,30} gives plain 0 and 10 and one primary with 20 and 30; a single label is plain.
            for (int i = 0; i < xValueLabels.Length; i++)
            {
                GameObject to;
                if (i < xValueLabels.Length - 2 || xValueLabels.Length == 1)
                {
                    to = (GameObject)Instantiate(Resources.Load("UtilityPrefabs/StaticGraphXAxisValueLabel"));
                    to.GetComponent<Text>().text = xValueLabels[i];
                    to.transform.SetParent(xvalues.transform);
                }
                else
                {

                    to = (GameObject)Instantiate(Resources.Load("UtilityPrefabs/StaticGraphXAxisValueLabelPrimary"));
                    to.GetComponentInChildren<Text>().text = xValueLabels[i];
                    to.transform.FindChild("RightLabel").GetComponent<Text>().text = xValueLabels[i + 1];
                    to.transform.SetParent(xvalues.transform);
                    break;
                }
            }

            children = yvalues.GetComponents<Text>();
            foreach (Text child in children)
            {
                Destroy(child);
            }

            // Created in reverse, so the last entry becomes the first child. For example,
            // {0,50,100} gives children 100, 50, 0.
            if (yValueLabels.Length < 1) return;
            for (int i = yValueLabels.Length - 1; i >= 0; --i)
            {
                GameObject to = (GameObject)Instantiate(Resources.Load("UtilityPrefabs/StaticGraphXAxisValueLabel"));
                to.GetComponent<Text>().text = yValueLabels[i];
                to.GetComponent<Text>().alignment = TextAnchor.LowerLeft;
                to.transform.SetParent(yvalues.transform);
            }
        }
    }
}
