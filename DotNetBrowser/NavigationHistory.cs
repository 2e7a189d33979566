/*
 * Keeps a back/forward trail of tree nodes as a list with a cursor index, and updates the two
 * toolbar buttons so each is enabled only when a move that way exists. Push drops the nodes ahead
 * of the cursor, appends, and advances the cursor; GoBack and GoForward shift it; Reset empties
 * everything.
 */
using System.Collections.Generic;

using System.Windows.Forms;

/// <summary>
/// 对前进、后退HistoryNode链的管理器
/// </summary>
internal sealed class NavigationHistory
{
    private List<TreeNode> m_HistoryPath;
    ToolStripButton m_BackViewButton;
    ToolStripButton m_ForwardViewButton;
    
    
    /// <summary>
    /// -1 means empty; otherwise it is the index of the node now shown.
    /// </summary>
    private int m_currentNodeIndex = -1;
    public NavigationHistory(ToolStripButton backViewButton, ToolStripButton forwardViewButton)
    {
        m_HistoryPath = new List<TreeNode>(100);
        m_BackViewButton = backViewButton;
        m_ForwardViewButton = forwardViewButton;

        m_ForwardViewButton.Enabled = false;
        m_BackViewButton.Enabled = false;
    }
    public void Push(TreeNode node)
    {
        // Pushing the node already at the cursor does nothing, so re-selecting the same node adds
        // no extra entry.
        if (m_currentNodeIndex >= 0 && node == m_HistoryPath[m_currentNodeIndex])
            return;
        //当添加新节点时，前进按钮应该无效
        for (int i = m_HistoryPath.Count - 1; i > m_currentNodeIndex; i--)
            m_HistoryPath.RemoveAt(i);

        //集合中插入新历史节点
        m_HistoryPath.Add(node);

        //当前节点下标后移
        m_currentNodeIndex++;

        m_ForwardViewButton.Enabled = false;

        if (m_currentNodeIndex > 0)
        {
            m_BackViewButton.Enabled = true;
        }
        else
        {
            m_BackViewButton.Enabled = false;
        }

    }
    /// <summary>
    /// With A, B, C pushed the index is 2; GoBack makes it 1, returns B and leaves both buttons
    /// enabled.
    /// </summary>
    public TreeNode GoBack()
    {
        //当前节点下标前移
        m_currentNodeIndex--;

        m_ForwardViewButton.Enabled = true;

        if (m_currentNodeIndex > 0)
        {
            m_BackViewButton.Enabled = true;
        }
        else
        {
            m_BackViewButton.Enabled = false;
        }

        return m_HistoryPath[m_currentNodeIndex];
    }
       
    public TreeNode GoForward()
    {
        //当前节点下标后移
        m_currentNodeIndex++;

        m_BackViewButton.Enabled = true;

        if (m_currentNodeIndex < m_HistoryPath.Count - 1)
        {
            m_ForwardViewButton.Enabled = true;
        }
        else
        {
            m_ForwardViewButton.Enabled = false;
        }

        return m_HistoryPath[m_currentNodeIndex];
    }

    public void Reset()
    {
        m_HistoryPath.Clear();

        //设置为-1 表示为初始值
        m_currentNodeIndex = -1;

        m_BackViewButton.Enabled = false;
        m_ForwardViewButton.Enabled = false;

    }

}
