namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands;

    /// <summary>
    /// An arithmetic function operator which expects exactly one argument.
    /// </summary>
    public class FunctionOperator : Operator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionOperator"/> class.
        /// </summary>
        /// <param name="operatorType">Type of the operator.</param>
        /// <param name="symbol">Symbol representing the operator.</param>
        public FunctionOperator(OperatorType operatorType, string symbol)
            : base(operatorType, symbol)
        {
        }

        /// <summary> 
        /// Gets the number of arguments expected by this function
        /// </summary>
        public override int NumberOfArguments
        {
            get
            {
                // Functions take exactly one operand, which may hold an array of values.
                return 1;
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
                    OperatorType.Absolute,
                    OperatorType.Average,
                    OperatorType.SumFunc,
                    OperatorType.Sqrt,
                    OperatorType.Log,
                    OperatorType.Ln,
                    OperatorType.Exp,
                    OperatorType.Min,
                    OperatorType.Max,
                    OperatorType.Cv,
                    OperatorType.Sd
                };
            }
        }

        /// <summary>
        /// Calculates evaluator's action.
        /// </summary>
        /// <param name="operands">Evaluator's operands</param>
        /// <returns>The operand with the result of the evaluation.</returns>
        protected override IOperand DoEvaluate(Stack<IOperand> operands)
        {
            // Only numeric operands are accepted; a boolean operand gives an error operand.
            if (!operands.AreOfType<DoubleOperand>())
            {
                return Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.ArithmeticOperatorInvalidOperandType, Symbol, operands.First().OperandType, operands.Last().OperandType));
            }

            var operand = operands.Pop() as DoubleOperand;
            return Evaluate(operand);
        }

        /// <summary>
        /// Evaluates the given operator on the the given input.
        /// </summary>
        /// <param name="operand">The operand with which the evaluator works.</param>
        /// <returns>A double value. Can be double, NaN, infinity.</returns>
        /// <exception cref="System.NotSupportedException">When the operator has not been implemented yet for this instance.</exception>
        private DoubleOperand Evaluate(DoubleOperand operand)
        {
            // Aggregation is tried first, so an operator with both kinds of evaluator collapses
            // the array to one value.
            var result = TryAggregation(operand);
            if (result != null)
            {
                return result;
            }

            result = TryFunction(operand);
            if (result != null)
            {
                return result;
            }

            // Reached only when a supported operator has no evaluator of either kind.
            throw new NotSupportedException(string.Format("Evaluator not implemented for function '{0}'", Symbol));
        }

        /// <summary>
        /// Attempts aggregation functions.
        /// </summary>
        /// <param name="operand">The operand with which the evaluator works.</param>
        /// <returns>Resulting operand if aggregation using the given operator is possible, null otherwise.</returns>
        private DoubleOperand TryAggregation(DoubleOperand operand)
        {
            if (!Evaluators.HasAggregationEvaluator(OperatorType))
            {
                return null;
            }

            var evaluator = Evaluators.GetAggregationEvaluator(OperatorType);
            var result = new DoubleOperand();
            // An empty input gives an empty result instead of calling the aggregate on no values.
            if (operand.Array.Count > 0)
            {
                result.Array.Add(evaluator(operand.Array));
            }

            return result;
        }

        /// <summary>
        /// Tries to use a function evaluator on the operand.
        /// </summary>
        /// <param name="operand">The operand with which the evaluator works.</param>
        /// <returns>Resulting operand if evaluation using the given operator is possible, null otherwise.</returns>
        private DoubleOperand TryFunction(DoubleOperand operand)
        {
            if (!Evaluators.HasFunctionEvaluator(OperatorType))
            {
                return null;
            }

            var evaluator = Evaluators.GetFunctionEvaluator(OperatorType);
            var result = new DoubleOperand();
            // Applied element by element, so the result has the same length as the input; empty
            // input gives empty output.
            foreach (var value in operand.Array)
            {
                result.Array.Add(evaluator(value));
            }

            return result;
        }
    }
}
