/*
 * Tests doubles for near-equality and measures their percentage difference. Compare settles
 * infinities and NaN itself, then uses a relative ratio test for two nonzero values and an
 * absolute gap when either is zero.
 */
using System;

namespace Brimerel.MIP.Platform.Common
{
    public static class Comparisons
    {
        /// <summary>
        /// Default tolerance: a ratio band of ±1e-6 for nonzero pairs, or an absolute gap below
        /// 1e-6 when one side is zero.
        /// </summary>
        public const double MIP_EPSILON = 0.000001;

        /// <summary>
        /// Gives the difference relative to the mean of both magnitudes; e.g. 9 and 11 give 2 / 10
        /// * 100 = 20.
        /// </summary>
        public static double GetDifferencePercent(double value1, double value2)
        {
            if (double.IsNaN(value1) || double.IsNaN(value2))
            {
                return double.NaN;
            }

            // Without this, 0 and 0 would give 0/0 = NaN. A single zero still works: 5 and 0 give
            // 5 / 2.5 * 100 = 200.
            if (value1 == 0 && value2 == 0)
            {
                return 0.0;
            }

            double absoluteDifference = Math.Abs(value1 - value2);
            double avg = (Math.Abs(value1) + Math.Abs(value2)) / 2.0;

            return (100.0 * absoluteDifference) / avg;
        }

        public static bool Compare(double value1, double value2, double epsilon = MIP_EPSILON)
        {
            // Any infinity counts as unequal, even +Infinity against +Infinity.
            if (double.IsPositiveInfinity(value1) || double.IsNegativeInfinity(value1))
            {
                return false;
            }

            if (double.IsPositiveInfinity(value2) || double.IsNegativeInfinity(value2))
            {
                return false;
            }

            if (double.IsNaN(value1) || double.IsNaN(value2))
            {
                if (double.IsNaN(value1) && double.IsNaN(value2))
                {
                    return true;
                }

                return false;
            }

            // A ratio against zero is undefined, so the absolute gap is used instead; 0 and 5e-7
            // match under the default epsilon.
            if (value1 == 0 || value2 == 0)
            {
                return CompareByDifference(value1, value2, epsilon);
            }

            return CompareByRatio(value1, value2, epsilon);
        }

        private static bool CompareByRatio(double value1, double value2, double epsilon)
        {
            // Values of opposite sign give a negative ratio and never match. 1.0000005 / 1 lies
            // inside (0.999999, 1.000001), so those two match.
            return (1 - epsilon) < value1 / value2 && value1 / value2 < (1 + epsilon);
        }

        private static bool CompareByDifference(double value1, double value2, double epsilon)
        {
            return epsilon > Math.Abs(value1 - value2);
        }
    }
}
