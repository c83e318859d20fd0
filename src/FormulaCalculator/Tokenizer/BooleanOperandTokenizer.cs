/*
 * Turns the literal words "true" and "false" into BooleanOperand tokens, each holding a
 * one-element list. Matching is exact and case-sensitive, so "True" is rejected. The leading token
 * and trailing character are ignored.
 */
using System.Collections.Generic;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using BooleanOperand = Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.BooleanOperand;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
	public class BooleanOperandTokenizer : Tokenizer<BooleanOperand>
	{
		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
		{
			return _symbolValueMap.ContainsKey(symbol);
		}

		protected override BooleanOperand Create(string symbol, IToken leadingToken, char trailingCharacter)
		{
			// The indexer throws KeyNotFoundException for an unknown word; IsToken checks the same
			// map, so accepted symbols always resolve.
			var value = _symbolValueMap[symbol];
			return new BooleanOperand(new List<bool> { value }, symbol);
		}
		#endregion
		
		private static IDictionary<string, bool> _symbolValueMap = new Dictionary<string, bool>
		{
			{ "false", false },
			{ "true", true }
		};
	}
}
