/*
 * Builds a fixed tool window with no control box that stacks a label, a progress bar and a Cancel
 * button in one column. Callers move the bar with SetProgress and read it back with GetProgress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DotNetBrowser;

public sealed class ProgressDialog : Form {
    private IContainer components;
    private ProgressBar progressBar;
    private Label fileLabel;
    private Button cancelButton;
    private TableLayoutPanel layoutPanel;

    public ProgressDialog(string caption, string text) {
        InitializeComponent();
        this.Text = caption;
        this.fileLabel.Text = text;
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.progressBar = new ProgressBar();
        this.fileLabel = new Label();
        this.cancelButton = new Button();
        this.layoutPanel = new TableLayoutPanel();
        this.layoutPanel.SuspendLayout();
        this.SuspendLayout();

        this.progressBar.Dock = DockStyle.Fill;
        this.progressBar.Location = new Point(3, 33);
        this.progressBar.Name = ResourceStrings.Lookup(1170714367);
        this.progressBar.Size = new Size(324, 23);
        this.progressBar.TabIndex = 0;
        this.fileLabel.Anchor = AnchorStyles.Left;
        this.fileLabel.AutoSize = true;
        this.fileLabel.Location = new Point(3, 8);
        this.fileLabel.Name = ResourceStrings.Lookup(1170714349);
        this.fileLabel.Size = new Size(102, 13);
        this.fileLabel.TabIndex = 1;
        this.fileLabel.Text = ResourceStrings.Lookup(1170714328);
        this.fileLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.cancelButton.Anchor = AnchorStyles.Right;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(252, 70);
        this.cancelButton.Name = ResourceStrings.Lookup(1170716249);
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.TabIndex = 2;
        this.cancelButton.Text = ResourceStrings.Lookup(1170714302);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.layoutPanel.AutoSize = true;
        this.layoutPanel.ColumnCount = 1;
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.layoutPanel.Controls.Add(this.progressBar, 0, 1);
        this.layoutPanel.Controls.Add(this.fileLabel, 0, 0);
        this.layoutPanel.Controls.Add(this.cancelButton, 0, 2);
        this.layoutPanel.Dock = DockStyle.Fill;
        this.layoutPanel.Location = new Point(0, 0);
        this.layoutPanel.Name = ResourceStrings.Lookup(1170714273);
        this.layoutPanel.RowCount = 3;
        this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
        this.layoutPanel.RowStyles.Add(new RowStyle());
        this.layoutPanel.RowStyles.Add(new RowStyle());
        this.layoutPanel.Size = new Size(330, 104);
        this.layoutPanel.TabIndex = 3;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(330, 104);
        this.ControlBox = false;
        this.Controls.Add(this.layoutPanel);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.Lookup(1170714265);
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = ResourceStrings.Lookup(1170714265);
        this.Load += new EventHandler((sender, args) => {});

        this.layoutPanel.ResumeLayout(false);
        this.layoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    public int GetProgress() {
        return this.progressBar.Value;
    }

    /// <summary>
    /// The bar keeps its default 0 to 100 range, so a value outside it throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetProgress(int value) {
        this.progressBar.Value = value;
    }

}
