/*
 * Shows a store as a tree node whose image follows the store's status and whose children are
 * HostNode entries sorted by host comparison. The constructor sets the first image, subscribes to
 * the store's status and host add/remove events, then passes each existing host through the add
 * handler, so early and later hosts take the same path. Dispose removes those handlers and
 * disposes the child nodes before the base dispose. The node for the local host is remembered for
 * the LocalHost property.
 */
using System.Windows.Forms;
using Sydavan.ClientMgt;
using Sydavan.Console.UserControls;


namespace Sydavan.Console.TreeNodes
{
    public class StoreNode : ConsoleNode
    {
        /// <summary>
        /// Values are used as image list indexes for both ImageIndex and SelectedImageIndex.
        /// </summary>
        private enum StoreImageListIndex
        {
            Active = 0,
            Inactive = 1,
            ReadOnly = 5,
            Unknown = 6
        }

		private IStore _store;
        private HostNode _localHost = null;
        private bool _isRemClientMode = false;
        /// <summary>
        /// Set only on a disposing call, so handlers are removed and children disposed once even if
        /// Dispose runs again.
        /// </summary>
        private bool isDisposed = false;

        public StoreNode(IStore store, TreeView parent, bool isRemClientMode) : base(parent)
		{
			Text = "Local Store";
        
			_store = store;
            _isRemClientMode = isRemClientMode;
            SetStatus(store.Status);

            store.StoreStatusChanged += new StoreChangedEventHandler(store_StoreStatusChanged);
            store.Hosts.HostAdded += new HostChangedEventHandler(Hosts_HostAdded);
            store.Hosts.HostRemoved += new HostChangedEventHandler(Hosts_HostRemoved);

			// Reusing the add handler gives existing hosts the same sorted placement and local
			// host tracking as hosts added later.
			foreach(IHost host in store.Hosts)
				Hosts_HostAdded(host);
		}

        protected override DetailTab CreateDetailTab()
        {
            return new StoreDetail(_store, _isRemClientMode);
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing == true)
                {
                    isDisposed = true;
                    // Removing a freshly built delegate works because delegates compare equal by
                    // target and method.
                    _store.StoreStatusChanged -= new StoreChangedEventHandler(store_StoreStatusChanged);
                    _store.Hosts.HostAdded -= new HostChangedEventHandler(Hosts_HostAdded);
                    _store.Hosts.HostRemoved -= new HostChangedEventHandler(Hosts_HostRemoved);

                    // The cast holds because Hosts_HostAdded adds only HostNode children.
                    foreach (HostNode host in this.Nodes)
                    {
                        host.Dispose();
                    }
                }
            }
            
            base.Dispose(disposing);
        }
        
            private void store_StoreStatusChanged(IStore store)
            {
                SetStatus(store.Status);
            }

            private void SetStatus(StoreStatus status)
            {
                // Status Image
                switch (status)
                {
                    case StoreStatus.Active:
                        this.ImageIndex = (int)StoreImageListIndex.Active;
                        this.SelectedImageIndex = (int)StoreImageListIndex.Active;
                        break;
                    case StoreStatus.Passive:
                        this.ImageIndex = (int)StoreImageListIndex.Inactive;
                        this.SelectedImageIndex = (int)StoreImageListIndex.Inactive;
                        break;
                    case StoreStatus.PassiveRO:
                        this.ImageIndex = (int)StoreImageListIndex.ReadOnly;
                        this.SelectedImageIndex = (int)StoreImageListIndex.ReadOnly;
                        break;
                    case StoreStatus.Unknown:
                        this.ImageIndex = (int)StoreImageListIndex.Unknown;
                        this.SelectedImageIndex = (int)StoreImageListIndex.Unknown;
                        break;
                    // ActiveNotReady reuses the ReadOnly image, so only the tooltip tells it apart
                    // from PassiveRO.
                    case StoreStatus.ActiveNotReady:
                        this.ImageIndex = (int)StoreImageListIndex.ReadOnly;
                        this.SelectedImageIndex = (int)StoreImageListIndex.ReadOnly;
                        break;
                    // An unlisted status leaves the previous image in place.
                    default:
                        break;
                }
            }
        
			private void Hosts_HostAdded(IHost host)
			{
				// Insert the host in host name order (by comparison)
				int i = 0;

				// Stops at the first node whose host compares greater, e.g. with A and C present,
				// adding B stops at i = 1; if none is greater, i ends at Nodes.Count and the node
				// is appended, so equal hosts go after existing ones.
				for(i = 0; i < Nodes.Count; ++i)
				{
					HostNode node = (HostNode)Nodes[i];

					if(node.Host.CompareTo(host) > 0)
						break;
				}
			
				HostNode newHostNode = new HostNode(host, ParentTreeView, _isRemClientMode);

				Nodes.Insert(i, newHostNode);

                // If more than one host reports IsLocal, the last one added is kept.
                if (host.IsLocal == true)
                {
                    _localHost = newHostNode;
                }
			}

			private void Hosts_HostRemoved(IHost host)
			{
				foreach(HostNode node in Nodes)
				{
					// Matches by reference, and the break means only the first matching node is
					// handled.
					if(node.Host == host)
					{
						node.RemoveHost();

                        if (node == _localHost)
                        {
                            _localHost = null;
                        }
						break;
					}
				}
			}

        /// <summary>
        /// Null until a local host is added, and again after it is removed.
        /// </summary>
        internal HostNode LocalHost
        {
            get
            {
                return _localHost;
            }
        }

        #region Tooltip and Title Text Properties

        internal override string ToolTipText
        {
            get
            {
                string status;

                // Replaces the enum name of ActiveNotReady with readable text; every other status
                // is shown by its enum name.
                if (_store.Status == StoreStatus.ActiveNotReady)
                {
                    status = "Active (Not Ready)";
                }
                else
                {
                    status = _store.Status.ToString();
                }
                
                return "Store status: " + status;
            }
        }

        internal override string TitleText
        {
            get { return StringResources.STORE_TITLE; }
        }
        
        #endregion
	}
}
