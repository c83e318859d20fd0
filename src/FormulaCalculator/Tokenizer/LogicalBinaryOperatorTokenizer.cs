/*
 * Recognizes the logical operators "||", "^^" and "&&" and builds LogicalBinaryOperator tokens.
 * Like the arithmetic ones, they are accepted only where TokenizerUtils allows a binary operator
 * after the leading token. Matching is on the whole symbol, so a single "^" is not Xor.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class LogicalBinaryOperatorTokenizer : Tokenizer<LogicalBinaryOperator>
    {
        private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = new Dictionary<string, OperatorType>
        {
            { "||", OperatorType.Or },
            { "^^", OperatorType.Xor },
            { "&&", OperatorType.And }
        };

		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
        {
            if (!TokenizerUtils.IsBinaryOperatorAllowed(leadingToken))
            {
                return false;
            }

            return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
        }

        protected override LogicalBinaryOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
        {
            // The indexer throws KeyNotFoundException for a symbol that IsToken would have
            // rejected.
            return new LogicalBinaryOperator(_operatorSymbolTypeMap[symbol], symbol);
        }

        #endregion
    }
}
