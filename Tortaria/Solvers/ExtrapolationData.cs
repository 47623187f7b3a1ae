/*
 * Pairs a time value with an array of doubles in a serializable object, and the time can be
 * changed later through Time.
 */
namespace Tortaria.Solvers
{
    using System;
    using Microsoft.FSharp.Core;

    [Serializable]
    public class ExtrapolationData
    {
        internal double[] xs;
        internal double timeValue;

        public ExtrapolationData(double time, double[] xs)
        {
            this.timeValue = time;
            // Stores the caller's array reference itself, so later changes to that array show
            // here.
            this.xs = xs;
        }

        public double Time
        {
            get
            {
                return this.timeValue;
            }

            set
            {
                this.timeValue = value;
            }
        }
    }
}
