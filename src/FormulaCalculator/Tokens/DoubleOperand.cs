namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System.Collections.Generic;

    /// <summary>
    /// Specialized operand for double values.
    /// </summary>
    public class DoubleOperand : Operand<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleOperand"/> class.
        /// </summary>
        /// <param name="array">
        /// List containing double values.
        /// </param>
        /// <param name="symbol">
        /// Symbol representing the operand.
        /// </param>
        public DoubleOperand(List<double> array, string symbol)
            : base(OperandType.Double, array, symbol)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleOperand"/> class.
        /// </summary>
        public DoubleOperand()
            : this(new List<double>(), string.Empty)
        {
        }
    }
}
