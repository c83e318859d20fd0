/*
 * Tests the polynomial routines: real roots through Alglib, closed-form quadratic and cubic
 * solvers, Laguerre iteration, extrema counting, evaluation, derivation and residual sums, plus
 * the SkanItComplex struct. Coefficient arrays list the lowest degree first everywhere, except the
 * scalar quadratic overload, which takes a, b, c. Roots found numerically are rounded and sorted
 * before comparison, because the solvers give floating results in no fixed order.
 */
using System;
using System.Linq;
using System.Numerics;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class PolynomialTests
    {
        /// <summary>
        /// x^3 - 3x, lowest degree first: extrema at -1 and 1.
        /// </summary>
        private static readonly double[] Cubic = { 0, -3, 0, 1 };

        [Fact]
        public void FindsTheRealRootsThroughAlglib()
        {
            // -3 + 3x^2 with degree 2 has roots -1 and 1; 1 + x^2 has no real roots and gives an
            // empty array rather than null.
            PolynomialRootFinding.PolynomialRootsAlglib(new double[] { -3, 0, 3 }, 2, out double[] roots);

            Assert.Equal(new double[] { -1, 1 }, roots.OrderBy(r => r).Select(r => Math.Round(r, 9)));

            PolynomialRootFinding.PolynomialRootsAlglib(new double[] { 1, 0, 1 }, 2, out double[] none);
            Assert.Empty(none);
        }

        [Fact]
        public void CountsTheExtremaInsideTheRange()
        {
            // The derivative 3x^2 - 3 has roots -1 and 1: both lie in [-2, 2], only 1 lies in [0,
            // 2]. The degenerate range 5..5 still counts both.
            Assert.Equal(2, Polynomials.ComputeFunctionExtrema(Cubic, 3, -2, 2));
            Assert.Equal(1, Polynomials.ComputeFunctionExtrema(Cubic, 3, 0, 2));
            Assert.Equal(2, Polynomials.ComputeFunctionExtrema(Cubic, 3, 5, 5));
            // With an x offset the roots count from min: -1 + 3 and 1 + 3 both lie in [3, 4].
            Assert.Equal(1, Polynomials.ComputeFunctionExtrema(Cubic, 3, 3, 4, true));
            // x^3 has only a horizontal inflection point.
            Assert.Equal(0, Polynomials.ComputeFunctionExtrema(new double[] { 0, 0, 0, 1 }, 3, -2, 2));
        }

        [Fact]
        public void EvaluatesAndDerivates()
        {
            // 1 + 2*2 + 3*4 = 17, and the derivative of 1 + 2x + 3x^2 is 2 + 6x, written { 2, 6 }.
            // A NaN x and null coefficients throw ArgumentException.
            Assert.Equal(17, Polynomials.EvaluatePolynomial(new double[] { 1, 2, 3 }, 2));
            Assert.Equal(new double[] { 2, 6 }, Polynomials.Derivate(new double[] { 1, 2, 3 }, 2));
            Assert.Throws<ArgumentException>(() => Polynomials.EvaluatePolynomial(new double[] { 1 }, double.NaN));
            Assert.Throws<ArgumentException>(() => Polynomials.EvaluatePolynomial(null, 1));
        }

        [Fact]
        public void SumsTheSquaredResiduals()
        {
            // With y = x, the pairs (1, 3) and (2, 1) differ by 2 and 1, so the sum is 4 + 1 = 5.
            // Arrays of different lengths give NaN.
            Assert.Equal(5, Polynomials.ComputeSquareSumOfResiduals(new double[] { 0, 1 }, new double[] { 1, 2 }, new double[] { 3, 1 }));
            Assert.True(double.IsNaN(Polynomials.ComputeSquareSumOfResiduals(new double[] { 0, 1 }, new double[] { 1, 2 }, new double[] { 3 })));
        }

        [Fact]
        public void SolvesQuadraticEquations()
        {
            // x^2 - 3x + 2 gives (3 ± 1) / 2, with the plus root first. The double root of x^2 +
            // 2x + 1 appears once.
            Assert.Equal(new Complex[] { 2, 1 }, PolynomialRootFinding.QuadraticEquationSolver(1, -3, 2));
            Assert.Equal(new Complex[] { -1 }, PolynomialRootFinding.QuadraticEquationSolver(new double[] { 1, 2, 1 }));
            // Complex roots are dropped unless the fourth argument is true; a zero leading
            // coefficient or a two-element array throws ArgumentException.
            Assert.Empty(PolynomialRootFinding.QuadraticEquationSolver(1, 0, 1));
            Assert.Equal(new[] { new Complex(0, 1), new Complex(0, -1) }, PolynomialRootFinding.QuadraticEquationSolver(1, 0, 1, true));
            Assert.Throws<ArgumentException>(() => PolynomialRootFinding.QuadraticEquationSolver(0, 1, 1));
            Assert.Throws<ArgumentException>(() => PolynomialRootFinding.QuadraticEquationSolver(new double[] { 1, 1 }));
        }

        [Fact]
        public void SolvesCubicEquationsWithRealRoots()
        {
            // -6 + 11x - 6x^2 + x^3 = (x - 1)(x - 2)(x - 3). x^3 - 1 gives only its real root
            // unless the flag is set, which returns all three, while (x - 1)^3 gives 1 three
            // times.
            Assert.Equal(new double[] { 1, 2, 3 }, RealParts(PolynomialRootFinding.CubicEquationSolver(new double[] { -6, 11, -6, 1 })));
            Assert.Equal(new double[] { 1 }, RealParts(PolynomialRootFinding.CubicEquationSolver(new double[] { -1, 0, 0, 1 })));
            Assert.Equal(new double[] { 2 }, RealParts(PolynomialRootFinding.CubicEquationSolver(new double[] { -8, 0, 0, 1 })));
            Assert.Equal(new double[] { -2 }, RealParts(PolynomialRootFinding.CubicEquationSolver(new double[] { 8, 0, 0, 1 })));
            Assert.Equal(new double[] { 1, 1, 1 }, RealParts(PolynomialRootFinding.CubicEquationSolver(new double[] { -1, 3, -3, 1 })));
            Assert.Equal(3, PolynomialRootFinding.CubicEquationSolver(new double[] { -1, 0, 0, 1 }, true).Count);
            Assert.Throws<ArgumentException>(() => PolynomialRootFinding.CubicEquationSolver(new double[] { 1, 1, 1, 0 }));
        }

        private static double[] RealParts(System.Collections.Generic.IEnumerable<Complex> roots)
        {
            return roots.Select(r => Math.Round(r.Real, 9)).OrderBy(r => r).ToArray();
        }

        [Fact]
        public void FindsRootsWithLaguerre()
        {
            double[] coeffs = { -6, 11, -6, 1 };
            int n = 0;

            // n is set by the call to the number of real roots found, whatever value it had
            // before.
            PolynomialRootFinding.PolynomialRootsLaguerre(coeffs, 3, ref n, out double[] roots);
            Assert.Equal(3, n);
            Assert.Equal(new double[] { 1, 2, 3 }, roots.Select(r => Math.Round(r, 6)));

            // Limited to [1.5, 2.5] only 2 is counted, and the array keeps its three slots with
            // NaN where a root lies outside.
            PolynomialRootFinding.PolynomialRootsLaguerre(coeffs, 3, ref n, out roots, 1.5, 2.5);
            Assert.Equal(1, n);
            Assert.Equal(new[] { double.NaN, 2, double.NaN }, roots.Select(r => Math.Round(r, 6)));

            PolynomialRootFinding.PolynomialRootsLaguerre(new double[] { 1, 0, 1 }, 2, ref n, out roots);
            Assert.Equal(0, n);
        }

        [Fact]
        public void ComputesWithTheComplexStruct()
        {
            var a = new SkanItComplex(1, 2);
            var b = new SkanItComplex(3, 4);

            // (1 + 2i)(3 + 4i) = 3 + 10i + 8i^2 = -5 + 10i. Dividing by 3 + 4i multiplies by 3 -
            // 4i over 25, giving (11 + 2i) / 25 = 0.44 + 0.08i.
            Assert.Equal(new SkanItComplex(4, 6), a + b);
            Assert.Equal(new SkanItComplex(-2, -2), a - b);
            Assert.Equal(new SkanItComplex(-5, 10), a * b);
            Assert.True(SkanItComplex.IsEqual(new SkanItComplex(0.44, 0.08), a / b, 1e-12));
            Assert.Equal(new SkanItComplex(0.5, 1), a / 2.0);
            // Division by a complex or real zero throws DivideByZeroException instead of giving
            // infinity.
            Assert.Throws<DivideByZeroException>(() => a / new SkanItComplex(0, 0));
            Assert.Throws<DivideByZeroException>(() => a / 0.0);
            Assert.Equal(5, SkanItComplex.CAbs(b));
            // The principal roots: 2i for -4, and 2 + i for 3 + 4i, since (2 + i)^2 = 3 + 4i.
            Assert.Equal(new SkanItComplex(0, 2), SkanItComplex.Sqrt(new SkanItComplex(-4, 0)));
            Assert.Equal(new SkanItComplex(2, 1), SkanItComplex.Sqrt(b));
        }
    }
}
