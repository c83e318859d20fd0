using System;
using System.Collections.Generic;
using System.Numerics;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Cubic, Quadratic Equation Solver and Polynomial Root Solver
    /// </summary>
    public abstract class PolynomialRootFinding
    {
        /// <summary>
        /// Closed-form solution of ax^3 + bx^2 + cx + d = 0, where a must be non-zero. Example x^3
        /// + 8: c0 = 0, c1 = 216, the square root of c2 is 216, deltaC = 6, and the first root is
        /// -1/3 * 6 = -2.
        /// </summary>
        public static List<Complex> CubicEquationSolver(double a, double b, double c, double d, bool includeComplexRoots = false)
        {
            double Sqrt3 = Math.Sqrt(3);

            // The three cube roots of unity, one for each root branch.
            List<Complex> realFactors = new List<Complex>(3)
            {
                new Complex(1, 0),
                new Complex(-0.5, -Sqrt3 / 2),
                new Complex(-0.5, Sqrt3 / 2)
            };

            double deltaRaw = 18 * a * b * c * d - 4 * b * b * b * d + b * b * c * c - 4 * a * c * c * c - 27 * a * a * d * d;
            double c0 = b * b - 3 * a * c;
            double c1 = 2 * b * b * b - 9 * a * b * c + 27 * a * a * d;
            // Equals c1^2 - 4*c0^3 written through the discriminant. It is held as Complex so that
            // a positive deltaRaw gives an imaginary square root instead of NaN.
            Complex c2 = -27 * a * a * deltaRaw;

            Complex deltaC = Complex.Pow((c1 + Complex.Pow(c2, 0.5)) / 2, 1.0 / 3);
            // Where the + sign cancels, as for x^3 - 1, the other sign of the square root is taken.
            // Both give 0 only for a triple root, which is then -b / 3a.
            if (deltaC == Complex.Zero)
            {
                deltaC = Complex.Pow((c1 - Complex.Pow(c2, 0.5)) / 2, 1.0 / 3);
            }

            List<Complex> complexRoots = new List<Complex>(3);

            for (int i = 0; i < 3; i++)
            {
                Complex rawDividend = realFactors[i] * deltaC;
                Complex root = (-1.0 / (3 * a)) * (b + rawDividend + (rawDividend == Complex.Zero ? Complex.Zero : c0 / rawDividend));
                // If not real, but include complex roots is set to false, will not return complex root
                if (Math.Abs(root.Imaginary) <= 1e-9 * Math.Max(1, Math.Abs(root.Real)))
                {
                    // An imaginary part within round-off of the complex arithmetic counts as real.
                    complexRoots.Add(root.Real);
                }
                else if (includeComplexRoots)
                {
                    complexRoots.Add(root);
                }
            }
            return complexRoots;
        }

        /// <summary>
        /// Coefficients run from the constant term up: coeffs[0] is d and coeffs[3] is a.
        /// </summary>
        public static List<Complex> CubicEquationSolver(double[] coeffs, bool includeComplexRoots = false)
        {
            if (coeffs == null)
            {
                throw new ArgumentNullException("Null not a valid input");
            }

            if (coeffs.Length != 4)
            {
                throw new ArgumentException("Array of length 4 required");
            }

            if (coeffs[3] == 0)
            {
                throw new ArgumentException("Parameter a in ax^3 not allowed to be zero!");
            }

            // pass coefficient to overloaded method
            return CubicEquationSolver(coeffs[3], coeffs[2], coeffs[1], coeffs[0], includeComplexRoots);
        }

        public static List<Complex> QuadraticEquationSolver(double a, double b, double c, bool includeComplexRoots = false)
        {
            if (a == 0)
            {
                throw new ArgumentException("Parameter a in ax^2 cannot be zero!");
            }

            double realPartOfRoot, complexPartOfRoot;
            List<Complex> complexRoots = new List<Complex>();
            // Example x^2 - 3x + 2: the discriminant is 1 and the roots are 2 then 1. The + branch
            // always comes first.
            double discriminant = b * b - 4 * a * c;

            //Two real distinct roots
            if (discriminant > 0)
            {
                realPartOfRoot = (-b + Math.Sqrt(discriminant)) / (2 * a);
                complexRoots.Add(new Complex(realPartOfRoot, 0));
                realPartOfRoot = (-b - Math.Sqrt(discriminant)) / (2 * a);
                complexRoots.Add(new Complex(realPartOfRoot, 0));
            }
            //Two roots that are equal
            else if (discriminant == 0)
            {
                // A double root is returned once, so the list holds a single entry.
                complexRoots.Add(-b / (2 * a));
            }
            else
            {
                if (!includeComplexRoots)
                {
                    // A negative discriminant without complex roots requested yields an empty
                    // list.
                    return complexRoots;
                }
                // Complex case
                discriminant = -discriminant;
                realPartOfRoot = -b / (2 * a);
                complexPartOfRoot = Math.Sqrt(discriminant) / (2 * a);
                complexRoots.Add(new Complex(realPartOfRoot, complexPartOfRoot));
                complexRoots.Add(new Complex(realPartOfRoot, -complexPartOfRoot));
            }

            return complexRoots;
        }

        /// <summary>
        /// coeffs[0] is the constant term and coeffs[2] the leading one.
        /// </summary>
        public static List<Complex> QuadraticEquationSolver(double[] coeffs, bool includeComplexRoots = false)
        {
            if (coeffs == null)
            {
                throw new ArgumentNullException("Null not a valid input");
            }

            if (coeffs.Length != 3)
            {
                throw new ArgumentException("Array of length 3 required");
            }

            if (coeffs[2] == 0)
            {
                throw new ArgumentException("Parameter a in ax^2 not allowed to be zero!");
            }

            // pass coefficient to overloaded method
            return QuadraticEquationSolver(coeffs[2], coeffs[1], coeffs[0], includeComplexRoots);
        }

        /// <summary>
        /// Coefficients are ordered lowest degree first. Solver exceptions are swallowed and leave
        /// an empty result. Only roots whose imaginary part is exactly zero are kept.
        /// </summary>
        public static void PolynomialRootsAlglib(double[] coeffs, int degree, out double[] realRoots)
        {
            var rootList = new List<double>();
            alglib.complex[] roots = null;
            alglib.polynomialsolverreport rep;

            try
            {
                alglib.polynomialsolve(coeffs, degree, out roots, out rep);
            }
            catch (Exception)
            {
            }

            if (roots != null)
            {
                foreach (var r in roots)
                {
                    if (r.y == 0.0)
                    {
                        rootList.Add(r.x);
                    }
                }
            }

            realRoots = rootList.ToArray();
        }

        /// <summary>
        /// Always returns 0; the number of accepted roots comes back through n. Each of the
        /// polynomialDegree slots in fRealRoot holds either a real root or NaN for a complex or
        /// out-of-range one. min == max, as with the defaults, turns the range filter off.
        /// </summary>
        public static int PolynomialRootsLaguerre(double[] fCoeffs, int polynomialDegree, ref int n, out double[] fRealRoot, double min = 0.0, double max = 0.0)
        {
            // FCoeffs: 3-degree example =  { x^0, x^1, x^2, x^3 }
            SkanItComplex[] cParameters = new SkanItComplex[10];
            // The fixed length of 10 limits polynomialDegree to 9. Roots occupy indices 1..degree,
            // and index 0 is unused.
            SkanItComplex[] cDivideResults = new SkanItComplex[10];
            SkanItComplex[] cRoots = new SkanItComplex[10];
            double fEpss = 0.000002;
            int m, j;
            int nRootCount = 0;     // # output of roots

            // Initialize coefficient arrays and roots
            for (j = 0; j <= polynomialDegree; ++j)
            {
                cParameters[j].Re = cDivideResults[j].Re = fCoeffs[j];
                cParameters[j].Im = cDivideResults[j].Im = 0.0;
                cRoots[j] = new SkanItComplex(0, 0);
            }

            // Copy coefficient column to divide result column
            for (j = 0; j <= polynomialDegree; j++)
            {
                cDivideResults[j] = cParameters[j];
            }

            // Deflation loop - top degree to 1st degree
            for (j = polynomialDegree; j >= 1; j--)
            {
                // Each pass finds one root of the deflated polynomial of degree j and then divides
                // it out.
                SkanItComplex root, carry;

                root.Re = 0.0;   /* The estimated root, initialized to x=0, as Laguerre's method performs best when it starts close to the root. */
                root.Im = 0.0;
                m = 0;

                // Into Laguerre method with the estimate "root", and number of iterations
                Laguer(cDivideResults, j, ref root, ref m);

                // Imaginary parts within 2 * fEpss of the real part's magnitude are treated as
                // round-off; e.g. Re = 1000 tolerates |Im| up to 0.004.
                if (Math.Abs(root.Im) <= 2.0 * fEpss * Math.Abs(root.Re))
                {
                    root.Im = 0.0;     // Clamp imaginary values if close to 0
                }

                cRoots[j] = root;  // Put root into cRoots
                // Synthetic division by (x - root) shifts the coefficients down one degree, so the
                // next pass solves a polynomial of degree j - 1.
                carry = cDivideResults[j];

                // Divide the found root out of the polynomial
                for (int k = j - 1; k >= 0; k--)
                {
                    SkanItComplex Temp = cDivideResults[k];
                    cDivideResults[k] = carry;
                    carry = root * carry + Temp;
                }
            }

            // Polish the root Loop
            m = 0;
            for (j = 1; j <= polynomialDegree; j++)
            {
                // Polishing against the original coefficients removes error that builds up through
                // repeated deflation.
                Laguer(
                          cParameters,          // Polynomial coefficient parameters
                          polynomialDegree,
                          ref cRoots[j],        // Roots with unknown estimates => test P(x) == 0?
                          ref m
                      );                        // Polish #roots
            }

            // Sort Roots
            for (j = 2; j <= polynomialDegree; j++)
            {
                // Insertion sort by real part over slots 1..degree. It runs before filtering, so
                // NaN slots stay where their complex roots sorted.
                SkanItComplex x = cRoots[j];
                int i = j - 1;

                while (i >= 1 && cRoots[i].Re > x.Re)
                {
                    cRoots[i + 1] = cRoots[i];
                    i--;
                }
                cRoots[i + 1] = x;
            }
            nRootCount = 0;

            // Ready to get roots
            fRealRoot = new double[polynomialDegree];

            for (j = 1; j <= polynomialDegree; j++)
            {
                if (min != max)
                {
                    if (cRoots[j].Im == 0.0 && cRoots[j].Re >= min && cRoots[j].Re <= max)
                    {
                        fRealRoot[j - 1] = cRoots[j].Re;
                        nRootCount++;
                    }
                    else
                    {
                        fRealRoot[j - 1] = double.NaN;
                    }
                }
                else
                {
                    //real roots
                    if (cRoots[j].Im == 0.0)
                    {
                        fRealRoot[j - 1] = cRoots[j].Re;
                        nRootCount++;
                    }
                    else
                    {
                        fRealRoot[j - 1] = double.NaN;
                    }
                }
            }
            n = nRootCount;

            double lastValue = double.NegativeInfinity;
            for (int i = 0; i < fRealRoot.Length; i++)
            {
                if (fRealRoot[i] < lastValue)
                {
                    // Terminate smaller values
                    break;
                }
                lastValue = fRealRoot[i];
            }

            return 0;
        }

        /// <summary>
        /// Refines root x of the degree-m polynomial a, whose coefficients are ordered lowest
        /// degree first. its receives the number of iterations used, at most 20.
        /// </summary>
        private static void Laguer(SkanItComplex[] a, int m, ref SkanItComplex x, ref int its)
        {
            double fEpsf = 0.0000001;       // Desired root precision (also the rounding error)
            int nIter, j;
            double Abs, Abx2, Dum, Dum2;    // Error bound, |x|, |g + z|, |g - z|
            SkanItComplex Sq, z;
            int iCycleBreakInterval = 10;

            SkanItComplex dx, x1, b, d, f, g, sq1, sq2;
            SkanItComplex fMid;

            double[] frac = { 0, 0.50, 0.25, 0.75, 0.13, 0.38, 0.62, 0.88, 1.0 };

            d = new SkanItComplex(0.0, 0.0);
            f = new SkanItComplex(0.0, 0.0);

            // Laguerre's method loop, where m = polynomial degree, x = root, and iterations == 0 given before
            for (nIter = 1; nIter <= 20; ++nIter)
            {
                its = nIter;

                b = a[m];               // Polynomial value, starting from the leading coefficient
                Abs = SkanItComplex.CAbs(b);   // Take absolute value
                f.Re = 0.0;               // Initialize first order derivative
                f.Im = 0.0;

                d.Re = 0.0;               // Initialize second order derivative
                d.Im = 0.0;

                Abx2 = SkanItComplex.CAbs(x);

                // Horner recurrences: b ends as P(x), f as P'(x) and d as P''(x)/2, while Abs
                // builds a rounding-error bound for P(x).
                for (j = m - 1; j >= 0; j--)
                {
                    d = x * d + f;
                    f = x * f + b;
                    b = x * b + a[j];
                    Abs = SkanItComplex.CAbs(b) + Abx2 * Abs;
                }
                Abs *= fEpsf;

                // Root reached within rounding error
                if (SkanItComplex.CAbs(b) <= Abs)
                {
                    return;
                }

                // g = P'/P and fMid = g^2 - P''/P. Together they give the denominator g ±
                // sqrt((m-1)(m*fMid - g^2)).
                g = f / b;
                Sq = g * g;
                fMid = Sq - d / b * 2.0;
                z = SkanItComplex.Sqrt((m - 1.0) * (m * fMid - Sq));

                sq1 = g + z;
                sq2 = g - z;

                Dum = SkanItComplex.CAbs(sq1);
                Dum2 = SkanItComplex.CAbs(sq2);

                if (Dum < Dum2)
                {
                    sq1 = sq2;
                }

                // Use the larger denominator for the step
                if (Dum >= Dum2)
                {
                    if (Dum > 0.0)
                    {
                        dx.Re = m;
                        dx.Im = 0.0;

                        // Step is m / (g + z)
                        x1 = dx / sq1;
                    }
                    else
                    {
                        // Using cos and sin of the iteration number changes the step direction on
                        // each retry.
                        dx.Re = Math.Cos(nIter);
                        dx.Im = Math.Sin(nIter);

                        // Zero denominator: step of size 1 + |x| in a varying direction
                        x1 = (1 + Abx2) * dx;
                    }
                }
                else
                {
                    if (Dum2 > 0.0)
                    {
                        dx.Re = m; dx.Im = 0.0;
                        x1 = dx / sq2;
                    }
                    else
                    {
                        dx.Re = Math.Cos(nIter); dx.Im = Math.Sin(nIter);
                        x1 = (1 + Abx2) * dx;
                    }
                }
                fMid = x - x1;

                // If subtracting the step no longer changes x, the step is below double precision
                // and further iterations cannot help.
                if (x.Re == fMid.Re && x.Im == fMid.Im)
                {
                    return;     // Reached the root practically
                }

                // Every tenth iteration takes only a fraction of the step (0.5 at iteration 10,
                // 0.25 at 20) to break cycles between points.
                if (nIter % iCycleBreakInterval != 0)
                {
                    x = fMid;
                }
                else
                {
                    x = x - frac[nIter / iCycleBreakInterval] * x1;
                }
            }
        }
    }
}
