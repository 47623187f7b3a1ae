using System.Collections.Generic;
using Tortaria.Common;

namespace Tortaria.Presentation.Acidbase {
    partial class CircularQueue {
        /// <summary>
        /// A queue of at most length shown elements; pushing onto a full queue evicts the oldest.
        /// </summary>
        internal CircularQueue(int length) {
            this.length = length;
            this.list = new List<CircularElement>(length);
        }

        /// <summary>
        /// The union of the rectangles of the elements in the queue; empty when none is shown.
        /// </summary>
        internal Range2D GetPlotRect() {
            Range2D r = Range2D.Empty;
            foreach (CircularElement e in list)
                r.Union(e.Rect);
            return r;
        }
    }
}
