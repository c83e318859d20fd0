using System;
using System.Linq;
using System.Numerics;

namespace Brimerel.MIP.Platform.Common
{
    public class Polynomials
    {
        /// <summary>
        /// Evaluate polynomial y = ax3 + bx2 + cx + d
        /// </summary>
        /// <param name="coefficients">d, c, b, a</param>
        /// <param name="x">Real x1 value</param>
        /// <returns></returns>
        public static double EvaluatePolynomial(double[] coefficients, double x)
        {
            // Horner evaluation with coefficients ordered lowest degree first; e.g. {1, 2, 3} at x
            // = 2 gives 3, then 2 + 3*2 = 8, then 1 + 8*2 = 17. An empty array throws
            // IndexOutOfRangeException.
            if (double.IsNaN(x) || double.IsInfinity(x))
            {
                throw new ArgumentException("X value not a valid number");
            }

            if (coefficients == null)
            {
                throw new ArgumentException("Not able to build polynomial from given coefficients");
            }

            double[] intermediateVal = new double[coefficients.Length];
            int dimen = coefficients.Length;

            intermediateVal[dimen - 1] = coefficients[dimen - 1];
            for (int i = dimen - 1; i > 0; i--)
            {
                intermediateVal[i - 1] = coefficients[i - 1] + intermediateVal[i] * x;  // Bn-1 + Bn * x
            }

            return intermediateVal[0];
        }

        /// <summary>
        /// The result is one element shorter than coeffs, and degree must not exceed coeffs.Length
        /// - 1; e.g. {1, 2, 3} gives {2, 6}.
        /// </summary>
        public static double[] Derivate(double[] coeffs, int degree)
        {
            double[] derCoeffs = new double[coeffs.Length - 1];

            for (int i = 0; i <= degree; i++)
            {
                if (i != 0)
                {
                    derCoeffs[i - 1] = coeffs[i] * i;
                }
            }

            return derCoeffs;
        }

        /// <summary>
        /// Counts stationary points whose second derivative is non-zero. If the root solver fails
        /// it returns no roots, and the count is 0. With xOffset set, roots are taken as relative
        /// to min.
        /// </summary>
        public static int ComputeFunctionExtrema(double[] coeffs, int degree, double min, double max, bool xOffset = false)
        {
            // Determined by 2nd order derivative
            int numExtrema = 0;
            double[] firstDerivCoeffs = Derivate(coeffs, degree);
            double[] secDerivCoeffs = Derivate(firstDerivCoeffs, degree - 1);

            PolynomialRootFinding.PolynomialRootsAlglib(firstDerivCoeffs, degree - 1, out double[] fRealRoot);

            if (fRealRoot.Length > 0)
            {
                foreach (double fEach in fRealRoot)
                {
                    if (double.IsNaN(fEach))
                    {
                        continue;
                    }

                    double d2Val = EvaluatePolynomial(secDerivCoeffs, fEach);

                    // only care about minimum or maximum value, not the case of inflection point with horizontal slope
                    if (d2Val != 0)
                    {
                        if (min == max)
                        {
                            numExtrema++;
                        }

                        // true means x root has an offset that needs to be added to get the real root
                        double realX = fEach;
                        if (xOffset)
                        {
                            realX = fEach + min;
                        }

                        // within plot range? (min == max has counted it above)
                        if (min != max && realX >= min && realX <= max)
                        {
                            numExtrema++;
                        }
                    }
                }
            }
            return numExtrema;
        }

        /// <summary>
        /// Compute SS residuals
        /// </summary>
        /// <param name="coeffs">p[0] + p[1] + p[2] + p[n]</param>
        /// <param name="xValues"></param>
        /// <param name="yValues"></param>
        /// <returns></returns>
        public static double ComputeSquareSumOfResiduals(double[] coeffs, double[] xValues, double[] yValues)
        {
            // One x value is missing a point
            if (xValues.Length != yValues.Length)
            {
                return double.NaN;
            }

            // Empty arrays give 0.
            double residualSum = 0;

            // Unweighted sum of squared residuals; e.g. residuals of 2 and -1 give 5.
            for (int i = 0; i < yValues.Length; i++)
            {
                double functionValue = EvaluatePolynomial(coeffs, xValues[i]);

                residualSum += Math.Pow(yValues[i] - functionValue, 2);
            }

            return residualSum;
        }
    }
}
