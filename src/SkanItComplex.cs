using System;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// A structure to handleing complex nubers, using modern programming constricts.
    /// This is a value type structure, what that
    /// means (among other subtle things) is that unlike class objects, copies of the data
    /// are created.  Doing:
    /// Complex x;
    /// x.Re = 2;
    /// x.Im = 3;
    /// Complex y = x;
    /// y.Re = 4.0; this line doesn't affect x nor does y!
    /// </summary>
    [Serializable]
    public struct SkanItComplex : IComparable, ICloneable
    {
        /// <summary>
        /// A real component
        /// </summary>
        public double Re;

        /// <summary>
        /// An imaginary component
        /// </summary>
        public double Im;

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imaginary"></param>
        public SkanItComplex(double real, double imaginary)
        {
            // Fields are public and mutable, so any copy can be changed independently after
            // construction.
            Re = real;
            Im = imaginary;
        }

        /// <summary>
        /// copy constructor - not necessary in c# - will work for .Net magic
        /// </summary>
        /// <param name="c"></param>
        public SkanItComplex(SkanItComplex c) 
        {
            Re = c.Re;
            Im = c.Im;
        }

        /// <summary>
        /// This handles the calsulation when you know the modulus and argument and
        /// simply want to build a new imaginary
        /// </summary>
        /// <param name="modulus"> a </param>
        /// <param name="argument"> a: should be in radian </param>
        /// <returns></returns>
        public static SkanItComplex FromModulusArgument(double modulus, double argument)
        {
            // Worked example: modulus 2 and argument pi/2 give about (0, 2), with Re left near
            // 1e-16 by rounding in Math.Cos.
            SkanItComplex c = new SkanItComplex();
            c.Re = modulus * Math.Cos(argument);
            c.Im = modulus * Math.Sin(argument);
            return c;
        }

        #region Conversion

        /// <summary>
        /// This allows for explicit imaginary convertion by doing just a cast. this syntax is:
        /// Imaginary z = Imaginary_object;
        /// where
        /// z is your imaginary and it must be of type Imaginary
        /// Imaginary_object is the value you wish to convert and may be any type that
        /// as a known explicit translation from the 'type'
        /// </summary>
        /// <param name="f">a</param>
        /// <returns></returns>
        public static explicit operator SkanItComplex(double f)
        {
            // Locals of a struct must have every field assigned before use, which is why both Re
            // and Im are set before z is returned.
            SkanItComplex z; // calling z for colonsistecy with standard math equations - all others should be c, number rule
            z.Re = f;
            z.Im = 0;

            return z;
        }

        /// <summary>
        /// Explicit conversion to a double, returning the real component
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static explicit operator double(SkanItComplex c)
        {
            // The imaginary part is dropped silently, so (3, 4) converts to 3 and not to its
            // modulus 5.
            return c.Re;
        }

        #endregion

        #region Mathematics

        /// <summary>
        /// provides for the basic equality test.  Useful for sorting gaming and other systems.
        /// NOTE: this is an overloaded operator, in this case '==' was the operator being overloaded.
        /// </summary>
        /// <param name="a">is of this same structure (a specific imaginary)</param>
        /// <param name="b">is of this same structure (a specific imaginary)</param>
        /// <returns>boolean</returns>
        public static bool operator ==(SkanItComplex a, SkanItComplex b)
        {
            // This is exact floating-point comparison, so values differing only by rounding are
            // unequal; use IsEqual with a tolerance for computed results. A NaN component makes
            // this false even against itself.
            return ((a.Re == b.Re) && (a.Im == b.Im));
        }

        /// <summary>
        /// provides for the basic non-equality test.  Useful for sorting gaming and other systems.
        /// NOTE: this is an overloaded operator, in this case '!=' was the operator being overloaded.
        /// </summary>
        /// <param name="a">is of this same structure (a specific imaginary)</param>
        /// <param name="b">is of this same structure (a specific imaginary)</param>
        /// <returns>boolean</returns>
        public static bool operator !=(SkanItComplex a, SkanItComplex b)
        {
            // This stays the exact negation of ==, including for NaN components, where both report
            // not-equal.
            return ((a.Re != b.Re) || (!(a.Im == b.Im)));
        }

        /// <summary>
        /// provides for the complex unary operator
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static SkanItComplex operator +(SkanItComplex a)
        {
            return a;
        }

        /// <summary>
        /// provides for the complex unary operator
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static SkanItComplex operator -(SkanItComplex a)
        {
            // a is a copy of the caller's value, so negating it here leaves the operand untouched;
            // the same holds for every operator below.
            a.Re = -a.Re;
            a.Im = -a.Im;
            return a;
        }

        /// <summary>
        /// provides for the complex + operator - this when the secound number is a simple double
        /// </summary>
        /// <param name="a"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator +(SkanItComplex a, double f)
        {
            a.Re = a.Re + f;
            return a;
        }

        /// <summary>
        /// provides for the complex + operator - this when the 1st number is a simple double
        /// </summary>
        /// <param name="f"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static SkanItComplex operator +(double f, SkanItComplex a)
        {
            a.Re = a.Re + f;
            return a;
        }

        /// <summary>
        /// provides for the complex + operator - this when the secound number is a complex
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator +(SkanItComplex a, SkanItComplex b)
        {
            a.Re = a.Re + b.Re;
            a.Im = a.Im + b.Im;
            return a;
        }

        /// <summary>
        /// provides for the complex - operator - this when the secound number is a simple double
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator -(SkanItComplex a, double f)
        {
            a.Re = a.Re - f;
            return a;
        }

        /// <summary>
        /// provides for the complex - operator - this when the 1st number is a simple double
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator -(double f, SkanItComplex a)
        {
            // Subtracting from a real flips the sign of the imaginary part as well: 5 - (2, 3)
            // gives (3, -3).
            a.Re = f - a.Re;
            a.Im = -a.Im;
            return a;
        }

        /// <summary>
        /// provides for the complex - operator when the secound number is a complex
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static SkanItComplex operator -(SkanItComplex a, SkanItComplex b)
        {
            a.Re = a.Re - b.Re;
            a.Im = a.Im - b.Im;
            return a;
        }

        /// <summary>
        /// provides for the complex multiplication operator - this when the secound number is a simple double
        /// </summary>
        /// <param name="a"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator *(SkanItComplex a, double f)
        {
            a.Re = a.Re * f;
            a.Im = a.Im * f;
            return a;
        }

        /// <summary>
        /// provides for the complex multiplication operator - this when the first number is a simple double
        /// </summary>
        /// <param name="f"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static SkanItComplex operator *(double f, SkanItComplex a)
        {
            a.Re = a.Re * f;
            a.Im = a.Im * f;
            return a;
        }

        /// <summary>
        /// provides for the complex multiplication operator - this when the secound number is a complex
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static SkanItComplex operator *(SkanItComplex a, SkanItComplex b)
        {
            // The parts are copied first because a.Re is overwritten before a.Im is computed and
            // must not feed into it.
            double ia = a.Re;
            double ic = a.Im;
            double ib = b.Re;
            double id = b.Im;

            // (a + cj)(b + dj) = (ab - cd) + (ad + cb)j; for example (1, 2) * (3, 4) gives (-5,
            // 10).
            a.Re = ia * ib - ic * id;
            a.Im = ia * id + ic * ib;
            return a;
        }

        /// <summary>
        /// provides for complext division - this when the secound number is a simple double
        /// </summary>
        /// <param name="a"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static SkanItComplex operator /(SkanItComplex a, double f)
        {
            // Only an exact zero throws; a tiny divisor passes and can yield infinities.
            if (f == 0) {
                throw new System.DivideByZeroException();
            }
            a.Re = a.Re / f;
            a.Im = a.Im / f;
            return a;
        }

        /// <summary>
        /// provides for complext division - this when the secound number is a simple double
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static SkanItComplex operator /(SkanItComplex a, SkanItComplex b)
        {
            double ia = a.Re;
            double ic = a.Im;
            double ib = b.Re;
            double id = b.Im;

            // This is the squared modulus of b. Dividing by it multiplies by the conjugate of b;
            // for example (1, 2) / (3, 4) gives (11/25, 2/25), that is (0.44, 0.08).
            double denominator = ib * ib + id * id;

            // Only the exact zero complex divisor throws. An underflowing denominator from very
            // small components still gives infinities or NaN.
            if (denominator == 0)
            {
                throw new System.DivideByZeroException();
            }

            a.Re = (ia * ib + ic * id) / denominator;
            a.Im = (ic * ib - ia * id) / denominator;
            return a;
        }


        #endregion

        /// <summary>
        /// Tests if two complex numbers are equal components within a specified tolerance.
        /// For testing nuerical errors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static bool IsEqual(SkanItComplex a, SkanItComplex b, double tolerance)
        {
            // The comparison is strict, so a difference exactly equal to tolerance counts as
            // unequal, and a tolerance of zero never matches.
            return (Math.Abs(a.Re - b.Re) < tolerance) && (Math.Abs(a.Im - b.Im) < tolerance);
        }

        /// <summary>
        /// static function that takes the absolute value of the complex
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static double CAbs(SkanItComplex z)
        {
            // This scales by the larger component so that squaring cannot overflow or underflow,
            // unlike GetModulus. For example (3, 4) gives a = 4 * sqrt(1 + 0.5625) = 5.
            double result;
            double a, b, temp;
            a = Math.Abs(z.Re);
            b = Math.Abs(z.Im);
            // Zero components return early, which also avoids dividing by zero in the ratio below.
            if (a == 0)
                result = b;
            else if (b == 0)
                result = a;
            else
            {
                if (a > b)
                {
                    temp = b / a;
                    result = a * Math.Sqrt(1 + temp * temp);
                }
                else
                {
                    temp = a / b;
                    result = b * Math.Sqrt(1 + temp * temp);
                }
            }
            return result;
        }

        /// <summary>
        /// A function to find the square root of a complex
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public static SkanItComplex Sqrt(SkanItComplex z)
        {
            SkanItComplex w = new SkanItComplex();
            double a, temp, temp2;
            // The zero case is handled first because the branches below divide by a or by 2 *
            // temp.
            if ((z.Re == 0) && (z.Im == 0))
            {
                w.Re = w.Im = 0;
                return w;
            }
            a = Math.Abs(z.Re);
            temp2 = Math.Abs(z.Im);

            // Dividing by the larger magnitude keeps the intermediate values bounded, in the same
            // way as CAbs.
            if (a >= temp2)
            {
                temp2 = temp2 / a;
                temp = Math.Sqrt(a) * Math.Sqrt(0.5 * (1 + Math.Sqrt(1 + temp2 * temp2)));
            }
            else
            {
                temp2 = a / temp2;
                temp = Math.Sqrt(Math.Abs(z.Im)) * Math.Sqrt(0.5 * (temp2 + Math.Sqrt(1 + temp2 * temp2)));
            }

            // This returns the principal root, with a non-negative real part. For a negative real
            // part the imaginary part takes the sign of z.Im.
            if (z.Re >= 0)
            {
                w.Re = temp;
                w.Im = z.Im / (2 * temp);
            }
            else
            {
                // Worked example: Sqrt of (-4, 0) gives w.Im = 2 and w.Re = 0, so the result is
                // (0, 2).
                w.Im = (z.Im >= 0) ? temp : -temp;
                w.Re = z.Im / (2 * w.Im);
            }
            return w;
        }


        #region ICloneable Members

        /// <summary>
        /// For a struct this boxes a field-by-field copy; the public Clone returns the unboxed
        /// value.
        /// </summary>
        object ICloneable.Clone()
        {
            return new SkanItComplex(this);
        }

        /// <summary>
        /// Returns a clone of itself - deep copy - where as the .Net ICloneable is shallue
        /// </summary>
        /// <returns></returns>
        public SkanItComplex Clone()
        {
            return new SkanItComplex(this);
        }

        #endregion

        /// <summary>
        /// returns the modulus (absolute value) of the object
        /// </summary>
        /// <returns></returns>
        public double GetModulus()
        {
            // This can overflow for large components where CAbs does not.
            return Math.Sqrt(Re * Re + Im * Im);
        }

        /// <summary>
        /// returns the modulus (absolute value) squared of the object
        /// </summary>
        /// <returns></returns>
        public double GetModulusSquared()
        {
            return Re * Re + Im * Im;
        }

        /// <summary>
        /// sets a member to the argument (value) of the imaginary part
        /// </summary>
        /// <returns>a member</returns>
        public double GetArgument()
        {
            // Math.Atan2 returns a value in (-pi, pi], and (0, 0) gives 0.
            return Math.Atan2(Im, Re);
        }

        /// <summary>
        /// returns the conjugate of the object.  That is, where the imaginary number would be denegged 
        /// by: re + im * j
        /// the conjugate operator (*i) would return: re - im * j
        /// </summary>
        /// <returns></returns>
        public SkanItComplex GetConjugate()
        {
            return new SkanItComplex(Re, -Im);
        }

        /// <summary>
        /// This operator turns the complex number into a vector before it returns it.  That is:
        /// a complex number given as a + bj would resuld in a.  b.j.  This is also known as 
        /// the unit vector.
        /// </summary>
        public void Normalize()
        {
            // This mutates the struct in place, so calling it on a copy, such as a value read from
            // a property, has no effect on the original.
            double length = GetModulus();
            if (length == 0) throw new System.DivideByZeroException("Can not normalize a complex number that is zero.");
            Re /= length;
            Im /= length;
        }

        /// <summary>
        /// A standard object override needed for compliance with .Net  Also a gain for perforamnce
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal values give equal hashes, as Equals requires. Swapped parts such as (1, 2) and
            // (2, 1) collide because XOR is symmetric.
            return Re.GetHashCode() ^ Im.GetHashCode();
        }

        /// <summary>
        /// This provides an override of the base equality test against an object
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public override bool Equals(object o)
        {
            if (o is SkanItComplex)
            {
                SkanItComplex it = (SkanItComplex) o;
                return (this == it);
            }
            else
                return false;
        }

        /// <summary>
        /// provides the comparator.  If the compared item is done against a specificly derived 
        /// Imaginary it compares the moduli
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public int CompareTo(object o)
        {
            // Ordering is by modulus only, so (3, 4) and (5, 0) compare as 0 even though ==
            // reports them unequal. Unknown types, including null, also compare as 0.
            double comparing;
            if (o is SkanItComplex) {
                SkanItComplex it = (SkanItComplex)o;
                comparing = GetModulus();
                return comparing.CompareTo(it.GetModulus());
            } else if (o is double) {
                double d = (double) o;
                comparing = GetModulus();
                return comparing.CompareTo(d);
            } else if (o is float) {
                float d = (float)o;
                comparing = GetModulus();
                return comparing.CompareTo(d);
            } else
                return 0;
        }

        /// <summary>
        /// This provides for a string rendering of the object - cross platform friedly.
        /// NOTE: this is overloaded: it overloads tostring() which would have been its
        /// defualt behavior
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return System.String.Format("( {0}, {1}i )", Re, Im);
        }
    }

}
