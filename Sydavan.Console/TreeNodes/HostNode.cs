/*
 * Shows one host as a node in the console's tree view. The constructor subscribes to the host's
 * status-change event, sets the label and picks an icon from the current status. Each later status
 * change runs UpdateStatus again, so the icon follows the host until Dispose removes the handler.
 * The node's detail tab is a HostDetail built on the same host. When the node is selected,
 * RemoveHost tells that tab the host is unavailable before the node leaves the tree.
 */
using System;
using System.Windows.Forms;

using Sydavan.ClientMgt;
using Sydavan.Console.UserControls;

namespace Sydavan.Console.TreeNodes
{
    public class HostNode : ConsoleNode, IDisposable
    {
        /// <summary>
        /// Host this node shows; it is set once in the constructor and read by the icon, title and
        /// tooltip code.
        /// </summary>
        private IHost _host;
        /// <summary>
        /// Guards the handler removal so that repeated Dispose(true) calls unsubscribe only once.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// When true, the local tag is left off the label even for a local host.
        /// </summary>
        private bool _isRemClientMode;

        public HostNode(IHost host, TreeView parent, bool isRemClientMode)
            : base(parent)
        {
            _host = host;
            _isRemClientMode = isRemClientMode;

            // The handler is attached before the first UpdateStatus, so every status change after
            // construction refreshes the icon.
            host.HostStatusChanged += new HostChangedEventHandler(host_HostStatusChanged);

            // The label is the host's string form, plus the local tag only for a local host
            // outside remote client mode; TitleText and ToolTipText both build on this text.
            Text = host.ToString() + (host.IsLocal && !_isRemClientMode ? StringResources.LOCAL_TAG : string.Empty);

            UpdateStatus();
        }

        protected override Sydavan.Console.UserControls.DetailTab CreateDetailTab()
        {
            return new Sydavan.Console.UserControls.HostDetail(_host);
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    isDisposed = true;
                    // A new delegate over the same method matches the one added in the
                    // constructor, so this removes that subscription and the host no longer calls
                    // into this node.
                    _host.HostStatusChanged -= new HostChangedEventHandler(host_HostStatusChanged);
                }
            }
            base.Dispose(disposing);
        }

        internal IHost Host
        {
            get { return _host; }
        }

        public void RemoveHost()
        {
            // The detail tab is notified only when this node is selected, and before the node is
            // taken out of the tree.
            if (IsSelected)
                DetailTab.OnHostUnavailable();

            Remove();
        }

        /// <summary>
        /// The host argument is ignored; UpdateStatus reads the stored _host.
        /// </summary>
        private void host_HostStatusChanged(IHost host)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // Each status sets the same image index for the normal and selected states, so the
            // icon does not change when the node is clicked; a status outside these cases leaves
            // the previous icon in place.
            switch (_host.Status)
            {
                case HostStatus.Active:
                    ImageIndex = (int)HostImageListIndex.Active;
                    SelectedImageIndex = (int)HostImageListIndex.Active;
                    break;
                case HostStatus.Inactive:
                    ImageIndex = (int)HostImageListIndex.Inactive;
                    SelectedImageIndex = (int)HostImageListIndex.Inactive;
                    break;
                case HostStatus.Isolated:
                    ImageIndex = (int)HostImageListIndex.Isolated;
                    SelectedImageIndex = (int)HostImageListIndex.Isolated;
                    break;
                case HostStatus.Joining:
                    ImageIndex = (int)HostImageListIndex.Joining;
                    SelectedImageIndex = (int)HostImageListIndex.Joining;
                    break;
                case HostStatus.Leaving:
                    ImageIndex = (int)HostImageListIndex.Leaving;
                    SelectedImageIndex = (int)HostImageListIndex.Leaving;
                    break;
                case HostStatus.Unknown:
                    ImageIndex = (int)HostImageListIndex.Unknown;
                    SelectedImageIndex = (int)HostImageListIndex.Unknown;
                    break;
                case HostStatus.NotReady:
                    ImageIndex = (int)HostImageListIndex.NotReady;
                    SelectedImageIndex = (int)HostImageListIndex.NotReady;
                    break;
            }
        }

        internal override string TitleText
        {
            get
            {
                return "Host " + this.Text;
            }
        }
        internal override string ToolTipText
        {
            get
            {
                // NotReady is shown as "Active (Not Ready)"; any other status uses its enum name,
                // e.g. Isolated gives "Host: <label> - Status: Isolated".
                string hostStatus = (_host.Status == HostStatus.NotReady) ? "Active (Not Ready)" : _host.Status.ToString();
                return "Host: " + this.Text + " - Status: " + hostStatus;
            }
        }

        #region HostImageListIndex enum
        /// <summary>
        /// The values are image list positions, Active = 0 through Unknown = 6, so their order must
        /// match the order of the images in the tree's image list.
        /// </summary>
        private enum HostImageListIndex
        {
            Active,
            Inactive,
            Joining,
            Leaving,
            Isolated,
            NotReady,
            Unknown
        };
        #endregion
    }
}
