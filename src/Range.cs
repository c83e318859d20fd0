/*
 * Holds an inclusive minimum-to-maximum span of a comparable type and tests values against both
 * ends through CompareTo.
 */
using System;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    public struct Range<T> where T: System.IComparable<T>
    {

        public Range(T min, T max)
        {
            _min = min;
            _max = max;
        }

        T _min;
        public T Min {
            get { return _min; }
            set { _min = value; }
        }
        T _max;
        public T Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public bool IsInRange(T value)
        {
            // With Min 1 and Max 5, both 1 and 5 count as in range.
            return value.CompareTo(this.Min) >= 0 && value.CompareTo(this.Max) <= 0;
        }
    }
}
