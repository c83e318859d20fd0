using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    /// <summary>
    /// Recognizes and builds one kind of token. The leading token and the trailing character allow
    /// context-dependent decisions, such as unary versus binary minus.
    /// </summary>
    public interface ITokenizer
    {
        /// <summary>
        /// Determines if a valid token can be consturcted from the given symbol.
        /// </summary>
        /// <param name="symbol">
        /// The symbol for which to determine if it can be a token.
        /// </param>
        /// <param name="leadingToken">
        /// The token that is currently the leading token and followed by <paramref name="symbol"/>.
        /// </param>
        /// <param name="trailingCharacter">
        /// The character that will follow <paramref name="symbol"/>.
        /// </param>
        /// <returns>
        /// True if <paramref name="symbol"/> in combination with <paramref name="leadingToken"/> and <paramref name="trailingCharacter"/> forms a valid token; otherwise, false.
        /// </returns>
        bool IsToken(string symbol, IToken leadingToken, char trailingCharacter);

        /// <summary>
        /// Creates a token from <paramref name="symbol"/>.
        /// </summary>
        /// <param name="symbol">
        /// The symbol from which to create a token from.
        /// </param>
        /// <param name="leadingToken">
        /// The token leading <paramref name="symbol"/>.
        /// </param>
        /// <param name="trailingCharacter">
        /// The following character after <paramref name="symbol"/>.
        /// </param>
        /// <returns>
        /// The token constructed from <paramref name="symbol"/> or an error token if the token could not be constructed (providing an error message instead).
        /// </returns>
        IToken CreateToken(string symbol, IToken leadingToken, char trailingCharacter);
    }
}
