/*
 * Holds two lookup tables, precedence and associativity, keyed by OperatorType, each reachable
 * through an extension method on IOperator or a static overload taking the type directly.
 * Precedence runs from 1 for named functions to 10 for Or, with parentheses at Int32.MaxValue.
 * Both maps cover the same thirty operator types, and a type missing from a map makes the indexer
 * throw KeyNotFoundException. A new operator needs an entry in both maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common.FormulaCalculator.Tokens.Operators
{
    public static class OperatorPresedences
    {
		/// <summary>
		/// Same result as the overload taking an OperatorType; this one reads the type from the
		/// token.
		/// </summary>
		public static int GetPresedence(this IOperator token)
		{
			return _precedenceMap[token.OperatorType];
		}

		public static int GetPresedence(OperatorType operatorType)
		{
			return _precedenceMap[operatorType];
		}

		/// <summary>
		/// Same lookup as the OperatorType overload, reading the type from the token.
		/// </summary>
		public static OperatorAssociativity GetAssociativity(this IOperator token)
		{
			return _associativityMap[token.OperatorType];
		}

		public static OperatorAssociativity GetAssociativity(OperatorType operatorType)
		{
			return _associativityMap[operatorType];
		}

		/// <summary>
		/// Multiply and Divide (4) sit below Sum and Subtract (5), matching the usual order where a
		/// + b * c groups as a + (b * c); And (8), Xor (9) and Or (10) each have their own level,
		/// so a || b &amp;&amp; c gives &amp;&amp; the smaller number.
		/// </summary>
		private static IDictionary<OperatorType, int> _precedenceMap = new Dictionary<OperatorType, int>
		{
			{ OperatorType.Absolute, 1 },
			{ OperatorType.Average, 1 },
			{ OperatorType.SumFunc, 1 },
			{ OperatorType.Sqrt, 1 },
			{ OperatorType.Log, 1 },
			{ OperatorType.Ln, 1 },
			{ OperatorType.Exp, 1 },
			{ OperatorType.Min, 1 },
			{ OperatorType.Max, 1 },
			{ OperatorType.Cv, 1 },
			{ OperatorType.Sd, 1 },
			{ OperatorType.Not, 2 },
			{ OperatorType.Positive, 2 },
			{ OperatorType.Negative, 2 },
			{ OperatorType.Power, 3 },
			{ OperatorType.Multiply, 4 },
			{ OperatorType.Divide, 4 },
			{ OperatorType.Sum, 5 },
			{ OperatorType.Subtract, 5 },
			{ OperatorType.LesserThan, 6 },
			{ OperatorType.LesserThanOrEqual, 6 },
			{ OperatorType.GreaterThan, 6 },
			{ OperatorType.GreaterThanOrEqual, 6 },
			{ OperatorType.Equal, 7 },
			{ OperatorType.Unequal, 7 },
			{ OperatorType.And, 8 },
			{ OperatorType.Xor, 9 },
			{ OperatorType.Or, 10 },
			{ OperatorType.LeftParenthesis, Int32.MaxValue },
			{ OperatorType.RightParenthesis, Int32.MaxValue },
		};

		/// <summary>
		/// Power is right-to-left, the usual grouping of 2^3^2 as 2^(3^2) = 512 rather than (2^3)^2
		/// = 64; unary operators and functions are also right-to-left.
		/// </summary>
		private static IDictionary<OperatorType, OperatorAssociativity> _associativityMap = new Dictionary<OperatorType, OperatorAssociativity>
		{
			{ OperatorType.LeftParenthesis, OperatorAssociativity.NonAssociative },
			{ OperatorType.RightParenthesis, OperatorAssociativity.NonAssociative },
			{ OperatorType.Sum, OperatorAssociativity.LeftToRight },
			{ OperatorType.Subtract, OperatorAssociativity.LeftToRight },
			{ OperatorType.Multiply, OperatorAssociativity.LeftToRight },
			{ OperatorType.Divide, OperatorAssociativity.LeftToRight },
			{ OperatorType.Power, OperatorAssociativity.RightToLeft },
			{ OperatorType.Positive, OperatorAssociativity.RightToLeft },
			{ OperatorType.Negative, OperatorAssociativity.RightToLeft },
			{ OperatorType.Absolute, OperatorAssociativity.RightToLeft },
			{ OperatorType.Average, OperatorAssociativity.RightToLeft },
			{ OperatorType.SumFunc, OperatorAssociativity.RightToLeft },
			{ OperatorType.Sqrt, OperatorAssociativity.RightToLeft },
			{ OperatorType.Log, OperatorAssociativity.RightToLeft },
			{ OperatorType.Ln, OperatorAssociativity.RightToLeft },
			{ OperatorType.Exp, OperatorAssociativity.RightToLeft },
			{ OperatorType.Min, OperatorAssociativity.RightToLeft },
			{ OperatorType.Max, OperatorAssociativity.RightToLeft },
			{ OperatorType.Cv, OperatorAssociativity.RightToLeft },
			{ OperatorType.Sd, OperatorAssociativity.RightToLeft },
			{ OperatorType.Not, OperatorAssociativity.RightToLeft },
			{ OperatorType.Or, OperatorAssociativity.LeftToRight },
			{ OperatorType.Xor, OperatorAssociativity.LeftToRight },
			{ OperatorType.And, OperatorAssociativity.LeftToRight },
			{ OperatorType.LesserThan, OperatorAssociativity.LeftToRight },
			{ OperatorType.LesserThanOrEqual, OperatorAssociativity.LeftToRight },
			{ OperatorType.GreaterThan, OperatorAssociativity.LeftToRight },
			{ OperatorType.GreaterThanOrEqual, OperatorAssociativity.LeftToRight },
			{ OperatorType.Equal, OperatorAssociativity.LeftToRight },
			{ OperatorType.Unequal, OperatorAssociativity.LeftToRight }
		};
	}
}
