/*
 * Modal dialog that gathers a backup ID, a destination path, the cache names to back up and an
 * optional maximum file size, then passes them to the BackupRestore object given to the
 * constructor. The constructor stores that object and the list of names. Load fills the name combo
 * box with a "<Default>" entry followed by those names and proposes a timestamp ID, and the
 * radio-button handlers enable only the input that belongs to the selected option.
 * btnStartBackup_Click turns the control values into arguments, using null or 0 for the default
 * choices, and calls Backup; the dialog closes with OK only when that call returns without an
 * exception.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.Security.Cryptography;

using Sydavan.ClientMgt;
using Sydavan.Client;
using Sydavan.FaultTolerance;
using Sydavan.ConfigTool;

namespace Sydavan.Console
{
	/// <summary>
	/// Prompts user for backup ID and backup options, and performs a backup.
	/// </summary>
	public class frmBackup : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button btnStartBackup;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbDefaultLocation;
		private System.Windows.Forms.RadioButton rbCustomLocation;
		private System.Windows.Forms.TextBox txtCustomPath;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbSpecificApp;
		private System.Windows.Forms.RadioButton rbAllApps;
		private System.Windows.Forms.ComboBox cbAppName;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.NumericUpDown spinMaxFileSize;
		private System.Windows.Forms.RadioButton rbMaxSize;
		private System.Windows.Forms.RadioButton rbNoMaxSize;
		private System.Windows.Forms.Label lblBackupId;
		private System.Windows.Forms.TextBox txtBackupId;
		/// <summary>
		/// Set once in the constructor and used only when Start is clicked.
		/// </summary>
		private BackupRestore _backrest;
		/// <summary>
		/// These names follow "&lt;Default&gt;" in cbAppName, so each name's combo index is its
		/// position here plus one.
		/// </summary>
		private StringCollection _appNames;

		/// <summary>
		/// Designer components are released only on explicit disposal, then the base form disposes
		/// its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBackup));
            this.btnStartBackup = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtCustomPath = new System.Windows.Forms.TextBox();
            this.rbCustomLocation = new System.Windows.Forms.RadioButton();
            this.rbDefaultLocation = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbAppName = new System.Windows.Forms.ComboBox();
            this.rbSpecificApp = new System.Windows.Forms.RadioButton();
            this.rbAllApps = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.spinMaxFileSize = new System.Windows.Forms.NumericUpDown();
            this.rbMaxSize = new System.Windows.Forms.RadioButton();
            this.rbNoMaxSize = new System.Windows.Forms.RadioButton();
            this.lblBackupId = new System.Windows.Forms.Label();
            this.txtBackupId = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinMaxFileSize)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStartBackup
            // 
            this.btnStartBackup.Location = new System.Drawing.Point(297, 347);
            this.btnStartBackup.Name = "btnStartBackup";
            this.btnStartBackup.Size = new System.Drawing.Size(75, 23);
            this.btnStartBackup.TabIndex = 6;
            this.btnStartBackup.Text = "&Start";
            this.btnStartBackup.UseVisualStyleBackColor = true;
            this.btnStartBackup.Click += new System.EventHandler(this.btnStartBackup_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(216, 347);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtCustomPath);
            this.groupBox1.Controls.Add(this.rbCustomLocation);
            this.groupBox1.Controls.Add(this.rbDefaultLocation);
            this.groupBox1.Location = new System.Drawing.Point(15, 52);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(357, 91);
            this.groupBox1.TabIndex = 2;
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
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbAppName);
            this.groupBox2.Controls.Add(this.rbSpecificApp);
            this.groupBox2.Controls.Add(this.rbAllApps);
            this.groupBox2.Location = new System.Drawing.Point(15, 149);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(357, 91);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Cache Names ";
            // 
            // cbAppName
            // 
            this.cbAppName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAppName.Enabled = false;
            this.cbAppName.FormattingEnabled = true;
            this.cbAppName.Location = new System.Drawing.Point(193, 54);
            this.cbAppName.Name = "cbAppName";
            this.cbAppName.Size = new System.Drawing.Size(147, 21);
            this.cbAppName.TabIndex = 2;
            // 
            // rbSpecificApp
            // 
            this.rbSpecificApp.AutoSize = true;
            this.rbSpecificApp.Location = new System.Drawing.Point(16, 54);
            this.rbSpecificApp.Name = "rbSpecificApp";
            this.rbSpecificApp.Size = new System.Drawing.Size(171, 17);
            this.rbSpecificApp.TabIndex = 1;
            this.rbSpecificApp.Text = "Backup Sp&ecific Cache Name:";
            this.rbSpecificApp.UseVisualStyleBackColor = true;
            this.rbSpecificApp.CheckedChanged += new System.EventHandler(this.rbSpecificApp_CheckedChanged);
            // 
            // rbAllApps
            // 
            this.rbAllApps.AutoSize = true;
            this.rbAllApps.Checked = true;
            this.rbAllApps.Location = new System.Drawing.Point(16, 28);
            this.rbAllApps.Name = "rbAllApps";
            this.rbAllApps.Size = new System.Drawing.Size(146, 17);
            this.rbAllApps.TabIndex = 0;
            this.rbAllApps.TabStop = true;
            this.rbAllApps.Text = "Backup &All Cache Names";
            this.rbAllApps.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.spinMaxFileSize);
            this.groupBox3.Controls.Add(this.rbMaxSize);
            this.groupBox3.Controls.Add(this.rbNoMaxSize);
            this.groupBox3.Location = new System.Drawing.Point(15, 246);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(357, 91);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Max File Size ";
            // 
            // spinMaxFileSize
            // 
            this.spinMaxFileSize.Enabled = false;
            this.spinMaxFileSize.Location = new System.Drawing.Point(118, 54);
            this.spinMaxFileSize.Maximum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.spinMaxFileSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinMaxFileSize.Name = "spinMaxFileSize";
            this.spinMaxFileSize.Size = new System.Drawing.Size(72, 20);
            this.spinMaxFileSize.TabIndex = 2;
            this.spinMaxFileSize.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // rbMaxSize
            // 
            this.rbMaxSize.AutoSize = true;
            this.rbMaxSize.Location = new System.Drawing.Point(16, 54);
            this.rbMaxSize.Name = "rbMaxSize";
            this.rbMaxSize.Size = new System.Drawing.Size(96, 17);
            this.rbMaxSize.TabIndex = 1;
            this.rbMaxSize.Text = "&Max Size (MB):";
            this.rbMaxSize.UseVisualStyleBackColor = true;
            this.rbMaxSize.CheckedChanged += new System.EventHandler(this.rbMaxSize_CheckedChanged);
            // 
            // rbNoMaxSize
            // 
            this.rbNoMaxSize.AutoSize = true;
            this.rbNoMaxSize.Checked = true;
            this.rbNoMaxSize.Location = new System.Drawing.Point(16, 28);
            this.rbNoMaxSize.Name = "rbNoMaxSize";
            this.rbNoMaxSize.Size = new System.Drawing.Size(85, 17);
            this.rbNoMaxSize.TabIndex = 0;
            this.rbNoMaxSize.TabStop = true;
            this.rbNoMaxSize.Text = "&No Max Size";
            this.rbNoMaxSize.UseVisualStyleBackColor = true;
            // 
            // lblBackupId
            // 
            this.lblBackupId.AutoSize = true;
            this.lblBackupId.Location = new System.Drawing.Point(20, 22);
            this.lblBackupId.Name = "lblBackupId";
            this.lblBackupId.Size = new System.Drawing.Size(61, 13);
            this.lblBackupId.TabIndex = 0;
            this.lblBackupId.Text = "&Backup ID:";
            // 
            // txtBackupId
            // 
            this.txtBackupId.Location = new System.Drawing.Point(88, 19);
            this.txtBackupId.MaxLength = 127;
            this.txtBackupId.Name = "txtBackupId";
            this.txtBackupId.Size = new System.Drawing.Size(267, 20);
            this.txtBackupId.TabIndex = 1;
            this.txtBackupId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBackupId_KeyPress);
            // 
            // frmBackup
            // 
            this.AcceptButton = this.btnStartBackup;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(390, 382);
            this.Controls.Add(this.txtBackupId);
            this.Controls.Add(this.lblBackupId);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStartBackup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBackup";
            this.ShowInTaskbar = false;
            this.Text = "Backup";
            this.Load += new System.EventHandler(this.frmBackup_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinMaxFileSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		//
		// frmBackup constructor
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/constructor[not(@name)]/*'/>
		public frmBackup(BackupRestore backrest, StringCollection appNames)
		{
            // Both arguments are checked before InitializeComponent, so a bad call fails before
            // any control is created.
            if (backrest == null)
                throw new ArgumentNullException("backrest");
            if (appNames == null)
                throw new ArgumentNullException("appNames");
			_backrest = backrest;
			_appNames = appNames;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		//
		// frmBackup_Load
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="frmBackup_Load"]/*'/>
		private void frmBackup_Load(object sender, System.EventArgs e)
		{
			//
			// Add the "default" backup option to the combo-box of backup options
			//
			cbAppName.Items.Add("<Default>");
			// Index 0 stays the "<Default>" entry added above; btnStartBackup_Click relies on that
			// position to choose the Default type.
			foreach (String appName in _appNames)
				cbAppName.Items.Add(appName);
			// The yyyyMMdd-HHmm format yields only digits and a hyphen, which txtBackupId_KeyPress
			// also allows; SelectAll lets the first keystroke replace the proposal.
			txtBackupId.Text = DateTime.Now.ToString("yyyyMMdd-HHmm");
			txtBackupId.SelectAll();
		}

		//
		// rbCustomLocation_CheckedChanged
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="rbCustomLocation_CheckedChanged"]/*'/>
		private void rbCustomLocation_CheckedChanged(object sender, System.EventArgs e)
		{
			//
			// Enable custom path text-box if custom path radio button is selected
			//
			txtCustomPath.Enabled = rbCustomLocation.Checked;
		}

		//
		// btnStartBackup_Click
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="btnStartBackup_Click"]/*'/>
		private void btnStartBackup_Click(object sender, System.EventArgs e)
		{
			// This check runs before the try block, so an empty custom path shows its own message
			// and returns focus to the box without calling Backup.
			if (rbCustomLocation.Checked
				&& txtCustomPath.Text.Trim().Length == 0)
			{
				MessageBox.Show(StringResources.ERR_NO_BACKUP_PATH, "Backup", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				txtCustomPath.Focus();
				return;
			}

			// An empty ID and the default location are sent as null, and No Max Size as 0; a
			// chosen size is in megabytes and is converted to bytes, so 100 becomes 100 * 1024 *
			// 1024 = 104857600.
			try
			{
				//
				// Get backup ID
				//
				string backupId =
					(txtBackupId.Text.Trim().Length == 0) ?
					null : txtBackupId.Text.Trim();

				//
				// Get backup path
				//
				string backupPath =
					rbDefaultLocation.Checked ?
					null : txtCustomPath.Text.Trim();

				//
				// Get maximum backup-file size
				//
				UInt64 maxSize =
					rbNoMaxSize.Checked ?
					0 : (UInt64)spinMaxFileSize.Value * 1024 * 1024;

				//
				// Get backup option and backup app name
				//
				BackRestAppIdType appIdType;
				string appName = null;
				// All Cache Names takes precedence over whatever the combo shows; otherwise index
				// 0 means the Default type with no name, and any other entry is sent by its
				// displayed text.
				if (rbAllApps.Checked)
				{
					appIdType = BackRestAppIdType.AllComputing;
				}
				else if (cbAppName.SelectedIndex == 0)
				{
					appIdType = BackRestAppIdType.Default;
				}
				else
				{
					appIdType = BackRestAppIdType.Specific;
					appName = cbAppName.Text;
				}

				//
				// Backup the application
				//
				_backrest.Backup(backupPath, backupId, appIdType, appName, maxSize);

				// OK is set and the form closed only after Backup returns; an exception from
				// Backup or from the conversions above goes to the catch and leaves the dialog
				// open.
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				// The exception text is shown so the user can change the inputs and press Start
				// again.
				MessageBox.Show(ex.Message, "Backup", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		//
		// rbSpecificApp_CheckedChanged
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="rbSpecificApp_CheckedChanged"]/*'/>
		private void rbSpecificApp_CheckedChanged(object sender, System.EventArgs e)
		{
			// When the combo is enabled with nothing chosen, index 0 selects "<Default>", so Start
			// does not read an empty selection the first time the option is picked.
			cbAppName.Enabled = rbSpecificApp.Checked;
			if (cbAppName.Enabled && cbAppName.Text == String.Empty)
				cbAppName.SelectedIndex = 0;
		}

		//
		// rbMaxSize_CheckedChanged
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="rbMaxSize_CheckedChanged"]/*'/>
		private void rbMaxSize_CheckedChanged(object sender, System.EventArgs e)
		{
			// The spin box counts only when Max Size is chosen; InitializeComponent limits it to 1
			// through 4096 MB.
			spinMaxFileSize.Enabled = rbMaxSize.Checked;
		}

		//
		// txtBackupId_KeyPress
		//
		/// <include file='doc/InternalDoc.xml' path='doc/classes/class[@name="frmBackup"]/method[@name="txtBackupId_KeyPress"]/*'/>
		private void txtBackupId_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Accepts ASCII digits, letters and the hyphen, plus control characters so that
			// Backspace still works; setting Handled to true drops any other typed character, such
			// as a space or an underscore.
			if (('0' <= e.KeyChar && e.KeyChar <= '9')
				|| ('A' <= e.KeyChar && e.KeyChar <= 'Z')
				|| ('a' <= e.KeyChar && e.KeyChar <= 'z')
				|| (e.KeyChar == '-')
				|| (char.IsControl(e.KeyChar)))
				e.Handled = false;
			else
				e.Handled = true;
		}
	}
}
