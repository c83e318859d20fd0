namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

    /// <summary>
    /// A binary arithmetic operator which expects exactly two arguments.
    /// </summary>
    public class BinaryOperator : Operator
    {
        /// <summary>
        /// Initializes a new instance of the Operator class. 
        /// </summary>
        /// <param name="operatorType">
        /// Type of the operator.
        /// </param>
        /// <param name="symbol">
        /// Symbol representing the operator.
        /// </param>
        public BinaryOperator(OperatorType operatorType, string symbol)
            : base(operatorType, symbol)
        {
        }

        /// <summary>
        /// Gets the number of arguments expected by this operator
        /// </summary>
        public override int NumberOfArguments
        {
            get
            {
                // Evaluate demands that the stack hold exactly two operands before DoEvaluate
                // runs.
                return 2;
            }
        }

        /// <summary>
        /// Gets a list with all supported operators
        /// </summary>
        protected override System.Collections.Generic.IList<OperatorType> SupportedOperators
        {
            get
            {
                return new System.Collections.Generic.List<OperatorType>()
                {
                    OperatorType.Sum,
                    OperatorType.Subtract,
                    OperatorType.Divide,
                    OperatorType.Multiply,
                    OperatorType.Power
                };
            }
        }

        /// <summary>
        /// Calculates evaluator's action.
        /// </summary>
        /// <param name="operands">Evaluator's operands</param>
        /// <returns>The operand with the result of the operation.</returns>
        protected override IOperand DoEvaluate(Stack<IOperand> operands)
        {
            // Both operands must be numeric; a boolean operand gives an error operand instead of
            // an exception.
            if (!operands.AreOfType<DoubleOperand>())
            {
                return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.ArithmeticOperatorInvalidOperandType, Symbol, operands.First().OperandType, operands.Last().OperandType));
            }

            // The first value popped is passed as the left operand, so the stack top is treated as
            // the left side of the operator.
            var a = operands.Pop() as DoubleOperand;
            var b = operands.Pop() as DoubleOperand;

            return Evaluate(a, b);
        }

        /// <summary>
        /// Do the arithmetic calculation.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>Resulting operand meaning the result of left [type of operation] right arithmetic operations.</returns>
        private DoubleOperand Evaluate(DoubleOperand left, DoubleOperand right)
        {
            if (!Evaluators.HasBinaryEvaluator(OperatorType))
            {
                // Thrown, not returned as an error, because a supported operator without an
                // evaluator is a configuration fault.
                throw new NotSupportedException(string.Format("Evaluator not implemented for operator '{0}'", Symbol));
            }

            var evaluator = Evaluators.GetBinaryEvaluator(OperatorType);
            var result = new DoubleOperand();
            // On a dimension mismatch the result keeps no values and carries the error message.
            if (!ValidateOperands(left, right, ref result))
            {
                return result;
            }

            BinaryEvaluationUtilities.Evaluate(evaluator, left.Array, right.Array, result.Array);
            return result;
        }

        /// <summary>
        /// Validate the operands for the arithmetic calculation.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <param name="result">The default validation result.</param>
        /// <returns>True if valid; otherwise false.</returns>
        private bool ValidateOperands(DoubleOperand left, DoubleOperand right, ref DoubleOperand result)
        {
            string errorMessage;
            bool valid = BinaryEvaluationUtilities.CheckDimensions(this, left, right, out errorMessage);
            if (!valid)
            {
                result.Error = errorMessage;
            }

            return valid;
        }
    }
}
