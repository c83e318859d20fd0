/*
 * Recognizes numeric literals by parsing them as double and wraps the value in an operand of type
 * T. IsToken parses and discards the result, and Create parses again, so the two always agree. The
 * virtual CreateNumberOperand decides which operand type is built.
 */
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using System.Collections.Generic;
using System.Globalization;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class NumberTokenizer<T> : Tokenizer<T> where T : IOperand
    {
		#region Overrides of Tokenizer

		public override bool IsToken(string symbol, IToken previousToken, char trailingCharacter)
        {
            T token;
            return TryParse(symbol, previousToken, out token);
        }

        protected override T Create(string symbol, IToken leadingToken, char trailingCharacter)
        {
            T operand;

            if (!TryParse(symbol, leadingToken, out operand))
            {
                throw new System.ArgumentException(string.Format("Failed to create NumberToken, symbol '{0}' is not a number", symbol));
            }

            return operand;
        }
        #endregion

        protected bool TryParse(string symbol, IToken leadingToken, out T token)
        {
            // Only a decimal point is allowed: "2.5" parses, while "-2", "1e3", "1,000" and text
            // with surrounding spaces fail.
            const NumberStyles styles = NumberStyles.AllowDecimalPoint;

            double number;
            // Invariant culture fixes '.' as the decimal separator whatever the machine locale, so
            // "2,5" is rejected.
            var parsed = double.TryParse(symbol, styles, CultureInfo.InvariantCulture, out number);

            // On failure the out value is default(T), null for reference types, and must not be
            // used.
            token = !parsed ? default(T) : CreateNumberOperand(number, symbol);

			return parsed;
        }

	    protected virtual T CreateNumberOperand(double number, string symbol)
	    {
			// If T is not DoubleOperand or one of its bases, this cast throws
			// InvalidCastException, so other operand types need an override.
			return (T) ((IOperand) new DoubleOperand(new List<double>{ number }, symbol));
	    }
    }
}
