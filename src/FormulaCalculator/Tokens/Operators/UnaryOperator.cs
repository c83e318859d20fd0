/*
 * Applies unary plus or minus to a DoubleOperand element by element. DoEvaluate rejects non-double
 * operands with an error operand, pops one value and returns a new DoubleOperand with an empty
 * symbol. Negative negates each element, and Positive copies the values unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    public class UnaryOperator : Operator
    {
		#region Constructors

        public UnaryOperator(OperatorType operatorType, string symbol) : base(operatorType, symbol)
        {
        }

		#endregion Constructors

		#region Overrides of Operator

		public override int NumberOfArguments
		{
			get { return 1; }
		}

		protected override IList<OperatorType> SupportedOperators
		{
			get { return new List<OperatorType> { OperatorType.Positive, OperatorType.Negative }; }
		}

		protected override IOperand DoEvaluate(Stack<IOperand> operands)
		{
			// validate data type of operands
			if (!operands.AreOfType<DoubleOperand>())
			{
				// Reuses the arithmetic message, naming the first and last stack entries; with a
				// single operand both name the same type.
				return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.ArithmeticOperatorInvalidOperandType, Symbol, operands.First().OperandType, operands.Last().OperandType));
			}
			// get the element on stack
			var arg = operands.Pop() as DoubleOperand;

			List<double> result;
			// evaluate result
			if (OperatorType == OperatorType.Negative)
			{
				// Each element is negated, so [1, -2] becomes [-1, 2].
				result = arg.Array.Select(x => -x).ToList();
			}
			else
			{
				// Positive copies the values unchanged into a new list.
				result = arg.Array.Select(x => x).ToList();
			}
			// return result operand
			return new DoubleOperand(result, string.Empty);
		}

		#endregion
	}
}
