/*
 * Evaluates ||, ^^ and && on two boolean operands, element by element. DoEvaluate rejects
 * non-boolean operands with an error operand, pops left then right, and Evaluate fetches the
 * logical evaluator, checks dimensions and fills a new BooleanOperand. A missing evaluator throws
 * NotSupportedException.
 */
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    public class LogicalBinaryOperator : Operator
    {
        #region Constructors

        public LogicalBinaryOperator(OperatorType operatorType, string symbol) : base(operatorType, symbol)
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
			get { return new List<OperatorType> { OperatorType.Or, OperatorType.Xor, OperatorType.And }; }
		}

		protected override IOperand DoEvaluate(Stack<IOperand> operands)
		{
			if(!operands.AreOfType<BooleanOperand>())
			{
				// The first operand that is not boolean is named, and one exists because the check
				// just failed.
				return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.LogicalOperatorInvalidOperandType, Symbol, operands.First(x => !(x is BooleanOperand)).OperandType));
			}

			// The pops come only after the type check, so an error return leaves the stack
			// unchanged.
			var left = operands.Pop() as BooleanOperand;
			var right = operands.Pop() as BooleanOperand;
			return Evaluate(left, right);
		}

		#endregion

		private BooleanOperand Evaluate(BooleanOperand left, BooleanOperand right)
		{
			// first check evaluability
			if (!Evaluators.HasLogicalEvaluator(OperatorType))
			{
				// Thrown before validation, so an operator without a registered evaluator always
				// fails.
				throw new System.NotSupportedException(string.Format("Evaluator not implemented for operator '{0}'", Symbol));
			}

			// operator should have evaluator 
			var evaluator = Evaluators.GetLogicalEvaluator(OperatorType);

			// Evaluate and return boolean operand
			var result = new BooleanOperand();

			// validate operands
			if (!ValidateOperands(left, right, ref result))
			{
				// The dimension error travels in result.Error and the array is left unfilled.
				return result;
			}

			// The evaluator's output is written into result.Array in place.
			Evaluation.BinaryEvaluationUtilities.Evaluate(evaluator, left.Array, right.Array, result.Array);

			return result;
		}

		private bool ValidateOperands(BooleanOperand left, BooleanOperand right, ref BooleanOperand result)
		{
			string message;
			// The out message is meaningful only when valid is false.
			bool valid = Evaluation.BinaryEvaluationUtilities.CheckDimensions(this, left, right, out message);
			if (!valid)
			{
				result.Error = message;
			}
			return valid;
		}

    }
}
