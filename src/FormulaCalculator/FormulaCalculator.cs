namespace Brimerel.MIP.Platform.Common.FormulaCalculator
{
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.ShuntingYard;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Symbols;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;

    /// <summary>
    /// Simple formula calculator.
    /// </summary>
    public class FormulaCalculator
    {
        /// <summary>
        /// Instance of <see cref="TokenizerEngine"/>
        /// </summary>
        private TokenizerEngine _tokenizer;

        /// <summary>
        /// Instance of <see cref="ShuntingYard.ShuntingYard"/>
        /// </summary>
        private ShuntingYard.ShuntingYard _postfixConverter;

        /// <summary>
        /// Instance of <see cref="PostfixEvaluator"/>
        /// </summary>
        private PostfixEvaluator _evaluator;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaCalculator"/> class.
        /// </summary>
        public FormulaCalculator(ITokenizerFactory tokenizerFactory)
        {
            _tokenizer = new TokenizerEngine(tokenizerFactory);
            _postfixConverter = new ShuntingYard.ShuntingYard();
            _evaluator = new PostfixEvaluator();
        }

        /// <summary>
        /// Calculates a value for the given formula by using rudementary arithmetic functions.
        /// </summary>
        /// <param name="formula">
        /// The formula.
        /// </param>
        /// <returns>
        /// Calculated operand of type <see cref="IOperand"/>
        /// </returns>
        public IOperand Calculate(string formula)
        {
            // Spaces must be stripped before tokenizing; the tokenizer is given the trimmed text
            // only.
            formula = Trim(formula);

            InfixTokens tokens;
            // The tokenizer result is passed on as is; errors in the tokens are left to the later
            // stages.
            _tokenizer.Tokenize(formula, out tokens);

            PostfixTokens postfixTokens;
            _postfixConverter.ToPostfix(tokens, out postfixTokens);

            return _evaluator.Evaluate(postfixTokens);
        }

        /// <summary>
        /// Strips all spaces outside of brackets that contain variables.
        /// </summary>
        /// <param name="formula">the formula text</param>
        /// <returns>the trimmed formulat text</returns>
        private string Trim(string formula)
        {
            var index = 0;
            var variableBracket = 0;

            // index is not advanced after a removal because the next character moves into the
            // current slot. For "a b" the space at 1 is removed and index 1 then holds 'b'.
            while (index < formula.Length)
            {
                var skipIncrement = false;
                var c = formula[index];

                if (c == ' ')
                {
                    // Do not remove whitespace within variable names.
                    skipIncrement = variableBracket < 1;

                    if (skipIncrement)
                    {
                        formula = formula.Remove(index, 1);
                    }
                }
                else if (c == DefaultSymbols.VariableBracketLeft)
                {
                    variableBracket++;
                }
                else if (c == DefaultSymbols.VariableBracketRight)
                {
                    // Unbalanced brackets can drive this count below zero; after that, spaces are
                    // stripped again.
                    variableBracket--;
                }

                if (!skipIncrement)
                {
                    index++;
                }
            }

            return formula;
        }
    }
}
