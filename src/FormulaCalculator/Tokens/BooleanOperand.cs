namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System.Collections.Generic;

    /// <summary>
    /// Specialized operand for boolean values.
    /// </summary>
    public class BooleanOperand : Operand<bool>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanOperand"/> class.
        /// </summary>
        /// <param name="array">
        /// List containing boolean values.
        /// </param>
        /// <param name="symbol">
        /// Symbol representing the operand.
        /// </param>
        public BooleanOperand(List<bool> array, string symbol)
            : base(OperandType.Boolean, array, symbol)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanOperand"/> class.
        /// </summary>
        public BooleanOperand()
            : this(new List<bool>(), string.Empty)
        {
        }
    }
}
