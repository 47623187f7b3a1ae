using System;
using System.Linq;
using Microsoft.FSharp.Core;

namespace Tortaria.Solvers
{
    public partial class DAESystem
    {
        /// <summary>
        /// Reports a division by zero in a partial equation.
        /// Throws an exception carrying the given message.
        /// </summary>
        /// <param name="a">dividend</param>
        /// <param name="b">divisor</param>
        /// <param name="msg">the equation description</param>
        /// <returns>does not return normally</returns>
        public static double DivBy0(double a, double b, string msg)
        {
            // Always throws an exception whose message is formatted from msg. The return type
            // double only lets it be used inside expressions.
            return Microsoft.FSharp.Core.PrintfModule
                .PrintFormatToStringThen<double, FSharpFunc<string, double>>(
              FSharpFunc<string, double>.FromConverter(message => { throw new Exception(message); }),
              new PrintfFormat<FSharpFunc<string, double>, Unit, string, double, string>(
                "ERROR: Division by zero in partial equation: %s.\n"))
                .Invoke(msg);
        }



        /// <summary>
        /// Calculates the remainder of x/y.
        /// </summary>
        /// <param name="x">a number</param>
        /// <param name="y">a number</param>
        public static double Mod_double(double x, double y)
        {
            // This is a floored modulo, so the result takes the sign of y: Mod_double(-1, 3) = 2.
            // A y of 0 gives NaN.
            return (x - Math.Floor(x / y) * y);
        }

        /// <summary>
        /// Calculates the remainder of x/y.
        /// </summary>
        /// <param name="x">an integer</param>
        /// <param name="y">an integer</param>
        public static int Mod_int(int x, int y)
        {
            // The C# remainder takes the sign of x: Mod_int(-1, 3) = -1, unlike Mod_double. A y of
            // 0 throws DivideByZeroException.
            return x % y;
        }

        /// <summary>
        /// Calculates the absolute value for integer.
        /// </summary>
        /// <param name="x">an integer</param>
        /// <returns>absolute value of the input</returns>
        public static int Abs_int(int x)
        {
            // For int.MinValue the negation overflows and returns int.MinValue, which is still
            // negative, in unchecked context.
            return (x >= 0) ? x : (-1 * x);
        }

        /// <summary>
        /// Calculates the next mixed combination from a given array
        /// and modifies the boolean array with the next combination
        /// if there is no boolean combination anymore returns false
        /// </summary>
        /// <param name="b">an array of booleans</param>
        /// <returns>false if there is no further combination</returns>
        public static bool NextMixedBoolCombination(bool[] b)
        {
            // b.Length is read before the null check, so a null b throws NullReferenceException
            // rather than ArgumentNullException.
            int len = b.Length;

            if (null == b)
                throw new ArgumentNullException("array");

            int numTrueVars;
            int index;

            numTrueVars = 0;
            for (int i = 0; i < b.Length; i++)
                numTrueVars += Convert.ToInt32(b[i]);
            // index ends at the last true entry, or at -1 if none is true.
            for (index = len - 1; index >= 0 && !b[index]; index--) ;
            // An all-true array is the last combination. An empty array also ends here, because 0
            // == 0.
            if (numTrueVars == len)
            { // all are true
                return false;
            }
            else if (index == -1)
            {  // set first to true
                b[0] = true;
                return true;
            }
            else if (index < len - 1)
            { // true,false,...,false -> false,true,...,false
                // The last true entry moves one place to the right. For example, [T,F,F] becomes
                // [F,T,F].
                b[index] = false;
                b[index + 1] = true;
                return true;
            }
            else
            {
                // When the last entry is already true, the next combination with the same true
                // count is delegated to SolverHelpers.
                return SolverHelpers.NextBoolCombination(b, len, numTrueVars, null);
            }
        }

        /// <summary>
        /// Implements boolean xor operation.
        /// </summary>
        /// <param name="b1">value 1</param>
        /// <param name="b2">value 2</param>
        /// <returns>boolean xor</returns>
        public static bool Xor(bool b1, bool b2)
        {
            return (b1 != b2);
        }
    }
}
