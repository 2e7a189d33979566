/*
 * Declares the public contracts of the management API: the store, its hosts and host list, remote
 * stores and their list, gateways and their list. It also declares a hook for subscribers that
 * must be called on their own thread. The implementations deliver events and callbacks through
 * ServiceConnection.Raise, which honours ICustomEventDispatch. Values read from these objects are
 * snapshots from their last Refresh, while commands call the service and several refresh
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Implemented by event subscribers that own a user-interface thread: events and callbacks reach
	/// them through Invoke when InvokeRequired.
	/// </summary>
	public interface ICustomEventDispatch
	{
		/// <summary>
		/// Raise calls this with the handler and its arguments instead of invoking it directly
		/// whenever InvokeRequired is true; a BeginRefresh callback reaches its target the same
		/// way.
		/// </summary>
		object Invoke(Delegate method, object[] args);
		bool InvokeRequired { get; }
	}

	/// <summary>The store: its hosts, status, statistics and backup/restore.</summary>
	public interface IStore
	{
		event LocalHostAvailabilityChangedHandler LocalHostAvailabilityChanged;
		event StoreChangedEventHandler StoreStatusChanged;
		event StoreChangedEventHandler StoreStatisticsChanged;
		BackupRestore BackRest { get; }
		IHostCollection Hosts { get; }
		/// <summary>
		/// In Store, a true value makes Refresh also re-list Hosts.
		/// </summary>
		bool AutoRefresh { get; set; }
		StoreStatus Status { get; }
		int ActiveHostCount { get; }
		int ObjectCount { get; }
		long ObjectMemoryKBytes { get; }
		int CreatesPerSecond { get; }
		int ReadsPerSecond { get; }
		int UpdatesPerSecond { get; }
		int DeletesPerSecond { get; }
		/// <summary>
		/// In Store, a lost connection is reported through LocalHostAvailabilityChanged and the
		/// Unavailable status instead of being thrown.
		/// </summary>
		void Refresh();
		void ClearAllObjects();
		void TestStore();
		/// <summary>
		/// In Store, the bulk host commands refresh each host before deciding: start skips Active
		/// hosts, stop touches only Active hosts, and restart touches all.
		/// </summary>
		void StartAllHosts();
		void StopAllHosts();
		void RestartAllHosts();
		StringCollection GetAppNames();
	}

	/// <summary>One StateServer host: status, configuration, licence and statistics.</summary>
	public interface IHost
	{
		event HostChangedEventHandler HostStatusChanged;
		event HostChangedEventHandler HostParametersChanged;
		event HostChangedEventHandler HostStatisticsChanged;
		HostStatus Status { get; }
		bool IsLocal { get; }
		IPAddress Address { get; }
		IPAddress[] Interfaces { get; }
		/// <summary>
		/// In Host, these setters work only on a copy from GetUpdatableCopy and take effect when
		/// Update is called; on other hosts they throw CantCompleteCommandException.
		/// </summary>
		IPAddress NetInterface { get; set; }
		IPAddress SubnetMask { get; set; }
		IPAddress MulticastIP { get; set; }
		uint ManagementPort { get; set; }
		uint ServerPort { get; set; }
		uint InterconnectPort { get; set; }
		uint MaxStoreMemory { get; set; }
		bool AutoJoin { get; set; }
		string LicenseKey { get; set; }
		IPAddress GatewayAddress { get; set; }
		uint GatewayPort { get; set; }
		bool GeoServerLicensed { get; }
		/// <summary>
		/// In Host, reading a date the service did not report throws NullDateException.
		/// </summary>
		DateTime MaintenanceExpirationDate { get; }
		DateTime LicenseExpirationDate { get; }
		string LicensedVersion { get; }
		int MaxLicensedHost { get; }
		int MaxLicensedRemCli { get; }
		bool LargeMultiProcLicensed { get; }
		bool GridComputingLicensed { get; }
		bool ManagementPackEnabled { get; }
		string ServerVersion { get; }
		int ObjectCount { get; }
		long ObjectMemoryKBytes { get; }
		int CreatesPerSecond { get; }
		int ReadsPerSecond { get; }
		int UpdatesPerSecond { get; }
		int DeletesPerSecond { get; }
		/// <summary>
		/// Host orders by the bytes of Address.
		/// </summary>
		int CompareTo(IHost other);
		void Start();
		void Stop();
		void RestartService();
		void Refresh();
		/// <summary>
		/// This pair runs Refresh on the thread pool; End blocks until the refresh is done and
		/// rethrows its exception.
		/// </summary>
		IAsyncResult BeginRefresh(AsyncCallback callback, object state);
		void EndRefresh(IAsyncResult asyncResult);
		IHost GetUpdatableCopy();
		void Update();
	}

	/// <summary>The store's hosts; enumerates Host objects.</summary>
	public interface IHostCollection : IEnumerable
	{
		event HostChangedEventHandler HostAdded;
		event HostChangedEventHandler HostRemoved;
		int Count { get; }
		IHost this[int index] { get; }
		void Refresh();
		IAsyncResult BeginRefresh(AsyncCallback callback, object state);
		void EndRefresh(IAsyncResult asyncResult);
	}

	/// <summary>A remote store (GeoServer site), or this machine's remote-client configuration.</summary>
	public interface IRemoteStore
	{
		event RemoteStoreChangedEventHandler RemoteStoreStatusChanged;
		event RemoteStoreChangedEventHandler RemoteStoreStatisticsChanged;
		/// <summary>
		/// RemoteStore uses a null name for the remote-client configuration.
		/// </summary>
		string Name { get; }
		StoreStatus Status { get; }
		IGatewayCollection Gateways { get; }
		/// <summary>
		/// Requests per second between the last two refreshes.
		/// </summary>
		int RequestRate { get; }
		bool AutoStart { get; set; }
		bool Syncing { get; }
		int ManagementPort { get; set; }
		/// <summary>
		/// RemoteStore compares names ordinally, ignoring case.
		/// </summary>
		int CompareTo(IRemoteStore other);
		void Start();
		void Stop();
		void Sync();
		void Test();
		void Refresh();
	}

	/// <summary>The remote stores; enumerates IRemoteStore objects.</summary>
	public interface IRemoteStoreCollection : IEnumerable
	{
		/// <summary>
		/// Unlike IHostCollection there is no indexer, so stores are reached by enumeration.
		/// </summary>
		event RemoteStoreChangedEventHandler RemoteStoreAdded;
		event RemoteStoreChangedEventHandler RemoteStoreRemoved;
		int Count { get; }
		void Refresh();
		void Add(string name, int managementPort, IGateway gateway);
		void Remove(string name);
		void StartAll();
		void SyncAll();
		void StopAll();
	}

	/// <summary>A gateway: an address and server port through which a store is reached.</summary>
	public interface IGateway
	{
		IPAddress IPAddress { get; }
		int Port { get; }
	}

	/// <summary>The gateways of a remote store or of the remote-client configuration.</summary>
	public interface IGatewayCollection : IEnumerable
	{
		int Count { get; }
		IGateway this[int index] { get; }
		void Refresh();
		/// <summary>
		/// In GatewayCollection, this asks the service to add the gateways reported by the store
		/// behind the existing ones, then refreshes.
		/// </summary>
		void Populate();
		/// <summary>
		/// In GatewayCollection, Add and Remove go to the service and then refresh the owner, so
		/// the list shows the change at once.
		/// </summary>
		void Add(IPAddress address, int port);
		void Remove(IPAddress address, int port);
	}
}
