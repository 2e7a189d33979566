/*
 * Shows one remote store's client configuration as a tree node whose icon follows the store's
 * status. The constructor subscribes to the store's status-change event and sets the first icon;
 * each later event calls UpdateStatus again. Dispose removes that subscription. The base class
 * builds the detail tab on first use by calling CreateDetailTab, which wraps the same store.
 */
using System;
using System.Windows.Forms;
using System.Data;

using Sydavan.Console.UserControls;
using Sydavan.ClientMgt;

namespace Sydavan.Console.TreeNodes
{
    /// <summary>
    /// Implements a ConsoleNode to display remote client configuration
    /// data in the Sydavan Console.
    /// </summary>
    public class RemoteClientNode : ConsoleNode, IDisposable
    {
        private IRemoteStore _remClientConfig;

        /// <summary>
        /// The ImageList indices used for RemoteClientNode displays.
        /// </summary>
        private enum RemoteStoreClientListIndex
        {
            /// <summary>
            /// These values are cast to int and used directly as image positions, so they must
            /// match the order of the tree's image list.
            /// </summary>
            Active = 0,
            Inactive = 1,
            Unknown = 6
        };
        
        /// <summary>
        /// Create a RemoteClientNode.
        /// </summary>
        public RemoteClientNode(IRemoteStore remClientConfig, TreeView parent)
            : base( parent )
        {
            _remClientConfig = remClientConfig;
            this.Text = "Client Configuration";

            this._remClientConfig.RemoteStoreStatusChanged +=
                    new RemoteStoreChangedEventHandler( _remClientConfig_RemoteStoreStatusChanged );
            // Sets the icon from the current status so the node is correct before any change event
            // arrives.
            UpdateStatus();
        }

        /// <summary>
        /// Create a RemoteClientDetail initialized from the
        /// remote client configuration.
        /// </summary>
        protected override DetailTab CreateDetailTab()
        {
            return new RemoteClientDetail(this._remClientConfig );
        }

        internal override string ToolTipText
        {
            get
            {
                string status = null;
                // A status outside these three cases leaves status null, and the concatenation
                // below then yields "Client status: " with nothing after it.
                switch( _remClientConfig.Status )
                {
                    case StoreStatus.Active :
                        status = "Connected to Local Store";
                        break;
                    case StoreStatus.NotDefined :
                        status = "Not configured";
                        break;
                    case StoreStatus.Inaccessible:
                        status = "Can't reach Local Store";
                        break;
                }
                return "Client status: " + status;
            }
        }

        internal override string TitleText
        {
            get
            {
                return "Remote Client Configuration";
            }
        }

        /// <summary>
        /// Updates the client's status.
        /// </summary>
        private void UpdateStatus()
        {
            // A status not matched here leaves both image indices at their previous values.
            switch( _remClientConfig.Status )
            {
                case StoreStatus.Active :
                    this.ImageIndex = (int)RemoteStoreClientListIndex.Active;
                    this.SelectedImageIndex = (int)RemoteStoreClientListIndex.Active;
                    break;

                case StoreStatus.NotDefined :
                    this.ImageIndex = (int)RemoteStoreClientListIndex.Inactive;
                    this.SelectedImageIndex = (int)RemoteStoreClientListIndex.Inactive;
                    break;

                case StoreStatus.Inaccessible :
                    this.ImageIndex = (int)RemoteStoreClientListIndex.Unknown;
                    this.SelectedImageIndex = (int)RemoteStoreClientListIndex.Unknown;
                    break;
            }
        }

        #region IDisposable Members

        private bool _isDisposed;
        /// <summary>
        /// Release resources used by the object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {                
            // The flag is set only when disposing is true, so a call with false can be followed by
            // a real unsubscribe later, while a second call with true skips it.
            if( !_isDisposed )
            {
                if( disposing )
                {
                    _isDisposed = true;
                    // A new delegate for the same target and method compares equal, so this
                    // removes the handler added in the constructor.
                    this._remClientConfig.RemoteStoreStatusChanged -=
                        new RemoteStoreChangedEventHandler( 
                            this._remClientConfig_RemoteStoreStatusChanged );
                }
            }
            // The base is called on every invocation, including repeats.
            base.Dispose( disposing );
        }

        #endregion
        /// <summary>
        /// Returns the remote store's client configuration
        /// </summary>
        public IRemoteStore RemoteClientConfig
        {
            get
            {
                return this._remClientConfig;
            }
        }

        #region Event handlers

        /// <summary>
        /// Handles updates to the remote client's status.
        /// </summary>
        /// <param name="remoteStore">The remote store whose status changed.</param>
        private void _remClientConfig_RemoteStoreStatusChanged( 
            IRemoteStore remoteStore )
        {
            // The argument is ignored; UpdateStatus re-reads the status from this node's own
            // store.
            this.UpdateStatus();
        }
        #endregion
    }
}
