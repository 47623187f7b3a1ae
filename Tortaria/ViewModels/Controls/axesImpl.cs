/*
 * Lays out and draws plot axis labels and tick marks. renderAxisX and renderAxisY pick a label
 * spacing from the 1, 2, 5 × power-of-ten series, using findIdealDeltaX or findIdealDeltaY. Those
 * searches also return the power of ten that labels are rounded to. Each renderer clears its
 * DrawPath's canvas and places one numStrRound label per multiple of the spacing within the data
 * range. It then clears the path and adds a tick every fifth of the spacing, longer at label
 * positions. renderMx10toR draws a single m×10^r label, and numStr indexes the "G0" to "G18"
 * formats in gspecs.
 */
namespace Tortaria.ViewModels.Controls
{
    using Tortaria.Adapters;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Diagnostics;

    [AutoOpen, CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class axesImpl
    {
        /// <summary>
        /// Index n holds "G" followed by n, for n from 0 to 18, so there are 19 entries.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static string[] gspecs
        {
            get { return AxisConstants.GSpecFormats; }
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static string numStr(double x, int digits)
        {
            // Values above 18 clamp to the last index; digits must not be negative. Example:
            // numStr(3.14159, 3) uses "G3" and gives "3.14".
            int index = (digits >= 18) ? 18 : digits;
            return x.ToString(axesImpl.gspecs[index], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// rd must be nonzero. The length of the string returned here is what the spacing searches
        /// below measure.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static string numStrRound(double x, double rd)
        {
            // Rounds x to a multiple of rd; for x = 1.2345 and rd = 0.01 the label is "1.23".
            // 15 significant digits hide the product's binary noise (0.1*7 is 0.7000000000000001),
            // and + 0.0 turns -0 into 0.
            return (rd * Math.Round(x / rd) + 0.0).ToString("G15", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Draws m×10^r as one label. On the x axis it is centred on s; otherwise it is
        /// right-aligned at rightX and vertically centred on s. precision is the count of
        /// significant digits for m.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
        internal static void renderMx10toR(bool isXAxis, double rightX, DrawCanvas dc, double s, double m, double r, int precision)
        {
            double zeroHeight = dc.ZeroHeight;
            string mantissa = null;
            double textY = isXAxis ? (zeroHeight * 0.5) : Math.Round(s - (zeroHeight / 2.0));
            bool useExponent;
            if (Math.Abs(r) > 2.0)
            {
                mantissa = axesImpl.numStr(m, precision);
                double length = mantissa.Length;
                double signWidth = (m < 0.0) ? 1.0 : 0.0;
                // For a mantissa of the form d.ddd, length − sign − 2 counts its digits after the
                // point, so r minus that count is the number of zeros plain notation would append.
                // More than two zeros, or any negative r, selects exponent form. Example with
                // precision 2: m = 1.5, r = 6 gives 6 − 1 = 5, so the label is "1.5×10" with
                // superscript 6. With r = 3 the result is 2, so the label is plain "1500".
                useExponent = (r < 0.0) || ((r - (length - signWidth - 2.0)) > 2.0);
            }
            else
            {
                // When |r| is at most 2, plain notation is used and mantissa stays null; only the
                // exponent branch reads it.
                useExponent = false;
            }
            if (useExponent)
            {
                string baseLabel;
                // A mantissa of exactly 1 or -1 is dropped, leaving "10" or "-10" before the
                // exponent.
                if (m == 1.0)
                {
                    baseLabel = "10";
                }
                else
                {
                    if (m == -1.0)
                    {
                        baseLabel = "-10";
                    }
                    else
                    {
                        baseLabel = mantissa + "×10";
                    }
                }
                object baseText = dc.AddText(baseLabel);
                double baseWidth = dc.TextWidth(baseText);
                object exponentText = dc.AddText(r.ToString());
                // The exponent uses font size 9. It is placed right after the base and one unit
                // higher, as a superscript.
                dc.SetTextFontSize(exponentText, 9.0);
                double exponentWidth = dc.TextWidth(exponentText);
                double textX = isXAxis ? (Math.Round(s) - Math.Round((baseWidth + exponentWidth - 0.5) / 2.0)) : ((rightX - baseWidth) - exponentWidth);
                dc.MoveTextTo(baseText, textX, textY);
                dc.MoveTextTo(exponentText, textX + baseWidth, textY - 1.0);
                return;
            }
            // Plain form needs r + 1 whole digits (r = 3 gives 4), and never fewer significant
            // digits than precision.
            int wholeDigits = ((int)r) + 1;
            int digits = (wholeDigits < precision) ? precision : wholeDigits;
            object text = dc.AddText(axesImpl.numStr(m * Math.Pow(10.0, r), digits));
            double textWidth = dc.TextWidth(text);
            double plainX = isXAxis ? (Math.Round(s) - Math.Round((textWidth - 0.5) / 2.0)) : (rightX - textWidth);
            dc.MoveTextTo(text, plainX, textY);
        }

        /// <summary>
        /// Walks label positions from xD in steps of dD until they pass rightD, returning true only
        /// if every label fits in dW. A label's width is its character count × cW, plus two cW of
        /// padding. Returns false as soon as one label does not fit, or when dD is too small to
        /// move xD, as with dD = 0.
        /// </summary>
        internal static bool LabelsFitX(double dD, double rd, double cW, double dW, double rightD, double xD)
        {
            while (true)
            {
                if (xD > rightD)
                {
                    return true;
                }
                double nextX = xD + dD;
                if (nextX == xD)
                {
                    return false;
                }
                int length = axesImpl.numStrRound(xD, rd).Length;
                double labelWidth = (length * cW) + (cW * 2.0);
                if (!(labelWidth <= dW))
                {
                    return false;
                }
                xD = nextX;
            }
        }

        /// <summary>
        /// Chooses the x label spacing: the first of rd, 2rd, 5rd, 10rd, … that tryLabelsX accepts,
        /// or the first one larger than D. The search starts from minDelta, the data span of three
        /// character widths. rd is passed out by ref and stays the power of ten of the spacing's
        /// decade. Example: D = 100, W = 500, cW = 7 gives minDelta 4.2, rd = 1, and candidates 1,
        /// 2, 5, 10, …
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        internal static double findIdealDeltaX(double leftD, double D, double W, ref double rd, double cW)
        {
            double minDelta = (((cW + (cW * 2.0)) / W) * D);
            double exponent = Math.Floor(Math.Log10(minDelta));
            rd = Math.Pow(10.0, exponent);
            double delta = rd;
            int step = 0;
            while (true)
            {
                if ((delta > D) || axesImpl.tryLabelsX(leftD, D, delta, rd, W, cW))
                {
                    break;
                }
                // The multipliers 2, 2.5 and 2 turn 1 into 2, 5 and then 10. At the third step rd
                // grows tenfold, so it keeps matching delta's decade.
                delta *= (step == 1) ? 2.5 : 2.0;
                step++;
                if (step == 3)
                {
                    step = 0;
                    rd *= 10.0;
                }
            }
            return delta;
        }

        /// <summary>
        /// Returns the length of the longest numStrRound label, and at least 1. The labels are the
        /// multiples of dD from the first one not below bottomD up to bottomD + D. The length
        /// counts any sign and decimal point. Example: bottomD = -1, D = 2, dD = 0.5, rd = 0.1
        /// gives labels -1, -0.5, 0, 0.5, 1, and the result is 4 for "-0.5".
        /// </summary>
        internal static double MaxLabelDigits(double bottomD, double D, double rd, double dD)
        {
            int maxDigits = 1;
            double y = dD * Math.Ceiling(bottomD / dD);
            double topD = bottomD + D;
            // Starting previousY one step back lets the loop stop once adding dD no longer changes
            // y.
            double previousY = y - dD;
            while (true)
            {
                if (y > topD)
                {
                    return maxDigits;
                }
                if (y == previousY)
                {
                    return maxDigits;
                }
                int length = axesImpl.numStrRound(y, rd).Length;
                if (maxDigits < length)
                {
                    maxDigits = length;
                }
                previousY = y;
                y += dD;
            }
        }

        /// <summary>
        /// Chooses the y label spacing as the smallest of 1, 2, 5 × a power of ten that is at least
        /// minDelta, the data span of 1.5 character heights, or the first that reaches D. No
        /// label-width test is made here. rdOut receives the spacing's power of ten, and
        /// roundDigitsW the rounded pixel width of the widest label. Example: D = 10, H = 300, cH =
        /// 15 gives minDelta 0.75 and steps 0.1, 0.2, 0.5, 1; the result is 1 with rd = 1.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
        internal static double findIdealDeltaY(double bottomD, double D, double H, ref double rdOut, ref double roundDigitsW, double cW, double cH)
        {
            double minDelta = (((cH * 1.5) / H) * D);
            double exponent = Math.Floor(Math.Log10(minDelta));
            double delta = Math.Pow(10.0, exponent);
            int step = 0;
            while (true)
            {
                if ((delta >= D) || (delta >= minDelta))
                {
                    double rd = Math.Pow(10.0, exponent);
                    double digitsWidth = cW * axesImpl.MaxLabelDigits(bottomD, D, rd, delta);
                    rdOut = rd;
                    roundDigitsW = Math.Round(digitsWidth);
                    return delta;
                }
                delta *= (step == 1) ? 2.5 : 2.0;
                step++;
                if (step == 3)
                {
                    step = 0;
                    // exponent follows delta's decade, so the rd computed above is the power of
                    // ten that labels round to.
                    exponent++;
                }
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static double log10_2
        {
            get { return AxisConstants.Log10Of2; }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static double log10_10to9
        {
            get { return AxisConstants.Log10Of10To9; }
        }

        /// <summary>
        /// The scale is W / D, so D is taken as the span that W maps to; it is not recomputed from
        /// the range.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static void renderAxisX(DrawPath dp, PlotComposition comp, double W, double D)
        {
            DrawCanvas canvas = dp.Canvas;
            PlotLayout plotLayout = comp.plotLayout;
            canvas.Clear();
            double leftD = comp.plotRect.RangeX.minValue;
            double rightD = comp.plotRect.RangeX.maxValue;
            double zeroWidth = canvas.ZeroWidth;
            double zeroHeight = canvas.ZeroHeight;
            double rd = 0.0;
            double deltaX = axesImpl.findIdealDeltaX(leftD, D, W, ref rd, zeroWidth);
            // The first label is the smallest multiple of deltaX not below leftD; for example,
            // leftD = 3.7 and deltaX = 2 give 4.
            double labelX = deltaX * Math.Ceiling(leftD / deltaX);
            double screenLeft = plotLayout.centralScreenRect.RangeX.minValue + plotLayout.plotCentralScreenRect.RangeX.minValue;
            double scale = W / D;
            double previousX = labelX - deltaX;
            // The second test ends the loop if adding deltaX no longer changes labelX.
            while ((labelX <= rightD) && (labelX != previousX))
            {
                double screenX = screenLeft + ((labelX - leftD) * scale);
                object label = canvas.AddText(axesImpl.numStrRound(labelX, rd));
                canvas.MoveTextTo(label, Math.Round(screenX) - Math.Round((canvas.TextWidth(label) - 0.5) / 2.0), zeroHeight * 0.5);
                previousX = labelX;
                labelX += deltaX;
            }
            dp.Clear();
            double tickDelta = deltaX / 5.0;
            // Ticks are counted in units of deltaX / 5, so index multiples of 5 fall on label
            // positions.
            double firstTick = Math.Ceiling(leftD / tickDelta);
            double tickStep = tickDelta * scale;
            double tickX = screenLeft + (((firstTick * tickDelta) - leftD) * scale);
            double screenRight = screenLeft + (plotLayout.plotCentralScreenRect.RangeX.maxValue - plotLayout.plotCentralScreenRect.RangeX.minValue);
            // The +5 offsets C#'s negative remainder for negative leftD: firstTick = -3 gives -3 %
            // 5 = -3, so the index starts at 2. index % 5 is 0 exactly at label positions, which
            // get 5-pixel ticks; all other ticks are 2 pixels.
            int tickIndex = ((int)(firstTick % 5.0)) + 5;
            double previousTickX = tickX - tickStep;
            while ((previousTickX != tickX) && (tickX < screenRight))
            {
                // Adding 0.5 to the rounded x centres a one-pixel line on a pixel column instead
                // of splitting it across two.
                double lineX = Math.Round(tickX) + 0.5;
                dp.AddLine(lineX, 0.0, lineX, (tickIndex % 5 == 0) ? 5.0 : 2.0);
                tickIndex++;
                previousTickX = tickX;
                tickX += tickStep;
            }
        }

        /// <summary>
        /// Returns the rounded pixel width of the widest label, as found by findIdealDeltaY.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        internal static double renderAxisY(DrawPath dp, PlotComposition comp, double H, double D, double mySlotWidth)
        {
            DrawCanvas canvas = dp.Canvas;
            PlotLayout plotLayout = comp.plotLayout;
            canvas.Clear();
            double zeroWidth = canvas.ZeroWidth;
            double zeroHeight = canvas.ZeroHeight;
            double bottomD = comp.plotRect.RangeY.minValue;
            double maxWidth = 0.0;
            double rd = 0.0;
            double deltaY = axesImpl.findIdealDeltaY(bottomD, D, H, ref rd, ref maxWidth, zeroWidth, zeroHeight);
            double labelRight = mySlotWidth - 10.0;
            double halfHeight = Math.Round(zeroHeight / 2.0);
            double labelY = deltaY * Math.Ceiling(bottomD / deltaY);
            double maxValue = comp.plotRect.RangeY.maxValue;
            // Screen y grows downward, so bottomD maps to screenBottom and higher values are
            // subtracted from it.
            double screenBottom = plotLayout.centralScreenRect.RangeY.minValue + plotLayout.plotCentralScreenRect.RangeY.maxValue;
            double scale = H / D;
            double previousY = labelY - deltaY;
            while ((labelY <= maxValue) && (labelY != previousY))
            {
                double screenY = screenBottom - ((labelY - bottomD) * scale);
                object label = canvas.AddText(axesImpl.numStrRound(labelY, rd));
                canvas.MoveTextTo(label, labelRight - canvas.TextWidth(label), Math.Round(screenY) - halfHeight);
                previousY = labelY;
                labelY += deltaY;
            }
            dp.Clear();
            double tickDelta = deltaY / 5.0;
            double firstTick = Math.Ceiling(bottomD / tickDelta);
            double tickStep = tickDelta * scale;
            double tickY = screenBottom - (((firstTick * tickDelta) - bottomD) * scale);
            double screenTop = screenBottom - (plotLayout.plotCentralScreenRect.RangeY.maxValue - plotLayout.plotCentralScreenRect.RangeY.minValue);
            // No +5 offset is added here. A negative remainder still counts up through 0 on label
            // multiples: firstTick = -3 gives indices -3, -2, -1, 0.
            int tickIndex = (int)(firstTick % 5.0);
            // Starting one step below lets the loop begin. It ends at screenTop, or when tickStep
            // is too small to move tickY.
            double previousTickY = tickY + tickStep;
            while ((previousTickY != tickY) && (tickY > screenTop))
            {
                double lineY = Math.Round(tickY) + 0.5;
                dp.AddLine(mySlotWidth, lineY, mySlotWidth - ((tickIndex % 5 == 0) ? 5.0 : 2.0), lineY);
                tickIndex++;
                previousTickY = tickY;
                tickY -= tickStep;
            }
            return maxWidth;
        }

        /// <summary>
        /// A state machine yielding "G0" to "G18". State 0 is fresh, 2 means a value was just
        /// yielded and 3 means finished; 1 is set and passed within a single GenerateNext call.
        /// Returning 1 yields current, and returning 0 ends the sequence.
        /// </summary>
        [Serializable]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class GeneratedLabelSequence : GeneratedSequenceBase<string>
        {
            public int Index;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<int> @enum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string current;

            public GeneratedLabelSequence(int index, IEnumerator<int> @enum, int state, string current)
            {
                this.Index = index;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<string> next)
            {
                if (this.State == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.State != 1)
                {
                    if (this.State == 2)
                    {
                        this.Index = 0;
                    }
                    else
                    {
                        this.@enum = Operators.OperatorIntrinsics.RangeInt32(0, 1, 18).GetEnumerator();
                        this.State = 1;
                    }
                    if (this.@enum.MoveNext())
                    {
                        this.Index = this.@enum.Current;
                        this.State = 2;
                        this.current = "G" + this.Index.ToString();
                        return 1;
                    }
                }
                // Reached when the range is used up. Disposes the enumerator once and clears it,
                // so later calls return 0 at the top.
                this.State = 3;
                if (this.@enum != null)
                {
                    this.@enum.Dispose();
                }
                this.@enum = null;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Disposes any started enumerator and forces State 3. State is set to 3 before
            /// Dispose, so the loop runs once; an exception from Dispose is caught and rethrown
            /// after the loop.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (this.State != 3)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 3;
                            if (this.@enum != null)
                            {
                                this.@enum.Dispose();
                            }
                        }
                        this.State = 3;
                        this.current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            public override bool CheckClose
            {
                // True only for states 1 and 2, when an enumerator may still need disposing.
                get { return (this.State != 0) && (this.State != 3); }
            }

            public override string LastGenerated
            {
                [DebuggerNonUserCode]
                get { return this.current; }
            }

            /// <summary>
            /// Each fresh enumeration starts over at state 0, so the sequence can be read again
            /// from "G0".
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<string> GetFreshEnumerator()
            {
                return new axesImpl.GeneratedLabelSequence(0, null, 0, null);
            }
        }
    }
}
