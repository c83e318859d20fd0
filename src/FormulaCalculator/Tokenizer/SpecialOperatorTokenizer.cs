/*
 * Recognizes "(" and ")" and builds SpecialOperator tokens for them. No leading-token or
 * trailing-character condition applies, so a parenthesis is accepted anywhere. Create throws
 * ArgumentException for any other symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class SpecialOperatorTokenizer : Tokenizer<SpecialOperator>
    {
        private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = new Dictionary<string, OperatorType>
        {
			{ "(", OperatorType.LeftParenthesis },
			{ ")", OperatorType.RightParenthesis }
        };

		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken previousToken, char trailingCharacter)
        {
			return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
		}
		
		protected override SpecialOperator Create(string symbol, IToken previousToken, char trailingCharacter)
		{
			OperatorType operatorType;

			if (!_operatorSymbolTypeMap.TryGetValue(symbol, out operatorType))
			{
				// Reached only if Create is called without a prior successful IsToken.
				throw new System.ArgumentException(string.Format("Failed to create OperatorToken, symbol '{0}' is not an operator", symbol));
			}

		    return new SpecialOperator(operatorType, symbol);
		}

        #endregion

    }
}
