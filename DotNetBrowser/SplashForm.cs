/*
 * Shows a borderless, topmost window centred on screen with a stretched bitmap and no icon,
 * taskbar entry or control box.
 */
using   System.Drawing;
using   System.Windows.Forms;
using   DotNetBrowser;

public sealed class SplashForm : Form {
	private System.ComponentModel.IContainer components;

	public SplashForm() {
		InitializeComponent();
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.SuspendLayout();
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackgroundImage = Strings.GetBitmap18();
		this.BackgroundImageLayout = ImageLayout.Stretch;
		this.ClientSize = new System.Drawing.Size(450, 300);
		this.ControlBox = false;
		this.DoubleBuffered = true;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Session";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Session";
		this.TopMost = true;
		this.ResumeLayout(false);
	}
}
