namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation;
    using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

    /// <summary>
    /// A generic operator which can only be instantiated in descendants.
    /// An operator is a token which consists of operands.
    /// </summary>
    public abstract class Operator : Token, IOperator
    {
        /// <summary>
        /// Gets the number of arguments expected by this operator
        /// </summary>
        public abstract int NumberOfArguments { get; }

        /// <summary>
        /// Gets a list with all supported operators
        /// </summary>
        protected abstract System.Collections.Generic.IList<OperatorType> SupportedOperators { get; }

        /// <summary>
        /// Initializes a new instance of the Operator class. 
        /// </summary>
        /// <param name="operatorType">
        /// Type of the operator.
        /// </param>
        /// <param name="symbol">
        /// Symbol representing the operator.
        /// </param>
        public Operator(OperatorType operatorType, string symbol)
            : base(TokenType.Operator, symbol)
        {
            this.OperatorType = operatorType;

            // Every operator creates its own EvaluatorProvider.
            this.Evaluators = new EvaluatorProvider();
        }

        /// <summary>
        /// Gets the issued operator type.
        /// </summary>
        public OperatorType OperatorType { get; private set; }

        /// <summary>
        /// Gets an instance of <see cref="EvaluatorProvider"/>
        /// </summary>
        protected EvaluatorProvider Evaluators { get; private set; }

        /// <summary>
        /// Evaluate the stack of operands using the appropriate operator evaluator.
        /// </summary>
        /// <param name="operands">
        /// Stack of incoming operands.
        /// </param>
        /// <returns>
        /// Single operand representing the result of the evaluation.
        /// </returns>
        public virtual IOperand Evaluate(System.Collections.Generic.Stack<IOperand> operands)
        {
            // An operator type missing from the subclass list is a programming error, so it throws
            // instead of returning an error operand.
            if (!this.SupportedOperators.Contains(this.OperatorType))
            {
                throw new System.NotSupportedException(
                    string.Format(
                        "OperatorType {0} is not supported by {1}",
                        this.OperatorType,
                        this.GetType()));
            }

            // The whole stack must hold exactly the expected arguments; extra or missing operands
            // give an error operand, not an exception.
            if (operands.Count != this.NumberOfArguments)
            {
                return
                    Operand.ErrorOperand(string.Format(Resources.FormulaCalculator.OperatorInvalidNumberOfArguments, Symbol, NumberOfArguments));
            }

            return this.DoEvaluate(operands);
        }

        /// <summary>
        /// Evaluates the specified operands.
        /// </summary>
        /// <param name="operands">The operands.</param>
        /// <returns>The operand with the result of the evaluation.</returns>
        protected abstract IOperand DoEvaluate(System.Collections.Generic.Stack<IOperand> operands);
    }
}
