/*
 * Models the remote stores the service knows and the gateways that reach them, all backed by
 * RemoteStoreInfo snapshots from ServiceConnection. RemoteStore keeps the latest snapshot, and Set
 * derives status and a request rate from it and the previous one, raising events on change.
 * Commands such as Start, Stop and the gateway changes go through Command, which calls the service
 * and then refreshes. GatewayCollection holds no data of its own: it reads the owner's current
 * gateway list and sends changes through the owner's Command. RemoteStoreCollection compares the
 * service's list with its own by name, then adds, removes and updates RemoteStore objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>A gateway: an address and server port.</summary>
	public class Gateway : IGateway
	{
		readonly IPAddress _address;
		readonly int _port;

		public Gateway(IPAddress address, int port)
		{
			_address = address;
			_port = port;
		}

		public IPAddress IPAddress { get { return _address; } }
		public int Port { get { return _port; } }
	}

	/// <summary>
	/// A remote store (GeoServer site) the local store replicates to, or, with no name, this
	/// machine's remote-client configuration. Values are those of the last Refresh.
	/// </summary>
	internal class RemoteStore : IRemoteStore
	{
		readonly string _name;
		RemoteStoreInfo _info;
		StoreStatus _status;
		int _requestRate;
		/// <summary>
		/// Time of the last snapshot; the first Set has no previous snapshot and sets the rate to 0
		/// regardless of this value.
		/// </summary>
		DateTime _sampled = DateTime.UtcNow;
		readonly GatewayCollection _gateways;

		public event RemoteStoreChangedEventHandler RemoteStoreStatusChanged;
		public event RemoteStoreChangedEventHandler RemoteStoreStatisticsChanged;

		internal RemoteStore(RemoteStoreInfo info)
		{
			_name = info.Name;
			_gateways = new GatewayCollection(this);
			Set(info);
		}

		public string Name { get { return _name; } }
		public StoreStatus Status { get { return _status; } }
		public IGatewayCollection Gateways { get { return _gateways; } }
		/// <summary>
		/// The gateways live in the current snapshot, and GatewayCollection reads them through
		/// here, so it reflects the last Refresh.
		/// </summary>
		internal List<IPEndPoint> GatewayList { get { return _info.Gateways; } }
		public int RequestRate { get { return _requestRate; } }
		public bool Syncing { get { return _info.Syncing; } }

		public bool AutoStart
		{
			get { return _info.AutoStart; }
			// The service takes port and auto-start together, so each setter resends the other
			// value from the current snapshot unchanged and then refreshes.
			set { ServiceConnection.Do(s => s.SetRemoteStore(_name, _info.ManagementPort, value)); Refresh(); }
		}

		public int ManagementPort
		{
			get { return _info.ManagementPort; }
			set { ServiceConnection.Do(s => s.SetRemoteStore(_name, value, _info.AutoStart)); Refresh(); }
		}

		public int CompareTo(IRemoteStore other)
		{
			return string.Compare(_name, other.Name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Start and Sync use the same service call and differ only by the flag; Test does not
		/// refresh.
		/// </summary>
		public void Start() { Command(s => s.StartRemoteStore(_name, false)); }
		public void Sync() { Command(s => s.StartRemoteStore(_name, true)); }
		public void Stop() { Command(s => s.StopRemoteStore(_name)); }
		public void Test() { ServiceConnection.Do(s => s.TestRemoteStore(_name)); }

		internal void Command(Action<StateServerService> command)
		{
			ServiceConnection.Do(command);
			Refresh();
		}

		public void Refresh()
		{
			// The remote-client configuration is read directly, while a named store is looked up
			// by exact, case-sensitive name in the full list. If the result is null, the old
			// snapshot stays.
			RemoteStoreInfo info = _name == null
				? ServiceConnection.Call(s => s.GetRemoteClient())
				: Array.Find(ServiceConnection.Call(s => s.GetRemoteStores()), r => r.Name == _name);
			if (info != null)
				Set(info);
		}

		internal void Set(RemoteStoreInfo info)
		{
			RemoteStoreInfo old = _info;
			_info = info;
			DateTime now = DateTime.UtcNow;
			double seconds = (now - _sampled).TotalSeconds;
			// For example, a RequestCount of 400 and then 700 three seconds later gives 100; with
			// no previous snapshot or no elapsed time, the rate is 0.
			int rate = old == null || seconds <= 0 ? 0 : (int)Math.Round((info.RequestCount - old.RequestCount) / seconds);
			_sampled = now;
			StoreStatus status;
			// For the client configuration, no gateways gives NotConfigured, otherwise Connected
			// or Disconnected by reachability. For a named store, not running gives Stopped,
			// otherwise Running when reachable and Unknown when not.
			if (_name == null)
				status = info.Gateways.Count == 0 ? StoreStatus.NotConfigured : info.Reachable ? StoreStatus.Connected : StoreStatus.Disconnected;
			else
				status = !info.Running ? StoreStatus.Stopped : info.Reachable ? StoreStatus.Running : StoreStatus.Unknown;
			// The first Set, from the constructor, only records the status without raising events;
			// later calls raise an event on each change.
			if (old != null && status != _status)
			{
				_status = status;
				ServiceConnection.Raise(RemoteStoreStatusChanged, this);
			}
			_status = status;
			// A change of Syncing also counts as a statistics change.
			if (old != null && (rate != _requestRate || info.Syncing != old.Syncing))
			{
				_requestRate = rate;
				ServiceConnection.Raise(RemoteStoreStatisticsChanged, this);
			}
		}
	}

	/// <summary>The gateways of a remote store or of the remote-client configuration.</summary>
	internal class GatewayCollection : IGatewayCollection
	{
		readonly RemoteStore _owner;

		internal GatewayCollection(RemoteStore owner)
		{
			_owner = owner;
		}

		public int Count { get { return _owner.GatewayList.Count; } }

		public IGateway this[int index]
		{
			// A new Gateway is built on every access, so two reads of the same index are equal in
			// value but are not the same object.
			get { IPEndPoint e = _owner.GatewayList[index]; return new Gateway(e.Address, e.Port); }
		}

		public IEnumerator GetEnumerator()
		{
			return _owner.GatewayList.ConvertAll(e => (IGateway)new Gateway(e.Address, e.Port)).GetEnumerator();
		}

		public void Refresh() { _owner.Refresh(); }

		/// <summary>Adds the gateways the store behind one of this list's gateways reports.</summary>
		public void Populate() { _owner.Command(s => s.PopulateGateways(_owner.Name)); }

		/// <summary>
		/// Both Add and Remove send a plain copy of the address with the owner's name, which is
		/// null for the client configuration, and then refresh the owner.
		/// </summary>
		public void Add(IPAddress address, int port) { _owner.Command(s => s.AddGateway(_owner.Name, new IPEndPoint(ServiceConnection.Plain(address), port))); }

		public void Remove(IPAddress address, int port) { _owner.Command(s => s.RemoveGateway(_owner.Name, new IPEndPoint(ServiceConnection.Plain(address), port))); }
	}

	/// <summary>The remote stores of the local store (GeoServer).</summary>
	internal class RemoteStoreCollection : IRemoteStoreCollection
	{
		/// <summary>
		/// Guarded by locking the list; commands and events run on snapshots taken outside the
		/// lock.
		/// </summary>
		readonly List<RemoteStore> _stores = new List<RemoteStore>();

		public event RemoteStoreChangedEventHandler RemoteStoreAdded;
		public event RemoteStoreChangedEventHandler RemoteStoreRemoved;

		public int Count { get { lock (_stores) return _stores.Count; } }

		public IEnumerator GetEnumerator()
		{
			lock (_stores) return _stores.ToArray().GetEnumerator();
		}

		/// <summary>Re-lists the remote stores, raising Added and Removed, and refreshes each.</summary>
		public void Refresh()
		{
			RemoteStoreInfo[] infos = ServiceConnection.Call(s => s.GetRemoteStores());
			List<RemoteStore> added = new List<RemoteStore>(), removed, kept;
			lock (_stores)
			{
				// Names are matched with ==, so a change of case shows up as one store removed and
				// another added.
				removed = _stores.FindAll(r => Array.Find(infos, i => i.Name == r.Name) == null);
				_stores.RemoveAll(removed.Contains);
				// kept is taken before the new stores are appended, so only stores already known
				// get Set below; new ones are built from their info and raise no status or
				// statistics events of their own.
				kept = new List<RemoteStore>(_stores);
				foreach (RemoteStoreInfo i in infos)
					if (_stores.Find(r => r.Name == i.Name) == null)
						added.Add(new RemoteStore(i));
				_stores.AddRange(added);
			}
			// Events are raised after the lock is released: Removed first, then Added, then the
			// kept stores' own status and statistics events through Set.
			foreach (RemoteStore r in removed)
				ServiceConnection.Raise(RemoteStoreRemoved, r);
			foreach (RemoteStore r in added)
				ServiceConnection.Raise(RemoteStoreAdded, r);
			foreach (RemoteStore r in kept)
				r.Set(Array.Find(infos, i => i.Name == r.Name));
		}

		public void Add(string name, int managementPort, IGateway gateway)
		{
			ServiceConnection.Do(s => s.AddRemoteStore(name, managementPort, new IPEndPoint(ServiceConnection.Plain(gateway.IPAddress), gateway.Port)));
			// The following Refresh turns the service's change into a RemoteStoreAdded event.
			Refresh();
		}

		public void Remove(string name)
		{
			ServiceConnection.Do(s => s.RemoveRemoteStore(name));
			Refresh();
		}

		public void StartAll() { ForAll(r => r.Start()); }
		public void SyncAll() { ForAll(r => r.Sync()); }
		public void StopAll() { ForAll(r => r.Stop()); }

		void ForAll(Action<RemoteStore> command)
		{
			RemoteStore[] stores;
			// The commands call the service and refresh, so they run on a snapshot outside the
			// lock; an exception stops the remaining stores.
			lock (_stores) stores = _stores.ToArray();
			foreach (RemoteStore r in stores)
				command(r);
		}
	}
}
