/*
 * True when every operand is T or a subtype; an empty sequence yields true.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operands
{
	public static class OperandExtensions
	{
		public static bool AreOfType<T>(this IEnumerable<IOperand> operands) where T : IOperand
		{
			return operands.All(x => typeof(T).IsAssignableFrom(x.GetType()));
		}
	}
}
