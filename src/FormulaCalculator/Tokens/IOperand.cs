/*
 * Declares the operand token contract and the three operand kinds: empty, double and boolean.
 */
namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    public interface IOperand : IToken
    {

        OperandType OperandType { get; }

        bool IsEmpty { get; }

        int ArraySize { get; }
    }

    public enum OperandType
    {
        Empty,
        Double,
        Boolean
    }
}
