namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

    /// <summary>
    /// A binary comparison operator which expects exactly two arguments.
    /// </summary>
    public class ComparisonOperator : Operator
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
        public ComparisonOperator(OperatorType operatorType, string symbol)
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
                // Evaluate demands exactly two operands on the stack.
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
                    OperatorType.LesserThan,
                    OperatorType.LesserThanOrEqual,
                    OperatorType.GreaterThan,
                    OperatorType.GreaterThanOrEqual,
                    OperatorType.Equal,
                    OperatorType.Unequal
                };
            }
        }

        /// <summary>
        /// Calculates evaluator's action.
        /// </summary>
        /// <param name="operands">Evaluator's operands</param>
        /// <returns>The operand with the result of the operation.</returns>
        protected override IOperand DoEvaluate(System.Collections.Generic.Stack<IOperand> operands)
        {
            // Only the top operand decides the path; a mixed pair is caught by the type check
            // inside that path.
            if (operands.Peek() is DoubleOperand)
            {
                return EvaluateDoubleOperands(operands);
            }

            return EvaluateBooleanOperands(operands);
        }

        /// <summary>
        /// Evaluates the given numeric comparison.
        /// </summary>
        /// <param name="operands">The operands.</param>
        /// <returns>An operand which contains the evaluation result.</returns>
        private IOperand EvaluateDoubleOperands(Stack<IOperand> operands)
        {
            if (!operands.AreOfType<DoubleOperand>())
            {
                return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.NumericComparisonOperatorInvalidOperandType, Symbol, operands.First(x => !(x is DoubleOperand)).OperandType));
            }

            // As in arithmetic, the first value popped is the left side.
            var left = operands.Pop() as DoubleOperand;
            var right = operands.Pop() as DoubleOperand;

            return Evaluate(left, right);
        }

        /// <summary>
        /// Evaluates the given boolean comparison.
        /// </summary>
        /// <param name="operands">The operands.</param>
        /// <returns>An operand which contains the evaluation result.</returns>
        private IOperand EvaluateBooleanOperands(Stack<IOperand> operands)
        {
            if (!operands.AreOfType<BooleanOperand>())
            {
               // A mixed or non-boolean pair on this path returns the arithmetic type message, not
               // a comparison one.
               return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.ArithmeticOperatorInvalidOperandType, Symbol, operands.First().OperandType, operands.Last().OperandType));
            }

            var left = operands.Pop() as BooleanOperand;
            var right = operands.Pop() as BooleanOperand;

            return Evaluate(left, right);
        }

        /// <summary>
        /// Do the arithmetic calculation.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>Resulting operand meaning the result of left [type of operation] right arithmetic operations.</returns>
        private BooleanOperand Evaluate(DoubleOperand left, DoubleOperand right)
        {
            var result = new BooleanOperand();

            // Checked before dimensions, so an unsupported comparison reports that error even when
            // sizes also differ.
            if (!this.Evaluators.HasDoubleComparisonEvaluator(OperatorType))
            {
                result.Error = string.Format(Resources.FormulaCalculator.DoubleComparisonOperatorTypeNotSupported, Symbol, left.OperandType, right.OperandType);
                return result;
            }

            if (!this.ValidateOperands(left, right, ref result))
            {
                return result;
            }

            var evaluator = Evaluators.GetDoubleComparisonEvaluator(OperatorType);

            // The result is boolean while the inputs are numeric, one value per compared pair.
            BinaryEvaluationUtilities.Evaluate(evaluator, left.Array, right.Array, result.Array);
            return result;
        }

        /// <summary>
        /// Do the boolean comparison.
        /// </summary>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <returns>Resulting operand meaning the result of left [type of operation] right boolean comparison.</returns>
        private BooleanOperand Evaluate(BooleanOperand left, BooleanOperand right)
        {
            var result = new BooleanOperand();

            // Not every comparison needs a boolean evaluator; a missing one returns an error
            // operand.
            if (!this.Evaluators.HasBooleanComparisonEvaluator(OperatorType))
            {
                result.Error = string.Format(Resources.FormulaCalculator.BooleanComparisonOperatorTypeNotSupported, Symbol, left.OperandType, right.OperandType);
                return result;
            }

            if (!this.ValidateOperands<BooleanOperand>(left, right, ref result))
            {
                return result;
            }

            var evaluator = Evaluators.GetBooleanComparisonEvaluator(OperatorType);

            BinaryEvaluationUtilities.Evaluate(evaluator, left.Array, right.Array, result.Array);
            return result;
        }

        /// <summary>
        /// Validate the operands for the arithmetic calculation.
        /// </summary>
        /// <typeparam name="T">Class inherited from Operand</typeparam>
        /// <param name="left">Left side operand.</param>
        /// <param name="right">Right side operand.</param>
        /// <param name="result">The default validation result.</param>
        /// <returns>True if valid; otherwise false.</returns>
        private bool ValidateOperands<T>(IOperand left, IOperand right, ref T result)
            where T : IOperand
        {
            string errorMessage;
            bool valid = BinaryEvaluationUtilities.CheckDimensions(this, left, right, out errorMessage);
            if (!valid)
            {
                // The error is put on the result passed in by the caller, which then has no
                // values.
                result.Error = errorMessage;
            }

            return valid;
        }
    }
}
