namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

    /// <summary>
    /// Represents tokens used in formulas. 
    /// </summary>
    public class Token : IToken
    {
        /// <summary>
        /// Initializes a new instance of the Token class. 
        /// </summary>
        /// <param name="type">
        /// Token type.
        /// </param>
        /// <param name="symbol">
        /// Symbol that presents the token.
        /// </param>
        public Token(TokenType type, string symbol)
        {
            this.Type = type;
            this.Symbol = symbol;
        }

        /// <summary>
        /// Gets or sets the token type.
        /// </summary>
        public TokenType Type { get; set; }

        /// <summary>
        /// Gets the visual representation of the token.
        /// </summary>
        public string Symbol { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance has an error.
        /// </summary>
        public bool HasError
        {
            get
            {
                // An empty error string counts as no error.
                return !string.IsNullOrEmpty(Error);
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Convenience method for creating a token which represents an error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns> 
        /// Token with <see cref="TokenType.Empty"/> type and error message set. 
        /// </returns>
        public static IToken ErrorToken(string message)
        {
            // The message is used as the symbol as well, so ToString shows the error text.
            var result = new Token(TokenType.Empty, message);
            result.Error = message;
            return result;
        }

        /// <summary>
        /// Returns a system.string that represents the current system.object.
        /// </summary>
        /// <returns> 
        /// A system.string that represents the current system.object. 
        /// </returns>
        public override string ToString()
        {
            return this.Symbol;
        }
    }

    /// <summary>
    /// Common extensions for different token types
    /// </summary>
    public static class TokenExtensions
    {
        /// <summary>
        /// Determines if a token is an operator.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>true if the token is an operator; otherwise false</returns>
        public static bool IsOperator(this IToken token)
        {
            return token.Type == TokenType.Operator;
        }

        /// <summary>
        /// Determines if a token is an operand.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>true if the token is an operand; otherwise false</returns>
        public static bool IsOperand(this IToken token)
        {
            return token.Type == TokenType.Operand;
        }

        /// <summary>
        /// Determines if a token is a left parenthesis.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>true if the token is a left parenthesis; otherwise false</returns>
        public static bool IsLeftParenthesis(this IToken token)
        {
            // Only a SpecialOperator can be a parenthesis; any other token type returns false.
            if (!(token is SpecialOperator))
            {
                return false;
            }
            return (token as SpecialOperator).OperatorType == OperatorType.LeftParenthesis;
        }

        /// <summary>
        /// Determines if a token is a right parenthesis.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>true if the token is a right parenthesis; otherwise false</returns>
        public static bool IsRightParenthesis(this IToken token)
        {
            if (!(token is SpecialOperator))
            {
                return false;
            }
            return (token as SpecialOperator).OperatorType == OperatorType.RightParenthesis;
        }

        /// <summary>
        /// Determines if a token is a function operator.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>true if the token is a function operator; otherwise false</returns>
        public static bool IsFunction(this IToken token)
        {
            return token is FunctionOperator;
        }
    }
}
