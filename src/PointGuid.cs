using System;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// A grid position on the plate with the given Id: X is the column and Y the row.
    /// </summary>
    public struct PointGuid
    {
        public Guid Id { get; set; }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
