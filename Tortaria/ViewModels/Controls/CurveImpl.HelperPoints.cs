namespace Tortaria.ViewModels.Controls
{
    using Tortaria.Common;

    internal static partial class CurveImpl
    {
        /// <summary>Starting size of the shared figure buffer; it grows by half when full.</summary>
        internal const int HelperPointsInitialSize = 4 * maxCurveSpliceLoad;

        /// <summary>
        /// The figure buffer shared by all curves (rendering runs on one thread), held weakly so
        /// that it goes when no curve renders.
        /// </summary>
        internal static HelperPoints getHelperPoints()
        {
            Tortaria.Adapters.WeakReferenceHolder.AccessCount++;
            var helper = weakHelperPoints.Target as HelperPoints;
            if (helper == null)
            {
                helper = new HelperPoints { Points2 = new SimPoint[HelperPointsInitialSize] };
                weakHelperPoints.Target = helper;
            }
            return helper;
        }
    }
}
