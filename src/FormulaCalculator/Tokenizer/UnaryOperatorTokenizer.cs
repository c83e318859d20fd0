/*
 * Recognises "+" and "-" as unary Positive and Negative operators, but only where a unary operator
 * may stand: at the start, or after an operator other than a right parenthesis. IsToken checks the
 * position and the symbol. Create repeats both checks and throws ArgumentException if either
 * fails. It then passes the mapped operator type to an overridable factory method. In "3 - -2",
 * the first '-' follows an operand and is refused here, while the second follows an operator and
 * becomes Negative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class UnaryOperatorTokenizer : Tokenizer<UnaryOperator>
    {
        #region Public Methods

        /// <summary>
        /// Checks if symbol is unary operator, provided that previous token can be its operand.
        /// </summary>
        public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
        {
            if (!IsUnaryOperatorAllowed(leadingToken))
            {
                return false;
            }
            // The symbol must match a key exactly, so TokenizerEngine's character-by-character
            // growth of the symbol finds a match here only at the single character "+" or "-".
            return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates unary operator with specified symbol.
        /// </summary>
        protected override UnaryOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
        {
            if (!IsUnaryOperatorAllowed(leadingToken))
            {
                throw new ArgumentException(string.Format("Failed to create UnaryOperator, unary operator not allowed after '{1}'", symbol, leadingToken != null ? leadingToken.Symbol : string.Empty));
            }

            OperatorType operatorType;
            if (!_operatorSymbolTypeMap.TryGetValue(symbol, out operatorType))
            {
                throw new ArgumentException(string.Format("Failed to create UnaryOperator, symbol '{0}' is not an operator", symbol));
            }

            return CreateUnaryOperator(operatorType, symbol);
        }

        /// <summary>
        /// Subclasses can override this to return a derived UnaryOperator for the already-validated
        /// type and symbol.
        /// </summary>
        protected virtual UnaryOperator CreateUnaryOperator(OperatorType operatorType, string symbol)
        {
            return new UnaryOperator(operatorType, symbol);
        }

        #endregion

        #region Private Methods

        private bool IsUnaryOperatorAllowed(IToken leadingToken)
        {
            return TokenizerUtils.IsUnaryOperatorAllowed(leadingToken);
        }

        #endregion

        #region Private Data Methods

        /// <summary>
        /// The static map is shared by all instances. Its keys decide which symbols IsToken
        /// accepts, and its values give the operator type that Create builds.
        /// </summary>
        private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = 
            new Dictionary<string, OperatorType>
            {
                {
                    "+", OperatorType.Positive
                },
                {
                    "-", OperatorType.Negative
                }
            };

        #endregion
    }
}
