using System;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Entry point of the management API: the local store, its remote stores (GeoServer) and this
	/// machine's remote-client configuration. Constructing it connects to the local service
	/// (LocalSvcConnectionException when there is none).
	/// </summary>
	public class SydavanRoot
	{
		IStore _localStore;
		RemoteStoreCollection _remoteStores;
		IRemoteStore _remoteClientConfig;

		public SydavanRoot()
		{
			ServiceConnection.Call(s => s.GeoServerLicensed);
		}

		public IStore LocalStore
		{
			get { return _localStore ?? (_localStore = new Store()); }
		}

		public IRemoteStoreCollection RemoteStores
		{
			get
			{
				if (_remoteStores == null)
				{
					_remoteStores = new RemoteStoreCollection();
					_remoteStores.Refresh();
				}
				return _remoteStores;
			}
		}

		/// <summary>The remote-client configuration; null when this machine runs the store itself.</summary>
		public IRemoteStore RemoteClientConfig
		{
			get
			{
				if (_remoteClientConfig == null)
				{
					RemoteStoreInfo info = ServiceConnection.Call(s => s.GetRemoteClient());
					if (info != null)
						_remoteClientConfig = new RemoteStore(info);
				}
				return _remoteClientConfig;
			}
		}

		public bool IsGeosLicensed
		{
			get { return ServiceConnection.Call(s => s.GeoServerLicensed); }
		}

		/// <summary>How often a call tries to reach the service (process-wide), and the pause in ms between tries.</summary>
		public void SetClientRetryParameters(int retryCount, int retryIntervalMs)
		{
			ServiceConnection.RetryCount = retryCount;
			ServiceConnection.RetryIntervalMs = retryIntervalMs;
		}
	}
}
