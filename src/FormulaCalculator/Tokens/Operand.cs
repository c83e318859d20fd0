namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens
{
    using System.Collections.Generic;

    /// <summary>
    /// Generic operand with parameterized type and array holding N elements of that type.
    /// </summary>
    /// <typeparam name="T">
    /// Type of arrayed elements.
    /// </typeparam>
    public abstract class Operand<T> : Token, IOperand
    {
        /// <summary>
        /// List with values.
        /// </summary>
        private List<T> _array = new List<T>();

        /// <summary>
        /// Initializes a new instance of the Operand class. 
        /// </summary>
        /// <param name="operandType">
        /// Operand type.
        /// </param>
        /// <param name="array">
        /// List of values.
        /// </param>
        /// <param name="symbol">
        /// Symbol that presents the operand.
        /// </param>
        public Operand(OperandType operandType, List<T> array, string symbol)
            : base(TokenType.Operand, symbol)
        {
            this.OperandType = operandType;
            // The caller's list is stored by reference, so later changes to it show in this
            // operand.
            _array = array;
        }

        /// <summary>
        /// Initializes a new instance of the Operand class. 
        /// </summary>
        /// <param name="operandType">
        /// Operand type.
        /// </param>
        /// <param name="symbol">
        /// Symbol that presents the operand.
        /// </param>
        public Operand(OperandType operandType, string symbol)
            : base(TokenType.Operand, symbol)
        {
            // This constructor keeps the initial empty list, so the operand is empty until values
            // are added.
            this.OperandType = operandType;
        }

        /// <summary>
        /// Gets the operand type.
        /// </summary>
        public OperandType OperandType { get; private set; }

        /// <summary>
        /// Gets the values array.
        /// </summary>
        public virtual IList<T> Array
        {
            get { return _array; }
        }

        /// <summary>
        /// Gets a value indicating whether the operand has an empty array.
        /// </summary>
        public bool IsEmpty
        {
            get { return Array.Count == 0; }
        }

        /// <summary>
        /// Gets the length of the array.
        /// </summary>
        public int ArraySize
        {
            get { return Array.Count; }
        }
    }

    /// <summary>
    /// Non-specialized operand. Mainly used for invalid (or empty) operand.
    /// </summary>
    public class Operand : Operand<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Operand"/> class.
        /// </summary>
        /// <param name="operandType">
        /// Operand type.
        /// </param>
        public Operand(OperandType operandType)
            : this(operandType, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Operand"/> class.
        /// </summary>
        /// <param name="operandType">
        /// Operand type.
        /// </param>
        /// <param name="symbol">
        /// Symbol that presents the operand.
        /// </param>
        public Operand(OperandType operandType, string symbol)
            : base(operandType, symbol)
        {
        }

        /// <summary>
        /// Convenience method for creating an operand which represents an error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns> 
        /// Operand with <see cref="OperandType.Empty"/> type and error message set. 
        /// </returns>
        public static Operand ErrorOperand(string message)
        {
            // An error operand has Empty type and no values; HasError is true because the message
            // is set.
            var result = new Operand(OperandType.Empty);
            result.Error = message;
            return result;
        }

        /// <summary>
        /// Convenience method for an empty operand which can't do anything.
        /// </summary>
        /// <returns> 
        /// Operand with <see cref="OperandType.Empty"/> type. 
        /// </returns>
        public static Operand Empty()
        {
            return new Operand(OperandType.Empty);
        }
    }
}
