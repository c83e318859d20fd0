/*
 * Recognizes the named functions ABS, AVG, SUM, SQRT, LOG, LN, EXP, MIN, MAX, CV and SD and builds
 * FunctionOperator tokens. A name qualifies only when the character right after it is '(', so
 * "SUM(" matches but "SUM (" or a trailing "SUM" does not. Create maps the name to its
 * OperatorType and delegates to the virtual CreateFunctionOperator.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class FunctionTokenizer : Tokenizer<FunctionOperator>
    {
        /// <summary>
        /// Names are upper case and matched exactly, so "sum(" is not recognized as a function.
        /// </summary>
        private static IDictionary<string, OperatorType> _functionSymbolTypeMap = new Dictionary<string, OperatorType>
        {
            { "ABS", OperatorType.Absolute },
            { "AVG", OperatorType.Average },
            { "SUM", OperatorType.SumFunc },
            { "SQRT", OperatorType.Sqrt },
            { "LOG", OperatorType.Log },
            { "LN", OperatorType.Ln },
            { "EXP", OperatorType.Exp },
            { "MIN", OperatorType.Min },
            { "MAX", OperatorType.Max },
            { "CV", OperatorType.Cv },
            { "SD", OperatorType.Sd }
        };

        #region Overrides of Tokenizer

        public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
        {
            // well, the functionOperator is only allowed if the trailingCharacter is a LeftParenthesis '('
            if (!IsFunctionOperatorAllowed(trailingCharacter))
            {
                return false;
            }

            return _functionSymbolTypeMap.Keys.Any(x => x == symbol);
        }

        protected override FunctionOperator Create(string symbol, IToken leadingToken, char trailingCharacter)
        {
            OperatorType operatorType;

            // Create does not recheck the '(' condition; it throws ArgumentException only for a
            // name missing from the map.
            if (!_functionSymbolTypeMap.TryGetValue(symbol, out operatorType))
            {
                throw new System.ArgumentException(string.Format("Failed to create FunctionOperator, symbol '{0}' is not an operator", symbol));
            }

            return CreateFunctionOperator(operatorType, symbol);
        }

        /// <summary>
        /// Override point for the concrete function token; the default builds a plain
        /// FunctionOperator.
        /// </summary>
        protected virtual FunctionOperator CreateFunctionOperator(OperatorType operatorType, string symbol)
        {
            return new FunctionOperator(operatorType, symbol);
        }

        #endregion

        /// <summary>
        /// The test is on the single character after the symbol, not on any later non-blank
        /// character.
        /// </summary>
        private bool IsFunctionOperatorAllowed(char trailingCharacter)
        {
            return trailingCharacter == '(';
        }
    }
}
