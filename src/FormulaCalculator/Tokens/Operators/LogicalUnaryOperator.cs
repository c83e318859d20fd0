using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    /// <summary>
    /// Logical negation '!', applied to each element of one boolean list.
    /// </summary>
    public class LogicalUnaryOperator : Operator
    {
        #region Constructors

        public LogicalUnaryOperator(OperatorType operatorType, string symbol) : base(operatorType, symbol)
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
			get { return new List<OperatorType> { OperatorType.Not }; }
		}

		/// <summary>
		/// Fails with an error operand unless every operand on the stack is boolean.
		/// </summary>
		protected override IOperand DoEvaluate(Stack<IOperand> operands)
		{
			// validate data type of operands
			if (!operands.AreOfType<BooleanOperand>())
			{
				// The message reuses the logical operator text, with the symbol and the operand's type
				// filled in.
				return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.LogicalOperatorInvalidOperandType, Symbol, operands.First().OperandType));
			}
			// get the element on stack
			var arg = operands.Pop() as BooleanOperand;
			// evaluate result
			var result = arg.Array.Select(x => !x).ToList();
			// return result operand
			return new BooleanOperand(result, string.Empty);
		}

		#endregion
    }
}
