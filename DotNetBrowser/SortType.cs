namespace DotNetBrowser
{
    /// <summary>
    /// Enumeration to aid in the UserAssembly ListView sorting.
    /// </summary>
    enum SortType
    {
        /// <summary>
        /// Stored in ColumnHeader.Tag; all three list columns use StringSort.
        /// </summary>
        StringSort,
        IntSort,
        DecimalSort,
        TimespanSort
    }
}
