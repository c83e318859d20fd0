/*
 * Evaluates == and != on two boolean operands, element by element. DoEvaluate checks operand types
 * and pops two values, then Evaluate looks up the evaluator for this operator, checks dimensions,
 * and fills a fresh BooleanOperand. A type mismatch or dimension mismatch yields an operand
 * carrying an error message, while a missing evaluator throws.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators.ComparisonOperators;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators.ComparisonOperators
{
	public class BooleanComparisonOperator : Operator
	{
		#region Constructors

		public BooleanComparisonOperator(OperatorType operatorType, string symbol) : base(operatorType, symbol)
        {
        }

		#endregion Constructors

		#region Overrides of Operator

		public override int NumberOfArguments
		{
			get { return 2; }
		}

		protected override IList<OperatorType> SupportedOperators
		{
			get { return new List<OperatorType> { OperatorType.Equal, OperatorType.Unequal }; }
		}

		protected override IOperand DoEvaluate(Stack<IOperand> operands)
		{
			// AreOfType runs over every operand on the stack, not just the top two.
			if (!operands.AreOfType<BooleanOperand>())
			{
				// The message names the types of the stack's first and last entries.
				return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.ArithmeticOperatorInvalidOperandType, Symbol, operands.First().OperandType, operands.Last().OperandType));
			}

			// The top of the stack becomes left and the next entry right; both pops must happen
			// after the type check so a failed check leaves the stack untouched.
			var left = operands.Pop() as BooleanOperand;
			var right = operands.Pop() as BooleanOperand;

			return Evaluate(left, right);
		}

		#endregion

		#region Helper

		private BooleanOperand Evaluate(BooleanOperand left, BooleanOperand right)
		{
			// first check evaluability
			if (!Evaluators.HasBooleanComparisonEvaluator(OperatorType))
			{
				// Thrown before any validation, so an unsupported operator fails even with valid
				// operands.
				throw new System.NotSupportedException(string.Format("Evaluator not implemented for operator '{0}'", Symbol));
			}

			// operator should have evaluator 
			var evaluator = Evaluators.GetBooleanComparisonEvaluator(OperatorType);

			// Evaluate and return boolean operand
			var result = new BooleanOperand();

			// validate operands
			if (!ValidateOperands(left, right, ref result))
			{
				// A dimension mismatch is reported through result.Error rather than an exception,
				// and the array stays unfilled.
				return result;
			}

			// The utility writes its output into result.Array in place.
			Evaluation.BinaryEvaluationUtilities.Evaluate(evaluator, left.Array, right.Array, result.Array);

			return result;
		}

		private bool ValidateOperands(BooleanOperand left, BooleanOperand right, ref BooleanOperand result)
		{
			string message;
			// CheckDimensions fills message only when the check fails, and only then is it copied
			// into result.
			bool valid = Evaluation.BinaryEvaluationUtilities.CheckDimensions(this, left, right, out message);
			if (!valid)
			{
				result.Error = message;
			}
			return valid;
		}
		#endregion
	}
}
