/*
 * Shows one remote store as a tree node whose icon and tooltip follow the store's current status.
 * The constructor subscribes to the store's status-change event, and each event re-runs
 * UpdateStatus, which maps the status to an image-list position. Dispose removes that
 * subscription, so disposing the node stops the updates. Removing the node first moves the tree
 * selection to its parent when the node is selected.
 */
namespace Sydavan.Console.TreeNodes
{
	using System;
	using System.Windows.Forms;
	using Sydavan.Console.UserControls;
	using Sydavan.ClientMgt;

	public class RemoteStoreNode : ConsoleNode, IDisposable
    {
        private IRemoteStore _remStore;
        private bool _isDisposed = false;

		public RemoteStoreNode(IRemoteStore remStore, TreeView parent) : base(parent)
        {
            _remStore = remStore;

            //This is how we tell this UI node to update itself again:
            _remStore.RemoteStoreStatusChanged +=
                new RemoteStoreChangedEventHandler(remStore_RemoteStoreChanged);

            Text = _remStore.Name;

            // Sets the first icon from the status the store has at creation time.
            UpdateStatus();
        }

        protected override DetailTab CreateDetailTab()
        {
            return new RemoteStoreDetail(_remStore);
        }

        internal override string ToolTipText
        {
            get
            {
                string s;
                // Recovering is shown as "Active (Not Ready)", and every other status uses its
                // enum name, for example "Remote store status: Inactive".
                if (_remStore.Status == StoreStatus.Recovering)
                {
                    s = "Active (Not Ready)";
                }
                else
                {
                    s = _remStore.Status.ToString();
                }
                return "Remote store status: " + s;
            }
        }

        internal override string TitleText
        {
            get
            {
                return "Remote Site: " + Text;
            }
        }

        public IRemoteStore RemoteStore
        {
            get
            {
                return _remStore;
            }
        }

        /// <summary>
        /// The argument is ignored; UpdateStatus reads the status from the store this node holds.
        /// </summary>
        private void remStore_RemoteStoreChanged(IRemoteStore remStore)
        {
            UpdateStatus();
        }

        /// <summary>
        /// The values are positions in the tree's image list, so they must match that list's order.
        /// </summary>
        private enum RemoteStoreImageListIndex
        {
            Active = 0,
            Inactive = 1,
            NotReady = 5,
            Unknown = 6
        }

        private void UpdateStatus()
        {
            switch (_remStore.Status)
            {
                case StoreStatus.Inactive:
                    this.ImageIndex = (int)RemoteStoreImageListIndex.Inactive;
                    this.SelectedImageIndex = (int)RemoteStoreImageListIndex.Inactive;
                    break;
                case StoreStatus.Unknown:
                    this.ImageIndex = (int)RemoteStoreImageListIndex.Unknown;
                    this.SelectedImageIndex = (int)RemoteStoreImageListIndex.Unknown;
                    break;
                case StoreStatus.Active:
                    this.ImageIndex = (int)RemoteStoreImageListIndex.Active;
                    this.SelectedImageIndex = (int)RemoteStoreImageListIndex.Active;
                    break;
                // A recovering store gets the NotReady image, which matches its tooltip text.
                case StoreStatus.Recovering:
                    this.ImageIndex = (int)RemoteStoreImageListIndex.NotReady;
                    this.SelectedImageIndex = (int)RemoteStoreImageListIndex.NotReady;
                    break;
                // For NotReady, the node keeps whatever image it already had.
                case StoreStatus.NotReady:
                    break;
            }
        }

        
        /// <summary>
        /// Permenantly remove a remote store node
        /// </summary>
        public void RemoveRemoteStore()
        {
            // A selected node hands its selection to its parent before removal, so the parent ends
            // up selected.
            if (this.IsSelected)
            {
                this.TreeView.SelectedNode = this.Parent;
            }

            //Recursively remove this node and all its children from the collection
            //containing it.
            this.Remove();
        }

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // The flag is only set when disposing, so a call with disposing false leaves the
                // event subscription in place for a later call.
                if (disposing)
                {
                    _isDisposed = true;
                    // A new delegate with the same target and method is equal to the one added, so
                    // this removes the constructor's subscription.
                    _remStore.RemoteStoreStatusChanged
                        -= new RemoteStoreChangedEventHandler(remStore_RemoteStoreChanged);
                }
            }
            base.Dispose(disposing);
        }
    }
}
