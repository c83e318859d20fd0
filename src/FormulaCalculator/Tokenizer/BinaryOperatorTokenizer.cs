/*
 * Recognizes the five arithmetic operator symbols and turns them into BinaryOperator tokens.
 * IsToken first asks TokenizerUtils whether the leading token permits a binary operator at this
 * point, and only then checks for an exact symbol match. Create maps the symbol to its
 * OperatorType and hands construction to the virtual CreateBinaryOperator, which a subclass may
 * override.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
	public class BinaryOperatorTokenizer : Tokenizer<BinaryOperator>
	{
		/// <summary>
		/// Keys must match the whole symbol exactly, so "^" maps to Power here while "^^" does not
		/// match at all.
		/// </summary>
		private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = new Dictionary<string, OperatorType>
		{
			{ "+", OperatorType.Sum },
			{ "-", OperatorType.Subtract },
			{ "*", OperatorType.Multiply },
			{ "/", OperatorType.Divide },
			{ "^", OperatorType.Power }
		};

		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
		{
            if (!IsBinaryOperatorAllowed(leadingToken))
            {
                return false;
            }

			return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
		}

		protected override BinaryOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
		{
			OperatorType operatorType;
			
			// Create does not repeat the leading-token check; it only guards against a symbol
			// absent from the map, throwing ArgumentException.
			if(!_operatorSymbolTypeMap.TryGetValue(symbol, out operatorType))
			{
				throw new System.ArgumentException(string.Format("Failed to create BinaryOperator, symbol '{0}' is not an operator", symbol));
			}

			return CreateBinaryOperator(operatorType, symbol);
		}

		/// <summary>
		/// The override point for the concrete operator instance; the default builds a plain
		/// BinaryOperator.
		/// </summary>
		protected virtual BinaryOperator CreateBinaryOperator(OperatorType operatorType, string symbol)
		{
			return new BinaryOperator(operatorType, symbol);
		}

        #endregion

        private bool IsBinaryOperatorAllowed(IToken leadingToken)
        {
            return TokenizerUtils.IsBinaryOperatorAllowed(leadingToken);
        }

    }
}
