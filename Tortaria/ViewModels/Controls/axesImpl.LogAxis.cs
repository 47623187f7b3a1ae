namespace Tortaria.ViewModels.Controls
{
    using System;
    using Tortaria.Common;
    using Range = Tortaria.Common.Range;

    internal static partial class axesImpl
    {
        /// <summary>
        /// Whether labels every delta data units, rounded to rd, fit their screen spacing over the
        /// range leftD..leftD+D drawn W wide, with character width cW.
        /// </summary>
        internal static bool tryLabelsX(double leftD, double D, double delta, double rd, double W, double cW)
        {
            return LabelsFitX(delta, rd, cW, delta * W / D, leftD + D, delta * Math.Ceiling(leftD / delta));
        }

        /// <summary>Width of a log-axis label m×10^r as renderMx10toR writes it (exponent form beyond ±2).</summary>
        internal static double logLabelWidth(int m, double r, double cW)
        {
            int chars = Math.Abs(r) > 2.0
                ? (m == 1 ? 2 : 4) + r.ToString().Length
                : numStr(m * Math.Pow(10.0, r), Math.Max(1, (int)r + 1)).Length;
            return chars * cW;
        }

        /// <summary>
        /// Renders a log axis over a plot range given in log10 units: a long tick and a label m×10^r
        /// at every labelled decade, labels at 2 and 5 too when a decade has room for them
        /// (5..10 spans log10 2 of a decade), and short ticks at 2..9 when the narrowest step
        /// (9..10, log10 10/9) is at least 2 px. Decades too dense to label each are labelled
        /// every n-th. measureOnly draws nothing. Returns the widest label, rounded.
        /// </summary>
        internal static double renderAxisLog(DrawPath dp, PlotComposition comp, double size, double D, bool isXAxis, double slotWidth, bool measureOnly)
        {
            DrawCanvas canvas = dp.Canvas;
            PlotLayout pl = comp.plotLayout;
            double cW = canvas.ZeroWidth;
            double cH = canvas.ZeroHeight;
            Range rng = isXAxis ? comp.plotRect.RangeX : comp.plotRect.RangeY;
            double lo = rng.minValue, hi = rng.maxValue;
            double scale = size / D; // pixels per decade
            if (!measureOnly)
            {
                canvas.Clear();
                dp.Clear();
            }
            if (!(scale > 0.0) || double.IsInfinity(scale) || double.IsInfinity(lo) || double.IsInfinity(hi))
                return 0.0;

            // Room a label needs along the axis: six characters across, 1.5 lines up.
            double need = isXAxis ? 6.0 * cW : 1.5 * cH;
            double decadeStep = Math.Max(1.0, Math.Ceiling(need / scale));
            bool labelMantissas = decadeStep == 1.0 && log10_2 * scale >= need;
            bool minorTicks = decadeStep == 1.0 && log10_10to9 * scale >= 2.0;
            double origin = isXAxis
                ? pl.centralScreenRect.RangeX.minValue + pl.plotCentralScreenRect.RangeX.minValue
                : pl.centralScreenRect.RangeY.minValue + pl.plotCentralScreenRect.RangeY.maxValue;
            double labelRight = slotWidth - 10.0;
            double maxWidth = 0.0;

            for (double r = decadeStep * Math.Floor(lo / decadeStep); r <= hi; r += decadeStep)
            {
                for (int m = 1; m <= 9; m++)
                {
                    double v = r + Math.Log10(m);
                    if (v < lo || v > hi)
                        continue;
                    bool major = m == 1;
                    bool labelled = major || (labelMantissas && (m == 2 || m == 5));
                    if (!labelled && !minorTicks)
                        continue;
                    if (labelled)
                        maxWidth = Math.Max(maxWidth, logLabelWidth(m, r, cW));
                    if (measureOnly)
                        continue;
                    double s = isXAxis ? origin + (v - lo) * scale : origin - (v - lo) * scale;
                    double line = Math.Round(s) + 0.5;
                    double len = major ? 5.0 : 2.0;
                    if (isXAxis)
                        dp.AddLine(line, 0.0, line, len);
                    else
                        dp.AddLine(slotWidth, line, slotWidth - len, line);
                    if (labelled)
                        renderMx10toR(isXAxis, labelRight, canvas, s, m, r, 1);
                }
            }
            return Math.Round(maxWidth);
        }
    }
}
