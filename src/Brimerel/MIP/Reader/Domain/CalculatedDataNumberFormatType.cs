/*
 * Lists two number-format choices for calculated data: significant digits or decimal places.
 */
namespace Brimerel.MIP.Reader.Domain
{
	public enum CalculatedDataNumberFormatType
	{
		SignificantDigits,
		Decimals
	}
}
