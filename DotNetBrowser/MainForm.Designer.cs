partial class MainForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.assemblyList = new System.Windows.Forms.ListView();
        this.chFileName = new System.Windows.Forms.ColumnHeader();
        this.chFileVer = new System.Windows.Forms.ColumnHeader();
        this.chFilePath = new System.Windows.Forms.ColumnHeader();
        this.imageListAssyL = new System.Windows.Forms.ImageList(this.components);
        this.buttonAdd = new System.Windows.Forms.Button();
        this.buttonRemove = new System.Windows.Forms.Button();
        this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
        this.buttonClose = new System.Windows.Forms.Button();
        this.labelListView = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // assemblyList
        // 
        this.assemblyList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.assemblyList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chFileName,
        this.chFileVer,
        this.chFilePath});
        this.assemblyList.HideSelection = false;
        this.assemblyList.Location = new System.Drawing.Point(13, 13);
        this.assemblyList.Name = "assemblyList";
        this.assemblyList.ShowItemToolTips = true;
        this.assemblyList.Size = new System.Drawing.Size(442, 242);
        this.assemblyList.SmallImageList = this.imageListAssyL;
        this.assemblyList.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.assemblyList.TabIndex = 0;
        this.assemblyList.UseCompatibleStateImageBehavior = false;
        this.assemblyList.View = System.Windows.Forms.View.Details;
        this.assemblyList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewAssemblies_ColumnClick);
        // 
        // chFileName
        // 
        this.chFileName.Tag = DotNetBrowser.SortType.StringSort;
        this.chFileName.Text = "Name";
        this.chFileName.Width = 193;
        // 
        // chFileVer
        // 
        this.chFileVer.Tag = DotNetBrowser.SortType.StringSort;
        this.chFileVer.Text = "Version";
        this.chFileVer.Width = 67;
        // 
        // chFilePath
        // 
        this.chFilePath.Tag = DotNetBrowser.SortType.StringSort;
        this.chFilePath.Text = "Path";
        this.chFilePath.Width = 145;
        // 
        // imageListAssyL
        // 
        this.imageListAssyL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListAssyL.ImageStream")));
        this.imageListAssyL.TransparentColor = System.Drawing.Color.Magenta;
        this.imageListAssyL.Images.SetKeyName(0, "GreenDot.ico");
        this.imageListAssyL.Images.SetKeyName(1, "RedDot.ico");
        // 
        // buttonAdd
        // 
        this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.buttonAdd.Location = new System.Drawing.Point(13, 281);
        this.buttonAdd.Name = "buttonAdd";
        this.buttonAdd.Size = new System.Drawing.Size(75, 23);
        this.buttonAdd.TabIndex = 1;
        this.buttonAdd.Text = "Add...";
        this.buttonAdd.UseVisualStyleBackColor = true;
        this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
        // 
        // buttonRemove
        // 
        this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.buttonRemove.Location = new System.Drawing.Point(94, 281);
        this.buttonRemove.Name = "buttonRemove";
        this.buttonRemove.Size = new System.Drawing.Size(75, 23);
        this.buttonRemove.TabIndex = 2;
        this.buttonRemove.Text = "Remove";
        this.buttonRemove.UseVisualStyleBackColor = true;
        this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
        // 
        // openFileDialog
        // 
        this.openFileDialog.Filter = "Assembly (*.dll)|*.dll";
        this.openFileDialog.Multiselect = true;
        this.openFileDialog.Title = "Add user assemblies";
        // 
        // buttonClose
        // 
        this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonClose.Location = new System.Drawing.Point(380, 281);
        this.buttonClose.Name = "buttonClose";
        this.buttonClose.Size = new System.Drawing.Size(75, 23);
        this.buttonClose.TabIndex = 3;
        this.buttonClose.Text = "Close";
        this.buttonClose.UseVisualStyleBackColor = true;
        this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
        // 
        // labelListView
        // 
        this.labelListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.labelListView.AutoSize = true;
        this.labelListView.Location = new System.Drawing.Point(13, 262);
        this.labelListView.Name = "labelListView";
        this.labelListView.Size = new System.Drawing.Size(432, 13);
        this.labelListView.TabIndex = 4;
        this.labelListView.Text = "Assemblies will be registered with AppDomain.CurrentDomain.AssemblyResolve Event";
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.buttonClose;
        this.ClientSize = new System.Drawing.Size(467, 314);
        this.Controls.Add(this.labelListView);
        this.Controls.Add(this.buttonClose);
        this.Controls.Add(this.buttonRemove);
        this.Controls.Add(this.buttonAdd);
        this.Controls.Add(this.assemblyList);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(269, 177);
        this.Name = "UserAssembliesForm";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.Text = "User Assemblies";
        this.Load += new System.EventHandler(this.MainForm_Load);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler((sender, hlpevent) => MainForm_HelpRequested(sender, hlpevent));
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ListView assemblyList;
    private System.Windows.Forms.Button buttonAdd;
    private System.Windows.Forms.Button buttonRemove;
    private System.Windows.Forms.ImageList imageListAssyL;
    private System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.Label labelListView;
    private System.Windows.Forms.ColumnHeader chFileName;
    private System.Windows.Forms.ColumnHeader chFileVer;
    private System.Windows.Forms.ColumnHeader chFilePath;
}
