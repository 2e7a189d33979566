/*
 * Tree node that supplies its content panel; Initialize calls OnInitialized with true.
 */
using System.Windows.Forms;

public abstract class IStateItem : TreeNode
{
    public abstract ItemPanelBase GetContentCache();
    public void Initialize()
    {
        OnInitialized(true);
    }
    protected virtual void OnInitialized(bool recursive)
    {
    }
}
