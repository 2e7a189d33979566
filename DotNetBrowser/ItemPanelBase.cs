using System.Windows.Forms;
using DotNetBrowser;

/// <summary>
/// Base for content panels. OnNodeChanged and LoadContent throw NotImplementedException, so a
/// subclass must override each one before it is called; the other virtual methods do nothing.
/// </summary>
public class ItemPanelBase : UserControl
{
    private System.ComponentModel.IContainer components;

    public ItemPanelBase()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
    #endregion

    public virtual void OnNodeChanged(IStateItem newItem)
    {
        throw new System.NotImplementedException(ResourceStrings.Lookup(1170717551));
    }

    public virtual void LoadContent()
    {
        throw new System.NotImplementedException(ResourceStrings.Lookup(1170717534));
    }

    public virtual void ShowItem(IStateItem item)
    {
    }

    public virtual void LoadItem(IStateItem item)
    {
    }

    public virtual void OnTabChanged()
    {
    }
}
