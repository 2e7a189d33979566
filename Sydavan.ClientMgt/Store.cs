/*
 * Represents the local store as seen through the one host the local service reports. Refresh reads
 * that host, tracks whether the service is reachable, derives status and active host count, and
 * feeds Statistics for counts and per-second rates, raising each event only on change. With
 * AutoRefresh it also re-lists Hosts. All commands except TestStore call the service and then
 * refresh, and the bulk host commands work host by host through the HostCollection.
 */
using System;
using System.Collections.Specialized;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// The store served by the local StateServer service. Constructing it connects to the service
	/// (LocalSvcConnectionException when there is none); Refresh re-reads status and statistics.
	/// </summary>
	public class Store : IStore
	{
		readonly HostCollection _hosts = new HostCollection();
		readonly BackupRestore _backRest;
		readonly Statistics _stats = new Statistics();
		StoreStatus _status = StoreStatus.Unknown;
		int _activeHostCount;
		/// <summary>
		/// True while the service is unreachable; only its transitions raise
		/// LocalHostAvailabilityChanged, with true when the service is lost and false when it is
		/// back.
		/// </summary>
		bool _unavailable;

		public event LocalHostAvailabilityChangedHandler LocalHostAvailabilityChanged;
		public event StoreChangedEventHandler StoreStatusChanged;
		public event StoreChangedEventHandler StoreStatisticsChanged;

		public Store()
		{
			// When the service cannot be reached, this call throws and construction fails.
			_backRest = new BackupRestore(ServiceConnection.Call(s => s.GetBackRest()));
		}

		public BackupRestore BackRest { get { return _backRest; } }
		public IHostCollection Hosts { get { return _hosts; } }

		/// <summary>When set, Refresh also re-lists the hosts.</summary>
		public bool AutoRefresh { get; set; }

		public StoreStatus Status { get { return _status; } }
		public int ActiveHostCount { get { return _activeHostCount; } }
		public int ObjectCount { get { return _stats.ObjectCount; } }
		public long ObjectMemoryKBytes { get { return _stats.ObjectMemoryKBytes; } }
		public int CreatesPerSecond { get { return _stats.CreatesPerSecond; } }
		public int ReadsPerSecond { get { return _stats.ReadsPerSecond; } }
		public int UpdatesPerSecond { get { return _stats.UpdatesPerSecond; } }
		public int DeletesPerSecond { get { return _stats.DeletesPerSecond; } }

		/// <summary>
		/// Re-reads the store. A lost connection does not throw: the store becomes Unavailable and
		/// LocalHostAvailabilityChanged tells the subscribers, and again when the service is back.
		/// </summary>
		public void Refresh()
		{
			HostInfo h;
			try
			{
				h = ServiceConnection.Call(s => s.GetHost());
			}
			catch (LocalSvcConnectionException)
			{
				if (!_unavailable)
				{
					_unavailable = true;
					ServiceConnection.Raise(LocalHostAvailabilityChanged, true);
				}
				// The availability event is raised before the status event.
				SetStatus(StoreStatus.Unavailable);
				return;
			}
			if (_unavailable)
			{
				_unavailable = false;
				ServiceConnection.Raise(LocalHostAvailabilityChanged, false);
			}
			// The service reports a single host, so the count is 1 when it is joined and 0
			// otherwise.
			_activeHostCount = h.Joined ? 1 : 0;
			SetStatus(h.Joined ? StoreStatus.Active : StoreStatus.Inactive);
			if (_stats.Update(h))
				ServiceConnection.Raise(StoreStatisticsChanged, this);
			// Re-listing hosts here can throw on a lost connection, unlike the read above.
			if (AutoRefresh)
				_hosts.Refresh();
		}

		void SetStatus(StoreStatus status)
		{
			if (_status == status)
				return;
			_status = status;
			ServiceConnection.Raise(StoreStatusChanged, this);
		}

		public void ClearAllObjects()
		{
			ServiceConnection.Do(s => s.ClearAllObjects());
			// Refresh afterwards so that the object count and statistics events reflect the
			// cleared store.
			Refresh();
		}

		public void TestStore()
		{
			ServiceConnection.Do(s => s.TestStore());
		}

		public void StartAllHosts()
		{
			ForAllHosts(h => h.Status != HostStatus.Active, h => h.Start());
		}

		public void StopAllHosts()
		{
			ForAllHosts(h => h.Status == HostStatus.Active, h => h.Stop());
		}

		public void RestartAllHosts()
		{
			ForAllHosts(h => true, h => h.RestartService());
		}

		void ForAllHosts(Predicate<Host> needed, Action<Host> command)
		{
			// Hosts are re-listed and each is refreshed first, so the predicate sees current
			// statuses; enumeration uses a snapshot, so list changes caused by the commands do not
			// disturb the loop.
			_hosts.Refresh();
			foreach (Host h in _hosts)
			{
				h.Refresh();
				if (needed(h))
					command(h);
			}
			// The final Refresh updates the store's status, host count and statistics after the
			// commands.
			Refresh();
		}

		public StringCollection GetAppNames()
		{
			StringCollection names = new StringCollection();
			names.AddRange(ServiceConnection.Call(s => s.GetAppNames()));
			return names;
		}
	}
}
