/*
 * Recognizes the six comparison symbols and builds ComparisonOperator tokens. They are accepted
 * only where TokenizerUtils allows a binary operator after the leading token. Create reads the
 * type straight from the map without a second check.
 */
using System.Linq;
using System.Collections.Generic;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators.ComparisonOperators;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
	public class ComparisonOperatorTokenizer : Tokenizer<ComparisonOperator>
	{
		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
		{
            if (!TokenizerUtils.IsBinaryOperatorAllowed(leadingToken))
            {
                return false;
            }

			return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
		}

		protected override ComparisonOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
		{
			// The indexer throws KeyNotFoundException if Create is reached with a symbol IsToken
			// would have rejected.
			return new ComparisonOperator(_operatorSymbolTypeMap[symbol], symbol);
		}
		#endregion
		
		/// <summary>
		/// Two-character symbols are separate keys, so "&lt;=" must arrive whole; "&lt;" alone maps
		/// to LesserThan and never to "&lt;=".
		/// </summary>
		private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = new Dictionary<string, OperatorType>
		{
			{ "<", OperatorType.LesserThan },
			{ "<=", OperatorType.LesserThanOrEqual },
			{ ">", OperatorType.GreaterThan },
			{ ">=", OperatorType.GreaterThanOrEqual },
			{ "==", OperatorType.Equal },
			{ "!=", OperatorType.Unequal }
		};
	}
}
