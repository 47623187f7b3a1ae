using System;

namespace Tortaria.Common
{
    /// <summary>
    /// A point of a graph: x and y, read from the simulation store.
    /// </summary>
    [Serializable]
    public struct SimPoint
    {
        public double x;
        public double y;

        public SimPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
    }
}
