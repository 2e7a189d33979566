/*
 * Orders ListViewItems by one column as an IComparer. The constructor fixes the column, the
 * direction and the way to compare, taken from that column's Tag. Compare then reads the same
 * subitem of both items and compares them as strings, integers, decimals or TimeSpan tags. It
 * negates the answer for a descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DotNetBrowser;

/// <summary>/// STACKInfo视图系列类中使用的比较器/// </summary>
/// 可根据不同的节点标签类型来比较
internal sealed class ItemComparer : IComparer
{
    private int col;
    System.Windows.Forms.SortOrder ord = System.Windows.Forms.SortOrder.Ascending;
    private SortType m_sortType;
    /// <summary>
    /// The column Tag must name a SortType member (the member itself or its name), or Enum.Parse
    /// throws while the comparer is being built.
    /// </summary>
    public ItemComparer(int column, System.Windows.Forms.SortOrder order, ListView lv)
    {
        col = column;
        ord = order;

        // A null column Tag throws NullReferenceException here, before Enum.Parse is reached.
        m_sortType = (SortType)(System.Enum.Parse(typeof(SortType), lv.Columns[column].Tag.ToString()));
    }
    /// <summary>///  实现ListViewItem 基于其标签的类型排序方法/// </summary>
    /// <param name="x">要比较的第一个对象</param>/// <param name="y">要比较的第二个对象</param>/// <returns>一个有符号的数字，指示 x 和 y 的相对值。</returns>
    public int Compare(object x, object y)
    {
        int result = 0;
        switch (m_sortType)
        {

            case SortType.StringSort:

                // Culture-sensitive comparison of the subitem texts as displayed.
                result = string.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);

                break;
            case SortType.IntSort:
                {
                    int intX = 0;
                    int intY = 0;
                    // Text that is not a number counts as 0 on its own side. For example, "abc"
                    // against "5" gives -5.
                    try
                    {
                        // A null item also counts as 0; an object that is not a ListViewItem
                        // throws InvalidCastException, which the empty catch swallows, leaving 0.
                        if (x != null)
                            int.TryParse(((ListViewItem)x).SubItems[col].Text, out intX);
                        if (y != null)
                            int.TryParse(((ListViewItem)y).SubItems[col].Text, out intY);

                    }
                    catch
                    {
                    }
                    result = intX - intY;
                }
                break;
            case SortType.DecimalSort:
                {
                    decimal valX = new decimal(0);
                    decimal valY = new decimal(0);
                    try
                    {
                        if (x != null)
                            decimal.TryParse(((ListViewItem)x).SubItems[col].Text, out valX);

                        if (y != null)
                            decimal.TryParse(((ListViewItem)y).SubItems[col].Text, out valY);

                    }
                    catch
                    {
                    }
                    // Only the sign of the difference is kept, e.g. "1.5" against "1.25" gives
                    // 0.25 and so 1.
                    decimal resDec = valX - valY;
                    if (resDec > new decimal(0))
                        result = 1;
                    else if (resDec < new decimal(0))
                        result = -1;
                    else
                        result = 0;
                }
                break;
            case SortType.TimespanSort:
                {
                    TimeSpan valX = TimeSpan.MinValue;
                    TimeSpan valY = TimeSpan.MinValue;
                    try
                    {
                        // Reads the subitem's Tag, not its text; a missing or non-TimeSpan Tag
                        // counts as MinValue and sorts before every real span.
                        if (x != null)
                            valX = ((ListViewItem)x).SubItems[col].Tag as TimeSpan? ?? TimeSpan.MinValue;
                        if (y != null)
                            valY = ((ListViewItem)y).SubItems[col].Tag as TimeSpan? ?? TimeSpan.MinValue;

                    }
                    catch
                    {
                    }

                    // Compared, not subtracted: a span less MinValue overflows.
                    if (valX > valY)
                        result = 1;
                    else if (valX < valY)
                        result = -1;
                    else
                        result = 0;
                }
                break;
            default:
                // Reached by any SortType member that has no case above.
                throw new System.NotImplementedException(ResourceStrings.Lookup(1170712659));
        }
        // Descending flips the sign, e.g. the -5 from "abc" against "5" becomes 5.
        if (ord == System.Windows.Forms.SortOrder.Descending)
            result = -result;
        return result;
    }
}
