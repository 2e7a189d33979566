/*
 * Shows the About dialog. The constructor builds the controls, then fills the labels from
 * StringResources and the assembly version. OK is both the accept and the cancel button, so Enter
 * and Escape each close it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Sydavan.Console
{
	/// <summary>
	/// Help > About: the product name and version, the about text and the copyright warning.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Button btnOK;

		public AboutBox()
		{
			// This must come first: the labels are created here, and setting their Text earlier
			// would throw NullReferenceException.
			InitializeComponent();
			this.Text = "About " + StringResources.MAIN_WINDOW_TITLE;
			// Takes the version of the assembly that contains AboutBox.
			lblProduct.Text = StringResources.MAIN_WINDOW_TITLE + "  Version " + Assembly.GetExecutingAssembly().GetName().Version;
			lblAbout.Text = StringResources.ABOUT_BOX_TEXT;
			lblCopyright.Text = StringResources.COPYRIGHT_PROTECTION_WARNING;
		}

		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblAbout = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(12, 12);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(376, 24);
			this.lblAbout.Location = new System.Drawing.Point(12, 44);
			this.lblAbout.Name = "lblAbout";
			this.lblAbout.Size = new System.Drawing.Size(376, 56);
			this.lblCopyright.Location = new System.Drawing.Point(12, 104);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(376, 40);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(313, 152);
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "OK";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(400, 187);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblAbout);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
