/*
 * Computes descriptive statistics over double arrays and lists, and many of its methods return NaN
 * rather than throwing for null, too-short or rejected input. List overloads convert to arrays and
 * delegate. RSD builds on CV, CV on StandardDeviation and Average, and StandardDeviation on
 * Variance, which itself calls Average, so a value rejected by Average makes the whole chain
 * return NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    public static class Statistics
    {
        public static double Average(double[] values)
        {
            if (values == null || values.Count() == 0)
                return double.NaN;

            // Contains compares with Equals, for which NaN equals NaN, so NaN entries are caught
            // here; the extreme finite values MinValue and MaxValue are rejected as well.
            if (values.Contains(Double.NaN) ||
                values.Contains(Double.NegativeInfinity) ||
                values.Contains(Double.PositiveInfinity) ||
                values.Contains(Double.MinValue) ||
                values.Contains(Double.MaxValue))
                return Double.NaN;

            var average = 0.0;
            for (int i = 0; i < values.Length; i++)
            {
                average += values[i];
            }
            average /= values.Length;

            // Large finite values can still add up to infinity; in that case NaN is returned.
            if (Double.IsInfinity(average))
            {
                return Double.NaN;
            }
            return average;
        }

        /// <summary>
        /// Sum of squared element differences; arrays of unequal length give NaN and two empty
        /// arrays give 0. Example: {1,2} against {0,4} gives 1 + 4 = 5.
        /// </summary>
        public static double SquareSum(double[] values1, double[] values2)
        {
            double result = 0.0;

            if (values1 == null || values2 == null)
                return Double.NaN;

            if (values1.Length != values2.Length)
                return Double.NaN;

            for (int i = 0; i < values1.Length; i++)
            {
                result += (values1[i] - values2[i]) * (values1[i] - values2[i]);
            }

            return result;
        }

        /// <summary>
        /// Computes the total sum of squares.
        /// http://en.wikipedia.org/wiki/Talk%3ACoefficient_of_determination
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>Total sum of squares</returns>
        public static double ComputeTotalSumOfSquares(double[] values)
        {
            // Unlike Average, this uses LINQ Average and applies no NaN or infinity checks.
            // Example: {1,3} has mean 2 and gives 1 + 1 = 2.
            if (values.Length == 0)
                return 0.0;

            var avg = values.Average();
            return values.Sum(x => Math.Pow(x - avg, 2));
        }

        public static double SquareSum(List<double> values1, List<double> values2)
        {
            return SquareSum(values1.ToArray(), values2.ToArray());
        }

        public static double SquareSum(List<double> values)
        {
            // The difference to zero of each value, so this is the sum of the squared values.
            return SquareSum(values.ToArray(), new double[values.Count]);
        }

        public static double StandardDeviation(List<double> values)
        {
            double result = Variance(values);

            if (result < 0 || Double.IsNaN(result))
                return Double.NaN;

            return Math.Sqrt(result);
        }

        public static double StandardDeviation(double[] values)
        {
            if (values == null)
                return Double.NaN;

            return StandardDeviation(values.ToList());
        }

        public static double Variance(List<double> values)
        {
            if (values == null)
                return Double.NaN;

            return Variance(values.ToArray());
        }

        /// <summary>
        /// Sample variance with n - 1 in the denominator, so at least two values are required.
        /// Example: {2,4,6} has mean 4 and squared deviations 4 + 0 + 4 = 8, and 8 / 2 = 4.
        /// </summary>
        public static double Variance(double[] values)
        {
            if (values == null || values.Count() <= 1)
                return Double.NaN;

            double mean = Average(values);
            if(Double.IsNaN(mean))
                return Double.NaN;

            double result = 0;
            foreach (var item in values)
            {
                result += Math.Pow(item - mean, 2);
            }
            return result / (values.Count() - 1);

        }

        public static double CV(List<double> values)
        {
            if (values == null)
                return Double.NaN;

            return CV(values.ToArray());
        }

        /// <summary>
        /// Coefficient of variation: standard deviation over mean, NaN when the mean is 0, and
        /// negative for a negative mean. With {2,4,6}, a deviation of 2 over a mean of 4 gives 0.5.
        /// </summary>
        public static double CV(double[] values)
        {
            double standardDeviation = StandardDeviation(values);

            if(Double.IsNaN(standardDeviation))
                return Double.NaN;

            double mean = Average(values);

            if(mean == 0 || Double.IsNaN(mean))
                return Double.NaN;

            return standardDeviation / mean;
        }

        public static double RSD(List<double> values)
        {
            if (values == null)
                return Double.NaN;

            return RSD(values.ToArray());
        }

        public static double RSD(double[] values)
        {
            double cv = CV(values);

            if(Double.IsNaN(cv))
                return Double.NaN;

            // Expresses CV as a percentage, so 0.5 becomes 50.
            return cv * 100;
        }
    }
}
