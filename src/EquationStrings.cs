/*
 * Builds display strings for fitted equations. Polynomials are written highest power first;
 * logistic curves are written with four or five parameters. Each kind comes in two forms: one
 * prints the formatted coefficient values, and the generic one prints letters from Letters and
 * fills a caller-supplied dictionary that maps each letter to its value. Transformation code 1
 * writes x or y as lg(...), code 2 writes (1/...), and any other code leaves it plain. Coefficient
 * arrays are indexed lowest power first.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Equation-string helper
    /// </summary>
    public class EquationStrings
    {
        // Alphabet for generic-fitting function strings
        public static readonly string[] Letters = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l" };

        /// <summary>
        /// Get string of equation from coefficients (functions are polynomial)
        /// </summary>
        public static string GetPolynomialEquationString(double[] coefficients, int xTransformation = 0, int yTransformation = 0, int decimals = -1)
        {
            string del;             // Delimiter (mark between coefficients or constants)
            string coefficientStr;  // Coefficient is [a,b,c,d] in y = ax^3 + bx^2 + cx + d etc.
            string constantStr;     // Constant is x or x^2 or x^3 etc. (xTransformations change this)
            string tailStr;         // Generic value of a polynomial function
            string xFunc = "x";     // Could be 1/x or log(x)
            string yFunc = "y";
            string numFormat;
            // Kept apart from the loop index because leading zero coefficients are skipped, so the
            // first printed term can sit at any power. That term gets a bare "-" or no sign at
            // all, instead of "- " or "+ ".
            bool firstTerm = true;  // Skipped zero coefficients do not count as the start


            // The G format counts significant digits, not decimals. With decimals = 3, 12.3456
            // prints as "12.3". A negative value gives 6 digits, and 0 gives plain "G".
            if (decimals == 0)
            {
                numFormat = "G";
            }
            else if (decimals < 0)
            {
                numFormat = "G6";
            }
            else
            {
                numFormat = $"G{decimals}";
            }

            // Codes other than 1 and 2 leave x unchanged; y is handled the same way just below.
            if (xTransformation == 1)
            {
                xFunc = "lg(x)";
            }
            else if (xTransformation == 2)
            {
                xFunc = "(1/x)";
            }
            if (yTransformation == 1)
            {
                yFunc = "lg(y)";
            }
            else if (yTransformation == 2)
            {
                yFunc = "(1/y)";
            }

            // Function does not change
            string fDisplay = $"{yFunc} = ";

            // Fill in values and delimiters from display property
            for (int i = coefficients.Length - 1; i >= 0; i--)
            {
                del = string.Empty;
                coefficientStr = string.Empty;
                constantStr = string.Empty;
                tailStr = string.Empty;

                // Zero terms are left out entirely, so an all-zero array yields just "y = ".
                if (coefficients[i] != 0)
                {
                    // Only the magnitude is printed and del carries the sign. For {1, 0, -2}, i =
                    // 2 gives "-2x^2 ", i = 1 is skipped and i = 0 gives "+ 1 ", so the result is
                    // "y = -2x^2 + 1 ".
                    coefficientStr = System.Math.Abs(coefficients[i]).ToString(numFormat, CultureInfo.CurrentCulture);

                    if (coefficients[i] < 0)     // Negative sign
                    {
                        del = firstTerm ? "-" : "- ";    // Start of a polynomial equation doesn't need the space
                    }
                    else
                    {
                        del = firstTerm ? string.Empty : "+ ";
                    }

                    // Power 1 gets x with no exponent, and power 0 gets neither x nor an exponent.
                    constantStr = i == 0 ? string.Empty : xFunc;    // No x in the last element of the equation
                    if (i > 1)
                    {
                        tailStr = $"^{i}";  // For polynomial exponent
                    }

                    fDisplay += $"{del}{coefficientStr}{constantStr}{tailStr} ";
                    firstTerm = false;
                }
            }

            // Every term is followed by a space, so a non-empty result ends with a trailing space.
            return fDisplay;
        }

        public static string GetGenericPolynomialEquationString(double[] coefficients, Dictionary<string, string> coeffDict, int xTransformation = 0, int yTransformation = 0)
        {
            // Clears all data
            coeffDict.Clear();

            // Indexes Letters, so the highest nonzero power gets "a", the next one "b", and so on.
            // Letters has 12 entries, which caps how many nonzero terms can be named.
            int alphabetCntr = 0;   // Also tells whether a term has been written
            string del;
            string constantStr;
            string tailStr;

            string xFunc = "x";     // Could be 1/x or log(x)
            string yFunc = "y";
            string numberFormat = "G";

            if (xTransformation == 1)
            {
                xFunc = "lg(x)";
            }
            else if (xTransformation == 2)
            {
                xFunc = "(1/x)";
            }
            if (yTransformation == 1)
            {
                yFunc = "lg(y)";
            }
            else if (yTransformation == 2)
            {
                yFunc = "(1/y)";
            }

            // Function does not change
            string fDisplay = $"{yFunc} = ";

            // Fill in values and delimiters from display property
            for (int i = coefficients.Length - 1; i >= 0; --i)
            {
                del = string.Empty;
                constantStr = string.Empty;
                tailStr = string.Empty;

                if (coefficients[i] != 0)
                {
                    // The signed value goes only into the dictionary, and the string always joins
                    // terms with "+ ". For {1, 0, -2} this gives a = "-2" and b = "1", with the
                    // string "y = ax^2 + b ".
                    coeffDict[Letters[alphabetCntr]] = coefficients[i].ToString(numberFormat, CultureInfo.CurrentCulture);

                    del = alphabetCntr == 0 ? string.Empty : "+ ";   // Start of a polynomial equation doesn't need the plus
                    constantStr = i == 0 ? string.Empty : xFunc;                // No x in the last element of the equation

                    if (i > 1)
                    {
                        tailStr = $"^{i}";  // For polynomial exponent
                    }

                    fDisplay += $"{del}{Letters[alphabetCntr]}{constantStr}{tailStr} ";
                    alphabetCntr++;
                }
            }

            return fDisplay;
        }

        /// <summary>
        /// Writes c3 + (c0 - c3) / (1 + (x/c2)^c1), raising the denominator to ^c4 when there are
        /// five coefficients. At least four coefficients must be present, because indices 0 to 3
        /// are read unconditionally.
        /// </summary>
        public static string GetLogisticEquationString(double[] coefficients, int xTransformation = 0, int yTransformation = 0, int decimals = -1)
        {
            string numberFormat;
            string xFunc = "x";     // Could be 1/x or log(x)
            string yFunc = "y";

            if (decimals == 0)
            {
                numberFormat = "G";
            }
            else if (decimals < 0)
            {
                numberFormat = "G6";
            }
            else
            {
                numberFormat = $"G{decimals}";
            }

            if (xTransformation == 1)
            {
                xFunc = "lg(x)";
            }
            else if (xTransformation == 2)
            {
                xFunc = "(1/x)";
            }
            if (yTransformation == 1)
            {
                yFunc = "lg(y)";
            }
            else if (yTransformation == 2)
            {
                yFunc = "(1/y)";
            }

            var c0 = coefficients[0].ToString(numberFormat, CultureInfo.CurrentCulture);
            var c1 = coefficients[1].ToString(numberFormat, CultureInfo.CurrentCulture);
            var c2 = coefficients[2].ToString(numberFormat, CultureInfo.CurrentCulture);
            var c3 = coefficients[3].ToString(numberFormat, CultureInfo.CurrentCulture);

            string c4 = string.Empty;

            // Only index 4 is optional. Any length other than 4 or 5 falls through to the empty
            // string.
            if (coefficients.Length == 5)
            {
                c4 = coefficients[4].ToString(numberFormat, CultureInfo.CurrentCulture);
            }

            if (coefficients.Length == 4)
            {
                // With the 1/x transform, xFunc is wrapped in one more pair of parentheses, giving
                // "((1/x))/c2".
                if (xTransformation == 2)
                {
                    return $"{yFunc} = {c3} + ( ({c0} - {c3}) / ( 1 + (({xFunc})/{c2})^{c1}) )";
                }
                // When c3 is zero or negative, it is parenthesised inside the subtraction, so that
                // c3 = -5 reads "(c0 - (-5))" and not "c0 - -5".
                if (coefficients[3] > 0)
                {
                    return $"{yFunc} = {c3} + ( ({c0} - {c3}) / ( 1 + ({xFunc}/{c2})^{c1}) )";
                }
                return $"{yFunc} = {c3} + ( ({c0} - ({c3})) / ( 1 + ({xFunc}/{c2})^{c1}) )";
            }

            if (coefficients.Length == 5)
            {
                if (xTransformation == 2)
                {
                    return $"{yFunc} = {c3} + ( ({c0} - {c3}) / (( 1 + (({xFunc})/{c2})^{c1}))^{c4} )";
                }
                if (coefficients[3] > 0)
                {
                    return $"{yFunc} = {c3} + ( ({c0} - {c3}) / (( 1 + ({xFunc}/{c2})^{c1}))^{c4} )";
                }
                return $"{yFunc} = {c3} + ( ({c0} - ({c3})) / (( 1 + ({xFunc}/{c2})^{c1}))^{c4} )";
            }

            // Reached for coefficient arrays longer than five.
            return string.Empty;
        }

        /// <summary>
        /// Produces the same templates as GetLogisticEquationString, but with letters. Letter a
        /// stands for coefficients[3], b for [0], c for [2], d for [1] and e for [4], so the
        /// letters follow their order of appearance in the formula, not the array order.
        /// </summary>
        public static string GetGenericLogisticEquationString(double[] coefficients, Dictionary<string, string> coeffDict, int xTransformation = 0, int yTransformation = 0)
        {
            coeffDict.Clear();

            string xFunc = "x";     // Could be 1/x or log(x)
            string yFunc = "y";

            if (xTransformation == 1)
            {
                xFunc = "lg(x)";
            }
            else if (xTransformation == 2)
            {
                xFunc = "(1/x)";
            }
            if (yTransformation == 1)
            {
                yFunc = "lg(y)";
            }
            else if (yTransformation == 2)
            {
                yFunc = "(1/y)";
            }

            // Full general format, because the dictionary values are not limited to a set number
            // of digits.
            string fmtStr = "G";
            string A = Letters[0];
            string B = Letters[1];
            string C = Letters[2];
            string D = Letters[3];
            string E = Letters[4];

            coeffDict[A] = coefficients[3].ToString(fmtStr, CultureInfo.CurrentCulture);
            coeffDict[B] = coefficients[0].ToString(fmtStr, CultureInfo.CurrentCulture);
            coeffDict[C] = coefficients[2].ToString(fmtStr, CultureInfo.CurrentCulture);
            coeffDict[D] = coefficients[1].ToString(fmtStr, CultureInfo.CurrentCulture);

            if (coefficients.Length == 5)
            {
                coeffDict[E] = coefficients[4].ToString(fmtStr, CultureInfo.CurrentCulture);
            }

            if (coefficients.Length == 4)
            {
                if (xTransformation == 2)
                {
                    return $"{yFunc} = {A} + ( ({B} - {A}) / ( 1 + (({xFunc})/{C})^{D}) )";
                }
                // The parenthesising choice still tests the numeric coefficients[3], even though
                // the string only shows letter a.
                if (coefficients[3] > 0)
                {
                    return $"{yFunc} = {A} + ( ({B} - {A}) / ( 1 + ({xFunc}/{C})^{D}) )";
                }
                return $"{yFunc} = {A} + ( ({B} - ({A})) / ( 1 + ({xFunc}/{C})^{D}) )";
            }

            if (coefficients.Length == 5)
            {
                if (xTransformation == 2)
                {
                    return $"{yFunc} = {A} + ( ({B} - {A}) / (( 1 + (({xFunc})/{C})^{D}))^{E} )";
                }
                if (coefficients[3] > 0)
                {
                    return $"{yFunc} = {A} + ( ({B} - {A}) / (( 1 + ({xFunc}/{C})^{D}))^{E} )";
                }
                return $"{yFunc} = {A} + ( ({B} - ({A})) / (( 1 + ({xFunc}/{C})^{D}))^{E} )";
            }

            return string.Empty;
        }
    }
}
