using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer
{
    public class TokenizerEngine
    {
        #region Construction

        public TokenizerEngine(ITokenizerFactory factory)
        {
            _tokenizers = factory.CreateTokenizers();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates infix tokens from formula string
        /// </summary>
        public bool Tokenize(string formula, out InfixTokens tokens)
        {
            tokens = new InfixTokens();
            // charIndex is advanced by FindToken, so the loop has no increment; on a failed match
            // FindToken sets it to int.MaxValue, which ends the loop after one error token.
            for (int charIndex = 0; charIndex < formula.Length; )
            {
                // The last token so far is passed so tokenizers can tell unary from binary
                // operators; it is null for the first token.
                tokens.Add(FindToken(formula, ref charIndex, tokens.LastOrDefault()));
            }
            return tokens.All(x => !x.HasError);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the longest matching token from substring of 'formula' starting from the 'charIndex'returns token of type IToken
        /// </summary>
        private IToken FindToken(string formula, ref int charIndex, IToken previousToken)
        {
            string  symbol      = string.Empty;
            IToken  currentToken= null;
            int     i           = charIndex;
            while (i < formula.Length)
            {
                // The symbol grows one character at a time to the end of the formula, and the last
                // length that any tokenizer accepts wins, giving the longest match.
                symbol += formula[i++].ToString();

                char trailingCharacter = i < formula.Length ? formula[i] : '\0';
                IToken token = CreateToken(symbol, previousToken, trailingCharacter);
                if (token != null)
                {
                    currentToken    = token;
                    charIndex       = i;
                }
            }
            if (currentToken == null)
            {
                // Pushing the index past the end stops tokenizing, so at most one invalid-symbol
                // error is produced per formula.
                charIndex = int.MaxValue;
                return Token.ErrorToken(string.Format(Resources.FormulaCalculator.InvalidSymbol, symbol));
            }
            return currentToken;
        }

        /// <summary>
        /// Creates token based on symbol, in position of immediatelly previous token, regardless if there are some whitespaces in between.
        /// The current token must be able to consume the symbol and by adding some trailing character can't transform into
        /// some other token.
        /// </summary>
        private IToken CreateToken(string symbol, IToken previousToken, char trailingCharacter)
        {
            // Tokenizers are tried in factory order and the first that accepts the symbol is used,
            // so that order decides between overlapping symbols.
            ITokenizer tokenizer = _tokenizers.FirstOrDefault(x => x.IsToken(symbol, previousToken, trailingCharacter));
            if (tokenizer == null)
            {
                return null;
            }
            return tokenizer.CreateToken(symbol, previousToken, trailingCharacter);
        }

        #endregion

        #region Private Data Members

        IList<ITokenizer> _tokenizers = new List<ITokenizer>();

        #endregion
    }
}
