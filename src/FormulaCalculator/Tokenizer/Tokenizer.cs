/*
 * Generic base for all tokenizers: IsToken decides whether a symbol fits, and CreateToken exposes
 * the typed Create through the non-generic ITokenizer interface.
 */
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public abstract class Tokenizer<T> : ITokenizer where T : IToken
    {
        #region Implementation of ITokenizer

        public abstract bool IsToken(string symbol, IToken leadingToken, char trailingCharacter);

        protected abstract T Create(string symbol, IToken leadingToken, char trailingCharacter);

        #endregion
        
        #region Implementation of ITokenizer

        /// <summary>
        /// Performs no IsToken check of its own, so an unchecked symbol reaches Create directly.
        /// </summary>
        public IToken CreateToken(string symbol, IToken leadingToken, char trailingCharacter)
        {
            return Create(symbol, leadingToken, trailingCharacter);
        }
        #endregion
    }
}
