using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokenizer;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;

namespace Calculator
{
    /// <summary>
    /// The caller's part of the formula calculator: the tokenizers for numbers, booleans, functions,
    /// parentheses and the arithmetic, comparison and logical operators.
    /// </summary>
    public class TokenizerFactory : ITokenizerFactory
    {
        public IList<ITokenizer> CreateTokenizers()
        {
            return new List<ITokenizer>
            {
                new NumberTokenizer<DoubleOperand>(),
                new BooleanOperandTokenizer(),
                new FunctionTokenizer(),
                new SpecialOperatorTokenizer(),
                new UnaryOperatorTokenizer(),
                new BinaryOperatorTokenizer(),
                new ComparisonOperatorTokenizer(),
                new LogicalUnaryOperatorTokenizer(),
                new LogicalBinaryOperatorTokenizer()
            };
        }
    }

    /// <summary>
    /// Calculates each formula given on the command line and prints its values or its error.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var calculator = new FormulaCalculator(new TokenizerFactory());
            foreach (string formula in args)
            {
                IOperand result = calculator.Calculate(formula);
                Console.WriteLine("{0} => {1}", formula, result.HasError ? "error: " + result.Error : FormatValues(result));
            }

            return 0;
        }

        private static string FormatValues(IOperand operand)
        {
            var doubles = operand as DoubleOperand;
            if (doubles != null)
            {
                return string.Join(" ", doubles.Array.Select(v => v.ToString(CultureInfo.InvariantCulture)));
            }

            var booleans = operand as BooleanOperand;
            return booleans != null ? string.Join(" ", booleans.Array) : "(empty)";
        }
    }
}
