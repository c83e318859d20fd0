/*
 * Recognizes "!" as logical negation and builds LogicalUnaryOperator tokens. Unlike the binary
 * tokenizers, it asks TokenizerUtils whether a unary operator is allowed after the leading token.
 * The whole symbol must match, so "!=" is not taken as negation here.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class LogicalUnaryOperatorTokenizer : Tokenizer<LogicalUnaryOperator>
    {
        private static IDictionary<string, OperatorType> _operatorSymbolTypeMap = new Dictionary<string, OperatorType>
        {
            { "!", OperatorType.Not }
        };

		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
        {
            if (!TokenizerUtils.IsUnaryOperatorAllowed(leadingToken))
            {
                return false;
            }

            return _operatorSymbolTypeMap.Keys.Any(x => x == symbol);
        }

        protected override LogicalUnaryOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
        {
            // The indexer throws KeyNotFoundException if called with a symbol other than "!".
            return new LogicalUnaryOperator(_operatorSymbolTypeMap[symbol], symbol);
        }

        #endregion

    }
}
