using System;

namespace Brimerel.MIP.Reader.Domain
{
    /// <summary>
    /// <para>To get the actual, rounded measurement value out of the raw measurement value</para>
    /// <para>Calculated data</para>
    /// </summary>
    public static class ValueFormat
    {
        /// <summary>
        /// <para>To round and format measurement values</para>
        /// </summary>
        /// <param name="value">The value (either a data value, or a calculated criterion).</param>
        /// <param name="numberFormat">The value's display format.</param>
        /// <param name="numberFormatType">The type of the value's display format.</param>
        /// <returns><para>The formatted value.</para><para>Calculated Data.</para></returns>
        public static double GetRoundedValue(this double value, int numberFormat, CalculatedDataNumberFormatType numberFormatType)
        {
            // NaN is returned as is, before any rounding is tried.
            if (double.IsNaN(value))
            {
                return value;
            }

            // Any other format type returns the value unrounded.
            switch (numberFormatType)
            {
                case CalculatedDataNumberFormatType.SignificantDigits:
                    value = value.RoundToSignificantDigits(numberFormat);
                    break;
                case CalculatedDataNumberFormatType.Decimals:
                    // Without a mode, Math.Round rounds midpoints to even (2.5 to 0 decimals gives
                    // 2), unlike the away-from-zero significant-digit path. Digits outside 0–15
                    // throw.
                    value = Math.Round(value, numberFormat);
                    break;
            }
            return value;
        }

        /// <summary>
        /// <para>To round and format measurement values</para>
        /// </summary>
        /// <param name="value">The value (either a data value, or a calculated criterion).</param>
        /// <param name="numberFormat">The value's display format.</param>
        /// <param name="numberFormatType">The type of the value's display format.</param>
        /// <returns><para>The formatted value.</para><para>Calculated Data.</para></returns>
        public static double? GetRoundedValue(this double? value, int numberFormat, CalculatedDataNumberFormatType numberFormatType)
        {
            if (!value.HasValue || double.IsNaN(value.Value))
            {
                return value;
            }

            switch (numberFormatType)
            {
                case CalculatedDataNumberFormatType.SignificantDigits:
                    value = value.Value.RoundToSignificantDigits(numberFormat);
                    break;
                case CalculatedDataNumberFormatType.Decimals:
                    value = Math.Round(value.Value, numberFormat);
                    break;
            }
            return value;
        }

        /// <summary>
        /// <para>To round and format measurement values</para>
        /// </summary>
        /// <param name="value">The value (either a data value, or a calculated criterion).</param>
        /// <param name="numberFormat">The value's display format.</param>
        /// <param name="numberFormatType">The type of the value's display format.</param>
        /// <returns><para>The formatted value.</para><para>Calculated Data.</para></returns>
        public static decimal GetRoundedValue(this decimal value, int numberFormat, CalculatedDataNumberFormatType numberFormatType)
        {
            switch (numberFormatType)
            {
                case CalculatedDataNumberFormatType.SignificantDigits:
                    value = value.RoundToSignificantDigits(numberFormat);
                    break;
                case CalculatedDataNumberFormatType.Decimals:
                    // Below 1 in magnitude, Decimals rounds to significant digits instead, so
                    // 0.001234 with 2 gives 0.0012 rather than 0.00.
                    if (Math.Abs(value) < 1)
                    {
                        value = value.RoundToSignificantDigits(numberFormat);
                    }
                    else
                    {
                        // Midpoints round away from zero here (2.5 gives 3).
                        value = Math.Round(value, numberFormat, MidpointRounding.AwayFromZero);
                    }
                    break;
            }
            return value;
        }

        /// <summary>
        /// <para>To round and format measurement values</para>
        /// </summary>
        /// <param name="value">The value (either a data value, or a calculated criterion).</param>
        /// <param name="numberFormat">The value's display format.</param>
        /// <param name="numberFormatType">The type of the value's display format.</param>
        /// <returns><para>The formatted value.</para><para>Calculated Data.</para></returns>
        public static decimal? GetRoundedValue(this decimal? value, int numberFormat, CalculatedDataNumberFormatType numberFormatType)
        {
            if (!value.HasValue)
            {
                return value;
            }

            switch (numberFormatType)
            {
                case CalculatedDataNumberFormatType.SignificantDigits:
                    value = value.Value.RoundToSignificantDigits(numberFormat);
                    break;
                case CalculatedDataNumberFormatType.Decimals:
                    // Rounds as the non-nullable decimal overload does.
                    value = value.Value.GetRoundedValue(numberFormat, numberFormatType);
                    break;
            }
            return value;
        }

        public static double RoundToSignificantDigits(this double value, int digitCount)
        {
            // Zero must return early: Log10(0) is negative infinity, which makes magnitude 0 and the
            // division NaN.
            if (value == 0d)
            {
                return value;
            }

            // Example: 1234.5 with 2 digits gives scale 3 and magnitude 10000; 0.12345 rounds to 0.12,
            // so the result is 1200. The sign survives the division, because only the scale uses
            // Abs.
            double scale = Math.Floor(Math.Log10(Math.Abs(value)));
            double magnitude = Math.Pow(10, scale + 1);
            double rounded = Math.Round(value / magnitude, digitCount, MidpointRounding.AwayFromZero);
            // Multiplying back in binary floating point can leave a tiny representation error in
            // the last digits.
            return magnitude * rounded;
        }

        public static decimal RoundToSignificantDigits(this decimal value, int digitCount)
        {
            // Goes through double, so Convert.ToDecimal(double) keeps at most 15 significant
            // digits.
            return Convert.ToDecimal(RoundToSignificantDigits(Convert.ToDouble(value), digitCount));
        }
    }
}
