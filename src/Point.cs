namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// A grid position on layer Z: X is the column and Y the row.
    /// </summary>
    public struct Point
    {
        public Point(int x, int y)
            : this()
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }
    }
}
