/*
 * Supplies the fixed '[' and ']' characters that are exposed as the left and right variable
 * bracket symbols.
 */
namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Symbols
{
    public static class DefaultSymbols
    {
        public static char VariableBracketLeft
        {
            get
            {
                return '[';
            }
        }
        public static char VariableBracketRight
        {
            get
            {
                return ']';
            }
        }
    }
}
