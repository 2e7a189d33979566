/*
 * Shows the remote stores as child nodes of a console tree node, kept sorted by each store's
 * CompareTo and in step with the collection's add and remove events. Each added store is also
 * watched for status changes. After any add, remove or status change, the node's icon is
 * recomputed from the children's statuses. A change in the local store's status can override that
 * icon with Unknown. Dispose detaches every subscription the constructor and the add handler made.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Sydavan.ClientMgt;

namespace Sydavan.Console.TreeNodes
{
	public class RemoteListNode : ConsoleNode
	{
		/// <summary>
		/// Values are indices into the tree's image list, used for both ImageIndex and
		/// SelectedImageIndex.
		/// </summary>
		private enum RemoteListImageIndex
		{
			Active = 0,
			Inactive = 1,
			Unknown = 6
		}

		IRemoteStoreCollection _RemoteStoreColl;
		IStore _localStore;
		private bool _isDisposed = false;

		public RemoteListNode(SydavanRoot root, TreeView parent)
			: base(parent)
		{
			this.Text = "Remote Stores";

			this._RemoteStoreColl = root.RemoteStores;
			this._localStore = root.LocalStore;

			_RemoteStoreColl.RemoteStoreAdded += new RemoteStoreChangedEventHandler(RemStores_StoreAdded);
			_RemoteStoreColl.RemoteStoreRemoved += new RemoteStoreChangedEventHandler(RemStores_StoreRemoved);

			// Create a RemoteStoreNode for each existing remote store
			foreach (IRemoteStore store in _RemoteStoreColl)
			{
				// Reusing the add handler gives existing stores the same sorted insertion and
				// status subscription as stores added later.
				RemStores_StoreAdded(store);
			}

			// Sets the initial icon, also when there is no remote store to add.
			remoteStore_RemoteStoreStatusChanged(null);

			_localStore.StoreStatusChanged += new StoreChangedEventHandler(LocalStore_StoreStatusChanged);
			// This runs after the children exist, so its fallback to the remote status check sees
			// every node.
			LocalStore_StoreStatusChanged(_localStore);
		}

		protected override Sydavan.Console.UserControls.DetailTab CreateDetailTab()
		{
			return new Sydavan.Console.UserControls.RemoteListDetail(this._RemoteStoreColl);
		}


		internal override string ToolTipText
		{
			get
			{
				return "";
			}
		}


		internal override string TitleText
		{
			get
			{
				return "Remote Store List";
			}
		}

		/// <summary>
		/// This is a linear scan for the first child whose store compares greater than the new one.
		/// For children A and C, adding B breaks at C and inserts at index 1. Equal stores go after
		/// the ones already present.
		/// </summary>
		private void RemStores_StoreAdded(IRemoteStore remStore)
		{
			//Insert a node for the new remote store where it belongs
			int i = 0;
			for (i = 0; i < Nodes.Count; i++)
			{
				// The cast throws if any child is not a RemoteStoreNode.
				RemoteStoreNode node = (RemoteStoreNode)Nodes[i];
				// if the node's remote store is bigger than the new store,
				// break, so new store's node will be added at index [i]
				if (node.RemoteStore.CompareTo(remStore) > 0) { break; }
			}

			RemoteStoreNode remNode = new RemoteStoreNode(remStore, this.ParentTreeView);
			Nodes.Insert(i, remNode);


			//Expand the remote stores
			this.Expand();
			remStore.RemoteStoreStatusChanged += new RemoteStoreChangedEventHandler(this.remoteStore_RemoteStoreStatusChanged);
			// The icon is recalculated now that the new child counts toward it.
			remoteStore_RemoteStoreStatusChanged(null);
		}

		private void RemStores_StoreRemoved(IRemoteStore remStore)
		{
			//Remove the node corresponding to this remote store
			foreach (RemoteStoreNode node in Nodes)
			{
				// With == on an interface, only the same store object matches. The break stops the
				// search after the first match.
				if (node.RemoteStore == remStore)
				{
					node.RemoveRemoteStore();
					node.Dispose();
					break;
				}
			}
			remStore.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(this.remoteStore_RemoteStoreStatusChanged);
			remoteStore_RemoteStoreStatusChanged(null);
		}

		public IRemoteStoreCollection RemoteStores
		{
			get { return _RemoteStoreColl; }
		}

		/// <summary>
		/// Priority: any Unknown child gives Unknown, then any child that is not Inactive gives
		/// Active. Otherwise, including when there are no children, the icon is Inactive.
		/// </summary>
		private void remoteStore_RemoteStoreStatusChanged(IRemoteStore remoteStore)
		{
			foreach (RemoteStoreNode node in this.Nodes)
			{
				if (node.RemoteStore.Status == StoreStatus.Unknown)
				{
					this.ImageIndex = (int)RemoteListImageIndex.Unknown;
					this.SelectedImageIndex = (int)RemoteListImageIndex.Unknown;
					return;
				}
			}
			foreach (RemoteStoreNode node in this.Nodes)
			{
				if (node.RemoteStore.Status != StoreStatus.Inactive)
				{
					this.ImageIndex = (int)RemoteListImageIndex.Active;
					this.SelectedImageIndex = (int)RemoteListImageIndex.Active;
					return;
				}
			}
			this.ImageIndex = (int)RemoteListImageIndex.Inactive;
			this.SelectedImageIndex = (int)RemoteListImageIndex.Inactive;
		}
		private void LocalStore_StoreStatusChanged(IStore store)
		{
			// Status is read from a new SydavanRoot's LocalStore, not from the store argument.
			SydavanRoot root = new SydavanRoot();
			if (root.LocalStore.Status == StoreStatus.Unknown)
			{
				this.ImageIndex = (int)RemoteListImageIndex.Unknown;
				this.SelectedImageIndex = (int)RemoteListImageIndex.Unknown;
				return;
			}
			else
			{
				remoteStore_RemoteStoreStatusChanged(null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The flag stops a second Dispose from unsubscribing again; it is set only on the
			// disposing path.
			if (!_isDisposed)
			{
				if (disposing)
				{
					_isDisposed = true;
					_RemoteStoreColl.RemoteStoreAdded -= new RemoteStoreChangedEventHandler(RemStores_StoreAdded);
					_RemoteStoreColl.RemoteStoreRemoved -= new RemoteStoreChangedEventHandler(RemStores_StoreRemoved);
					_localStore.StoreStatusChanged -= new StoreChangedEventHandler(LocalStore_StoreStatusChanged);

					foreach (RemoteStoreNode node in this.Nodes)
					{
						// This removes the handler attached in RemStores_StoreAdded for this
						// child's store.
						node.RemoteStore.RemoteStoreStatusChanged -= new RemoteStoreChangedEventHandler(this.remoteStore_RemoteStoreStatusChanged);
						node.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}
	}
}
