namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// A grid position: X is the column and Y the row.
    /// </summary>
    public struct Point2D
    {
        public Point2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }
}
