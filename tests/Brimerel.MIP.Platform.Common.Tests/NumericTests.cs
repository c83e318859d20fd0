/*
 * Tests the numeric helpers of the reader domain: equation text, series statistics, rounding
 * extensions and tolerant comparison. Most of the tests are tables of inputs and expected outputs
 * whose values can be checked by hand. EquationStringsTests sets the thread culture to invariant
 * for each test and restores it afterwards, because the expected strings use "." as the decimal
 * separator. The statistics tests also pin down which inputs give NaN rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Brimerel.MIP.Reader.Domain;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class EquationStringsTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the caller's
        /// culture before the constructor overwrites it. xUnit makes a new instance for each test
        /// and disposes it afterwards.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        public EquationStringsTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        [Fact]
        public void WritesPolynomialEquations()
        {
            // Coefficients are given lowest degree first: { 2, 0, -3 } is written as -3x^2 + 2,
            // the zero term is left out, and the trailing space is part of the format.
            Assert.Equal("y = -3x^2 + 2 ", EquationStrings.GetPolynomialEquationString(new double[] { 2, 0, -3 }));
            // These cases show the second argument transforming x and the third transforming y,
            // with 1 writing lg and 2 writing the reciprocal. The fourth argument 3 turns -1.23456
            // into -1.23, three significant digits.
            Assert.Equal("(1/y) = 0.5lg(x) - 1.23 ", EquationStrings.GetPolynomialEquationString(new[] { -1.23456, 0.5 }, 1, 2, 3));
            Assert.Equal("lg(y) = 1.23457(1/x) ", EquationStrings.GetPolynomialEquationString(new[] { 0, 1.2345678 }, 2, 1));
            // With decimals set to 0 the coefficient is written unrounded; without it, as in the
            // call above, 1.2345678 appears as 1.23457.
            Assert.Equal("y = 1.2345678x ", EquationStrings.GetPolynomialEquationString(new[] { 0, 1.2345678 }, decimals: 0));

            var coefficients = new Dictionary<string, string> { { "z", "stale" } };
            // Nonzero coefficients get letters from the highest degree down (a for -3, b for 2).
            // The stale "z" entry must be gone afterwards, so the dictionary is cleared before it
            // is filled.
            Assert.Equal("y = ax^2 + b ", EquationStrings.GetGenericPolynomialEquationString(new double[] { 2, 0, -3 }, coefficients));
            Assert.Equal(new Dictionary<string, string> { { "a", "-3" }, { "b", "2" } }, coefficients);
        }

        [Fact]
        public void WritesLogisticEquations()
        {
            // The four coefficients map as y = [3] + (([0] - [3]) / (1 + (x/[2])^[1])), so { 1, 2,
            // 3, 4 } gives a = 4, b = 1, c = 3, d = 2.
            Assert.Equal("y = 4 + ( (1 - 4) / ( 1 + (x/3)^2) )", EquationStrings.GetLogisticEquationString(new double[] { 1, 2, 3, 4 }));
            // A negative value is wrapped in parentheses after a minus sign, giving 1 - (-4).
            Assert.Equal("y = -4 + ( (1 - (-4)) / ( 1 + (x/3)^2) )", EquationStrings.GetLogisticEquationString(new double[] { 1, 2, 3, -4 }));
            Assert.Equal("y = 4 + ( (1 - 4) / ( 1 + (((1/x))/3)^2) )", EquationStrings.GetLogisticEquationString(new double[] { 1, 2, 3, 4 }, 2));
            // A fifth coefficient becomes the outer exponent, and the fourth argument 2 gives 3.33
            // as 3.3, two significant digits. More than five coefficients give an empty string, as
            // the last case shows.
            Assert.Equal("lg(y) = 4 + ( (1 - 4) / (( 1 + (lg(x)/3.3)^2))^5 )", EquationStrings.GetLogisticEquationString(new[] { 1, 2, 3.33, 4, 5 }, 1, 1, 2));
            Assert.Equal("y = 4 + ( (1 - 4) / (( 1 + (((1/x))/3)^2))^5 )", EquationStrings.GetLogisticEquationString(new double[] { 1, 2, 3, 4, 5 }, 2));
            Assert.Equal(string.Empty, EquationStrings.GetLogisticEquationString(new double[] { 1, 2, 3, 4, 5, 6 }));

            var coefficients = new Dictionary<string, string>();
            Assert.Equal("y = a + ( (b - a) / ( 1 + (x/c)^d) )", EquationStrings.GetGenericLogisticEquationString(new double[] { 1, 2, 3, 4 }, coefficients));
            Assert.Equal(new Dictionary<string, string> { { "a", "4" }, { "b", "1" }, { "c", "3" }, { "d", "2" } }, coefficients);
            // The same dictionary is reused, so this call's values replace those of the previous
            // one; a negative a also gives the generic form the bracketed (a).
            Assert.Equal("y = a + ( (b - (a)) / (( 1 + (x/c)^d))^e )", EquationStrings.GetGenericLogisticEquationString(new double[] { 1, 2, 3, -4, 5 }, coefficients));
            Assert.Equal("5", coefficients["e"]);
            Assert.Equal("y = a + ( (b - a) / (( 1 + (((1/x))/c)^d))^e )", EquationStrings.GetGenericLogisticEquationString(new double[] { 1, 2, 3, 4, 5 }, coefficients, 2));
        }
    }

    public class StatisticsTests
    {
        /// <summary>
        /// Mean 4 and squared deviations 4, 0 and 4. Dividing their sum 8 by n - 1 = 2 gives
        /// variance 4, so standard deviation 2, CV 2 / 4 = 0.5 and RSD 50 percent.
        /// </summary>
        private static readonly double[] Values = { 2, 4, 6 };

        [Fact]
        public void ComputesTheStatisticsOfASeries()
        {
            Assert.Equal(4, Statistics.Average(Values));
            Assert.Equal(4, Statistics.Variance(Values));
            Assert.Equal(2, Statistics.StandardDeviation(Values));
            Assert.Equal(0.5, Statistics.CV(Values));
            Assert.Equal(50, Statistics.RSD(new List<double>(Values)));
            Assert.Equal(8, Statistics.ComputeTotalSumOfSquares(Values));
            Assert.Equal(0, Statistics.ComputeTotalSumOfSquares(new double[0]));
            // Squared differences of paired elements: (1 - 2)^2 + (2 - 4)^2 = 5. With one list the
            // values themselves are squared: 4 + 16 + 36 = 56.
            Assert.Equal(5, Statistics.SquareSum(new double[] { 1, 2 }, new double[] { 2, 4 }));
            Assert.Equal(56, Statistics.SquareSum(new List<double>(Values)));
        }

        [Fact]
        public void GivesNaNWhereAStatisticIsUndefined()
        {
            Assert.True(double.IsNaN(Statistics.Average(null)));
            Assert.True(double.IsNaN(Statistics.Average(new double[0])));
            // Besides null and empty input, NaN comes from infinity, from a value at
            // double.MaxValue, and from two 1e308 whose sum exceeds the double range.
            Assert.True(double.IsNaN(Statistics.Average(new[] { 1, double.PositiveInfinity })));
            Assert.True(double.IsNaN(Statistics.Average(new[] { 1, double.MaxValue })));
            Assert.True(double.IsNaN(Statistics.Average(new[] { 1e308, 1e308 })));
            // A single value leaves n - 1 = 0, a mean of zero makes CV undefined, and lists of
            // different lengths make SquareSum undefined.
            Assert.True(double.IsNaN(Statistics.Variance(new double[] { 1 })));
            Assert.True(double.IsNaN(Statistics.Variance((List<double>)null)));
            Assert.True(double.IsNaN(Statistics.StandardDeviation(new[] { 1, double.NaN })));
            Assert.True(double.IsNaN(Statistics.CV(new double[] { -1, 1 })));
            Assert.True(double.IsNaN(Statistics.RSD((List<double>)null)));
            Assert.True(double.IsNaN(Statistics.SquareSum(new double[] { 1 }, new double[] { 1, 2 })));
            Assert.True(double.IsNaN(Statistics.SquareSum(null, new double[] { 1 })));
        }
    }

    public class ValueFormatTests
    {
        [Fact]
        public void RoundsToSignificantDigitsOrDecimals()
        {
            Assert.Equal(1200, 1234.5.GetRoundedValue(2, CalculatedDataNumberFormatType.SignificantDigits), 9);
            Assert.Equal(-0.0123, (-0.012345).GetRoundedValue(3, CalculatedDataNumberFormatType.SignificantDigits), 12);
            // The double overload rounds 2.5 to 2 (half to even), while the decimal overload below
            // rounds 2.5m to 3. Callers see different results for the same value.
            Assert.Equal(2, 2.5.GetRoundedValue(0, CalculatedDataNumberFormatType.Decimals));
            Assert.True(double.IsNaN(double.NaN.GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals)));
            Assert.Equal(0, 0.0.RoundToSignificantDigits(3));

            Assert.Null(((double?)null).GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(1.24, ((double?)1.2351).GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(1230, ((double?)1234.5).GetRoundedValue(3, CalculatedDataNumberFormatType.SignificantDigits).Value, 9);

            Assert.Equal(3m, 2.5m.GetRoundedValue(0, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(0.0012m, 0.001234m.GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(1200m, 1234.5m.GetRoundedValue(2, CalculatedDataNumberFormatType.SignificantDigits));

            Assert.Null(((decimal?)null).GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(3m, ((decimal?)2.5m).GetRoundedValue(0, CalculatedDataNumberFormatType.Decimals));
            Assert.Equal(0.0012m, ((decimal?)0.001234m).GetRoundedValue(2, CalculatedDataNumberFormatType.Decimals));
            // For 0.001234 the leading zeros do not count as significant, so two significant
            // digits and two decimals both give 0.0012.
            Assert.Equal(0.0012m, ((decimal?)0.001234m).GetRoundedValue(2, CalculatedDataNumberFormatType.SignificantDigits));
        }
    }

    public class ComparisonsTests
    {
        [Fact]
        public void ComparesWithinATolerance()
        {
            // The default tolerance accepts a difference of 0.0001 at 1000 and of 1e-7 at 0, but
            // not 0.01 at 1000 or 1e-5 at 0. A third argument of 0.02 accepts 100 against 101.
            Assert.True(Comparisons.Compare(1000, 1000.0001));
            Assert.False(Comparisons.Compare(1000, 1000.01));
            Assert.True(Comparisons.Compare(0, 1e-7));
            Assert.False(Comparisons.Compare(0, 1e-5));
            Assert.True(Comparisons.Compare(100, 101, 0.02));
            Assert.False(Comparisons.Compare(-1, 1));
            // Two NaNs count as equal, but infinities never match, not even each other.
            Assert.True(Comparisons.Compare(double.NaN, double.NaN));
            Assert.False(Comparisons.Compare(double.NaN, 1));
            Assert.False(Comparisons.Compare(double.PositiveInfinity, double.PositiveInfinity));
            Assert.False(Comparisons.Compare(1, double.NegativeInfinity));
        }

        [Fact]
        public void GivesTheDifferenceInPercentOfTheMean()
        {
            // The absolute difference is divided by the mean of the absolute values: 2 / 10 * 100
            // = 20 for both 9, 11 and -9, -11. For 1, -1 it is 2 / 1 * 100 = 200; 0, 0 gives 0
            // rather than NaN.
            Assert.Equal(20, Comparisons.GetDifferencePercent(9, 11));
            Assert.Equal(20, Comparisons.GetDifferencePercent(-9, -11));
            Assert.Equal(200, Comparisons.GetDifferencePercent(1, -1));
            Assert.Equal(0, Comparisons.GetDifferencePercent(0, 0));
            Assert.True(double.IsNaN(Comparisons.GetDifferencePercent(double.NaN, 1)));
        }
    }
}
