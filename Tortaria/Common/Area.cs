using System;

namespace Tortaria.Common
{
    /// <summary>A size: du across, dv up. default(Area) is zero.</summary>
    [Serializable]
    public struct Area
    {
        public double du;
        public double dv;

        public Area(double du, double dv)
        {
            this.du = du;
            this.dv = dv;
        }

        public double Width { get { return du; } }
        public double Height { get { return dv; } }
    }
}
