/*
 * Applies a binary operation element by element to two operand arrays. CheckDimensions accepts the
 * array sizes only if they are equal or one of them is at most 1. Evaluate then pairs the elements
 * and repeats element 0 of the shorter list, appending each result to resultArray. For example,
 * sizes 3 and 1 give three results, each using the single right element, while sizes 2 and 3 are
 * rejected by CheckDimensions.
 */
using System;
using System.Collections.Generic;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Resources;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation
{
    public static class BinaryEvaluationUtilities
    {
        #region Public Methods

        /// <summary>
        /// Size 0 also passes, because it counts as smaller &lt;= 1, and on failure the error text
        /// names both operand symbols and the operator symbol.
        /// </summary>
        public static bool CheckDimensions(IOperator binaryOperator, IOperand left, IOperand right, out string error)
        {
            error = null;
            int smaller = Math.Min(left.ArraySize, right.ArraySize);
            int larger  = Math.Max(left.ArraySize, right.ArraySize);
            if (!(smaller == larger || smaller <= 1 || larger <= 1))
            {
                error = string.Format(Resources.FormulaCalculator.BinaryOperatorMismatchingDimensions, left.Symbol, right.Symbol, binaryOperator.Symbol);
            }
            return string.IsNullOrEmpty(error);
        }

        public static void Evaluate<TOperand1, TOperand2, TResult>(Func<TOperand1, TOperand2, TResult> evaluator, IList<TOperand1> leftArray, IList<TOperand2> rightArray, IList<TResult> resultArray)
        {
            int smaller = Math.Min(leftArray.Count, rightArray.Count);
            int larger  = Math.Max(leftArray.Count, rightArray.Count);
            // If either list is empty there is nothing to pair, so resultArray is left unchanged
            // rather than read at index 0.
            if (smaller == 0)
            {
                return;
            }
            for (int i = 0; i < larger; i++)
            {
                // Any index past the end of a list falls back to element 0, which broadcasts a
                // single-element list across the longer one.
                TOperand1 left  = i < leftArray.Count ? leftArray[i] : leftArray[0];
                TOperand2 right = i < rightArray.Count ? rightArray[i] : rightArray[0];
                resultArray.Add(evaluator(left, right));
            }
        }

        #endregion
    }
}
