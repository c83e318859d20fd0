/*
 * Token type for "(" and ")": it takes no arguments and throws NotSupportedException if evaluated.
 */
using System.Collections.Generic;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
	public class SpecialOperator : Operator
	{
		#region Constructors

		public SpecialOperator(OperatorType operatorType, string symbol) : base(operatorType, symbol)
		{
		}

		#endregion Constructors

		#region Overrides of Operator

		public override int NumberOfArguments
		{
			get { return 0; }
		}

		protected override IList<OperatorType> SupportedOperators
		{
			get { return new List<OperatorType> { OperatorType.LeftParenthesis, OperatorType.RightParenthesis }; }
		}

		protected override IOperand DoEvaluate(Stack<IOperand> operands)
		{
			// Reaching evaluation with a parenthesis means it was never consumed earlier, so this
			// fails loudly instead of returning an error operand.
			throw new System.NotSupportedException(string.Format("Special operator '{0}' cannot be evaluated", Symbol));
		}

		#endregion
	}
}
