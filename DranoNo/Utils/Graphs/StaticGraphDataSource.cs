using UnityEngine;

namespace DranoNo.Utils.Graphs
{
    /// <summary>
    /// One point of a static graph, in data units.
    /// </summary>
    public struct StaticGraphPoint
    {
        public float x;
        public float y;

        public StaticGraphPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Points to draw, with the data range they span and how to draw them.
    /// </summary>
    public class StaticGraphDataSource
    {
        public StaticGraphPoint[] points { get; private set; }
        public float xMin { get; private set; }
        public float xMax { get; private set; }
        public float yMin { get; private set; }
        public float yMax { get; private set; }
        /// <summary>
        /// Line width in pixels; for a point, the size of its marker.
        /// </summary>
        public int lineWidth { get; private set; }
        public Color lineColor { get; private set; }

        public StaticGraphDataSource(StaticGraphPoint[] points, float xMin, float xMax, float yMin, float yMax, int lineWidth, Color lineColor)
        {
            this.points = points;
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
            this.lineWidth = lineWidth;
            this.lineColor = lineColor;
        }
    }
}
