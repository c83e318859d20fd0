using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
                public static class TokenizerUtils
    {
        /// <summary>
        /// Binary operator can only succeed operands or right parenthesis
        /// </summary>
        public static bool IsBinaryOperatorAllowed(IToken leadingToken)
        {
            // A null leading token means start of formula, where a binary operator is rejected.
            return leadingToken != null && (leadingToken.IsOperand() || leadingToken.IsRightParenthesis());
        }

        /// <summary>
        /// Unary operator can't succeed operand or right parenthesis
        /// </summary>
        public static bool IsUnaryOperatorAllowed(IToken leadingToken)
        {
            // At the start of the formula or after any operator other than ')' (for example after
            // '(' or '*'), '+' and '-' are read as signs.
            return leadingToken == null || (leadingToken.IsOperator() && !leadingToken.IsRightParenthesis());
        }
           }
}
