using UnityEngine;
using UnityEngine.UI;

namespace DranoNo.Utils.Graphs
{
    /// <summary>
    /// Draws lines and point markers into a texture shown on a RawImage. Every source is drawn in
    /// the data range of the scale source, mapped onto the whole texture with y growing upward
    /// (row 0 is the bottom).
    /// </summary>
    public class StaticGraph
    {
        Texture2D texture;
        Color32[] pixels;
        int width;
        int height;
        StaticGraphDataSource scaleSource;

        /// <summary>
        /// True: values outside the scale are drawn at the nearest edge. False: they are clipped.
        /// </summary>
        bool enableOverflow;

        public StaticGraph(RawImage canvas, int width, int height, StaticGraphDataSource scaleSource, bool enableOverflow)
        {
            // A texture needs at least one pixel each way.
            this.width = System.Math.Max(1, width);
            this.height = System.Math.Max(1, height);
            this.scaleSource = scaleSource;
            this.enableOverflow = enableOverflow;

            texture = new Texture2D(this.width, this.height);
            pixels = new Color32[this.width * this.height];
            WipeGraph();
            canvas.texture = texture;
        }

        /// <summary>
        /// Draws the source's points as a polyline. A null source draws nothing.
        /// </summary>
        /// <param name="clearFirst">Wipe the graph before drawing</param>
        public void DrawGraph(StaticGraphDataSource source, bool clearFirst)
        {
            if (clearFirst) Clear();
            if (source != null && source.points != null)
            {
                double px = 0, py = 0;
                bool havePrevious = false;
                foreach (StaticGraphPoint p in source.points)
                {
                    double x, y;
                    if (!ToPixel(source, p, out x, out y))
                    {
                        // A point that cannot be placed breaks the line.
                        havePrevious = false;
                        continue;
                    }
                    if (havePrevious) DrawLine(px, py, x, y, source.lineWidth, source.lineColor);
                    else DrawLine(x, y, x, y, source.lineWidth, source.lineColor);
                    px = x;
                    py = y;
                    havePrevious = true;
                }
            }
            Apply();
        }

        /// <summary>
        /// Draws a square marker of lineWidth pixels at each of the source's points. A null source
        /// draws nothing.
        /// </summary>
        /// <param name="clearFirst">Wipe the graph before drawing</param>
        public void DrawPoint(StaticGraphDataSource source, bool clearFirst)
        {
            if (clearFirst) Clear();
            if (source != null && source.points != null)
            {
                foreach (StaticGraphPoint p in source.points)
                {
                    double x, y;
                    if (!ToPixel(source, p, out x, out y) || !Inside(x, y)) continue;
                    Stamp((int)System.Math.Round(x), (int)System.Math.Round(y), source.lineWidth, source.lineColor);
                }
            }
            Apply();
        }

        /// <summary>
        /// Clears the whole texture to transparent.
        /// </summary>
        public void WipeGraph()
        {
            Clear();
            Apply();
        }

        void Clear()
        {
            Color32 empty = Color.clear;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = empty;
        }

        void Apply()
        {
            texture.SetPixels32(pixels);
            texture.Apply();
        }

        /// <summary>
        /// Maps a data point to pixel coordinates in the scale source's range (the source's own
        /// range when there is no scale source). With overflow enabled the result is clamped onto
        /// the texture. False when the point cannot be placed (not a number, or infinitely far
        /// with overflow disabled).
        /// </summary>
        bool ToPixel(StaticGraphDataSource source, StaticGraphPoint p, out double x, out double y)
        {
            StaticGraphDataSource scale = scaleSource ?? source;
            x = Scale(p.x, scale.xMin, scale.xMax) * (width - 1);
            y = Scale(p.y, scale.yMin, scale.yMax) * (height - 1);
            if (double.IsNaN(x) || double.IsNaN(y)) return false;
            if (enableOverflow)
            {
                x = System.Math.Min(System.Math.Max(x, 0), width - 1);
                y = System.Math.Min(System.Math.Max(y, 0), height - 1);
            }
            return !double.IsInfinity(x) && !double.IsInfinity(y);
        }

        /// <summary>
        /// Position of v in [min, max] as a fraction (0 at min, 1 at max). An empty or unbounded
        /// range puts every value in the middle.
        /// </summary>
        static double Scale(float v, float min, float max)
        {
            double span = (double)max - min;
            if (!(span > 0) || double.IsInfinity(span)) return 0.5;
            return (v - (double)min) / span;
        }

        bool Inside(double x, double y)
        {
            return x > -0.5 && y > -0.5 && x < width - 0.5 && y < height - 0.5;
        }

        /// <summary>
        /// Draws a line of the given width from (x0,y0) to (x1,y1), clipped to the texture.
        /// </summary>
        void DrawLine(double x0, double y0, double x1, double y1, int lineWidth, Color color)
        {
            // Clip the segment to the texture, widened by half a pixel (Liang-Barsky), so that
            // far-off ends cost no steps.
            double t0 = 0, t1 = 1, dx = x1 - x0, dy = y1 - y0;
            if (!ClipEdge(-dx, x0 + 0.5, ref t0, ref t1) || !ClipEdge(dx, width - 0.5 - x0, ref t0, ref t1) ||
                !ClipEdge(-dy, y0 + 0.5, ref t0, ref t1) || !ClipEdge(dy, height - 0.5 - y0, ref t0, ref t1))
                return;
            double ax = x0 + t0 * dx, ay = y0 + t0 * dy, bx = x0 + t1 * dx, by = y0 + t1 * dy;

            int steps = (int)System.Math.Ceiling(System.Math.Max(System.Math.Abs(bx - ax), System.Math.Abs(by - ay)));
            for (int i = 0; i <= steps; i++)
            {
                double t = steps == 0 ? 0 : (double)i / steps;
                int x = (int)System.Math.Round(ax + t * (bx - ax)), y = (int)System.Math.Round(ay + t * (by - ay));
                Stamp(System.Math.Min(x, width - 1), System.Math.Min(y, height - 1), lineWidth, color);
            }
        }

        static bool ClipEdge(double p, double q, ref double t0, ref double t1)
        {
            if (p == 0) return q >= 0;
            double r = q / p;
            if (p < 0)
            {
                if (r > t1) return false;
                if (r > t0) t0 = r;
            }
            else
            {
                if (r < t0) return false;
                if (r < t1) t1 = r;
            }
            return true;
        }

        /// <summary>
        /// Fills a size x size square around (cx,cy), clipped to the texture.
        /// </summary>
        void Stamp(int cx, int cy, int size, Color color)
        {
            if (size < 1) size = 1;
            Color32 c = color;
            int from = -(size / 2);
            for (int y = cy + from; y < cy + from + size; y++)
            {
                if (y < 0 || y >= height) continue;
                for (int x = cx + from; x < cx + from + size; x++)
                {
                    if (x < 0 || x >= width) continue;
                    pixels[y * width + x] = c;
                }
            }
        }
    }
}
