/*
 * Models the local StateServer host and the list holding it, built from HostInfo snapshots the
 * service returns through ServiceConnection. Refresh fetches a new snapshot and derives Active,
 * Inactive or Unknown status. It compares the configuration with the old snapshot and passes the
 * counters to Statistics, which turns differences between samples into per-second rates, and each
 * part raises its own event only when it changed. Configuration setters write only into a pending
 * HostConfig that exists in copies from GetUpdatableCopy, and Update sends it to the service.
 * HostCollection re-lists its hosts against the one host the service reports, raising Added and
 * Removed outside its lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Object count, memory and per-second rates of a host or store; the rates are the change of the
	/// service's counters since the previous sample.
	/// </summary>
	internal class Statistics
	{
		/// <summary>
		/// The previous sample and when it was taken; a null _last means no sample yet, so the
		/// first Update reports every rate as zero.
		/// </summary>
		HostInfo _last;
		DateTime _lastTime;
		internal int ObjectCount, CreatesPerSecond, ReadsPerSecond, UpdatesPerSecond, DeletesPerSecond;
		internal long ObjectMemoryKBytes;

		/// <summary>Takes a new sample; true when a value changed.</summary>
		internal bool Update(HostInfo h)
		{
			DateTime now = DateTime.UtcNow;
			double seconds = _last == null ? 0 : (now - _lastTime).TotalSeconds;
			string before = ToString();
			ObjectCount = h.ObjectCount;
			// Rounds up to whole kilobytes: 0 bytes gives 0, 1 or 1024 bytes give 1, and 1025
			// bytes give 2.
			ObjectMemoryKBytes = (h.ObjectBytes + 1023) / 1024;
			// Each rate is the counter's growth divided by the seconds since the last sample; for
			// example, a CreateCount of 1500 and then 1800 two seconds later gives 150.
			CreatesPerSecond = Rate(h.CreateCount, _last == null ? 0 : _last.CreateCount, seconds);
			ReadsPerSecond = Rate(h.ReadCount, _last == null ? 0 : _last.ReadCount, seconds);
			UpdatesPerSecond = Rate(h.UpdateCount, _last == null ? 0 : _last.UpdateCount, seconds);
			DeletesPerSecond = Rate(h.DeleteCount, _last == null ? 0 : _last.DeleteCount, seconds);
			_last = h;
			_lastTime = now;
			// Change is detected by comparing the joined text of all six values before and after,
			// so any differing value returns true.
			return before != ToString();
		}

		public override string ToString()
		{
			return string.Join(" ", ObjectCount, ObjectMemoryKBytes, CreatesPerSecond, ReadsPerSecond, UpdatesPerSecond, DeletesPerSecond);
		}

		static int Rate(long now, long before, double seconds)
		{
			// Zero or negative elapsed time gives 0 instead of dividing; Math.Round uses banker's
			// rounding here, so 2.5 gives 2.
			return seconds <= 0 ? 0 : (int)Math.Round((now - before) / seconds);
		}
	}

	/// <summary>
	/// A StateServer host. Values are those of the last Refresh; a copy from GetUpdatableCopy takes
	/// configuration changes and sends them with Update.
	/// </summary>
	public class Host : IHost
	{
		HostInfo _info;
		HostStatus _status;
		readonly HostConfig _changes;
		readonly Statistics _stats = new Statistics();

		public event HostChangedEventHandler HostStatusChanged;
		public event HostChangedEventHandler HostParametersChanged;
		public event HostChangedEventHandler HostStatisticsChanged;

		internal Host(HostInfo info, HostConfig changes)
		{
			_info = info;
			_changes = changes;
			_status = info.Joined ? HostStatus.Active : HostStatus.Inactive;
			// The first sample is taken here so the first Refresh has a baseline for rates; its
			// result is ignored, so construction raises no event.
			_stats.Update(info);
		}

		public override string ToString()
		{
			return Address.ToString();
		}

		public HostStatus Status { get { return _status; } }
		public bool IsLocal { get { return _info.IsLocal; } }
		public IPAddress Address { get { return _info.Config.NetInterface; } }
		public IPAddress[] Interfaces { get { return _info.Interfaces; } }
		public bool GeoServerLicensed { get { return _info.GeoServerLicensed; } }
		public bool ManagementPackEnabled { get { return _info.ManagementPackLicensed; } }
		public string ServerVersion { get { return _info.ServerVersion; } }
		public string LicensedVersion { get { return _info.LicensedVersion; } }
		public int MaxLicensedHost { get { return _info.MaxLicensedHost; } }
		public int MaxLicensedRemCli { get { return _info.MaxLicensedRemCli; } }
		public bool LargeMultiProcLicensed { get { return _info.LargeMultiProcLicensed; } }
		public bool GridComputingLicensed { get { return _info.GridComputingLicensed; } }

		public DateTime MaintenanceExpirationDate { get { return Date(_info.MaintenanceExpirationDate); } }
		public DateTime LicenseExpirationDate { get { return Date(_info.LicenseExpirationDate); } }

		/// <summary>A date the service does not report gives NullDateException.</summary>
		static DateTime Date(DateTime? date)
		{
			if (date == null)
				throw new NullDateException(StringResources.ERR_NULL_DATE);
			return date.Value;
		}

		public int ObjectCount { get { return _stats.ObjectCount; } }
		public long ObjectMemoryKBytes { get { return _stats.ObjectMemoryKBytes; } }
		public int CreatesPerSecond { get { return _stats.CreatesPerSecond; } }
		public int ReadsPerSecond { get { return _stats.ReadsPerSecond; } }
		public int UpdatesPerSecond { get { return _stats.UpdatesPerSecond; } }
		public int DeletesPerSecond { get { return _stats.DeletesPerSecond; } }

		/// <summary>
		/// A copy from GetUpdatableCopy reads its pending changes, and any other host reads the
		/// configuration of its last snapshot.
		/// </summary>
		HostConfig Config { get { return _changes ?? _info.Config; } }

		HostConfig Writable
		{
			get
			{
				// Only copies have _changes, so setting a configuration property or calling Update
				// on any other host throws CantCompleteCommandException.
				if (_changes == null)
					throw new CantCompleteCommandException(StringResources.ERR_HostNotWritable);
				return _changes;
			}
		}

		/// <summary>
		/// Addresses pass through ServiceConnection.Plain before they are stored, so the pending
		/// configuration holds an address rebuilt from its bytes; null stays null.
		/// </summary>
		public IPAddress NetInterface { get { return Config.NetInterface; } set { Writable.NetInterface = ServiceConnection.Plain(value); } }
		public IPAddress SubnetMask { get { return Config.SubnetMask; } set { Writable.SubnetMask = ServiceConnection.Plain(value); } }
		public IPAddress MulticastIP { get { return Config.MulticastIP; } set { Writable.MulticastIP = ServiceConnection.Plain(value); } }
		public uint ManagementPort { get { return Config.ManagementPort; } set { Writable.ManagementPort = value; } }
		public uint ServerPort { get { return Config.ServerPort; } set { Writable.ServerPort = value; } }
		public uint InterconnectPort { get { return Config.InterconnectPort; } set { Writable.InterconnectPort = value; } }
		public uint MaxStoreMemory { get { return Config.MaxStoreMemory; } set { Writable.MaxStoreMemory = value; } }
		public bool AutoJoin { get { return Config.AutoJoin; } set { Writable.AutoJoin = value; } }
		public string LicenseKey { get { return Config.LicenseKey; } set { Writable.LicenseKey = value; } }
		public IPAddress GatewayAddress { get { return Config.GatewayAddress; } set { Writable.GatewayAddress = ServiceConnection.Plain(value); } }
		public uint GatewayPort { get { return Config.GatewayPort; } set { Writable.GatewayPort = value; } }

		public int CompareTo(IHost other)
		{
			byte[] a = Address.GetAddressBytes(), b = other.Address.GetAddressBytes();
			for (int i = 0; i < a.Length && i < b.Length; i++)
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			return a.Length.CompareTo(b.Length);
		}

		public IHost GetUpdatableCopy()
		{
			// The copy shares the current snapshot and gets its own editable configuration from
			// Copy, so edits land in the copy's _changes and the original stays read-only.
			return new Host(_info, _info.Config.Copy());
		}

		public void Update()
		{
			HostConfig changes = Writable;
			// The host is named by its address in the snapshot, not the pending NetInterface, so a
			// changed NetInterface still targets the current host. No Refresh follows, so this
			// object keeps its previous values.
			ServiceConnection.Do(s => s.UpdateHost(_info.Config.NetInterface, changes));
		}

		public void Start()
		{
			// Each command is followed by Refresh so that Status and the other values reflect the
			// service's answer and the change events fire.
			ServiceConnection.Do(s => s.JoinHost(Address));
			Refresh();
		}

		public void Stop()
		{
			ServiceConnection.Do(s => s.LeaveHost(Address));
			Refresh();
		}

		public void RestartService()
		{
			ServiceConnection.Do(s => s.RestartHost(Address));
			Refresh();
		}

		/// <summary>
		/// Re-reads the host. A host the service no longer has under this address (or a lost
		/// connection) becomes Unknown.
		/// </summary>
		public void Refresh()
		{
			HostInfo h = null;
			try
			{
				// A lost connection is swallowed and treated like a missing host; any other
				// exception from the call propagates.
				h = ServiceConnection.Call(s => s.GetHost());
			}
			catch (LocalSvcConnectionException)
			{
			}
			// The service reports a single host, and if its address no longer matches this
			// object's, the host becomes Unknown and the old snapshot is kept.
			if (h == null || !h.Config.NetInterface.Equals(Address))
			{
				SetStatus(HostStatus.Unknown);
				return;
			}
			// This must run before _info is replaced, since SameConfig compares the old snapshot
			// with the new one.
			bool parametersChanged = !SameConfig(_info, h);
			_info = h;
			// Events go out in the order status, parameters, statistics, each only when its part
			// changed.
			SetStatus(h.Joined ? HostStatus.Active : HostStatus.Inactive);
			if (parametersChanged)
				ServiceConnection.Raise(HostParametersChanged, this);
			if (_stats.Update(h))
				ServiceConnection.Raise(HostStatisticsChanged, this);
		}

		void SetStatus(HostStatus status)
		{
			if (_status == status)
				return;
			_status = status;
			ServiceConnection.Raise(HostStatusChanged, this);
		}

		static bool SameConfig(HostInfo a, HostInfo b)
		{
			// Compares the configuration fields plus the GeoServer and management-pack licence
			// flags, so changes in interfaces, version, other licence values or dates raise no
			// HostParametersChanged. Addresses go through the static object.Equals, so two nulls
			// match.
			HostConfig x = a.Config, y = b.Config;
			return Equals(x.NetInterface, y.NetInterface) && Equals(x.SubnetMask, y.SubnetMask) && Equals(x.MulticastIP, y.MulticastIP)
				&& Equals(x.GatewayAddress, y.GatewayAddress) && x.ManagementPort == y.ManagementPort && x.ServerPort == y.ServerPort
				&& x.InterconnectPort == y.InterconnectPort && x.MaxStoreMemory == y.MaxStoreMemory && x.GatewayPort == y.GatewayPort
				&& x.AutoJoin == y.AutoJoin && x.LicenseKey == y.LicenseKey && a.GeoServerLicensed == b.GeoServerLicensed
				&& a.ManagementPackLicensed == b.ManagementPackLicensed;
		}

		public IAsyncResult BeginRefresh(AsyncCallback callback, object state)
		{
			// RefreshWorkItem runs Refresh on the thread pool and merges this request with one
			// still queued for the same host; EndRefresh waits and rethrows the refresh's failure.
			return RefreshWorkItem.Begin(this, Refresh, callback, state);
		}

		public void EndRefresh(IAsyncResult asyncResult)
		{
			RefreshWorkItem.End(asyncResult);
		}
	}

	/// <summary>The store's hosts, as the service lists them; each is a Host.</summary>
	internal class HostCollection : IHostCollection
	{
		/// <summary>
		/// Guarded by locking the list itself: every reader takes the lock, and enumeration hands
		/// out a snapshot array rather than the live list.
		/// </summary>
		readonly List<Host> _hosts = new List<Host>();

		public event HostChangedEventHandler HostAdded;
		public event HostChangedEventHandler HostRemoved;

		public int Count { get { lock (_hosts) return _hosts.Count; } }
		public IHost this[int index] { get { lock (_hosts) return _hosts[index]; } }

		public IEnumerator GetEnumerator()
		{
			lock (_hosts) return _hosts.ToArray().GetEnumerator();
		}

		/// <summary>Re-lists the hosts: a host under a new address is added, one whose address is gone is removed.</summary>
		public void Refresh()
		{
			// Unlike Host.Refresh, a connection failure here propagates to the caller.
			HostInfo info = ServiceConnection.Call(s => s.GetHost());
			List<Host> removed;
			Host added = null;
			lock (_hosts)
			{
				// Any host whose address differs from the one the service reports is dropped, and
				// a new Host is built only when none is left, so the list holds at most one host
				// afterwards. Hosts created here have no pending changes and so are not writable.
				removed = _hosts.FindAll(h => !h.Address.Equals(info.Config.NetInterface));
				_hosts.RemoveAll(removed.Contains);
				if (_hosts.Count == 0)
					_hosts.Add(added = new Host(info, null));
			}
			// Events are raised after the lock is released, so handlers see the finished list.
			foreach (Host h in removed)
				ServiceConnection.Raise(HostRemoved, h);
			if (added != null)
				ServiceConnection.Raise(HostAdded, added);
		}

		public IAsyncResult BeginRefresh(AsyncCallback callback, object state)
		{
			return RefreshWorkItem.Begin(this, Refresh, callback, state);
		}

		public void EndRefresh(IAsyncResult asyncResult)
		{
			RefreshWorkItem.End(asyncResult);
		}
	}
}
