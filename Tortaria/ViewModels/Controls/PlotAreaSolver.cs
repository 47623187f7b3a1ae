using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Tortaria.Common;
using Range = Tortaria.Common.Range;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// Finds the composition a plot panel belongs to, and solves the plot area inside the central
    /// area.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class PlotAreaSolver
    {
        /// <summary>
        /// A zoomed range narrower than this fraction of its magnitude is no longer significant:
        /// the axis labels would run out of double precision.
        /// </summary>
        internal const double MinRelativeRangeWidth = 1e-9;

        /// <summary>
        /// The nearest enclosing visual that provides a composition (a plot panel's view does)
        /// gives it, and the composition's top-level panel becomes the parent plot panel. Without
        /// one, the panel owns a composition: the one it had before unloading, or a new one.
        /// </summary>
        public static PlotComposition FindPlotComposition(PlotPanelVM me, IUIElement parentVisual)
        {
            for (var v = parentVisual; v != null; v = v.ParentVisual)
            {
                if (v is IPlotCompositionProvider provider && provider.PlotComposition is PlotComposition pc)
                {
                    me.parentPlotPanel = provider as PlotPanelVM ?? pc.topLevelPlotPanel;
                    return pc;
                }
            }
            return me.unloadedComposition ?? new PlotComposition(me);
        }

        public static bool IsRangeSignificant(Range r)
        {
            double width = r.maxValue - r.minValue;
            return width > 0.0 && !double.IsInfinity(width)
                && width > MinRelativeRangeWidth * Math.Max(Math.Abs(r.minValue), Math.Abs(r.maxValue));
        }

        /// <summary>
        /// The widest plot extent w, and its start a, inside a central extent c: a &gt;= padLo,
        /// a + w &lt;= c - padHi, and every constraint's point a + p*w plus its padding stays in
        /// [0, c]. Each pair of a lower and an upper bound on a limits w; a is then the smallest
        /// start the lower bounds allow.
        /// </summary>
        internal static void SolveAxis(double c, double padLo, double padHi, List<PlotAreaConstraint> conss, out double a, out double w)
        {
            // lower bounds: a >= alpha - p*w; upper bounds: a <= beta - q*w
            var lows = new List<Tuple<double, double>> { Tuple.Create(padLo, 0.0) };
            var highs = new List<Tuple<double, double>> { Tuple.Create(c - padHi, 1.0) };
            foreach (var k in conss)
            {
                if (k.screenPadding < 0.0)
                    lows.Add(Tuple.Create(-k.screenPadding, k.dataValue));
                else if (k.screenPadding > 0.0)
                    highs.Add(Tuple.Create(c - k.screenPadding, k.dataValue));
            }
            w = double.PositiveInfinity;
            foreach (var lo in lows)
                foreach (var hi in highs)
                {
                    double coef = hi.Item2 - lo.Item2;
                    if (coef > 0.0)
                        w = Math.Min(w, (hi.Item1 - lo.Item1) / coef);
                }
            if (!(w > 0.0))
                w = 0.0;
            a = double.NegativeInfinity;
            foreach (var lo in lows)
                a = Math.Max(a, lo.Item1 - lo.Item2 * w);
        }

        /// <summary>Resolves the panel's composition when the panel is loaded.</summary>
        [Serializable]
        internal class EnsureCompositionHandler : FSharpFunc<Unit, Unit>
        {
            public PlotPanelVM me;

            internal EnsureCompositionHandler(PlotPanelVM me)
            {
                this.me = me;
            }

            public override Unit Invoke(Unit u)
            {
                me.EnsureComposition();
                return null;
            }
        }

        /// <summary>Leaves the composition when the panel is unloaded.</summary>
        [Serializable]
        internal class UnloadedHandler : FSharpFunc<Unit, Unit>
        {
            public PlotPanelVM me;

            internal UnloadedHandler(PlotPanelVM me)
            {
                this.me = me;
            }

            public override Unit Invoke(Unit u)
            {
                if (me.IsLoaded)
                    me.OnUnloaded();
                return null;
            }
        }
    }
}
