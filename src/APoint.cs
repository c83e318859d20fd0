/*
 * Supplies a sentinel point at (-1, -1), built fresh on each read.
 */
using System.Drawing;

namespace Brimerel.MIP.Platform.Common
{
    public static class APoint
    {
        public static Point None
        {
            get
            {
                return new Point(-1, -1);
            }
        }
    }
}
