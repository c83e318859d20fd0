/*
 * Lists every value of enum type T as a typed sequence through Enum.GetValues.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
