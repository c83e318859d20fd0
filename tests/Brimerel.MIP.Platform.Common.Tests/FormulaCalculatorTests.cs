/*
 * Tests FormulaCalculator, which tokenizes a formula through an ITokenizerFactory and evaluates it
 * to an IOperand. The fixture's calculator uses VariableTokenizerFactory, which appends a
 * tokenizer for bracketed multi-value variables to the default tokenizers. Formulas can therefore
 * mix numbers, booleans, functions and arrays. A success yields a DoubleOperand or BooleanOperand
 * array; a failure yields an operand carrying Error text rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;
using Calculator;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class FormulaCalculatorTests
    {
        /// <summary>
        /// A caller's tokenizer for variables in [ ] brackets that hold several values.
        /// </summary>
        private class VariableTokenizer : Tokenizer<DoubleOperand>
        {
            /// <summary>
            /// Keys are the full symbol text, brackets and inner space included, and IsToken
            /// matches only on an exact key.
            /// </summary>
            private static readonly IDictionary<string, double[]> Variables = new Dictionary<string, double[]>
            {
                { "[a]", new double[] { 1, 2, 3 } },
                { "[b]", new double[] { 10, 20 } },
                { "[c d]", new double[] { 4 } }
            };

            public override bool IsToken(string symbol, IToken leadingToken, char trailingCharacter)
            {
                return Variables.ContainsKey(symbol);
            }

            protected override DoubleOperand Create(string symbol, IToken leadingToken, char trailingCharacter)
            {
                // The symbol becomes the operand's name, which reappears in dimension mismatch
                // errors such as the one for [a]+[b].
                return new DoubleOperand(Variables[symbol].ToList(), symbol);
            }
        }

        private class VariableTokenizerFactory : ITokenizerFactory
        {
            public IList<ITokenizer> CreateTokenizers()
            {
                IList<ITokenizer> tokenizers = new TokenizerFactory().CreateTokenizers();
                // Appended after the defaults, so every built-in operator and function stays
                // available.
                tokenizers.Add(new VariableTokenizer());
                return tokenizers;
            }
        }

        private readonly FormulaCalculator.FormulaCalculator _calculator = new FormulaCalculator.FormulaCalculator(new VariableTokenizerFactory());

        private IList<double> Numbers(string formula)
        {
            // Asserting that Error is null first makes a failed formula report its message instead
            // of an invalid cast.
            IOperand result = _calculator.Calculate(formula);
            Assert.Null(result.Error);
            return ((DoubleOperand)result).Array;
        }

        private bool Truth(string formula)
        {
            return ((BooleanOperand)_calculator.Calculate(formula)).Array.Single();
        }

        [Fact]
        public void CalculatesFormulasThroughTheCallersTokenizers()
        {
            var calculator = new FormulaCalculator.FormulaCalculator(new TokenizerFactory());

            Assert.Equal(new double[] { 7 }, ((DoubleOperand)calculator.Calculate("1+2*3")).Array);
            // 512 is 2^9, so ^ groups from the right: 2^(3^2) rather than (2^3)^2 = 64.
            Assert.Equal(new double[] { 512 }, ((DoubleOperand)calculator.Calculate("2^3^2")).Array);
            Assert.Equal(new double[] { -1 }, ((DoubleOperand)calculator.Calculate("-3+2")).Array);
            Assert.Equal(new double[] { 5 }, ((DoubleOperand)calculator.Calculate("SQRT(16)+1")).Array);
            Assert.Equal(new[] { true }, ((BooleanOperand)calculator.Calculate("2>=2")).Array);
            Assert.Equal(new[] { false }, ((BooleanOperand)calculator.Calculate("1==1 && 2>3")).Array);
        }

        [Fact]
        public void AppliesPrecedenceAndAssociativity()
        {
            Assert.Equal(new double[] { 9 }, Numbers("(1+2)*3"));
            Assert.Equal(new double[] { 3 }, Numbers("8-4-1"));
            Assert.Equal(new double[] { 2 }, Numbers("8/2/2"));
            // The result 4 means unary minus binds tighter than ^, giving (-2)^2.
            Assert.Equal(new double[] { 4 }, Numbers("-2^2"));
            Assert.Equal(new double[] { 4 }, Numbers("--4"));
            Assert.True(Truth("!false || false"));
            Assert.True(Truth("true ^^ false"));
            // Comparisons bind tighter than ==, so this is (1<2) == (2<3), true == true.
            Assert.True(Truth("1<2 == 2<3"));
            Assert.True(Truth("true != false"));
        }

        /// <summary>
        /// Spaces are stripped before tokenizing, which is why "ABS 1" is reported as the single
        /// unknown symbol "ABS1".
        /// </summary>
        [Theory]
        [InlineData("(1+2", "Mismatching parenthesis")]
        [InlineData("1+2)", "Mismatching parenthesis")]
        [InlineData("abc", "Invalid symbol \"abc\"")]
        [InlineData("ABS 1", "Invalid symbol \"ABS1\"")]
        public void ReportsMalformedFormulas(string formula, string error)
        {
            IOperand result = _calculator.Calculate(formula);

            Assert.Equal(OperandType.Empty, result.OperandType);
            Assert.Equal(error, result.Error);
        }

        [Fact]
        public void ReportsAMissingOperand()
        {
            // A lone operator and two operands with no operator between them both report "Formula
            // is invalid".
            Assert.StartsWith("Formula is invalid", _calculator.Calculate("+").Error);
            Assert.StartsWith("Formula is invalid", _calculator.Calculate("(1)(2)").Error);
        }

        [Fact]
        public void GivesAnEmptyOperandForAnEmptyFormula()
        {
            // A whitespace-only formula gives an empty operand with no error.
            IOperand result = _calculator.Calculate("  ");

            Assert.True(result.IsEmpty);
            Assert.False(result.HasError);
        }

        /// <summary>
        /// Messages are compared exactly, including the trailing space in the single-type texts.
        /// </summary>
        [Theory]
        [InlineData("true + 1", "operator + doesn't support operand of type Boolean and Double")]
        [InlineData("1 < true", "operator < doesn't support operand of type Boolean ")]
        [InlineData("true < 1", "operator < doesn't support operand of type Boolean and Double")]
        [InlineData("true < false", "operator < doesn't support comparing of operands of type Boolean and Boolean")]
        [InlineData("1 && true", "operator && doesn't support operand of type Double ")]
        [InlineData("true || 1", "operator || doesn't support operand of type Double ")]
        [InlineData("-true", "operator - doesn't support operand of type Boolean and Boolean")]
        [InlineData("ABS(true)", "operator ABS doesn't support operand of type Boolean and Boolean")]
        [InlineData("!1", "operator ! doesn't support operand of type Double ")]
        public void ReturnsOperandTypeErrors(string formula, string error)
        {
            Assert.Equal(error, _calculator.Calculate(formula).Error);
        }

        [Fact]
        public void ReportsAWrongNumberOfArguments()
        {
            var sum = new BinaryOperator(OperatorType.Sum, "+");
            var operands = new Stack<IOperand>();
            operands.Push(new DoubleOperand(new List<double> { 1 }, "1"));

            // Evaluating a binary operator directly with only one operand on the stack reports the
            // arity error instead of throwing.
            Assert.Equal("operator + must have 2 number of operands.", sum.Evaluate(operands).Error);
        }

        [Fact]
        public void CombinesOperandsOfSeveralValues()
        {
            // An array combined with a scalar works per element; [b]+[b]/10 gives 10+1 and 20+2.
            Assert.Equal(new double[] { 2, 4, 6 }, Numbers("[a]*2"));
            Assert.Equal(new double[] { 11, 22 }, Numbers("[b]+[b]/10"));
            Assert.Equal(new[] { false, true, true }, ((BooleanOperand)_calculator.Calculate("[a]>1")).Array);
            // Arrays of lengths 3 and 2 cannot be paired, and the error names both symbols.
            Assert.Equal("operator + doesn't support operands of mismatching dimensions [a] and [b].", _calculator.Calculate("[a]+[b]").Error);
            Assert.Equal("operator > doesn't support operands of mismatching dimensions [a] and [b].", _calculator.Calculate("[a]>[b]").Error);
        }

        [Fact]
        public void AggregatesOperandsOfSeveralValues()
        {
            // For [a] = 1, 2, 3 the mean is 2. The squared deviations 1+0+1 = 2 divided by n-1 = 2
            // give SD 1, and CV = 1/2 × 100 = 50.
            Assert.Equal(new double[] { 2 }, Numbers("AVG([a])"));
            Assert.Equal(new double[] { 6 }, Numbers("SUM([a])"));
            Assert.Equal(new double[] { 1 }, Numbers("MIN([a])"));
            Assert.Equal(new double[] { 3 }, Numbers("MAX([a])"));
            Assert.Equal(new double[] { 1 }, Numbers("SD([a])"));
            Assert.Equal(new double[] { 50 }, Numbers("CV([a])"));
            Assert.Equal(new double[] { 1, 2, 3 }, Numbers("ABS(-[a])"));
        }

        [Fact]
        public void StripsSpacesOutsideVariableBracketsOnly()
        {
            Assert.Equal(new double[] { 3 }, Numbers(" 1 +  2 "));
            // Spaces inside brackets are kept, so "[c d]" matches its key. With two inner spaces
            // there is no match, and the rest, outside spaces stripped, is reported as one symbol.
            Assert.Equal(new double[] { 5 }, Numbers("[c d] + 1"));
            Assert.Equal("Invalid symbol \"[c  d]+1\"", _calculator.Calculate("[c  d] + 1").Error);
        }
    }
}
