using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Web;
using Sydavan.Client;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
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
                    // The decimal difference is reduced to -1, 0 or 1.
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
                    // These values come from SubItem.Tag, not from the text, so the Tag must hold
                    // a boxed TimeSpan. Otherwise that side stays MinValue.
                    TimeSpan valX = TimeSpan.MinValue;
                    TimeSpan valY = TimeSpan.MinValue;
                    try
                    {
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
                // Reached only for a SortType member that has no case above.
                throw new System.NotImplementedException(ResourceStrings.Lookup(1170712659));
        }
        // Descending order is applied once here, after the type-specific comparison, so every sort
        // type is flipped the same way.
        if (ord == System.Windows.Forms.SortOrder.Descending)
            result = -result;
        return result;
    }
}
/// <summary>
/// Base for every node in the state tree. Each node supplies the panel that shows its content.
/// </summary>
public abstract class IStateItem : TreeNode
{
    public abstract ItemPanelBase GetContentCache();
    public void Initialize()
    {
        IStateItem bObj = this;

        bObj.OnInitialized(true);
    }
    /// <summary>
    /// A hook that does nothing by default. Initialize always passes true.
    /// </summary>
    protected virtual void OnInitialized(bool recursive)
    {
    }
}
public sealed class AboutDialog : System.Windows.Forms.Form
{

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox pictureBox1;
    /// <summary>
    /// This button's DialogResult is Cancel and it is both AcceptButton and CancelButton, so Enter
    /// and Esc both close the dialog.
    /// </summary>
    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Label labelApp;
    private System.Windows.Forms.Label labelVer;
    /// <summary>
    /// Clicking a link passes its text to Process.Start, which opens it with the shell's default
    /// handler.
    /// </summary>
    private System.Windows.Forms.RichTextBox tbInfo;
    private System.Windows.Forms.Label labelDesc;

    public AboutDialog()
    {
        InitializeComponent();
    }

    #region Assembly Attribute Accessors

    /// <summary>
    /// Falls back to the assembly file name, taken from CodeBase, when there is no Title attribute
    /// or it is empty.
    /// </summary>
    public string GetTitle()
    {
        // Get all Title attributes on this assembly
        object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
        // If there is at least one Title attribute
        if (attributes.Length > 0)
        {
            // Select the first one
            System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)attributes[0];
            // If it is not an empty string, return it
            if (titleAttribute.Title != "")
                return titleAttribute.Title;
        }
        // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
        return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
    }

    public string GetVersion()
    {
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    public string GetDescription()
    {
        // Get all Description attributes on this assembly
        object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
        // If there aren't any Description attributes, return an empty string
        if (attributes.Length == 0)
            return "";
        // If there is a Description attribute, return its value
        return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
    }

    public string GetProduct()
    {
        // Get all Product attributes on this assembly
        object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
        // If there aren't any Product attributes, return an empty string
        if (attributes.Length == 0)
            return "";
        // If there is a Product attribute, return its value
        return ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
    }

    public string GetCopyright()
    {
        // Get all Copyright attributes on this assembly
        object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
        // If there aren't any Copyright attributes, return an empty string
        if (attributes.Length == 0)
            return "";
        // If there is a Copyright attribute, return its value
        return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
    }

    public string GetCompany()
    {
        // Get all Company attributes on this assembly
        object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
        // If there aren't any Company attributes, return an empty string
        if (attributes.Length == 0)
            return "";
        // If there is a Company attribute, return its value
        return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
    }
    #endregion

    private void btOK_Click(object sender, System.EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The title bar, the app label and the version line are filled here at load time, overriding
    /// the designer text.
    /// </summary>
    private void AboutForm_Load(object sender, System.EventArgs e)
    {
        //获取当前正在执行的程序集中程序集的版本
        Text = ResourceStrings.Lookup(1170712881) + Strings.GetString11();

        labelApp.Text = Strings.GetString11();
        labelVer.Text = ResourceStrings.Lookup(1170712868) + GetVersion();
        tbInfo.Text = Strings.GetString1();
        labelDesc.Text = Strings.GetString2();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.btOK = new System.Windows.Forms.Button();
        this.labelApp = new System.Windows.Forms.Label();
        this.labelVer = new System.Windows.Forms.Label();
        this.tbInfo = new System.Windows.Forms.RichTextBox();
        this.labelDesc = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBox1
        // 
        this.pictureBox1.Image = Strings.GetBitmap17();
        this.pictureBox1.Location = new System.Drawing.Point(13, 13);
        this.pictureBox1.Name = ResourceStrings.Lookup(1170712853);
        this.pictureBox1.Size = new System.Drawing.Size(115, 115);
        this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pictureBox1.TabIndex = 0;
        this.pictureBox1.TabStop = false;
        // 
        // btOK
        // 
        this.btOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btOK.Location = new System.Drawing.Point(358, 249);
        this.btOK.Name = ResourceStrings.Lookup(1170712835);
        this.btOK.Size = new System.Drawing.Size(75, 23);
        this.btOK.TabIndex = 1;
        this.btOK.Text = ResourceStrings.Lookup(1170713079);
        this.btOK.UseVisualStyleBackColor = true;
        this.btOK.Click += new System.EventHandler(this.btOK_Click);
        // 
        // labelApp
        // 
        this.labelApp.AutoSize = true;
        this.labelApp.Font = new System.Drawing.Font(ResourceStrings.Lookup(1170713085), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelApp.Location = new System.Drawing.Point(135, 13);
        this.labelApp.Name = ResourceStrings.Lookup(1170713067);
        this.labelApp.Size = new System.Drawing.Size(82, 18);
        this.labelApp.TabIndex = 2;
        this.labelApp.Text = ResourceStrings.Lookup(1170713050);
        // 
        // labelVer
        // 
        this.labelVer.AutoSize = true;
        this.labelVer.Location = new System.Drawing.Point(138, 40);
        this.labelVer.Name = ResourceStrings.Lookup(1170713035);
        this.labelVer.Size = new System.Drawing.Size(42, 13);
        this.labelVer.TabIndex = 3;
        this.labelVer.Text = ResourceStrings.Lookup(1170716942);
        // 
        // tbInfo
        // 
        this.tbInfo.BackColor = System.Drawing.SystemColors.Control;
        this.tbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.tbInfo.Location = new System.Drawing.Point(141, 88);
        this.tbInfo.Name = ResourceStrings.Lookup(1170713018);
        this.tbInfo.Size = new System.Drawing.Size(292, 96);
        this.tbInfo.TabIndex = 4;
        this.tbInfo.Text = ResourceStrings.Lookup(1170713004);
        this.tbInfo.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(
            delegate(object o, System.Windows.Forms.LinkClickedEventArgs args)
            {
                System.Diagnostics.Process.Start(args.LinkText);
            });
        // 
        // labelDesc
        // 
        this.labelDesc.Location = new System.Drawing.Point(10, 200);
        this.labelDesc.Name = ResourceStrings.Lookup(1170712984);
        this.labelDesc.Size = new System.Drawing.Size(342, 72);
        this.labelDesc.TabIndex = 5;
        this.labelDesc.Text = ResourceStrings.Lookup(1170712691);
        // 
        // AboutDialog
        // 
        this.AcceptButton = this.btOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btOK;
        this.ClientSize = new System.Drawing.Size(445, 284);
        this.Controls.Add(this.labelDesc);
        this.Controls.Add(this.tbInfo);
        this.Controls.Add(this.labelVer);
        this.Controls.Add(this.labelApp);
        this.Controls.Add(this.btOK);
        this.Controls.Add(this.pictureBox1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.Lookup(1170715952))));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.Lookup(1170712674);
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = ResourceStrings.Lookup(1170712674);
        this.Load += new System.EventHandler(this.AboutForm_Load);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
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
