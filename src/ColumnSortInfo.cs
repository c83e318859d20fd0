namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Information containing sort column info
    /// </summary>
    public class ColumnSortInfo
    {
        /// <summary>
        /// Sort direction
        /// </summary>
        public enum SortOrder
        {
            /// <summary>
            /// Ascending
            /// </summary>
            Ascending,

            /// <summary>
            /// Descending
            /// </summary>
            Descending
        }

        /// <summary>
        /// Column field name
        /// </summary>
        public string ColumnField { get; set; }

        /// <summary>
        /// Sort order
        /// </summary>
        public SortOrder Order { get; set; }

    }
}
