/*
 * Maps each OperatorType to the delegate that computes it, using six static tables grouped by
 * shape: two doubles to a double, a list of doubles to a double, one double to a double, two bools
 * to a bool, two doubles compared to a bool, and two bools compared to a bool. The tables are
 * built once, when the type is first used, and every instance shares them. Nothing here changes
 * them afterwards. Callers ask a Has method first and then the matching Get method, because the
 * Get methods index the dictionary directly. Positive, Negative and Not have no entry in any
 * table, so every Has method returns false for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Evaluation
{
    public class EvaluatorProvider
    {
        /// <summary>
        /// Binary arithmetic on doubles. The parentheses are keys whose value is null, so
        /// HasBinaryEvaluator returns true for them while GetBinaryEvaluator hands back null
        /// instead of a delegate. Sum is plain addition of two values; summing a list is the
        /// separate SumFunc key in the aggregation table.
        /// </summary>
        private static IDictionary<OperatorType, Func<double, double, double>> _binaryEvaluators = new Dictionary<OperatorType, Func<double, double, double>>
                                                                                                   {
                                                                                                       {OperatorType.LeftParenthesis, null},
                                                                                                       {OperatorType.RightParenthesis, null},
                                                                                                       {OperatorType.Sum, (double left, double right) =>
                                                                                                                          {
                                                                                                                              // Double arithmetic does not throw on overflow:
                                                                                                                              // 1e308 + 1e308 gives PositiveInfinity, and adding
                                                                                                                              // NaN to anything gives NaN.
                                                                                                                              return left + right;
                                                                                                                          }},
                                                                                                       {OperatorType.Subtract, (double left, double right) =>
                                                                                                                               {
                                                                                                                                   // Order matters because the right value is taken
                                                                                                                                   // from the left one: (5, 3) gives 2 and (3, 5) gives
                                                                                                                                   // -2.
                                                                                                                                   return left - right;
                                                                                                                               }},
                                                                                                       {OperatorType.Multiply, (double left, double right) =>
                                                                                                                               {
                                                                                                                                   // Overflow yields infinity rather than an exception;
                                                                                                                                   // for example, 1e200 * 1e200 is PositiveInfinity.
                                                                                                                                   return left * right;
                                                                                                                               }},
                                                                                                       {OperatorType.Divide, (double left, double right) =>
                                                                                                                             {
                                                                                                                                 // Dividing doubles by zero raises no
                                                                                                                                 // DivideByZeroException: (1, 0) gives
                                                                                                                                 // PositiveInfinity, (-1, 0) gives NegativeInfinity
                                                                                                                                 // and (0, 0) gives NaN. Callers therefore receive
                                                                                                                                 // these values rather than an error.
                                                                                                                                 return left / right;
                                                                                                                             }},
                                                                                                       {OperatorType.Power, (double left, double right) =>
                                                                                                                            {
                                                                                                                                // Math.Pow returns NaN for a negative base with a
                                                                                                                                // non-integer exponent, so (-8, 0.5) is NaN, while
                                                                                                                                // (2, 3) gives 8 and (0, -1) gives PositiveInfinity.
                                                                                                                                return Math.Pow(left, right);
                                                                                                                            }}
                                                                                                   };

        /// <summary>
        /// Reductions over a whole list of doubles. For the list [2, 4, 9], Average gives 5,
        /// SumFunc gives 15, Min gives 2 and Max gives 9. On an empty list the LINQ Average, Min
        /// and Max throw InvalidOperationException, while Sum returns 0. Sd and Cv copy the list
        /// with ToList before passing it to Statistics, so that helper works on a new list rather
        /// than the caller's.
        /// </summary>
        private static IDictionary<OperatorType, Func<IList<double>, double>> _aggregationEvaluators = new Dictionary<OperatorType, Func<IList<double>, double>>
                                                                                                       {
                                                                                                           {OperatorType.Average, (x) => x.Average()},
                                                                                                           {OperatorType.SumFunc, (x) => x.Sum()},
                                                                                                           {OperatorType.Min, (x) => x.Min()},
                                                                                                           {OperatorType.Max, (x) => x.Max()},
                                                                                                           {OperatorType.Sd, (x) => Statistics.StandardDeviation(x.ToList())},
                                                                                                           {OperatorType.Cv, (x) => Statistics.RSD(x.ToList())}
                                                                                                       };

        /// <summary>
        /// One-argument math functions. Log is base 10 and Ln is natural, so Log(100) is 2 and
        /// Ln(Math.E) is 1. Inputs outside a function's domain return special values instead of
        /// throwing: Sqrt(-1) and Log(-1) are NaN, Log(0) is NegativeInfinity, and Exp(710)
        /// overflows to PositiveInfinity.
        /// </summary>
        private static IDictionary<OperatorType, Func<double, double>> _functionEvaluators = new Dictionary<OperatorType, Func<double, double>>
                                                                                             {
                                                                                                 {OperatorType.Absolute, (x) => Math.Abs(x)},
                                                                                                 {OperatorType.Sqrt, (x) => Math.Sqrt(x)},
                                                                                                 {OperatorType.Log, (x) => Math.Log10(x)},
                                                                                                 {OperatorType.Ln, (x) => Math.Log(x)},
                                                                                                 {OperatorType.Exp, (x) => Math.Exp(x)}
                                                                                             };

        /// <summary>
        /// Boolean connectives using the non-short-circuit operators ^, | and &amp;. Both inputs
        /// are already computed bools, so the results match &amp;&amp; and ||. Xor is true only
        /// when exactly one input is true: (true, false) gives true and (true, true) gives false.
        /// </summary>
        private static IDictionary<OperatorType, Func<bool, bool, bool>> _logicalBinaryEvaluators = new Dictionary<OperatorType, Func<bool, bool, bool>>
                                                                                                    {
                                                                                                        {OperatorType.Xor, (x, y) => {return x ^ y;}},
                                                                                                        {OperatorType.Or, (x, y) => {return x | y;}},
                                                                                                        {OperatorType.And, (x, y) => {return x & y;}}
                                                                                                    };

        /// <summary>
        /// Comparisons of two doubles that produce a bool. Any ordering or Equal comparison
        /// involving NaN is false, even with NaN on both sides, and Unequal is true whenever either
        /// side is NaN.
        /// </summary>
        private static IDictionary<OperatorType, Func<double, double, bool>> _doubleComparisonEvaluators = new Dictionary<OperatorType, Func<double, double, bool>>
                                                                                                           {
                                                                                                               {OperatorType.LesserThan, (left, right) =>
                                                                                                                                         {
                                                                                                                                             return left < right;
                                                                                                                                         }},
                                                                                                               {OperatorType.LesserThanOrEqual, (left, right) =>
                                                                                                                                                {
                                                                                                                                                    return left <= right;
                                                                                                                                                }},
                                                                                                               {OperatorType.GreaterThan, (left, right) =>
                                                                                                                                          {
                                                                                                                                              return left > right;
                                                                                                                                          }},
                                                                                                               {OperatorType.GreaterThanOrEqual, (left, right) =>
                                                                                                                                                 {
                                                                                                                                                     return left >= right;
                                                                                                                                                 }},
                                                                                                               {OperatorType.Equal, (left, right) =>
                                                                                                                                    {
                                                                                                                                        // Exact equality with no tolerance: values computed
                                                                                                                                        // by different routes can differ in the last bit, so
                                                                                                                                        // 0.1 + 0.2 compared with 0.3 gives false.
                                                                                                                                        return left == right;
                                                                                                                                    }},
                                                                                                               {OperatorType.Unequal, (left, right) =>
                                                                                                                                      {
                                                                                                                                          return left != right;
                                                                                                                                      }}
                                                                                                           };

        /// <summary>
        /// Equality tests between two bools. Equal and Unequal are keys both here and in the double
        /// comparison table, so the operator alone does not pick a table and the operand types have
        /// to. Unequal on bools gives the same result as Xor; for example, (true, false) is true.
        /// </summary>
        private static IDictionary<OperatorType, Func<bool, bool, bool>> _booleanComparisonEvaluators = new Dictionary<OperatorType, Func<bool, bool, bool>>
                                                                                                        {
                                                                                                            {OperatorType.Equal, (left, right) =>
                                                                                                                                 {
                                                                                                                                     return left == right;
                                                                                                                                 }},
                                                                                                            {OperatorType.Unequal, (left, right) =>
                                                                                                                                   {
                                                                                                                                       return left != right;
                                                                                                                                   }}
                                                                                                        };

        /// <summary>
        /// Each Has method only checks whether the operator is a key in its own table. A false
        /// result means the matching Get method would throw KeyNotFoundException for that operator.
        /// </summary>
        public bool HasBinaryEvaluator(OperatorType op)
        {
            return _binaryEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// True only for Average, SumFunc, Min, Max, Sd and Cv.
        /// </summary>
        public bool HasAggregationEvaluator(OperatorType op)
        {
            return _aggregationEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// True for Absolute, Sqrt, Log, Ln and Exp; the unary Positive and Negative are not here.
        /// </summary>
        public bool HasFunctionEvaluator(OperatorType op)
        {
            return _functionEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// True for Xor, Or and And; the unary Not has no entry.
        /// </summary>
        public bool HasLogicalEvaluator(OperatorType op)
        {
            return _logicalBinaryEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// True for the four ordering comparisons plus Equal and Unequal.
        /// </summary>
        public bool HasDoubleComparisonEvaluator(OperatorType op)
        {
            return _doubleComparisonEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// True only for Equal and Unequal, and both of these also pass
        /// HasDoubleComparisonEvaluator.
        /// </summary>
        public bool HasBooleanComparisonEvaluator(OperatorType op)
        {
            return _booleanComparisonEvaluators.Keys.Contains(op);
        }

        /// <summary>
        /// Returns the delegate held in the shared static table, so every caller receives the same
        /// instance for a given operator.
        /// </summary>
        public Func<double, double, double> GetBinaryEvaluator(OperatorType op)
        {
            return _binaryEvaluators[op];
        }

        /// <summary>
        /// The returned delegate reads the whole list at once; pass at least one value when the
        /// operator is Average, Min or Max.
        /// </summary>
        public Func<IList<double>, double> GetAggregationEvaluator(OperatorType op)
        {
            return _aggregationEvaluators[op];
        }

        /// <summary>
        /// The returned delegate maps one value to one value and signals bad input through NaN or
        /// infinity rather than an exception.
        /// </summary>
        public Func<double, double> GetFunctionEvaluator(OperatorType op)
        {
            return _functionEvaluators[op];
        }

        /// <summary>
        /// Returns the connective for Xor, Or or And; any other operator throws
        /// KeyNotFoundException.
        /// </summary>
        public Func<bool, bool, bool> GetLogicalEvaluator(OperatorType op)
        {
            return _logicalBinaryEvaluators[op];
        }

        public Func<double, double, bool> GetDoubleComparisonEvaluator(OperatorType op)
        {
            // Returns the double comparer; the Equal key here compares numbers, not bools.
            return _doubleComparisonEvaluators[op];
        }

        public Func<bool, bool, bool> GetBooleanComparisonEvaluator(OperatorType op)
        {
            // Returns the bool comparer; only Equal and Unequal are present.
            return _booleanComparisonEvaluators[op];
        }
    }
}
