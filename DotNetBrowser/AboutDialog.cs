using DotNetBrowser;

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
