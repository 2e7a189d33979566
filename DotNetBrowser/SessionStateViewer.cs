/*
 * Shows one state-server item across three tabs: an info panel, an interpretation page filled by
 * either an object tree or a read-only text box, and a hex dump. ShowItem first clears the
 * previous object, bytes and hex viewer, then reads the stored bytes through DataAccessor. It
 * decodes them with ReadSessionItems for session keys and with BinaryFormatter otherwise. If
 * decoding fails, it falls back to ExtractSerializedText or an error message, and the raw bytes
 * still reach the hex viewer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;
using Sydavan.Client;
using DotNetBrowser;

public sealed class SessionStateViewer : ItemPanelBase {
    private ByteViewer byteViewer;
    private CacheItem item;
    private byte[] data;
    private object deserialized;
    private IContainer components;
    private TabControl tabControl;
    private TabPage actionsPage;
    private TabPage interpretationPage;
    private TabPage hexDumpPage;
    private ImageList tabImages;
    private TextBox contentsBox;
    private ObjectTreeListControl inspector;
    private ObjectInfoPanel infoPanel;

    public SessionStateViewer() {
        InitializeComponent();
    }

    /// <summary>
    /// The cast requires a CacheItem, so any other IStateItem throws InvalidCastException.
    /// </summary>
    public override void ShowItem(IStateItem stateItem) {
        this.item = (CacheItem) stateItem;
        this.deserialized = null;
        this.data = null;
        this.ResetHexViewer();
        this.infoPanel.LoadItem(this.item);

        // Both this check and the LocalServiceUnavailableException below show the same message and
        // return before the hex viewer gets any bytes.
        if (!DisplayOptions.CheckAvailability(true)) {
            contentsBox.Text = ResourceStrings.Lookup(1170717494);
            this.inspector.Visible = false;
            this.contentsBox.Visible = true;
            return;
        }
        try {
            DataAccessor dataAccessor = DataAccessor.CreateDataAccessor(item.GetKey(), false);
            ReadResult readResult = dataAccessor.Read(ReadOptions.IndicateRepairMode);
            if (readResult.Status == StateServerResult.ObjectNotFound) {
                // Both image indexes are set to 4, so the item shows the same image whether it is
                // selected or not.
                this.item.ImageIndex = this.item.SelectedImageIndex = 4;
                this.contentsBox.Text = ResourceStrings.Lookup(1170717676);
                this.inspector.Visible = false;
                this.contentsBox.Visible = true;
                return;
            }
            this.data = readResult.Bytes;
        } catch (LocalServiceUnavailableException) {
            this.contentsBox.Text = ResourceStrings.Lookup(1170717494);
            this.inspector.Visible = false;
            this.contentsBox.Visible = true;
            return;
        }

        try {
            MemoryStream memoryStream = new MemoryStream(this.data);
            // For session keys the status is set before decoding, so a failure lets the catch
            // below overwrite it. For other keys it is set only after Deserialize succeeds.
            if (this.item.GetKey().IsSessionKey) {
                this.infoPanel.statusValue.Text = ResourceStrings.Lookup(1170717293);
                this.deserialized = this.ReadSessionItems(memoryStream);
            } else {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                this.deserialized = binaryFormatter.Deserialize(memoryStream);
                this.infoPanel.statusValue.Text = ResourceStrings.Lookup(1170717255);
            }
            this.inspector.ShowObject(this.deserialized, this.item.Text);
            this.inspector.Visible = true;
            this.inspector.BringToFront();
            this.contentsBox.Visible = false;
        } catch (Exception ex) {
            this.inspector.ShowObject(null, this.item.Text);
            this.contentsBox.Visible = true;
            this.contentsBox.BringToFront();
            this.inspector.Visible = false;
            string recoveredText = null;
            if (this.data != null)
                recoveredText = this.ExtractSerializedText(this.data);
            if (recoveredText != null) {
                this.contentsBox.Text = recoveredText;
                this.infoPanel.statusValue.Text = ResourceStrings.Lookup(1170717260);
            } else {
                if (Program.IsDebugMode())
                    this.contentsBox.Text = ResourceStrings.Lookup(1170717233) + ex.ToString();
                else
                    this.contentsBox.Text = ResourceStrings.Lookup(1170717190) + ex.Message;
                this.infoPanel.statusValue.Text = ResourceStrings.Lookup(1170717420);
            }
            // A particular phrase in the message appends extra text and replaces the status set
            // just above.
            if (ex.Message.Contains(ResourceStrings.Lookup(1170717406))) {
                contentsBox.Text += ResourceStrings.Lookup(1170717360);
                this.infoPanel.statusValue.Text = ResourceStrings.Lookup(1170717255);
            }
        }
        this.byteViewer.SetBytes(this.data);
        this.byteViewer.SetDisplayMode(DisplayMode.Hexdump);
    }

    /// <summary>
    /// Disposing and recreating the viewer means no bytes from the previous item remain on the hex
    /// page.
    /// </summary>
    public void ResetHexViewer() {
        if (this.byteViewer != null) {
            this.hexDumpPage.Controls.Remove(this.byteViewer);
            this.byteViewer.Dispose();
            this.byteViewer = null;
        }
        this.byteViewer = new ByteViewer();
        this.hexDumpPage.Controls.Add(this.byteViewer);
        this.byteViewer.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// The clicked link's Tag must hold a StateServerKey, and if the host form cannot select that
    /// key, an information box is shown instead.
    /// </summary>
    private void OnKeyLinkClicked(object sender, LinkLabelLinkClickedEventArgs args) {
        HostForm hostForm = this.ParentForm as HostForm;
        if (hostForm.SelectObject((StateServerKey) ((LinkLabel) sender).Tag)) {
            return;
        }
        MessageBox.Show(Strings.GetString7(), Strings.GetString5(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Reads a skipped Int32, two presence flags, the item collection if flagged, and static
    /// objects (read and discarded) if flagged, then a terminating byte that must be 255. The catch
    /// rewraps every failure, including the terminator check, so callers only see the second
    /// message.
    /// </summary>
    private SessionStateItemCollection ReadSessionItems(MemoryStream ms) {
        try {
            BinaryReader binaryReader = new BinaryReader(ms);
            binaryReader.ReadInt32();
            bool hasItems = binaryReader.ReadBoolean();
            bool hasStaticObjects = binaryReader.ReadBoolean();
            SessionStateItemCollection stateItemCollection;
            if (hasItems)
                stateItemCollection = SessionStateItemCollection.Deserialize(binaryReader);
            else
                stateItemCollection = new SessionStateItemCollection();
            if (hasStaticObjects)
                HttpStaticObjectsCollection.Deserialize(binaryReader);
            if (binaryReader.ReadByte() != 255)
                throw new ApplicationException(ResourceStrings.Lookup(1170717974));
            return stateItemCollection;
        } catch {
            throw new ApplicationException(ResourceStrings.Lookup(1170718188));
        }
    }

    /// <summary>
    /// Index 1 is the interpretation page, and the selection is copied only while the inspector is
    /// the visible control.
    /// </summary>
    public override void OnTabChanged() {
        switch (this.tabControl.SelectedIndex) {
            case 1:
                if (this.inspector.Visible)
                    this.inspector.CopySelection();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns null unless the buffer is longer than two bytes and starts with a fixed two-byte
    /// signature. It then scans from index 0 for a marker byte. Two markers are followed by a
    /// big-endian 16-bit length, so 00 05 reads the next five bytes as ASCII and adds a label for
    /// that marker. The third marker returns fixed text. No marker gives other fixed text, and a
    /// length that runs past the end is caught and gives null.
    /// </summary>
    private string ExtractSerializedText(byte[] bytes) {
        try {
            if (bytes.Length > 2 && bytes[0] == 172 && bytes[1] == 237) {
                int index = 0;
                for (; index < bytes.Length; ++index) {
                    if (bytes[index] == 114 || bytes[index] == 116) {
                        int length = bytes[index + 1] * 256 + bytes[index + 2];
                        byte[] textBytes = new byte[length];
                        Array.Copy(bytes, index + 3, textBytes, 0, length);
                        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                        string str = asciiEncoding.GetString(textBytes);
                        return (bytes[index] == 114 ? ResourceStrings.Lookup(1170718102) : ResourceStrings.Lookup(1170718130)) + str;
                    }
                    if (bytes[index] == 117) {
                        return ResourceStrings.Lookup(1170717814);
                    }
                }
                return ResourceStrings.Lookup(1170717796);
            }
        } catch {
        }
        return null;
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The inspector and the text box both fill the interpretation page, and ShowItem toggles which
    /// one is visible.
    /// </summary>
    private void InitializeComponent() {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof (SessionStateViewer));
        this.tabControl = new TabControl();
        this.actionsPage = new TabPage();
        this.interpretationPage = new TabPage();
        this.inspector = new ObjectTreeListControl();
        this.contentsBox = new TextBox();
        this.hexDumpPage = new TabPage();
        this.tabImages = new ImageList(this.components);
        this.infoPanel = new ObjectInfoPanel();
        this.tabControl.SuspendLayout();
        this.actionsPage.SuspendLayout();
        this.interpretationPage.SuspendLayout();
        this.SuspendLayout();
        this.tabControl.Controls.Add(this.actionsPage);
        this.tabControl.Controls.Add(this.interpretationPage);
        this.tabControl.Controls.Add(this.hexDumpPage);
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.ImageList = this.tabImages;
        this.tabControl.Location = new Point(0, 0);
        this.tabControl.Name = ResourceStrings.Lookup(1170717786);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new Size(459, 445);
        this.tabControl.TabIndex = 0;
        this.actionsPage.Controls.Add(this.infoPanel);
        this.actionsPage.ImageIndex = 0;
        this.actionsPage.Location = new Point(4, 23);
        this.actionsPage.Name = ResourceStrings.Lookup(1170717773);
        this.actionsPage.Padding = new Padding(3);
        this.actionsPage.Size = new Size(451, 418);
        this.actionsPage.TabIndex = 0;
        this.actionsPage.Text = ResourceStrings.Lookup(1170717755);
        this.actionsPage.UseVisualStyleBackColor = true;
        this.interpretationPage.Controls.Add(this.inspector);
        this.interpretationPage.Controls.Add(this.contentsBox);
        this.interpretationPage.ImageIndex = 1;
        this.interpretationPage.Location = new Point(4, 23);
        this.interpretationPage.Name = ResourceStrings.Lookup(1170717739);
        this.interpretationPage.Padding = new Padding(3);
        this.interpretationPage.Size = new Size(451, 418);
        this.interpretationPage.TabIndex = 1;
        this.interpretationPage.Text = ResourceStrings.Lookup(1170717722);
        this.interpretationPage.UseVisualStyleBackColor = true;
        this.inspector.Dock = DockStyle.Fill;
        this.inspector.Location = new Point(3, 3);
        this.inspector.Name = ResourceStrings.Lookup(1170717704);
        this.inspector.Size = new Size(445, 412);
        this.inspector.TabIndex = 2;
        this.contentsBox.Dock = DockStyle.Fill;
        this.contentsBox.Location = new Point(3, 3);
        this.contentsBox.Multiline = true;
        this.contentsBox.Name = ResourceStrings.Lookup(1170717925);
        this.contentsBox.ReadOnly = true;
        this.contentsBox.Size = new Size(445, 412);
        this.contentsBox.TabIndex = 1;
        this.hexDumpPage.ImageIndex = 2;
        this.hexDumpPage.Location = new Point(4, 23);
        this.hexDumpPage.Name = ResourceStrings.Lookup(1170717910);
        this.hexDumpPage.Padding = new Padding(3);
        this.hexDumpPage.Size = new Size(451, 418);
        this.hexDumpPage.TabIndex = 2;
        this.hexDumpPage.Text = ResourceStrings.Lookup(1170717894);
        this.hexDumpPage.UseVisualStyleBackColor = true;
        this.tabImages.ImageStream = (ImageListStreamer) resources.GetObject(ResourceStrings.Lookup(1170717879));
        this.tabImages.TransparentColor = Color.Magenta;
        this.tabImages.Images.SetKeyName(0, ResourceStrings.Lookup(1170717847));
        this.tabImages.Images.SetKeyName(1, ResourceStrings.Lookup(1170717839));
        this.tabImages.Images.SetKeyName(2, ResourceStrings.Lookup(1170718591));
        this.infoPanel.BackColor = Color.Transparent;
        this.infoPanel.Dock = DockStyle.Fill;
        this.infoPanel.Location = new Point(3, 3);
        this.infoPanel.Name = ResourceStrings.Lookup(1170718574);
        this.infoPanel.Size = new Size(445, 412);
        this.infoPanel.TabIndex = 0;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tabControl);
        this.Name = ResourceStrings.Lookup(1170718552);
        this.Size = new Size(459, 445);
        this.Load += (sender, args) => {
            this.infoPanel.BorderStyle = BorderStyle.None;
            this.infoPanel.BackColor = Color.Transparent;
        };
        this.tabControl.ResumeLayout(false);
        this.actionsPage.ResumeLayout(false);
        this.interpretationPage.ResumeLayout(false);
        this.interpretationPage.PerformLayout();
        this.ResumeLayout(false);
    }
}
