namespace Sydavan.ClientMgt
{
	/// <summary>
	/// State of a StateServer host.
	/// </summary>
	public enum HostStatus
	{
		Unknown = 0,
		Active = 1,
		Running = Active,
		Connected = Active,
		Inactive = 2,
		NotActive = Inactive,
		Stopped = Inactive,
		Joining = 3,
		Leaving = 4,
		Isolated = 5,
		NotReady = 6,
		ActiveNotReady = NotReady,
	}

	/// <summary>
	/// State of the local store, of a remote store and of the remote-client configuration.
	/// </summary>
	public enum StoreStatus
	{
		Unknown = 0,
		Inaccessible = Unknown,
		Disconnected = Unknown,
		Active = 1,
		Running = Active,
		Started = Active,
		Connected = Active,
		Inactive = 2,
		Passive = Inactive,
		Stopped = Inactive,
		NotDefined = Inactive,
		NotConfigured = Inactive,
		ReadOnly = 3,
		PassiveRO = ReadOnly,
		NotReady = 4,
		ActiveNotReady = NotReady,
		Recovering = 5,
		Unavailable = 6,
	}

	/// <summary>What the store's backup/restore controller is doing.</summary>
	public enum BackRestStatus
	{
		Inactive = 0,
		Idle = Inactive,
		Backup = 1,
		Restore = 2,
	}

	/// <summary>Which application's objects a backup takes.</summary>
	public enum BackRestAppIdType
	{
		AllComputing = 0,
		Default = 1,
		Specific = 2,
	}

	/// <summary>
	/// The field a CliMgtParameterException reports. Carried across serialization as an int, so the
	/// numbers must stay as they are; the upper-case names are aliases of the gateway codes.
	/// </summary>
	public enum BadParameterErrorValues
	{
		MgtServerIP = 1,
		DiscoveryIP = 2,
		ManagementPort = 3,
		LicenseKey = 4,
		InitialStoreReservedSize = 5,
		SubnetMask = 6,
		ServerPort = 7,
		InterconnectPort = 8,
		PortsMustBeDifferent = 9,
		SubnetAddressAllZero = 10,
		MulticastIPAllZero = 11,
		GatewayIP = 12,
		GatewayPort = 13,

		BadRemStoreGatewayPort = 20,
		BadRemStoreMgtPort = 21,
		RemStorePortsIdentical = 22,
		BadRemStoreName = 23,
		RemStoreExists = 24,
		BadRemStoreGatewayAddress = 25,
		RemStoreGatewayExists = 26,
		TooManyRemStores = 27,

		GatewayIPAndPortAlreadyAdded = 30,
		DUPLICATE_GATEWAY = GatewayIPAndPortAlreadyAdded,
		InvalidPortValue = 31,
		BAD_PORT = InvalidPortValue,
		BadDbGatewayPort = 32,
		PORT_IN_USE = BadDbGatewayPort,
		InvalidIPAddress = 33,
		BAD_IPADDRESS = InvalidIPAddress,
		TooManyGateways = 34,
		GATEWAY_COUNT_EXCEEDED = TooManyGateways,
		BadGatewayIPAddress = 35,
	}

	public delegate void LocalHostAvailabilityChangedHandler(bool isUnavailable);
	public delegate void BackRestChangedEventHandler(BackupRestore backrest);
	public delegate void BackRestCompleteEventHandler(BackupRestore backrest);
	public delegate void StoreChangedEventHandler(IStore store);
	public delegate void HostChangedEventHandler(IHost host);
	public delegate void RemoteStoreChangedEventHandler(IRemoteStore remoteStore);
}
