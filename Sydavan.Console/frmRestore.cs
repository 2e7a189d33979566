/*
 * Collects restore options in a fixed dialog and hands them to BackupRestore.Restore. Each radio
 * button's CheckedChanged handler enables the text box that belongs to it. The key filter limits
 * what can be typed as a backup ID. On Start, the form checks that the selected field is filled
 * in, turns unselected options into null, and calls Restore. It closes with OK on success and
 * stays open showing the error otherwise.
 */
using System;
using System.Windows.Forms;

using Sydavan.ClientMgt;

namespace Sydavan.Console
{
	public class frmRestore : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnStartRestore;
		private System.Windows.Forms.TextBox txtBackupId;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtCustomPath;
		private System.Windows.Forms.RadioButton rbCustomLocation;
		private System.Windows.Forms.RadioButton rbDefaultLocation;
		private System.Windows.Forms.CheckBox chkOverwrite;
		private System.Windows.Forms.RadioButton rbRestoreAll;
		private System.Windows.Forms.RadioButton rbRestoreId;
		private BackupRestore _backrest;

		public frmRestore(BackupRestore backrest)
		{
			// The only use of backrest is in the Start handler, so rejecting null here stops the
			// click from failing later.
			if ( null == backrest )
				throw new ArgumentNullException();

			_backrest = backrest;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRestore));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnStartRestore = new System.Windows.Forms.Button();
			this.txtBackupId = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtCustomPath = new System.Windows.Forms.TextBox();
			this.rbCustomLocation = new System.Windows.Forms.RadioButton();
			this.rbDefaultLocation = new System.Windows.Forms.RadioButton();
			this.chkOverwrite = new System.Windows.Forms.CheckBox();
			this.rbRestoreAll = new System.Windows.Forms.RadioButton();
			this.rbRestoreId = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(217, 215);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// btnStartRestore
			//
			this.btnStartRestore.Location = new System.Drawing.Point(298, 215);
			this.btnStartRestore.Name = "btnStartRestore";
			this.btnStartRestore.Size = new System.Drawing.Size(75, 23);
			this.btnStartRestore.TabIndex = 6;
			this.btnStartRestore.Text = "&Start";
			this.btnStartRestore.UseVisualStyleBackColor = true;
			this.btnStartRestore.Click += new System.EventHandler(this.btnStartRestore_Click);
			//
			// txtBackupId
			//
			this.txtBackupId.Location = new System.Drawing.Point(157, 38);
			this.txtBackupId.MaxLength = 127;
			this.txtBackupId.Name = "txtBackupId";
			this.txtBackupId.Size = new System.Drawing.Size(199, 20);
			this.txtBackupId.TabIndex = 2;
			this.txtBackupId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBackupId_KeyPress);
			//
			// groupBox1
			//
			this.groupBox1.Controls.Add(this.txtCustomPath);
			this.groupBox1.Controls.Add(this.rbCustomLocation);
			this.groupBox1.Controls.Add(this.rbDefaultLocation);
			this.groupBox1.Location = new System.Drawing.Point(16, 72);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(357, 91);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Backup Path ";
			//
			// txtCustomPath
			//
			this.txtCustomPath.Enabled = false;
			this.txtCustomPath.Location = new System.Drawing.Point(73, 54);
			this.txtCustomPath.Name = "txtCustomPath";
			this.txtCustomPath.Size = new System.Drawing.Size(267, 20);
			this.txtCustomPath.TabIndex = 2;
			this.txtCustomPath.Text = "backup";
			//
			// rbCustomLocation
			//
			this.rbCustomLocation.AutoSize = true;
			this.rbCustomLocation.Location = new System.Drawing.Point(16, 54);
			this.rbCustomLocation.Name = "rbCustomLocation";
			this.rbCustomLocation.Size = new System.Drawing.Size(50, 17);
			this.rbCustomLocation.TabIndex = 1;
			this.rbCustomLocation.Text = "&Path:";
			this.rbCustomLocation.UseVisualStyleBackColor = true;
			this.rbCustomLocation.CheckedChanged += new System.EventHandler(this.rbCustomLocation_CheckedChanged);
			//
			// rbDefaultLocation
			//
			this.rbDefaultLocation.AutoSize = true;
			this.rbDefaultLocation.Checked = true;
			this.rbDefaultLocation.Location = new System.Drawing.Point(16, 28);
			this.rbDefaultLocation.Name = "rbDefaultLocation";
			this.rbDefaultLocation.Size = new System.Drawing.Size(84, 17);
			this.rbDefaultLocation.TabIndex = 0;
			this.rbDefaultLocation.TabStop = true;
			this.rbDefaultLocation.Text = "&Default Path";
			this.rbDefaultLocation.UseVisualStyleBackColor = true;
			//
			// chkOverwrite
			//
			this.chkOverwrite.AutoSize = true;
			this.chkOverwrite.Location = new System.Drawing.Point(32, 182);
			this.chkOverwrite.Name = "chkOverwrite";
			this.chkOverwrite.Size = new System.Drawing.Size(149, 17);
			this.chkOverwrite.TabIndex = 4;
			this.chkOverwrite.Text = "&Overwrite Existing Objects";
			this.chkOverwrite.UseVisualStyleBackColor = true;
			//
			// rbRestoreAll
			//
			this.rbRestoreAll.AutoSize = true;
			this.rbRestoreAll.Location = new System.Drawing.Point(32, 12);
			this.rbRestoreAll.Name = "rbRestoreAll";
			this.rbRestoreAll.Size = new System.Drawing.Size(176, 17);
			this.rbRestoreAll.TabIndex = 0;
			this.rbRestoreAll.Text = "Restore &All Files in Backup Path";
			this.rbRestoreAll.UseVisualStyleBackColor = true;
			//
			// rbRestoreId
			//
			this.rbRestoreId.AutoSize = true;
			this.rbRestoreId.Checked = true;
			this.rbRestoreId.Location = new System.Drawing.Point(32, 39);
			this.rbRestoreId.Name = "rbRestoreId";
			this.rbRestoreId.Size = new System.Drawing.Size(119, 17);
			this.rbRestoreId.TabIndex = 1;
			this.rbRestoreId.TabStop = true;
			this.rbRestoreId.Text = "&Restore Backup ID:";
			this.rbRestoreId.UseVisualStyleBackColor = true;
			this.rbRestoreId.CheckedChanged += new System.EventHandler(this.rbRestoreId_CheckedChanged);
			//
			// frmRestore
			//
			this.AcceptButton = this.btnStartRestore;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(390, 252);
			this.Controls.Add(this.rbRestoreId);
			this.Controls.Add(this.rbRestoreAll);
			this.Controls.Add(this.chkOverwrite);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txtBackupId);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnStartRestore);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmRestore";
			this.ShowInTaskbar = false;
			this.Text = "Restore";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}	
		#endregion

		#region Events
		private void rbCustomLocation_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtCustomPath.Enabled = this.rbCustomLocation.Checked;
		}

		private void txtBackupId_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Lets through ASCII digits, letters, hyphen and control characters such as Backspace;
			// any other key is dropped by marking it handled.
			if('0' <= e.KeyChar && e.KeyChar <= '9' ||
				'A' <= e.KeyChar && e.KeyChar <= 'Z' ||
				'a' <= e.KeyChar && e.KeyChar <= 'z' ||
				'-' == e.KeyChar ||
				Char.IsControl(e.KeyChar))
			{
				e.Handled = false;
			}
			else
				e.Handled = true;
		}

		private void btnStartRestore_Click(object sender, System.EventArgs e)
		{
			// Only the selected option's field is checked, so with Restore All selected an empty
			// ID is accepted.
			if ( this.rbRestoreId.Checked && this.txtBackupId.Text.Trim().Length == 0 )
			{
				MessageBox.Show(
					StringResources.ERR_NO_RESTORE_ID,
					"Restore",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				this.txtBackupId.Focus();
				return;
			}

			if ( this.rbCustomLocation.Checked && this.txtCustomPath.Text.Trim().Length == 0 )
			{
				MessageBox.Show(
					StringResources.ERR_NO_BACKUP_PATH,
					"Restore",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				this.txtCustomPath.Focus();
				return;
			}

			try
			{
				// A path is sent only when Path is selected, and an ID only when Restore All
				// isn't; otherwise null is passed.
				string backupPath = null;
				if ( !this.rbDefaultLocation.Checked )
					backupPath = this.txtCustomPath.Text.Trim();

				string backupId = null;
				if ( !this.rbRestoreAll.Checked )
					backupId = this.txtBackupId.Text.Trim();

				this._backrest.Restore(
					backupPath,
					backupId,
					this.chkOverwrite.Checked);
				// Reached only if Restore returns without throwing; a failure leaves the dialog
				// open for another try.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch(Exception ex)
			{
				MessageBox.Show(
					ex.Message,
					"Restore",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
			}
		}

		private void rbRestoreId_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtBackupId.Enabled = this.rbRestoreId.Checked;
		}
		#endregion
	}
}
