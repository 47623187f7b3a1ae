using UnityEngine;
using UnityEngine.UI;

namespace DranoNo.Utils.Graphs
{
    /// <summary>
    /// Scrolling graph: each DrawValue adds a column at the right edge and shifts the older
    /// columns one pixel to the left. The last width values are kept so the texture can be redrawn.
    /// </summary>
    public class TimeGraph
    {
        static readonly Color LINE_COLOR = Color.white;

        Texture2D texture;
        Color32[] pixels;
        int width;
        int height;

        /// <summary>
        /// Values of the columns, oldest first; only the last count entries are set.
        /// </summary>
        int[] values;
        int count;

        public TimeGraph(RawImage image, int width, int height)
        {
            this.width = System.Math.Max(1, width);
            this.height = System.Math.Max(1, height);
            texture = new Texture2D(this.width, this.height);
            pixels = new Color32[this.width * this.height];
            values = new int[this.width];
            Redraw();
            image.texture = texture;
        }

        /// <summary>
        /// Adds a value, in pixels from the bottom (clamped to the texture), as the newest column.
        /// </summary>
        public void DrawValue(int value)
        {
            System.Array.Copy(values, 1, values, 0, width - 1);
            values[width - 1] = System.Math.Min(System.Math.Max(value, 0), height - 1);
            if (count < width) count++;
            Redraw();
        }

        /// <summary>
        /// Each column is drawn from the previous column's height to its own, so the curve is
        /// continuous.
        /// </summary>
        void Redraw()
        {
            Color32 empty = Color.clear;
            Color32 line = LINE_COLOR;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = empty;

            for (int x = width - count; x < width; x++)
            {
                int v = values[x];
                int previous = x > width - count ? values[x - 1] : v;
                for (int y = System.Math.Min(v, previous); y <= System.Math.Max(v, previous); y++)
                    pixels[y * width + x] = line;
            }

            texture.SetPixels32(pixels);
            texture.Apply();
        }
    }
}
