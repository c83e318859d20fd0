/*
 * Declares the contract for operator tokens, which report how many operands they take and compute
 * a result operand from them. It also declares enums for associativity and for every operator
 * kind.
 */
using System.Collections.Generic;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    public interface IOperator : IToken
    {
        int NumberOfArguments { get; }

        OperatorType OperatorType { get; }

        /// <summary>
        /// PostfixEvaluator passes the arguments with the leftmost operand on top of this stack.
        /// </summary>
        IOperand Evaluate(Stack<IOperand> operands);
    }

    public enum OperatorAssociativity
    {
        LeftToRight,
        RightToLeft,
        NonAssociative
    }

    public enum OperatorType
    {
        Positive, //Unary plus
        Negative, //Unary minus
        Sum,
        Subtract,
        Multiply,
        Divide,
        Power,
        Absolute,
        Average,
        SumFunc,
        Sqrt,
        Log,
        Ln,
        Exp,
        Min,
        Max,
        Cv,
        Sd,
        LeftParenthesis,
        RightParenthesis,
        Not, //Unary not
        Or,
        Xor,
        And,
        LesserThan,
        LesserThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
        Equal,
        Unequal
    }
}
