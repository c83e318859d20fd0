/*
 * Declares the base token contract, with a settable error message, and the three token kinds.
 */
namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    public interface IToken
    {
        TokenType Type { get; }

        string Symbol { get; }

        string Error { get; set; }

        bool HasError { get; }
    }

    public enum TokenType
    {
        Empty,
        Operand,
        Operator
    }
}
