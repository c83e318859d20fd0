// Stand-in for the ALGLIB numerical library, which no package registry serves. It holds only the
// members that PolynomialRootFinding calls and hands the root finding to MathNet.Numerics.
using System.Linq;
using MathNet.Numerics;

public static class alglib
{
    /// <summary>
    /// A complex number: x is the real part and y the imaginary part.
    /// </summary>
    public struct complex
    {
        public double x;
        public double y;

        public complex(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Report of a polynomialsolve run.
    /// </summary>
    public class polynomialsolverreport
    {
    }

    /// <summary>
    /// Finds the n complex roots of a[0] + a[1]t + ... + a[n]t^n. The eigenvalues of the companion
    /// matrix give real roots an imaginary part of exactly zero.
    /// </summary>
    public static void polynomialsolve(double[] a, int n, out complex[] x, out polynomialsolverreport rep)
    {
        x = new Polynomial(a.Take(n + 1).ToArray()).Roots()
            .Select(r => new complex(r.Real, r.Imaginary))
            .ToArray();
        rep = new polynomialsolverreport();
    }
}
