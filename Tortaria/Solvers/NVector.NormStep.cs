namespace Tortaria.Solvers
{
    public static partial class NVector
    {
        /// <summary>
        /// The fold step of the weighted root-mean-square norm: acc + (v * w)^2.
        /// </summary>
        internal static double WeightedNormStep(int i, double acc, double v, double w)
        {
            double z = v * w;
            return acc + z * z;
        }
    }
}
